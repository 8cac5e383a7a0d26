/*
 * Loads a Mesh stored as XML: the record is fetched and deserialized into a SimpleMesh on a
 * thread-pool thread, then converted to a Unity Mesh back on the main thread.
 */
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Interfaces;
using FenveNix.NFTCommon.Simplifiers;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace FenveNix.NFTLoader.Importers
{
    public class MeshDataImporter : DataImporter<Mesh>
    {
        private readonly IAssetDatabaseHandler _assetDatabaseContext;

        public MeshDataImporter(IAssetDatabaseHandler assetDatabaseContext)
        {
            _assetDatabaseContext = assetDatabaseContext;
        }

        public override string TypeName()
        {
            return "Mesh";
        }

        public override string EngineType()
        {
            return "Unity";
        }

        public override async UniTask<Mesh> ImportDataAsync(AssetObject assetObject, string externalAssetName, CancellationToken cancellationToken = default)
        {
            SimpleMesh simpleMesh = null;

            // Registers a return to the caller's context on scope exit, so the result
            // comes back on the original thread.
            await using var _ = UniTask.ReturnToCurrentSynchronizationContext();
            // Everything up to the switch back runs off the main thread, so the fetch and the XML
            // parsing don't block it.
            await UniTask.SwitchToThreadPool();

            var assetData = await _assetDatabaseContext.RetrieveAsync(assetObject.Asset.Id, externalAssetName, cancellationToken);
            using (var memoryStream = new MemoryStream(assetData))
            {
                var xmlReader = new XmlTextReader(memoryStream);
                // With no resolver, external resources the XML refers to are not fetched while
                // parsing.
                xmlReader.XmlResolver = null;
                var xmlSerializer = new XmlSerializer(typeof(SimpleMesh));
                simpleMesh = (SimpleMesh)xmlSerializer.Deserialize(xmlReader);
            }

            // The conversion comes after this switch because Unity objects are created on the main
            // thread.
            await UniTask.SwitchToMainThread();
            return simpleMesh.ToMesh();
        }
    }
}
