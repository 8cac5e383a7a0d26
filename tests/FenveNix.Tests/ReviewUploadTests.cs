using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using FenveNix.Host;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Interfaces;
using FenveNix.NFTCommon.Puppets;
using FenveNix.NFTLoader;
using FenveNix.NFTLoader.Retrievers;
using LANMERIA;
using Newtonsoft.Json.Linq;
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
    /// <summary>
    /// A project saved at the editor step and loaded again, then the reference objects, properties and review steps (7-9)
    /// through the garage's own views, then the upload to the server stand-in (tests/run starts it; the SDK's settings name it).
    /// </summary>
    public class ReviewUploadTests : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("review-").FullName;

        public void Dispose()
        {
            UnloadEditor();
            Engine.UninstallMainThread();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void AnItemBuiltByTheStepsIsUploadedAndLoadsBackWithItsStatsAndReferences()
        {
            Engine.InstallMainThread();
            UnloadEditor();
            Scenes.Register();
            SceneManager.LoadScene(Scenes.First);
            string user = "r" + Guid.NewGuid().ToString("N").Substring(0, 10);
            bool? registered = null;
            TALDERENLogin.Register(user, "Passw0rd", user + "@example.com", null, "", true, true, false, false, (ok, e) => registered = ok);
            SdkJobTests.Until(() => registered.HasValue);
            _ = TALDERENLogin.LoginAsync(user, "Passw0rd");
            SdkJobTests.Until(() => LoginController.instance.getCurrentTalderenUser() != null);
            GarageWindow.ChangeToView(GarageWindow.GarageWindowViews.Create);

            // Steps 0-4 as they leave the item (a pistol named Viper, a one-part model), then the editor and guide steps.
            NftDetails nft = GarageStorageData.Instance.GetCurrentNFT();
            NftDetails.IGAType primary = default, secondary = default;
            primary.InitializeType("IGA.Weapons", "Weapons", "Weapons");
            secondary.InitializeType("Weapon.Pistol", "Pistol", "Pistol");
            (nft.IGASelectedPrimaryType, nft.IGASelectedSecondaryType, nft.Name, nft.Description, nft.PuppetID) = (primary, secondary, "Viper", "A test pistol", "Puppet.Shooter");
            nft.SelectedMeshPaths.Add(Application.streamingAssetsPath + "/ModelLibrary/Cube.gltf");
            Save_Load.instance.currentData = new NftData { nft_naming = new NftData.NFT_Naming(nft.Name, nft.Description), puppetInfo = new NftData.NFT_PuppetInformation(nft.PuppetID),
                meshInformation = new NftData.NFT_MeshInformation(nft.SelectedMeshPaths[0]), ThirdType = new NftData.NFT_Type("Weapon.Pistol.Pistol", "Pistol", "Weapon.Pistol.Pistol") };
            GarageManager.instance._currentStep = -1;
            GarageManager.instance.JumpToStep(5);
            SdkJobTests.Until(() => EditorSceneController.NftEditor?.assetManager.GetAssetList()?.Count > 0);

            // Saved at the editor step and quit: the main view's preview refuses it, and a load carries it on from there.
            string garage = Path.Combine(_dir, "Viper.garage");
            Pick("saveButton", _dir);
            SdkJobTests.Until(() => Save_Load.instance.saveCurrentPathToSave == garage);
            Click("quitButton");
            Pick("previewNFTButton", garage);
            SdkJobTests.Until(() => Alert()?.title.text == "Error Loading files");
            Click(Alert().positiveButton.gameObject);
            Assert.NotNull(GameObject.Find("MainContent"));
            Pick("loadNFTButton", garage);
            SdkJobTests.Until(() => GarageManager.instance.isLoaded);
            for (int step = 0; step < 5; step++) GarageManager.instance.NextStep();
            SdkJobTests.Until(() => EditorSceneController.NftEditor?.assetManager.GetAssetList()?.Count > 0);
            GarageManager.instance.NextStep();
            Frames();
            foreach (GuideEntry guide in Object.FindObjectsOfType<GuideEntry>()) Click("NextGuideButton");
            Click(Alert().positiveButton.gameObject);
            Click("continueButton");
            Assert.IsType<NftObjectsView>(GarageManager.instance.nftCreationSteps[GarageManager.instance._currentStep]);

            // Without a sound the package is refused with the memory check's message.
            Refused("AudioClips not found! Please select one!!");
            foreach (string sound in new[] { "Shoot Sound", "Reload Sound" })
            {
                Pick(sound, Wav(sound));
                SdkJobTests.Until(() => Object.FindObjectsOfType<SelectorFilePicker>().Any(p => p.Title.text == sound && p.clip != null));
            }
            Click("Magazine");
            Click(Object.FindObjectsOfType<SelectorDropdowOption>().Single(o => o.GetComponentInChildren<TMP_Text>().text == "Cube").GetComponentInChildren<Button>().gameObject);
            GarageManager.instance.NextStep();
            Assert.IsType<PropertyPointsView>(GarageManager.instance.nftCreationSteps[GarageManager.instance._currentStep]);

            // The points are refused past the limit, and without a Style and a Theme tag.
            Card<SliderCard>("Range").PointsSlider.value = 500;
            Card<IncreaseCard>("Bullets Per Trigger").PointsInputField.onEndEdit.Invoke("60");
            Refused("Total amount of points is higher than the limit (128.3/100)");
            Card<SliderCard>("Range").PointsSlider.value = 100;
            // A press of decrease at zero keeps the value and the total.
            var bullets = Card<IncreaseCard>("Bullets Per Trigger");
            bullets.PointsInputField.onEndEdit.Invoke("0");
            float total = Object.FindObjectOfType<PropertyPointsView>().totalPointsSlider.value;
            Click(bullets.DecreasePointsButton.gameObject);
            Assert.Equal(("0", total), (bullets.PointsInputField.text, Object.FindObjectOfType<PropertyPointsView>().totalPointsSlider.value));
            bullets.PointsInputField.onEndEdit.Invoke("3");
            Card<SliderCard>("Accuracy").PointsSlider.value = 90;
            Card<ToggleCard>("Scoped").Toggle.isOn = true;
            Refused("Tags are not selected , please select at least one tag in on each type!");
            Click("Realistic");
            Click("Military");
            GarageManager.instance.NextStep();
            Assert.IsType<ReviewView>(GarageManager.instance.nftCreationSteps[GarageManager.instance._currentStep]);
            Assert.Contains(Object.FindObjectsOfType<TMP_Text>(), t => t.text == "Viper");

            // The review's preview saves again over the loaded save, and opens with the item as it now stands.
            Click("previewButton");
            Click(Alert().positiveButton.gameObject);
            Click(Alert().positiveButton.gameObject);
            SdkJobTests.Until(() => Object.FindObjectOfType<PistolIGA>() != null);
            Assert.Contains("Property.Accuracy", File.ReadAllText(garage));
            Input.SetKey(KeyCode.Escape, true);
            Frames();
            Input.SetKey(KeyCode.Escape, false);
            Click(Alert().positiveButton.gameObject);
            SdkJobTests.Until(() => !SceneManager.GetSceneByName("IGAPreview").isLoaded);

            // A save that fails says so and stays at the review: a new save in a folder that is not there, then saving over it.
            Click("previewButton");
            Click(Alert().positiveButton.gameObject);
            Pick("No", Path.Combine(_dir, "gone"));
            foreach (bool overriding in new[] { false, true })
            {
                if (overriding) { Click("previewButton"); Click(Alert().positiveButton.gameObject); Click(Alert().positiveButton.gameObject); }
                SdkJobTests.Until(() => Alert()?.title.text == "Error Saving files");
                Click(Alert().positiveButton.gameObject);
                Assert.Null(GameObject.Find("fullscreenLoading"));
                Assert.False(SceneManager.GetSceneByName("IGAPreview").isLoaded);
            }

            // Without the upload's token file the upload fails and says so; with it back, Retry uploads.
            string token = Path.Combine(Application.streamingAssetsPath, "auth.txt");
            File.Move(token, Path.Combine(_dir, "auth.txt"));
            try
            {
                Click("mintAndUploadButton");
                Click("Upload");
                SdkJobTests.Until(() => Alert()?.title.text == "Upload Unsuccessfull");
            }
            finally
            {
                File.Move(Path.Combine(_dir, "auth.txt"), token);
            }
            Click(Alert().positiveButton.gameObject);
            SdkJobTests.Until(() => Alert()?.title.text == "Upload Successfull");

            // What the server keeps for the user loads back through the gateway with the chosen stats and references.
            using var http = new HttpClient();
            string kept = http.GetStringAsync("http://localhost:3000/nfts?accountName=" + user).Result;
            string cid = (string)JObject.Parse((string)JArray.Parse(kept).Single()["immutable_data"])["FileCID"];
            INftLoader loader = new NftLoaderBuilder()
                .BuildNFTLoaderCustom(new IpfsAssetRetriever(new IpfsClient(null, new List<string> { "http://localhost:3000/ipfs/" })))
                .AddDatabaseContext(new AssetLocalStorage(Path.Combine(_dir, "db"))).AddCustomDataImporter().GetNFTLoader();
            var asset = loader.GetAssetByIdAsync(cid).AsTask();
            SdkJobTests.Until(() => asset.IsCompleted);
            var created = loader.CreateAssetObject(asset.Result).AsTask();
            SdkJobTests.Until(() => created.IsCompleted);
            GameObject weapon = created.Result.CreatedGameObject;
            var stats = weapon.GetComponent<PistolDefaultData>();
            Assert.Equal((90f, 100f, true, 3), (stats.Accuracy, stats.Range, stats.IsScoped, stats.BulletsPerTrigger));
            var puppet = weapon.GetComponent<PistolPuppet>();
            Assert.Equal(("Cube(Clone)", "Aim Point(Clone)"), (puppet.MagazineTransform.name, puppet.AimPointTransform.name));
        }

        /// <summary>The editor scene's controller is static: an editor another test left loaded is unloaded, so this one loads anew.</summary>
        private static void UnloadEditor()
        {
            if (!EditorSceneController.IsEditorLoaded) return;
            var unload = EditorSceneController.UnloadEditorAsync().AsTask();
            SdkJobTests.Until(() => unload.IsCompleted);
        }

        private static AlertWindow Alert() => Object.FindObjectOfType<AlertWindow>();

        /// <summary>Next is refused with the step's message (then the wizard's own); each is answered Ok.</summary>
        private static void Refused(string message)
        {
            GarageManager.instance.NextStep();
            Assert.Equal(message, Alert().subtitle.text);
            while (Alert() != null) Click(Alert().positiveButton.gameObject);
        }

        private static T Card<T>(string title) where T : PropritieCard => Object.FindObjectsOfType<T>().Single(c => c.CardTitle.text == title);

        /// <summary>Clicks the active object of that name, or the button or toggle labelled with the text, then runs a few frames.</summary>
        private static void Click(string label) =>
            Click(GameObject.Find(label) ?? Object.FindObjectsOfType<TMP_Text>().First(t => t.text == label).GetComponentInParent<Selectable>().gameObject);

        /// <summary>Clicks the button, then answers the file browser it opens with the path.</summary>
        private static void Pick(string button, string path)
        {
            Click(button);
            SdkJobTests.Until(() => FileBrowser.IsOpen);
            FileBrowser.Answer(new[] { path });
            Frames();
        }

        private static void Click(GameObject target)
        {
            foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(new PointerEventData(EventSystem.current));
            Frames();
        }

        /// <summary>A short tone as a .wav file.</summary>
        private string Wav(string name)
        {
            string path = Path.Combine(_dir, name + ".wav");
            using var w = new BinaryWriter(File.Create(path));
            short[] samples = Enumerable.Range(0, 4000).Select(i => (short)(8000 * Math.Sin(i / 10.0))).ToArray();
            w.Write("RIFF".ToCharArray()); w.Write(36 + samples.Length * 2); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(22050); w.Write(44100); w.Write((short)2); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write(samples.Length * 2);
            foreach (short s in samples) w.Write(s);
            return path;
        }

        private static void Frames()
        {
            for (int i = 0; i < 3; i++) Engine.RunFrame(0.1f);
        }
    }
}
