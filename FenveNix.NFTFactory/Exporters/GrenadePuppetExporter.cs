/*
 * Exports a GrenadePuppet as GrenadePuppetData that carries the puppet's own instance ID and, when
 * one is set, the instance ID of its grip transform. The grip is stored as an ID reference, not as
 * a copy of the transform. The generic base class casts the incoming component and calls
 * ExportData.
 */
using UnityEngine;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using FenveNix.NFTCommon.Simplifiers;
using FenveNix.NFTCommon;

namespace FenveNix.NFTFactory.Exporters
{
    /// <summary>
    /// Exports a component as a <see cref="GrenadePuppetData"/> object.
    /// </summary>
    public class GrenadePuppetExporter
        : ComponentExporter<GrenadePuppet, GrenadePuppetData>
    {
        /// <inheritdoc cref="ComponentExporter{T,T1}.TypeName"/>
        /// <returns>Always as "GrenadePuppet".</returns>
        public override string TypeName()
        {
            return "GrenadePuppet";
        }

        /// <inheritdoc cref="ComponentExporter{T,T1}.EngineType"/>
        /// <returns>Always as "Unity".</returns>
        public override string EngineType()
        {
            return "Unity";
        }

        /// <inheritdoc cref="ComponentExporter{T,T1}.ExportData"/>
        public override GrenadePuppetData ExportData(GrenadePuppet component, AssetObject assetObject)
        {
            var ret = new GrenadePuppetData
            {
                InstanceId = component.GetInstanceID(),
            };

            // The check relies on Unity's object-to-bool conversion, so a missing or destroyed
            // grip transform leaves grabPointTransformId unset instead of throwing.
            if (component.GripTransform) ret.grabPointTransformId = (component.GripTransform.GetInstanceID());

            return ret;
        }
    }
}
