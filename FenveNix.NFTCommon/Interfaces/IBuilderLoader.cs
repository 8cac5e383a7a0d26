/*
 * Builds a T asynchronously and also hands out an INftLoader.
 */
using Cysharp.Threading.Tasks;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface IBuilderLoader<T>
    {
        #region METHODS
       UniTask<T> BuildNFTLoaderAsync();
       INftLoader GetNFTLoader();
        #endregion
    }

}
