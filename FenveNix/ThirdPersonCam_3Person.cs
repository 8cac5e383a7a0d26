using UnityEngine;

/// <summary>
/// The third-person character's cameras: one per view style, only the current one active.
/// </summary>
public class ThirdPersonCam_3Person : MonoBehaviour
{
    public enum CameraStyle
    {
        Basic,
        TopDown,
        SideScroll
    }

    public CameraStyle currentStyle;

    [SerializeField] private GameObject basicCamera;
    [SerializeField] private GameObject topDownCamera;
    [SerializeField] private GameObject sideScrollCamera;

    public void SwitchCameraStyle(CameraStyle newStyle)
    {
        basicCamera.SetActive(newStyle == CameraStyle.Basic);
        topDownCamera.SetActive(newStyle == CameraStyle.TopDown);
        sideScrollCamera.SetActive(newStyle == CameraStyle.SideScroll);
        currentStyle = newStyle;
    }
}
