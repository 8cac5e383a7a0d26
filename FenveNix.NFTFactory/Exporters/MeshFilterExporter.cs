/*
 * Exports a MeshFilter by registering its shared mesh on the asset through AddToData and writing
 * only that mesh's name into MeshFilterData, next to the filter's instance ID. The exported data
 * refers to the mesh by name.
 */
using UnityEngine;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;

namespace FenveNix.NFTFactory.Exporters
{
    /// <summary>
    /// Exports a component as a <see cref="MeshFilterData"/> object.
    /// </summary>
    public class MeshFilterExporter
        : ComponentExporter<MeshFilter, MeshFilterData>
    {
        /// <inheritdoc cref="ComponentExporter{T,T1}.TypeName"/>
        /// <returns>Always as "MeshFilter".</returns>
        public override string TypeName()
        {
            return "MeshFilter";
        }

        /// <inheritdoc cref="ComponentExporter{T,T1}.EngineType"/>
        /// <returns>Always as "Unity".</returns>
        public override string EngineType()
        {
            return "Unity";
        }

        /// <inheritdoc cref="ComponentExporter{T,T1}.ExportData"/>
        public override MeshFilterData ExportData(MeshFilter component, AssetObject assetObject)
        {
            // In Unity, sharedMesh returns the mesh asset itself, while the mesh property would
            // create a per-instance copy.
            var mesh = component.sharedMesh;
            assetObject.AddToData(mesh, null);

            var ret = new MeshFilterData
            {
                InstanceId = component.GetInstanceID(),
                MeshName = mesh.name,
            };

            return ret;
        }
    }
}
