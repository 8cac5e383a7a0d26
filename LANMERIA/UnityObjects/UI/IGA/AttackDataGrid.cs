/*
 * Fills a stat grid with attack values in one shared colour and then builds the element UI.
 * Properties missing from the data are skipped by AddDataElement.
 */
using LANMERIA.Data;
using UnityEngine;

namespace LANMERIA.UnityObjects.UI.IGA
{
    public class AttackDataGrid : IGADataGrid
    {
        [SerializeField] private Color overallColor;

        public override void SetupGrid(IGAData igaData)
        {
            AddDataElement<float>(igaData, "Damage", "Damage Instant", "DMG",overallColor);
            AddDataElement<float>(igaData, "FireRate", "Fire Rate", "RPM", overallColor);
            AddDataElement<float>(igaData, "BulletsPerTrigger", "Bullets Per Trigger", "QTY", overallColor);
            // Flagged as a boolean entry, so the element shows the raw text in its boolean panel
            // instead of a value and metric.
            AddDataElement<string>(igaData, "Mechanism", "Mechanism", "", overallColor, true);
            AddDataElement<int>(igaData, "DamagePerSecond", "Damage Per Second", "SEC",overallColor);
            AddDataElement<int>(igaData, "DamageAreaRadius", "Damage Per Area", "M",overallColor);
            AddDataElement<int>(igaData, "EffectDuration", "Effect Duration", "SEC",overallColor);
            AddDataElement<int>(igaData, "AttackRate", "Attack Rate", "SEC",overallColor);
            AddDataElement<string>(igaData, "IsAutomatic", "Is Automatic", "", overallColor, true);

            InstantiateAllElements();
        }
    }
}
