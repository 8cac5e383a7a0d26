using UnityEngine;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;

namespace FenveNix.NFTFactory.Exporters
{
    /// <summary>
    /// Exports a component as a <see cref="MeshColliderData"/> object.
    /// </summary>
    public class MeshColliderExporter
        : ComponentExporter<MeshCollider, MeshColliderData>
    {
        /// <inheritdoc cref="ComponentExporter{T,T1}.TypeName"/>
        /// <returns>Always as "MeshCollider".</returns>
        public override string TypeName()
        {
            return "MeshCollider";
        }

        /// <inheritdoc cref="ComponentExporter{T,T1}.EngineType"/>
        /// <returns>Always as "Unity".</returns>
        public override string EngineType()
        {
            return "Unity";
        }

        /// <inheritdoc cref="ComponentExporter{T,T1}.ExportData"/>
        public override MeshColliderData ExportData(MeshCollider component, AssetObject assetObject)
        {
            // The mesh is registered on the asset, and the data refers to it only by name, so two
            // meshes with the same name may collide. A null sharedMesh is not registered and
            // leaves the name empty.
            if (component.sharedMesh != null)
                assetObject.AddToData(component.sharedMesh, null);

            var ret = new MeshColliderData
            {
                InstanceId = component.GetInstanceID(),
                Convex = component.convex,
                IsTrigger = component.isTrigger,
                MeshName = component.sharedMesh != null ? component.sharedMesh.name : null,
            };

            return ret;
        }
    }
}
