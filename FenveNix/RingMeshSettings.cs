/*
 * Serializable bundle of inspector values for a ring mesh (segment count, inner radius, thickness,
 * material), with inspector-hidden slots for a runtime object, its mesh, filter and renderer.
 */
using UnityEngine;


[System.Serializable]
public class RingMeshSettings
{
    /// <summary>
    /// The inspector slider limits the count to 3 through 360.
    /// </summary>
    [Range(3,360)]
    public int segments = 3;
    public float innerRadius = 0.7f;
    public float thickness = 0.5f;
    public Material meshMat;

    [HideInInspector]
    public GameObject obj;

    [HideInInspector]
    public Mesh objMesh;

    [HideInInspector]
    public MeshFilter objMeshFilter;

    [HideInInspector]
    public MeshRenderer objMeshRenderer;
}
