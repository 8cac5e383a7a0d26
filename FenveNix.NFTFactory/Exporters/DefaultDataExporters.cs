/*
 * Gathers one exporter each for audio clips, materials, meshes and 2D textures, and exposes them
 * as a sequence.
 */
using System.Collections.Generic;

namespace FenveNix.NFTFactory.Exporters
{
	public class DefaultDataExporters
	{
		public IEnumerable<DataExporter> Exporters { get; }

		public DefaultDataExporters()
		{
			var list = new List<DataExporter>
			{
				new AudioClipDataExporter(),
				new MaterialDataExporter(),
				new MeshDataExporter(),
				new Texture2DDataExporter()
			};
			Exporters = list;
		}
	}
}
