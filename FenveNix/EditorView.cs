/*
 * Drives the garage's model-editing step. Show switches the header and sidebars into editor mode,
 * loads the editor scene on first use and imports the NFT's model, while Hide restores the
 * background and clears the editor's selection. Which model is imported depends on
 * GarageManager.isLoaded: a loaded project imports its first non-empty saved file path and then
 * removes any asset that DefaultModelsController recognises, while a new one imports the first
 * selected mesh path. Models picked from modelLibrary are imported through
 * OnModelPickedFromLibrary, and ValidateView clears handles, highlights and undo history before
 * leaving.
 */
using System;
using System.Collections.Generic;
using FenveNix.UI;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class EditorView : ValidatableView
{
    [FormerlySerializedAs("_modelLibrary")]
    public ModelLibraryElement modelLibrary;
    public TipsController TipsController;
    public DefaultModelsController DefaultModelsController;
    public HierarchyManager HierarchyManager;

    public ToolsManager ToolsManager;


    public ColapsableController colapsableController;


    private Scene _loadedScene;
    /// <summary>
    /// Holds the editor returned by the first scene load; later Show calls reuse it to reassign the
    /// tool and default-model controllers.
    /// </summary>
    private NftEditor _nftEditor;

    public override void Initialize()
    {
        base.Initialize();
        modelLibrary.onModelPicked.AddListener(OnModelPickedFromLibrary);
    }
    /// <summary>
    /// Runs as async void, so callers do not wait for the import to finish; the loading overlay
    /// covers the screen meanwhile.
    /// </summary>
    public override async void Show(Dictionary<string, object> args = null)
    {
        base.Show(args);
        HeaderComponent.instance.HeaderControllerState(HeaderComponent.HeaderState.isInGarageEditor);
       
        if(GarageStorageData.Instance.GetEditorContentGameObject() != null && !GarageStorageData.Instance.GetEditorContentGameObject().activeInHierarchy)
        {
          GarageStorageData.Instance.GetEditorContentGameObject().SetActive(true);
        }


        GarageWindow.SetLoading(true);

        GarageWindow.SetBackgroundState(false);
        if (HeaderComponent.instance != null)
        {
            HeaderComponent.instance.EditorContent.SetActive(true);

        }
        GarageManager.instance.header.SetHeaderText("Edit your Asset");

        GarageManager.instance.SetSidebarsState(false);

      

        if (NftEditor.instance != null)
        {
            NftEditor.instance._currentEditorMode = NftEditor.NftEditorMode.Editor;
        }


        TipsController.gameObject.SetActive(true);
        // On repeat visits the scene is already loaded, so this is the only place the controllers
        // are reassigned; on the first visit _nftEditor is still null here.
        if (_nftEditor != null)
        {
            _nftEditor.defaultModelsController = DefaultModelsController;
            _nftEditor.ToolManager = ToolsManager;
        }
        if (!EditorSceneController.IsEditorLoaded)
        {
            var loadTask = EditorSceneController.LoadEditorAsync(NftEditor.NftEditorMode.Editor);


            // If the load yields null, no model is imported and the overlay is cleared at the end
            // of Show.
            _nftEditor = await loadTask;
            if (_nftEditor != null)
            {
                _nftEditor.defaultModelsController = DefaultModelsController;
                _nftEditor.ToolManager = ToolsManager;
                if (GarageManager.instance.isLoaded)
                {
                    // Only the first non-empty path is imported because of the break; the loading
                    // overlay is cleared once loading completes, even if every path is empty.
                    foreach (var element in Save_Load.instance.currentData.QNFTFilePaths)
                    {
                        if (!string.IsNullOrEmpty(element))
                        {
                            await _nftEditor.modelLoader.ImportModel(element);
                            HierarchyManager.InitializeEditorHierarchy();
                            List<LinkedGameObject> linkedDefaultObjects = new List<LinkedGameObject>();
                           

                            // After import, every asset that DefaultModelsController reports as a
                            // default model is gathered so the whole set can be removed in one
                            // call.
                            foreach (var item in this._nftEditor.assetManager.GetAssetList())
                            {
                               
                                if (this.DefaultModelsController.VerifyIfModelExists(item))
                                {
                                    linkedDefaultObjects.Add(_nftEditor.linkedManager.getLinkedGameobjectFromGameobject(item.gameObject));
                                }


                            }
                            if(linkedDefaultObjects.Count > 0)
                            {
                                NftEditor.instance.assetManager.DeleteModel(linkedDefaultObjects, false);
                            }
                            
                            Debug.Log("Finished Loading");
                            GarageWindow.SetLoading(false);

                            break;

                        }
                    }

                }
                else if (!string.IsNullOrEmpty(GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths[0]))
                {


                    await _nftEditor.modelLoader.ImportModel(GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths[0]);
                    _nftEditor.defaultModelsController = DefaultModelsController;
                    HierarchyManager.InitializeEditorHierarchy();
                    Debug.Log("Finished Creating");
                    GarageWindow.SetLoading(false);


                }
            }
        }
        else{
            GarageWindow.SetLoading(false);
        }
        // Clears the overlay on every path, including when the load returns null or every saved
        // path is empty.
        GarageWindow.SetLoading(false);
        // NftObjectsView passes false to this same call when its own step is shown.
        HierarchyManager.SwitchHierachys(true);

    }

    public override bool ValidateView(out string validationError, bool goBack = false, bool goFowardOnly = false)
    {
        // Always returns true, even when going back; leaving the step only resets selection
        // handles, highlights and command history so none of them carry into the next step.
        validationError = string.Empty;


        NftEditor.instance.HandleSelectionManager.ResetHandleEditor();
        NftEditor.instance.linkedManager.ClearHightFromAllModels();
        CommandManager.Instance.ClearCommands();

        return true;
    }

    public override void Hide()
    {
        base.Hide();
        GarageWindow.SetBackgroundState(true);
        if (HeaderComponent.instance != null)
        {
            HeaderComponent.instance.EditorContent.SetActive(false);
        }
        // Clearing the gizmo target and the locked selection keeps no model marked as being edited
        // while the view is hidden.
        if (_nftEditor != null)
        {
            _nftEditor.editorGyzmo.SetObjectBeingEdited(null);
            _nftEditor.HandleSelectionManager.HandleLockedModelSelection(null);
        }
    }

    private void OnModelPickedFromLibrary(ModelLibrary.ModelInfo modelInfo)
    {

        // Uses Unity's object bool conversion, so a destroyed editor also counts as absent and the
        // pick is ignored.
        if (_nftEditor)
        {

            GarageWindow.SetLoading(true, "Importing model...");

            // The continuation receives the imported GameObject, selects it, highlights its
            // hierarchy entry, points the camera at it and only then clears the overlay.
            _nftEditor.modelLoader.ImportModel(modelInfo.Path).ContinueWith(a =>
            {
                Debug.Log("NAMEEEEE -> " + a.name);

                NftEditor.instance.HandleSelectionManager.HandleLockedObjForced(NftEditor.instance.linkedManager.getLinkedGameobjectFromGameobject(a));
                NftEditor.instance.hierarchyManager.HandleHierarchyHoverSelecting(NftEditor.instance.hierarchyManager.GetCurrentHierarchyEntry(NftEditor.instance.linkedManager.getLinkedGameobjectFromGameobject(a)));
                NftEditor.instance.cameraManager.GetCurrentBlenderCamera().ChangeTarget(a.transform);
                colapsableController.OnModelLoadedFromLibrary();
             
                GarageWindow.SetLoading(false);
            });


        }
    }
}
