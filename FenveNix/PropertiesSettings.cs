/*
 * Asset of UI settings for point displays: point counts that mark the exceeded and almost-full
 * states with their colors, default and at-max colors, a default point cap of 100, and
 * MimSliderPosition for the header slider.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "IGAPropertysSettings",menuName = "StudioTools/IGA Property Settings Resource", order = 1) ]
public class PropertiesSettings : ScriptableObject
{
    [Header("Points Settings")] 
    public int ExceededPointsNumber;
    public Color ExceededPointsColor = new Color();
    public int AlmostFullPointsNumber;
    public Color AlmostFullPointsColor = new Color();
    public Color DefaultColor = new Color();
    public Color OnMaxPointColor = new Color();
    
    [Header("Other UI Colors")] 
    public Color DefaultUIColor = new Color();
    public Color OnMaxPointUIColor = new Color();

    [Header("Seetings")] 
    public float MaxAllowedPointsDefault = 100f;
    
    [Header("Header Slider Points Settings")]
    public int MimSliderPosition;
    
}
