/*
 * Undoable single-object transform that moves the model through the editor gizmo and then selects
 * it.
 */
using UnityEngine;

public class TransformCommand : ICommand
{
    TransformData _data;
    TransformData Last_data;

    public void InitializeCommand(TransformData currentdata , TransformData Lastdata)
    {
        _data = currentdata;
        Last_data = Lastdata;
        Debug.Log("InitializeCommand -> Transform Command" );
        return;
    }

    public void Execute()
    {
        NftEditor.instance.editorGyzmo.UpdatePosition(_data);
        // The model is looked up by the name stored in the same data, so the gizmo ends up editing
        // the object that was just moved.
        NftEditor.instance.editorGyzmo.SetObjectBeingEdited(NftEditor.instance.assetManager.GetModelFromName(_data.ModelName));

        Debug.Log("Execute -> Transform Command");

    }

    public void Undo()
    {
        NftEditor.instance.editorGyzmo.UpdatePosition(Last_data);
        NftEditor.instance.editorGyzmo.SetObjectBeingEdited(NftEditor.instance.assetManager.GetModelFromName(Last_data.ModelName));

        Debug.Log("Undo -> Transform Command");
    }
}
