/*
 * Runs the NFT creation wizard as a view: a list of ValidatableView steps shown one at a time,
 * mirrored by a breadcrumb. JumpToStep is the one place that changes _currentStep; NextStep and
 * PreviousStep go through it, and moving forward requires the current step to validate. When the
 * user advances from a step already passed, or from a loaded project, and that step reports
 * changes, a confirmation appears. Confirming runs the matching reset, which unloads the editor
 * scene and clears later steps before advancing. LoadContent opens a .garage file, and isLoaded
 * makes each step shown afterwards load its saved content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveNix.UI;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
public class GarageManager : View
{
    /// <summary>
    /// Set by the first instance to wake; later copies do not replace it.
    /// </summary>
    public static GarageManager instance;
    /// <summary>
    /// Cleared to null by both Show and LoadContent.
    /// </summary>
    public static Dictionary<string, object> NftObjectData;

    [Header("Events")]
    public UnityEvent UpdatePropertiesScreenPoints = new UnityEvent();
    /// <summary>
    /// Awake adds a listener that mirrors each invoked value into UIisBeingUsed.
    /// </summary>
    public UnityEvent<bool> UsingUI = new UnityEvent<bool>();
    public IGADataInformations IGAInformation;




    [Space(5)]
    public HeaderComponent header;
    public GameObject leftSidebar;
    public GameObject rightSidebar;

    [Header("Step list")] [Tooltip("The list of objects that represent the steps for the nft creation")]
    public List<ValidatableView> nftCreationSteps;

    [Space] public BreadcrumbController nftCreationBreadcrumb;

    [Space] public UnityEvent<int> OnStepChanged;

    /// <summary>
    /// _currentStep is -1 while no step is shown; Show sets it before its first jump.
    /// </summary>
    public int _previousStepNumber;
    public int _currentStep;
    /// <summary>
    /// Null-safe count: with no step list, every jump is out of range.
    /// </summary>
    private int TotalSteps => nftCreationSteps?.Count ?? 0;
    /// <summary>
    /// Highest step index reached so far. NextStep compares it with the current step to detect
    /// revisits, JumpToStep raises it, and the reset methods lower it.
    /// </summary>
    public int HigherStep = 0;


    public HeaderComponent headerComponent;
    public CoachMarkController coachMarkController;

    [SerializeField] private List<string> allStepsNames;

    public bool isLoaded = false;
    public bool UIisBeingUsed = false;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        UsingUI.AddListener(state => { UIisBeingUsed = state; });
    }
    /// <summary>
    /// async void, so callers cannot await it or catch its exceptions.
    /// </summary>
    public async void LoadContent()
    {
        GarageStorageData.Instance.InitializeGarageData();
        GarageManager.NftObjectData = null;
        
        header.HeaderControllerState(HeaderComponent.HeaderState.isInMain);
        GarageWindow.GetFilePickerBackground().SetActive(true);
        // The picker background is visible only while awaiting the picker. An empty path, as on
        // cancel, ends the load with no message.
        string path = await FilePicker.RequestFilePathAsync("Load in", "Load", false, SimpleFileBrowser.FileBrowser.PickMode.Files, new List<string>() { ".garage" }, ".garage");
        GarageWindow.GetFilePickerBackground().SetActive(false);
        if (!string.IsNullOrEmpty(path))
        {
            if (await Save_Load.instance.LoadSystem(path, GarageWindow.GarageWindowViews.Load))
            {

                _currentStep = 0;
                // Setting isLoaded makes each step shown afterwards call its LoadContent.
                isLoaded = true;
                GarageWindow.ChangeToView(GarageWindow.GarageWindowViews.Create);
            }
            else
            {
                GarageWindow.AddMessage(new GarageWindow.DisplayMessage()
                {
                    MessageType = GarageWindow.DisplayMessageType.ERROR,
                    Title = "Error Loading files",
                    Subtitle = "Theres and Error while loading the file , do you wanna try again?",
                    PositiveMessage = "Yes",
                    NegativeMessage = "No",
                    OnConfirmedAction = wantsToQuit =>
                    {
                        if (wantsToQuit)
                        {
                            // Retrying calls LoadContent again, which reinitializes the garage
                            // data and reopens the picker.
                            LoadContent();
                        }
                    }
                });
            }
        }

    }
    public override void Initialize()
    {
        base.Initialize();
        //setup the back and forth functionality
        header.onQuitRequested.AddListener(async () =>
        {
            // Leaving the wizard resets it: the next project starts without this one's editor and steps.
            await ResetScreen(0, true);
            // Jumping to -1 switches to the main view (and returns false); the shown step is hidden
            // first and the header goes back to its main state.
            if (_currentStep >= 0) nftCreationSteps[_currentStep].Hide();
            JumpToStep(-1);
            header.HeaderControllerState(HeaderComponent.HeaderState.isInMain);
        });
    }

    public override void Show(Dictionary<string, object> args = null)
    {
        base.Show(args);
        header.HeaderControllerState(HeaderComponent.HeaderState.isInGarageFlow);
        foreach (var step in nftCreationSteps)
        {
            step.Hide();
        }

        GarageStorageData.Instance.InitializeGarageData();
        GarageManager.NftObjectData = null;

        // With -1 as the current step, the following JumpToStep(0) counts as valid and hides no
        // earlier step, so the first step always opens.
        _currentStep = -1;

        JumpToStep(0);

        nftCreationBreadcrumb._currentView = this;
        // The breadcrumb is sized after the first jump has already set its current step to 0.
        nftCreationBreadcrumb.SetAmountOfSteps(nftCreationSteps.Count , allStepsNames);
    }

    public void SetSidebarsState(bool state)
    {
        rightSidebar.SetActive(state);
        leftSidebar.SetActive(state);
    }

  
    /// <summary>
    /// Returns whether the step changed. Only forward moves and jumps to step 0 validate the step
    /// being left. For example, moving from 2 to 3 validates step 2; moving from 3 to 1 validates
    /// nothing; moving from 3 to 0 validates step 3 but ignores a failure unless
    /// previousStepRequiresValidation is true.
    /// </summary>
    public bool JumpToStep(int stepNumber, bool previousStepRequiresValidation = false)
    {

        if (stepNumber < 0 || stepNumber >= TotalSteps)
        {
            Debug.Log($"Invalid step number '{stepNumber}'");
            if (stepNumber == -1)
            {
                GarageWindow.ChangeToView(GarageWindow.GarageWindowViews.Main);
            }
            return false;
        }

        string validationErrorMessage = string.Empty;

        bool currentStepValid = false;
        // Validation runs only here. A _currentStep of -1 counts as valid.
        if (_currentStep < stepNumber || stepNumber == 0)
        {
            currentStepValid = (_currentStep == -1) || CurrentStepValid(out validationErrorMessage);
        }

        // If the target is the current step and not 0, currentStepValid stayed false, so the call
        // returns false and nothing changes. For example, JumpToStep(2) while on step 2 does
        // nothing.
        if (currentStepValid || stepNumber == 0 || _currentStep != stepNumber)
        {
            // A failed validation blocks the move, except for a backward move with
            // previousStepRequiresValidation false. Re-jumping to step 0 while on an invalid step
            // 0 shows the error.
            if (!(previousStepRequiresValidation == false && stepNumber < _currentStep) && currentStepValid == false)
            {
                GarageWindow.AddMessage(new GarageWindow.DisplayMessage()
                {
                    MessageType = GarageWindow.DisplayMessageType.ERROR,
                    Title = "Validation error",
                    Subtitle = validationErrorMessage,
                    PositiveMessage = "Ok",

                });
                return false;
            }
            _previousStepNumber = _currentStep;
            _currentStep = stepNumber;
            // HigherStep only rises here; only the reset methods lower it.
            if (HigherStep < _currentStep) HigherStep =  _currentStep;

            
            // Nothing is hidden when coming from -1 (no step shown) or when re-showing the same
            // step.
            if (_previousStepNumber != _currentStep && _previousStepNumber != -1)
            {
                nftCreationSteps[_previousStepNumber].Hide();
            } 
            
            nftCreationSteps[_currentStep].Show();
            nftCreationBreadcrumb.SetCurrentStep(_currentStep);
            // While a loaded project is being walked, each shown step refills itself from the
            // loaded data.
            if (isLoaded)
            {
                nftCreationSteps[_currentStep].LoadContent();
            }
            if (coachMarkController != null)
            {
                // Coach mark screens count from 1, so step index 0 maps to screen 1.
                coachMarkController.NextScreen(_currentStep + 1);
            }
            OnStepChanged?.Invoke(_currentStep);
            
            return true;
        }

        return false;
    }

    public string TextToVerify(int index)
    {
        // Index 2 gets its own text; indices 0, 1, 3 and 4 warn that later work is reset; any
        // other index gives an empty subtitle.
        switch (index)
        {
            //primary
            case 0:
                return  "This change will reset everything that you have done from this point , are you sure?";
            //secondary
            case 1:
                return "This change will reset everything that you have done from this point , are you sure?";
            //Name
            case 2:
                return "This will update the Name and Description of the NFT, are you sure?" ;
            //Puppet
            case 3:
                return "This change will reset everything that you have done from this point , are you sure?";
            //Mesh
            case 4:
                return "This change will reset everything that you have done from this point , are you sure?";
            default:
                return "";
        }
    }

    /// <summary>
    /// The index must be a valid step index; there is no bounds check.
    /// </summary>
    public bool VerifyIfHadChangesInCurrentView(int index)
    {
        
            return nftCreationSteps[index].VerifyIfHadChanges();
        
    }

    /// <summary>
    /// Only index 2 can move further, depending on the breadcrumb toggles of steps 3 and 4. Both
    /// off gives 4, only 4 on gives 3, and any other state gives 2.
    /// </summary>
    private int NextStepValue(int index)
    {
        if (index == 2)
        {
            if (!nftCreationBreadcrumb.getToggleInfo(index + 1).activated && !nftCreationBreadcrumb.getToggleInfo(index + 2).activated)
            {
                return index + 2;
            }
            if (!nftCreationBreadcrumb.getToggleInfo(index + 1).activated && nftCreationBreadcrumb.getToggleInfo(index + 2).activated)
            {
                return index + 1;
            }
            return index; 
        }
        return index;
    }

    /// <summary>
    /// Runs the reset that matches the step being left (index), then advances by one. Index 2 falls
    /// to the default branch, so leaving it advances without clearing later steps.
    /// </summary>
    private async void NextStepAction(int index)
    {
        switch (index)
        {
            //primary
            case 0:
                await UnloadEditorSceneIfLoadedAsync();
                ResetFromPrimaryTypeFoward();
                JumpToStep(_currentStep + 1);
                break;
            //secondary
            case 1:
                await UnloadEditorSceneIfLoadedAsync();
                ResetFromSecondaryTypeFoward();
                JumpToStep(_currentStep + 1);
                break;

            case 3:
                await UnloadEditorSceneIfLoadedAsync();
                ResetFromPuppetTypeFoward();
                JumpToStep(_currentStep + 1);
                break;
            //Mesh
            case 4:
                // Awaited so the editor scene is unloaded before the next step opens; the other
                // cases unload the editor scene first, so their resets finish before the jump.
                await ResetFromMeshImportFowardAsync();
                JumpToStep(_currentStep + 1);
                break;
            default:
                JumpToStep(_currentStep + 1);
                break;
                
        }

    }


    /// <summary>
    /// Full reset used on quit. It replaces the current NftData, unloads the editor scene if it is
    /// loaded, then resets the breadcrumb from breadCrumbIndex and every step's UI. If the unload
    /// fails, it returns before any UI reset. Selected mesh paths are cleared only when
    /// resetSelectMeshes is true, and Save_Load.isLoaded is left as it was.
    /// </summary>
    public async UniTask ResetScreen(int breadCrumbIndex, bool resetSelectMeshes = false, int higherStep = 0)
    {
        Debug.Log("Reset");
        HigherStep = higherStep;
        Save_Load.instance.currentData = new NftData();

        // Each reset looks the editor scene up by this name, so the unload runs only when a scene
        // with that name is loaded.
        if (SceneManager.GetSceneByName("NFTEditorScene").isLoaded)
        {
            bool sucess = await EditorSceneController.UnloadEditorAsync();
            // The loading overlay is hidden and the background shown whether or not the unload
            // succeeded.
            GarageWindow.SetLoading(false);
            GarageWindow.SetBackgroundState(true);

            if (!sucess)
            {
                Debug.LogError("Couldn't unload the Editor Scene, please check this!");
                return;
            }

        }
        Save_Load.instance.saveCurrentPathToSave = "";


        nftCreationBreadcrumb.ResetTogglesFromIndexFoward(breadCrumbIndex);
        headerComponent.nameNFTUI_CreateView.ResetUI();
        headerComponent.meshImportUI_CreateView.ResetUI();
        if (GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths != null && resetSelectMeshes)
            GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths.Clear();

        headerComponent.objects_CreateView.PickerComponent.ResetFields();
        headerComponent.objects_CreateView.ResetScript();
        headerComponent.propertyPoints_CreateView.ResetUI();
        headerComponent.review_CreateView.ResetUI();
        headerComponent.tip.gameObject.SetActive(false);
        // With the editor gone, its guide models go from the guide list too.
        headerComponent.guideView.ResetScreen();
    }
    /// <summary>
    /// Leaving the primary type step discards everything: a new NftData, HigherStep 0, the
    /// breadcrumb reset from 0, and every step view. The guide view is cleared with ResetUI rather
    /// than the ResetScreen used on quit.
    /// </summary>
    public async void ResetFromPrimaryTypeFoward()
    {
        Debug.Log("Reset");
        HigherStep = 0;
        Save_Load.instance.saveCurrentPathToSave = "";
        Save_Load.instance.isLoaded = false;
        Save_Load.instance.currentData = new NftData();

        if (SceneManager.GetSceneByName("NFTEditorScene").isLoaded)
        {
            bool sucess = await EditorSceneController.UnloadEditorAsync();
            GarageWindow.SetLoading(false);
            GarageWindow.SetBackgroundState(true);

            if (!sucess)
            {
                Debug.LogError("Couldn't unload the Editor Scene, please check this!");
                return;
            }

        }
        Save_Load.instance.saveCurrentPathToSave = "";


        nftCreationBreadcrumb.ResetTogglesFromIndexFoward(0);
        headerComponent.nameNFTUI_CreateView.ResetUI();
        headerComponent.meshImportUI_CreateView.ResetUI();
        if (GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths != null)
            GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths.Clear();

        headerComponent.objects_CreateView.PickerComponent.ResetFields();
        headerComponent.objects_CreateView.ResetScript();
        headerComponent.propertyPoints_CreateView.ResetUI();
        headerComponent.review_CreateView.ResetUI();
        headerComponent.tip.gameObject.SetActive(false);
        headerComponent.guideView.ResetUI();
    }

    /// <summary>
    /// Unlike the primary reset, the NftData is kept, so the primary choice survives. HigherStep
    /// becomes 1 and the breadcrumb resets from index 1.
    /// </summary>
    public async void ResetFromSecondaryTypeFoward()
    {
        Debug.Log("Reset");
        HigherStep = 1;
        Save_Load.instance.saveCurrentPathToSave = "";
        Save_Load.instance.isLoaded = false;
        if (SceneManager.GetSceneByName("NFTEditorScene").isLoaded)
        {
            bool sucess = await EditorSceneController.UnloadEditorAsync();
            GarageWindow.SetLoading(false);
            GarageWindow.SetBackgroundState(true);

            if (!sucess)
            {
                Debug.LogError("Couldn't unload the Editor Scene, please check this!");
                return;
            }

        }
        nftCreationBreadcrumb.ResetTogglesFromIndexFoward(1);
        headerComponent.nameNFTUI_CreateView.ResetUI();
        headerComponent.meshImportUI_CreateView.ResetUI();
        if (GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths != null)
            GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths.Clear();

        headerComponent.objects_CreateView.PickerComponent.ResetFields();
        headerComponent.objects_CreateView.ResetScript();
        headerComponent.propertyPoints_CreateView.ResetUI();
        headerComponent.tip.gameObject.SetActive(false);
        headerComponent.guideView.ResetUI();
    }

    public async void ResetFromPuppetTypeFoward()
    {
        Debug.Log("Reset from puppet type");

        // HigherStep drops to 1, and the following JumpToStep raises it to the new step. The name
        // UI is not reset, and breadcrumb toggles reset only from index 3.
        HigherStep = 1;
        
        Save_Load.instance.saveCurrentPathToSave = "";
        Save_Load.instance.isLoaded = false;
        
        if (SceneManager.GetSceneByName("NFTEditorScene").isLoaded)
        {
            bool sucess = await EditorSceneController.UnloadEditorAsync();
            GarageWindow.SetLoading(false);
            GarageWindow.SetBackgroundState(true);

            if (!sucess)
            {
                Debug.LogError("Couldn't unload the Editor Scene, please check this!");
                return;
            }

        }
        nftCreationBreadcrumb.ResetTogglesFromIndexFoward(3);
        headerComponent.meshImportUI_CreateView.ResetUI();
        if (GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths != null)
            GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths.Clear();

        headerComponent.objects_CreateView.PickerComponent.ResetFields();
        headerComponent.objects_CreateView.ResetScript();
        headerComponent.propertyPoints_CreateView.ResetUI();
        headerComponent.review_CreateView.ResetUI();
        headerComponent.tip.gameObject.SetActive(false);
        headerComponent.guideView.ResetUI();
    }

    /// <summary>
    /// The only reset that returns a UniTask, so NextStepAction can await it. It also shows a
    /// loading overlay during the unload, and it keeps the selected mesh paths and the mesh import
    /// UI.
    /// </summary>
    public async UniTask ResetFromMeshImportFowardAsync()
    {
        Debug.Log("Reset Mesh Import Foward");

        HigherStep = 1;

        Save_Load.instance.saveCurrentPathToSave = "";
        Save_Load.instance.isLoaded = false;
        
        if (SceneManager.GetSceneByName("NFTEditorScene").isLoaded)
        {
            GarageWindow.SetLoading(true, "");
            bool sucess = await EditorSceneController.UnloadEditorAsync();
            GarageWindow.SetLoading(false);
            GarageWindow.SetBackgroundState(true);

            if (!sucess)
            {
                Debug.LogError("Couldn't unload the Editor Scene, please check this!");
                return;
            }

        }
        
        nftCreationBreadcrumb.ResetTogglesFromIndexFoward(4);
        
        
        headerComponent.objects_CreateView.PickerComponent.ResetFields();
        headerComponent.objects_CreateView.ResetScript();
        headerComponent.propertyPoints_CreateView.ResetUI();
        headerComponent.review_CreateView.ResetUI();
        
        headerComponent.tip.gameObject.SetActive(false);
        headerComponent.guideView.ResetUI();
    }

    /// <summary>
    /// Unlike the resets, a failed unload here is only logged, and the awaiting caller carries on.
    /// </summary>
    public async UniTask UnloadEditorSceneIfLoadedAsync()
    {
        if (SceneManager.GetSceneByName("NFTEditorScene").isLoaded)
        {
            bool sucess = await EditorSceneController.UnloadEditorAsync();
            GarageWindow.SetLoading(false);
            GarageWindow.SetBackgroundState(true);
            if (!sucess)
            {
                Debug.LogError("Couldn't unload the Editor Scene, please check this!");
            }
        }
    }

    /// <summary>
    /// Moving forward from a step already passed (HigherStep above the current step), or while a
    /// loaded project is open, asks for confirmation if the step reports changes. Yes runs the
    /// reset and advances; Cancel restores the step's last saved state and stays. For example,
    /// after reaching step 4, an edit on step 1 followed by Yes resets from the secondary type and
    /// moves to step 2.
    /// </summary>
    public void NextStep()
    {
        if (HigherStep > _currentStep || isLoaded)
        {
        
            if (VerifyIfHadChangesInCurrentView(_currentStep))
            {
                GarageWindow.AddMessage(new GarageWindow.DisplayMessage()
                {
                    MessageType = GarageWindow.DisplayMessageType.INFO,
                    Title = "Confirm Change",
                    Subtitle = TextToVerify(_currentStep),
                    PositiveMessage = "Yes",
                    NegativeMessage = "Cancel",
                    OnConfirmedAction = wantsToQuit =>
                    {

                        if (wantsToQuit)
                        {
                            // Clearing isLoaded first stops later steps from reloading the old
                            // project data.
                            isLoaded = false;
                            NextStepAction(_currentStep);
                            
                        }
                        else
                        {
                            nftCreationSteps[_currentStep].ResetToLastSavedChanges();
                            
                        }
                    }
                });

                return;
            }
            JumpToStep(_currentStep + 1);
            return;
        }
        
        // The direct path still goes through JumpToStep's validation of the current step.
        JumpToStep(_currentStep + 1);
    }


    public void PreviousStep()
    {
        // Backward moves skip validation. From step 0 this targets -1, which leaves the wizard for
        // the main view.
        JumpToStep(_currentStep - 1);
    }

    private bool CurrentStepValid(out string errorValidationMessage)
    {
        errorValidationMessage = string.Empty;
        // The step's ValidateView replaces the empty default message.
        return nftCreationSteps[_currentStep].ValidateView(out errorValidationMessage);
    }

    private void ResetScreensView()
    {
        foreach (ValidatableView screen in nftCreationSteps)
        {
            screen.ResetScreen();
        }
    }
}
