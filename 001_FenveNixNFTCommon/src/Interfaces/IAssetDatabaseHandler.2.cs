using System.Threading;
using Cysharp.Threading.Tasks;

namespace FenveNix.NFTCommon.Interfaces
{
    /// <summary>
    /// Byte storage keyed by asset id and object name. The delete and exists calls report their
    /// result as a bool.
    /// </summary>
    public interface IAssetDatabaseHandler
    {
        #region METHODS
        /// <summary>
        /// Returns whether the bytes were stored under this id and object name.
        /// </summary>
        UniTask<bool> StoreAsync(string id, string objectName, byte[] data, CancellationToken cancellationToken = default);
        UniTask<byte[]> RetrieveAsync(string id, string objectName, CancellationToken cancellationToken = default);
        UniTask<bool> HasStoredAsync(string id, string objectName, CancellationToken cancellationToken = default);
        UniTask<bool> HasAssetAsync(string id, CancellationToken cancellationToken = default);
        UniTask<bool> DeleteStoredAsync(string id, string objectName, CancellationToken cancellationToken = default);
        /// <summary>
        /// Removes every object stored under the id.
        /// </summary>
        UniTask<bool> DeleteAllAsync(string id, CancellationToken cancellationToken = default);
        #endregion
    }
}
