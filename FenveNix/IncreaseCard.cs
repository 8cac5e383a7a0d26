/// <summary>
/// Step counter card: points equal value times points-per-value, unless DontUsePoints leaves the
/// total at its loaded amount.
/// </summary>
public class IncreaseCard : PropritieCard
{
    public TMPro.TMP_InputField PointsInputField;
    public TMPro.TextMeshProUGUI PointsTypeLabel;

    public UnityEngine.UI.Button IncreasePointsButton;
    public UnityEngine.UI.Button DecreasePointsButton;
    public HoldButtonAction IncreaseholdAction;
    public HoldButtonAction DecreaseholdAction;


    /// <summary>
    /// Sets the total even when DontUsePoints is set, so the default value still counts once.
    /// </summary>
    public void LoadCard(float points)
    {
        // Any caller other than SetUpCard must set ModifierPointsPerValue first, because the total
        // is computed from it here.
        CurrentPoints = points;
        // For example, 3 points at 2 per value give a total of 6.
        TotalPointsWithoutModifier = CurrentPoints * ModifierPointsPerValue;

        PointsInputField.text = points.ToString();
    }


    /// <summary>
    /// Listeners are added, not replaced, so every call registers another handler on the field and
    /// on each button.
    /// </summary>
    public void SetUpCard(bool DontUsePoints, string TitleLabel, UnityEngine.Color color, string pointsTypeLabel, float pointPerValueIncrease, float modifierBalancePoints, float propertyPointsPerValue, string propertieID, string propertieName, string tooltipTxt, float DefaultValue, bool onlyInteger)
    {
        ImageColor.color = color;

        CardTitle.text = TitleLabel;

        PointsTypeLabel.text = pointsTypeLabel;

        PointsInputField.text = 0.ToString();
        ModifierValue = modifierBalancePoints;
        // Set before LoadCard below, so the default value's total uses this card's rate and not a
        // previous one.
        ModifierPointsPerValue = propertyPointsPerValue;
        PropertieID = propertieID;
        PropertieName = propertieName;

        Tooltip.tooltipMessage = tooltipTxt;

        LoadCard(DefaultValue);

        // LISTENER ONEND INPUTFIELD
        PointsInputField.onEndEdit.AddListener((x) => {

            // Rejects text that fails to parse, exceeds float range, is negative, or, with
            // onlyInteger, has a fraction; in each case the field shows the last value again.
            if (double.TryParse(x, out double result))
            {
                // The text is parsed as a double so that values beyond float range, such as 1e39,
                // can be caught before the cast and turned away.
                if(result <=  float.MaxValue)
                {
                    if(result >= 0)
                    {
                     
                        UnityEngine.Debug.Log("Passei");
                        // Because of the range check, this cast gives a finite float, but
                        // precision drops. For example, 2.0000000001 becomes 2 and then passes the
                        // whole-number test.
                        float value = (float)result;


                        if(onlyInteger)
                        {
                            // This is a whole-number test: 4 % 1 is 0 and is accepted, while 2.5 %
                            // 1 is 0.5 and is rejected.
                            if(value % 1 == 0)
                            {
                                CurrentPoints = value;
                                if(!DontUsePoints)
                                {
                                    TotalPointsWithoutModifier = CurrentPoints * ModifierPointsPerValue;
                                }
                            }
                            else
                            {
                                // Each rejection writes the unchanged CurrentPoints back into the
                                // field, so the field shows the last accepted value again.
                                PointsInputField.text = CurrentPoints.ToString();
                            }

                        }
                        else
                        {
                            CurrentPoints = value;
                            if (!DontUsePoints)
                            {
                                TotalPointsWithoutModifier = CurrentPoints * ModifierPointsPerValue;
                            }
                        }


                    }
                    else
                    {
                        PointsInputField.text = CurrentPoints.ToString();
                    }
                  
                }
                else
                {
                    PointsInputField.text = CurrentPoints.ToString();
                }
            }
            else
            {
                PointsInputField.text = CurrentPoints.ToString();
            }

            // This runs after every edit, including rejected text, so the points screen refreshes
            // even when nothing changed.
            GarageManager.instance.UpdatePropertiesScreenPoints.Invoke();
        });

        // LISTENER INCREASE BUTTON
        IncreasePointsButton.onClick.AddListener(() => {
            // Increase has no upper bound, unlike decrease, which stops at zero.
            CurrentPoints += pointPerValueIncrease;

            if(!DontUsePoints)
            {
                TotalPointsWithoutModifier = CurrentPoints * ModifierPointsPerValue;
            }
            
            // The field is rewritten after each step, so the field and CurrentPoints always match
            // after a click.
            PointsInputField.text = CurrentPoints.ToString();
            GarageManager.instance.UpdatePropertiesScreenPoints.Invoke();
        });

        // While the button is held, the same step as a single click repeats on each hold tick.
        IncreaseholdAction.onHoldAction.AddListener(() =>
        {
            CurrentPoints += pointPerValueIncrease;

            if (!DontUsePoints)
            {
                TotalPointsWithoutModifier = CurrentPoints * ModifierPointsPerValue;
            }

            PointsInputField.text = CurrentPoints.ToString();
            GarageManager.instance.UpdatePropertiesScreenPoints.Invoke();
        });


        // LISTENER DECREASE BUTTON
        DecreasePointsButton.onClick.AddListener(() => {
            // Clamped at zero before the total is computed, so the total follows the value shown.
            CurrentPoints -= pointPerValueIncrease;

            if (CurrentPoints < 0)
            {
                CurrentPoints = 0;
            }

            if (!DontUsePoints)
            {
                TotalPointsWithoutModifier = CurrentPoints * ModifierPointsPerValue;
            }

            PointsInputField.text = CurrentPoints.ToString();
            GarageManager.instance.UpdatePropertiesScreenPoints.Invoke();
        });

        DecreaseholdAction.onHoldAction.AddListener(() =>
        {
            // Same logic as the decrease click. With 1 point and a step of 2 the value goes to -1,
            // then is clamped to 0, so the total becomes 0.
            CurrentPoints -= pointPerValueIncrease;

            if (CurrentPoints < 0)
            {
                CurrentPoints = 0;
            }

            if (!DontUsePoints)
            {
                TotalPointsWithoutModifier = CurrentPoints * ModifierPointsPerValue;
            }

            PointsInputField.text = CurrentPoints.ToString();
            // Each hold tick triggers a full refresh of the points screen.
            GarageManager.instance.UpdatePropertiesScreenPoints.Invoke();
        });

    }
}
