/*
 * Saves and loads a garage project. The editor's state is gathered into an NftData record and
 * written as JSON to a .garage file, and the edited model is exported beside it as a .qnft asset
 * whose path is kept in the record. A save starts from EnableOverriteMsg or
 * EnableOverriteMsgForPreview, which offer to overwrite the remembered location or open a folder
 * picker. SaveMethod then fills currentData from the selectors, property cards, sensitive toggles,
 * type selection, model positions, guides and tags before SaveGarageDataModel writes the files.
 * LoadSystem reads .garage files back into currentData, and saveCurrentPathToSave remembers where
 * the last save or load happened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using SimpleFileBrowser;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using FenveNix.UI;
using FenveNix.NFTFactory;
using FenveNix.NFTCommon;
using UnityEngine.Serialization;
using ComponentExporter = FenveNix.NFTFactory.ComponentExporter;
using static ScriptableObjects.NftObjectDetails;
using Newtonsoft.Json.Bson;

public class Save_Load : MonoBehaviour
{
    [Header("Garage")]
    [SerializeField] PropertyPointsView pointsView;
    [SerializeField] ObjectSelectotController objpicker_CreateView;
    [SerializeField] private GuideHierarchy guideHierarchy;
    public GameObject saveRefLoadedModel;
    [HideInInspector]
    public NftData currentData;
    [HideInInspector] public NftData saveLoadedcurrentData;

    public NftEditor editorNft;
    
    [HideInInspector]
    public string[] saveLoadedPath;

    public static Save_Load instance { get; private set; }
    /// <summary>
    /// Empty means there is no save target. While a save runs it holds the picked folder, after a
    /// successful save it holds the .garage file path, and after a load it holds the path given to
    /// LoadSystem.
    /// </summary>
    public string saveCurrentPathToSave;
    public GameObject alertWindowbackgroundFocus;

    /// <summary>
    /// Created in Start, so no save can run before Start has run.
    /// </summary>
    NftFactory factory;

    public bool isLoaded;
    public GameObject overriteMsg;

    /// <summary>
    /// Both endings include the dot because LoadSystem compares them with Path.GetExtension, which
    /// returns e.g. ".garage". The comparison is case-sensitive, so "Car.GARAGE" is rejected.
    /// </summary>
    public const string NFT_ENDING = ".qnft";
    public const string GARAGE_FILE_ENDING = ".garage";
    public GameObject SAVETHISTOCHECK;
    
    void Awake()
    {
        // When several instances wake, the last one becomes instance and the earlier ones are only
        // logged.
        if (instance != null)
        {
            Debug.Log("Found more than one Data Saver in the scene");
        }
        instance = this;
    }
    
    void Start()
    {
        factory = new NftFactory();
    }

    /// <summary>
    /// Sets the object selection base information into the nft, in order to load the
    /// nft at a later time
    /// </summary>
    /// <param name="NftObjectData"></param>
    public void SaveObjectSelectorInformation(Dictionary<string,object> NftObjectData)
    {
        // Each stored object takes its modelName, as text, from the entry whose key equals its
        // ObjectPartName. Objects with no matching key keep their modelName, and because
        // dictionary keys are unique the break only ends the scan early.
        foreach (var element in currentData.listOfObjs)
        {
            foreach (var data in NftObjectData)
            {
                if (element.ObjectPartName == data.Key)
                {
                    element.modelName = data.Value.ToString();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sets the information of the model position into the nft, in order to load the
    /// nft at a later time 
    /// </summary>
    public void SetModelPositionInformation()
    {
        // Without an editor, modelPositions keeps its earlier value, which may be null and then
        // fails VerifyData.
        if (editorNft == null)
        {
            return;
        }
       List<NftData.NFT_ModelPosition> listofpositions = new List<NftData.NFT_ModelPosition>();
        var list = editorNft.linkedManager.GetLinkedList();

        foreach (var obj in list)
        {
            // Default guide models are left out. Each placed model gets its local and world
            // position and rotation, its local scale and its objID.
            if (!editorNft.guideModelsHandler.CheckIfIsDefault(obj.LinkedObject))
            {
                var newpos = new NftData.NFT_ModelPosition(obj.name, obj.transform.localPosition, obj.transform.position, obj.transform.localRotation ,obj.transform.rotation, obj.transform.localScale, obj.objID);
                listofpositions.Add(newpos);
            }
        }

        // The list is replaced as a whole, so objects removed from the editor also disappear from
        // the save.
        currentData.modelPositions = listofpositions;
    }
    public void DestroyData()
    {
        // Forgetting the save target makes the next save open the folder picker instead of
        // offering to overwrite.
        currentData = new NftData();
        saveLoadedcurrentData = new NftData();
        saveCurrentPathToSave = "";
    }

    private void SetPickerValues()
    {
        List<NftData.NFT_Objects> listOfObjs = new List<NftData.NFT_Objects>();

        // With no selectors, listOfObjs keeps its earlier value instead of becoming empty.
        if (objpicker_CreateView.ListOfObjectSelectors.Count != 0)
        {
            foreach (var x in objpicker_CreateView.ListOfObjectSelectors)
            {
                switch (x.type)
                {
                    // Audio and model selectors store their selected path and any other type
                    // stores its selected name. The middle argument is 0 in every case.
                    case NftObjectType.Audio:
                        listOfObjs.Add(new NftData.NFT_Objects(x.dataId, 0, x.selectedPath));
                        break;
                    case NftObjectType.Model:
                        listOfObjs.Add(new NftData.NFT_Objects(x.dataId, 0, x.selectedPath));
                        break;

                    default:
                        listOfObjs.Add(new NftData.NFT_Objects(x.dataId, 0, x.selectedName));
                        break;
                }
            }
            currentData.listOfObjs = listOfObjs;


        }

    }

    private List<NftData.NFT_Property> SetPointsInProperties()
    {
        // Returns null when there are no big cards; SaveMethod stores that null and VerifyData
        // then rejects the record.
        if (pointsView.proprietiesManager.bigCards.Count != 0)
        {
            if (currentData.listOfProperties != null && currentData.listOfProperties.Count > 0)
            {
                currentData.listOfProperties.Clear();
            }

            List<NftData.NFT_Property> listProperty = new List<NftData.NFT_Property>();

            foreach (BigPropertyCard bigPropertie in pointsView.proprietiesManager.bigCards)
            {
                foreach (PropritieCard smallPropertie in bigPropertie.PropertiesCards)
                {
                    NftData.NFT_Property property;

                    // Slider and increase cards store CurrentPoints, toggle cards ToggleValue and
                    // dropdown cards DropdownValue, and a card of any other type is skipped. An
                    // entry equal to one already in the list is not added again.
                    if (smallPropertie is SliderCard)
                    {
                        property = new NftData.NFT_Property(smallPropertie.PropertieID, smallPropertie.CurrentPoints);

                        if (!listProperty.Contains(property))
                            listProperty.Add(property);

                    }   
                    else if (smallPropertie is ToggleCard)
                    {
                        property = new NftData.NFT_Property(smallPropertie.PropertieID, smallPropertie.ToggleValue);

                        if (!listProperty.Contains(property))
                            listProperty.Add(property);
                    }
                    else if (smallPropertie is DropdownCard)
                    {
                        property = new NftData.NFT_Property(smallPropertie.PropertieID, smallPropertie.DropdownValue);

                        if (!listProperty.Contains(property))
                            listProperty.Add(property);
                    }
                    else if (smallPropertie is IncreaseCard)
                    {
                        property = new NftData.NFT_Property(smallPropertie.PropertieID, smallPropertie.CurrentPoints);

                        if (!listProperty.Contains(property))
                            listProperty.Add(property);
                    }
                }
            }

            return listProperty;
        }
        return null;
    }

    private void SetSensitiveContent()
    {
        // If no toggles were created, listSensitiveContent keeps its earlier value.
        if (pointsView.sensitiveManager._createdSensitiveContentToggles != null && pointsView.sensitiveManager._createdSensitiveContentToggles.Count != 0)
        {
            List<NftData.NFT_SensitiveContent> listSensitiveContent = new List<NftData.NFT_SensitiveContent>();

            foreach (var contentInfo in pointsView.sensitiveManager._createdSensitiveContentToggles)
            {
                // Each tuple pairs a toggle with its label. Only switched-on toggles are saved, by
                // their label text, and an entry equal to one already collected is skipped.
                if (contentInfo.Item1.isOn)
                {
                    NftData.NFT_SensitiveContent content = new NftData.NFT_SensitiveContent(contentInfo.Item2.text);

                    if (listSensitiveContent.Contains(content) == false)
                    {
                        listSensitiveContent.Add(content);
                    }
                }
            }
            currentData.listSensitiveContent = listSensitiveContent;

        }
    }

    private void SaveTags()
    {
        NftData.NFT_Tags newTags = new NftData.NFT_Tags(pointsView.tagsManager.StyleTags, pointsView.tagsManager.ThemeTags);
        currentData.Tags = newTags;
     
    }

    private void GameObjectToSave(ref GameObject baseObject)
    {
        // Only direct children are checked, not deeper descendants. A default guide child with a
        // MeshRenderer loses its renderer, mesh filter and box collider but stays in the
        // hierarchy.
        for(int i = 0; i < baseObject.transform.childCount; ++i)
        {
            GameObject child = baseObject.transform.GetChild(i).gameObject;
            if(editorNft.guideModelsHandler.CheckIfIsDefaultbyScript(child) && child.GetComponent<MeshRenderer>() != null)
            {
                // DestroyImmediate is needed because the copy is exported in the same frame, and
                // Destroy would remove the components only at frame end.
                DestroyImmediate(child.GetComponent<MeshRenderer>());
                DestroyImmediate(child.GetComponent<MeshFilter>());
                DestroyImmediate(child.GetComponent<BoxCollider>());
            }
            
        }
    }
    
    async UniTask SaveNFTInformation(string pathName, string nftName, bool canOverride)
    {
        // Without an editor nothing is exported and no .qnft path is recorded, but the caller
        // still goes on to write the .garage file.
        if (NftEditor.instance == null)
        {
            Debug.LogError("No Nft Editor instance, not saving the current NFT Model, please check this!");
            return;
        }

        Debug.Log("SAVED NFT INFORMATION");

        // A copy of the editor root is stripped and exported so the live scene keeps its guide
        // meshes; the copy is destroyed at the end.
        GameObject SaveCurrentSavedObj = Object.Instantiate(NftEditor.instance.editorRoot.gameObject);
        GameObjectToSave(ref SaveCurrentSavedObj);
        // Create the asset to be saved
        AssetObject gameObject = factory.CreateAssetFromGameObject(SaveCurrentSavedObj);
        // Example: pathName "C:/Proj" and nftName "Car" give "C:/Proj/Car.qnft". When overriding,
        // pathName is already the full .qnft path taken from the saved record.
        string qnftPath = Path.Combine(pathName, nftName + NFT_ENDING);
        
        if (canOverride)
        {
            qnftPath = pathName;
        }
        // Save the the qnft locally
        var success = await factory.SaveAssetLocallyAsync(gameObject.Asset, qnftPath);
        if (success)
        {
            // Removing earlier copies before adding keeps each path once, so re-saving to the same
            // file leaves a single entry. currentData is the object the caller serializes next, so
            // the new path ends up in the .garage JSON.
            if(currentData.QNFTFilePaths.Contains(qnftPath))
            {
                currentData.QNFTFilePaths.RemoveAll(path => path == qnftPath);
            }

            currentData.QNFTFilePaths.Add(qnftPath);

        }
        else
        {
            // A failed .qnft save only logs: the copy is still destroyed and the caller still
            // writes the .garage file.
            Debug.LogError("Error while saving .qnft file, please check this");
        }

        // Destroy takes effect at frame end; the copy is not used after this point.
        Object.Destroy(SaveCurrentSavedObj);
    }

    public void RemoveStreamingDataFolderContent()
    {
        // GetDirectoryName drops the last segment, so the whole TALDERENNftDataBase folder is deleted,
        // not only NFT_Models.
        string rootPath = Path.GetDirectoryName($"{Application.dataPath}/StreamingAssets/TALDERENNftDataBase/NFT_Models");
        // Deletes recursively, and does nothing when the folder is absent.
        if (Directory.Exists(rootPath))
        {
            Directory.Delete(rootPath, true);
        }
    }
    private void OnDestroy()
    {
        // Removes the same folder as RemoveStreamingDataFolderContent, so anything under it is
        // deleted whenever this component is destroyed, for example when its scene unloads.
        string rootPath = Path.GetDirectoryName($"{Application.dataPath}/StreamingAssets/TALDERENNftDataBase/NFT_Models");
        if (Directory.Exists(rootPath))
        {
            Directory.Delete(rootPath, true);
        }
    }

    private async UniTask<bool> SaveGarageDataModel(string pathmodel, string nftName, bool canOverride, NftData data)
    {
        
        try
        {
            string qnftPath = pathmodel;
            // Path.Combine gets one already-joined string, so the result is
            // "<folder>/<name>.garage", e.g. "C:/Proj/Car.garage".
            string filePath = Path.Combine($"{pathmodel}/{nftName + GARAGE_FILE_ENDING}");
            // When overriding, pathmodel is the remembered .garage file. Its stored record is read
            // only to find the .qnft written last time, and the .garage file is then rewritten in
            // place.
            if(canOverride)
            {
                NftData nftData = await LoadNftData(pathmodel);
                qnftPath = nftData.QNFTFilePaths.FirstOrDefault();
                filePath = pathmodel;
            }

            // The .qnft export runs first because it adds its path to currentData, which is data
            // when called from SaveMethod, before the JSON is built.
            await SaveNFTInformation(qnftPath, nftName, canOverride);
            string json = JsonUtility.ToJson(data);
            using FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
            using StreamWriter writer = new StreamWriter(stream);
            // FileMode.Create truncates an existing file. The writer flushes and the file closes
            // when the using declarations dispose at the end of the try block.
            await writer.WriteAsync(json);
            // Remembering the file, not the folder, is what lets the overwrite flows pass this
            // path back with canOverride true.
            saveCurrentPathToSave = filePath;
            return true;
        }
        catch (Exception e)
        {
            // Any failure in the try block ends here, including the .qnft export or reading the
            // old record. The user gets an error message and the method returns false.
            Debug.Log("Error trying to save data \n " + e);
            GarageWindow.AddMessage(new GarageWindow.DisplayMessage
            {
                MessageType = GarageWindow.DisplayMessageType.ERROR,
                Title = "Error Saving files",
                Subtitle = "The project could not be saved in this folder!",
                PositiveMessage = "Ok"
            });
            return false;
        }
    }
    private void SetNftTypeInformation()
    {
        // Copies the current NFT's selected primary and secondary types from GarageStorageData
        // into the record, replacing the earlier values.
        currentData.primaryType = new NftData.NFT_Type(GarageStorageData.Instance.GetCurrentNFT().IGASelectedPrimaryType.IGA_ID, GarageStorageData.Instance.GetCurrentNFT().IGASelectedPrimaryType.IGATypeName, GarageStorageData.Instance.GetCurrentNFT().IGASelectedPrimaryType.IGA_ID);
        currentData.secondaryType = new NftData.NFT_Type(GarageStorageData.Instance.GetCurrentNFT().IGASelectedSecondaryType.IGA_ID, GarageStorageData.Instance.GetCurrentNFT().IGASelectedSecondaryType.IGATypeName, GarageStorageData.Instance.GetCurrentNFT().IGASelectedSecondaryType.IGA_ID);
    }

    private List<NftData.NFT_GuideModelInfo> SaveGuideModelInformation()
    {
        // A null or empty guide list gives null. Each guide entry keeps its model's name, local
        // position and local Euler angles, but not its scale.
        if (guideHierarchy.GuideEntrysList == null)
        {
            return null;
        }

        if (guideHierarchy.GuideEntrysList.Count > 0)
        {
            List<NftData.NFT_GuideModelInfo> listofguidemodelsInfo = new List<NftData.NFT_GuideModelInfo>();

            foreach (var model in guideHierarchy.GuideEntrysList)
            {
                var obj = model.GuideModel;
                var newguidemodelInfo = new NftData.NFT_GuideModelInfo(obj.name, obj.transform.localPosition, obj.transform.localEulerAngles);
                listofguidemodelsInfo.Add(newguidemodelInfo);
            }

            return listofguidemodelsInfo;
        }

        return null;
    }

    
    async UniTask<bool> SaveMethod(string pathmodel, bool canOverride)
    {
        // Each step writes a different field of currentData, so their order among themselves does
        // not matter; all of them must run before the write below. The file name comes from
        // nft_naming.Name.
        currentData.guideModelsInformation = SaveGuideModelInformation();
        SetPickerValues();

        currentData.listOfProperties = SetPointsInProperties();
        SetSensitiveContent();
        SetNftTypeInformation();
        SetModelPositionInformation();
        SaveTags();

        return await SaveGarageDataModel(pathmodel, currentData.nft_naming.Name, canOverride, currentData);
    }

    public async void EnableOverriteMsgForPreview()
    {
        // With a remembered path, the user chooses: Yes overwrites it, and No opens the folder
        // picker for a new location. Without a remembered path, the picker opens directly.
        if (!string.IsNullOrEmpty(saveCurrentPathToSave))
        {
            GarageWindow.AddMessage(new GarageWindow.DisplayMessage
            {
                MessageType = GarageWindow.DisplayMessageType.INFO,
                Title = "Save Override",
                Subtitle = "Do you really wish to override the current save?",
                PositiveMessage = "Yes",
                NegativeMessage = "No",
                OnConfirmedAction = async canOverrite =>
                {
                    if (canOverrite)
                    {
                        await SaveSystemPreviewEditor(true);
                    }
                    else
                    {
                        await SaveSystemPreviewEditor(false);
                    }
                }
            });
        } else
        {
            await SaveSystemPreviewEditor(false);
        }
    }

    private void LoadPreviewFromEditor()
    {
        // The preview opens only when VerifyData finds every required part of the record set.
        if (VerifyData())
        {
            // Both scenes load additively on top of the garage, whose content objects are hidden
            // rather than unloaded.
            SceneManager.LoadSceneAsync("Preview3DWorld", LoadSceneMode.Additive);
            var garageContent = GameObject.Find("GarageContent");
            garageContent.SetActive(false);

            // The editor content is cached once because GameObject.Find does not return inactive
            // objects, and it is deactivated just below.
            if (GarageStorageData.Instance.GetEditorContentGameObject() == null)
            {
                GarageStorageData.Instance.SetEditorContentGameObject(GameObject.Find("EditorContent"));
            }
            GarageStorageData.Instance.GetEditorContentGameObject().SetActive(false);
            GarageWindow.SetBackgroundState(true);

            SceneManager.LoadSceneAsync("IGAPreview", LoadSceneMode.Additive);

        }
        else
        {
            GarageWindow.AddMessage(new GarageWindow.DisplayMessage
            {
                MessageType = GarageWindow.DisplayMessageType.ERROR,
                Title = "Verify information",
                Subtitle = "Verify if all information in correct , if yes please contact support!",
                PositiveMessage = "Ok",
                OnConfirmedAction = (wantsToQuit) =>
                {
                    return;
                }
            });

        }
    }
    async UniTask SaveSystemPreviewEditor(bool canOverrite)
    {

        // The focus background blocks the garage while the picker is open. The override path needs
        // no picker, so it clears the background at once.
        alertWindowbackgroundFocus.SetActive(true);
        string path = "";

        if (!canOverrite)
        {
            // An empty path, meaning no folder was chosen, leads to the error message below.
            path = await FilePicker.RequestFilePathAsync("Save in", "Save", false, FileBrowser.PickMode.Folders);
        }

        else
        {
            alertWindowbackgroundFocus.SetActive(false);
            path = saveCurrentPathToSave;
        }

        if (!string.IsNullOrEmpty(path))
        {
            // Until the save succeeds this holds the folder; SaveGarageDataModel then replaces it
            // with the .garage file path.
            saveCurrentPathToSave = path;
            GarageWindow.SetLoading(true, "Saving...");

            bool saved = await SaveMethod(path, canOverrite);

            GarageWindow.SetLoading(false, "");
            
            alertWindowbackgroundFocus.SetActive(false);

            // The preview opens only after a successful save.
            if (saved)
                LoadPreviewFromEditor();



        }
        else
        {
            alertWindowbackgroundFocus.SetActive(false);
            GarageWindow.AddMessage(new GarageWindow.DisplayMessage
            {
                MessageType = GarageWindow.DisplayMessageType.ERROR,
                Title = "Preview Mode",
                Subtitle = "In order to advance to Preview Mode , you need to save the project in your computer.",
                PositiveMessage = "Ok",
                OnConfirmedAction = (wantsToQuit) =>
                {
                    return;
                }
            });
        }
        
    }

    public bool VerifyData()
    {
        // Returns true only when all six parts are non-null; empty lists still pass.
        if (Save_Load.instance.currentData.puppetInfo == null)
        {
            return false;
        }

        if (Save_Load.instance.currentData.secondaryType == null)
        {
            return false;
        }

        if (Save_Load.instance.currentData.primaryType == null)
        {
            return false;
        }

        if (Save_Load.instance.currentData.listOfProperties == null)
        {
            return false;
        }

        if (Save_Load.instance.currentData.modelPositions == null)
        {
            return false;
        }

        if (Save_Load.instance.currentData.listOfObjs == null)
        {
            return false;
        }

        return true;
    }

    public async void EnableOverriteMsg()
    {
        // Same choice as EnableOverriteMsgForPreview, but it leads to SaveSystem, which saves
        // without opening the preview.
        if (!string.IsNullOrEmpty(saveCurrentPathToSave))
        {
            GarageWindow.AddMessage(new GarageWindow.DisplayMessage
            {
                MessageType = GarageWindow.DisplayMessageType.INFO,
                Title = "Save Overrite",
                Subtitle = "Do you really wish to overrite on the current save?",
                PositiveMessage = "Yes",
                NegativeMessage = "No",
                OnConfirmedAction = async canOverrite =>
                {
                    if(canOverrite)
                    {
                        await SaveSystem(true);
                    }  
                    else
                    {
                        await SaveSystem(false);
                    }
                }
            });
        } else
        {
            await SaveSystem(false);
        }
    }
    
    /// <summary>
    /// Saves the system in the selection of a directory
    /// </summary>
    public async UniTask SaveSystem(bool canOverrite)
    {
        // Follows the same flow as SaveSystemPreviewEditor without the preview. The save result is
        // not used; a failure shows only SaveGarageDataModel's own message.
        alertWindowbackgroundFocus.SetActive(true);
        string path = "";
        if (!canOverrite)
        {
            path = await FilePicker.RequestFilePathAsync("Save in", "Save", false, FileBrowser.PickMode.Folders);
        }
        
        else
        {
            alertWindowbackgroundFocus.SetActive(false);
            path = saveCurrentPathToSave;
        }

        if (!string.IsNullOrEmpty(path))
        {
            saveCurrentPathToSave = path;
          
            GarageWindow.SetLoading(true, "Saving...");
            
            await SaveMethod(path, canOverrite);

            GarageWindow.SetLoading(false, "");

            alertWindowbackgroundFocus.SetActive(false);


        } else
        {
            alertWindowbackgroundFocus.SetActive(false);
        }
    }


    /// <summary>
    /// Loads the selected file from the selection of a directory
    /// </summary>
    public async UniTask<bool> LoadSystem(string fullpath, GarageWindow.GarageWindowViews state)
    {
        // fullpath may be one file or a folder. For a folder, every file in it must end in
        // .garage; otherwise loading stops with false at the first other file, after any earlier
        // files have been loaded.
        List<string> string_path = new List<string>();
        // Set before loading, so the next overwrite targets this path even if loading fails.
        saveCurrentPathToSave = fullpath;
        GarageWindow.SetLoading(true, "Loading Files...");
        if (File.Exists(fullpath))
        {
            string_path.Add(fullpath);
        }
        else
        {
            string_path.AddRange(Directory.GetFiles(fullpath));
        }

        // saveLoadedPath keeps every candidate path, including any rejected below.
        saveLoadedPath = string_path.ToArray();
        
        if (string_path.Count != 0)
        {
            foreach (var path in string_path)
            {
                if (Path.GetExtension(path) != GARAGE_FILE_ENDING)
                {
                    Debug.LogWarning($"File at path {path}, doesn't have the extension .garage");

                    GarageWindow.SetLoading(false, "");
                    return false;
                }

                try
                {
                    // Each loaded file replaces currentData, so with several files the last one
                    // becomes the project, while the .qnft paths of every loaded file are added.
                    NftData newData = await LoadNftData(path);
                    currentData = newData;

                    
                    saveLoadedcurrentData = currentData;
                    isLoaded = true;

                    foreach (var x in currentData.QNFTFilePaths)
                    {
                        // In the Load view the paths go to the garage's current NFT, and in the
                        // Preview view to the previewed NFT; any other view adds nothing. Paths
                        // are appended, so loading the same file twice lists its paths twice.
                        if(state == GarageWindow.GarageWindowViews.Load)
                        {
                            if (GarageStorageData.Instance.GetCurrentNFT() != null)
                            {
                                GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths.Add(x);
                            }
                        } else if (state == GarageWindow.GarageWindowViews.Preview && PreviewNftView.CurrentNft != null)
                        {
                            PreviewNftView.CurrentNft.SelectedMeshPaths.Add(x);
                        }

                    }

                }
                catch (Exception e)
                {
                    Debug.Log("Error trying to Load data \n " + e);
                    isLoaded = false;
                    GarageWindow.SetLoading(false, "");
                    return false;
                }
            }
            
        }
        
        // The loading indicator stays up two more seconds before it closes and true is returned.
        // An empty folder also ends here with true and no data loaded.
        await UniTask.Delay(TimeSpan.FromSeconds(2)).ContinueWith(() =>
        {
            GarageWindow.SetLoading(false, "");
        });
        return true;
    }
    

    async UniTask<NftData> LoadNftData(string path)
    {
        Debug.Log($"Path => {path}");
        // A missing file throws FileNotFoundException. Read or parse errors are logged and
        // rethrown, so callers see every failure as an exception.
        if (!File.Exists(path))
        {
            throw new FileNotFoundException();
        }

        try
        {
            string json = "";
            using (FileStream stream = new FileStream(path, FileMode.Open))
            {
                using StreamReader reader = new StreamReader(stream);
                json = await reader.ReadToEndAsync();
            }

            // The caller takes the data: the override lookup while saving keeps the data being edited.
            return JsonUtility.FromJson<NftData>(json);
        }
        catch (Exception e)
        {
            Debug.Log("Error trying to NFTData! \n " + e);
            throw;
        }
    }
}
