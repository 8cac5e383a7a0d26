/*
 * A selector row that opens a list of scene models and stores the chosen model's Transform as its
 * selection.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SelectorDropdown : ObjectSelectorBase
{
    public GameObject DropdownContent;
    public GameObject DropdownIcon;

    public Image refImage;

    public bool locked;

    /// <summary>
    /// Toggles the option list and the reference image together; a locked row ignores clicks.
    /// </summary>
    public override void ButtonFuncionality()
    {
        if (!locked)
        {
            DropdownContent.SetActive(!DropdownContent.activeInHierarchy);
            refImage.gameObject.SetActive(DropdownContent.activeInHierarchy);
        }
        base.ButtonFuncionality();
    }

    public override void Initialize(string whatToSelect)
    {
        Title.text = whatToSelect;
        selectedNameTXT.text = "";
        base.Initialize(whatToSelect);
    }

    public void SaveInformation(string Name, Transform obj)
    {
        selectedObject = obj;
        selectedName = Name;
        selectedNameTXT.text = selectedName;
        isSelected = true;
    }

    /// <summary>
    /// Unlike SaveInformation, this locks the row against opening its list and leaves isSelected
    /// unchanged.
    /// </summary>
    public void SaveDefaultInfo(string Name, Transform obj)
    {
        selectedObject = obj;
        selectedName = Name;
        selectedNameTXT.text =selectedName;
        locked = true;
    }


}
