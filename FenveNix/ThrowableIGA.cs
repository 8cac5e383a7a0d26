/*
 * Lets the player charge and throw a grenade-like object. Holding the left mouse button grows the
 * throw speed and draws a predicted arc, and releasing it spawns a physics copy driven by
 * ProjectileIGA. Unlike the gun classes, it derives directly from IGA and polls input itself in
 * Update. SetIGADependencies must run before input is handled, because it sets weaponManager, the
 * camera transform and the projectile type that both the throw and the preview use.
 */
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using UnityEngine;

public class ThrowableIGA : IGA
{
    #region Default
    public ThrowableDefaultData ProprietiesData;
    public GrenadePuppet IGAPartsData;
    public WeaponSampleGameSettings weaponSampleGameSettings;
    public WeaponManager weaponManager;
    public UIManager UIManager;

    [HideInInspector] public WeaponPuppetParts weaponParts;
    [HideInInspector] public AudioSource weaponAudioSource;

    /// <summary>
    /// Camera transform whose forward vector sets the direction of both the preview and the actual
    /// throw.
    /// </summary>
    private Transform Cam = default;

    #endregion

    #region UnityMethods
    void Update()
    {
        HandleThrowableInputs();
    }
    #endregion
    /// <summary>
    /// Loads the throwable's data and parts, and finds the scene's WeaponManager when given one. It
    /// adds a new AudioSource on every call, maps the type string to a projectile type and sets the
    /// character's weapon weight to this item's weight.
    /// </summary>
    public override void SetIGADependencies<T>(T dependencie_One)
    {
        ProprietiesData = GetComponent<ThrowableDefaultData>();
        IGAPartsData = GetComponent<GrenadePuppet>();

        if (dependencie_One is WeaponManager)
        {
            weaponManager = FindAnyObjectByType<WeaponManager>();
        }

        weaponAudioSource = gameObject.AddComponent<AudioSource>();
        weaponSampleGameSettings = GameManager.Instance.weaponSampleGameSettings;
        this.UIManager = global::UIManager.Instance;
        Cam = weaponManager.MainCamera.transform;
        SetThrowableType(ProprietiesData.ThrowableType);
        weaponManager.gameManager.characterController.WeaponWeight = ProprietiesData.Weight;
    }

    private void Start()
    {
        SetWeaponDependencies();
    }

    public void SetWeaponDependencies()
    {
        weaponParts = transform.parent.GetComponent<WeaponPuppetParts>();
    }

    [Header("DEBUG")]
    private float ThrowForce = 10f;
    /// <summary>
    /// Added to the camera forward before normalizing, which gives the throw an upward lift: a
    /// level forward (0,0,1) becomes (0,1,1)/√2, about 45° up.
    /// </summary>
    private Vector3 ThrowDirection = new Vector3(0, 1, 0);

    [Header("Throwable Information")]
    public ProjectileType projectiletype;

    /// <summary>
    /// Unknown strings leave projectiletype and ThrowDirection unchanged. Only "Throwable" removes
    /// the upward lift, so that type leaves straight along the camera forward.
    /// </summary>
    private void SetThrowableType(string type)
    {
        switch (type)
        {
            case "Frag":
                projectiletype = ProjectileType.Frag;
                break;
            case "Flash":
                projectiletype = ProjectileType.Flash;
                break;
            case "Smoke":
                projectiletype = ProjectileType.Smoke;
                break;
            case "Throwable":
                projectiletype = ProjectileType.Throwable;
                ThrowDirection = new Vector3(0,0,0);
                break;
        }
    }

    private void ThrowObject(float force)
    {
        // Clones this whole object at its current position, then strips the components that would
        // make the clone act as a held throwable, so the clone only flies and runs the projectile
        // logic.
        GameObject throwable = Instantiate(this.gameObject, transform.position, Quaternion.identity);

        if (throwable.GetComponent<ThrowableIGA>() != null) { Destroy(throwable.GetComponent<ThrowableIGA>()); }
        if (throwable.GetComponent<ThrowableDefaultData>() != null) { Destroy(throwable.GetComponent<ThrowableDefaultData>()); }
        if (throwable.GetComponent<GrenadePuppet>() != null) { Destroy(throwable.GetComponent<GrenadePuppet>()); }
        if (throwable.GetComponent<AssetData>() != null) { Destroy(throwable.GetComponent<AssetData>()); }

        var ProjectileScript = throwable.AddComponent<ProjectileIGA>();
        ProjectileScript.InitializeProjectileInformation(
            weaponManager, 
            projectiletype, 
            ProprietiesData.Damage, 
            ProprietiesData.DamagePerSecond, 
            ProprietiesData.EffectDuration, 
            ProprietiesData.ExplosionRadius, 
            weaponSampleGameSettings.DamageInAreaRadius, 
            ProprietiesData.Damage / 2f, 
            1f, 
            ProprietiesData.TimeToExplode, 
            weaponManager.ExplosionPrefab,
            ProprietiesData.ExplosionSound);
        // Mass does not affect the launch, because VelocityChange applies the force directly as
        // velocity; the high angular drag keeps the clone from spinning much.
        Rigidbody rb = throwable.AddComponent<Rigidbody>();
        var collider = throwable.AddComponent<SphereCollider>();
        collider.radius = 0.2f;

        Vector3 forceDirection = (Cam.forward + ThrowDirection).normalized;

        rb.mass = 5f;
        rb.drag = 0.05f;
        rb.angularDrag = 500;

        // With VelocityChange the launch speed equals force, the same speed the preview uses. The
        // drawn arc therefore matches the real flight apart from drag and collisions.
        rb.AddForce(forceDirection * force, ForceMode.VelocityChange);
       
    }

    private bool isCharging = false;

    public float chargeTime;

    private void HandleThrowableInputs()
    {

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            isCharging = true;
            chargeTime = 0f;
            weaponManager.throwLineRenderer.enabled = true; // Show the trajectory line
        }

        if (isCharging)
        {

            chargeTime += Time.deltaTime;

            Vector3 forceDirection = (Cam.transform.forward + ThrowDirection).normalized;
            // Speed is chargeTime × 10, capped at 20: a 0.5 s hold gives 5, and any hold of 2 s or
            // more gives 20.
            Vector3 velocity = forceDirection * Mathf.Min(chargeTime * ThrowForce, ThrowForce * 2f);

            ShowTrajectory(transform.position, velocity);
        }

        if (Input.GetKeyUp(KeyCode.Mouse0))
        {

            ThrowObject(Mathf.Min(chargeTime * ThrowForce, ThrowForce * 2f)); // Charge range: up to 2x throw force
            isCharging = false;
            weaponManager.throwLineRenderer.enabled = false; // Hide the trajectory line
        }
    }

    /// <summary>
    /// Plots 100 points of the drag-free ballistic path origin + v·t + ½·g·t² at 0.1 s steps,
    /// covering 9.9 s of flight. It ignores collisions, so the line can pass through geometry.
    /// </summary>
    private void ShowTrajectory(Vector3 origin, Vector3 velocity)
    {
        Vector3[] points = new Vector3[100];
        weaponManager.throwLineRenderer.positionCount = points.Length;

        for (int i = 0; i < points.Length; i++)
        {
            float t = i * 0.1f; // Adjust time step for precision
            points[i] = origin + velocity * t + 0.5f * Physics.gravity * t * t;
        }

        weaponManager.throwLineRenderer.SetPositions(points);
    }
}
