/*
 * Toggleable tag whose user changes are recorded as TagCommand objects through the CommandManager.
 * shouldProcess gates that recording: TagCommand(bool) sets the toggle with recording off, so
 * applying a command does not record another one.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Tag : MonoBehaviour
{
    public TagContent content ;
    public Toggle tagToogle;
    public string NameTag;
    public TagType type;
    public TextMeshProUGUI text;

    /// <summary>
    /// Becomes true in Start. Before that, toggle changes are not recorded.
    /// </summary>
    public bool shouldProcess;

    void Start()
    {
        shouldProcess = true;
        tagToogle.onValueChanged.AddListener((state) =>
        {
            if (shouldProcess)
            {
                TagCommand command = new TagCommand();
                command.InitializeCommand(this, state);
                CommandManager.SavedExecutedCommand(command);
            }
        });
    }

    public void TagCommand(bool state)
    {
        shouldProcess = false;
        tagToogle.isOn = state;
        shouldProcess = true;
    }
}
