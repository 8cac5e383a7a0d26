/*
 * Reads asset records from the local asset database. An id counts as retrievable when the database
 * reports holding that asset, and the record stored under the id with the name id plus ".txt" is
 * parsed into an AssetStorage. Images are not served.
 */
using System.Text;
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace FenveNix.NFTLoader.Retrievers
{
    public class LocalAssetRetriever : IAssetRetriever
    {
        private readonly IAssetDatabaseHandler _assetDatabaseContext;

        public LocalAssetRetriever(IAssetDatabaseHandler assetDatabaseContext)
        {
            _assetDatabaseContext = assetDatabaseContext;
        }

        public async UniTask<bool> CanRetrieveAssetAsync(string id, CancellationToken cancellationToken = default)
        {
            return await _assetDatabaseContext.HasAssetAsync(id, cancellationToken);
        }

        public async UniTask<bool> CanRetrieveAssetImage(string id, CancellationToken cancellationToken = default)
        {
            // Returning false keeps a fallback chain from asking this retriever for images, whose
            // fetch only yields the black texture.
            return false;
        }

        public async UniTask<AssetStorage> RetrieveAssetAsync(string id, CancellationToken cancellationToken = default)
        {
            var data = await _assetDatabaseContext.RetrieveAsync(id, id + ".txt", cancellationToken);
            // Decoded as UTF-8, as the data importers decode their records.
            return data == null ? null : AssetSerializer.DeserializeObject<AssetStorage>(Encoding.UTF8.GetString(data), true);
        }

        public async UniTask<Texture2D> RetrieveAssetImage(string id, CancellationToken cancellationToken = default)
        {
            return Texture2D.blackTexture;
        }
    }
}
