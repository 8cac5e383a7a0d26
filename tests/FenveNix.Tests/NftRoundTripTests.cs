using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenveNix.NFTCommon;
using FenveNix.NFTFactory;
using FenveNix.NFTLoader;
using FenveNix.NFTLoader.Retrievers;
using UnityEngine;
using Xunit;

namespace FenveNix.Tests
{
    public class NftRoundTripTests : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("nft-").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        // Exports the tree to <dir>/<id>.qnft and loads it back in a fresh loader.
        private async Task<GameObject> SaveAndLoad(GameObject root, string id)
        {
            var factory = new NftFactory();
            var assetObject = factory.CreateAssetFromGameObject(root);
            Assert.True(await factory.SaveAssetLocallyAsync(assetObject.Asset, Path.Combine(_dir, id + ".qnft")));

            var builder = new NftLoaderBuilder()
                .BuildNFTLoaderCustom(new LocalFileAssetRetriever(_dir))
                .AddDatabaseContext(new AssetLocalStorage(Path.Combine(_dir, "db")))
                .AddCustomDataImporter();
            var loader = builder.GetNFTLoader();
            var asset = await loader.GetAssetByIdAsync(id);
            return (await loader.CreateAssetObject(asset)).CreatedGameObject;
        }

        [Fact]
        public async Task ParentAndMeshChildComeBack()
        {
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
            child.transform.localPosition = new Vector3(0f, 1f, 0f);
            child.transform.localScale = new Vector3(2f, 2f, 2f);
            child.AddComponent<MeshFilter>().sharedMesh = mesh;

            var loaded = await SaveAndLoad(root, "tree");

            Assert.Equal("Root", loaded.name);
            Assert.Equal(new Vector3(1f, 2f, 3f), loaded.transform.position);
            var loadedChild = loaded.transform.GetChild(0);
            Assert.Equal("Child", loadedChild.gameObject.name);
            Assert.Equal(new Vector3(1f, 3f, 3f), loadedChild.position);
            Assert.Equal(new Vector3(2f, 2f, 2f), loadedChild.localScale);
            var loadedMesh = loadedChild.GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal("Tri", loadedMesh.name);
            Assert.Equal(mesh.vertices, loadedMesh.vertices);
            Assert.Equal(mesh.uv, loadedMesh.uv);
            Assert.Equal(mesh.triangles, loadedMesh.triangles);
        }
    }
}
