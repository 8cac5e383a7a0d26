/*
 * Lets a breadcrumb button move the garage's NFT creation flow to the step in ViewIndex. A click
 * does nothing unless activated is set and _currentView is a GarageManager. Moving to an earlier
 * step happens at once. Staying or moving forward first asks whether the current step has changes
 * and, if it does, shows a confirmation. NextStep validates and hides the current step, updates
 * the step fields, shows the target and moves the breadcrumb, and ResetIf clears data from a given
 * step onward.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using FenveNix.UI;
using TMPro;
using UnityEngine.UI;

public class RoudToggleInfo : MonoBehaviour
{    
    [SerializeField] public Image background;
    [SerializeField] public Image toggle;

    public bool activated;
    public int ViewIndex;
    public View _currentView;
    public Button _button;
    
    public BreadcrumbController breadcrumbController;

    private void Start()
    {
        _button.onClick.AddListener(ChangeView);
    }

    private void ChangeView()
    {
        GarageManager Garage_View;
        if (activated)
        {
            View foo = _currentView;
            Garage_View = foo as GarageManager;
            
            if (Garage_View is not null)
            {
                // Going back needs no confirmation, so with the flow on step 3 a click on index 1
                // jumps straight there.
                if (ViewIndex < Garage_View._currentStep)
                {
                    NextStep(ViewIndex, Garage_View);
                    return;
                }

                // This is reached when ViewIndex is equal to or after the current step.
                if (Garage_View.VerifyIfHadChangesInCurrentView(Garage_View._currentStep))
                {
                    GarageWindow.AddMessage(new GarageWindow.DisplayMessage()
                    {
                        MessageType = GarageWindow.DisplayMessageType.INFO,
                        Title = "Confirm Change",
                        Subtitle = Garage_View.TextToVerify(Garage_View._currentStep),
                        PositiveMessage = "Yes",
                        NegativeMessage = "Cancel",
                        OnConfirmedAction = async (bool wantsToQuit) =>
                        {
                            if (wantsToQuit)
                            {
                                // After a successful reset the flow moves one step past the
                                // current one instead of to ViewIndex, and stays put on step 0; a
                                // reset on step 1 moves to step 2. Steps without a reset go to
                                // ViewIndex.
                                if (await ResetIf(Garage_View._currentStep, Garage_View))
                                {
                                    if(Garage_View._currentStep == 0)
                                        return;

                                    NextStep(Garage_View._currentStep + 1, Garage_View);
                                }  
                                else
                                {
                                    NextStep(ViewIndex, Garage_View);
                                }
                            }
                            else
                            {
                                NextStep(ViewIndex, Garage_View);
                            }
                        }
                    });
                }
                else
                {
                    NextStep(ViewIndex, Garage_View);
                }
            }
        }
    }

    private void NextStep(int goTo, GarageManager GarageNftView=null)
    {
        string messageErr = string.Empty;
        
        
        if(GarageNftView != null)
        {
            // The two ValidateView flags are swapped by direction: one pattern for moving forward,
            // the other for going back or staying.
            if(goTo > GarageNftView._currentStep)
                GarageNftView.nftCreationSteps[GarageNftView._currentStep].ValidateView(out messageErr, false, true);
            else
                GarageNftView.nftCreationSteps[GarageNftView._currentStep].ValidateView(out messageErr, true, false);
            
            
            GarageNftView.nftCreationSteps[GarageNftView._currentStep].Hide();
            GarageNftView._currentStep = goTo;
            // The previous step is always one below the target, so going to step 0 stores -1.
            GarageNftView._previousStepNumber = goTo - 1;
            // goTo must be a valid index into nftCreationSteps.
            GarageNftView.nftCreationSteps[goTo].Show(null);
            
            breadcrumbController.SetCurrentStep(goTo);
        }
    }

    private async UniTask<bool> ResetIf(int index, GarageManager GarageNftView = null)
    {
        // Only steps 0, 1, 3 and 4 have a reset, and any other index, step 2 included, returns
        // false without touching the GarageManager.
        switch (index)
        {
            case 0:
                if (GarageNftView != null)
                {
                    // For steps 0, 1 and 3 the editor scene unload is awaited before the reset,
                    // while step 4 only awaits its own async reset.
                    await GarageNftView.UnloadEditorSceneIfLoadedAsync();
                    GarageNftView.ResetFromPrimaryTypeFoward();
                }
                return true;
            case 1:
                if (GarageNftView != null)
                {
                    await GarageNftView.UnloadEditorSceneIfLoadedAsync();
                    GarageNftView.ResetFromSecondaryTypeFoward();
                }

                return true;
            case 3:
                if (GarageNftView != null)
                {
                    await GarageNftView.UnloadEditorSceneIfLoadedAsync();
                    GarageNftView.ResetFromPuppetTypeFoward();
                }

                return true;
            case 4:
                if (GarageNftView != null)
                {
                    await GarageNftView.ResetFromMeshImportFowardAsync();
                }
                return true;
            default:
                return false;
        }
    }
}
