using UnityEngine;

/// <summary>
/// Holds the editor's camera and the orbit controller that moves it.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public Camera UsedCamera;

    [SerializeField] private BlenderCamera blenderCamera;

    /// <summary>
    /// The orbit controller of the used camera, added to it the first time it is asked for.
    /// </summary>
    public BlenderCamera GetCurrentBlenderCamera()
    {
        if (blenderCamera == null)
        {
            blenderCamera = UsedCamera.GetComponent<BlenderCamera>() ?? UsedCamera.gameObject.AddComponent<BlenderCamera>();
        }
        return blenderCamera;
    }
}
