/*
 * Fills a stat grid with weight and durability in one shared colour and then builds the element
 * UI.
 */
using LANMERIA.Data;
using UnityEngine;

namespace LANMERIA.UnityObjects.UI.IGA
{
    public class OthersDataGrid : IGADataGrid
    {
        [SerializeField] private Color overallColor;

        public override void SetupGrid(IGAData igaData)
        {
            AddDataElement<float>(igaData, "Weight", "Weight", "KG", overallColor);
            AddDataElement<int>(igaData, "MaxDurability", "Durability", "days", overallColor);
            
            InstantiateAllElements();
        }
    }
}
