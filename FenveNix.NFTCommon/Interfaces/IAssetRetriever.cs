/*
 * Fetches assets and their images by string id. Each kind has an async check that returns a bool
 * and a matching fetch that returns an AssetStorage or a Texture2D. Every call accepts an optional
 * cancellation token.
 */
using System.Threading;
using FenveNix.NFTCommon.Data;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface IAssetRetriever
    {
        #region METHODS
        UniTask<bool> CanRetrieveAssetAsync(string id, CancellationToken cancellationToken = default);
        UniTask<AssetStorage> RetrieveAssetAsync(string id, CancellationToken cancellationToken = default);
        UniTask<bool> CanRetrieveAssetImage(string id, CancellationToken cancellationToken = default);
        UniTask<Texture2D> RetrieveAssetImage(string id, CancellationToken cancellationToken = default);
        #endregion
    }
}
