/*
 * Moves a selected model along a given direction from mouse movement and keeps a three-axis gizmo
 * aligned with it. Construction stores the model, camera, gizmo materials and prefab and draws the
 * gizmo immediately. DrawGizmos swaps in a fresh prefab instance and identifies its X, Y and Z
 * children by shared material. UpdateGizmos copies the model's position, rotation and averaged
 * scale onto it, redrawing when the instance is missing.
 */
using UnityEngine;

public class TranslateModel : IModelTransformer
{
    public GameObject SelectedModel { get; set; }
    public Material MaterialBuffer { get; set; }
    public GameObject XGizmo { get; set; }
    public GameObject YGizmo { get; set; }
    public GameObject ZGizmo { get; set; }
    public GameObject CenterGizmo { get; set; }
    public Material[] GizmoMaterials { get; set; }
    public GameObject GizmoParent { get; set; }
    public GameObject GizmoPrefab { get; set; }
    public float MoveSens { get; set; } = 1;

    private GameObject _mainCamera;

    public GameObject MainCamera
    {
        get => _mainCamera;
        set => _mainCamera = value;
    }

    public TranslateModel(GameObject _selectedModel, GameObject _mainCamera, Material[] _gizmoMaterials,
        GameObject gizmoPrefab)
    {
        SelectedModel = _selectedModel;
        // The parameter shadows the backing field, so "this." is required to assign the field.
        this._mainCamera = _mainCamera;
        GizmoMaterials = _gizmoMaterials;
        GizmoPrefab = gizmoPrefab;

        DrawGizmos();
    }

    public void AxisMovement(Vector3 dir)
    {
        var x = Input.GetAxisRaw("Mouse X") * MoveSens;
        var y = Input.GetAxisRaw("Mouse Y") * MoveSens;
        // Both mouse axes add to one step along dir in world space, and dir's length scales that
        // step. For example, dir (1,0,0) with deltas 0.2 and 0.3 at MoveSens 2 moves the model 1.0
        // along X.
        var newPos = SelectedModel.transform.position + (dir) * (x + y);
        SelectedModel.transform.position = newPos;
    }

    public void DrawGizmos()
    {
        DeleteGizmos();

        if (!GizmoPrefab)
        {
            Debug.LogError("GizmoPrefab refference missing in ModelTransformer");
            return;
        }

        GizmoParent = GameObject.Instantiate(GizmoPrefab);

        // Loop thru children for Each Gizmo and see which is X Y Z
        for (int i = 0; i < GizmoParent.transform.childCount; i++)
        {
            Transform tr = GizmoParent.transform.GetChild(i);
            Material mat = tr.GetComponent<MeshRenderer>().sharedMaterial;
            // Every child needs a MeshRenderer, and there must be at least three materials.
            // Children that match no material leave the references as they were.
            XGizmo = (mat == GizmoMaterials[0]) ? tr.gameObject : XGizmo;
            YGizmo = (mat == GizmoMaterials[1]) ? tr.gameObject : YGizmo;
            ZGizmo = (mat == GizmoMaterials[2]) ? tr.gameObject : ZGizmo;
        }

        if (SelectedModel != null)
            UpdateGizmos();
    }

    public void UpdateGizmos()
    {
        if (GizmoParent != null)
        {
            GizmoParent.transform.position = SelectedModel.transform.position;
            GizmoParent.transform.rotation = SelectedModel.transform.rotation;
            // Gizmo size follows the mean model scale, so (2,2,5) gives 3.
            GizmoParent.transform.localScale = Vector3.one * (SelectedModel.transform.localScale.x + SelectedModel.transform.localScale.y + SelectedModel.transform.localScale.z)/3;
            return;
        }

        DrawGizmos();
    }

    public void DeleteGizmos()
    {
        if (XGizmo != null)
            GameObject.Destroy(XGizmo);

        if (YGizmo != null)
            GameObject.Destroy(YGizmo);

        if (ZGizmo != null)
            GameObject.Destroy(ZGizmo);

        if (CenterGizmo != null)
            GameObject.Destroy(CenterGizmo);
        if (GizmoParent != null)
            GameObject.Destroy(GizmoParent);
    }
}
