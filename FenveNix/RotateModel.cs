/*
 * Rotates a selected model by dragging one of three ring gizmos, one ring per world axis.
 * DrawGizmos builds the rings under a new "Gizmos" root, and UpdateGizmos keeps that root on the
 * model's position, rotation and average scale. AxisMovement turns mouse motion into a rotation
 * about a given axis. The constructor draws the gizmos at once, and DeleteGizmos destroys them
 * before any redraw or transformer swap.
 */
using UnityEngine;

public class RotateModel : IModelTransformer
{
    private GameObject mainCamera;
	public GameObject MainCamera { get => mainCamera; set => mainCamera = value; }
	public GameObject SelectedModel { get; set; }
	public float MoveSens { get; set; } = 1f;

	public Material MaterialBuffer { get; set; }

    public GameObject XGizmo { get; set; }
    public GameObject YGizmo { get; set; }
    public GameObject ZGizmo { get; set; }
	public GameObject CenterGizmo { get; set; }
	public Material[] GizmoMaterials { get; set; }
	public GameObject GizmoParent { get; set; }
	public GameObject GizmoPrefab { get; set; }
	private RingMeshSettings xGizmoSettings;
	private RingMeshSettings yGizmoSettings;
    private RingMeshSettings zGizmoSettings;

    public RotateModel(GameObject _selectedModel, GameObject _mainCamera, Material[] _gizmoMaterials, GameObject gizmoPrefab)
    {
        SelectedModel = _selectedModel;
        mainCamera = _mainCamera;
		GizmoMaterials = _gizmoMaterials;
		GizmoPrefab = gizmoPrefab;
        DrawGizmos();
    }

	public void AxisMovement(Vector3 dir)
	{
		//Rotate around centre of gameobject
		float mouseX = Input.GetAxisRaw("Mouse X") * MoveSens;
		float mouseY = Input.GetAxisRaw("Mouse Y") * MoveSens;
		
        // The world axis is converted into the model's local space because Transform.Rotate
        // rotates in local space by default; the angle is the sum of both mouse deltas, e.g. 2 +
        // (-0.5) gives 1.5 degrees.
        Vector3 newVec = SelectedModel.transform.InverseTransformDirection(dir) * (mouseX + mouseY);

        SelectedModel.transform.Rotate(newVec);
	}

	public void DrawGizmos()
	{
        DeleteGizmos();
        // Clearing the reference means a fresh root is always created here after DeleteGizmos.
        GizmoParent = null;
        if (GizmoParent == null)
		{
            GizmoParent = new GameObject("Gizmos");
			GizmoParent.transform.parent = null;
            GizmoParent.transform.position = Vector3.zero;
            GizmoParent.transform.rotation = Quaternion.identity;
        }

        xGizmoSettings = new RingMeshSettings();
        // All three rings share 21 segments, inner radius 0.7 and thickness 0.03, so they differ
        // only in orientation.
        xGizmoSettings.segments = 21;
        xGizmoSettings.innerRadius = 0.7f;
        xGizmoSettings.thickness = 0.03f;

		yGizmoSettings = new RingMeshSettings();
        yGizmoSettings.segments = 21;
        yGizmoSettings.innerRadius = 0.7f;
        yGizmoSettings.thickness = 0.03f;

        zGizmoSettings = new RingMeshSettings();
        zGizmoSettings.segments = 21;
        zGizmoSettings.innerRadius = 0.7f;
        zGizmoSettings.thickness = 0.03f;

        RingMeshCreator rmc = new RingMeshCreator();

        rmc.SetUpRing(xGizmoSettings, GizmoParent);
        rmc.SetUpRing(yGizmoSettings, GizmoParent);
        rmc.SetUpRing(zGizmoSettings, GizmoParent);

		XGizmo = xGizmoSettings.obj;
		YGizmo = yGizmoSettings.obj;
		ZGizmo = zGizmoSettings.obj;

        // A ring lies in its local XZ plane, so setting its up vector to an axis makes it circle
        // that axis.
        XGizmo.transform.up = Vector3.right;
        // Layer 1 is Unity's built-in TransparentFX layer, the one the handle-picking raycast
        // targets.
        XGizmo.layer = 1;
        YGizmo.transform.up = Vector3.up;
        YGizmo.layer = 1;
        ZGizmo.transform.up = Vector3.forward;
        ZGizmo.layer = 1;

		// Meshes are built after SetUpRing, which creates the mesh objects they fill.
		rmc.BuildRingMesh(xGizmoSettings);
		rmc.BuildRingMesh(yGizmoSettings);
        rmc.BuildRingMesh(zGizmoSettings);

        MeshCollider meshCollider = xGizmoSettings.obj.AddComponent<MeshCollider>();
        meshCollider.sharedMesh = xGizmoSettings.objMesh;
        // Convex trigger colliders can be hit by raycasts without pushing physics objects.
        meshCollider.convex = true;
        meshCollider.isTrigger = true;

        MeshCollider meshCollider2 = yGizmoSettings.obj.AddComponent<MeshCollider>();
        meshCollider2.sharedMesh = yGizmoSettings.objMesh;
        meshCollider2.convex = true;
        meshCollider2.isTrigger = true;

        MeshCollider meshCollider3 = zGizmoSettings.obj.AddComponent<MeshCollider>();
        meshCollider3.sharedMesh = zGizmoSettings.objMesh;
        meshCollider3.convex = true;
        meshCollider3.isTrigger = true;

        // Colors are applied only when exactly four materials are given; the first three go to X,
        // Y and Z.
        if (GizmoMaterials != null && GizmoMaterials.Length == 4)
		{
			XGizmo.GetComponent<MeshRenderer>().material = GizmoMaterials[0];
			YGizmo.GetComponent<MeshRenderer>().material = GizmoMaterials[1];
			ZGizmo.GetComponent<MeshRenderer>().material = GizmoMaterials[2];
        }

		if(SelectedModel != null)
		{
			UpdateGizmos();
		}
    }

    public void UpdateGizmos()
	{
        if (GizmoParent != null)
		{
            GizmoParent.transform.position = SelectedModel.transform.position;
            GizmoParent.transform.rotation = SelectedModel.transform.rotation;
            // The root is scaled uniformly by the mean of the model's local scale, e.g. (1, 2, 3)
            // gives 2.
            GizmoParent.transform.localScale = Vector3.one*((SelectedModel.transform.localScale.x + SelectedModel.transform.localScale.y + SelectedModel.transform.localScale.z)/3);
        }
        else
        {
            // A destroyed root compares equal to null in Unity, so a missing root is rebuilt here.
            DrawGizmos();
        }
    }

	public void DeleteGizmos()
	{
		if(XGizmo != null)
		{
			// Object.Destroy takes effect at the end of the frame, so these objects still exist
			// until then.
			Object.Destroy(XGizmo);
		}
		if(YGizmo != null)
		{
			Object.Destroy(YGizmo);
		}
		if (ZGizmo != null)
		{
			Object.Destroy(ZGizmo);
		}
		if (CenterGizmo != null)
		{
			Object.Destroy(CenterGizmo);
		}
		if (GizmoParent != null)
		{
			Object.Destroy(GizmoParent);
		}
	}
}
