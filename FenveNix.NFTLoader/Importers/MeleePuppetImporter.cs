/*
 * Points a MeleePuppet's damage and support-grip transforms at objects inside the same asset,
 * looking each one up through the ID stored in MeleePuppetData. It relies on the AssetObject being
 * able to resolve those IDs at the moment ImportData runs.
 */
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using Cysharp.Threading.Tasks;
using System.Threading;
using FenveNix.NFTCommon.Puppets;


namespace FenveNix.NFTLoader.Importers
{
    public class MeleePuppetImporter : ComponentImporter<MeleePuppet, MeleePuppetData>
    {
        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.TypeName"/>
        public override string TypeName() => "MeleePuppet";
        
        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.EngineType"/>
        public override string EngineType() => "Unity";

        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.ImportData"/>
        public override async UniTask ImportData(MeleePuppetData data, MeleePuppet component,
            AssetObject assetObject, CancellationToken cancellationToken = default)
        {
            // An ID of 0 means no reference was stored, and in that case the field keeps whatever
            // value it already had instead of being looked up.
            if(data.DamageTransformId != 0)
                component.DamageTransform = assetObject.RetrieveById<UnityEngine.Transform>(data.DamageTransformId);
            
            // This is checked independently of the damage transform, so either reference can be
            // present without the other.
            if(data.SupportGripTransformId != 0)
                component.SupportGripTransform = assetObject.RetrieveById<UnityEngine.Transform>(data.SupportGripTransformId);
        }
    }
}
