/*
 * A pair of async callbacks that take an AssetData: one for when data is requested, one for when
 * it is received.
 */
using FenveNix.NFTCommon.Data;
using Cysharp.Threading.Tasks;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface IAssetDataListener
    {
        #region METHODS
        public UniTask OnDataRequestedAsync(AssetData assetData);
        public UniTask OnDataReceivedAsync(AssetData assetData);
        #endregion
    }
}
