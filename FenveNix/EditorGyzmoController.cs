/*
 * Drives the in-scene transform handles for one edited object: each frame it sizes the handle set
 * by camera distance, raycasts the mouse against the gizmo layer to highlight a hovered GyzmoAxis,
 * and, while the left button is held, moves, rotates or scales the object. Pressing on a handle
 * calls OnStartGyzmoEdit, which fixes the drag plane, the starting transform and the undo
 * snapshot. Each later frame calls OnGyzmosEditing, and releasing calls OnEndGyzmoEdit, which
 * records a TransformCommand or MultipleTransformCommand with CommandManager. SetObjectBeingEdited
 * must run before a drag can start, since the edit path reads _objectBeingEdited.
 */
using System;
using System.Collections.Generic;
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using Cysharp.Threading.Tasks;
using Cursor = UnityEngine.Cursor;

public class EditorGyzmoController : MonoBehaviour
{
    //STEP
    [Tooltip("Sets the grid snap step size")]
    public float scalingSpeed = 0.05f;

    public float rotationSpeed = 0.05f;
    /// <summary>
    /// Grid spacing for translation; SnapToGrid rounds each moved coordinate to a multiple of it,
    /// and zero or less turns snapping off.
    /// </summary>
    public float stepSize = 0.05f; 
    /// <summary>
    /// Degrees turned per rotation step, and also how many raw Mouse X units must accumulate before
    /// the next step fires.
    /// </summary>
    public float rotationStepSize = 5;
    /// <summary>
    /// Amount added to or taken from localScale per scale step, and also the Mouse X distance
    /// between steps, as with rotationStepSize.
    /// </summary>
    public float scalingStepSize = 5;
    public NftEditor editor;
    /// <summary>
    /// Running sum of raw Mouse X input during a rotate or scale drag; nextScreenValue is the sum
    /// that triggers the next forward step, and a backward step fires at nextScreenValue minus two
    /// steps.
    /// </summary>
    private float screenValue = 0;
    private float nextScreenValue = 0;
    /// <summary>
    /// Last step sizes seen by OnGyzmosEditing; a mismatch, including the first drag since both
    /// start at zero, resets the mouse accumulator so the thresholds line up with the new step.
    /// </summary>
    private float lastRotationStepSize = 0;
    private float lastScaleStepSize = 0;

    //Gizmo stuff
    [FormerlySerializedAs("translateGyzmo")]
    public GameObject translateGizmo;
    [FormerlySerializedAs("rotationGyzmo")]
    public GameObject rotationGizmo;
    [FormerlySerializedAs("scaleGyzmo")]
    public GameObject scaleGizmo;
    [FormerlySerializedAs("gyzmosLayer")]
    public LayerMask gizmosLayer;
    [Space(5)]
    public UnityEvent<GameObject> onObjectSelected;


    /// <summary>
    /// Gizmo size per unit of camera distance; constantScale is also the minimum size and maxScale
    /// the cap, as applied in UpdateGyzmoScale.
    /// </summary>
    public float constantScale = 1;
    public float maxScale = 10;

    /// <summary>
    /// Length of the hover raycast; SetMaxInteractionDistance changes it.
    /// </summary>
    private float _maxInteractionDistance = 200.0f;

    /// <summary>
    /// The numeric values matter: NextGizmoType cycles by adding one to them, and None at -1 sits
    /// outside the cycle.
    /// </summary>
    public enum EGyzmoType
    {
        None = -1,
        Translate = 0,
        Rotation = 1,
        Scale = 2
    }

    public EGyzmoType _currentGizmoType;

    /// <summary>
    /// Read from each GyzmoAxis.axis in OnStartGyzmoEdit to choose the drag plane and the rotate or
    /// scale axis.
    /// </summary>
    public enum EGyzmoAxis
    {
        None = -1,
        X = 0,
        Y = 1,
        Z = 2,
        Center = 3
    }


    /// <summary>
    /// Object moved by the handles; it stays set after SetObjectBeingEdited(null), which only hides
    /// the gizmo.
    /// </summary>
    GameObject _objectBeingEdited = null;
    LinkedGameObject _LinkedObjectBeingEdited = null;
    public bool _isHovered = false;
    bool _isEditing = false;
    public bool saveValueInList = false;

    Camera _gizmoCamera = null;
    /// <summary>
    /// _gizmoHovered tracks what is under the mouse each frame, while _gizmoMakingEdits is frozen
    /// at drag start, so a drag keeps working after the pointer leaves the handle.
    /// </summary>
    GyzmoAxis _gizmoHovered = null;
    GyzmoAxis _gizmoMakingEdits = null;

    /// <summary>
    /// Drag state captured in OnStartGyzmoEdit: the plane the mouse ray is cast onto for
    /// translation, the plane normal (_editPlaneVector, where a zero marks a component that moves)
    /// and _trueEditPlaneVector, the world axis used for rotation and scaling.
    /// </summary>
    Plane _editingPlane;
    Vector3 _editPlaneVector = Vector3.zero;
    Vector3 _trueEditPlaneVector = Vector3.zero;
    Vector3 _initialObjectPosition = Vector3.zero;
    Quaternion _initialObjectRotation = Quaternion.identity;
    Vector3 _initialObjectScale = Vector3.zero;
    Vector3 _initialMousePlanePosition = Vector3.zero;
    Vector3 _initialMousePosition = Vector3.zero;
    Vector3 _initialGyzmoPosition = Vector3.zero;

    //undo redo
    TransformData SinglelastData;
    /// <summary>
    /// Before-and-after snapshots for undo: the single pair is used when the selection has no
    /// MiddlePoint, and the list pair when several objects are locked together.
    /// </summary>
    List<TransformData> MultiplelastData = null;
    List<TransformData> MultipleCurrentData = null;
    TransformData SingleCurrentData;

    /// <summary>
    /// True while a handle is under the mouse or a drag is in progress.
    /// </summary>
    public bool IsBeingInteracted { get { return _isHovered || _isEditing; } }

    private void Awake()
    {
        Hide();
        _currentGizmoType = EGyzmoType.Translate;

        // Falls back to Camera.main when no camera was given; Update does nothing while there is
        // none.
        if (!_gizmoCamera)
        {
            _gizmoCamera = Camera.main;
        }
    }

    private void Update()
    {
        if (!_gizmoCamera)
        {
            return;
        }

        // Hover is resolved before movement, so a press in the same frame starts from the handle
        // just hit.
        UpdateGyzmoScale(_gizmoCamera.transform);
        UpdateGyzmoInteraction(_gizmoCamera.ScreenPointToRay(Input.mousePosition));
        UpdateGyzmoMovement();
    }

    public void SetObjectBeingEdited(GameObject objectBeingEdited)
    {
        if (!objectBeingEdited)
        {
            HandleGyzmoDisplay(EGyzmoType.None);
            return;
        }

        // Handles sit on the object but keep identity rotation, so they line up with the world
        // axes that translation and rotation use.
        transform.SetPositionAndRotation(objectBeingEdited.transform.position, Quaternion.identity);
        _objectBeingEdited = objectBeingEdited;
        _LinkedObjectBeingEdited = NftEditor.instance.linkedManager.GetLinkedObject(_objectBeingEdited);
        HandleGyzmoDisplay(_currentGizmoType);
    }

    public void Hide()
    {
        HandleGyzmoDisplay(EGyzmoType.None);
    }

    public void NextGizmoType()
    {
        // Counts the enum names including None, so this is 3 and the valid cycle values are 0 to
        // 2.
        int gyzmoTypesNum = Enum.GetNames(typeof(EGyzmoType)).Length - 1;
        int nextGyzmoTypeNum = (int)_currentGizmoType + 1;
        
        // In GuideSetup the cycle is Translate and Rotation only: from Rotation, 1 + 1 = 2 equals
        // 3 - 1 and wraps to 0, skipping Scale. Otherwise Scale (2) + 1 = 3 wraps to Translate,
        // and None (-1) advances to Translate.
        if (NftEditor.instance._currentEditorMode == NftEditor.NftEditorMode.GuideSetup)
        {
            if (nextGyzmoTypeNum == gyzmoTypesNum - 1)
                nextGyzmoTypeNum = 0;
        }
        else 
        {
            if (nextGyzmoTypeNum >= gyzmoTypesNum)
                nextGyzmoTypeNum = 0;
        }
        SetGyzmoType((EGyzmoType)nextGyzmoTypeNum);
    }

    public void SetGyzmoType(EGyzmoType gyzmoType)
    {
        _currentGizmoType = gyzmoType;
        HandleGyzmoDisplay(_currentGizmoType);
    }

    public void SetBaseCamera(Camera gyzmoCamera)
    {
        _gizmoCamera = gyzmoCamera;
    }

    public void SetMaxInteractionDistance(float maxDistance) => _maxInteractionDistance = maxDistance;

    void UpdateGyzmoScale(Transform baseTransform)
    {
        var distance = Vector3.Distance(transform.position, baseTransform.position);
        // Keeps the handles a steady on-screen size: with constantScale 1 and maxScale 10, a
        // distance of 0.5 gives 1, a distance of 4 gives 4, and a distance of 20 is capped at 10.
        var clampedScale = Mathf.Max(constantScale, constantScale * distance);
        clampedScale = Mathf.Min(clampedScale, maxScale);
        transform.localScale = Vector3.one * (clampedScale);
    }

    void UpdateGyzmoInteraction(Ray interactionRay)
    {
        // Includes trigger colliders, so handle colliders set as triggers still register.
        if (Physics.Raycast(interactionRay, out var hitInfo, _maxInteractionDistance, gizmosLayer, QueryTriggerInteraction.Collide))
        {
            if (hitInfo.transform.gameObject.TryGetComponent<GyzmoAxis>(out var gyzmoAxis))
            {
                // The highlight moves only when the hit handle differs from the one already
                // hovered, so the same handle is not re-selected every frame.
                if (!_gizmoHovered || (_gizmoHovered && gyzmoAxis != _gizmoHovered))
                {
                    if (_gizmoHovered)
                    {
                        OnAxisEndHover(_gizmoHovered);
                    }

                    OnAxisStartHover(gyzmoAxis);
                }

                _isHovered = true;
                _gizmoHovered = gyzmoAxis;
            }
            else
            {
                // A hit on something in the gizmo layer without a GyzmoAxis counts as no hover.
                if (_gizmoHovered)
                {
                    OnAxisEndHover(_gizmoHovered);
                }

                _isHovered = false;
                _gizmoHovered = null;
            }
        }
        else
        {
            if (_gizmoHovered)
            {
                OnAxisEndHover(_gizmoHovered);
            }

            _isHovered = false;
            _gizmoHovered = null;
        }
    }

    void UpdateGyzmoMovement()
    {
        // A drag starts only with an object, a hovered handle and the left button held; once
        // started, _isEditing alone keeps this branch running until release, wherever the mouse
        // is.
        if (_isEditing || (_objectBeingEdited && _isHovered && Input.GetMouseButton(0)))
        {
            if (!_isEditing)
            {
                _isEditing = true;
                _gizmoMakingEdits = _gizmoHovered;
                OnStartGyzmoEdit(_gizmoHovered);
            }
            else if (_isEditing && !Input.GetMouseButton(0))
            {
                OnEndGyzmoEdit(_gizmoMakingEdits);
                
                //to be used for undo redo position values
                saveValueInList = true;
                
                _isEditing = false;
                _gizmoMakingEdits = null;
            }
        }

        if (_isEditing)
        {
            OnGyzmosEditing(_gizmoMakingEdits);

        }

        else
        {
            // Outside a drag the accumulators rewind, so each drag starts counting from zero with
            // its first threshold one rotationStepSize away.
            screenValue = 0;
            nextScreenValue = rotationStepSize;
        }
    }

    void OnStartGyzmoEdit(GyzmoAxis gyzmoAxis)
    {
        _editPlaneVector = Vector3.zero;
        _trueEditPlaneVector = Vector3.zero;

        // Each axis picks a plane normal made of the other two components and keeps its own world
        // axis in _trueEditPlaneVector; for X the normal is (0,1,1) and the axis is right. Center
        // and None use (1,1,1) for both.
        switch (gyzmoAxis.axis)
        {
            case EGyzmoAxis.X:
                _editPlaneVector = new Vector3(0, 1, 1);
                _trueEditPlaneVector = Vector3.right;
                break;

            case EGyzmoAxis.Y:
                _editPlaneVector = new Vector3(1, 0, 1);
                _trueEditPlaneVector = Vector3.up;
                break;

            case EGyzmoAxis.Z:
                _editPlaneVector = new Vector3(1, 1, 0);
                _trueEditPlaneVector = Vector3.forward;
                break;

      

            case EGyzmoAxis.None:
            case EGyzmoAxis.Center:
                _editPlaneVector = new Vector3(1, 1, 1);
                _trueEditPlaneVector = _editPlaneVector;
                break;
        }

        // The start transform is captured before any change, and the undo snapshot that follows
        // reads the same untouched values.
        var objectTransform = _objectBeingEdited.transform;
        _initialObjectPosition = objectTransform.position;
        _initialObjectRotation = objectTransform.rotation;
        _initialObjectScale = objectTransform.localScale;

        _editingPlane = new Plane(_editPlaneVector.normalized, _initialObjectPosition);

        //undo redo
        if (editor.HandleSelectionManager.MiddlePoint == null)
            //undo redo take last values
            SinglelastData = new TransformData(_objectBeingEdited.transform.position, 
            _objectBeingEdited.transform.localPosition, _objectBeingEdited.transform.localEulerAngles,
            _objectBeingEdited.transform.localScale, _objectBeingEdited.transform.rotation, _objectBeingEdited.name, _objectBeingEdited.transform.GetSiblingIndex(), _objectBeingEdited.transform.parent);
        else
            MultiplelastData = editor.HandleSelectionManager.GetLockedListTransformData();



        // The mouse hit on the plane is kept so translation can preserve the grab offset; if the
        // ray misses the plane, the earlier value (zero after a previous drag) stays.
        _initialMousePosition = Input.mousePosition;
        _initialGyzmoPosition = transform.position;

        var ray = _gizmoCamera.ScreenPointToRay(_initialMousePosition);
        if (_editingPlane.Raycast(ray, out var enter))
        {
            _initialMousePlanePosition = ray.GetPoint(enter);
        }
        
        switch (_currentGizmoType)
        {
            case EGyzmoType.Rotation:
            case EGyzmoType.Scale:
                // Rotate and scale read raw mouse deltas, so the cursor is locked for the drag and
                // released again in OnEndGyzmoEdit.
                Cursor.lockState = CursorLockMode.Locked;
                break;
        }
    }
    /// <summary>
    /// Applies a stored snapshot to the model found by name: local position, euler angles and
    /// scale, then world rotation from LocalQuaternion, which replaces the euler rotation set just
    /// before. The transform inspector is then refreshed to show the result.
    /// </summary>
    public void UpdatePosition(TransformData data)
    {
        Debug.Log("Name : " + data.ModelName);
        var mod = editor.assetManager.GetModelFromName(data.ModelName);
        mod.transform.localPosition = data.LocalPosition;
        mod.transform.localEulerAngles = data.LocalEuler;
        mod.transform.localScale = data.LocalScale;
        mod.transform.rotation = data.LocalQuaternion;
        editor.Inspector.GetTransformInspector().SetValues(mod);
    }

    void OnEndGyzmoEdit(GyzmoAxis gyzmoAxis)
    {
        _initialObjectPosition = Vector3.zero;
        _initialMousePlanePosition = Vector3.zero;
        
        switch (_currentGizmoType)
        {
            case EGyzmoType.Rotation:
            case EGyzmoType.Scale:
                Cursor.lockState = CursorLockMode.None;
                break;
        }

        
        //undo redo for multiple objects
        if (editor.HandleSelectionManager.MiddlePoint != null)
        {

            // The after-state is read the same way as the before-state in OnStartGyzmoEdit, then
            // handed to CommandManager as one undo step covering all locked objects.
            MultipleCurrentData = editor.HandleSelectionManager.GetLockedListTransformData();
            //pass data to command system
            MultipleTransformCommand command = new MultipleTransformCommand();
            command.InitializeCommand(MultiplelastData, MultipleCurrentData);
            CommandManager.SavedExecutedCommand(command);
            editor.Inspector.GetTransformInspector().SetValues(_objectBeingEdited);

        }
        else
        {

            // Same fields as the start snapshot; this command takes the current data first and the
            // earlier data second, the reverse of the argument order in the multiple-object branch
            // above.
            SingleCurrentData = new TransformData(_objectBeingEdited.transform.position,
             _objectBeingEdited.transform.localPosition, _objectBeingEdited.transform.localEulerAngles,
             _objectBeingEdited.transform.localScale, _objectBeingEdited.transform.rotation, _objectBeingEdited.name, _objectBeingEdited.transform.GetSiblingIndex(), _objectBeingEdited.transform.parent);

            Debug.Log("Command -> Single Transform");
            //pass data to command system
            TransformCommand command = new TransformCommand();
            command.InitializeCommand(SingleCurrentData, SinglelastData);
            CommandManager.SavedExecutedCommand(command);
            editor.Inspector.GetTransformInspector().SetValues(_objectBeingEdited);
        }

        // Guide setup listeners are told about every finished drag, whichever branch recorded it.
        if (NftEditor.instance._currentEditorMode == NftEditor.NftEditorMode.GuideSetup)
        {
            NftEditor.instance.guideModelsHandler.guideInspector.OnEndingEditingPosition.Invoke(_objectBeingEdited);
        }

    }

    /// <summary>
    /// Maps the axis vector to the object's own local axis, the space localScale is in, so scaling
    /// follows the object's orientation. Vector3.one passes through unchanged, and anything else
    /// gives zero, meaning no scale change.
    /// </summary>
    Vector3 SetCorrectVector()
    {
        // all axis
        if (_trueEditPlaneVector == new Vector3(1, 1, 1))
            return _trueEditPlaneVector;
        //Z+
        if (_trueEditPlaneVector == new Vector3(0, 0, 1))
            return Vector3.forward;
        //Z-
        if (_trueEditPlaneVector == new Vector3(0, 0, -1))
            return -Vector3.forward;
        //X+
        if (_trueEditPlaneVector == new Vector3(1, 0, 0))
            return Vector3.right;
        //X-
        if (_trueEditPlaneVector == new Vector3(-1, 0, 0))
            return -Vector3.right;
        //Y+
        if (_trueEditPlaneVector == new Vector3(0, 1, 0))
            return Vector3.up;
        //Y-
        if (_trueEditPlaneVector == new Vector3(0, -1, 0))
            return -Vector3.up;


        return Vector3.zero;
    }
    void OnGyzmosEditing(GyzmoAxis gyzmoAxis)
    {
        var ray = _gizmoCamera.ScreenPointToRay(Input.mousePosition);

        switch (_currentGizmoType)
        {
            case EGyzmoType.Translate:
            {
                if (_editingPlane.Raycast(ray, out var enter))
                {
                    // Subtracting the grab offset keeps the object from jumping to the cursor: a
                    // gizmo at x=2 grabbed at x=2.3 gives an offset of 0.3, so a later hit at
                    // x=3.34 gives 3.04, which snaps with stepSize 0.05 to 3.05.
                    var offsetFromGyzmo = _initialMousePlanePosition - _initialGyzmoPosition;
                    var rayPoint = (ray.GetPoint(enter));

                    // Only components that are zero in _editPlaneVector follow the mouse, so the X
                    // handle changes x alone; the other components keep the object's current
                    // values.
                    var newPosition = new Vector3(
                        _editPlaneVector.x == 0 ? SnapToGrid(rayPoint.x - offsetFromGyzmo.x) : _objectBeingEdited.transform.position.x,
                        _editPlaneVector.y == 0 ? SnapToGrid(rayPoint.y - offsetFromGyzmo.y) : _objectBeingEdited.transform.position.y,
                        _editPlaneVector.z == 0 ? SnapToGrid(rayPoint.z - offsetFromGyzmo.z) : _objectBeingEdited.transform.position.z);

                    _objectBeingEdited.transform.position = newPosition;
                    // The gizmo follows the object, so the handles stay on it while dragging.
                    transform.position = newPosition;
                }

                break;
            }
            case EGyzmoType.Rotation:
            {
                string mouseAxis = "Mouse X";
                Debug.Log("Rotate first : Cursor.locked = " + Cursor.lockState);
                if (lastRotationStepSize != rotationStepSize)
                {
                    lastRotationStepSize = rotationStepSize;
                    screenValue = 0;
                    nextScreenValue = rotationStepSize;
                }

                if (Input.GetAxisRaw(mouseAxis) == 0) break;
                
                screenValue += Input.GetAxisRaw(mouseAxis);
                
                // With a step of 5, the first forward step fires at a sum of 5 and moves the
                // threshold to 10, while a backward step fires at a sum of -5 or less. Each step
                // turns rotationStepSize degrees about the world axis, negative when this frame's
                // mouse moved right and positive when it moved left.
                if (screenValue >= nextScreenValue)
                {
                    nextScreenValue += rotationStepSize;
                    _objectBeingEdited.transform.Rotate(_trueEditPlaneVector,
                        rotationStepSize * MathF.Round((Input.GetAxisRaw(mouseAxis) > 0) ? -1 : 1), Space.World);
                }
                else if (screenValue <= nextScreenValue - 2 * rotationStepSize)
                {
                    nextScreenValue -= rotationStepSize;
                    _objectBeingEdited.transform.Rotate(_trueEditPlaneVector,
                        rotationStepSize * MathF.Round((Input.GetAxisRaw(mouseAxis) > 0) ? -1 : 1), Space.World);
                }
                
                break;
            }
            case EGyzmoType.Scale:
            {
                string mouseAxis = "Mouse X";

                if (lastScaleStepSize != scalingStepSize)
                {
                    lastScaleStepSize = scalingStepSize;
                    screenValue = 0;
                    nextScreenValue = scalingStepSize;
                }

                if (Input.GetAxisRaw(mouseAxis) == 0) break;
                
                screenValue += Input.GetAxisRaw(mouseAxis);

              // When the transform inspector's locker is not closed, the axis is forced to
              // Vector3.one for uniform scaling, and it stays so until the next drag start resets
              // it.
              if (!editor.Inspector.transformInspector.lockerManager.isClosed)
                    _trueEditPlaneVector = Vector3.one;
                
                // Uses the same threshold scheme as rotation; for example, with the X handle, a
                // step of 0.1 and the mouse moving left, localScale (1,1,1) becomes (1.1,1,1),
                // while moving right subtracts instead.
                if (screenValue >= nextScreenValue)
                {
                    nextScreenValue += scalingStepSize;

                    _objectBeingEdited.transform.localScale +=
                        SetCorrectVector() * scalingStepSize * MathF.Round((Input.GetAxisRaw(mouseAxis) > 0) ? -1 : 1);
                }
                else if (screenValue <= nextScreenValue - 2 * scalingStepSize)
                {
                    nextScreenValue -= scalingStepSize;
                    _objectBeingEdited.transform.localScale +=
                        SetCorrectVector() * scalingStepSize * MathF.Round((Input.GetAxisRaw(mouseAxis) > 0) ? -1 : 1);
                }
                 break;
            }
        }
    }

    private float SnapToGrid(float value)
    {
        if (stepSize <= 0)
            return value;
        // Rounds to the nearest multiple: 0.12 with a step of 0.05 is 2.4 steps, which rounds to 2
        // and gives 0.1.
        return Mathf.Round(value / stepSize) * stepSize;
    }

    void OnAxisStartHover(GyzmoAxis gyzmoAxis)
    {
        gyzmoAxis.SetSelected(true);
    }

    void OnAxisEndHover(GyzmoAxis gyzmoAxis)
    {
        gyzmoAxis.SetSelected(false);
    }

    void HandleGyzmoDisplay(EGyzmoType gyzmoType)
    {
        // All three are deactivated first, so exactly one handle set is visible, or none for None.
        translateGizmo.SetActive(false);
        rotationGizmo.SetActive(false);
        scaleGizmo.SetActive(false);

        switch (gyzmoType)
        {
            case EGyzmoType.None:
                break;
            case EGyzmoType.Translate:
                translateGizmo.SetActive(true);
                break;
            case EGyzmoType.Rotation:
                rotationGizmo.SetActive(true);
                break;
            case EGyzmoType.Scale:
                scaleGizmo.SetActive(true);
                break;
        }
    }
}
