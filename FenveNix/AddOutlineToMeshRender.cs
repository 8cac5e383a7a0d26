/*
 * Gives each mesh renderer under a newly loaded object an outline, reusing a QuickOutline already
 * on that renderer's object or adding one, then copying this component's color, width and mode
 * onto it.
 */
using UnityEngine;

public class AddOutlineToMeshRender : MonoBehaviour
{
    public Color outlineColor = Color.yellow;
    [Range(0f, 10f)]
    public float outlineWidth = 2f;

    public QuickOutline.Mode outlineMode;

    public void OnObjectLoaded(GameObject loadedObject)
    {
        var meshRenderers = loadedObject.GetComponentsInChildren<MeshRenderer>();
        foreach (var rend in meshRenderers)
        { 
            var outline = rend.gameObject.GetComponent<QuickOutline>() ?? rend.gameObject.AddComponent<QuickOutline>();
            outline.OutlineColor = outlineColor;
            outline.OutlineWidth = outlineWidth;
            outline.OutlineMode = outlineMode;
        }
    }
}
