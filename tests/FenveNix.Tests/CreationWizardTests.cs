using System;
using System.IO;
using System.Linq;
using FenveNix.Host;
using SimpleFileBrowser;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace FenveNix.Tests
{
    /// <summary>The creation wizard, steps 0-4, through the garage's own views: from Create to the editor with the picked mesh.</summary>
    public class CreationWizardTests : IDisposable
    {
        public void Dispose() => Engine.UninstallMainThread();

        [Fact]
        public void CreateWalksToTheEditorWithThePickedMesh()
        {
            Scenes.Register();
            // A saved pistol for the preview after the quit (written before the test's thread becomes the main thread).
            string garage = ProjectTests.Project("Weapon.Pistol", Directory.CreateTempSubdirectory("quit-").FullName);
            Engine.InstallMainThread();
            SceneManager.LoadScene(Scenes.First);
            SdkJobTests.Until(() => ModelLibrary.Models != null);
            // What the Create button does for a logged-in user.
            GarageWindow.ChangeToView(GarageWindow.GarageWindowViews.Create);

            // Next with nothing chosen is refused with the step's message.
            Click("Next");
            Assert.Equal("Choose a category for your asset!", Object.FindObjectOfType<AlertWindow>().subtitle.text);
            Click("Ok");
            Assert.Null(Object.FindObjectOfType<AlertWindow>());

            foreach (string choice in new[] { "Weapons", "Pistol" })
            {
                Click(choice);
                Click("Next");
            }
            // Back on the type step, the chosen type shows as chosen.
            Click("Back");
            var types = (ChooseSecondaryTypeView)GarageManager.instance.nftCreationSteps[1];
            Assert.Equal("Pistol", types.secondaryNftTypeSelector.GetComponentsInChildren<Toggle>().Single(t => t.isOn).GetComponentInChildren<TMP_Text>().text);
            Click("Next");
            GameObject.Find("nameInputField").GetComponent<TMP_InputField>().text = "Cube weapon";
            Click("Next");
            Click("Shooter");
            Click("Next");
            Assert.IsType<MeshImportView>(GarageManager.instance.nftCreationSteps[GarageManager.instance._currentStep]);

            GameObject.Find("importMeshButton").GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
            SdkJobTests.Until(() => FileBrowser.Pending != null);
            FileBrowser.Answer(new[] { Application.streamingAssetsPath + "/ModelLibrary/Cube.gltf" });
            SdkJobTests.Until(() => GarageStorageData.Instance.GetCurrentNFT().SelectedMeshPaths.Count == 1);
            Click("Next");

            SdkJobTests.Until(() => EditorSceneController.NftEditor != null && EditorSceneController.NftEditor.assetManager.GetAssetList()?.Count > 0);
            Assert.Equal("Cube", EditorSceneController.NftEditor.assetManager.GetAssetList().Single().name);
            Assert.Equal("NFTEditorScene", EditorSceneController.NftEditor.assetManager.GetAssetList().Single().scene.name);
            // Quitting the wizard resets it: the editor goes and the mesh step is empty for the next project.
            GameObject.Find("quitButton").GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
            SdkJobTests.Until(() => !EditorSceneController.IsEditorLoaded);
            Assert.Equal("", ((MeshImportView)GarageManager.instance.nftCreationSteps[4]).importMeshInputField.text);
            // The header is back in its main state, and a preview from the main view takes the picked item.
            Assert.Null(GameObject.Find("quitButton"));
            Assert.False(HeaderComponent.instance.EditorContent.activeSelf);
            PreviewNftView.instance.LoadPreviewContent();
            SdkJobTests.Until(() => FileBrowser.IsOpen);
            FileBrowser.Answer(new[] { garage });
            SdkJobTests.Until(() => Object.FindObjectOfType<PistolIGA>() != null);
        }

        /// <summary>Clicks the active button or toggle labelled with the text, then runs a few frames.</summary>
        private static void Click(string label)
        {
            TMP_Text text = Object.FindObjectsOfType<TMP_Text>().First(t => t.text == label);
            ((IPointerClickHandler)text.GetComponentInParent<Selectable>()).OnPointerClick(new PointerEventData(EventSystem.current));
            for (int i = 0; i < 3; i++) Engine.RunFrame(0.1f);
        }
    }
}
