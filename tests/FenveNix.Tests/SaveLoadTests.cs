using System;
using System.IO;
using FenveNix.Host;
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace FenveNix.Tests
{
    /// <summary>Save (the header's save button) writes NAME.garage and NAME.qnft to the picked folder; Load reads the project back.</summary>
    public class SaveLoadTests : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("save-").FullName;

        public void Dispose()
        {
            Engine.UninstallMainThread();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void SavedProjectComesBack()
        {
            Engine.InstallMainThread();
            Scenes.Register();
            SceneManager.LoadScene(Scenes.First, LoadSceneMode.Additive);
            SceneManager.LoadScene("NFTEditorScene", LoadSceneMode.Additive);
            Engine.RunFrame(0.1f);

            // What the wizard's first steps keep: the types, the name, the puppet; and a part in the editor.
            GarageStorageData.Instance.InitializeGarageData();
            NftDetails nft = GarageStorageData.Instance.GetCurrentNFT();
            nft.IGASelectedPrimaryType = new NftDetails.IGAType { IGA_ID = "IGA.Weapons", IGATypeName = "Weapons" };
            nft.IGASelectedSecondaryType = new NftDetails.IGAType { IGA_ID = "Weapon.Pistol", IGATypeName = "Pistol" };
            Save_Load save = Save_Load.instance;
            save.currentData = new NftData { nft_naming = new NftData.NFT_Naming("Gun", "A test gun"), puppetInfo = new NftData.NFT_PuppetInformation("Puppet.Shooter") };
            GameObject part = GameObject.CreatePrimitive(PrimitiveType.Cube);
            part.transform.SetParent(NftEditor.instance.editorRoot, false);

            HeaderComponent.instance.EditorContent.SetActive(true);
            GameObject.Find("Header/EditorContent/saveButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new PointerEventData(EventSystem.current));
            SdkJobTests.Until(() => FileBrowser.IsOpen);
            FileBrowser.Answer(new[] { _dir });
            string garage = Path.Combine(_dir, "Gun.garage");
            SdkJobTests.Until(() => File.Exists(garage) && save.saveCurrentPathToSave == garage);
            Assert.True(File.Exists(Path.Combine(_dir, "Gun.qnft")));

            save.currentData = new NftData();
            var load = save.LoadSystem(garage, GarageWindow.GarageWindowViews.Load).AsTask();
            SdkJobTests.Until(() => load.IsCompleted);
            Assert.True(load.Result);
            Assert.Equal("A test gun", save.currentData.nft_naming.Description);
            Assert.Equal("Weapon.Pistol", save.currentData.secondaryType.TypeId);
            Assert.Equal("Puppet.Shooter", save.currentData.puppetInfo.PuppetID);
            Assert.Equal(new[] { Path.Combine(_dir, "Gun.qnft") }, save.currentData.QNFTFilePaths);
        }
    }
}
