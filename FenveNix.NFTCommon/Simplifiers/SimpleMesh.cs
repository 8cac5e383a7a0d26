/*
 * FromMesh copies a Unity mesh's vertex data, per-sub-mesh triangles, bone weights and bind poses
 * into serializable arrays. ToMesh builds a new mesh from those arrays. Vectors, colours and
 * matrices go through the Simple* types' implicit conversions in each direction.
 */
using System.Linq;
using UnityEngine;

namespace FenveNix.NFTCommon.Simplifiers
{
    /// <summary>
    /// XmlSerializer-friendly copy of a mesh: public parameterless constructor and plain arrays,
    /// with one triangle list per sub-mesh.
    /// </summary>
    public class SimpleMesh
    {
        public string Name { get; set; }
        public SimpleVector3[] Vertices { get; set; }
        public SimpleVector3[] Normals { get; set; }
        public SimpleVector4[] Tangents { get; set; }
        public SimpleVector2[] Uv { get; set; }
        public SimpleVector2[] Uv2 { get; set; }
        public SimpleVector4[] Colors { get; set; }
        public int[][] SubMeshes { get; set; }
        public BoneWeight[] BoneWeights { get; set; }
        public SimpleMatrix4x4[] Bindposes { get; set; }

        public void FromMesh(Mesh mesh)
        {
            Name = mesh.name;
            Vertices = mesh.vertices.Select(v => (SimpleVector3)v).ToArray();
            Normals = mesh.normals.Select(v => (SimpleVector3)v).ToArray();
            Tangents = mesh.tangents.Select(v => (SimpleVector4)v).ToArray();
            Uv = mesh.uv.Select(v => (SimpleVector2)v).ToArray();
            Uv2 = mesh.uv2.Select(v => (SimpleVector2)v).ToArray();
            // Colours go through Vector4 because SimpleVector4 converts only from Vector4 and
            // Quaternion, so r, g, b and a land in X, Y, Z and W.
            Colors = mesh.colors.Select(c => (SimpleVector4)(Vector4)c).ToArray();
            // GetTriangles is called with each sub-mesh index from 0 to subMeshCount - 1, so
            // SubMeshes[i] holds the index list of sub-mesh i.
            SubMeshes = Enumerable.Range(0, mesh.subMeshCount).Select(mesh.GetTriangles).ToArray();
            BoneWeights = mesh.boneWeights;
            Bindposes = mesh.bindposes.Select(m => (SimpleMatrix4x4)m).ToArray();
        }

        public Mesh ToMesh()
        {
            var mesh = new Mesh
            {
                name = Name,
                vertices = Vertices.Select(v => (Vector3)v).ToArray(),
                normals = Normals.Select(v => (Vector3)v).ToArray(),
                tangents = Tangents.Select(v => (Vector4)v).ToArray(),
                uv = Uv.Select(v => (Vector2)v).ToArray(),
                uv2 = Uv2.Select(v => (Vector2)v).ToArray(),
                colors = Colors.Select(c => (Color)(Vector4)c).ToArray(),
                subMeshCount = SubMeshes.Length,
                boneWeights = BoneWeights,
                bindposes = Bindposes.Select(m => (Matrix4x4)m).ToArray()
            };

            // Triangles are set only after the initializer has set the vertices and subMeshCount,
            // because each index list points into the vertex array and fills a sub-mesh slot that
            // must already exist.
            for (var i = 0; i < SubMeshes.Length; i++)
            {
                mesh.SetTriangles(SubMeshes[i], i);
            }

            // Bounds are not stored, so they are recomputed from the restored vertices.
            mesh.RecalculateBounds();
            return mesh;
        }
    }
}
