/*
 * Holds a property's slider, its text input, min and max labels, tooltip and last value.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using FenveNix.UI;

public class PropertySlider : PropertyBase
{
	public Slider slider;
	public TMP_InputField sliderValueInput;

	public TMP_Text minValueText;
	public TMP_Text maxValueText;
	public FenveNix.UI.TooltipElement tooltipElement;

	public float LastValue;
}
