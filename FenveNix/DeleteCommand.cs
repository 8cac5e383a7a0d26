/*
 * Undoable deletion of several models: setup keeps a hidden clone of each under the command cache,
 * Execute removes every current model, and Undo rebuilds one model per clone. The rebuilt models
 * then become the ones a later Execute removes.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeleteCommand : ICommand
{

    List<TransformData> createModelData;

    List<GameObject> model;
    List<GameObject> CachedModel;


    public void InitializeCommand(List<TransformData> data, List<GameObject> model)
    {
        createModelData = data;
        // This is the caller's list itself, so Undo's Clear and refill change that list too.
        this.model = model;

        CachedModel = new List<GameObject>() { };

        foreach (GameObject item in model)
        {
            GameObject temp = GameObject.Instantiate(item, NftEditor.instance.CommandCache);
            temp.SetActive(false);

            if(!CachedModel.Contains(temp))
                CachedModel.Add(temp);
        }

        Debug.Log("InitializeCommand -> ~DeleteCommand");
        return;

    }


    public void Execute()
    {
        foreach (GameObject item in model)
        {
            Debug.Log("Name -> " + item.name);
            NftEditor.instance.assetManager.RemoveModel(item);
        }
        Debug.Log("Execute -> ~DeleteCommand");
    }

    public void Undo()
    {

        int index = 0;
        model.Clear();
        foreach (GameObject item in CachedModel)
        {
            item.SetActive(true);
            // Clones are paired with data by position, so data must follow the order of the model
            // list and hold at least as many entries.
            GameObject temp = NftEditor.instance.assetManager.RecreateModel(item, createModelData , createModelData[index].ModelName);
            item.SetActive(false);

            if (!model.Contains(temp))
            {
                model.Add(temp);

            }
            index++;
        }
        Debug.Log("Undo -> ~DeleteCommand");
    }


}
