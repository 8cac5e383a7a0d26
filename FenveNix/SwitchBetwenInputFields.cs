/*
 * Cycles keyboard focus through a list of input fields. The switch key moves forward, and with
 * left Shift held it moves backward, wrapping at both ends.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SwitchBetwenInputFields : MonoBehaviour
{
    [SerializeField] List<TMP_InputField> inputFieldsList = new List<TMP_InputField>();
    [SerializeField] KeyCode SwitchKey = KeyCode.Tab;

    /// <summary>
    /// Index of the current field. SelectedInputField sets it directly, so cycling continues from
    /// that index.
    /// </summary>
    [SerializeField] int InputSelected;

    void Update()
    {
        // The Shift case is tested first, because the plain key test would also pass while Shift
        // is held.
        if (Input.GetKeyDown(SwitchKey) && Input.GetKey(KeyCode.LeftShift))
        {
            InputSelected--;
            // With four fields, Shift+switch from index 0 goes to -1 and wraps to 3. Moving
            // forward from 3 wraps to 0.
            if (InputSelected < 0)
            {
                InputSelected = inputFieldsList.Count - 1;
            }
            inputFieldsList[InputSelected].Select();
        }
        else if (Input.GetKeyDown(SwitchKey))
        {
            InputSelected++;
            if (InputSelected >= inputFieldsList.Count)
            {
                InputSelected = 0;
            }
            inputFieldsList[InputSelected].Select();
        }
    }

    public void SelectedInputField(int index)
    {
        InputSelected = index;
    }
}
