/*
 * Drives the preview scene for a newly shown item and the Escape dialog for leaving it. Start
 * switches the game flow to playing, awaits the showcase when the manager is an IGAWeaponManager,
 * records Preview3DWorld as the current scene, and then hides the garage background, spinner and
 * camera. Each frame HandleExitPreview toggles a pause dialog; confirming it returns to the header
 * state that was last active and unloads scenes. CurrentScene names the scene that
 * UnloadCurrentScene removes.
 */
using System;
using FenveNix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IGAPreviewManager : GameManager
{

    bool ExitMenuIsOpen;

    string CurrentScene;
    // Start is called before the first frame update

    void Start()
    {
        onInitializeScene();     
    }

    /// <summary>
    /// Start does not wait for this async void, so EndLoading runs only after the showcase task
    /// finishes.
    /// </summary>
    private async void onInitializeScene()
    {
        
        GameManager.SwitchGameFlow(GameFlow.isPlaying);

        if (manager is IGAWeaponManager managerAsIGAWeaponManager)
        {
            await managerAsIGAWeaponManager.ShowcaseNewIGA();
        }

        CurrentScene = "Preview3DWorld";

        EndLoading();

    }

    /// <summary>
    /// The scene loads additively so it sits beside those already open, and its name is kept for
    /// UnloadCurrentScene.
    /// </summary>
    private void LoadScene(string sceneName)
    {
        CurrentScene = sceneName;


        SceneManager.LoadSceneAsync(CurrentScene, LoadSceneMode.Additive);

    }

    private void UnloadCurrentScene()
    {
        SceneManager.UnloadSceneAsync(CurrentScene);
    }

    public void EndLoading()
    {
        GarageWindow.SetBackgroundState(false);
        GarageWindow.SetLoading(false, "");

        if (GarageWindow._instance.MainCamera != null)
        {
            GarageWindow._instance.MainCamera.gameObject.SetActive(false);
        }
    }










    void Update()
    {
        HandleExitPreview();
    }

    public void HandleExitPreview()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape while the dialog is open closes it and resumes: the time scale goes back to 1
            // and the cursor is locked and hidden.
            if (ExitMenuIsOpen)
            {
                Time.timeScale = 1;

                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;

                GarageWindow.DismissCurrentDisplayMessage();
                ExitMenuIsOpen = false;
            }
            else
            {
                // Opening the dialog pauses time and frees the cursor so its buttons can be
                // clicked.
                Time.timeScale = 0;

                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;

                ExitMenuIsOpen = true;

                GarageWindow.AddMessage(new GarageWindow.DisplayMessage
                {
                    Title = "Exit Preview",
                    Subtitle = "Do you wish to leave Preview?",
                    MessageType = GarageWindow.DisplayMessageType.INFO,
                    PositiveMessage = "Yes",
                    NegativeMessage = "No",
                    OnConfirmedAction = (wantsToQuit) =>
                    {
                        // The flag is cleared first, so either answer leaves Escape handling in
                        // the closed state.
                        ExitMenuIsOpen = false;

                        if (wantsToQuit)
                        {
                            GarageWindow.SetLoading(true, "");

                            Time.timeScale = 1;
                            Cursor.lockState = CursorLockMode.None;
                            Cursor.visible = true;

                        // The header state from before the preview decides where to return; any
                        // other state changes no view.
                        switch (HeaderComponent.instance.LastState)
                            {
                                case HeaderComponent.HeaderState.isInMain:

                                    GarageWindow.ChangeToView(GarageWindow.GarageWindowViews.Main, null);
                                    HeaderComponent.instance.HeaderControllerState(HeaderComponent.HeaderState.isInMain);

                                    GarageWindow.SetLoading(false, "");

                                    // Unlike the garage branch, this branch also unloads the
                                    // IGAPreview scene by name.
                                    SceneManager.UnloadSceneAsync("IGAPreview");
                                    UnloadCurrentScene();

                                    break;

                                case HeaderComponent.HeaderState.isInGarageFlow:
                                    // The garage branch turns the garage content, camera and
                                    // editor back on before unloading, and PreviewNftView does the
                                    // rest of the cleanup.
                                    FindInActiveObjectByName("GarageContent").SetActive(true);
                                    FindInActiveObjectByName("MainContent").SetActive(false); 

                                    HeaderComponent.instance.HeaderControllerState(HeaderComponent.HeaderState.isInGarageFlow);

                                    GarageWindow.SetBackgroundState(true);
                                    GarageWindow.SetLoading(false, "");

                                    GarageWindow._instance.MainCamera.gameObject.SetActive(true);
                                    NftEditor.instance.gameObject.SetActive(true);

                                    UnloadCurrentScene();

                                    PreviewNftView.instance.UnloadPreviewScene();

                                    break;
                            }

                            }
                        else
                        {
                            // Choosing No resumes play with the cursor locked again.
                            Time.timeScale = 1;

                            Cursor.lockState = CursorLockMode.Locked;
                            Cursor.visible = false;
                        }
                    }
                });
            }

            
        }
    }

    GameObject FindInActiveObjectByName(string name)
    {
        // FindObjectsOfTypeAll also returns inactive objects, and the hideFlags check leaves out
        // hidden and internal ones. The first name match is returned, or null when nothing
        // matches.
        Transform[] objs = Resources.FindObjectsOfTypeAll<Transform>() as Transform[];
        for (int i = 0; i < objs.Length; i++)
        {
            if (objs[i].hideFlags == HideFlags.None)
            {
                if (objs[i].name == name)
                {
                    return objs[i].gameObject;
                }
            }
        }
        return null;
    }
}
