/*
 * Drives a first-person rigidbody character. FixedUpdate turns the input axes into smoothed
 * velocities, pushes the rigidbody toward them and feeds the animator. LateUpdate yaws the body by
 * mouse X and pitches the camera by clamped mouse Y. Update decays recoil and applies it. Weapon
 * code calls RecoilWhileFiring, ResetRecoil and ChangeCameraRecoilValuesWhileADS, which share
 * currentRecoil with those loops. Movement and camera run only when an Animator was assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterController : MonoBehaviour
{
    [SerializeField] float AnimationBlendSpeed = 8.9f;
    /// <summary>
    /// Pitch limits in degrees for _xRotation; negative values look up, since moving the mouse up
    /// subtracts from the pitch.
    /// </summary>
    [SerializeField] float UpperLimit = -40f;
    [SerializeField] float BottomLimit = 70f;

    public WeaponSampleGameSettings gameSettings;

    [SerializeField] public float MouseSensitivity = 21.9f;

    const float _walkSpeed = 5f;
    /// <summary>
    /// Multiplies MouseSensitivity, so the default turn factor is 21.9 × 5 = 109.5 per axis unit
    /// per second.
    /// </summary>
    const float SensibilityMultiplier = 5f;

    [Header("Camera")]
    [SerializeField] private Transform CameraRoot;
    [SerializeField] private Transform Camera;

    [Header("Recoil")]
    private float CurrentHorizontalRecoil = 2f;
    private float CurrentVerticalRecoil = 2f;

    [HideInInspector] public float recoilRecoverySpeed = 5f;
    [HideInInspector] public Vector3 currentRecoil = Vector3.zero;
    [HideInInspector] public Vector2 BaseRecoil;

    Vector3 recoilAfterShoot = Vector3.zero;
    public float recoilSomethess = 2f;

    public Rigidbody _playerRigidbody;
    public Animator _animator;
    bool _hasAnimator;

    public float WeaponWeight;

    int _xVelHas;
    int _yVelHas;

    Vector2 _currentVelocity;

    float _xRotation;

    private void Start()
    {
        if (_animator != null)
        {
            _hasAnimator = true;   
        }

        // Hashing the parameter names once lets SetFloat skip string lookups on every physics
        // step.
        _xVelHas = Animator.StringToHash("X_Velocity");
        _yVelHas = Animator.StringToHash("Y_Velocity");
    }
    private void FixedUpdate()
    {
        Move();
    }
    private void LateUpdate()
    {
        CameraMovement();
    }


    private void Move()
    {
        // Without an Animator the character neither moves nor turns.
        if (!_hasAnimator) return;

        float adjustedSpeed = _walkSpeed;

        if (Input.GetAxis("Horizontal") == 0 && Input.GetAxis("Vertical") == 0)
        {
            adjustedSpeed = 0.1f;
        }

        // Heavier weapons slow the walk. With 4 kg and 0.05 per kg the factor is 1/(1 + 0.2) ≈
        // 0.83, so 5 becomes about 4.17; at zero weight the factor is 1.
        float weightFactor = 1f / (1f + WeaponWeight * gameSettings.WeightMovementModifierPerKG);
        adjustedSpeed *= weightFactor;

        // Each step moves AnimationBlendSpeed × fixedDeltaTime of the way to the target (8.9 ×
        // 0.02 ≈ 18% at Unity's default 50 Hz step), which eases starts and stops.
        _currentVelocity.x = Mathf.Lerp(_currentVelocity.x, Input.GetAxis("Horizontal") * adjustedSpeed, AnimationBlendSpeed * Time.fixedDeltaTime);
        _currentVelocity.y = Mathf.Lerp(_currentVelocity.y, Input.GetAxis("Vertical") * adjustedSpeed, AnimationBlendSpeed * Time.fixedDeltaTime);

        // Velocities are compared in local space, so x is strafe and z is forward. The
        // VelocityChange impulse equals the difference, so horizontal velocity matches the blended
        // target each step, while y is left untouched.
        var localVelocity = transform.InverseTransformVector(_playerRigidbody.velocity);
        var xVelDifference = _currentVelocity.x - localVelocity.x;
        var zVelDifference = _currentVelocity.y - localVelocity.z;

        _playerRigidbody.AddForce(transform.TransformVector(new Vector3(xVelDifference, 0, zVelDifference)), ForceMode.VelocityChange);

        _animator.SetFloat(_xVelHas, _currentVelocity.x);
        _animator.SetFloat(_yVelHas, _currentVelocity.y);
    }

    private void CameraMovement()
    {
        if (!_hasAnimator) return;

        var Mouse_X = Input.GetAxis("Mouse X");
        var Mouse_Y = Input.GetAxis("Mouse Y");

        // The camera follows CameraRoot's position each frame; only its rotation is computed here.
        Camera.position = CameraRoot.position;

        _xRotation -= Mouse_Y * (MouseSensitivity * SensibilityMultiplier) * Time.deltaTime;
        _xRotation = Mathf.Clamp(_xRotation, UpperLimit, BottomLimit);

        // The body, not the camera, takes the yaw, so the camera's local rotation holds only pitch
        // minus vertical recoil, plus the sideways recoil added below.
        Camera.localRotation = Quaternion.Euler(_xRotation - currentRecoil.x, 0, 0);

        transform.Rotate(Vector3.up, Mouse_X * (MouseSensitivity * SensibilityMultiplier) * Time.deltaTime);

        Camera.localRotation = Camera.localRotation * Quaternion.Euler(0, currentRecoil.y, 0);
    }

    private void Update()
    {
        // Recoil decays toward zero each frame. At recoilRecoverySpeed 5 and 60 fps, about 8% of
        // it goes per frame.
        currentRecoil = Vector3.Lerp(currentRecoil, Vector3.zero, Time.deltaTime * recoilRecoverySpeed);
        ApplyRecoil();
    }

    /// <summary>
    /// true loads the aiming-down-sights caps and false the hip caps; both are read through
    /// GameManager.Instance, which must exist.
    /// </summary>
    public void ChangeCameraRecoilValuesWhileADS(bool state)
    {
        if (state)
        {
            CurrentHorizontalRecoil = GameManager.Instance.weaponSampleGameSettings.maxCameraADSRecoilHorizontal;
            CurrentVerticalRecoil = GameManager.Instance.weaponSampleGameSettings.maxCameraADSRecoilVertical;
        }
        else
        {
            CurrentHorizontalRecoil = GameManager.Instance.weaponSampleGameSettings.maxCameraRecoilHorizontal;
            CurrentVerticalRecoil = GameManager.Instance.weaponSampleGameSettings.maxCameraRecoilVertical;
        }
    }

    public void RecoilWhileFiring(float RecoilIntensity)
    {
        float currMaxVertical = RecoilIntensity * CurrentVerticalRecoil;
        float currMaxHorizontal = RecoilIntensity * CurrentHorizontalRecoil;

        // Upward kick is intensity × vertical cap; sideways kick is random within ± intensity ×
        // horizontal cap. For example, intensity 0.5 with vertical cap 2 gives a kick of 1.
        Vector3 newRecoil = new Vector3(currMaxVertical, Random.Range(-currMaxHorizontal, currMaxHorizontal), 0);
        // Lerp toward recoilAfterShoot + newRecoil adds newRecoil scaled by the clamped t, so one
        // shot never adds more than its full kick.
        recoilAfterShoot = Vector3.Lerp(recoilAfterShoot, recoilAfterShoot + newRecoil, Time.deltaTime * GameManager.Instance.weaponSampleGameSettings.CameraRecoilSmoothFactor);

        // The accumulated recoil is capped. With vertical cap 2, x stays within -2..2 however many
        // shots land.
        recoilAfterShoot.x = Mathf.Clamp(recoilAfterShoot.x, -CurrentVerticalRecoil * 1f, CurrentVerticalRecoil * 1f);
        recoilAfterShoot.y = Mathf.Clamp(recoilAfterShoot.y, -CurrentHorizontalRecoil * 1f, CurrentHorizontalRecoil * 1f);
        // This overwrites whatever Update's decay left in currentRecoil.
        currentRecoil = recoilAfterShoot;
    }

    private void ApplyRecoil()
    {

        Quaternion currentRotation = Camera.localRotation;
        // Negating x pitches the camera up for positive vertical recoil.
        Quaternion recoilRotation = Quaternion.Euler(-currentRecoil.x, currentRecoil.y, 0);
        Camera.localRotation = currentRotation * recoilRotation;
    }

    public void ResetRecoil()
    {
        // Eases the shot accumulator toward zero. Update decays only currentRecoil, so without
        // this call the next RecoilWhileFiring resumes from the old recoilAfterShoot.
        recoilAfterShoot = Vector3.Lerp(recoilAfterShoot, Vector3.zero, Time.deltaTime * recoilRecoverySpeed);
        currentRecoil = recoilAfterShoot;
    }

    public void SetFieldOfView(float fov)
    {
        // Looks up the Camera component on the Camera transform on every call.
        Camera.GetComponent<Camera>().fieldOfView = fov;
    }
}
