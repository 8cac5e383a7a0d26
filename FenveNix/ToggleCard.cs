/*
 * Property card for a yes/no property. When on, its points before the modifier equal the points
 * per value; when off, they are zero. SetUpCard stores the text, modifier settings and ids and
 * applies the default value. It then listens for user changes and asks the garage manager to
 * refresh the points screen after each one.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ToggleCard : PropritieCard
{
    public TextMeshProUGUI StatementLabel;
    public Toggle Toggle;

    private float PointsPerValue;

    public void LoadCard(bool value)
    {
        // Setting isOn raises onValueChanged when the value changes. SetUpCard calls LoadCard
        // before adding its listener, so applying the default does not trigger a refresh.
        Toggle.isOn = value;
        ToggleValue = value;

        if(value == true)
        {
            TotalPointsWithoutModifier = PointsPerValue;
        }
        else
        {
            TotalPointsWithoutModifier = 0;
        }
    }

    public void SetUpCard(string cardTitle, Color color, string Statement, float pointsPerValue, float modifierValue,float pointsPerValueModifier, string propertieID, string propertieName,string tooltipTxt,bool DefaultValue)
    {
    
        ImageColor.color = color;
        CardTitle.text = cardTitle;
        StatementLabel.text = Statement;
        ModifierValue = modifierValue;
        ModifierPointsPerValue = pointsPerValueModifier;
        PointsPerValue = pointsPerValue;
        PropertieID = propertieID;
        Tooltip.tooltipMessage = tooltipTxt;

        PropertieName = propertieName;
        LoadCard(DefaultValue);

        Toggle.onValueChanged.AddListener((bool x) =>
        {
            ToggleValue = x;
            if(x == true)
            {
                
                // Uses the captured argument, e.g. 5 points per value gives 5 when on and 0 when
                // off.
                TotalPointsWithoutModifier = pointsPerValue;
            }
            else
            {
                TotalPointsWithoutModifier = 0;
            }
            GarageManager.instance.UpdatePropertiesScreenPoints.Invoke();
        });
    }

}
