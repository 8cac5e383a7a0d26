/*
 * Builds and tracks the guide models that belong to the chosen NFT type. CreateDefaultModels
 * destroys any earlier set and finds the current NFT's primary and secondary type in the
 * IGADataInformations asset. It then instantiates each listed prefab under the editor root and
 * registers the result with the asset manager, the editor's guide list and the GuideHierarchy.
 * Later lookups (GetDefaultModel, VerifyIfCanBeDeleted, LoadModelsInformation) match models by
 * GameObject name, which is why each model takes its DefaultModel_Name when created. The
 * DefaultModel component is the marker VerifyIfModelExists checks.
 */
using System.Collections.Generic;
using UnityEngine;
using FenveNix.NFTCommon.Components;

public class DefaultModelsController : MonoBehaviour
{
    public List<GameObject> DefaultModels;
    [SerializeField]  IGADataInformations info;
    [SerializeField]  GuideHierarchy guideHierarchy;

    private void Start()
    {
        // Start replaces any list assigned in the Inspector with an empty one.
        DefaultModels = new List<GameObject>();
    }
    /// <summary>
    /// Recurses through the whole child tree. Only objects that carry DefaultModel and a
    /// MeshRenderer lose their MeshRenderer, MeshFilter and BoxCollider. Destroy acts at the end of
    /// the frame, so the components still exist until then.
    /// </summary>
    public void RemoveDefaultModelsMeshRenderer(GameObject model)
    {
        if (VerifyIfModelExists(model))
        {
            if (model.GetComponent<MeshRenderer>() != null)
            {
                Destroy(model.GetComponent<MeshRenderer>());
                Destroy(model.GetComponent<MeshFilter>());
                Destroy(model.GetComponent<BoxCollider>());
            }
        }

        foreach (Transform child in model.transform)
        {
            RemoveDefaultModelsMeshRenderer(child.gameObject);
        }
    }
    /// <summary>
    /// Searches every category and secondary type in the asset, not only the ones chosen for the
    /// current NFT. True therefore means the name appears anywhere in it.
    /// </summary>
    public bool VerifyIfTypeOfDefaultModeExists(string type)
    {
        foreach (IGADataInformations.IGACategory categ in info.IGAInformations)
        {
            foreach (var sec in categ.IGASecondaryInformation)
            {
                foreach (var item in sec.DefaultReferences)
                {
                    if (item.DefaultModel_Name == type)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    
    public void ResetDefaults()
    {
        DefaultModels.Clear();
    }

    /// <summary>
    /// Unlike InstantiateNewEmptyGameobject, this neither adds the model to the editor's guide list
    /// nor creates a hierarchy entry.
    /// </summary>
    public void AddedNewLoadedDefaultModels(GameObject model)
    {
        model.AddComponent<DefaultModel>();
        DefaultModels.Add(model);
    }

    public GameObject GetDefaultModel(string type)
    {
        foreach (GameObject lm in DefaultModels)
        {
            // The first name match wins. Returns null when no guide model has that name.
            if (lm.name == type) return lm;
        }
        return null;
    }
    /// <summary>
    /// The comparison is by name only. For example, a user object named the same as a default
    /// reference is refused and triggers the error message.
    /// </summary>
    public bool VerifyIfCanBeDeleted(GameObject model)
    {
        foreach (GameObject lm in DefaultModels)
        {
            if (model.name == lm.name)
            {
                GarageWindow.AddMessage(new GarageWindow.DisplayMessage()
                {
                    MessageType = GarageWindow.DisplayMessageType.ERROR,
                    Title = "Model Cant Be Removed",
                    Subtitle = "This Model cannot be removed because its a Core compoment for the NFT!",
                    PositiveMessage = "Ok"
                });
                return false;
            }
        }
        return true;
    }

    public bool VerifyIfModelExists(GameObject model)
    {
        if (model.GetComponent<DefaultModel>() != null)
        {
            return true;
        }
        return false;
    }

    public void CreateDefaultModels()
    {
        // Destroying the previous set first keeps repeated calls from stacking guide models. The
        // editor's guideModelsHandler list is not cleared here.
        if (DefaultModels.Count > 0)
        {
            foreach (var item in DefaultModels)
            {
                Destroy(item);
            }
            DefaultModels.Clear();
        }

        // Without a current NFT, nothing is created.
        if (GarageStorageData.Instance.GetCurrentNFT() != null)
        {
            NftDetails nft = GarageStorageData.Instance.GetCurrentNFT();

            foreach (IGADataInformations.IGACategory categ in info.IGAInformations)
            {
                // The primary type is matched by category ID and the secondary type by IGA_ID.
                // Every default reference of each matching secondary entry is instantiated.
                if (nft.IGASelectedPrimaryType.IGA_ID == categ.IGATypeInformation.CatergoryID)
                {

                    foreach (var selType in categ.IGASecondaryInformation)
                    {
                        if (selType.IGA_ID == nft.IGASelectedSecondaryType.IGA_ID)
                        {
                            foreach (DefaultModelsInfo def in selType.DefaultReferences)
                            {
                                InstantiateNewEmptyGameobject(def, def.DefaultModel_Prefab);
                            }
                        }
                    }
                }
            }
        }
        Debug.Log("ERROR : SOMETHING IS WRONG \n Please Check the Names in the scriptable Object");
    }

    public void InstantiateNewEmptyGameobject(DefaultModelsInfo type, GameObject prefab)
    {
        GameObject newgameobj = Instantiate(prefab, NftEditor.instance.editorRoot);
        newgameobj.name = type.DefaultModel_Name;
        newgameobj.transform.position = Vector3.zero;
        // Passes true, where CreateEmpty passes false for user-made empties.
        NftEditor.instance.assetManager.OnNewModelLoadedToEditor(newgameobj, true);
        DefaultModels.Add(newgameobj);

        if (NftEditor.instance != null)
        {
            NftEditor.instance.guideModelsHandler.DefaultModels.Add(newgameobj);
        }
        // The hierarchy entry receives the reference info as well as the new object.
        guideHierarchy.CreateHierarchyEntry(type, newgameobj);
    }
    public void LoadModelsInformation()
    {
        // Saved local transforms are applied by matching GuideModel_Name to object names. Saved
        // entries with no matching model are skipped, and models sharing a name all get the same
        // transform.
        foreach (var item in Save_Load.instance.currentData.guideModelsInformation)
        {
            foreach (GameObject model in DefaultModels)
            {
                if (model.name == item.GuideModel_Name)
                {
                    model.transform.localPosition = item.GuideModel_localPosition;
                    model.transform.localEulerAngles = item.GuideModel_localEulerAngles;
                }
            }
        }

    }
    /// <summary>
    /// Adds DefaultModel only where it is missing, so repeated calls add nothing new.
    /// </summary>
    public void AddScriptInGuideModels()
    {
        foreach (GameObject model in DefaultModels)
        {
            if (model.GetComponent<DefaultModel>() == null)
            {
                model.AddComponent<DefaultModel>();
            }
        }
    }

}
