/*
 * Fills a stat grid with efficiency values such as accuracy, recoil, range, spread and throw force
 * in one shared colour, and then builds the element UI.
 */
using LANMERIA.Data;
using UnityEngine;

namespace LANMERIA.UnityObjects.UI.IGA
{
    public class EfficiencyDataGrid : IGADataGrid
    {
        [SerializeField] private Color overallColor;

        public override void SetupGrid(IGAData igaData)
        {
            AddDataElement<int>(igaData, "Accuracy", "Accuracy", "%", overallColor);
            AddDataElement<float>(igaData, "RecoilIntensity", "Recoil", "%", overallColor);
            AddDataElement<float>(igaData, "RecoilModifier", "Recoil Modifier", "%", overallColor);
            AddDataElement<float>(igaData, "MaxRange", "Range", "M", overallColor);
            // Read as a string, so the text is shown as stored; the metric is lowercased, so "M"
            // is displayed as "m".
            AddDataElement<string>(igaData, "BULLET_SPREAD", "Bullet Spread", "M",overallColor);
            AddDataElement<string>(igaData, "ThrowForce", "Throw Force", "NW",overallColor);
            AddDataElement<string>(igaData, "IsScoped", "Is Scoped", "", overallColor, true);
            AddDataElement<int>(igaData, "ExplosionRadius", "Explosion Radius", "M", overallColor);
            AddDataElement<int>(igaData, "TimeToDetonate", "Time to Detonate", "sec", overallColor);
            AddDataElement<int>(igaData, "FuelConsumptionRate", "Fuel Consumption", "sec", overallColor);
            
            InstantiateAllElements();
        }
    }
}
