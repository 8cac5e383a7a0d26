/*
 * Points a PistolPuppet's eight transform slots at transforms from the imported asset, looked up
 * by numeric id through the AssetObject. An id of 0 marks a slot as unset: its lookup is skipped
 * and the component keeps whatever reference it already had. Nothing is awaited, so the method
 * finishes before it returns.
 */
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using Cysharp.Threading.Tasks;

namespace FenveNix.NFTLoader.Importers
{
    /// <summary>
    /// Pairs PistolPuppetData with PistolPuppet; unlike the particle importers, it resolves
    /// references only and copies no settings.
    /// </summary>
    public class PistolPuppetImporter : ComponentImporter<PistolPuppet, PistolPuppetData>
    {
        public override string TypeName()
        {
            return "PistolPuppet";
        }

        public override string EngineType()
        {
            return "Unity";
        }

        public override async UniTask ImportData(PistolPuppetData data, PistolPuppet component, AssetObject assetObject, CancellationToken cancellationToken = default)
        {
            // Each slot is checked against 0 on its own. Data with BarrelTransformId 12 and every
            // other id 0 sets only BarrelTransform and leaves the other seven references as they
            // were.
            if(data.BarrelTransformId != 0)
                component.BarrelTransform = assetObject.RetrieveById<UnityEngine.Transform>(data.BarrelTransformId);
            if(data.MagazineTransformId != 0)
                component.MagazineTransform = assetObject.RetrieveById<UnityEngine.Transform>(data.MagazineTransformId);
            if(data.SlideTransformId != 0)
                component.SlideTransform = assetObject.RetrieveById<UnityEngine.Transform>(data.SlideTransformId);
            if(data.GripTransformId != 0)
                component.GripTransform = assetObject.RetrieveById<UnityEngine.Transform>(data.GripTransformId);
            if(data.AimPointTransformId != 0)
                component.AimPointTransform  = assetObject.RetrieveById<UnityEngine.Transform>(data.AimPointTransformId);
            if(data.BulletExitTransformId != 0)
                component.BulletExitTransform = assetObject.RetrieveById<UnityEngine.Transform>(data.BulletExitTransformId);
            if(data.ShellExitTransformId != 0)
                component.ShellExitTransform = assetObject.RetrieveById<UnityEngine.Transform>(data.ShellExitTransformId);
            if(data.SupportGripTransformId != 0)
                component.SupportGripTransform = assetObject.RetrieveById<UnityEngine.Transform>(data.SupportGripTransformId);
        }
    }
}
