/*
 * Fetches assets and images by id through an IpfsClient: asset text is parsed as JSON into an
 * AssetStorage, and image bytes are decoded into a Texture2D. Both checks always report true, so
 * in a fallback chain this retriever claims every id.
 */
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace FenveNix.NFTLoader.Retrievers
{
    public class IpfsAssetRetriever : IAssetRetriever
    {
        private readonly IpfsClient _ipfsClient;

        public IpfsAssetRetriever(IpfsClient ipfsClient)
        {
            _ipfsClient = ipfsClient;

            // A null client is only logged and is still stored.
            if (ipfsClient is null)
                Debug.LogError("Specified IPFS client is null!");
        }

        public async UniTask<bool> CanRetrieveAssetAsync(string id, CancellationToken cancellationToken = default)
        {
            return true;
        }

        public async UniTask<bool> CanRetrieveAssetImage(string id, CancellationToken cancellationToken = default)
        {
            return true;
        }

        public async UniTask<AssetStorage> RetrieveAssetAsync(string id, CancellationToken cancellationToken = default)
        {
            var asset = await _ipfsClient.ReadAllTextAsync(id, cancellationToken);

            // Missing or empty text is logged and gives null, which lets a fallback chain try the
            // next retriever.
            if (string.IsNullOrEmpty(asset))
            {
                Debug.LogError($"Couldn't retrieve the asset CID '{id}'");
                return null;
            }

            return JsonConvert.DeserializeObject<AssetStorage>(asset);
        }

        public async UniTask<Texture2D> RetrieveAssetImage(string id, CancellationToken cancellationToken = default)
        {
            var assetImage = await _ipfsClient.ReadAllBytesAsync(id, cancellationToken);
            if (assetImage != null && assetImage.Length > 0)
            {
                try
                {
                    var texture2D = new Texture2D(1, 1);
                    if (texture2D.LoadImage(assetImage))
                        return texture2D;
                }
                catch (System.Exception e)
                {
                    Debug.LogError($"There was an issue when loading the image with CID '{id}'\n{e.Message}\n{e.StackTrace}");
                }
            }

            Debug.LogError($"Couldn't retrieve the image with CID '{id}'");
            // Every failure path ends here with the shared black texture rather than null, so a
            // fallback chain treats the image as found.
            return Texture2D.blackTexture;
        }
    }
}
