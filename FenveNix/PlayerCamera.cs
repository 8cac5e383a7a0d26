using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    [Header("General Stuff")]
    public float sensX;
    public float sensY;
    public Transform orientation;
    /// <summary>
    /// Pitch and yaw accumulate across frames; only pitch is clamped, so yaw grows without bound.
    /// </summary>
    float xRotation;
    float yRotation;

    // Start is called before the first frame update
    void Start()
    {
        // A locked cursor stays centred, so raw mouse deltas keep coming at the screen edge.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        // Matches the zero starting angles, so the first Update causes no snap.
        transform.rotation = Quaternion.identity;
    }

    // Update is called once per frame
    void Update()
    {
        // Get Mouse Input
        float mouseX = Input.GetAxisRaw("Mouse X") * Time.deltaTime * sensX;
        float mouseY = Input.GetAxisRaw("Mouse Y") * Time.deltaTime * sensY;

        // Adds Mouse Input x and y positions as the Yaw and Pitch Rotations
        yRotation += mouseX;
        xRotation -= mouseY;

        // Clamps the X Rotation so it cannot look around full 360 degrees, but instead between -90 and 90 degrees
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);

        // Rotates Camera Object (Yaw and Pitch)
        transform.rotation = Quaternion.Euler(xRotation, yRotation, 0);
        // Rotates Orientation Object only Yaw (makes character rotate)
        orientation.rotation = Quaternion.Euler(0, yRotation, 0);
    }
}
