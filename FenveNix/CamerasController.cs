/*
 * Cycles the player's view through first person, third person, top-down and side-scroll each time
 * the switch key is pressed, with a cooldown between switches. Each switch runs as a coroutine
 * wrapped in a screen fade from the shared FadeInOutCam instance. It fades to black, swaps the
 * active character, camera style and scene, moves the matching move point to a spawn position for
 * the new view, then fades back. Update polls the key every frame and also advances the cooldown
 * timer, which the coroutine resets once the screen is black.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CamerasController : MonoBehaviour
{
    //enum
    public enum CameraType
    {
        FPS, 
        ThirdPerson,
        TopDown,
        SideScroll
    }

    //public var
    public CameraType currentType;

    [SerializeField]
    private KeyCode switchCamera = KeyCode.V;
    [SerializeField]
    private ThirdPersonCam_3Person ThirdPersonController;
    [SerializeField]
    private GameObject ThirdPersonCharacter;
    [SerializeField]
    private GameObject FpsCharacter;
    [SerializeField]
    private GameObject FpsMovePoint;
    [SerializeField]
    private GameObject ThirdMovePoint;
    /// <summary>
    /// False from the key press until the cooldown elapses, which blocks a second switch while one
    /// is running or has just finished.
    /// </summary>
    private bool canSwitch;
    [SerializeField]
    private float cooldown;
    [SerializeField]
    private GameObject aimReticle;
    [SerializeField]
    private Animator standWeaponAnim;
    /// <summary>
    /// Counts cooldown seconds only while canSwitch is false.
    /// </summary>
    public float timer;

    // Start is called before the first frame update
    void Start()
    {
        // Every session starts in first person with the third-person character hidden, whatever
        // currentType was serialized as.
        ThirdPersonCharacter.SetActive(false);
        FpsCharacter.SetActive(true);
        currentType = CameraType.FPS;
        FpsMovePoint.transform.localPosition = NFTPreviewManager.instance.SpawnAt(currentType);
        canSwitch = true;
        // Overrides any inspector value, so the cooldown is always two seconds.
        cooldown = 2.0f;
        standWeaponAnim.speed = 0.2f;
    }

    // Update is called once per frame
    void Update()
    {
        CameraControllerMethod();
    }

    #region Camera

    /// <summary>
    /// Runs every frame before the key check, so a switch that unlocks this frame can be triggered
    /// in the same frame.
    /// </summary>
    private void Cooldown()
    {
        if (canSwitch == false)
        {
            timer += Time.deltaTime;
            if (timer >= cooldown)
            {
                canSwitch = true;
                timer = 0;
            }
        }
    }

    private void CameraControllerMethod()
    {
        Cooldown();
        // GetKeyDown is true only on the frame the key goes down, so holding the key starts just
        // one switch.
        if (Input.GetKeyDown(switchCamera) && canSwitch == true)
        {
            canSwitch = false;
            StartCoroutine(SwitchCamera());
        }
    }

    IEnumerator SwitchCamera()
    {
        // FadeIn reads getCurrentCamera before currentType changes below, so the caption names the
        // view being switched to.
        FadeInOutCam.instance.FadeIn();
        // Half a second matches the background fade: alpha rises at 2 per second and reaches full
        // black after about 0.5 s.
        yield return new WaitForSeconds(0.5f);
        // Drops the time counted during the fade so the full cooldown runs from here; a press at
        // t=0 starts the fade back at t=2.0 s and reopens switching at about t=2.5 s.
        timer = 0;
        switch (currentType)
        {
            // The order is fixed: FPS, ThirdPerson, TopDown, SideScroll, then back to FPS.
            // currentType is updated before SpawnAt so the position is looked up for the new view.
            case CameraType.FPS:
                aimReticle.SetActive(false);
                FpsCharacter.SetActive(false);
                ThirdPersonCharacter.SetActive(true);
                ThirdPersonController.SwitchCameraStyle(ThirdPersonCam_3Person.CameraStyle.Basic);
                currentType = CameraType.ThirdPerson;
                ThirdMovePoint.transform.localPosition = NFTPreviewManager.instance.SpawnAt(currentType);
                canSwitch = false;
                break;
            case CameraType.ThirdPerson:
                // From third person onward the same third-person character stays active; only its
                // camera style and the loaded scene change.
                NFTPreviewManager.instance.SwitchScene("PreviewTopDownWorld");
                ThirdPersonController.SwitchCameraStyle(ThirdPersonCam_3Person.CameraStyle.TopDown);
                currentType = CameraType.TopDown;
                ThirdMovePoint.transform.localPosition = NFTPreviewManager.instance.SpawnAt(currentType);
                standWeaponAnim.gameObject.SetActive(false);
                canSwitch = false;
                break;
            case CameraType.TopDown:
                NFTPreviewManager.instance.SwitchScene("PreviewSideWorld");
                ThirdPersonController.SwitchCameraStyle(ThirdPersonCam_3Person.CameraStyle.SideScroll);
                currentType = CameraType.SideScroll;
                ThirdMovePoint.transform.localPosition = NFTPreviewManager.instance.SpawnAt(currentType);
                ThirdMovePoint.transform.localEulerAngles = new Vector3(0, 90, 0);
                canSwitch = false;
                break;
            case CameraType.SideScroll:
                aimReticle.SetActive(true);
                NFTPreviewManager.instance.SwitchScene("Preview3DWorld");
                ThirdPersonCharacter.SetActive(false);
                FpsCharacter.SetActive(true);
                currentType = CameraType.FPS;
                FpsMovePoint.transform.localPosition = NFTPreviewManager.instance.SpawnAt(currentType);
                canSwitch = false;
                standWeaponAnim.gameObject.SetActive(true);
                break;
        }
        // Holds the screen black for 1.5 s after the swap before the background starts clearing.
        yield return new WaitForSeconds(1.5f);
        FadeInOutCam.instance.FadeOut();
    }

    /// <summary>
    /// Returns the label of the view that follows currentType in the cycle, not currentType itself;
    /// any other value gives Default View.
    /// </summary>
    public string getCurrentCamera()
    {
        switch (currentType)
        {
            case CameraType.FPS:
                return "Third Person View";
            case CameraType.ThirdPerson:
                return "Top Down View";
            case CameraType.TopDown:
                return "Side Scroll View";
            case CameraType.SideScroll:
                return "First Person View";
            default:
                return "Default View";
        }
    }
    #endregion
}
