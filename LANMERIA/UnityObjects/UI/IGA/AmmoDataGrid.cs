/*
 * Fills a stat grid with the ammo values (cartridge ammo, carried ammo, reload speed), all read as
 * integers in one shared colour, and then builds the element UI.
 */
using LANMERIA.Data;
using UnityEngine;

namespace LANMERIA.UnityObjects.UI.IGA
{
    public class AmmoDataGrid : IGADataGrid
    {
        [SerializeField] private Color overallColor;

        public override void SetupGrid(IGAData igaData)
        {
            AddDataElement<int>(igaData, "MaxCartridgeAmmo", "Ammo on Weapon", "QTY", overallColor);
            AddDataElement<int>(igaData, "MaxCarryAmmo", "Max Ammo", "QTY", overallColor);
            AddDataElement<int>(igaData, "ReloadSpeedMultiplier", "Reload Speed", "SEC",overallColor);
            
            InstantiateAllElements();
        }
    }
}
