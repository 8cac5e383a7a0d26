/*
 * Central editor behaviour: it holds the editor's scene and UI managers, turns InteractionManager
 * key and mouse events into gizmo switches and selection changes, and raycasts from the mouse each
 * frame to track the hovered object. Update records whether the pointer is over UI, then
 * UpdateHover writes the hovered LinkedGameObject into HandleSelectionManager._hoveredObject;
 * OneClick and TwoClick later read both. Behaviour splits on _currentEditorMode: GuideSetup routes
 * to guideModelsHandler, ObjectPicker raises OnObjectPicked, and the other modes use normal
 * selection. Listeners are added on enable and removed on disable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class NftEditor : MonoBehaviour
{
    //main script for editor use, it'll control most part of editing part

    public static NftEditor     instance;
    
    #region ATRIBUTES

    /// <summary>
    /// The shown code branches on Editor, ObjectPicker and GuideSetup; Preview and None follow the
    /// default path in each handler.
    /// </summary>
    public enum NftEditorMode
    {
        None = -1,
        Preview = 0,
        Editor = 1,
        ObjectPicker = 2,
        GuideSetup = 3,

    }

    public NftEditorMode currentEditorMode
    {
        get { return _currentEditorMode; }
    }

    [Header("Required Components")]
    public ModelLoader                                  modelLoader;
    public ModelViewerCameraController                  modelViewer;
    public EditorGyzmoController                        editorGyzmo;
    public Transform                                    editorRoot;
    public Transform                                    CommandCache;
    public GameObject                                   PuppetRoot;
    /// <summary>
    /// Only colliders on these layers are hit by the hover raycast in UpdateHover.
    /// </summary>
    public LayerMask                                    editorLayerMask;

    [Header("Settings")]
    public float                                        maxRaycastDistance = 200;
    /// <summary>
    /// Gates RequestModel; nothing else here reads it.
    /// </summary>
    public bool                                         debugMode;

    [Space(5)]
    [Header("Events")]
    public UnityEvent<GameObject>                       OnObjectPicked;
    
    public bool                                         isHoverInUI;
    public NftEditorMode                                _currentEditorMode = NftEditorMode.Editor;
    /// <summary>
    /// True when the EventSystem reports the pointer over a UI element this frame.
    /// </summary>
    public bool                                         _isPointerHoveringUIThisFrame;
    public InspectorElement                             Inspector;
    /// <summary>
    /// When true, the gizmo shortcuts and RequestModel do nothing; clicks are not affected.
    /// </summary>
    public bool                                         cantUseShortcuts;

    public CameraManager cameraManager;
    public HierarchyManager hierarchyManager;
    public ObjectSelectotController objectSelector;
    public TogglesManager toggleManager;
    GameObject currentHierarchyHighlight;
    /// <summary>
    /// Holds the last object built by GetPackagedGameObject.
    /// </summary>
    public GameObject BackSaveCurrentNft;
    public SwitchPuppet puppetController;
    public DefaultModelsController defaultModelsController;
    public CharacterDirectionController characterDirectionController;

    #region Managers
    [Space(10)]
    [SerializeField]
    public LinkedObjectManager  linkedManager;
    [SerializeField]
    public OutlineManager       outlineManager;
    [SerializeField]
    public AssetObjectManager   assetManager;
    [SerializeField]
    public HandleEditorSelection    HandleSelectionManager;
    [SerializeField]
    public DefaultModelHandler      guideModelsHandler;
    #endregion

    public ToolsManager         ToolManager;

    #endregion

    #region MODE

    /// <summary>
    /// Only switches the mode; hover and selection from the previous mode are left as they are.
    /// </summary>
    public void SetMode(NftEditorMode newEditorMode)
    {
        _currentEditorMode = newEditorMode;
    }

    #endregion

    /// <summary>
    /// Moves only the direct children of editorRoot to layer 9; deeper descendants keep their own
    /// layers.
    /// </summary>
    private void PrepareForScreenshot()
    {
        foreach (Transform child in this.editorRoot.transform)
        {
            child.gameObject.layer = 9;
        }
    }

    /// <summary>
    /// Returns the direct children of editorRoot in sibling order, skipping the first child; for
    /// example, children A, B, C give B, C.
    /// </summary>
    public List<GameObject> setHierarchyOrderList()
    {
        var models = new List<GameObject>();
        int index = 0;
        foreach (Transform item in editorRoot)
        {
            if(index != 0)
            {
                if(!models.Contains(item.gameObject))
                models.Add(item.gameObject);
            }
            index++;
        }
        return models;
    }


    /// <summary>
    /// Builds a copy of the scene under a new root at the origin: each direct child of editorRoot
    /// is cloned with its subtree, and NftObjectData entries that point at an original are
    /// repointed at its clone. The live editor objects stay where they are.
    /// </summary>
    public GameObject GetPackagedGameObject(string objectName)
    {
        GameObject go = new GameObject(objectName);
        go.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
        InstantiatePackagedGameObject(editorRoot.gameObject, go.transform);
        go.transform.parent = null;
        BackSaveCurrentNft = go;
        return go;
    }

    void InstantiatePackagedGameObject(GameObject model, Transform root)
    {
        foreach (Transform transform in model.transform)
        {
            // The id is taken before cloning so that entries holding the original can be matched
            // afterwards.
            int id = transform.GetInstanceID();
            
            Transform newTransform = Instantiate(transform, root);
            // Keys are copied first because the loop assigns into NftObjectData while walking
            // them.
            List<string> keysList = GarageManager.NftObjectData.Keys.ToList();
            foreach (var item in keysList)
            {
                // Values that are not Transforms become null here and are skipped; only direct
                // children of editorRoot are matched, not their descendants.
                Transform t = GarageManager.NftObjectData[item] as Transform;
                if (t != null && t.GetInstanceID() == id)
                {
                    if (t.GetInstanceID() == id)
                    {
                        GarageManager.NftObjectData[item] = newTransform.transform;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps the first editor as instance, but Save_Load.instance.editorNft is set to whichever
    /// editor wakes last.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        Save_Load.instance.editorNft = this;

        // Missing references are logged, but Awake carries on.
        if (!modelLoader) Debug.LogError("The model loader is a required component for the editor to work properly", gameObject);
        if (!modelViewer) Debug.LogError("The model viewer is a required component for the editor to work properly", gameObject);

        HandleSelectionManager.lockedSelectedObject = null;
        // Every model the loader finishes is handed to assetManager.
        modelLoader.OnModelLoaded.AddListener(
            (GameObject root) =>
                                              {
                                                      assetManager.OnNewModelLoadedToEditor(root);
                                              });
    }

    /// <summary>
    /// Runs after every Awake, so cameraManager and GarageWindow's inspector are read here; the
    /// inspector's color picker is given the gizmo controller.
    /// </summary>
    void Start()
    {
        editorGyzmo.SetBaseCamera(cameraManager.UsedCamera);
        Inspector = GarageWindow.getCurrentInspector();
        Inspector.colorPicker.GetComponent<TS.ColorPicker.ColorPicker>().gizmoController = this.editorGyzmo;
    }

    private void Update()
    {
        // Computed before UpdateHover, so the hover pass and the click callbacks use the same
        // value for this frame.
        _isPointerHoveringUIThisFrame = EventSystem.current.IsPointerOverGameObject();
        

        UpdateHover();
    }

    #region HANDLE EVENTS

    void OnEnable()
    {
        EventStarter();
    }

    void OnDisable()
    {
        EventRemover();
    }

    /// <summary>
    /// If InteractionManager.instance is null at enable time, no listener is added, and none is
    /// added until the next OnEnable.
    /// </summary>
    void EventStarter()
    {
        if (InteractionManager.instance == null)
            return;

        InteractionManager.instance.OnPressQ.AddListener(NextGizmo);
        InteractionManager.instance.OnPressW.AddListener(TranslateGizmo);
        InteractionManager.instance.OnPressE.AddListener(RotateGizmo);
        InteractionManager.instance.OnPressR.AddListener(ScaleGizmo);
        InteractionManager.instance.OnPressLeftMouse_OneClick.AddListener(OneClick);
        InteractionManager.instance.OnPressLeftMouse_TwoClick.AddListener(TwoClick);
        // Unlike the gizmo handlers, this listener is not filtered by cantUseShortcuts here.
        InteractionManager.instance.OnPressDelete.AddListener(HandleSelectionManager.DeleteModel);
    }

    /// <summary>
    /// Must remove the same delegates EventStarter added; method-group delegates compare equal by
    /// target and method, so RemoveListener finds them.
    /// </summary>
    void EventRemover()
    {
        if (InteractionManager.instance == null)
            return;

        InteractionManager.instance.OnPressQ.RemoveListener(NextGizmo);
        InteractionManager.instance.OnPressW.RemoveListener(TranslateGizmo);
        InteractionManager.instance.OnPressE.RemoveListener(RotateGizmo);
        InteractionManager.instance.OnPressR.RemoveListener(ScaleGizmo);
        InteractionManager.instance.OnPressLeftMouse_OneClick.RemoveListener(OneClick);
        InteractionManager.instance.OnPressLeftMouse_TwoClick.RemoveListener(TwoClick);
        InteractionManager.instance.OnPressDelete.RemoveListener(HandleSelectionManager.DeleteModel);
    }

    void RequestModel()
    {
        // Does nothing unless debugMode is on and shortcuts are allowed; loading then runs as a
        // coroutine on the loader.
        if (!debugMode) return;
        if (!cantUseShortcuts)
        StartCoroutine(modelLoader.RequestModelLoadFromPicker());
    }

    #region SET IMAGE
    /// <summary>
    /// Cycles the gizmo type when at least one object is locked, and in GuideSetup when a guide
    /// model is selected; toggleManager is given the new type so its toggles match.
    /// </summary>
    private void NextGizmo()
    {
        if (cantUseShortcuts) return;
        if (HandleSelectionManager.LockedObjectList.Count > 0)
        {
            editorGyzmo.NextGizmoType();
            toggleManager.NextToogle(editorGyzmo._currentGizmoType);
        }

        if (_currentEditorMode == NftEditorMode.GuideSetup)
        {
            if (guideModelsHandler.currentSelected != null)
            {
                editorGyzmo.NextGizmoType();
                toggleManager.NextToogle(editorGyzmo._currentGizmoType);
            }
        }
    }


    /// <summary>
    /// Unlike NextGizmo, this checks the single lockedSelectedObject rather than the locked list.
    /// </summary>
    private void TranslateGizmo()
    {
        if (cantUseShortcuts) return;
        if (HandleSelectionManager.lockedSelectedObject != null)
        {
            editorGyzmo._currentGizmoType = EditorGyzmoController.EGyzmoType.Translate;
            toggleManager.NextToogle(editorGyzmo._currentGizmoType);
        }

        if (_currentEditorMode == NftEditorMode.GuideSetup)
        {
            if (guideModelsHandler.currentSelected != null)
            {
                editorGyzmo._currentGizmoType = EditorGyzmoController.EGyzmoType.Translate;
                toggleManager.NextToogle(editorGyzmo._currentGizmoType);
            }
        }
    }

    private void RotateGizmo()
    {
        if (cantUseShortcuts) return;
        if (HandleSelectionManager.lockedSelectedObject != null)
        {
            editorGyzmo._currentGizmoType = EditorGyzmoController.EGyzmoType.Rotation;
            toggleManager.NextToogle(editorGyzmo._currentGizmoType);
        }

        if (_currentEditorMode == NftEditorMode.GuideSetup)
        {
            if (guideModelsHandler.currentSelected != null)
            {
                editorGyzmo._currentGizmoType = EditorGyzmoController.EGyzmoType.Rotation;
                toggleManager.NextToogle(editorGyzmo._currentGizmoType);
            }
        }
    }

    /// <summary>
    /// Has no GuideSetup branch, so the scale shortcut acts only when an editor object is locked.
    /// </summary>
    private void ScaleGizmo()
    {
        if (cantUseShortcuts) return;
        if (HandleSelectionManager.lockedSelectedObject != null)
        {
            editorGyzmo._currentGizmoType = EditorGyzmoController.EGyzmoType.Scale;
            toggleManager.NextToogle(editorGyzmo._currentGizmoType);
        }
    }
    #endregion

    #region ONE CLICK

    /// <summary>
    /// Each early return consumes the click, in priority order: a click that closed the texture
    /// file picker, a click on the gizmo, a click for which CloseToolManager returns true, and a
    /// missing gizmo selection callback. Only after these do mode and hierarchy decide what the
    /// click selects.
    /// </summary>
    void OneClick()
    {        
        if (Inspector.textureInspector.OpenFilePickerInTextureInspector)
        {
            Inspector.textureInspector.OpenFilePickerInTextureInspector = false;
            return;
        }

        if (editorGyzmo._isHovered)
        {
            return;
        }

        if (ToolManager.CloseToolManager())
        {
            return;
        }
        
        if (editorGyzmo.onObjectSelected == null)
        {
            return;
        }

        #region GARAGE CHARACTER

        if (_currentEditorMode == NftEditorMode.GuideSetup)
        {
            if (_isPointerHoveringUIThisFrame)
                return;

            if (editorGyzmo.IsBeingInteracted)
                return;

            // Clicking a hovered guide opens its hierarchy entry; clicking anywhere else closes
            // all entries.
            if (guideModelsHandler.currentHover != null)
            {
                guideModelsHandler.guideHierarchy.OpenEntry.Invoke(guideModelsHandler.currentHover.LinkedObject);
            }
            else
            {
                guideModelsHandler.guideHierarchy.CloseEntrys.Invoke();
            }
            return;
        }
        #endregion

        if (hierarchyManager == null)
            return;
        // In ObjectPicker mode the click only reports the hovered object and never changes the
        // selection.
        if (_currentEditorMode == NftEditorMode.ObjectPicker)
        {
            if (HandleSelectionManager._hoveredObject && HandleSelectionManager._hoveredObject.LinkedObject)
            {
                OnObjectPicked?.Invoke(HandleSelectionManager._hoveredObject.LinkedObject);
            }
        }
        if (_currentEditorMode == NftEditorMode.ObjectPicker)
        {
            return;
        }

        // Clicks inside the hierarchy panel: a true SelectedRightNow is reset and ends the click,
        // so it consumes exactly one click; a click on empty panel space clears the selection in
        // its multi- or single-select form.
        if (hierarchyManager.GetCurrentHierarchyEditor().InsideHierarchy)
        {
            if (hierarchyManager.GetCurrentHierarchyEditor().SelectedRightNow == true)
            {
                hierarchyManager.GetCurrentHierarchyEditor().SelectedRightNow = false;
                return;
            }

            if (!hierarchyManager.GetCurrentHierarchyEditor().VerifyIfAnyEntryIsHover())
            {
                if (hierarchyManager.GetCurrentHierarchyEditor().multipleSelection)
                {
                    hierarchyManager.GetCurrentHierarchyEditor().HandleDeSelectAll();
                    HandleSelectionManager.HandleAllModelDeSelection();
                    editorGyzmo.SetObjectBeingEdited(null);
                }
                else
                {
                    Debug.Log("not hover UI");
                    hierarchyManager.GetCurrentHierarchyEditor().HandleSingleSelection(null);
                    HandleSelectionManager.HandleLockedModelSelection(null);
                    editorGyzmo.SetObjectBeingEdited(null);
                    
                }
            }
            return;

        }
        else
        {
            // Scene clicks are ignored over UI or while left shift is held.
            if (_isPointerHoveringUIThisFrame)
                return;


            if (InteractionManager.instance.PressLeftShift)
                return;

            if (hierarchyManager.GetCurrentHierarchyEditor().SelectedRightNow == true)
            {
                hierarchyManager.GetCurrentHierarchyEditor().SelectedRightNow = false;
                return;
            }

            // Selects the hovered model: locks it, highlights its hierarchy entry, shows the
            // entry's Model in the inspector (or the linked object when there is no entry), and
            // aims the camera at it.
            if (HandleSelectionManager._hoveredObject != null)
            {
                HandleSelectionManager.HandleLockedModelSelection(HandleSelectionManager._hoveredObject);
                hierarchyManager.HandleHierarchyHoverSelecting(hierarchyManager.GetCurrentHierarchyEntry(HandleSelectionManager._hoveredObject.LinkedObject));
                Inspector.ChangeModel(hierarchyManager.GetCurrentHierarchyEntry(HandleSelectionManager._hoveredObject.LinkedObject)?.Model ?? HandleSelectionManager._hoveredObject.LinkedObject);

                cameraManager.GetCurrentBlenderCamera().ChangeTarget(HandleSelectionManager._hoveredObject.transform);
            }
            else if (HandleSelectionManager._hoveredObject == null)
            {
                // Clicking empty space clears hover, selection, hierarchy highlight, gizmo target,
                // tool manager and camera target, unless the gizmo is being dragged.
                if (editorGyzmo.IsBeingInteracted)
                {
                    return;
                }
                HandleSelectionManager.HandleModelHover(null);
                HandleSelectionManager.HandleLockedModelSelection(null);
                if (hierarchyManager != null)
                {
                    hierarchyManager.HandleHierarchyHoverSelecting(null);
                }
                HandleSelectionManager.lockedSelectedObject = null;
                editorGyzmo.SetObjectBeingEdited(null);
                ToolManager.CloseToolManager(true);
                cameraManager.GetCurrentBlenderCamera().ChangeTarget(null);
            }
        }
        #endregion
    }

    /// <summary>
    /// The two-click event focuses the camera on the hovered model; like OneClick, it first
    /// consumes a click that closed the texture file picker.
    /// </summary>
    void TwoClick()
    {
        if (Inspector.textureInspector.OpenFilePickerInTextureInspector)
        {
            Inspector.textureInspector.OpenFilePickerInTextureInspector = false;
            return;
        }

       
        if (_isPointerHoveringUIThisFrame)
            return;

        if(HandleSelectionManager._hoveredObject)
        cameraManager.GetCurrentBlenderCamera().FocusOnObject(HandleSelectionManager._hoveredObject.transform);
    }


    
    /// <summary>
    /// Sets the hovered model from a mouse raycast each frame. Nothing changes while the gizmo is
    /// in use; in Editor mode it also stops over UI, without a hierarchy, or while the pointer is
    /// inside the editor hierarchy panel, and in each of these cases the last hover stays.
    /// </summary>
    void UpdateHover()
    {
        if (editorGyzmo.IsBeingInteracted)
        {
            return;
        }

        if (_currentEditorMode == NftEditorMode.Editor)
        {
            if (_isPointerHoveringUIThisFrame)
                return;

            if (editorGyzmo.IsBeingInteracted)
            {
                if (editorGyzmo._isHovered)
                {
                    if (HandleSelectionManager._hoveredObject != null)
                    {
                        HandleSelectionManager.HandleModelHover(null);
                        hierarchyManager.HandleHierarchyHoverModels(null);
                        HandleSelectionManager._hoveredObject = null;
                    }
                }
                return;
            }
            if (hierarchyManager == null)
                return;
            if (hierarchyManager.currentHierarchy == null)
                return;

            if (hierarchyManager.GetEditorHierachyIfIsCurrent() != null)
            {
                if (hierarchyManager.GetEditorHierachyIfIsCurrent().InsideHierarchy)
                {
                    return;
                }
            }
        }

        Ray ray = cameraManager.UsedCamera.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;

        if (!_isPointerHoveringUIThisFrame && !editorGyzmo.IsBeingInteracted && Physics.Raycast(ray, out hit, maxRaycastDistance, editorLayerMask))
        {

            #region GARAGE GUIDE
            // In GuideSetup only default guide models are hovered; other hits are ignored and the
            // method returns.
            if (_currentEditorMode == NftEditorMode.GuideSetup)
            {
                if (hit.transform.gameObject)
                {
                    if (hit.transform.gameObject.TryGetComponent<LinkedGameObject>(out LinkedGameObject model))
                    {
                        if (guideModelsHandler.CheckIfIsDefault(model.LinkedObject))
                        {
                            guideModelsHandler.HandleGuideHover(model.LinkedObject);
                        }
                    }
                }
                return;
            }
            #endregion

            if (hit.transform.gameObject)
            {
                // The scene hover drives the hierarchy highlight only when no panel entry is
                // hovered, so panel hover takes precedence. A hit without a LinkedGameObject
                // changes nothing, and the previous hover stays.
                if (hit.transform.gameObject.TryGetComponent<LinkedGameObject>(out LinkedGameObject model))
                {
                    HandleSelectionManager.HandleModelHover(model);
                    if (!hierarchyManager.CheckIfTheresEntryHover())
                    {
                        hierarchyManager.HandleHierarchyHoverModels(hierarchyManager.GetHoverElementFromCurrentHierarchy(model));
                    }
                    
                    // Stored for OneClick and TwoClick to act on.
                    HandleSelectionManager._hoveredObject = model;
                    return;
                }

            }

        }
        else
        {
            #region GARAGE GUIDE
            if (_currentEditorMode == NftEditorMode.GuideSetup)
            {
                guideModelsHandler.HandleGuideHover(null);
                return;
            }
            #endregion

            // With no hit, hover is cleared in the editor hierarchy unless a panel entry is
            // hovered; in the object hierarchy it is also kept while the object selector UI is
            // hovered.
            if (hierarchyManager.GetEditorHierachyIfIsCurrent() != null)
            {
                if (!hierarchyManager.CheckIfTheresEntryHover())
                {
                    HandleSelectionManager.HandleModelHover(null);
                    hierarchyManager.HandleHierarchyHoverModels(null);
                    HandleSelectionManager._hoveredObject = null;
                }
            }

            if (hierarchyManager.GetObjectHierachyIfIsCurrent() != null)
            {
                if (!(objectSelector.VerifyIfIsHoverUI() || hierarchyManager.CheckIfTheresEntryHover()))
                {
                    HandleSelectionManager.HandleModelHover(null);
                    hierarchyManager.HandleHierarchyHoverModels(null);
                    HandleSelectionManager._hoveredObject = null;
                    return;
                }
            }
        }
    }

    #endregion
}
