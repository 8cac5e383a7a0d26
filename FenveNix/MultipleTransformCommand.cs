/*
 * Undoable move of several objects, handing the whole new or previous transform list to the
 * selection manager in one call.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultipleTransformCommand: ICommand
{
    List<TransformData> Last_m_TransformsList;
    List<TransformData> Current_m_TransformsList;

    /// <summary>
    /// Both lists are kept by reference, so later changes the caller makes to them alter what
    /// Execute and Undo apply.
    /// </summary>
    public void InitializeCommand(List<TransformData> LastTransformData, List<TransformData> CurrentTransformData)
    {
        Last_m_TransformsList = LastTransformData;
        Current_m_TransformsList = CurrentTransformData;
        Debug.Log("InitializeCommand -> MultipleTransformCommand");
        return;

    }



    public void Execute()
    {
        NftEditor.instance.HandleSelectionManager.HandleMultipleCommand(Current_m_TransformsList);
        Debug.Log("Execute -> MultipleTransformCommand");

    }

    public void Undo()
    {
        NftEditor.instance.HandleSelectionManager.HandleMultipleCommand(Last_m_TransformsList);
        Debug.Log("Undo -> MultipleTransformCommand");

    }
}
