/*
 * One sensitive-content toggle entry: it colors its label by selection and turns the user's toggle
 * changes into SensitiveCommand objects recorded by CommandManager. SensitiveCommand(bool) sets
 * the toggle from code with shouldProcess cleared, so that change does not record another command.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SensitiveContentInfo : MonoBehaviour
{
    public GameObject selectedToggle;
    public GameObject CheckMark;
    public Toggle sensitiveToggle;

    [SerializeField] public TextMeshProUGUI text;
    [SerializeField] private Color DefaultColor;
    [SerializeField] private Color SelectedColor;

    public bool shouldProcess;
    
    /// <summary>
    /// true shows SelectedColor and false shows DefaultColor; only the label's color changes.
    /// </summary>
    public void SelectedSensitiveContent_UploadScreen(bool state)
    {

        if(state == true)
        {
            text.color = SelectedColor;
            return;
        }
        
        text.color = DefaultColor;
    }

    private void Start()
    {
        shouldProcess = true;
        // The listener is added in Start, so toggle changes made before Start record no command.
        sensitiveToggle.onValueChanged.AddListener(delegate(bool value)
        {
            if (shouldProcess)
            {
                SensitiveCommand newcommand = new SensitiveCommand();
                newcommand.InitializeCommand(value, this);
                CommandManager.SavedExecutedCommand(newcommand);
            }
            
        });

    }

    public void SensitiveCommand(bool status)
    {
        // Clearing the flag first keeps the onValueChanged listener from creating a command for
        // this programmatic change; the flag is restored right after.
        shouldProcess = false;
        sensitiveToggle.isOn = status;
        shouldProcess = true;
    }
}
