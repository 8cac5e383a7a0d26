/*
 * Base class for property cards. It holds the shared title, tooltip and color references plus the
 * point, toggle and dropdown values that ProprietiesManager reads; subclasses fill these in during
 * setup.
 */
using FenveNix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PropritieCard : MonoBehaviour
{
    [Header("References")]
    public TextMeshProUGUI CardTitle;
    public TooltipElement Tooltip;
    public Image ImageColor;
    
    public float CurrentPoints = 0;
    public float TotalPointsWithoutModifier = 0;

    public float TotalPoints = 0;

    protected float ModifierValue = 0;
    protected float ModifierPointsPerValue = 0;

    public bool ToggleValue;
    public string DropdownValue;

    public string PropertieID;

    public string PropertieName;

    public virtual float GetCurrentPoints()
    {
        // ModifierValue starts at 0, so the base total stays 0 until it is set; 10 points times
        // 1.5 gives 15.
        TotalPoints = TotalPointsWithoutModifier * ModifierValue;
        return TotalPoints;
    }

    public virtual bool GetToggleValue()
    {
        return ToggleValue;
    }

    public virtual string GetDropdownValue()
    {
        return DropdownValue;
    }



}
