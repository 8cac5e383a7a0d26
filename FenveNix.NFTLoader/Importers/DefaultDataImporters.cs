/*
 * Bundles one data importer each for audio clips, materials, meshes and textures, all sharing the
 * one asset database handler passed in, so callers can take them as a set.
 */
using System.Collections.Generic;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Interfaces;

namespace FenveNix.NFTLoader.Importers
{
    public class DefaultDataImporters
    {
        public List<DataImporter> Importers { get; }

        public DefaultDataImporters(IAssetDatabaseHandler assetDatabaseContext)
        {
            Importers = new List<DataImporter>
            {
                new AudioClipDataImporter(assetDatabaseContext),
                new MaterialDataImporter(assetDatabaseContext),
                new MeshDataImporter(assetDatabaseContext),
                new Texture2DDataImporter(assetDatabaseContext),
            };
        }
    }
}
