/*
 * Undoable model creation: setup stores a hidden clone under the editor's command cache, Execute
 * rebuilds a live model from that clone and the stored transform, and Undo removes the model
 * Execute last produced.
 */
using UnityEngine;

public class CreateCommand : ICommand
{

    TransformData createModelData;

    GameObject model;
    GameObject CachedModel;


    public void InitializeCommand(TransformData data, GameObject model)
    {
        createModelData = data;
        this.model = model;

        CachedModel = GameObject.Instantiate(model, NftEditor.instance.CommandCache);
        CachedModel.SetActive(false);
        Debug.Log("InitializeCommand -> ~CreateCommand");
        return;

    }


    public void Execute()
    {
        CachedModel.SetActive(true);
        // The clone is active only during RecreateModel. Replacing model makes Undo remove the
        // newest instance rather than an earlier one.
        model = NftEditor.instance.assetManager.RecreateModel(CachedModel, createModelData);
        CachedModel.SetActive(false);
        Debug.Log("Execute -> ~CreateCommand");
    }

    public void Undo()
    {
        NftEditor.instance.assetManager.RemoveModel(model);
        Debug.Log("Undo -> ~CreateCommand");
    }


}
