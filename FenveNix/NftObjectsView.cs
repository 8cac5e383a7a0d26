/*
 * Drives the step where the user assigns editor objects to the object selectors of the NFT's
 * secondary type, then packages the edited model. Show puts the already loaded editor into
 * object-picker mode and builds the selectors once, while Update hands control to
 * selectorController.LoadContent every frame. ValidateView stores the picker data in
 * GarageManager.NftObjectData, adds the logic part for the primary type, and builds a hidden
 * packaged copy of the editor root. That copy is assigned as the NFT's object, then
 * memory-checked. savepackagedNftGameObject holds the copy between validations and is destroyed
 * before each rebuild and on reset.
 */
using System.Collections.Generic;
using System.Linq;
using FenveNix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;
using SimpleFileBrowser;
using System;
using System.Security.Cryptography;
using Newtonsoft.Json;

public class NftObjectsView : ValidatableView
{
    //Scripts
    public DefaultModelsController DefaultController;
    public ObjectPickerComponent PickerComponent;
    public HierarchyManager HierarchyManager;
    public ObjectSelectotController selectorController;
    public IGAEsencial esencialInfo;

    GameObject packagedNftGameObject;
    /// <summary>
    /// Owned by this view: ResetScript, ResetScreen and each full validation destroy it before any
    /// new copy replaces it.
    /// </summary>
    GameObject savepackagedNftGameObject;
    
    //View
    public override void Show(Dictionary<string, object> args = null)
    {
        base.Show(args);

        GarageManager.instance.header.SetHeaderText("Reference Asset");

        GarageWindow.SetBackgroundState(false);


        // The mode is set before the loaded check below, so EditorSceneController.NftEditor must
        // already exist when this step is shown.
        EditorSceneController.NftEditor.SetMode(NftEditor.NftEditorMode.ObjectPicker);

        // Header Configuration
        HeaderComponent.instance.HeaderControllerState(HeaderComponent.HeaderState.isInGarageFlow);
        if (EditorSceneController.IsEditorLoaded)
        {
            if (GarageStorageData.Instance.GetEditorContentGameObject() != null && !GarageStorageData.Instance.GetEditorContentGameObject().activeInHierarchy) { 
                GarageStorageData.Instance.GetEditorContentGameObject().SetActive(true);
            }

            EditorSceneController.NftEditor.OnObjectPicked.AddListener(PickerComponent.OnObjectPicked);

            // Selectors are built only when the list is empty, so returning to this step keeps the
            // existing selectors until ResetScreen resets the selector controller.
            if(selectorController.ListOfObjectSelectors.Count == 0)
            {
                NftDetails data = GarageStorageData.Instance.GetCurrentNFT();
                selectorController.InitializeObjectSelector(data.IGASelectedSecondaryType.IGA_ID);
                HierarchyManager.InitializeObjectSelector();

            }
            HierarchyManager.SwitchHierachys(false);
        }
        else
        {
            Debug.LogError("NFT Editor was expected to be loaded but wasn't!", this.gameObject);
            return;
        }
        NftEditor.instance.objectSelector = selectorController;
    }


    private void Update()
    {
        selectorController.LoadContent();
        
    }

    public void ResetScript()
    {
       if (savepackagedNftGameObject != null)
        {
            Destroy(savepackagedNftGameObject);
            savepackagedNftGameObject = null;
        }
    }
    public override void ResetScreen()
    {
        base.ResetScreen();
        PickerComponent.ResetFields();
        if (savepackagedNftGameObject != null)
        {
            Destroy(savepackagedNftGameObject);
            savepackagedNftGameObject = null;
        }
        selectorController.ResetObjectSelector();
    }
    public override void LoadContent()
    {
        base.LoadContent();
        // The view only raises the flag on the selector controller, whose LoadContent is called
        // every frame from Update.
        selectorController.canLoad = true;
    }


    public override void Hide()
    {
        base.Hide();

        // Background and sidebars come back only when moving forward, i.e. when the current step
        // number exceeds the previous one; going back leaves them as they are.
        if (GarageManager.instance._currentStep > GarageManager.instance._previousStepNumber)
        {
            GarageWindow.SetBackgroundState(true);
            GarageManager.instance.SetSidebarsState(true);
        }
    }

    public override bool ValidateView(out string validationError, bool goBack = false, bool goFowardOnly = false)
    {
        validationError = string.Empty;

        // Navigating back, or forward only, bypasses packaging and the memory check.
        if (goBack || goFowardOnly)
        {
            return true;
        }    


        GarageWindow.SetLoading(true, "Verify Asset ...");

        var NftSelectedObjectData = selectorController.GetPickerData();

        var countJSON = NftSelectedObjectData.Count(x => x.Value == null);

        if (savepackagedNftGameObject!= null)
        {
            Destroy(savepackagedNftGameObject);
            savepackagedNftGameObject = null;
        }
        
        GarageManager.NftObjectData = NftSelectedObjectData;
        // Scene is a struct, so GetSceneByName yields the default value when no scene named Main
        // is found; the step then fails with an error message before anything is packaged.
        if (SceneManager.GetSceneByName("Main") == default)
        {
            Debug.LogError("Target scene 'Main' not found!");


            validationError = "An internal error occurred";
            GarageWindow.SetLoading(false);

            GarageWindow.AddMessage(new GarageWindow.DisplayMessage
            {
                MessageType = GarageWindow.DisplayMessageType.ERROR,
                Title = "Internal ERROR",
                Subtitle = "An internal error occurred! \n ERROR : Target scene 'Main' not found!",
                PositiveMessage = "Ok",
                OnConfirmedAction = (wantsToQuit) => { return; },
            });


            return false;
        }


        NftDetails nftData = GarageStorageData.Instance.GetCurrentNFT();
        GameObject objData = NftEditor.instance.editorRoot.gameObject;

        esencialInfo.AddLogicPart(nftData.IGASelectedPrimaryType.IGA_ID, ref objData, NftSelectedObjectData);
        packagedNftGameObject = EditorSceneController.NftEditor.GetPackagedGameObject(nftData.Name);
        savepackagedNftGameObject = packagedNftGameObject;
        // The packaged copy is kept inactive, and its default models' mesh renderers are removed
        // before it becomes the NFT's object.
        savepackagedNftGameObject.SetActive(false);


        DefaultController.RemoveDefaultModelsMeshRenderer(savepackagedNftGameObject);

        nftData.NftObject = savepackagedNftGameObject;

        GarageStorageData.Instance.SetNftModelReference(savepackagedNftGameObject);


        var nftMemoryHasErrors = MemoryUsageManager.instance.CanBeSended(nftData.NftObject, selectorController.audioList);
        // On a failed memory check the packaged copy stays assigned to the NFT and storage; only
        // the error message and the false result report the failure.
        if (!nftMemoryHasErrors.state)
        {
            
            validationError = nftMemoryHasErrors.errorMessage;

            GarageWindow.SetLoading(false);
            GarageWindow.AddMessage(new GarageWindow.DisplayMessage
            {
                MessageType = GarageWindow.DisplayMessageType.ERROR,
                Title = nftMemoryHasErrors.Title   ,
                Subtitle = validationError,
                PositiveMessage = "Ok",
                OnConfirmedAction = (wantsToQuit) => { return; },
            });

            return false;
        }

        // Model positions are saved only when save data exists.
        if(Save_Load.instance.currentData != null)
        {
            Save_Load.instance.SetModelPositionInformation();
        }

        GarageWindow.SetLoading(false);
        return true;
    }
}
