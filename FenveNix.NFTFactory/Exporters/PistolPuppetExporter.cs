/*
 * Records a PistolPuppet component as its instance ID plus the instance IDs of the transforms it
 * references: slide, magazine, barrel, grips, aim point, and the bullet and shell exits. Each
 * reference is checked with Unity's object truth test, so an unassigned or destroyed transform
 * leaves its ID field at its default. The stored IDs are the same kind that TransformExporter
 * writes, so a reader can match them to exported transforms.
 */
using System;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Puppets;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FenveNix.NFTFactory.Exporters
{
    public class PistolPuppetExporter : ComponentExporter<PistolPuppet, PistolPuppetData>
    {
        public override string TypeName() => "PistolPuppet";
        public override string EngineType() => "Unity";

        public override PistolPuppetData ExportData(PistolPuppet component, AssetObject assetObject)
        {
            var data = new PistolPuppetData
            {
                InstanceId = component.GetInstanceID(),
            };
            
            // Logged on every export; it prints only this fixed message and none of the IDs.
            Debug.Log("Pistol Puppet Data Transform IDs and names");
            if (component.SlideTransform)
            {
                data.SlideTransformId = component.SlideTransform.GetInstanceID();
            }
            if (component.MagazineTransform)
            {
                data.MagazineTransformId = component.MagazineTransform.GetInstanceID();
            }
            if (component.BarrelTransform)
            {
                data.BarrelTransformId = component.BarrelTransform.GetInstanceID();
            }
            if (component.GripTransform)
            {
                data.GripTransformId = component.GripTransform.GetInstanceID();
            }
            if (component.AimPointTransform)
            {
                data.AimPointTransformId = component.AimPointTransform.GetInstanceID();
            }
            if (component.BulletExitTransform)
            {
                data.BulletExitTransformId = component.BulletExitTransform.GetInstanceID();
            }
            if (component.ShellExitTransform)
            {
                data.ShellExitTransformId = component.ShellExitTransform.GetInstanceID();
            }
            if (component.SupportGripTransform)
            {
                data.SupportGripTransformId = component.SupportGripTransform.GetInstanceID();
            }

            return data;
        }
    }
}
