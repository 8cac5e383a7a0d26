/*
 * Exports a SphereCollider as its instance ID, center and radius, adding nothing to assetObject.
 */
using System;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Simplifiers;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FenveNix.NFTFactory.Exporters
{
    public class SphereColliderExporter : ComponentExporter<SphereCollider, SphereColliderData>
    {
        public override string TypeName() => "SphereCollider";
        public override string EngineType() => "Unity";

        public override SphereColliderData ExportData(SphereCollider component, AssetObject assetObject)
        {
            // Center is in the collider's local space and Radius is unscaled, as Unity stores
            // them, so the transform's scale must be applied separately to get the world size.
            var data = new SphereColliderData
            {
                InstanceId = component.GetInstanceID(),
                Center = component.center,
                Radius = component.radius
            };

            return data;
        }
    }
}
