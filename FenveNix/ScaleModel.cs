/*
 * Scales a selected model uniformly from horizontal mouse movement and keeps a three-axis gizmo
 * aligned with it. The constructor stores the model, camera, gizmo materials and prefab, then
 * draws the gizmo at once, so the prefab and materials must be supplied up front. DrawGizmos
 * replaces any previous gizmo with a fresh prefab instance and picks out its X, Y and Z children
 * by material. UpdateGizmos then copies the model's pose onto that instance, rebuilding it if it
 * is gone.
 */
using UnityEngine;

public class ScaleModel : IModelTransformer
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

    private GameObject mainCamera;

    public GameObject MainCamera { get => mainCamera; set => mainCamera = value; }

    public ScaleModel(GameObject _selectedModel, GameObject _mainCamera, Material[] _gizmoMaterials, GameObject gizmoPrefab)
    {
        this.SelectedModel = _selectedModel;
        this.MainCamera = _mainCamera;
        this.GizmoMaterials = _gizmoMaterials;
        this.GizmoPrefab = gizmoPrefab;

        DrawGizmos();
    }

    public void AxisMovement(Vector3 dir)
    {
        var x = Input.GetAxisRaw("Mouse X") * MoveSens;
        var y = Input.GetAxisRaw("Mouse Y") * MoveSens;
        var sens = MoveSens;

        // All three axes grow by twice the raw horizontal mouse delta. For example, Mouse X 0.5 at
        // MoveSens 1 turns scale (1,2,3) into (2,3,4).
        var val = (x + x );

        // The 0.1 floor keeps each axis positive: scale 0.3 with a step of -1 becomes 0.1, not
        // -0.7.
        var xSca = Mathf.Clamp(SelectedModel.transform.localScale.x + val , 0.1f, Mathf.Infinity);
        var ySca = Mathf.Clamp(SelectedModel.transform.localScale.y + val , 0.1f, Mathf.Infinity);
        var zSca = Mathf.Clamp(SelectedModel.transform.localScale.z + val , 0.1f, Mathf.Infinity);

        SelectedModel.transform.localScale = new Vector3(xSca, ySca, zSca);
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
            // Each child needs a MeshRenderer, and GizmoMaterials needs at least three entries. A
            // child is recognised by sharing the exact material asset, and a later match
            // overwrites an earlier one.
            Material mat = tr.GetComponent<MeshRenderer>().sharedMaterial;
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
            // The uniform gizmo scale is the mean of the model's axes, so (1,2,3) gives 2.
            GizmoParent.transform.localScale = Vector3.one * (SelectedModel.transform.localScale.x + SelectedModel.transform.localScale.y + SelectedModel.transform.localScale.z)/3;
            return;
        }

        // There is no endless loop here: DrawGizmos only calls back after instantiating
        // GizmoParent, and it returns early when the prefab is missing.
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
