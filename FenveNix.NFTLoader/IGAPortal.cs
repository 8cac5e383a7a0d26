/*
 * Provides a static entry point that builds one shared NFT loader and a stage QUDONFTClient, then
 * wraps common lookups. Initialize runs setup once and stores the outcome in a shared
 * TaskCompletionSource, so repeated or concurrent callers await the same result. Each public
 * lookup first calls IsInitialized and returns null or an empty list if the loader is missing. The
 * Create methods resolve an Asset by file CID, pass it to the loader's CreateAssetObject, and
 * return the resulting GameObject.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.DTOs;
using Cysharp.Threading.Tasks;
using LANMERIA.Data;
using LANMERIA.Users;
using UnityEngine;

namespace FenveNix.NFTLoader
{
    /// <summary>
    /// This class servers as a portal to create all the scenes,
    /// all functions in here are common usages of the NFT Loader
    /// </summary>
    public static class IGAPortal
    {
        private static NFTCommon.Interfaces.INftLoader           _nftLoader;
        private static TaskCompletionSource<bool>                _initializationCompletionSource;
        private static QUDONFTClient _nftclient;

        public static async UniTask<bool> Initialize()
        {
            // A repeated call, or one made while setup is still running, awaits the first call's
            // result. A stored false is returned as well, so setup is not run again after a
            // failure.
            if (_initializationCompletionSource != null)
            {
                return await _initializationCompletionSource.Task;
            }
            
            // The field is set before the first await, so a second call that arrives during setup
            // finds it and waits instead of starting its own setup.
            _initializationCompletionSource = new TaskCompletionSource<bool>();

            try
            {
                _nftLoader = await SetupDefaultSettings();
                _nftclient = new QUDONFTClient(QUDONFTClient.EClientType.stage);
                
                // The result is set only after both the loader and the client have been created.
                _initializationCompletionSource.SetResult(true);
            }
            catch (Exception E)
            {
                Debug.LogError("Error while initializing NFT Portal, check what might have happened, error: " + E.Message);
                _initializationCompletionSource.SetResult(false);
                return false;
            }

            return true;
        }
        
        public static bool IsInitialized()
        {
            // Only the loader field is checked, not the stored initialization result.
            if (_nftLoader != null) return true;
            
            Debug.LogWarning("(NFTPortal) : NFT Portal was not initialized. This module will not work as intended!");

            return false;
        }

        /// <summary>
        /// This does not start setup; if Initialize was never called, it returns false at once.
        /// </summary>
        public static async UniTask<bool> WaitForInitialization()
        {
            if (_initializationCompletionSource != null)
            {
                return await _initializationCompletionSource.Task;
            }
            
            Debug.LogWarning("NFTPortal: The Initialize function was not called before this function was called, please call the Initialize function first!");

            return false;
        }

        /// <summary>
        /// Loads all the IGAs from the current gateway.
        /// </summary>
        /// <returns>The list of all IGAs</returns>
        public static async UniTask<List<Template>> LoadAllIGA()
        {
            if (!IsInitialized())
            {
                // An empty list is returned, not null, so callers can enumerate the result without
                // a null check.
                return new List<Template>(Array.Empty<Template>());
            }
            
            // Templates come straight from the stage client, not through the loader's template
            // resolver.
            return await _nftclient.GetTemplatesAsync();
        }



        /// <summary>
        /// Creates an IGA based on the passed nftData
        /// </summary>
        /// <param name="nftData">The nftData used to create the IGA</param>
        public static async UniTask<GameObject> CreateIGAAsync(IGAData nftData, CancellationToken cancellationToken = default)
        {
            if (!IsInitialized())
            {
                return null;
            }
            
            if (!nftData.IsValid())
            {
                Debug.LogWarning($"NFT data with ID {nftData.TemplateID}, is not currently loaded, please load the User NFTs.");
                return null;
            }
            
            // No template is passed, so GetAssetByIdAsync sets asset.Id to the FileCID.
            // CreateAssetObject uses that Id as its cache key.
            Asset asset = await _nftLoader.GetAssetByIdAsync(nftData.FileCID, null, cancellationToken);
            // On a cache hit for asset.Id, the cached GameObject is reused. Otherwise a new object
            // tree is built, its component data is imported, IOnAssetLoad components are notified,
            // and the result is cached.
            var assetObject = await _nftLoader.CreateAssetObject(asset, cancellationToken);
            if (assetObject == null)
            {
                Debug.LogWarning("No valid object from the asset: " + asset.Name);
                return null;
            }
            return assetObject.CreatedGameObject;
        }
        
        /// <summary>
        /// Creates an IGA based on the passed nftData
        /// </summary>
        /// <param name="nftData">The nftData used to create the IGA</param>
        public static async UniTask<GameObject> CreateIGAAsync(Asset nftData, CancellationToken cancellationToken = default)
        {
            if (!IsInitialized())
            {
                return null;
            }
            
            if (nftData == null)
            {
                Debug.LogWarning($"NFT data with ID {nftData}, is not currently loaded, please load the User NFTs.");
                return null;
            }

            
            // The asset's own Id is used as the cache key. If the Id is empty, the cache lookup is
            // skipped and a new object is always built.
            var assetObject = await _nftLoader.CreateAssetObject(nftData, cancellationToken);
            if (assetObject == null)
            {
                Debug.LogWarning("No valid object from the asset: " + nftData.Name);
                return null;
            }
            return assetObject.CreatedGameObject;
        }

        public static async UniTask<Asset> GetAssetData(IGAData igaData, CancellationToken cancellationToken = default)
        {
            if (!IsInitialized())
            {
                return null;
            }
            
            if (!igaData.IsValid())
            {
                Debug.LogWarning("Invalid NFTData when getting asset data, please check this!");
                return null;
            }
            
            // With a template, GetAssetByIdAsync replaces Id, TemplateId and ImageFileCid with the
            // template's values. If the template is missing or has no FileCID, GetTemplateAsync
            // returns null, and Id falls back to the FileCID.
            var template = await _nftLoader.GetTemplateAsync(igaData.TemplateID, cancellationToken);
            return await _nftLoader.GetAssetByIdAsync(igaData.FileCID, template, cancellationToken);
        }
        
        public static async UniTask<Asset> GetAssetData(string assetID, CancellationToken cancellationToken = default)
        {
            if (!IsInitialized())
            {
                return null;
            }
            
            if (string.IsNullOrEmpty(assetID))
            {
                Debug.LogWarning("Invalid NFTData when getting asset data, please check this!");
                return null;
            }

            // No template is passed, so the returned asset's Id is assetID itself.
            return await _nftLoader.GetAssetByIdAsync(assetID, null, cancellationToken);
        }

        public static async UniTask<Asset> GetAssetData(TALDERENUser user, int igaID, CancellationToken cancellationToken = default)
        {
            if (!IsInitialized())
            {
                return null;
            }
            
            // If the user has no loaded asset with this template id, the result is null and
            // nothing is fetched.
            var currData = user.AssetWallet.GetLoadedAssets().Find(nftData => nftData.TemplateID == igaID);
            if (currData == null)
            {
                Debug.LogWarning($"NFT data with ID {igaID}, is not currently loaded, please load the User NFTs.");
                return null;
            }
            // As in the IGAData overload, the template's FileCID becomes the asset Id when the
            // template resolves.
            var template = await _nftLoader.GetTemplateAsync(currData.TemplateID, cancellationToken);
            return await _nftLoader.GetAssetByIdAsync(currData.FileCID, template, cancellationToken);
        }

        /// <summary>
        /// Creates an IGA based on the user and nftID passed
        /// </summary>
        /// <param name="user">The user which owns the nft</param>
        /// <param name="nftID">The nftID of the nft to create</param>
        /// <returns>The Unity GameObject created for this NFT</returns>
        public static async UniTask<GameObject> CreateIGAAsync(TALDERENUser user, int nftID, CancellationToken cancellationToken)
        {
            if (!IsInitialized())
            {
                return null;
            }
            
            // FirstOrDefault gives null when no loaded asset matches, which is rejected as not loaded.
            var nftData = user.AssetWallet.GetLoadedAssets().FirstOrDefault(data => data.TemplateID == nftID);
            
            // This overload also rejects data that is loaded but fails IsValid.
            if (nftData == null || !nftData.IsValid())
            {
                Debug.LogWarning($"NFT data with ID {nftID}, is not currently loaded, please load the User NFTs.");
                return null;
            }

            // As in the IGAData overload, no template is passed, so the asset Id is the FileCID.
            var asset = await _nftLoader.GetAssetByIdAsync(nftData.FileCID, null, cancellationToken);
            var assetObject = await _nftLoader.CreateAssetObject(asset, cancellationToken);
            if (assetObject == null)
            {
                Debug.LogWarning("No valid object from the asset: " + asset.Name);
                return null;
            }
            return assetObject.CreatedGameObject;
        }
        
        /// <summary>
        /// Setup the default settings for the NFT Loader
        /// If you need custom settings please use the NFTLoaderBuilder
        /// </summary>
        /// <returns>The NFT Loader instance created</returns>
        private static async UniTask<NFTCommon.Interfaces.INftLoader> SetupDefaultSettings()
        {
            var builder = new NftLoaderBuilder();

            // A database context is added only on Android, and it is added before
            // BuildNFTLoaderAsync; on other platforms the builder gets no database context here.
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("ON Android, adding Android Local Storage");
                builder.AddDatabaseContext(new AndroidAssetLocalStorage());
            }
            
            await builder.BuildNFTLoaderAsync();

            // The cache context is added only after the loader has been built.
            builder.AddCacheContext(new UnityAssetCache());
            
            return builder.GetNFTLoader();
        }
    }
} 
