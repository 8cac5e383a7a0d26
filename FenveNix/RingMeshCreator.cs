/*
 * Builds flat ring meshes in the local XZ plane, whose normal is the object's up axis. SetUpRing
 * must run first: it creates a child GameObject with a filter, a renderer and an empty mesh, and
 * stores them in the settings. BuildRingMesh then fills that stored mesh from the settings'
 * segment count, inner radius and thickness.
 */
using UnityEngine;

public class RingMeshCreator
{
    public void SetUpRing(RingMeshSettings settings, GameObject parent)
    {
        // Each call replaces the settings' object references with a new child of the given parent,
        // reset to identity.
        settings.obj = new GameObject();
        settings.obj.transform.parent = parent.transform;
        settings.obj.transform.localScale = Vector3.one;
        settings.obj.transform.localPosition = Vector3.zero;
        settings.obj.transform.localRotation = Quaternion.identity;
        settings.objMeshFilter = settings.obj.AddComponent<MeshFilter>();
        settings.objMeshRenderer = settings.obj.AddComponent<MeshRenderer>();

        settings.objMeshRenderer.material = settings.meshMat;
        settings.objMesh = new Mesh();
        settings.objMeshFilter.sharedMesh = settings.objMesh;
    }

    public void BuildRingMesh(RingMeshSettings settings)
    {
        // Each step around the ring has an outer and an inner vertex, stored twice for two faces;
        // with 21 segments that gives (21+1)*2*2 = 88 vertices.
        Vector3[] vertices = new Vector3[(settings.segments + 1) * 2 * 2];
        // Each segment has two triangles per face, two faces: 21 segments need 21*6*2 = 252
        // indices.
        int[] tris = new int[settings.segments * 6 * 2];
        Vector2[] uvs = new Vector2[(settings.segments + 1) * 2 * 2];

        // The second face's copies start after the first face's (segments+1)*2 vertices.
        int vertOffset = (settings.segments + 1) * 2;
        // The loop runs segments+1 times, so the last step repeats angle 360 at the seam and the U
        // coordinate reaches exactly 1.
        for (int i = 0; i < settings.segments + 1; i++)
        {
            float t = (float)i / (float)settings.segments;
            float angRad = Mathf.Deg2Rad * t * 360f;
            float x = Mathf.Sin(angRad);
            float z = Mathf.Cos(angRad);

            // The outer radius is innerRadius plus thickness, e.g. 0.7 + 0.03 = 0.73.
            vertices[i * 2] = vertices[i * 2 + vertOffset] = new Vector3(x, 0, z) * (settings.innerRadius + settings.thickness);
            vertices[i * 2 + 1] = vertices[i * 2 + 1 + vertOffset] = new Vector3(x, 0, z) * settings.innerRadius;

            uvs[i * 2] = uvs[i * 2 + vertOffset] = new Vector2(t, 0);
            uvs[i * 2 + 1] = uvs[i * 2 + 1 + vertOffset] = new Vector2(t, 1);

            // The last step only adds seam vertices; no triangles start from it.
            if(i != settings.segments)
            {
                tris[i * 12] = i * 2;
                tris[i * 12 + 1] = tris[i * 12 + 4] = (i + 1) * 2;
                tris[i * 12 + 2] = tris[i * 12 + 3] = i * 2 + 1;
                tris[i * 12 + 5] = (i + 1) * 2 + 1;

                // The second face uses the same vertices with reversed winding, so the ring shows
                // from both sides.
                tris[i * 12 + 6] = i * 2 + vertOffset;
                tris[i * 12 + 7] = tris[i * 12 + 10] = i * 2 + 1 + vertOffset;
                tris[i * 12 + 8] = tris[i * 12 + 9] = (i + 1) * 2 + vertOffset;
                tris[i * 12 + 11] = (i + 1) * 2 + 1 + vertOffset;
            }

            
        }
        // Unity rejects triangles that point past the current vertex count, so when shrinking, the
        // triangles are set before the vertices, and when growing, after them.
        if (vertices.Length < settings.objMesh.vertices.Length)
        {
            settings.objMesh.triangles = tris;
            settings.objMesh.vertices = vertices;
        }
        else
        {
            settings.objMesh.vertices = vertices;
            settings.objMesh.triangles = tris;
        }
        settings.objMesh.uv = uvs;
        // Normals must be recomputed after the new geometry has been assigned.
        settings.objMesh.RecalculateNormals();
    }
}
