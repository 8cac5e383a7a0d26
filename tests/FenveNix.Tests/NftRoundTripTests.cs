/*
 * These tests check that Unity objects survive being exported to a .qnft and read back. Each
 * round-trip test builds a GameObject tree and passes it to Save, which exports it into this
 * instance's temp folder and returns a loader over that folder with a local database under "db".
 * Load then fetches the asset by id and instantiates it. The stats tests skip the file and feed
 * the exported asset straight to a fresh AssetData. The converter test round-trips a plain class
 * through AssetSerializer under a culture whose decimal separator is a comma.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Interfaces;
using FenveNix.NFTFactory;
using FenveNix.NFTLoader;
using FenveNix.NFTLoader.Retrievers;
using UnityEngine;
using Xunit;

namespace FenveNix.Tests
{
    /// <summary>
    /// An object tree exported with NftFactory to a .qnft and loaded back with NftLoaderBuilder.
    /// </summary>
    public class NftRoundTripTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test writes into its own folder and
        /// ids such as "tree" cannot collide across tests.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("nft-").FullName;

        /// <summary>
        /// The recursive delete also removes the "db" folder the loader's local storage creates
        /// inside the temp folder.
        /// </summary>
        public void Dispose() => Directory.Delete(_dir, true);

        // Exports the tree to <dir>/<id>.qnft and returns a fresh loader that reads that folder.
        private async Task<INftLoader> Save(GameObject root, string id, ICacheable cache = null)
        {
            var factory = new NftFactory();
            var assetObject = factory.CreateAssetFromGameObject(root);
            // The save result is asserted here, so a failed write stops the test at the export
            // instead of surfacing later as a missing asset at load.
            Assert.True(await factory.SaveAssetLocallyAsync(assetObject.Asset, Path.Combine(_dir, id + ".qnft")));

            // The retriever reads the folder the file was just written to. The cache argument is
            // passed through as given; only the first test supplies one.
            return new NftLoaderBuilder()
                .BuildNFTLoaderCustom(new LocalFileAssetRetriever(_dir))
                .AddDatabaseContext(new AssetLocalStorage(Path.Combine(_dir, "db")))
                .AddCustomDataImporter()
                .AddCacheContext(cache)
                .GetNFTLoader();
        }

        /// <summary>
        /// Two steps: the first await resolves the stored asset record by id, and the second turns
        /// that record into a live object tree.
        /// </summary>
        private static async Task<AssetObject> Load(INftLoader loader, string id) =>
            await loader.CreateAssetObject(await loader.GetAssetByIdAsync(id));

        [Fact]
        public async Task ParentAndMeshChildComeBack()
        {
            // The smallest valid mesh is three vertices, one UV per vertex, and one triangle, so
            // every array compared after loading is non-empty.
            var mesh = new Mesh
            {
                name = "Tri",
                vertices = new[] { Vector3.zero, Vector3.up, Vector3.right },
                uv = new[] { Vector2.zero, Vector2.up, Vector2.right },
                triangles = new[] { 0, 1, 2 }
            };
            var root = new GameObject("Root");
            root.transform.position = new Vector3(1f, 2f, 3f);
            var child = new GameObject("Child");
            child.transform.SetParent(root.transform, false);
            // The root has no rotation and unit scale, so the child's world position is (1,2,3) +
            // (0,1,0) = (1,3,3), as asserted below.
            child.transform.localPosition = new Vector3(0f, 1f, 0f);
            child.transform.localScale = new Vector3(2f, 2f, 2f);
            child.AddComponent<MeshFilter>().sharedMesh = mesh;

            // A cache is supplied here so that the second Load of the same id is served from it.
            var loader = await Save(root, "tree", new UnityAssetCache());
            var loaded = (await Load(loader, "tree")).CreatedGameObject;

            Assert.Equal("Root", loaded.name);
            Assert.Equal(new Vector3(1f, 2f, 3f), loaded.transform.position);
            var loadedChild = loaded.transform.GetChild(0);
            Assert.Equal("Child", loadedChild.gameObject.name);
            // The loaded child's world position is compared, so the root's position and the
            // child's local offset must both be restored and combined.
            Assert.Equal(new Vector3(1f, 3f, 3f), loadedChild.position);
            Assert.Equal(new Vector3(2f, 2f, 2f), loadedChild.localScale);
            var loadedMesh = loadedChild.GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal("Tri", loadedMesh.name);
            Assert.Equal(mesh.vertices, loadedMesh.vertices);
            Assert.Equal(mesh.uv, loadedMesh.uv);
            Assert.Equal(mesh.triangles, loadedMesh.triangles);

            // A second load comes from the cache: a new active clone, its objects found by id.
            var again = await Load(loader, "tree");
            // The cache hands out a new instance per load rather than the object from the first
            // load.
            Assert.NotSame(loaded, again.CreatedGameObject);
            Assert.True(again.CreatedGameObject.activeInHierarchy);
            // The key is the instance id of the original child built in this test, not of any
            // loaded object. The cached clone still maps it to its own child.
            var cachedChild = again.RetrieveById<Transform>(child.transform.GetInstanceID());
            Assert.Same(again.CreatedGameObject.transform.GetChild(0), cachedChild);
            // The mesh asset is shared between the first load and the cached clone, not
            // duplicated.
            Assert.Same(loadedMesh, cachedChild.GetComponent<MeshFilter>().sharedMesh);
        }

        [Fact]
        public async Task WeaponWithMaterialStatsSoundAndParticlesComesBack()
        {
            var texture = new Texture2D(2, 2) { name = "Bétula" };
            texture.SetPixels(new[] { Color.red, Color.green, Color.blue, Color.white });
            var material = new Material(Shader.Find("Standard")) { name = "WoodMat", color = new Color(1f, 0f, 0f, 1f), mainTexture = texture };
            material.SetFloat("_Glossiness", 0.25f);
            // The clip has 64 samples per channel and 2 channels, which gives 128 interleaved
            // floats. That matches the 128-value arrays written here and read back below.
            var sound = AudioClip.Create("Bang", 64, 2, 8000, false);
            sound.SetData(Enumerable.Range(0, 128).Select(i => MathF.Sin(i * 0.1f)).ToArray(), 0);

            var root = new GameObject("Pistol");
            root.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 3f);
            root.AddComponent<AssetData>();
            var stats = root.AddComponent<PistolDefaultData>();
            (stats.Version, stats.Damage, stats.FireRate, stats.RecoilIntensity, stats.AmmoOnWeapon, stats.IsScoped) = ("0.6", 30f, 4f, 0.7f, 12, true);
            stats.ShootSound = sound;
            var body = new GameObject("Body");
            body.transform.SetParent(root.transform, false);
            body.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "BodyMesh", vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, triangles = new[] { 0, 1, 2 } };
            body.AddComponent<MeshRenderer>().sharedMaterial = material;
            var muzzle = new GameObject("Muzzle");
            muzzle.transform.SetParent(root.transform, false);
            var particles = muzzle.AddComponent<ParticleSystem>();
            particles.main.duration = 2f;
            particles.main.startSize = new ParticleSystem.MinMaxCurve(0.5f, 1.5f);
            var gradient = new Gradient();
            gradient.SetKeys(new[] { new GradientColorKey(Color.yellow, 0f), new GradientColorKey(Color.red, 1f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(0f, 1f) });
            particles.colorOverLifetime.enabled = true;
            particles.colorOverLifetime.color = gradient;
            // The burst fields are time 0.1, count 20, 2 cycles and interval 0.5. They are checked
            // field by field after loading.
            particles.emission.SetBursts(new[] { new ParticleSystem.Burst(0.1f, 20f, 2, 0.5f) });
            particles.trails.enabled = true;

            // No cache is passed on this path, so this load always goes through the file and the
            // importer.
            var loaded = (await Load(await Save(root, "pistol"), "pistol")).CreatedGameObject;

            Assert.Equal(new Vector3(1f, 2f, 3f), loaded.GetComponent<BoxCollider>().size);
            var loadedStats = loaded.GetComponent<PistolDefaultData>();
            // dataIsUpdated being true shows the importer ran on the loaded stats component, not
            // only that default values happen to match.
            Assert.True(loadedStats.dataIsUpdated);
            Assert.Equal((30f, 4f, 0.7f, 12, true), (loadedStats.Damage, loadedStats.FireRate, loadedStats.RecoilIntensity, loadedStats.AmmoOnWeapon, loadedStats.IsScoped));
            var loadedSound = loadedStats.ShootSound;
            Assert.Equal(("Bang", 64, 2, 8000), (loadedSound.name, loadedSound.samples, loadedSound.channels, loadedSound.frequency));
            var samples = new float[128];
            loadedSound.GetData(samples, 0);
            Assert.Equal(Enumerable.Range(0, 128).Select(i => MathF.Sin(i * 0.1f)), samples);

            var loadedBody = loaded.transform.GetChild(0).gameObject;
            Assert.Equal("BodyMesh", loadedBody.GetComponent<MeshFilter>().sharedMesh.name);
            var loadedMaterial = loadedBody.GetComponent<MeshRenderer>().sharedMaterial;
            Assert.Equal(("WoodMat", "Standard"), (loadedMaterial.name, loadedMaterial.shader.name));
            Assert.Equal(new Color(1f, 0f, 0f, 1f), loadedMaterial.color);
            Assert.Equal(0.25f, loadedMaterial.GetFloat("_Glossiness"));
            Assert.Equal(texture.GetPixels32(), ((Texture2D)loadedMaterial.mainTexture).GetPixels32());

            var loadedParticles = loaded.transform.GetChild(1).GetComponent<ParticleSystem>();
            Assert.Equal(2f, loadedParticles.main.duration);
            Assert.Equal((0.5f, 1.5f), (loadedParticles.main.startSize.constantMin, loadedParticles.main.startSize.constantMax));
            Assert.Equal(gradient.colorKeys, loadedParticles.colorOverLifetime.color.gradient.colorKeys);
            Assert.Equal(gradient.alphaKeys, loadedParticles.colorOverLifetime.color.gradient.alphaKeys);
            var bursts = new ParticleSystem.Burst[1];
            loadedParticles.emission.GetBursts(bursts);
            Assert.Equal((0.1f, 20f, 2, 0.5f), (bursts[0].time, bursts[0].count.constant, bursts[0].cycleCount, bursts[0].repeatInterval));
            Assert.True(loadedParticles.trails.enabled);
            // Noise was never enabled on the source, so this checks the load does not turn on
            // modules that were exported as disabled.
            Assert.False(loadedParticles.noise.enabled);
        }

        // Exports the stats' object and reads its custom data into a new object with the same stats type.
        private static async Task<T> ReloadStats<T>(T stats) where T : IGADefaultData
        {
            // The factory's asset is used in memory; nothing is written to disk and no loader is
            // built.
            var asset = new NftFactory().CreateAssetFromGameObject(stats.gameObject).Asset;
            var copy = new GameObject("Copy");
            // AssetData is added before T, matching NewStats, and OnAssetLoad is awaited with the
            // asset paired to the copy. The values therefore arrive in the copy's own T component.
            var assetData = copy.AddComponent<AssetData>();
            var loaded = copy.AddComponent<T>();
            await assetData.OnAssetLoad(new AssetObject(asset, copy));
            return loaded;
        }

        private static T NewStats<T>(string version) where T : IGADefaultData
        {
            var gameObject = new GameObject("Stats");
            gameObject.AddComponent<AssetData>();
            var stats = gameObject.AddComponent<T>();
            // The version chosen here decides which stat keys are written, and the same version
            // governs what is read back.
            stats.Version = version;
            return stats;
        }

        [Fact]
        public async Task StatsAreReadUnderTheKeyTheyAreWrittenUnder()
        {
            // Each stats type sets a field of its own, so reading under another type's keys would
            // leave the value at zero and fail.
            var melee = NewStats<MeleeDefaultData>("0.6");
            melee.AttackRate = 1.5f;
            var pistol = NewStats<PistolDefaultData>("0.6");
            pistol.RecoilIntensity = 0.3f;
            var launcher = NewStats<ProjectLauncherDefaultData>("0.6");
            launcher.ReloadSpeedMultiplier = 2f;

            Assert.Equal(1.5f, (await ReloadStats(melee)).AttackRate);
            Assert.Equal(0.3f, (await ReloadStats(pistol)).RecoilIntensity);
            Assert.Equal(2f, (await ReloadStats(launcher)).ReloadSpeedMultiplier);
        }

        [Fact]
        public async Task KeyMissingForTheVersionIsSkipped()
        {
            // Version 0.5 names no "DamagePerSecond" or "ReloadSpeedMultiplier" key: those are
            // skipped and the stats written after them are kept.
            var pistol = NewStats<PistolDefaultData>("0.5");
            (pistol.Damage, pistol.DamagePerSecond, pistol.Weight, pistol.FireRate, pistol.ReloadSpeedMultiplier) = (25f, 5f, 3f, 4f, 2f);

            // Written values are 25, 5, 3, 4 and 2. Under version 0.5 the two unnamed stats read
            // back as 0, while Damage, Weight and FireRate keep 25, 3 and 4.
            var loaded = await ReloadStats(pistol);

            Assert.Equal((25f, 0f, 3f, 4f, 0f), (loaded.Damage, loaded.DamagePerSecond, loaded.Weight, loaded.FireRate, loaded.ReloadSpeedMultiplier));
        }

        /// <summary>
        /// Public fields of Unity struct types, plus a Material, each exercise one of the
        /// serializer's converters.
        /// </summary>
        public class Values
        {
            public Vector2 V2;
            public Vector3 V3;
            public Vector4 V4;
            public Quaternion Rotation;
            public Matrix4x4 Matrix;
            public Color Color;
            public Material Material;
        }

        [Fact]
        public void ConvertersReadWhatTheyWrite()
        {
            var values = new Values
            {
                V2 = new Vector2(1.5f, -2f),
                V3 = new Vector3(1f, 2.25f, 3f),
                V4 = new Vector4(1f, 2f, 3f, 4.5f),
                Rotation = new Quaternion(0.5f, 0.25f, 0.125f, 0.8f),
                Matrix = Matrix4x4.TRS(new Vector3(1f, 2f, 3f), Quaternion.Euler(10f, 20f, 30f), new Vector3(2f, 2f, 2f)),
                Color = new Color(0.1f, 0.2f, 0.3f, 0.4f),
                Material = new Material(Shader.Find("Standard")) { color = Color.green, mainTextureScale = new Vector2(2f, 3f), mainTexture = new RenderTexture(4, 4, 0) }
            };
            var culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, so a converter that formatted or parsed with the
            // current culture would break the round trip. The finally block restores the culture
            // even when an assertion fails.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var back = AssetSerializer.DeserializeObject<Values>(AssetSerializer.SerializeObject(values));

                Assert.Equal((values.V2, values.V3, values.V4, values.Rotation, values.Matrix, values.Color), (back.V2, back.V3, back.V4, back.Rotation, back.Matrix, back.Color));
                // The material is compared only by shader name, color and texture scale; its
                // RenderTexture main texture is not asserted.
                Assert.Equal(("Standard", Color.green, new Vector2(2f, 3f)), (back.Material.shader.name, back.Material.color, back.Material.mainTextureScale));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
