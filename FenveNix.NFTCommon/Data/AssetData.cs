using UnityEngine;
using FenveNix.NFTCommon;
using Cysharp.Threading.Tasks;
using FenveNix.NFTCommon.Interfaces;
using System.Collections.Generic;
using System;
using UnityEngine.Events;

namespace FenveNix.NFTCommon.Data
{
    /// <summary>
    /// Holds the custom key and value data for an asset object and passes the upload and load
    /// events on to IAssetDataListener components on the same GameObject.
    /// </summary>
    [TALDERENIncludeOnNft]
    public class AssetData : MonoBehaviour, IOnBeforeAssetUpload, IOnAssetLoad
    {
        public UnityAction OnDataUpdated;
        #region API
        public AssetObject AttachedAssetObject;
        
        public bool HasData<T>(string dataName, out T data)
        {
            data = GetData<T>(dataName);
            object stored;
            if (data != null && !string.IsNullOrEmpty(dataName) && AttachedAssetObject.Asset != null &&
                AttachedAssetObject.Asset.CustomData != null &&
                AttachedAssetObject.Asset.CustomData.TryGetValue(dataName, out stored) && stored != null)
                return true;
            return false;
        }

        /// <summary>
        /// Returns an object from the TALDEREN nft data.
        /// Cast it to the data according with the types specified in the NFT instance.
        /// Example: "ColorR" is a number type.
        /// var obj = assetData.GetData("ColorR");
        /// (float)obj; // This casting will successfully convert the object to a specified number.
        /// </summary>
        /// <param name="dataName">The key to be found in the custom data.</param>
        public T GetData<T>(string dataName)
        {
            if (string.IsNullOrEmpty(dataName))
                return default;

            object data;
            // AttachedAssetObject must be set first, which happens only through the upload or load
            // callbacks.
            if (AttachedAssetObject.Asset != null && AttachedAssetObject.Asset.CustomData != null &&
                AttachedAssetObject.Asset.CustomData.TryGetValue(dataName, out data))
            {
                if (data != null)
                {
                    try
                    {
                        // Convert.ChangeType supports only IConvertible conversions, so a stored
                        // double can be read as a float, but complex objects fail here.
                        return (T)Convert.ChangeType(data, typeof(T));
                    }
                    catch (InvalidCastException)
                    {
                        Debug.LogWarning(
                            $"Can't convert type '{data.GetType().Name}' to '{typeof(T).Name}', not assigning data: {dataName}");
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                        Debug.LogError(e.StackTrace);
                    }
                }
                else
                {
                    Debug.LogWarning($"Token with name '{dataName}' was empty! Make sure you used the correct name",
                        gameObject);
                }
            }

            return default;
        }
        
        /// <summary>
        /// Adds data to the NFT asset's custom data, making it stackable for use in furture interactable NFTs.
        /// </summary>
        /// <param name="key">Key of the data e.g. "Width"</param>
        /// <param name="value">Value of the data e.g. 10.43</param>
        /// <returns>True on Succesful store, false on something wrong happening.</returns>
        public bool StoreData(string key, object value)
        {
            // Existing keys are never overwritten, and a duplicate key returns false, as does a null
            // key (a property the asset's version does not name).
            if (!string.IsNullOrEmpty(key) && AttachedAssetObject.Asset != null && AttachedAssetObject.Asset.CustomData != null && !AttachedAssetObject.Asset.CustomData.ContainsKey(key))
            {
                AttachedAssetObject.Asset.CustomData.Add(key, value);
                return true;
            }

            return false;
        }
        
        #endregion

        #region Internal Logic

        /// <summary>
        /// This is async void, so OnBeforeAssetUpload returns before the listeners finish and their
        /// exceptions are not passed back to the caller.
        /// </summary>
        async void OnDataRequested()
        {
            //Create new data dictionary if needed
            if (AttachedAssetObject.Asset.CustomData == null)
            {
                AttachedAssetObject.Asset.CustomData = new Dictionary<string, object>();
            }

            IAssetDataListener[] assetDataListeners = gameObject.GetComponents<IAssetDataListener>();
            // Listeners are awaited one at a time, in component order.
            foreach (var listener in assetDataListeners)
            {
                await listener.OnDataRequestedAsync(this);
            }
        }

        async UniTask OnDataReceived()
        {
            IAssetDataListener[] assetDataListeners = gameObject.GetComponents<IAssetDataListener>();
            foreach (var listener in assetDataListeners)
            {
                await listener.OnDataReceivedAsync(this);
            }
        }

        #endregion
        
        #region InteractionImplementations

        public void OnBeforeAssetUpload(AssetObject assetObject)
        {
            AttachedAssetObject = assetObject;
            OnDataRequested();
        }

        public async UniTask OnAssetLoad(AssetObject assetObject)
        {
            AttachedAssetObject = assetObject;
            try
            {
                // OnDataUpdated fires before the listeners have received the data.
                OnDataUpdated?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError("There was an issue updating the asset data!\n" + e.Message + "\n" + e.StackTrace);
            }

            await OnDataReceived();
        }

        #endregion
    }
}
