/*
 * When the pointer is released over a slider whose property is a PropertySlider, the value change
 * is recorded as a command. The command holds the new slider value and the property's last value.
 * The new value is then stored as the last value, so the next release starts from it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SliderHandler : MonoBehaviour, IPointerUpHandler
{
    Slider slider;

    float LastValue;

    public PropertyBase property;

    public DetailedPointsCard card;

    void Start()
    {
        // The Slider is looked up on this same GameObject in Start, so OnPointerUp relies on Start
        // having run.
        slider = GetComponent<Slider>();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if(property is PropertySlider sliderProperty)
        {
            PropertieCommand command = new();
            command.InitializeCommand(slider.value, sliderProperty.LastValue, property, card);
            CommandManager.SavedExecutedCommand(command);
            sliderProperty.LastValue = slider.value;
        }
    }
}
