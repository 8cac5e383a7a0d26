using System.Collections.Generic;
using FenveNix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Preview from the main screen: a saved garage file is picked and loaded, its packaged asset is
/// imported as the weapon to try, and the preview scenes are opened.
/// </summary>
public class PreviewNftView : View
{
    public static PreviewNftView instance;

    /// <summary>
    /// The item being previewed; loading a garage file in preview mode adds its asset paths here.
    /// </summary>
    public static NftDetails CurrentNft;

    /// <summary>
    /// The imported asset, kept inactive until the preview takes it.
    /// </summary>
    public GameObject baseWeaponImported;

    [SerializeField] private ModelLoader modelLoader;

    private const string PreviewSceneName = "IGAPreview";
    private const string PreviewWorldSceneName = "Preview3DWorld";

    public override void Initialize()
    {
        base.Initialize();
        instance = this;
    }

    public async void LoadPreviewContent()
    {
        CurrentNft = new NftDetails();

        GarageWindow.GetFilePickerBackground().SetActive(true);
        string path = await FilePicker.RequestFilePathAsync("Load in", "Load", false, SimpleFileBrowser.FileBrowser.PickMode.Files, new List<string>() { ".garage" }, ".garage");
        GarageWindow.GetFilePickerBackground().SetActive(false);
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        // A project saved before its last steps is refused, by the rule of the review step's preview.
        if (!await Save_Load.instance.LoadSystem(path, GarageWindow.GarageWindowViews.Preview) || CurrentNft.SelectedMeshPaths.Count == 0 || !Save_Load.instance.VerifyData())
        {
            ShowLoadError();
            return;
        }

        GarageWindow.SetLoading(true, "Loading Preview...");
        if (baseWeaponImported != null)
        {
            Destroy(baseWeaponImported);
        }
        // The loader lists every part it imported: the last preview's parts go first.
        modelLoader.ClearModelsFromList();
        // The loader lifts the imported root's parts into its parent object and destroys the root:
        // that parent holds the weapon.
        baseWeaponImported = await modelLoader.ImportModel(CurrentNft.SelectedMeshPaths[0]) != null ? modelLoader.parentObject : null;
        if (baseWeaponImported == null)
        {
            GarageWindow.SetLoading(false, "");
            ShowLoadError();
            return;
        }
        baseWeaponImported.SetActive(false);

        // The header stays in its main state, which tells the preview to use the imported asset and
        // to come back to the main screen.
        GarageWindow.ChangeToView(GarageWindow.GarageWindowViews.Preview);
        SceneManager.LoadSceneAsync(PreviewWorldSceneName, LoadSceneMode.Additive);
        SceneManager.LoadSceneAsync(PreviewSceneName, LoadSceneMode.Additive);
    }

    public void UnloadPreviewScene()
    {
        SceneManager.UnloadSceneAsync(PreviewSceneName);
    }

    private static void ShowLoadError()
    {
        GarageWindow.AddMessage(new GarageWindow.DisplayMessage()
        {
            MessageType = GarageWindow.DisplayMessageType.ERROR,
            Title = "Error Loading files",
            Subtitle = "The asset couldn't be loaded for the preview.",
            PositiveMessage = "Ok",
        });
    }
}
