/*
 * Assembles an NftLoader through chainable calls, each of which forwards to the wrapped loader and
 * returns this builder. Both Build methods first run DefaultSetup, which calls every Add method
 * with no argument, and then attach an asset retriever: the async path adds the default one, and
 * the custom path adds the one supplied. Add calls made after a Build still forward to the same
 * loader, and GetNFTLoader hands that loader out at any time.
 */
using System.Collections.Generic;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;

namespace FenveNix.NFTLoader
{
    public class NftLoaderBuilder : IBuilderLoader<NftLoaderBuilder>
    {
        /// <summary>
        /// Each builder holds exactly one loader, and every call, including repeated Build calls,
        /// acts on this same instance.
        /// </summary>
        private readonly NftLoader _nftLoader = new NftLoader();
        
        /// <summary>
        /// Builds the default NFTLoader with the AssetRetriever enabled.
        /// </summary>
        /// <returns>NftLoaderBuilder</returns>
        public async UniTask<NftLoaderBuilder> BuildNFTLoaderAsync()
        {
            DefaultSetup();
            await _nftLoader.AddDefaultAssetRetrieverAsync();
            
            return this;
        }

        /// <summary>
        /// Builds the NFTLoader with a custom AssetRetriever
        /// </summary>
        /// <param name="customRetriever">The custom AssetRetriever to use</param>
        /// <returns>NftLoaderBuilder</returns>
        public NftLoaderBuilder BuildNFTLoaderCustom(IAssetRetriever customRetriever)
        {
            DefaultSetup();
            // Nothing is awaited on this path, and the retriever is passed on exactly as given,
            // including null.
            _nftLoader.AddAssetRetriever(customRetriever);
            
            return this;
        }

        /// <summary>
        /// Returns the loader typed as the interface, whether or not a Build method has run yet.
        /// </summary>
        public INftLoader GetNFTLoader() => _nftLoader;
        
        
        /// <inheritdoc cref="IBuilderLoader{T}.AddCustomDataImporter"/>
        public NftLoaderBuilder AddCustomDataImporter(List<DataImporter> dataImports = null)
        {
            // A null list is forwarded unchanged. What null means is left to the loader's
            // AddCustomDataImporters.
            _nftLoader.AddCustomDataImporters(dataImports);
            return this;
        }

        /// <inheritdoc cref="IBuilderLoader{T}.AddCustomComponentImporter"/>
        public NftLoaderBuilder AddCustomComponentImporter(List<ComponentImporter> componentImporters = null)
        {
            _nftLoader.AddCustomComponentImporters(componentImporters);
            return this;
        }

        /// <inheritdoc cref="IBuilderLoader{T}.AddCacheContext"/>
        public NftLoaderBuilder AddCacheContext(ICacheable cacheableContext = null)
        {
            _nftLoader.AddCacheContext(cacheableContext);
            return this;
        }

        /// <inheritdoc cref="IBuilderLoader{T}.AddDatabaseContext"/>
        public NftLoaderBuilder AddDatabaseContext(IAssetDatabaseHandler databaseContext = null)
        {
            _nftLoader.AddDatabaseContext(databaseContext);
            return this;
        }

        /// <inheritdoc cref="IBuilderLoader{T}.AddTemplateResolver"/>
        public NftLoaderBuilder AddTemplateResolver(ITemplateResolver templateResolver = null)
        {
            _nftLoader.AddTemplateResolver(templateResolver);
            return this;
        }
        
        /// <summary>
        /// Because each Add method is called without arguments, null is forwarded for every
        /// context, resolver and importer list, and this happens before any retriever is added.
        /// </summary>
        private void DefaultSetup()
        {
            AddCacheContext()
                .AddDatabaseContext()
                .AddTemplateResolver()
                .AddCustomDataImporter()
                .AddCustomComponentImporter();
        }
    }
}
