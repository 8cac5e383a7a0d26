using System;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace FenveNix.NFTCommon.Data
{
    /// <summary>
    /// Base class for a data component that fills or reads AssetData and marks itself updated once
    /// its data has been received.
    /// </summary>
    public abstract class DefaultData : MonoBehaviour, IAssetDataListener
    {
        /// <summary>
        /// Indicates if Data is updated and ready to use.
        /// </summary>
        [HideInInspector]
        public bool dataIsUpdated = false;

        public UnityAction OnDataUpdated;

        #region Interface Imlementation
        /// <summary>
        /// Called before asset upload.
        /// (Only available in editor)
        /// </summary>
        /// <param name="assetData">The AssetData object attached to this asset</param>
        public async UniTask OnDataRequestedAsync(AssetData assetData)
        {
            await OnDataIsRequested(assetData);
        }

        /// <summary>
        /// Called when is IOnAssetLoad is invoked
        /// </summary>
        /// <param name="assetData">The AssetData object attached to this asset</param>
        public async UniTask OnDataReceivedAsync(AssetData assetData)
        {
            await OnDataIsReceived(assetData);
            // The flag is set even if the event that follows throws.
            dataIsUpdated = true;
            try
            {
                OnDataUpdated?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError("There was an issue when invoking 'OnDataUpdated'!");
                Debug.LogException(e);
            }
        }
        #endregion

        /// <summary>
        /// Called in OnDataRequestedAsync
        /// </summary>
        /// <param name="assetData"></param>
        internal abstract UniTask OnDataIsRequested(AssetData assetData);
        
        /// <summary>
        /// Called in OnDataReceivedAsync
        /// </summary>
        /// <param name="assetData"></param>
        internal abstract UniTask OnDataIsReceived(AssetData assetData);
    }
}
