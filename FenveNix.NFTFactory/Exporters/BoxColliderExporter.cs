/*
 * Converts a Unity BoxCollider into BoxColliderData holding its instance ID, center and size. The
 * generic ComponentExporter base accepts BoxCollider or any type assignable to it, then casts the
 * component and forwards it here through ExportComponent. NftFactory uses the first exporter in
 * its list whose CanConvert accepts the component's type.
 */
using UnityEngine;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Simplifiers;

namespace FenveNix.NFTFactory.Exporters
{
    /// <summary>
    /// Exports a component as a <see cref="BoxColliderData"/> object.
    /// </summary>
    public class BoxColliderExporter
        : ComponentExporter<BoxCollider, BoxColliderData>
    {
        /// <inheritdoc cref="ComponentExporter{T,T1}.TypeName"/>
        /// <returns>Always as "BoxCollider".</returns>
        public override string TypeName()
        {
            return "BoxCollider";
        }

        /// <inheritdoc cref="ComponentExporter{T,T1}.EngineType"/>
        /// <returns>Always as "Unity".</returns>
        public override string EngineType()
        {
            return "Unity";
        }

        /// <inheritdoc cref="ComponentExporter{T,T1}.ExportData"/>
        public override BoxColliderData ExportData(BoxCollider component, AssetObject assetObject)
        {
            // Center and size go through explicit SimpleVector3 casts, so they are stored as plain
            // vector data rather than as engine Vector3 values.
            var ret = new BoxColliderData
            {
                InstanceId = component.GetInstanceID(),
                Center = (SimpleVector3)component.center,
                Size = (SimpleVector3)component.size,
            };

            return ret;
        }
    }
}
