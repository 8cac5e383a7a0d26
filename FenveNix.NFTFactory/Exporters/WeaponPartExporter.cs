/*
 * Exports a WeaponPart component as its instance ID and part type.
 */
using System;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Components;
using FenveNix.NFTCommon.Data;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FenveNix.NFTFactory.Exporters
{
    public class WeaponPartExporter : ComponentExporter<WeaponPart, WeaponPartData>
    {
        public override string TypeName() => "WeaponPart";
        public override string EngineType() => "Unity";

        public override WeaponPartData ExportData(WeaponPart component, AssetObject assetObject)
        {

            // The WeaponPartType enum is stored as its integer value, so a reader must use the
            // same numbering to map it back.
            var data = new WeaponPartData
            {
                InstanceId = component.GetInstanceID(),
                WeaponPartTypeID = (int)component.WeaponPartType
            };

            return data;
        }
    }
}
