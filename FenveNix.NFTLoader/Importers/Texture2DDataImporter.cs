/*
 * Decodes a texture image fetched from the asset database into a Texture2D, logging an error and
 * returning null when the database returns no data.
 */
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace FenveNix.NFTLoader.Importers
{
    public class Texture2DDataImporter : DataImporter<Texture2D>
    {
        private readonly IAssetDatabaseHandler _assetDatabaseContext;

        public Texture2DDataImporter(IAssetDatabaseHandler assetDatabaseContext)
        {
            _assetDatabaseContext = assetDatabaseContext;
        }

        public override string TypeName()
        {
            return "Texture2D";
        }

        public override string EngineType()
        {
            return "Unity";
        }

        public override async UniTask<Texture2D> ImportDataAsync(AssetObject assetObject, string externalAssetName, CancellationToken cancellationToken = default)
        {
            var data = await _assetDatabaseContext.RetrieveAsync(assetObject.Asset.Id, externalAssetName, cancellationToken);

            Texture2D texture = null;
            if (data != null)
            {
                // The 1x1 ARGB32 texture is a placeholder; LoadImage replaces its size and format
                // with those of the decoded PNG or JPG image, and Apply uploads the pixels to the
                // GPU.
                texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                texture.LoadImage(data);
                texture.Apply();
            }
            else
                Debug.LogError($"No texture data found for component: ({externalAssetName})");

            return texture;
        }
    }
}
