/*
 * Serializes a mesh to UTF-8 XML bytes. The mesh is first copied into a SimpleMesh, which
 * XmlSerializer then writes into a memory stream.
 */
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Simplifiers;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace FenveNix.NFTFactory.Exporters
{
	public class MeshDataExporter : DataExporter<Mesh>
	{
		public override string TypeName()
		{
			return "Mesh";
		}

		public override string EngineType()
		{
			return "Unity";
		}

		public override object ExportData(AssetObject assetObject, Mesh externalAsset)
		{
			var simpleMesh = new SimpleMesh();
			// SimpleMesh is what gets serialized, not the Unity mesh itself.
			simpleMesh.FromMesh(externalAsset);

			using (var ms = new MemoryStream())
			{
				var xmlWriter = new XmlTextWriter(ms, Encoding.UTF8);
				var ser = new XmlSerializer(typeof(SimpleMesh));
				xmlWriter.WriteStartDocument();
				ser.Serialize(xmlWriter, simpleMesh);
				xmlWriter.WriteEndDocument();
				// Closing the writer flushes any buffered XML into the stream before ToArray reads
				// it.
				xmlWriter.Close();

				return ms.ToArray();
			}
		}
    }
}
