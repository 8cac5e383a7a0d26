/*
 * Encodes a 2D texture as PNG bytes. Its pixels are copied into a temporary uncompressed ARGB32
 * texture, which is encoded and then destroyed.
 */
using FenveNix.NFTCommon;
using UnityEngine;

namespace FenveNix.NFTFactory.Exporters
{
	public class Texture2DDataExporter : DataExporter<Texture2D>
	{
		public override string TypeName()
		{
			return "Texture2D";
		}

		public override string EngineType()
		{
			return "Unity";
		}

		public override object ExportData(AssetObject assetObject, Texture2D externalAsset)
		{
			Color[] pixels = null;
			try
			{
				// GetPixels throws for a texture that can't be read; the exporter then logs the
				// error and returns null.
				pixels = externalAsset.GetPixels();
			}
			catch (UnityException e)
			{
				Debug.LogError("Failed to read the texture '" + externalAsset.name + "': " + e.Message);
				return null;
			}

			var texture = new Texture2D(externalAsset.width, externalAsset.height, TextureFormat.ARGB32, false);
			texture.SetPixels(pixels);
			texture.Apply(true);
			var png = texture.EncodeToPNG();
			// Destroying the copy at once means each export leaves no extra texture behind.
			UnityEngine.Object.DestroyImmediate(texture);
			return png;
		}
	}
}
