/*
 * Lets the user choose a .glb or .gltf model, either from the file picker or from the model
 * library, records its path on the current NFT and in Save_Load's mesh data, and shows a rendered
 * preview sprite. Both pick sources end in OnModelPicked, which needs the ModelLoader that Show
 * creates and Hide destroys. ValidateView blocks moving forward until a path is selected, then
 * stores the first path in saveselectedPath, the baseline that VerifyIfHadChanges compares with.
 * LoadContent restores the saved path and runs the import again.
 */
using System;
using System.Collections.Generic;
using FenveNix.UI;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

public class MeshImportView : ValidatableView
{
    public UploadScreenManager uploadManager;
    public Image objectPreviewImage;
    /// <summary>
    /// Width and height in pixels of the generated preview texture, 1024 by 1024 by default.
    /// </summary>
    public Vector2Int previewTextureSize = Vector2Int.one * 1024;
    public TMP_InputField importMeshInputField;
    public TMP_InputField meshNameInputField;
    public Button importMeshButton;
    public Button loadMeshButton;

    public ModelLibraryElement modelLibrary;

    /// <summary>
    /// Created fresh in Show and destroyed in Hide; OnModelPicked uses it, so a pick has to happen
    /// while the view is shown.
    /// </summary>
    private ModelLoader _modelLoader;

    /// <summary>
    /// Mesh path last accepted by ValidateView or restored by LoadContent.
    /// </summary>
    public string saveselectedPath;

    /// <summary>
    /// Set to the imported model right before that model is destroyed after preview generation.
    /// </summary>
    public GameObject saveToCheck_TODELETE;


    public override bool ValidateView(out string validationError, bool goBack = false, bool goFowardOnly = false)
    {
        validationError = string.Empty;

        // Going back skips the mesh check and leaves saveselectedPath as it was.
        if (goBack)
        {
            Debug.Log("Go back -> Mesh Import");
            return true;
        }
        
        NftDetails currentNft = GarageStorageData.Instance.GetCurrentNFT();
        
        // With no selected path the view stays put and queues an error dialog whose confirm action
        // does nothing.
        if (currentNft.SelectedMeshPaths.Count == 0)
        {
            validationError = "You need to import a model first!";
            GarageWindow.AddMessage(new GarageWindow.DisplayMessage()
            {
                MessageType = GarageWindow.DisplayMessageType.ERROR,
                Title = "Model not imported",
                Subtitle= "You need to import a model to continue!",
                PositiveMessage = "Ok",
                OnConfirmedAction = (wantsToQuit) =>
                {
                }
            });
            
            return false;
        }

        saveselectedPath = currentNft.SelectedMeshPaths[0];
        return true;
    }

    public override bool VerifyIfHadChanges()
    {
        // This reads the first of SelectedMeshPaths, treating an empty list as an empty path, once
        // a path was saved or an item is loaded.
        if (saveselectedPath != "" || GarageManager.instance.isLoaded)
        {
            List<string> currentPaths = GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths;
            // For example, a saved "a.glb" and a list of ["a.glb"] gives no change, while a list
            // emptied by ResetUI gives "" against "a.glb" and reports a change.
            string currentPath = currentPaths.Count > 0 ? currentPaths[0] : "";
            if (currentPath != saveselectedPath)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // When nothing was saved and nothing is loaded, the base class decides.
        return base.VerifyIfHadChanges();
    }

    public override void Initialize()
    {
        base.Initialize();

        // Library picks run the same import path as file picks.
        modelLibrary.onModelPicked.AddListener(async (modelInfo) => { await OnModelPicked(modelInfo.Path); });

        // Clear the image component since we have no file selected
        objectPreviewImage.color = Color.clear;

        importMeshButton.onClick.AddListener(() =>
        {
            // The picker's background overlay is turned on here and off again in OnFilePicked.
            GarageWindow.GetFilePickerBackground().SetActive(true);
            // Single-file pick limited to .glb and .gltf, with .glb as the default extension.
            StartCoroutine(FilePicker.RequestFilePath(async (files) => { await OnFilePicked(files); },
                "Select a Mesh", "Load Mesh", false, SimpleFileBrowser.FileBrowser.PickMode.Files, new[] { ".glb", ".gltf" }, ".glb"));
        });
    }

    public override void Show(Dictionary<string, object> args = null)
    {
        base.Show(args);
        GarageWindow.SetBackgroundState(true);
        GarageManager.instance.header.SetHeaderText("Import model");

        _modelLoader = new GameObject("TempModelLoader").AddComponent<ModelLoader>();
    }

    public override void Hide()
    {
        base.Hide();

        if (_modelLoader)
        {
            Destroy(_modelLoader.gameObject);
        }
    }

    /// <summary>
    /// Neither reset clears saveselectedPath, so once a path was saved, VerifyIfHadChanges reports
    /// a change after the paths list is cleared here.
    /// </summary>
    public void ResetUI()
    {
        objectPreviewImage.color = Color.clear;
        objectPreviewImage.sprite = null;
        importMeshInputField.text = "";
        GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths.Clear();
    }

    public override void ResetScreen()
    {
        base.ResetScreen();
        objectPreviewImage.color = Color.clear;
        objectPreviewImage.sprite = null;
        importMeshInputField.text = "";
        GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths.Clear();
    }

    async UniTask OnFilePicked(string[] pickedFiles)
    {
        GarageWindow.GetFilePickerBackground().SetActive(false);

        // A null result ends here with the overlay already hidden; otherwise only the first picked
        // file is used.
        if (pickedFiles == null)
        {
            return;
        }

        await OnModelPicked(pickedFiles[0]);
    }

    public override void LoadContent()
    {
        base.LoadContent();
        
        // The baseline is set before the import so that the restored model does not count as an
        // unsaved change.
        saveselectedPath = Save_Load.instance.currentData.meshInformation.BaseMeshImporterPath;

        // Not awaited, so the preview and the loading overlay finish after LoadContent returns.
        OnModelPicked(Save_Load.instance.currentData.meshInformation.BaseMeshImporterPath);
    }

    async UniTask OnModelPicked(string modelPath)
    {
        //Set libary content to false.

        uploadManager.OurLibraryContentRoot.SetActive(false);
        

        // Picking the path already in the input field returns early with no re-import; ResetUI
        // clears the field so the same path can be imported again.
        if (importMeshInputField.text == modelPath)
        {
            return;
        }

        // Update the ui
        importMeshInputField.text = modelPath;

        //Save to Save load.

        Save_Load.instance.currentData.meshInformation = new NftData.NFT_MeshInformation(modelPath);

        NftDetails CurrentNft = GarageStorageData.Instance.GetCurrentNFT();
        
        // Save off the data
        CurrentNft.SelectedMeshPaths.Clear();
        CurrentNft.SelectedMeshPaths.Add(modelPath);

        GarageWindow.SetLoading(true, "Generating preview...");
        // Reset the Model Loader
        _modelLoader.ClearModelsFromList();

        // A falsy imported model means the import failed and takes the error branch.
        await _modelLoader.ImportModel(modelPath).ContinueWith((importedModel) =>
        {
            if (importedModel)
            {
                saveToCheck_TODELETE = importedModel;
                // The preview is rendered from the model's parent transform at previewTextureSize,
                // and the sprite uses a centred pivot.
                Texture2D previewTexture = RuntimePreviewGenerator.GenerateModelPreview(importedModel.transform.parent,
                    previewTextureSize.x, previewTextureSize.y, false, true);
                if (previewTexture)
                {
                    objectPreviewImage.sprite = Sprite.Create(previewTexture,
                        new Rect(0f, 0f, previewTexture.width, previewTexture.height), Vector2.one * 0.5f);
                    objectPreviewImage.color = Color.white;
                }

                // The model is kept only long enough to render the preview.
                Destroy(importedModel);
            }
            else
            {
                Destroy(importedModel);

                // On failure the preview, the input text and the selected paths are cleared, so
                // ValidateView blocks until another model imports.
                objectPreviewImage.color = Color.clear;
                importMeshInputField.text = "";

                CurrentNft.SelectedMeshPaths.Clear();

                GarageWindow.AddMessage(new GarageWindow.DisplayMessage()
                {
                    MessageType = GarageWindow.DisplayMessageType.ERROR,
                    Title = "Invalid Model Select",
                    Subtitle =
                        "Model tried to imported doesnt work as intended in this program.Verify if this model doesnt have any type of object with no Mesh or is format is supported!Make sure that theres no empty objects inside the file.It needs to only have meshs.",
                    PositiveMessage = "Ok",
                    OnConfirmedAction = (wantsToQuit) => { }
                });
            }
            
            // The loading overlay is turned off after both branches.
            GarageWindow.SetLoading(false, "");
        });
    }

    private bool VerifyIfFileCanBeUsed(GameObject model)
    {
        return RecursiveVerifyModel(model);
    }

    /// <summary>
    /// Returns false for a null object or for one without a MeshRenderer; otherwise the result
    /// depends on recursing into each child.
    /// </summary>
    private bool RecursiveVerifyModel(GameObject model)
    {
        bool isObjeckValid = false;

        if (model != null)
        {
            if (model.GetComponent<MeshRenderer>() != null || model.GetComponent<MeshRenderer>() != null)
            {
                isObjeckValid = true;

                foreach (Transform child in model.transform)
                {
                    if (RecursiveVerifyModel(child.gameObject))
                    {
                        isObjeckValid = true;
                        continue;
                    }
                    else
                    {
                        isObjeckValid = false;
                    }
                }
            }
            else
            {
                isObjeckValid = false;
            }
        }
        else
        {
            isObjeckValid = false;
        }

        return isObjeckValid;
    }
}
