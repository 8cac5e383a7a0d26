/*
 * Defines asynchronous storage of named byte pieces grouped under an asset id: store, retrieve,
 * check one piece or the whole id, and delete one piece or all of them.
 */
using System.Threading;
using Cysharp.Threading.Tasks;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface IAssetDatabaseHandler
    {
        /// <summary>
        /// In both implementations shown, storing a piece that already exists returns false rather
        /// than overwriting it.
        /// </summary>
        UniTask<bool> StoreAsync(string id, string objectName, byte[] data, CancellationToken cancellationToken = default);
        UniTask<byte[]> RetrieveAsync(string id, string objectName, CancellationToken cancellationToken = default);

        UniTask<bool> HasStoredAsync(string id, string objectName, CancellationToken cancellationToken = default);
        UniTask<bool> HasAssetAsync(string id, CancellationToken cancellationToken = default);
        
        UniTask<bool> DeleteStoredAsync(string id, string objectName, CancellationToken cancellationToken = default);

        UniTask<bool> DeleteAllAsync(string id, CancellationToken cancellationToken = default);
    }
}
