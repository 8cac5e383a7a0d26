/*
 * Shows a model viewer in a UI RawImage by rendering a separately instantiated viewer prefab into
 * a RenderTexture. Awake sizes and creates the texture, spawns the prefab, and finds its
 * ModelLoader, the Camera under it and a camera controller under that camera. It then routes the
 * camera's output to the texture shown by the RawImage. Loading goes through the ModelLoader:
 * SetModel and LoadModelFromPath show the loader object, and the OnModelLoaded callback hides it
 * and records the model so Clear can destroy everything loaded.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Experimental.Rendering;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
[DisallowMultipleComponent]
public class UIModelView : MonoBehaviour, IDragHandler,
    IScrollHandler
{
    [SerializeField] GameObject modelViewerPrefab;
    [Space] public GameObject loaderObject;

    //Mouse events
    public bool needsInputToInteract;

    //Model
    [Tooltip("Being interactable means that the user can pan and zoom on this model viewer")]
    [Space]
    public bool interactable = true;

    [Space] [SerializeField]
    [Tooltip("If enabled the render texture will inherit the size of the UI element instead of the values defined below")]
    bool copyElementSize;

    [Space] [SerializeField] private int renderWidth = 512;
    [SerializeField] private int renderHeight = 512;

    //Runtime required references
    RenderTexture _linkedRenderTexture;
    Camera _modelCamera;
    ModelViewerCameraController _cameraController;
    RawImage _rawImage;

    private ModelLoader _modelLoader;
    public ModelLoader ModelLoader => _modelLoader;
    private List<GameObject> _loadedModelObjects;

    private void Awake()
    {
        _rawImage = GetComponent<RawImage>();
        if (!_rawImage)
        {
            Debug.LogError("Couldn't get the raw image component of this object!", gameObject);
        }

        //Set render size
        if (copyElementSize)
        {
            var elementSize = ((RectTransform)transform).rect.size;
            renderWidth = Mathf.RoundToInt(elementSize.x);
            // The size is read once in Awake and rounded, so a 300.4 × 199.6 rect gives a 300 ×
            // 200 texture; later layout changes do not resize it.
            renderHeight = Mathf.RoundToInt(elementSize.y);
        }

        // Eight-bit RGBA color with GraphicsFormat.None as the depth-stencil format, so the
        // texture has no depth buffer.
        _linkedRenderTexture = new RenderTexture(renderWidth, renderHeight, GraphicsFormat.R8G8B8A8_UNorm,
            GraphicsFormat.None);

        //Instantiate model viewer
        var viewerClone = Instantiate(modelViewerPrefab);

        //Retrieve the model loader component
        _modelLoader = viewerClone.GetComponent<ModelLoader>();
        if (!_modelLoader)
        {
            Debug.LogError("Couldn't find the 'ModelLoader' on the instantiated model viewer!", viewerClone);
        }

        _modelLoader.OnModelLoaded.AddListener(OnModelLoaded);

        // The lookups are chained: the camera is searched under the loader's object and the
        // controller under the camera, so the prefab must nest them that way.
        _modelCamera = _modelLoader.GetComponentInChildren<Camera>();
        if (!_modelCamera)
        {
            Debug.LogError("Couldn't find the 'Camera' on the instantiated model viewer!", viewerClone);
        }

        _cameraController = _modelCamera.GetComponentInChildren<ModelViewerCameraController>();
        if (!_cameraController)
        {
            Debug.LogError("Couldn't find the 'CameraMovementController' on the instantiated model viewer!", viewerClone);
        }

        _modelCamera.targetTexture = _linkedRenderTexture;
        _rawImage.texture = _linkedRenderTexture;

        _loadedModelObjects = new List<GameObject>();
    }

    public void Clear()
    {
        if (_loadedModelObjects != null)
        {
            foreach (var obj in _loadedModelObjects)
            {
                // Destroy takes effect at the end of the frame, while the list is emptied
                // immediately so a second Clear does not destroy the same objects again.
                Destroy(obj);
            }

            _loadedModelObjects.Clear();
        }
    }

    public void SetModel(GameObject newModel)
    {
        if (loaderObject)
        {
            loaderObject.SetActive(true);
        }

        // Loading is handed to the loader's file request, and the loading indicator is hidden
        // again in OnModelLoaded.
        _modelLoader.RequestFilePath();
    }

    public async UniTask<GameObject> LoadModelFromPath(string path)
    {
        if (loaderObject)
        {
            loaderObject.SetActive(true);
        }

        // Returns whatever ImportModel yields; the loading indicator is turned off by
        // OnModelLoaded, not here.
        return await _modelLoader.ImportModel(path);
    }

    #region IMouse_Events

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnScroll(PointerEventData eventData)
    {
    }

    #endregion

    void OnModelLoaded(GameObject loadedModelObject)
    {
        if (loaderObject)
        {
            loaderObject.SetActive(false);
        }

        _loadedModelObjects.Add(loadedModelObject);
    }
}
