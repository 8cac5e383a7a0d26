/*
 * One gizmo handle: it names the axis it controls and shows hover by raising its material's
 * metallic value.
 */
using UnityEngine;

public class GyzmoAxis : MonoBehaviour
{
    public EditorGyzmoController.EGyzmoAxis axis;

    private Material _material;
    static readonly int Metallic = Shader.PropertyToID("_Metallic");

    private void Start()
    {
        var meshRenderer = GetComponent<MeshRenderer>();
        if (!meshRenderer)
        {
            Debug.LogError("No mesh renderer detected and it's required!", gameObject);
            return;
        }

        // sharedMaterial is the material asset itself, so the highlight appears on every renderer
        // using that material.
        _material = meshRenderer.sharedMaterial;
        if (!_material)
        {
            Debug.LogError("No material assigned to the mesh renderer and this is required!", gameObject);
            return;
        }
    }

    public void SetSelected(bool selected)
    {
        if (!_material)
        {
            Debug.LogError("No material assigned!", gameObject);
            return;
        }

        _material.SetFloat(Metallic, selected ? 0.5f : 0);
    }
}
