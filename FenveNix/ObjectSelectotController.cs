/*
 * Builds one selector row for each object reference of a chosen IGA type, refills those rows from
 * saved data, reads the picks back out, and clears picks that point at a removed hierarchy model.
 * InitializeObjectSelector fills ListOfObjectSelectors with file pickers for Audio and Model
 * references and with dropdowns for every other type. LoadContent then matches each row's dataId
 * against the saved objects, and GetPickerData returns a map from dataId to selection while
 * gathering loaded clips into audioList. ResetObjectSelector destroys the rows and clears the
 * alreadyLoaded and canLoad flags that gate LoadContent, so loading can only run again after a
 * reset.
 */
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using ScriptableObjects;

public class ObjectSelectotController : MonoBehaviour
{
    [SerializeField]public HierarchyController Hierarchy;
    [SerializeField] public List<ObjectSelectorBase> ListOfObjectSelectors = new List<ObjectSelectorBase>();
    /// <summary>
    /// SelectorDropdownContent adds option rows here when it is enabled and removes them when it is
    /// disabled; VerifyIfIsHoverUI reads this list.
    /// </summary>
    public List<SelectorDropdowOption> AllOptions;

    [SerializeField] private GameObject ContentParent;

    [SerializeField] private SelectorDropdown selectorDropdown_Sample;
    [SerializeField] private SelectorFilePicker selectorFilePicker_Sample;
    [SerializeField] public DefaultModelsController DefaultModelscontroller;
    [SerializeField] public HierarchyManager hierarchyManager;

    /// <summary>
    /// Rebuilt on every GetPickerData call from the distinct clips held by file-picker rows.
    /// </summary>
    public List<AudioClip> audioList;

    // Load
    private bool alreadyLoaded = false;
    /// <summary>
    /// A caller must set this to true before LoadContent does anything; ResetObjectSelector clears
    /// it again.
    /// </summary>
    public bool canLoad = false;
    public void ResetObjectSelector()
    {
        alreadyLoaded = false;
        canLoad = false;
        foreach (ObjectSelectorBase t in ListOfObjectSelectors)
        {
            // The null check skips rows whose GameObject has already been destroyed, since
            // destroyed Unity objects compare equal to null.
            if(t != null)Destroy(t.gameObject);
        }
        ListOfObjectSelectors.Clear();
    }
    /// <summary>
    /// Copies saved selections into the rows. For each row it scans the saved objects for one whose
    /// ObjectPartName equals the row's dataId with spaces removed; for example, dataId "Left Arm"
    /// matches the part name "LeftArm".
    /// </summary>
    public void LoadContent()
    {
        if (!alreadyLoaded && canLoad)
        {
            // The loading overlay covers only this scan; audio clips requested below may finish
            // loading after it is hidden.
            GarageWindow.SetLoading(true, "Loading....");
            foreach (ObjectSelectorBase objectSelector in ListOfObjectSelectors)
            {
                // Set once a matching saved object has filled this row, which ends the scan for
                // the row; the audio branch sets it only from inside its load continuation.
                bool canleave = false;
                // A save made before this step holds no objects: the selectors stay empty.
                foreach (NftData.NFT_Objects nftObj in Save_Load.instance.currentData.listOfObjs ?? new List<NftData.NFT_Objects>())
                {
                    // Each type fills different fields: Transform rows store a scene model's
                    // transform, while Audio and Model rows store the saved modelName string as
                    // their selection.
                    switch (objectSelector.type)
                    {
                        case NftObjectDetails.NftObjectType.Transform:

                            string dataIdHierarchy = objectSelector.dataId.Replace(" ", "");
                            if (nftObj.ObjectPartName == dataIdHierarchy)
                            {
                                // The row takes the hierarchy entry whose label text equals the
                                // saved modelName; because the loop does not stop, the last
                                // matching label wins if several match.
                                foreach (HierarchyEntry element in Hierarchy.Elements)
                                {
                                    if (element.hierarchyLabel.text == nftObj.modelName)
                                    {
                                        objectSelector.selectedNameTXT.text = nftObj.modelName;
                                        objectSelector.selectedName = nftObj.modelName;
                                        objectSelector.selectedObject = element.Model.transform;
                                        canleave = true;
                                    }
                                }
                            }

                            break;

                        case NftObjectDetails.NftObjectType.Audio:

                            string dataIdAudio = objectSelector.dataId.Replace(" ", "");
                            if (nftObj.ObjectPartName == dataIdAudio)
                            {

                                // The clip loads asynchronously. The row's text, selection and
                                // path are set only when loading completes, and a file-picker row
                                // also receives the clip and shows its play button.
                                GarageUtils.RetrieveAudioClipFromPathAsync(nftObj.modelName).ContinueWith((AudioClip clip) =>
                                {

                                    objectSelector.selectedNameTXT.text = nftObj.modelName;
                                    objectSelector.selectedObject = nftObj.modelName;
                                    objectSelector.selectedPath = nftObj.modelName;
                                    canleave = true;
                                    SelectorFilePicker select = objectSelector as SelectorFilePicker;
                                    if (select != null)
                                    {
                                        select.clip = clip;
                                        select.otherFunction.gameObject.SetActive(true);
                                    }
                                    return;
                                });
                            }
                            break;
                        case NftObjectDetails.NftObjectType.Model:

                            // Model rows store the saved modelName string as both label text and
                            // selection; selectedName and selectedPath keep whatever values they
                            // already had.
                            string dataIdModel = objectSelector.dataId.Replace(" ", "");
                            if (nftObj.ObjectPartName == dataIdModel)
                            {
                                objectSelector.selectedNameTXT.text = nftObj.modelName;
                                objectSelector.selectedObject = nftObj.modelName;
                                canleave = true;
                            }
                            break;
                    }

                    // Stops scanning saved objects for this row after its first match that
                    // completed synchronously.
                    if (canleave)
                    {
                        break;
                    }
                }
            }
            GarageWindow.SetLoading(false, "Loading....");
            // Set even when no row matched, so further calls do nothing until ResetObjectSelector
            // runs.
            alreadyLoaded = true;
        }

    }

    /// <summary>
    /// Returns null when there are no rows. Otherwise it returns a map from each row's dataId to
    /// its selectedObject, which may be a Transform, a path string or null. If two rows share a
    /// dataId, the later row overwrites the earlier one.
    /// </summary>
    public Dictionary<string, object> GetPickerData()
    {

        if(ListOfObjectSelectors == null || ListOfObjectSelectors.Count == 0) return null;

        audioList.Clear();

        Dictionary<string, object> pickedInformation = new Dictionary<string, object>();

        foreach (ObjectSelectorBase objectSelector in ListOfObjectSelectors)
        {
            pickedInformation[objectSelector.dataId] = objectSelector.selectedObject;

            SelectorFilePicker select = objectSelector as SelectorFilePicker;

            // Only file-picker rows carry a clip, and the Contains check keeps a clip shared by
            // two rows from being added twice.
            if (select != null && select.clip != null && !audioList.Contains(select.clip))
            {
                audioList.Add(select.clip);
            }
        }
        return pickedInformation;
    }
    /// <summary>
    /// Does nothing when there are no rows; otherwise it passes the entry on to
    /// CheckIfTheresChanges.
    /// </summary>
    public void RemoveInObjectSelector(HierarchyEntry element)
    {
        if (ListOfObjectSelectors.Count > 0)
        {
            CheckIfTheresChanges(element);
        }

    }
    /// <summary>
    /// Clears any selector whose selected GameObject has the same name as the given entry's model,
    /// or whose selected Transform is that model's transform; selections stored as a path string
    /// are not matched here.
    /// </summary>
    public void CheckIfTheresChanges(HierarchyEntry hierarchy)
    {

        foreach (ObjectSelectorBase t in ListOfObjectSelectors)
        {
            bool deleted = false;
            if (t.selectedObject != null)
            {
                if (t.selectedObject as GameObject != null)
                {
                    if ((t.selectedObject as GameObject).name == hierarchy.Model.name)
                    {
                        deleted = true;
                    }
                    else deleted = false;

                }
                else if (t.selectedObject is Transform selectedTransform && selectedTransform == hierarchy.Model.transform)
                {
                    deleted = true;
                }
               

            }


            if (deleted)
            {
                // Only the selection, its name and its label are cleared; selectedPath, isSelected
                // and a dropdown's locked flag keep their values.
                t.selectedObject = null;
                t.selectedName = null;
                t.selectedNameTXT.text = "";
            }
        }
    }

    /// <summary>
    /// Finds the IGA type by id and creates one row per object reference, each cloned from a sample
    /// and parented under ContentParent. An unknown id creates nothing, and rows are appended, so
    /// calling this twice without ResetObjectSelector produces the rows twice.
    /// </summary>
    public void InitializeObjectSelector(string IGATypeID)
    {
      
            foreach (IGADataInformations.IGACategory iga in GarageManager.instance.IGAInformation.IGAInformations)
            {
                foreach (IGASecondaryInformation secondary in iga.IGASecondaryInformation)
                {
                    // The break below leaves only this category's secondary loop, so later
                    // categories are still searched for the same id.
                    if (secondary.IGA_ID == IGATypeID)
                    {
                        foreach (NftObjectDetails objects in secondary.ObjectReferences)
                        {
                            NftObjectDetails.NftObjectData configdata = objects.objectDetail;
                            switch (configdata.ObjectType)
                            {
                                case NftObjectDetails.NftObjectType.Audio:

                                    SelectorFilePicker Picker = Instantiate(selectorFilePicker_Sample, ContentParent.transform);
                                    SelectorFilePicker ObjectSelectorPicker = Picker.GetComponent<SelectorFilePicker>();

                                    // Initialize runs before dataId and type are assigned, so it
                                    // sees only the display name.
                                    ObjectSelectorPicker.Initialize(configdata.Name);

                                    Picker.dataId = configdata.Id;

                                    Picker.gameObject.SetActive(true);

                                    ListOfObjectSelectors.Add(ObjectSelectorPicker);
                                    // Type is assigned after SetActive but still before Start
                                    // runs, and SelectorFilePicker's Start reads it to decide
                                    // whether to set up audio playback.
                                    Picker.type = configdata.ObjectType;

                                    // Hidden rows stay in ListOfObjectSelectors, so LoadContent
                                    // still fills them and GetPickerData still reports them.
                                    if (!configdata.ShouldAppearInSelector)
                                    {
                                        Picker.gameObject.SetActive(false);

                                    }


                                    break;

                                case NftObjectDetails.NftObjectType.Model:
                                    SelectorFilePicker model = Instantiate(selectorFilePicker_Sample, ContentParent.transform);
                                    SelectorFilePicker ObjectSelectorModel = model.GetComponent<SelectorFilePicker>();
                                    ObjectSelectorModel.Initialize(configdata.Name);
                                    model.dataId = configdata.Id;
                                    model.gameObject.SetActive(true);
                                    ListOfObjectSelectors.Add(ObjectSelectorModel);

                                    model.type = configdata.ObjectType;

                                    if (!configdata.ShouldAppearInSelector)
                                    {
                                        model.gameObject.SetActive(false);

                                    }
                                    break;
                                default:
                                    // Transform
                                    SelectorDropdown drop = Instantiate(selectorDropdown_Sample, ContentParent.transform);
                                    SelectorDropdown ObjectSelector = drop.GetComponent<SelectorDropdown>();
                                    ObjectSelector.Initialize(configdata.Name);
                                    drop.dataId = configdata.Id;

                                    // The reference image comes from config whether or not a
                                    // default model exists.
                                    ObjectSelector.refImage.sprite = configdata.InformativeImage;
                                    // When a default model with this name exists, SaveDefaultInfo
                                    // pre-fills and locks the row and its dropdown icon is hidden,
                                    // so clicking the row no longer opens the option list.
                                    if (DefaultModelscontroller.VerifyIfTypeOfDefaultModeExists(configdata.Name))
                                    {
                                        if (DefaultModelscontroller.GetDefaultModel(configdata.Name) != null)
                                        {
                                            drop.SaveDefaultInfo(DefaultModelscontroller.GetDefaultModel(configdata.Name).name, DefaultModelscontroller.GetDefaultModel(configdata.Name).transform);
                                            ObjectSelector.DropdownIcon.SetActive(false);
                                        }
                                    }


                                    drop.gameObject.SetActive(true);
                                    ListOfObjectSelectors.Add(ObjectSelector);
                                    drop.type = configdata.ObjectType;
                                    if (!configdata.ShouldAppearInSelector)
                                    {
                                        drop.gameObject.SetActive(false);

                                    }
                                    break;
                            }

                        }

                        break;

                    }
                }

            }
        
    }


    /// <summary>
    /// Returns true if any dropdown option has isHover set by its pointer-enter handler; null
    /// entries, such as options already destroyed, are skipped.
    /// </summary>
    public bool VerifyIfIsHoverUI()
    {

        foreach (SelectorDropdowOption option in AllOptions)
        {

            if (option != null)
            {
                SelectorDropdowOption op = (SelectorDropdowOption)option;

                if (op.isHover)
                {
                    return true;
                }
            }


        }


        return false;



    }


}
