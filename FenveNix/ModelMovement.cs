/*
 * Handles model selection and gizmo-driven editing inside a viewer window, once per frame in
 * Update. A click on the window, found by a ray on the UI layer, is turned into a second ray from
 * the model camera. That ray selects a model, adds it to a multiple selection, or picks a gizmo
 * handle. While a handle is held, the current transformer moves the selected model along the
 * handle's up direction. W, E and R swap the transformer between translate, rotate and scale; a
 * change of selected model rebuilds its gizmos.
 */
using System.Diagnostics;
using UnityEngine;

public class ModelMovement : MonoBehaviour
{
    public GameObject mainCamera;
    public GameObject modelCamera;

    /// <summary>
    /// Nothing in Update runs while this is unset, so a model must be assigned before any input is
    /// handled.
    /// </summary>
    public GameObject selectedModel;
    /// <summary>
    /// The model the gizmos were last drawn for; a mismatch with selectedModel triggers a redraw.
    /// </summary>
    private GameObject _updateModel;
    private GameObject selectedAxis;
    public Material materialBuffer;
    public Material[] gizmoMaterials;
    public GameObject translateGizmoPrefab;
    public GameObject rotationGizmoPrefab;
    public GameObject scaleGizmoPrefab;
    /// <summary>
    /// Starts true, so no drag happens until a handle has been picked and found not to be the
    /// center one.
    /// </summary>
    bool isCenterAxis = true;
    
    private TransformMode mode;
    private GameObject debugObj;

    private IModelTransformer transformer;
    /// <summary>
    /// Holds models added with Shift; while it exists and has children, it becomes the selected
    /// model.
    /// </summary>
    private GameObject multipleSelectParent;
    

    void Update()
    {
        if (selectedModel)
        {
            if(transformer != null)
            {
                transformer.UpdateGizmos();
            }
            // On the first frame with a selection, InstanceTransformer creates a translate
            // transformer; later selection changes keep the current transformer but redraw its
            // gizmos.
            if (_updateModel != selectedModel || !_updateModel)
			{
				if (transformer == null)
				{
					InstanceTransformer();
				}
				_updateModel = selectedModel;
                transformer.DeleteGizmos();
                transformer.DrawGizmos();
            }

            // Alt + click on the viewer window selects a model, holding Shift adds it to a multiple selection
            if(Input.GetKey(KeyCode.LeftAlt) && Input.GetMouseButton(0) 
               && Physics.Raycast(mainCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition), out RaycastHit windowHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("UI"))
               && windowHit.transform.gameObject.CompareTag("NFTViewerWindow"))
                   
            {
                UnityEngine.Debug.Log("Raycast hit Viewer Window: objectname " + windowHit.transform.name);
                
                // Turns the distance to the window hit into a point along the model camera's view,
                // scaled by the distance between the two cameras; the follow-up ray is aimed from
                // the model camera toward that point.
                Vector3 screenPos = (modelCamera.transform.forward * Vector3.Distance(mainCamera.transform.position, windowHit.point) - windowHit.point) * Vector3.Distance(mainCamera.transform.position, modelCamera.transform.position);
                // The mask excludes only the TransparentFX layer, so gizmo handles are skipped.
                if (Physics.Raycast(modelCamera.transform.position, screenPos - modelCamera.transform.position, out RaycastHit hit, float.PositiveInfinity, ~(1 << LayerMask.NameToLayer("TransparentFX"))) && hit.transform)
                {
                    if (Input.GetKey(KeyCode.LeftShift))
                    {
                        if (!multipleSelectParent)
                        {
                            // Placed at the world point five units from the origin along the model
                            // camera's forward direction, since position is set after parenting.
                            multipleSelectParent = new GameObject("Selection parent");
                            multipleSelectParent.transform.SetParent(modelCamera.transform, false);
                            multipleSelectParent.transform.position = Vector3.zero + modelCamera.transform.forward * 5f; //placed in front of the model camera
                        }
                        
                        hit.transform.SetParent(multipleSelectParent.transform);

                        // The group parent becomes the selection, so the gizmos then follow and
                        // move the whole group.
                        selectedModel = multipleSelectParent;
                    }
                    else
                    {
                        if (multipleSelectParent && multipleSelectParent.transform.childCount > 0)
                        {
                            // Iterates backwards because each SetParent call removes a child from
                            // the list and shifts the later indices.
                            for (int i = multipleSelectParent.transform.childCount - 1; i >= 0; i--)
                            {
                                multipleSelectParent.transform.GetChild(i).transform.SetParent(modelCamera.transform);
                            }
                        }
                        selectedModel = hit.transform.gameObject;
                    }
                }
            }
            
            // Handle picking needs a fresh click without Alt, so it never runs on the same click
            // as model selection.
            if (!Input.GetKey(KeyCode.LeftAlt) && Input.GetMouseButtonDown(0) 
                && Physics.Raycast(mainCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition), out RaycastHit hit2, float.PositiveInfinity, 1 << LayerMask.NameToLayer("UI"))
                && hit2.transform.gameObject.CompareTag("NFTViewerWindow"))
            {
                UnityEngine.Debug.Log("Raycast hit Viewer Window: objectname " + hit2.transform.name);
                Vector3 screenPos = (modelCamera.transform.forward * Vector3.Distance(mainCamera.transform.position, hit2.point) - hit2.point) * Vector3.Distance(mainCamera.transform.position, modelCamera.transform.position);
                
                // This ray hits only the TransparentFX layer, where gizmo handles are placed.
                if (Physics.Raycast(modelCamera.transform.position, screenPos - modelCamera.transform.position, out RaycastHit axisHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("TransparentFX")))
                {
                    
                    selectedAxis = axisHit.transform.gameObject;
                    // The handle's own material is kept to restore on release; reading .sharedMaterial
                    // does not create an instance.
                    materialBuffer = selectedAxis.GetComponent<MeshRenderer>().sharedMaterial;

                    // Compares the shared material against gizmoMaterials[3]; the array needs at
                    // least five entries.
                    isCenterAxis = selectedAxis.transform.GetComponent<MeshRenderer>().sharedMaterial == gizmoMaterials[3];

                    // The handle shows the highlight material while held; materialBuffer keeps the
                    // original to restore on release.
                    selectedAxis.GetComponent<MeshRenderer>().material = gizmoMaterials[4];
                }
            }

            if (selectedAxis && Input.GetMouseButton(0) && !isCenterAxis)
            {
                // Runs every frame the button stays down, so the transformer reads this frame's
                // mouse movement along the handle's up axis.
                transformer.AxisMovement(selectedAxis.transform.up);
            }

            if (selectedAxis && Input.GetMouseButtonUp(0))
            {
                // On release the original material is restored, the handle is cleared and the
                // cursor is unlocked and shown again.
                selectedAxis.GetComponent<MeshRenderer>().material = materialBuffer;
                selectedAxis = null;
                materialBuffer = null;
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }

            // Mode keys are ignored while the right mouse button is held.
            if(!Input.GetMouseButton(1))
            {
                if (Input.GetKeyDown(KeyCode.W) && mode!=TransformMode.Position)
                {
                    mode = TransformMode.Position;
                    transformer.DeleteGizmos();
                    // The new transformer draws its own gizmos in its constructor, after the old
                    // ones were deleted.
                    transformer = new TranslateModel(selectedModel,mainCamera,gizmoMaterials, translateGizmoPrefab);
                    UnityEngine.Debug.Log("Transform mode: Translate");
                }
                if (Input.GetKeyDown(KeyCode.E) && mode!=TransformMode.Rotation)
                {
                    mode = TransformMode.Rotation;
                    transformer.DeleteGizmos();
                    transformer = new RotateModel(selectedModel,mainCamera,gizmoMaterials, rotationGizmoPrefab);
                    UnityEngine.Debug.Log("Transform mode: Rotate");
                }
                if (Input.GetKeyDown(KeyCode.R) && mode!=TransformMode.Scale)
                {
                    mode = TransformMode.Scale;
                    transformer.DeleteGizmos();
                    transformer = new ScaleModel(selectedModel,mainCamera,gizmoMaterials, scaleGizmoPrefab);
                    UnityEngine.Debug.Log("Transform mode: Scale");
                }
            }
        }
        
        
    }

	/// <summary>
	/// Resets to translate mode, deleting any gizmos of the previous transformer before creating
	/// the new one for the current selection.
	/// </summary>
	public void InstanceTransformer()
	{
        if (transformer != null)
        {
            transformer.DeleteGizmos();
        }
        mode = TransformMode.Position;
		transformer = new TranslateModel(selectedModel, mainCamera, gizmoMaterials, translateGizmoPrefab);
	}
}
