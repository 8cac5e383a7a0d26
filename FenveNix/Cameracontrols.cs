/*
 * Moves and turns a camera each frame from mouse and keyboard input. The scroll wheel moves it
 * along its view direction, the right button looks around while WASD or the arrow keys move it,
 * Alt with the left button orbits a point ahead of it, and the middle button drags it sideways.
 * Input is skipped while the pointer is over a UI element, and releasing a button unlocks the
 * cursor and shows it. Looking around and orbiting share yRot and xRot, and ModelWasLoaded adds
 * one child camera that draws the TransparentFX layer over the main image.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class CameraControls : MonoBehaviour
{
    /// <summary>
    /// Signed move distance for this frame's scroll: a wheel delta of 1 with scrollModifier 0.5
    /// gives 0.5 units forward.
    /// </summary>
    float camStep;
    /// <summary>
    /// Yaw and pitch, in degrees, added up by looking around and reset by orbiting.
    /// </summary>
    float yRot;
    float xRot;
    public float scrollModifier;
    public float panSensitivity;
    public float orbitSensitivity;
    public float moveSensitivity;
    /// <summary>
    /// If left unset, Start first tries a Camera on this object and then the object tagged
    /// MainCamera.
    /// </summary>
    [SerializeField] Camera mainCamera;
    Camera gizmoCamera;

    void Start()
    {
        if (mainCamera == null)
            mainCamera = GetComponent<Camera>();
        if(mainCamera == null)
            mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
    }
    void Update()
    {
        // Every input branch is gated on flag, which ModelWasLoaded also sets to true.
        if (flag)
        {
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                if (Input.mouseScrollDelta.y != 0f)
                {
                    camStep = Input.mouseScrollDelta.y * scrollModifier;
                    CameraScrollMovement();
                }
            }
            // The else branch runs even over UI, so a release there still unlocks the cursor.
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButton(1))
            {
                CameraPanningMovement();
            }
            else if (Input.GetMouseButtonUp(1))
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && Input.GetKey(KeyCode.LeftAlt) && Input.GetMouseButton(0))
            {
                CameraOrbitMovement();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && Input.GetMouseButton(2))
            {
                CameraBasicMovement();
            }
            else if (Input.GetMouseButtonUp(2))
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }
    }
    /// <summary>
    /// A negative step moves backward by its size, so camStep -2 moves 2 units back, and zero
    /// leaves the position unchanged.
    /// </summary>
    public void CameraScrollMovement()
    {
        Transform camTransform = mainCamera.transform;
        Vector3 pos = camTransform.position;
        Vector3 forw = Vector3.zero;
        if (camStep > 0)
        {
            forw = camTransform.forward;
            pos = camTransform.position + forw.normalized * Mathf.Abs(camStep);
        }
        else if (camStep < 0)
        {
            forw = camTransform.forward * -1;
            pos = camTransform.position + forw.normalized * Mathf.Abs(camStep);
        }
        mainCamera.transform.position = pos;
    }
    public void CameraPanningMovement()
    {
        Cursor.lockState = CursorLockMode.Locked;
        // Multiplying by deltaTime keeps the turn rate per second the same at any frame rate.
        float MouseX = Input.GetAxisRaw("Mouse X") * Time.deltaTime * panSensitivity;
        float MouseY = Input.GetAxisRaw("Mouse Y") * Time.deltaTime * panSensitivity;
        yRot += MouseX;
        // Subtracting means moving the mouse up lowers the pitch angle, so the view tilts up.
        xRot -= MouseY;
        // This sets the whole rotation from the two angles, with roll always zero.
        mainCamera.transform.rotation = Quaternion.Euler(xRot, yRot, 0f);
        KeysBasicMovement();
    }
    public void CameraOrbitMovement()
    {
        Cursor.lockState = CursorLockMode.Locked;
        float MouseX = Input.GetAxisRaw("Mouse X") * Time.deltaTime * orbitSensitivity;
        float MouseY = Input.GetAxisRaw("Mouse Y") * Time.deltaTime * orbitSensitivity;
        // Reading the angles back lets a later look-around start from where the orbit left the
        // camera.
        yRot = mainCamera.transform.rotation.eulerAngles.y;
        xRot = mainCamera.transform.rotation.eulerAngles.x;
        // The pivot is fixed 2 units in front of the camera.
        Vector3 center = mainCamera.transform.position + mainCamera.transform.forward * 2;

        mainCamera.transform.RotateAround(center, Vector3.up, MouseX);
        mainCamera.transform.RotateAround(center, mainCamera.transform.right, MouseY);
        // LookAt keeps the camera aimed at the pivot after both turns.
        mainCamera.transform.LookAt(center);
    }
    public void CameraBasicMovement()
    {
        Cursor.lockState = CursorLockMode.Locked;
        float MouseX = Input.GetAxisRaw("Mouse X") * Time.deltaTime * moveSensitivity;
        float MouseY = Input.GetAxisRaw("Mouse Y") * Time.deltaTime * moveSensitivity;
        // The move is negated so the scene follows the drag: dragging right moves the camera left.
        Vector3 mov = mainCamera.transform.right.normalized * -MouseX + mainCamera.transform.up.normalized * -MouseY;
        mainCamera.transform.position = mainCamera.transform.position + mov;
    }
    /// <summary>
    /// Holding opposite keys cancels out; moveSensitivity 5 at deltaTime 0.02 moves 0.1 units per
    /// frame.
    /// </summary>
    public void KeysBasicMovement()
    {
        float hori = 0;
        if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            hori -= moveSensitivity * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            hori += moveSensitivity * Time.deltaTime;
        }
        float vert = 0;
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            vert += moveSensitivity * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            vert -= moveSensitivity * Time.deltaTime;
        }
        // Forward includes pitch, so W moves along the tilted view, not only across the ground.
        Vector3 mov = mainCamera.transform.right.normalized * hori + mainCamera.transform.forward.normalized * vert;
        mainCamera.transform.position = mainCamera.transform.position + mov;
    }
    void ModelWasLoaded()
    {
        flag = true;
        // The check creates the gizmo camera only on the first call.
        if (!gizmoCamera)
        {
            gizmoCamera = new GameObject("GizmoCamera").AddComponent<Camera>();
            gizmoCamera.transform.parent = mainCamera.transform;
            gizmoCamera.transform.localPosition = Vector3.zero;
            gizmoCamera.transform.localRotation = Quaternion.identity;
            gizmoCamera.transform.localScale = Vector3.one;
            // Clearing only depth lets this camera draw on top of the main camera's image.
            gizmoCamera.clearFlags = CameraClearFlags.Depth;
            gizmoCamera.cullingMask = LayerMask.GetMask("TransparentFX");
        }
    }
    bool flag = true;
}
