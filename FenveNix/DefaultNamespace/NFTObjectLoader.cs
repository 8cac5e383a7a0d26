/*
 * Loads a model for an asset id through the injected INftLoader. It looks the asset up, asks the
 * loader to build its scene object, and keeps the resulting GameObject as LastLoadedModel.
 * Exporting does nothing.
 */
using System;
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using Siccity.GLTFUtility;
using UnityEngine;

namespace DefaultNamespace
{
    public class NFTObjectLoader : IModelLoader
    {
        public GameObject LastLoadedModel { get; private set; } = null;
        private INftLoader _nftLoader;

        public NFTObjectLoader(INftLoader loaderContext)
        {
            _nftLoader = loaderContext;
        }

        /// <summary>
        /// Returns null when either the lookup or the object creation yields null, and
        /// LastLoadedModel then keeps its previous value. The cancellation token is passed to both
        /// awaits.
        /// </summary>
        public async UniTask<GameObject> ImportModelAsync(string assetId, CancellationToken cancellationToken = default(CancellationToken))
        {
            Asset asset = await _nftLoader.GetAssetByIdAsync(assetId, cancellationToken: cancellationToken);

            if (asset == null) return null;

            AssetObject loadedModel = await _nftLoader.CreateAssetObject(asset, cancellationToken);
            
            if (loadedModel == null) return null;

            LastLoadedModel = loadedModel.CreatedGameObject;

            return LastLoadedModel;
        }

        public void ExportFinalModel()
        {
            //Not used because we  save the object not in a file
        }
    }
}
