using System;
using System.IO;
using System.Linq;
using FenveNix.Host;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using FenveNix.NFTFactory;
using LANMERIA;
using LANMERIA.Users;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace FenveNix.Tests
{
    /// <summary>
    /// The weapon sample game against the server stand-in: a weapon uploaded through the NFT client is listed in the
    /// Escape menu after login, fabricated from its .qnft on the puppet, and fires at the target.
    /// </summary>
    public class WeaponSampleGameTests : IDisposable
    {
        public void Dispose() => Engine.UninstallMainThread();

        private static void Press(KeyCode key)
        {
            // The key is held for one frame and released on the next, so the game sees one press.
            Input.SetKey(key, true);
            Engine.RunFrame();
            Input.SetKey(key, false);
            Engine.RunFrame();
        }

        /// <summary>
        /// Runs no frame itself; callers wait or press afterwards for the click to take effect.
        /// </summary>
        private static void Click(GameObject target) => target.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));

        /// <summary>A pistol as the garage's review packs it: its stats, its puppet parts, a mesh and a sound.</summary>
        private static byte[] Pistol(string name)
        {
            var root = new GameObject(name);
            root.AddComponent<AssetData>();
            var stats = root.AddComponent<PistolDefaultData>();
            (stats.Version, stats.PuppetID, stats.Damage, stats.FireRate, stats.AmmoOnWeapon, stats.BulletsPerTrigger, stats.Mechanism, stats.Range) =
                (Application.version, "Puppet.Shooter", 25f, 300f, 12, 1, "Semi-Auto", 50f);
            stats.ShootSound = AudioClip.Create("Bang", 64, 1, 8000, false);
            var body = new GameObject("Body");
            body.transform.SetParent(root.transform, false);
            body.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "BodyMesh", vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, triangles = new[] { 0, 1, 2 } };
            var exit = new GameObject("BulletExit");
            exit.transform.SetParent(root.transform, false);
            // The puppet's bullet exit is the empty child made just above.
            root.AddComponent<PistolPuppet>().BulletExitTransform = exit.transform;

            var factory = new NftFactory();
            var asset = factory.CreateAssetFromGameObject(root).Asset;
            (asset.Name, asset.Type) = (name, "Weapon.Pistol");
            return factory.GetAssetBytes(asset);
        }

        [Fact]
        public void AnUploadedWeaponIsListedEquippedOnThePuppetAndFires()
        {
            Engine.InstallMainThread();
            // Any session an earlier test left open is logged out, so the game sees only the new
            // user.
            foreach (TALDERENUser left in TALDEREN.ActiveSessions?.ToArray() ?? Array.Empty<TALDERENUser>())
                left.Logout(_ => { }, "left");
            string user = "g" + Guid.NewGuid().ToString("N").Substring(0, 10);
            bool? registered = null;
            TALDERENLogin.Register(user, "Passw0rd", user + "@example.com", null, "", true, true, false, false, (ok, e) => registered = ok);
            SdkJobTests.Until(() => registered.HasValue);
            string token = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "auth.txt"));
            // The token read from auth.txt goes with the upload; the assertion needs a non-null
            // result from the upload call.
            Assert.NotNull(SdkJobTests.Wait(new QUDONFTClient(QUDONFTClient.EClientType.stage)
                .CreateUserNftAsync(user, "Test Pistol", Pistol("Test Pistol"), new Texture2D(2, 2), 1, token, Application.version).AsTask()));

            // A logged-in person starts the sample game.
            TALDERENUser player = SdkJobTests.Wait(TALDERENLogin.LoginAsync(user, "Passw0rd").AsTask());
            Scenes.Register();
            SceneManager.LoadScene(Scenes.WeaponSample, LoadSceneMode.Additive);

            Transform section = GameObject.Find("UI/Menu").GetComponent<MenuManager>().Root.transform.Find("Pistol Section");
            Transform pistols = section.Find("Subsection/Content");
            // Inactive entries are included because the menu has not been opened yet.
            SdkJobTests.Until(() => pistols.GetComponentsInChildren<IGAEntry>(true).Any(e => e.GetComponentInChildren<TextMeshProUGUI>(true).text == "Test Pistol"));
            Assert.NotNull(pistols.Find("IGAEntry(Clone)/IGAIcon").GetComponent<Image>().sprite);
            Press(KeyCode.Escape);
            Click(section.Find("Pistol").gameObject);
            // Clicked twice before the first is made: only the last one is kept.
            GameObject entry = pistols.GetComponentsInChildren<IGAEntry>().Last(e => e.GetComponentInChildren<TextMeshProUGUI>().text == "Test Pistol").gameObject;
            Click(entry);
            Click(entry);
            var weapons = UnityEngine.Object.FindObjectOfType<WeaponManager>();
            SdkJobTests.Until(() => weapons.CurrentWeapon != null && weapons.CurrentWeapon.GetComponent<PistolIGA>() != null);
            DateTime both = DateTime.UtcNow.AddSeconds(3);
            // Three seconds of real time give the second pick room to finish, so the
            // single-instance check sees the final state.
            SdkJobTests.Until(() => DateTime.UtcNow > both);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<PistolIGA>());
            Press(KeyCode.Escape);

            var pistol = weapons.CurrentWeapon.GetComponent<PistolIGA>();
            Assert.Same(weapons.gameManager.puppetManager.currentInstantiatePuppet.transform, pistol.transform.parent);
            Assert.Equal(25f, pistol.GetComponent<PistolDefaultData>().Damage);
            // 12 is the AmmoOnWeapon packed in Pistol; after one Mouse0 press it must drop to 11.
            Assert.Equal(12f, pistol.CurrentAmmoInWeaponMagazine);
            Press(KeyCode.Mouse0);
            Assert.Equal(11f, pistol.CurrentAmmoInWeaponMagazine);
            Assert.True(UnityEngine.Object.FindObjectOfType<Target>().TargetHP < 1000f);

            player.Logout(_ => { }, "test done");
            SceneManager.UnloadSceneAsync(Scenes.WeaponSample);
            Engine.RunFrame();
        }
    }
}
