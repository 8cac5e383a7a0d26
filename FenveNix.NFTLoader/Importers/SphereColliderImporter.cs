/*
 * Copies a stored sphere collider's centre and radius onto an existing SphereCollider; with no
 * awaits the method finishes synchronously, and the asset object and token go unused.
 */
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace FenveNix.NFTLoader.Importers
{
    public class SphereColliderImporter : ComponentImporter<SphereCollider, SphereColliderData>
    {
        public override string TypeName()
        {
            return "SphereCollider";
        }

        public override string EngineType()
        {
            return "Unity";
        }

        public override async UniTask ImportData(SphereColliderData data, SphereCollider component, AssetObject assetObject, CancellationToken cancellationToken = default)
        {
            // Center is in the collider's local space.
            component.center = data.Center;
            component.radius = data.Radius;
        }
    }
}
