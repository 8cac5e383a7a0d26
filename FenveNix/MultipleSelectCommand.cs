/*
 * Undoable change between two multi-selections: each direction calls the selection manager with
 * false on the set being left and then with true on the set being restored.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultipleSelectCommand : ICommand
{
    List<LinkedGameObject> CurentSelectedObjects;
    List<LinkedGameObject> LastSelectedObjects;


    public void InitializeCommand(List<LinkedGameObject> CurrentselectObjs , List<LinkedGameObject> LastselectObjs)
    {
        CurentSelectedObjects = CurrentselectObjs;
        LastSelectedObjects = LastselectObjs;
        Debug.Log("InitializeCommand -> Multiple Select Command");
        return;

    }



    public void Execute()
    {
        NftEditor.instance.HandleSelectionManager.HandleMultipleSelectCommand(LastSelectedObjects,false);
        // The true call comes last, so an object that is in both lists receives true last.
        NftEditor.instance.HandleSelectionManager.HandleMultipleSelectCommand(CurentSelectedObjects, true);

        Debug.Log("Execute -> Multiple Select Command");

    }

    public void Undo()
    {
        NftEditor.instance.HandleSelectionManager.HandleMultipleSelectCommand(CurentSelectedObjects,false);        
        NftEditor.instance.HandleSelectionManager.HandleMultipleSelectCommand(LastSelectedObjects, true);

        Debug.Log("Undo -> Multiple Select Command");

    }
}
