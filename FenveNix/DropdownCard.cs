/*
 * Sets up a dropdown property card. SetUpCard copies the texts and color, rebuilds the options
 * from strings, and attaches a listener that mirrors the chosen option's text into DropdownValue.
 * It then selects the default through LoadCard.
 */
using FenveNix.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class DropdownCard : PropritieCard
{
    public TMP_Dropdown dropdown;

    /// <summary>
    /// Stores the given text even when no option matches it, in which case FindIndex yields -1 for
    /// the dropdown value.
    /// </summary>
    public void LoadCard(string value)
    {
        DropdownValue = value;

        int index = dropdown.options.FindIndex(o => o.text == value);
        dropdown.value = index;
    }

    public void SetUpCard(string cardTitle, Color color, List<string> options, string propertieID, string propertieName, string tooltipTxt, string DefaultValue)
    {
        CardTitle.text = cardTitle;
        ImageColor.color = color;
        PropertieName = propertieName;

        dropdown.template.GetComponent<Image>().color = color;

        dropdown.ClearOptions();

        PropertieID = propertieID;

        Tooltip.tooltipMessage = tooltipTxt;

        List<TMP_Dropdown.OptionData> optionDatas = new List<TMP_Dropdown.OptionData>();
        foreach (var option in options)
        {
            TMP_Dropdown.OptionData opt = new TMP_Dropdown.OptionData();
            opt.text = option;
            optionDatas.Add(opt);
        }

        dropdown.options = optionDatas;

        // Attached before LoadCard, so selecting the default also runs this listener whenever that
        // changes the dropdown's value.
        dropdown.onValueChanged.AddListener((x) => {
            DropdownValue = dropdown.options[x].text;
           
        });
       
        LoadCard(DefaultValue);
        GarageManager.instance.UpdatePropertiesScreenPoints.Invoke();
    }


}
