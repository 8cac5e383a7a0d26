/*
 * Exports a Transform as its instance ID, position, rotation and scale.
 */
using System;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Simplifiers;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FenveNix.NFTFactory.Exporters
{
    public class TransformExporter : ComponentExporter<Transform, TransformData>
    {
        public override string TypeName() => "Transform";
        public override string EngineType() => "Unity";

        public override TransformData ExportData(Transform component, AssetObject assetObject)
        {
            // Position and Rotation are world-space values, with rotation as Euler angles in
            // degrees, but Scale is localScale. A child under a scaled parent therefore records
            // only its own scale.
            var data = new TransformData
            {
                InstanceId = component.GetInstanceID(),
                Position = component.position,
                Rotation = component.eulerAngles,
                Scale = component.localScale
            };

            return data;
        }
    }
}
