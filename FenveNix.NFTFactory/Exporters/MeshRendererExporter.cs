using System.Linq;
using UnityEngine;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;

namespace FenveNix.NFTFactory.Exporters
{
    /// <summary>
    /// Exports a component as a <see cref="MeshRendererData"/> object.
    /// </summary>
    public class MeshRendererExporter
        : ComponentExporter<MeshRenderer, MeshRendererData>
    {
        /// <inheritdoc cref="ComponentExporter{T,T1}.TypeName"/>
        /// <returns>Always as "MeshRenderer".</returns>
        public override string TypeName()
        {
            return "MeshRenderer";
        }

        /// <inheritdoc cref="ComponentExporter{T,T1}.EngineType"/>
        /// <returns>Always as "Unity".</returns>
        public override string EngineType()
        {
            return "Unity";
        }

        /// <inheritdoc cref="ComponentExporter{T,T1}.ExportData"/>
        public override MeshRendererData ExportData(MeshRenderer component, AssetObject assetObject)
        {
            var mats = component.sharedMaterials;
            // A null slot in sharedMaterials is skipped here and exported below as an empty name.
            foreach (var mat in mats)
            {
                if (mat == null) continue;
                assetObject.AddToData(mat, null);
            }

            var ret = new MeshRendererData
            {
                InstanceId = component.GetInstanceID(),
                MaterialNames = (from x in mats select x != null ? x.name : string.Empty).ToArray(),
            };
            return ret;
        }
    }
}
