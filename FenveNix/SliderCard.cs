using UnityEngine;
using UnityEngine.UI;
using TMPro;


/// <summary>
/// Property card driven by a slider. The card keeps the raw slider value in CurrentPoints and a
/// separate cost in TotalPointsWithoutModifier, which the garage totals.
/// </summary>
public class SliderCard : PropritieCard
{
    public TextMeshProUGUI TypeLabel; //s = speed, dc = dual clocthes, m = mine, fw = fly wings, t = tCoin
    public TextMeshProUGUI PointsLabel;
    public Slider PointsSlider;

    //Labels to indicate where if the bar grows
    public TextMeshProUGUI MinLabel;
    public TextMeshProUGUI MaxLabel;

    /// <summary>
    /// Set only in SetUpCard. LoadCard reads it, so SetUpCard must assign it before LoadCard is
    /// called.
    /// </summary>
    private SliderProperty.SliderType sliderType;


    /// <summary>
    /// Applies a stored or default value without user input. The cost rule must match the
    /// onValueChanged listener, or loaded and dragged values would cost differently.
    /// </summary>
    public void LoadCard(float points)
    {
        if (sliderType ==  SliderProperty.SliderType.Increase)
        {
            CurrentPoints = points;
            // Increasing slider: cost grows with the value. For example, 3 × 2 points per value
            // gives 6.
            TotalPointsWithoutModifier = CurrentPoints * ModifierPointsPerValue;
        }
        else
        {
            //Used in Flight time and flight range, the more you want
            float invertedPoint = PointsSlider.maxValue - points; //reverse the number so higher number strands for lower and vice versa
            CurrentPoints = points;
            // Decreasing slider: cost falls as the value rises. For example, max 10, value 7, 2
            // points per value gives (10 - 7) × 2 = 6. The value at maxValue costs 0.
            TotalPointsWithoutModifier = ModifierPointsPerValue * invertedPoint;
        }


      
        // Only the stored value is rounded. The cost above uses the unrounded input.
        CurrentPoints = (float)System.Math.Round(CurrentPoints, 2);

        PointsLabel.text = ((float)System.Math.Round(points, 2)).ToString();
   
        // Setting value here can fire onValueChanged. On first setup that does nothing, because
        // LoadCard runs before the listener is added.
        PointsSlider.value = points;
    }

    /// <summary>
    /// Slider min, max and wholeNumbers are set before LoadCard, so the default value is clamped
    /// and snapped against the new range.
    /// </summary>
    public void SetUpCard(string cardTitle, Color color, string pointsType, string maxLabel, string minLabel, float maxPoints, float minPoints,float modifierValue,float pointsPerValueModifier, string propertieID,string propertieName ,string tooltipTxt, SliderProperty.SliderType type,bool isWholeNumbers, float DefaultValue)
    {
       
        ImageColor.color = color;
        CardTitle.text = cardTitle;

        PropertieName = propertieName;
        PointsLabel.text = CurrentPoints.ToString();

        //Set up the max and min values of both labels
        MinLabel.text = minLabel;
        MaxLabel.text = maxLabel;

        //Set the max and min values of the slider
        PointsSlider.maxValue = maxPoints;
        PointsSlider.minValue = minPoints;
        PointsSlider.wholeNumbers = isWholeNumbers;
        ModifierValue = modifierValue;

        //Set the sliders Type (Increasing or Decreasing)
        sliderType = type;

        //Set up the points per value
        ModifierPointsPerValue = pointsPerValueModifier;

        PropertieID = propertieID;

        TypeLabel.text = pointsType;

        Tooltip.tooltipMessage = tooltipTxt;
        // Must come after sliderType and ModifierPointsPerValue are set, since LoadCard reads
        // both.
        LoadCard(DefaultValue);

        // AddListener adds to any listeners already there. Calling SetUpCard twice on one card
        // runs the handler twice for each change.
        PointsSlider.onValueChanged.AddListener((float x) =>
        {
            
            if (type == SliderProperty.SliderType.Increase)
            {
                CurrentPoints = x;
                TotalPointsWithoutModifier = CurrentPoints * ModifierPointsPerValue;
            }
            else
            {
                //Used in Flight time and flight range, the more you want
                float invertedPoint = maxPoints - x; //reverse the number so higher number strands for lower and vice versa
                CurrentPoints = x;
                TotalPointsWithoutModifier = ModifierPointsPerValue * invertedPoint;
            }

            Debug.Log("Current Points -> " + CurrentPoints.ToString() + "|||" + " Points -> " + x.ToString());

            
            CurrentPoints = (float)System.Math.Round(CurrentPoints, 2);

            PointsLabel.text = ((float)System.Math.Round(x, 2)).ToString();

            // Refreshes the screen total after every drag step, so the total tracks the slider
            // live.
            GarageManager.instance.UpdatePropertiesScreenPoints.Invoke();
        });
    }

}
