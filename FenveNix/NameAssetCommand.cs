/*
 * Undoable asset rename that passes the stored new or previous name to the naming view.
 */
using FenveNix.UI;
using UnityEngine;
using UnityEngine.UI;

public class NameAssetCommand : ICommand
{

    string Lastname;
    string Currentname;
    NamingNftView naming;

    /// <summary>
    /// Arguments come previous-first, the same order as DescriptionAssetCommand.
    /// </summary>
    public void InitializeCommand(string last, string current, NamingNftView namingAsset)
    {
        Lastname = last;
        Currentname = current;
        naming = namingAsset;

        Debug.Log("InitializeCommand -> ~NameAssetCommand");
        return;
    }


    public void Execute()
    {
        naming.NameCommand(Currentname);
        Debug.Log("Execute -> ~NameAssetCommand");
    }

    public void Undo()
    {
        naming.NameCommand(Lastname);
        Debug.Log("Undo -> ~NameAssetCommand");
    }


}
