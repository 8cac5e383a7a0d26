using UnityEngine;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using FenveNix.NFTCommon.Simplifiers;
using FenveNix.NFTCommon;

namespace FenveNix.NFTFactory.Exporters
{
    /// <summary>
    /// Exports a component from with type <see cref="MeleePuppet"/> and returns data of <see cref="MeleePuppetData"/>.
    /// </summary>
    public class MeleePuppetExporter
        : ComponentExporter<MeleePuppet, MeleePuppetData>
    {
        /// <inheritdoc cref="ComponentExporter{T,T1}.TypeName"/>
        /// <returns>Always as "MeleePuppet".</returns>
        public override string TypeName()
        {
            return "MeleePuppet";
        }

        /// <inheritdoc cref="ComponentExporter{T,T1}.EngineType"/>
        /// <returns>Always as "Unity".</returns>
        public override string EngineType()
        {
            return "Unity";
        }

        /// <inheritdoc cref="ComponentExporter{T,T1}.ExportData"/>
        public override MeleePuppetData ExportData(MeleePuppet component, AssetObject assetObject)
        {
            var ret = new MeleePuppetData
            {
                InstanceId = component.GetInstanceID()
            };



            // Each link is optional and is written only when assigned; unset links keep their
            // default value. The IDs refer to ObjectTree ObjectIds.
            if (component.DamageTransform) ret.DamageTransformId = component.DamageTransform.GetInstanceID();
            if (component.SupportGripTransform) ret.SupportGripTransformId = component.SupportGripTransform.GetInstanceID();

            return ret;
        }
    }
}
