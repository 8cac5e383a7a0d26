// Stand-in for Siccity.GLTFUtility: reads a glTF/GLB file through SharpGLTF and builds its scene as GameObjects with
// MeshFilter/MeshRenderer, meshes (one submesh per primitive), materials (base colour and texture) and the node transforms,
// turned from glTF's right-handed axes to Unity's left-handed ones as the package does (x mirrored).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SharpGLTF.Schema2;
using UnityEngine;
using GMaterial = SharpGLTF.Schema2.Material;
using GMesh = SharpGLTF.Schema2.Mesh;
using Material = UnityEngine.Material;
using Mesh = UnityEngine.Mesh;

namespace Siccity.GLTFUtility
{
    [Serializable]
    public partial class ImportSettings { }

    public static partial class Importer
    {
        /// <summary>Reads the file off the main thread, then builds the objects where the caller awaits.</summary>
        public static async Task<GameObject> LoadFromFileAsync(string filepath, ImportSettings importSettings, Action<GameObject> onFinished)
        {
            ModelRoot model = await Task.Run(() => ModelRoot.Load(filepath));
            // importSettings is never read in this stub, whereas the package's ImportSettings
            // changes how the file is imported. Only nodes, meshes and base-colour materials are
            // built; the package also brings in animations and skinning.
            GameObject root = Build(model, System.IO.Path.GetFileNameWithoutExtension(filepath));
            onFinished?.Invoke(root);
            return root;
        }

        private static GameObject Build(ModelRoot model, string name)
        {
            var materials = new Dictionary<GMaterial, Material>();
            var meshes = new Dictionary<GMesh, (Mesh, GMaterial[])>();
            var root = new GameObject(name);
            Scene scene = model.DefaultScene ?? model.LogicalScenes.FirstOrDefault();
            if (scene != null)
                foreach (Node node in scene.VisualChildren) BuildNode(node, root.transform, materials, meshes);
            return root;
        }

        private static void BuildNode(Node node, Transform parent, Dictionary<GMaterial, Material> materials, Dictionary<GMesh, (Mesh, GMaterial[])> meshes)
        {
            var go = new GameObject(string.IsNullOrEmpty(node.Name) ? "Node" + node.LogicalIndex : node.Name);
            go.transform.SetParent(parent, false);
            var local = node.LocalTransform;
            go.transform.localPosition = new Vector3(-local.Translation.X, local.Translation.Y, local.Translation.Z);
            go.transform.localRotation = new Quaternion(local.Rotation.X, -local.Rotation.Y, -local.Rotation.Z, local.Rotation.W);
            go.transform.localScale = new Vector3(local.Scale.X, local.Scale.Y, local.Scale.Z);

            if (node.Mesh != null)
            {
                if (!meshes.TryGetValue(node.Mesh, out var built)) meshes[node.Mesh] = built = BuildMesh(node.Mesh);
                go.AddComponent<MeshFilter>().sharedMesh = built.Item1;
                go.AddComponent<MeshRenderer>().sharedMaterials = built.Item2.Select(m => MaterialOf(m, materials)).ToArray();
            }
            foreach (Node child in node.VisualChildren) BuildNode(child, go.transform, materials, meshes);
        }

        private static (Mesh, GMaterial[]) BuildMesh(GMesh source)
        {
            var vertices = new List<Vector3>();
            var normals = new List<Vector3>();
            var uvs = new List<Vector2>();
            var submeshes = new List<int[]>();
            var primitiveMaterials = new List<GMaterial>();
            foreach (MeshPrimitive primitive in source.Primitives)
            {
                Accessor positions = primitive.GetVertexAccessor("POSITION");
                if (positions == null) continue;
                int first = vertices.Count;
                var p = positions.AsVector3Array();
                vertices.AddRange(p.Select(v => new Vector3(-v.X, v.Y, v.Z)));
                Accessor n = primitive.GetVertexAccessor("NORMAL");
                normals.AddRange(n != null ? n.AsVector3Array().Select(v => new Vector3(-v.X, v.Y, v.Z)) : Enumerable.Repeat(Vector3.zero, p.Count));
                Accessor uv = primitive.GetVertexAccessor("TEXCOORD_0");
                uvs.AddRange(uv != null ? uv.AsVector2Array().Select(v => new Vector2(v.X, 1f - v.Y)) : Enumerable.Repeat(Vector2.zero, p.Count));
                // Mirroring x turns the winding round, so each triangle is written backwards.
                var triangles = new List<int>();
                foreach (var (a, b, c) in primitive.GetTriangleIndices())
                    triangles.AddRange(new[] { first + a, first + c, first + b });
                submeshes.Add(triangles.ToArray());
                primitiveMaterials.Add(primitive.Material);
            }

            var mesh = new Mesh { name = source.Name ?? "Mesh" + source.LogicalIndex };
            mesh.vertices = vertices.ToArray();
            mesh.normals = normals.ToArray();
            mesh.uv = uvs.ToArray();
            mesh.subMeshCount = submeshes.Count;
            for (int i = 0; i < submeshes.Count; i++) mesh.SetTriangles(submeshes[i], i);
            mesh.RecalculateBounds();
            if (normals.All(v => v == Vector3.zero)) mesh.RecalculateNormals();
            return (mesh, primitiveMaterials.ToArray());
        }

        private static Material MaterialOf(GMaterial source, Dictionary<GMaterial, Material> materials)
        {
            if (source == null) return new Material(Shader.Find("Standard")) { name = "Default" };
            if (materials.TryGetValue(source, out Material built)) return built;
            // Every material here uses Unity's Standard shader and gets only the base colour and
            // its texture. The package maps the file's materials onto its own glTF shaders,
            // including metallic, roughness, normal and emissive channels.
            var material = new Material(Shader.Find("Standard")) { name = source.Name ?? "Material" + source.LogicalIndex };
            MaterialChannel? baseColor = source.FindChannel("BaseColor");
            if (baseColor.HasValue)
            {
                var c = baseColor.Value.Parameter;
                material.color = new Color(c.X, c.Y, c.Z, c.W);
                Image image = baseColor.Value.Texture?.PrimaryImage;
                if (image != null)
                {
                    var texture = new Texture2D(2, 2) { name = image.Name ?? "Texture" + image.LogicalIndex };
                    if (texture.LoadImage(image.Content.Content.ToArray())) material.mainTexture = texture;
                }
            }
            return materials[source] = material;
        }
    }
}
