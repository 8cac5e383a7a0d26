/*
 * An async callback that receives the AssetObject once an asset has loaded.
 */
using Cysharp.Threading.Tasks;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface IOnAssetLoad
    {
        #region METHODS
        UniTask OnAssetLoad(AssetObject assetObject);
        #endregion
    }
}
