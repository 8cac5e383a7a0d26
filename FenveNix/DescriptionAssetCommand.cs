/*
 * Undoable description edit that passes the stored new or previous text to the naming view.
 */
using FenveNix.UI;
using UnityEngine;
using UnityEngine.UI;

public class DescriptionAssetCommand : ICommand
{
    string LastDescription;
    string CurrentDescription;
    NamingNftView naming;

    /// <summary>
    /// Arguments come previous-first, unlike PropertieCommand, which takes the current value first.
    /// </summary>
    public void InitializeCommand(string last, string current, NamingNftView namingAsset)
    {
        LastDescription = last;
        CurrentDescription = current;
        naming = namingAsset;

        Debug.Log("InitializeCommand -> ~DescriptionAssetCommand");
        return;
    }


    public void Execute()
    {
        naming.DescriptionCommand(CurrentDescription);
        Debug.Log("Execute -> ~DescriptionAssetCommand");
    }

    public void Undo()
    {
        naming.DescriptionCommand(LastDescription);
        Debug.Log("Undo -> ~DescriptionAssetCommand");
    }

}
