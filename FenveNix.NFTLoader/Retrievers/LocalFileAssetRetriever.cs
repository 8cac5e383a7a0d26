/*
 * Loads assets from JSON files named after the asset id with a ".qnft" extension inside a given
 * folder; images are not served, as the image check returns false and the fetch a black texture.
 */
using System.IO;
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Interfaces;
using FenveNix.NFTCommon.Utils;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FenveNix.NFTLoader.Retrievers
{
    public class LocalFileAssetRetriever : IAssetRetriever
    {
        private string _dataPath;

        public LocalFileAssetRetriever(string path)
        {
            _dataPath = path;
        }

        public async UniTask<bool> CanRetrieveAssetAsync(string assetId, CancellationToken cancellationToken = default)
        {
            // The path is joined with a forward slash, so folder "Data" and id "abc" give
            // "Data/abc.qnft", the same path read below.
            return Utils.IsPathValid(_dataPath + "/" + assetId + ".qnft");
        }

        public async UniTask<AssetStorage> RetrieveAssetAsync(string assetId, CancellationToken cancellationToken = default)
        {
            var jsonContent = await File.ReadAllTextAsync(_dataPath + "/" + assetId + ".qnft", cancellationToken);

            // Only JSON parsing is inside the try, so a parse error is logged and gives null while
            // a read error from File.ReadAllTextAsync reaches the caller.
            try
            {
                return JsonConvert.DeserializeObject<AssetStorage>(jsonContent);
            }
            catch (System.Exception e)
            {
                Debug.LogError($"An error ocurred when trying to retrieve an asset from file!");
                Debug.LogException(e);
                return null;
            }
        }

        public async UniTask<bool> CanRetrieveAssetImage(string id, CancellationToken cancellationToken = default)
        {
            return false;
        }

        public async UniTask<Texture2D> RetrieveAssetImage(string id, CancellationToken cancellationToken = default)
        {
            return Texture2D.blackTexture;
        }
    }
}
