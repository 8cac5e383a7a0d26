using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using FenveNix.Host;
using FenveNix.NFTCommon.Components;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using FenveNix.NFTFactory;
using SimpleFileBrowser;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace FenveNix.Tests
{
    /// <summary>
    /// A project saved (the header's save button writes NAME.garage and NAME.qnft to the picked folder) and loaded back; the
    /// preview from the main view, where a saved project is picked and its weapon is tried.
    /// </summary>
    public class ProjectTests : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("project-").FullName;

        private Scene _garage;

        public void Dispose()
        {
            // The test's garage goes, so no other test's garage finds its objects in place.
            SceneManager.UnloadSceneAsync(_garage);
            Engine.UninstallMainThread();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void SavedProjectComesBack()
        {
            Garage();
            if (EditorSceneController.IsEditorLoaded) SdkJobTests.Wait(EditorSceneController.UnloadEditorAsync().AsTask());
            SdkJobTests.Wait(EditorSceneController.LoadEditorAsync(NftEditor.NftEditorMode.Editor).AsTask());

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
            Assert.True(SdkJobTests.Wait(save.LoadSystem(garage, GarageWindow.GarageWindowViews.Load).AsTask()));
            Assert.Equal("A test gun", save.currentData.nft_naming.Description);
            Assert.Equal("Weapon.Pistol", save.currentData.secondaryType.TypeId);
            Assert.Equal("Puppet.Shooter", save.currentData.puppetInfo.PuppetID);
            Assert.Equal(new[] { Path.Combine(_dir, "Gun.qnft") }, save.currentData.QNFTFilePaths);

            // A file that is not a project is refused.
            File.WriteAllText(Path.Combine(_dir, "Other.garage"), "not a project");
            Assert.False(SdkJobTests.Wait(save.LoadSystem(Path.Combine(_dir, "Other.garage"), GarageWindow.GarageWindowViews.Load).AsTask()));
            SdkJobTests.Wait(EditorSceneController.UnloadEditorAsync().AsTask());
        }

        [Fact]
        public void PreviewBuildsThePistolWithItsStatsAndItFires()
        {
            // The host's builders first: the type data names the guide part prefab they register.
            Scenes.Register();
            // Saved where a decimal point is written, previewed where a comma is.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string garage = Project("Weapon.Pistol", _dir);
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Garage();

            PreviewNftView.instance.LoadPreviewContent();
            SdkJobTests.Until(() => FileBrowser.IsOpen);
            FileBrowser.Answer(new[] { garage });
            SdkJobTests.Until(() => UnityEngine.Object.FindObjectOfType<PistolIGA>() != null);
            Engine.RunFrame(0.1f);

            // The weapon is on the puppet, with its type's parts and the saved stats.
            GameObject weapon = UnityEngine.Object.FindObjectOfType<IGAWeaponManager>().CurrentWeapon;
            Assert.Same(UnityEngine.Object.FindObjectOfType<PuppetManager>().currentInstantiatePuppet.transform, weapon.transform.parent);
            Assert.NotNull(weapon.GetComponent<PistolPuppet>().BulletExitTransform);
            var stats = weapon.GetComponent<PistolDefaultData>();
            Assert.Equal((40f, 50.5f), (stats.Damage, stats.Range));
            CultureInfo.CurrentCulture = culture;
            Assert.Equal(7, stats.AmmoOnWeapon);
            TMP_Text ammo = GameObject.Find("UI/weaponUIManager/bulletAmmoCount").GetComponent<TMP_Text>();
            Assert.StartsWith("7 /", ammo.text);

            // The mouse button fires one shot (semi-automatic) at the target ahead, R reloads.
            Key(KeyCode.Mouse0);
            Assert.StartsWith("6 /", ammo.text);
            Assert.Equal(960f, UnityEngine.Object.FindObjectOfType<Target>().TargetHP);
            Key(KeyCode.R);
            Assert.StartsWith("7 /", ammo.text);

            // Escape asks, and Yes goes back to the main view, the preview unloaded.
            Key(KeyCode.Escape);
            var exit = UnityEngine.Object.FindObjectOfType<AlertWindow>();
            Assert.Equal("Exit Preview", exit.title.text);
            exit.positiveButton.OnPointerClick(new PointerEventData(EventSystem.current));
            SdkJobTests.Until(() => !SceneManager.GetSceneByName("IGAPreview").isLoaded && !SceneManager.GetSceneByName("Preview3DWorld").isLoaded);
            Assert.True(GameObject.Find("MainContent") != null);

            // A second preview in the same session builds its weapon again.
            PreviewNftView.instance.LoadPreviewContent();
            SdkJobTests.Until(() => FileBrowser.IsOpen);
            FileBrowser.Answer(new[] { garage });
            SdkJobTests.Until(() => UnityEngine.Object.FindObjectOfType<PistolIGA>() != null);
        }

        /// <summary>A garage of the test's own; an alert another test's garage left open is closed (one alert shows at a time).</summary>
        private void Garage()
        {
            Engine.InstallMainThread();
            Scenes.Register();
            SceneManager.LoadScene(Scenes.First, LoadSceneMode.Additive);
            _garage = SceneManager.GetSceneAt(SceneManager.sceneCount - 1);
            Engine.RunFrame(0.1f);
            if (GarageWindow.IsDisplayingAlert) GarageWindow.DismissCurrentDisplayMessage();
            Engine.RunFrame(0.1f);
        }

        private static void Key(KeyCode key)
        {
            Input.SetKey(key, true);
            Engine.RunFrame(0.1f);
            Input.SetKey(key, false);
            Engine.RunFrame(0.1f);
        }

        /// <summary>A weapon as the editor holds it (a body, a magazine, the type's guide parts), saved as the save path writes it.</summary>
        internal static string Project(string type, string dir)
        {
            IGASecondaryInformation info = Resources.Load<IGADataInformations>("FenveNix/IGA Data").GetSecondaryType(type);
            var root = new GameObject("EditorRoot");
            GameObject magazine = GameObject.CreatePrimitive(PrimitiveType.Cube);
            magazine.transform.SetParent(root.transform, false);
            magazine.AddComponent<WeaponPart>().WeaponPartType = IGAWeaponPartType.Magazine;
            foreach (DefaultModelsInfo guide in info.DefaultReferences)
            {
                GameObject part = GameObject.CreatePrimitive(PrimitiveType.Cube);
                part.name = guide.DefaultModel_Name;
                part.transform.SetParent(root.transform, false);
                part.AddComponent<DefaultModel>().modelType = guide.DefaultModelsType;
            }
            var factory = new NftFactory();
            string qnft = Path.Combine(dir, "gun.qnft");
            Assert.True(factory.SaveAssetLocallyAsync(factory.CreateAssetFromGameObject(root).Asset, qnft).GetAwaiter().GetResult());
            UnityEngine.Object.Destroy(root);

            var data = new NftData
            {
                nft_naming = new NftData.NFT_Naming("gun", ""),
                primaryType = new NftData.NFT_Type("IGA.Weapons", "Weapons", "IGA.Weapons"),
                secondaryType = new NftData.NFT_Type(type, info.IGAName, type),
                puppetInfo = new NftData.NFT_PuppetInformation("Puppet.Shooter"),
                modelPositions = new List<NftData.NFT_ModelPosition>(),
                listOfObjs = new List<NftData.NFT_Objects>(),
                listOfProperties = new List<NftData.NFT_Property> { new NftData.NFT_Property("Property.Damage", 40f), new NftData.NFT_Property("Property.AmmoOnWeapon", 7), new NftData.NFT_Property("Property.BulletsPerTrigger", 1),
                    new NftData.NFT_Property("Property.FireRate", 5f), new NftData.NFT_Property("Property.Range", 50.5f), new NftData.NFT_Property("Property.Mechanism", "Semi-Auto") },
                QNFTFilePaths = new List<string> { qnft },
            };
            string garage = Path.Combine(dir, "gun.garage");
            File.WriteAllText(garage, JsonUtility.ToJson(data));
            return garage;
        }
    }
}
