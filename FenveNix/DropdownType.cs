/*
 * Dropdown row that turns each user change into a PropertieCommand, built from the new and
 * previous index, and hands it to CommandManager.
 */
using TMPro;
using UnityEngine;

public class DropdownType : PropertyBase
{
    [SerializeField] public TMP_Dropdown dropdownChooser;

    [SerializeField] public FenveNix.UI.TooltipElement tooltipElement;

    public float LastValue;
    public DetailedPointsCard card;

    public bool shouldProcessChange;

    private void Start()
    {
        LastValue = dropdownChooser.value;
        shouldProcessChange = true;
        dropdownChooser.onValueChanged.AddListener(value =>
        {
            // Off while DetailedPointsCard.PropertieCommand sets the index, so replayed values are
            // not recorded again.
            if (shouldProcessChange)
            {
                PropertieCommand propertieCommand = new PropertieCommand();
                propertieCommand.InitializeCommand(value, LastValue, this, card);
                CommandManager.SavedExecutedCommand(propertieCommand);
                LastValue = value;
            }
        });
    }
}
