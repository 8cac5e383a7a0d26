/*
 * Builds a card of slider and dropdown rows from an NFTProperties description, keeps each slider's
 * weight, and turns the slider values into a weighted point total. SetProperties must run first:
 * it creates the rows, fills the lookup dictionaries and attaches the listeners that later call
 * CalculateTotalPoints. Each slider move or typed value recomputes every row's share, rewrites the
 * card's three-digit label and the row's own points, and raises OnAnyValueChanged with the total.
 * PropertieCommand sets a row's value from outside, and SetPropertiesValue, GetDetailedPoints and
 * GetDetailedValues load or read slider values by property name; dropdowns take no part in the
 * points.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// This class is reused for the normal and secondary properties
public class DetailedPointsCard : MonoBehaviour
{
    [Header("Elements")] public TMP_Text title;

    public TMP_Text pointsLabel;


    /// <summary>
    /// Raised by CalculateTotalPoints with the rounded card total after every recalculation.
    /// </summary>
    public UnityEvent<float> OnAnyValueChanged;

    // Prefabs for the sliders

    [Header("Templates")] [SerializeField] private DropdownType dropdownTemplate;

    [SerializeField] private PropertySlider sliderTemplate;

    [Header("Placement")] [SerializeField] private RectTransform elementPlacementRoot;

    public PropertyPointsView fatherView;

    // Generated sliders
    public List<PropertyBase> listOfPropeties;

    // The representation of the properties used to build sliders based on ScriptableObjects/Secondary Properties
    private NFTProperties _properties;

    // Generated points per property slider
    private Dictionary<string, (Slider, float)> _createdPropertySliders;

    /// <summary>
    /// Maps a property's enum name to its dropdown and the caption text read at the moment
    /// SetProperties built the row.
    /// </summary>
    public Dictionary<string, (TMP_Dropdown, string)> _createdPropertyDropdown;
    /// <summary>
    /// Each slider's weighted share, between 0 and its weight divided by the summed weights;
    /// written by CalculateTotalPoints and read by the row listeners to show that row's points.
    /// </summary>
    public Dictionary<string, float> _createdPropertyPoints;

    private int _totalPoints;

    /// <summary>
    /// Holds the last result of CalculateTotalPoints and stays 0 until a slider or its text field
    /// has changed.
    /// </summary>
    public int TotalPoints => _totalPoints;
    /// <summary>
    /// Extra height added on top of the summed row heights when SetProperties resizes the card.
    /// </summary>
    public float addedHeight = 140;

    public void SetTitle(string title)
    {
        this.title.text = title;
    }

    public void SetPoints(int points)
    {
        // Pads to at least three digits, so 7 shows as 007, while 1234 keeps all four.
        pointsLabel.text = $"{points:000}";
    }

    /// <summary>
    /// Applies a value to an existing row. A slider takes it directly, which fires its listener and
    /// recalculates the points when the value differs. A dropdown gets the value truncated to an
    /// option index while shouldProcessChange is off, so DropdownType's listener does not record
    /// another command.
    /// </summary>
    public void PropertieCommand(float value, PropertyBase baseprop)
    {
        PropertySlider propSlider = baseprop as PropertySlider;
        DropdownType dropdownType = baseprop as DropdownType;

        if (propSlider != null)
        {
            propSlider.slider.value = value;
        }
        else if (dropdownType != null)
        {
            dropdownType.shouldProcessChange = false;
            dropdownType.dropdownChooser.value = (int) value;
            dropdownType.shouldProcessChange = true;
        }
    }

    /// <summary>
    /// Resets the three lookup dictionaries, then walks every property. Slider entries get a
    /// PropertySlider row and dropdown entries a DropdownType row under elementPlacementRoot; any
    /// other kind is skipped. New rows are appended to listOfPropeties, which is not cleared here,
    /// and the card height is set from the rows at the end.
    /// </summary>
    public void SetProperties(NFTProperties properties)
    {
        _createdPropertySliders = new Dictionary<string, (Slider, float)>();
        _createdPropertyPoints = new Dictionary<string, float>();
        _createdPropertyDropdown = new Dictionary<string, (TMP_Dropdown, string)>();

        // Display Title
        _properties = properties;

        // Running total of the created rows' heights; e.g. three 80-unit rows plus the default
        // addedHeight of 140 give a card height of 380.
        float height = 0f;

        // Create Sliders
        foreach (BaseNFTSecondary prop in properties.GetAllProprieties())
        {
            // If it is a slider 
            if (prop is NFTSecondaryPropertySlider nftSecondaryPropertySlider)
            {
                PropertySlider newPropertyObject = Instantiate(sliderTemplate, elementPlacementRoot);

                listOfPropeties.Add(newPropertyObject);

                newPropertyObject.gameObject.SetActive(true);

                // Get display name
                string newPropertyName = nftSecondaryPropertySlider.property.ToString();

                // The label falls back to the enum name when no display name is set, while the
                // dictionary key is the enum name in both cases.
                newPropertyObject.propertyLabel.text = string.IsNullOrEmpty(nftSecondaryPropertySlider.propertyName)
                    ? nftSecondaryPropertySlider.property.ToString()
                    : nftSecondaryPropertySlider.propertyName;

                newPropertyObject.minValueText.text = string.IsNullOrEmpty(nftSecondaryPropertySlider.minValueName)
                    ? "Min"
                    : nftSecondaryPropertySlider.minValueName;

                newPropertyObject.maxValueText.text = string.IsNullOrEmpty(nftSecondaryPropertySlider.maxValueName)
                    ? "Max"
                    : nftSecondaryPropertySlider.maxValueName;

                // Read-only properties still get a row, but the slider cannot be dragged.
                newPropertyObject.slider.interactable = !nftSecondaryPropertySlider.ReadOnly;
                newPropertyObject.slider.minValue = nftSecondaryPropertySlider.minValue;
                newPropertyObject.slider.maxValue = nftSecondaryPropertySlider.maxValue;
                newPropertyObject.slider.wholeNumbers = nftSecondaryPropertySlider.isWholeNumber;
                newPropertyObject.tooltipElement.tooltipMessage = nftSecondaryPropertySlider.TooltipMessage;

                // The presets run before any listener is attached, so they do not trigger a
                // recalculation. On a Weight card the preset method returns true and its own text
                // is kept; on any other card the row starts with 0 points and the slider's current
                // value. SetPoints may then move the value for Recoil and Efficiency cards.
                if (!isWeightSetPoints(properties, nftSecondaryPropertySlider, newPropertyObject))
                {
                    newPropertyObject.totalPoints.text = "0";
                    newPropertyObject.sliderValueInput.text = $"{Math.Round(newPropertyObject.slider.value, 2)}";
                }

                SetPoints(properties, nftSecondaryPropertySlider, newPropertyObject);

                // Mirrors the slider into the text field rounded to two places (3.14159 shows as
                // 3.14), then recomputes every row. The row's points are its share times the
                // card's totalPoints; Mathf.RoundToInt rounds halves to even, so a share of 0.125
                // with 100 points gives 12.5 and shows 12.
                newPropertyObject.slider.onValueChanged.AddListener((_) =>
                {
                    // Calculate
                    newPropertyObject.sliderValueInput.text = $"{Math.Round(newPropertyObject.slider.value, 2)}";

                    CalculateTotalPoints();
                    newPropertyObject.totalPoints.text =
                        Mathf.RoundToInt(_createdPropertyPoints[newPropertyName] * _properties.totalPoints)
                            .ToString(CultureInfo.CurrentCulture);
                });

                // Typed text drives the slider. An empty field is rewritten to 0 without notify,
                // so this listener is not entered again. Text that float.TryParse rejects under
                // the current culture leaves the slider unchanged, and any other number is clamped
                // to the slider range. The points are recomputed in all three cases.
                newPropertyObject.sliderValueInput.onValueChanged.AddListener((newValue) =>
                {
                    if (string.IsNullOrEmpty(newValue))
                    {
                        newValue = "0";
                        newPropertyObject.sliderValueInput.SetTextWithoutNotify("0");
                    }

                    if (float.TryParse(newValue, out var valueToChange))
                    {
                        // E.g. on a 0 to 10 slider, typing 15 sets it to 10 and typing -3 sets it
                        // to 0.
                        valueToChange = Mathf.Clamp(valueToChange, newPropertyObject.slider.minValue,
                            newPropertyObject.slider.maxValue);
                        // The typed text is left as is while editing; it is rewritten when editing
                        // ends.
                        // Sets the slider without notify, so the slider listener does not run
                        // again.
                        newPropertyObject.slider.SetValueWithoutNotify(valueToChange);
                    }

                    CalculateTotalPoints();
                    newPropertyObject.totalPoints.text =
                        Mathf.RoundToInt(_createdPropertyPoints[newPropertyName] * _properties.totalPoints)
                            .ToString(CultureInfo.CurrentCulture);
                });

                // Once editing ends the field shows the clamped slider value.
                newPropertyObject.sliderValueInput.onEndEdit.AddListener((_) =>
                {
                    // Formats with the current culture, the same one float.TryParse reads it back
                    // with. Unlike the slider listener's two-place text, this value is not
                    // rounded.
                    newPropertyObject.sliderValueInput.SetTextWithoutNotify(
                        newPropertyObject.slider.value.ToString(CultureInfo.CurrentCulture));
                });

                // Save to calculate the points
                _createdPropertySliders.Add(newPropertyName,
                    (newPropertyObject.slider, nftSecondaryPropertySlider.weigthValue));
                // Uses the row's rect height as instantiated, before any layout pass.
                height += ((RectTransform) newPropertyObject.transform).rect.height;
            }
            else if (prop is NFTSecondaryPropertyDropdown nftSecondaryPropertyDropdown)
            {
                DropdownType newPropertyObject = Instantiate(dropdownTemplate, elementPlacementRoot);

                listOfPropeties.Add(newPropertyObject);
                newPropertyObject.gameObject.SetActive(true);

                // Get display name
                string newPropertyName = nftSecondaryPropertyDropdown.property.ToString();

                newPropertyObject.propertyLabel.text = string.IsNullOrEmpty(nftSecondaryPropertyDropdown.propertyName)
                    ? nftSecondaryPropertyDropdown.property.ToString()
                    : nftSecondaryPropertyDropdown.propertyName;

                newPropertyObject.tooltipElement.tooltipMessage = nftSecondaryPropertyDropdown.TooltipMessage;

                // Create the weapon types

                var expansionsDropdownOptions = newPropertyObject.dropdownChooser.options;

                // The template's options are replaced by one entry per listed type, labelled with
                // that type's ToString text.
                expansionsDropdownOptions.Clear();

                foreach (var t in nftSecondaryPropertyDropdown.types)
                {
                    TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData();
                    option.text = t.ToString();

                    if (!expansionsDropdownOptions.Contains(option))
                    {
                        expansionsDropdownOptions.Add(option);
                    }
                }


                // Dictionary.Add throws if two dropdown properties share an enum name, and the
                // slider registration above throws the same way for sliders.
                _createdPropertyDropdown.Add(newPropertyName,
                    (newPropertyObject.dropdownChooser, newPropertyObject.dropdownChooser.captionText.text));
                height += ((RectTransform) newPropertyObject.transform).rect.height;
            }
        }

        var rect = (RectTransform) transform;
        // Keeps the card's width and only sets its height.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, height + addedHeight);

        // Forces a layout pass so the new rows and the new card size apply at once, not at the end
        // of the frame.
        Canvas.ForceUpdateCanvases();
    }

    private void Update()
    {
        isWeightUpdateOtherCards(_properties);
    }

    private void isWeightUpdateOtherCards(NFTProperties properties)
    {
        
    }

    /// <summary>
    /// On Recoil and Efficiency cards, starts RecoilX, RecoilY and RecoilZ, or TimeToDetonate, at
    /// their maximum, which the inverted formula in CalculateTotalPoints scores as 0. Returns true
    /// for those two main properties even when no case matched, and false for all others; the
    /// caller ignores the result.
    /// </summary>
    private bool SetPoints(NFTProperties properties, NFTSecondaryPropertySlider second, PropertySlider change)
    {
        if (properties.mainProperty == ENftMainProperty.Recoil)
        {
            switch (second.property)
            {
                case ENftSecondaryProperty.RecoilX:
                    change.slider.value = second.maxValue;
                    change.sliderValueInput.text = $"{Math.Round(second.maxValue, 2)}";
                    break;

                case ENftSecondaryProperty.RecoilY:
                    change.slider.value = second.maxValue;
                    change.sliderValueInput.text = $"{Math.Round(second.maxValue, 2)}";
                    break;

                case ENftSecondaryProperty.RecoilZ:
                    change.slider.value = second.maxValue;
                    change.sliderValueInput.text = $"{Math.Round(second.maxValue, 2)}";
                    break;
            }

            return true;
        }

        if (properties.mainProperty == ENftMainProperty.Efficiency)
        {
            if (second.property == ENftSecondaryProperty.TimeToDetonate)
            {
                change.slider.value = second.maxValue;
                change.sliderValueInput.text = $"{Math.Round(second.maxValue, 2)}";
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// On a Weight card, starts each listed slider at its maximum, or Speed and FireRate at their
    /// minimum, and hides the row's points text; the other listed properties are left as they are.
    /// Under CalculateTotalPoints, Damage, ReloadSpeed and ThrowForce then score 1, while Speed,
    /// FireRate and the recoil axes score 0. Returns true for every row of a Weight card, so the
    /// caller skips its 0-points default.
    /// </summary>
    private bool isWeightSetPoints(NFTProperties properties, NFTSecondaryPropertySlider second,
        PropertySlider change)
    {
        if (properties.mainProperty == ENftMainProperty.Weight)
        {
            switch (second.property)
            {
                case ENftSecondaryProperty.Damage:
                    change.slider.value = second.maxValue;
                    change.totalPoints.enabled = false;
                    change.sliderValueInput.text = $"{Math.Round(second.maxValue, 2)}";
                    break;

                case ENftSecondaryProperty.Speed:
                    change.slider.value = second.minValue;
                    change.totalPoints.enabled = false;
                    change.sliderValueInput.text = $"{Math.Round(second.minValue, 2)}";
                    break;

                case ENftSecondaryProperty.FireRate:
                    change.slider.value = second.minValue;
                    change.totalPoints.enabled = false;
                    change.sliderValueInput.text = $"{Math.Round(second.minValue, 2)}";
                    break;

                case ENftSecondaryProperty.RecoilX:
                    change.slider.value = second.maxValue;
                    change.totalPoints.enabled = false;
                    change.sliderValueInput.text = $"{Math.Round(second.maxValue, 2)}";
                    break;

                case ENftSecondaryProperty.RecoilY:
                    change.slider.value = second.maxValue;
                    change.totalPoints.enabled = false;
                    change.sliderValueInput.text = $"{Math.Round(second.maxValue, 2)}";
                    break;

                case ENftSecondaryProperty.RecoilZ:
                    change.slider.value = second.maxValue;
                    change.totalPoints.enabled = false;
                    change.sliderValueInput.text = $"{Math.Round(second.maxValue, 2)}";
                    break;
                case ENftSecondaryProperty.ReloadSpeed:
                    change.slider.value = second.maxValue;
                    change.totalPoints.enabled = false;
                    change.sliderValueInput.text = $"{Math.Round(second.maxValue, 2)}";
                    break;

                case ENftSecondaryProperty.ThrowForce:
                    change.slider.value = second.maxValue;
                    change.totalPoints.enabled = false;
                    change.sliderValueInput.text = $"{Math.Round(second.maxValue, 2)}";
                    break;
                case ENftSecondaryProperty.Automatic:
                    break;
                case ENftSecondaryProperty.RadiusOfEffect:
                    break;
                case ENftSecondaryProperty.TimeToDetonate:
                    break;
                case ENftSecondaryProperty.Weight:
                    break;
                case ENftSecondaryProperty.MaxDurability:
                    break;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Set the properties already existing on the object to display on sliders
    /// </summary>
    public void SetPropertiesValue(IDictionary<string, float> propertyValues)
    {
        // check if the sliders were created
        if (_createdPropertySliders == null || _createdPropertySliders.Count == 0)
        {
            // Returns quietly before SetProperties has run, and also when the card holds only
            // dropdowns.
            return;
        }

        // Keys with no matching slider are skipped. Unity's Slider clamps the value to its range
        // and fires the slider listener when the value changes, so each update recomputes the
        // points and raises OnAnyValueChanged.
        foreach (var valuePair in propertyValues)
        {
            if (_createdPropertySliders.TryGetValue(valuePair.Key, out var sliderData))
            {
                // update proper slider to the correct value
                sliderData.Item1.value = valuePair.Value;
            }
        }
    }

    /// <summary>
    /// Copies each slider's raw value, not its points, keyed by enum name. Dropdown rows are left
    /// out, and SetProperties must have run first because it creates the dictionary read here.
    /// </summary>
    public Dictionary<string, float> GetDetailedPoints()
    {
        Dictionary<string, float> data = new Dictionary<string, float>();


        foreach (var keyval in _createdPropertySliders)
        {
            data.Add(keyval.Key, keyval.Value.Item1.value);
        }

        return data;
    }

    /// <returns>The detailed values for the secondary properties of this card</returns>
    public Dictionary<string, Dictionary<string, object>> GetDetailedValues()
    {
        // Nests the same slider values under the card's title text, with each value boxed as a
        // float; e.g. a card titled Stats with one Damage slider at 4.5 gives Stats → Damage →
        // 4.5.
        Dictionary<string, Dictionary<string, object>> main = new Dictionary<string, Dictionary<string, object>>();
        main.Add(title.text, new Dictionary<string, object>());

        Dictionary<string, Dictionary<string, object>> detailedValues = main;

        foreach (var keyval in _createdPropertySliders)
        {
            detailedValues[title.text].Add(keyval.Key, keyval.Value.Item1.value);
        }

        return detailedValues;
    }

    /// <summary>
    /// Normalises each slider to 0..1 within its range and scales it by its weight over the summed
    /// weights, then stores that share per property. The shares add up to at most 1 before being
    /// multiplied by the card's totalPoints.
    /// </summary>
    private void CalculateTotalPoints()
    {
        float totalWeight = 0;
        float pointsToDistribute = 0;

        foreach (var weight in _createdPropertySliders)
        {
            totalWeight += weight.Value.Item2;
        }

        foreach (var propertyPair in _createdPropertySliders)
        {
            float value = 0;

            // BulletsPerShot uses the plain formula but scores 0 when its minimum equals its
            // maximum, which avoids dividing by zero.
            if (propertyPair.Key == "BulletsPerShot")
            {
                if (propertyPair.Value.Item1.maxValue == propertyPair.Value.Item1.minValue)
                {
                    value = 0;
                }
                else
                {
                    value = (propertyPair.Value.Item1.value - propertyPair.Value.Item1.minValue) /
                            (propertyPair.Value.Item1.maxValue - propertyPair.Value.Item1.minValue);
                }
            }
            else if (propertyPair.Key == "RecoilX" || propertyPair.Key == "RecoilY" || propertyPair.Key == "RecoilZ" ||
                     propertyPair.Key == "TimeToDetonate")
            {
                // The recoil axes and TimeToDetonate are inverted, so a lower value scores higher;
                // e.g. 0.5 on a 0 to 2 range gives (2 - 0.5) / 2 = 0.75.
                value = (propertyPair.Value.Item1.maxValue - propertyPair.Value.Item1.value) /
                        (propertyPair.Value.Item1.maxValue - propertyPair.Value.Item1.minValue);
            }
            else
            {
                value = (propertyPair.Value.Item1.value - propertyPair.Value.Item1.minValue) /
                        (propertyPair.Value.Item1.maxValue - propertyPair.Value.Item1.minValue);
            }

            // With weights 1 and 3 (total 4), a Damage slider at 5 on 0 to 10 gives 0.5 × 1/4 =
            // 0.125 and a RecoilX at 0.5 on 0 to 2 gives 0.75 × 3/4 = 0.5625. With a totalPoints
            // of 100 that is 68.75, rounded to 69.
            float result = value * (propertyPair.Value.Item2 / totalWeight);

            _createdPropertyPoints[propertyPair.Key] = result;

            pointsToDistribute += result;
        }

        // Update points
        _totalPoints = Mathf.RoundToInt(pointsToDistribute * _properties.totalPoints);

        // Uses the same three-digit padding as SetPoints, so 69 shows as 069.
        pointsLabel.text = _totalPoints.ToString("000");

        // Passes the rounded total to subscribers as a float.
        OnAnyValueChanged?.Invoke(_totalPoints);
    }
}
