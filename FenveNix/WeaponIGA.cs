using System.Collections;
using System.Collections.Generic;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// T holds the item's weapon statistics, R its model parts; subclasses fill ProprietiesData and
/// IGAPartsData in SetWeaponDependencies.
/// </summary>
public abstract class WeaponIGA<T, R> : IGA where T : WeaponDefaultData where R : ObjectPuppet
{
    // Sample Variables
    [Header("IGA Variables")]
    public WeaponSampleGameSettings weaponSampleGameSettings;
    public WeaponManager weaponManager;
    public UIManager UIManager;

    [HideInInspector] public Vector3 ADSInitialPosition;
    [HideInInspector] public Vector3 recoilOffset;
    [HideInInspector] public Coroutine shootCoroutine;
    [HideInInspector] public ParticleSystem muzzleFlashParticles;
    [HideInInspector] public ParticleSystem hitEffectParticles;
    [HideInInspector] public Transform ADSPosition;
    [HideInInspector] public bool isAiming = false;
    [HideInInspector] public float currentWeaponRecoilVertical = 0;
    [HideInInspector] public float currentWeaponRecoilHorizontal = 0;

    public WeaponPuppetParts weaponParts;
    public AudioSource weaponAudioSource;

    private List<MeshRenderer> weaponRenderers;
    [HideInInspector] public bool isReloading = false;
    [HideInInspector] public float CurrentAmmoInWeaponMagazine;
    [HideInInspector] public float MaxAmmo = Mathf.Infinity;
    [HideInInspector] public Camera Camera;

    [Header("DEBUG")]
    public bool ShouldUseEffect = true;
    public float AnimationManualDEBUG = 2f;

    // Protected Variables
    protected T ProprietiesData;
    protected R IGAPartsData;

    //Abstract Methods
    public abstract void SetWeaponDependencies();

    #region UNITY METHODS
    void Start()
    {
        // Must run before the weight is read below, since ProprietiesData is null until the
        // subclass sets it.
        SetWeaponDependencies();
        
        // Set Weapon Dependencies
        weaponManager.gameManager.characterController.WeaponWeight = ProprietiesData.Weight;
    }

    private void Awake()
    {
        // Awake runs before Start, so the renderer list exists before any aiming code hides the
        // model; only direct children are collected.
        SetWeaponRenderers();
    }

    void Update()
    {
        HandleWeaponInputs();
    }
    #endregion
    /// <summary>
    /// Handle the weapon Inputs if the player is controlling that spectific weapon
    /// </summary>
    public abstract void HandleWeaponInputs();

    public WeaponMechanism GetMechanism(string name)
    {
        switch (name)
        {
            case "Auto":
                return WeaponMechanism.Auto;
            case "Semi-Auto":
                return WeaponMechanism.SemiAuto;
            case "Manual":
                return WeaponMechanism.Manual;
            default:
                return WeaponMechanism.None;
        }
    }

    #region Sample Methods
    /// <summary>
    /// Get the Weapon renderers to EnableRender() when is aiming with scopes
    /// </summary>
    private void SetWeaponRenderers()
    {
        weaponRenderers = new List<MeshRenderer>();

        foreach (Transform obj in transform)
        {
            if (obj.GetComponent<MeshRenderer>() != null)
            {
                weaponRenderers.Add(obj.GetComponent<MeshRenderer>());
            }
        }
    }
    
    /// <summary>
    /// Make the weapon unvisible 
    /// </summary>
    /// <param name="state"></param>
    private void EnableRenderers(bool state)
    {
        foreach (var renderer in weaponRenderers)
        {
            if (renderer != null)
            {
                renderer.enabled = state;
            }
        }
    }
    /// <summary>
    /// Initialize events of weapon animation
    /// </summary>
    /// <param name="MaxCartigeAmmo">Max ammo in a gun magazin</param>
    /// <param name="ReloadSpeed">Reload speed (Animation event)</param>
    public void InitializeWeaponEventsOnAnimator(int MaxCartigeAmmo, float ReloadSpeed)
    {
        // Weapons without an animator get no reload event, so ReloadWeapon is their only path to
        // refill ammo.
        if (weaponParts.puppetAnimator == null) return;
        //Set Weapon events
        weaponParts.ReloadWeapon.AddListener(() => ReloadWeaponLogic(MaxCartigeAmmo));
        // Each call adds another listener, so calling this twice makes one animation event reload
        // twice.
        weaponParts.puppetAnimator.SetFloat(weaponParts.RELOADSPEED_STRING, ReloadSpeed);
    }

    /// <summary>
    /// Initialize the Weapon effect(Muzzle flash, hit text), Recoil curne & reload SFX
    /// </summary>
    public void InitializeWeaponEffectsAndSounds(Transform BulletExit)
    {
        // Effects
        muzzleFlashParticles = Instantiate(weaponManager.MuzzleFlash, BulletExit);
        muzzleFlashParticles.transform.localPosition = Vector3.zero;
        muzzleFlashParticles.transform.localEulerAngles = Vector3.zero;
        hitEffectParticles = Instantiate(weaponManager.HitEffect, BulletExit);
        hitEffectParticles.transform.localPosition = Vector3.zero;
        hitEffectParticles.transform.localEulerAngles = Vector3.zero;

        // ADS
        ADSPosition = weaponManager.ADSPosition;
        // Captured once so WeaponADS can lerp back to the resting position when aiming stops.
        ADSInitialPosition = ADSPosition.localPosition;

        //Audio Source
        weaponAudioSource = gameObject.AddComponent<AudioSource>();

        //Sample Manager Settings
        weaponSampleGameSettings = GameManager.Instance.weaponSampleGameSettings;
        UIManager = UIManager.Instance;
    }
    
    /// <summary>
    /// Shoot logic
    /// </summary>
    /// <param name="MaxRange">Max Range of that weapon</param>
    /// <param name="RecoilIntensity">Recoil intensity that will be multiplied with the curve on weaponSampleGameSettings</param>
    /// <param name="FireRate">Fire Rate</param>
    /// <param name="BulletPerShoot">Bullets per shoot</param>
    /// <param name="BulletExit">Bullet exit point</param>
    /// <param name="WeaponDamage">Damage of that spectific weapon</param>
    /// <param name="shootSound"></param>
    public void Shoot(float MaxRange, float RecoilIntensity, float FireRate, int BulletPerShoot, Transform BulletExit, float WeaponDamage, AudioClip shootSound, float Accuracy, float DamageOverTime, float EffectDuraction, float DamageInArea, float BulletSpread, string WeaponMechanism = "")
    {
        // Only one burst runs at a time; calls during the cooldown are ignored, which enforces the
        // fire rate.
        if (shootCoroutine == null)
        {
            shootCoroutine = StartCoroutine(ShootingLogic(MaxRange, RecoilIntensity, FireRate, BulletPerShoot, BulletExit, WeaponDamage, shootSound, Accuracy, DamageOverTime, EffectDuraction, DamageInArea, BulletSpread, WeaponMechanism));
        }
    }
    
    /// <param name="MaxRange">Max Range of that weapon</param>
    /// <param name="RecoilIntensity">Recoil intensity that will be multiplied with the curve on weaponSampleGameSettings</param>
    /// <param name="FireRate">Fire Rate</param>
    /// <param name="BulletPerShoot">Bullets per shoot</param>
    /// <param name="BulletExit">Bullet exit point</param>
    /// <param name="WeaponDamage">Damage of that spectific weapon</param>
    /// <param name="shootSound"></param>
    /// <returns></returns>
    public virtual IEnumerator ShootingLogic(float MaxRange, float RecoilIntensity, float FireRate, int BulletPerShoot, Transform BulletExit, float WeaponDamage, AudioClip shootSound, float Accuracy, float DamageOverTime, float EffectDuraction, float DamageInArea, float BulletSpread, string WeaponMechanism = "")
    {
        List<TrailRenderer> trails = new List<TrailRenderer>();
        for (int i = 0; i < BulletPerShoot; i++)
        {
            // Stops a multi-pellet shot early when the magazine empties mid-burst.
            if (CurrentAmmoInWeaponMagazine == 0)
            {
                break;
            }

            //Get "Center" position with the camera
            RaycastHit firstHit;
            float firstPointHitDistance = 0;
            // Rays reach past MaxRange so shots in the falloff band can still hit, out to the
            // same range at which CalculateDamage reaches zero.
            float raycastDistance = MaxRange + (MaxRange * weaponSampleGameSettings.DamageFallOffRangeModifier);
            if (Physics.Raycast(Camera.transform.position, Camera.transform.forward, out firstHit, raycastDistance))
            {
                // Stays 0 when the centre ray hits nothing, which collapses the spread radius to
                // zero and fires straight ahead.
                firstPointHitDistance = Vector3.Distance(Camera.transform.position, firstHit.point);
            }

            //Get Hit point with the weapon bulletExit
            RaycastHit hit;
            // The spread ray starts at the camera, not at BulletExit; BulletExit only places the
            // trail and effects.
            var accuracyDirection = Accuracy_Direction(Camera.transform.TransformDirection(Vector3.forward), Accuracy, firstPointHitDistance, BulletSpread);

            // Create the shot trace effect
            var trail = Instantiate(original: weaponManager.TrailEffect, BulletExit.transform.position, Quaternion.identity) as TrailRenderer;
            trails.Add(trail);
            trail.AddPosition(BulletExit.transform.position);

            // Emit particle system
            muzzleFlashParticles.Emit(1);
            weaponAudioSource.PlayOneShot(shootSound);
            weaponManager.gameManager.characterController.RecoilWhileFiring(RecoilIntensity);
            ApplyWeaponRecoil(RecoilIntensity);

            if (Physics.Raycast(Camera.transform.position, accuracyDirection, out hit, raycastDistance))
            {
                // Logs the centre ray's distance, not this spread ray's.
                Debug.Log($"Point Hit distance -> {firstHit.distance.ToString()}");

                //Apply Damage to Enemy
                if (hit.transform.gameObject.GetComponent<IDamageable>() != null)
                {
                    IDamageable enemyHit = hit.transform.gameObject.GetComponent<IDamageable>();

                    // Damage over time is applied before the direct hit; DealDamageInArea below
                    // hits the same target again if it lies in the sphere.
                    if (ShouldUseEffect) { enemyHit.ApplyDamageOverTime(DamageOverTime, EffectDuraction); }
                    var damage = CalculateDamage(hit.distance, MaxRange, WeaponDamage);

                    var popup = Instantiate(weaponManager.DamagePopupPrefab);
                    popup.GetComponent<DamagePopup>().UpdateText(damage.ToString());
                    popup.transform.position = hit.point;

                    enemyHit.TakeDamage(damage);
                }

                //Area Damage
                DealDamageInArea(hit.point, DamageInArea, DamageOverTime, EffectDuraction);

                // Add hit effect particles
                hitEffectParticles.transform.position = hit.point;
                hitEffectParticles.transform.forward = hit.normal;
                hitEffectParticles.Emit(1);

                // Move the trail render to hit position
                trail.transform.position = hit.point;
            }
            else
            {
                // The miss end is placed 1000 units along the shot direction from the camera.
                Debug.DrawLine(BulletExit.position, Camera.transform.position + accuracyDirection * 1000, Color.red, 2f);
                trail.transform.position = Camera.transform.position + accuracyDirection * 1000;
                Debug.Log("Did not Hit");
            }

            // Ammo is a float but compared to 0 exactly; whole-number decrements keep that exact.
            CurrentAmmoInWeaponMagazine--;
            EventManager.OnUpdateBulletInformation(Mathf.RoundToInt(CurrentAmmoInWeaponMagazine), MaxAmmo);
        }

        //Fire Rate Cooldown
        if (GetMechanism(WeaponMechanism) == global::WeaponMechanism.Manual)
        {
            yield return new WaitForSeconds(AnimationManualDEBUG);
        }
        else
        {
            // FireRate is rounds per minute: 600 RPM gives 1 / (600 / 60) = 0.1 s between bursts.
            yield return new WaitForSeconds(1f / (FireRate / 60f));
        }

        //Destroy trails
        foreach (var trail in trails)
        {
            // Trails live only for the cooldown, so they vanish sooner at high fire rates.
            Destroy(trail.gameObject);
        }
        trails.Clear();

        shootCoroutine = null;
    }
    
    /// <summary>
    /// Chance to add accuracy to bullet, this function can be used to simulate bullet speard or something similar.
    /// </summary>
    /// <param name="centerDirection"></param>
    /// <param name="AccuracyValue">Value of accuracy of spectific weapon</param>
    /// <param name="currenthitDistance">The distance from the bullet exit point to the physic object</param>
    /// <param name="bulletSpread">The bullet speard angle</param>
    /// <returns>Default direction combine with a res of accuracy and the 'speard direction' merged with the 'speard offset'</returns>
    public Vector3 Accuracy_Direction(Vector3 centerDirection, float AccuracyValue, float currenthitDistance, float bulletSpread)
    {
        var computedAccuracy = AccuracyValue / 100;

        // Accuracy is a percentage. Random.Range(int, int) excludes the max, so the roll is 0.01
        // to 0.99: accuracy 100 always hits centre, 0 never does.
        if (Random.Range(1, 100) / 100f < computedAccuracy) { return centerDirection; }

        var res = (float)(1 - computedAccuracy);
        // Radius grows with target distance and spread, shrinks with accuracy: at 30 m, 10
        // degrees, accuracy 50 it is 30 * sin(5 deg) * 0.5 / 30, about 0.044.
        float maxRadius = currenthitDistance * Mathf.Sin(bulletSpread / 2f * Mathf.Deg2Rad) * res;
        maxRadius /= 30f;

        float angle = Random.Range(0f, 2f * Mathf.PI);
        // Square root of the random value spreads points evenly over the disc instead of bunching
        // at the centre.
        float distance = Mathf.Sqrt(Random.Range(0f, 1f)) * maxRadius;

        float offsetX = Mathf.Cos(angle) * distance;
        float offsetY = Mathf.Sin(angle) * distance;

        // The offset is added in the plane perpendicular to the center direction, so spread shape
        // does not change with facing direction.
        return centerDirection + Quaternion.LookRotation(centerDirection) * new Vector3(offsetX, offsetY, 0f);
    }

    /// <summary>
    /// Make the logic for reloading a gun
    /// </summary>
    /// <param name="MaxCartigeAmmo">Amount of max ammo in the current cartige</param>
    public void ReloadWeaponLogic(int MaxCartigeAmmo)
    {
        // Only the rounds missing from the magazine come out of the reserve; with MaxAmmo at
        // Infinity the reserve never runs out and nothing clamps it below zero.
        MaxAmmo -= (MaxCartigeAmmo - CurrentAmmoInWeaponMagazine);
        CurrentAmmoInWeaponMagazine = MaxCartigeAmmo;
        EventManager.OnUpdateBulletInformation(Mathf.RoundToInt(CurrentAmmoInWeaponMagazine), MaxAmmo);

        isReloading = false;
    }

    public virtual void ApplyWeaponRecoil(float RecoilIntensity)
    {
        // Horizontal recoil drives local Y and vertical recoil drives negative Z, matching how
        // ApplyRecoil moves the grandparent transform.
        recoilOffset += new Vector3(0, (currentWeaponRecoilHorizontal / 10) * RecoilIntensity, -(currentWeaponRecoilVertical / 10) * RecoilIntensity);

        recoilOffset.y = Mathf.Clamp(recoilOffset.y, -(currentWeaponRecoilHorizontal * 2) * RecoilIntensity, (currentWeaponRecoilHorizontal * 2) * RecoilIntensity);  // Limita o recuo horizontal
        // The Z limit is asymmetric: up to twice the vertical value backwards but only once
        // forwards.
        recoilOffset.z = Mathf.Clamp(recoilOffset.z, -(currentWeaponRecoilVertical * 2) * RecoilIntensity, currentWeaponRecoilVertical * RecoilIntensity);  // Limita o recuo vertical
    }

    public virtual void ApplyRecoil()
    {
        if (weaponSampleGameSettings == null)
            return;
        // Suaviza o recuo gradualmente de volta à posição original
        recoilOffset = Vector3.Lerp(recoilOffset, Vector3.zero, Time.deltaTime * weaponSampleGameSettings.recoilSmoothness);

        // Aplica o recuo ajustado pela suavidade
        transform.parent.transform.parent.localPosition = Vector3.Lerp(transform.parent.transform.parent.localPosition, new Vector3(transform.parent.transform.parent.localPosition.x, recoilOffset.y, recoilOffset.z), Time.deltaTime * weaponSampleGameSettings.recoilSmoothness);
    }

    /// <summary>
    /// Test function to aiming Aim point
    /// </summary>
    /// <param name="AimPoint">Aim Point</param>
    public void WeaponADS(Transform AimPoint)
    {
        if (isAiming)
        {
            // Scales the configured ADS height by this puppet's height relative to the reference
            // height, so models of different size line up with the camera.
            var OffsetAPP = (weaponSampleGameSettings.ADSHeightOffset * weaponParts.PuppetHeight.localPosition.y) / (weaponSampleGameSettings.PuppetHeight);
            var PuppetCorrection = AimPoint.localPosition.y - weaponParts.PuppetHeight.localPosition.y;
            var FinalAimingValue = OffsetAPP - PuppetCorrection;

            // Aiming swaps in the ADS recoil limits; they take effect on the next
            // ApplyWeaponRecoil.
            currentWeaponRecoilVertical = weaponSampleGameSettings.maxWeaponADSRecoilVertical;
            currentWeaponRecoilHorizontal = weaponSampleGameSettings.maxWeaponADSRecoilHorizontal;
            ADSPosition.localPosition = Vector3.Lerp(ADSPosition.localPosition, new Vector3(weaponSampleGameSettings.WeaponADSxOffset - AimPoint.transform.localPosition.x, FinalAimingValue, AimPoint.localPosition.z), weaponSampleGameSettings.ADSSpeed * Time.deltaTime);
        }
        else
        {
            currentWeaponRecoilVertical = weaponSampleGameSettings.maxWeaponRecoilVertical;
            currentWeaponRecoilHorizontal = weaponSampleGameSettings.maxWeaponRecoilHorizontal;
            ADSPosition.localPosition = Vector3.Lerp(ADSPosition.localPosition, ADSInitialPosition, weaponSampleGameSettings.ADSSpeed * Time.deltaTime);
        }
    }
    
    /// <summary>
    /// Function to set FOV if the puppet is aiming
    /// </summary>
    /// <param name="isScoped"></param>
    public void AimingFOV(bool isScoped)
    {
        if (isAiming)
        {
            weaponManager.gameManager.characterController.SetFieldOfView(Mathf.Lerp(Camera.fieldOfView, weaponSampleGameSettings.AimFOV, weaponSampleGameSettings.ADSSpeed * Time.deltaTime));
            // Scoped weapons hide their model while aiming so it does not block the scope view.
            if (isScoped) { EnableRenderers(false); }
        }
        else
        {
            weaponManager.gameManager.characterController.SetFieldOfView(Mathf.Lerp(Camera.fieldOfView, weaponSampleGameSettings.DefaultFOV, weaponSampleGameSettings.ADSSpeed * Time.deltaTime));
            if (isScoped) { EnableRenderers(true); }
        }
    }
    
    /// <summary>
    /// Reload the weapon and check if its need to wait for a animation
    /// </summary>
    /// <param name="reloadSound"></param>
    /// <param name="MaxCartigeAmmo">Amount of max ammo in the current cartige</param>
    public void ReloadWeapon(AudioClip reloadSound, int MaxCartigeAmmo)
    {
        weaponAudioSource.PlayOneShot(reloadSound);
        isReloading = true;

        // Ammo refills immediately; with an animator the animation event fires ReloadWeaponLogic
        // again, which is harmless because the magazine is already full.
        ReloadWeaponLogic(MaxCartigeAmmo);

        //--If reload animation exist
        if (weaponParts.puppetAnimator != null)
        {
            weaponParts.puppetAnimator.SetTrigger(weaponParts.RELOAD_STRING);
        }
    }

    /// <summary>
    /// Area damage
    /// </summary>
    /// <param name="centerPosition"></param>
    /// <param name="instantDamage"></param>
    /// <param name="damagePerSecond"></param>
    /// <param name="duraction"></param>
    public void DealDamageInArea(Vector3 centerPosition, float instantDamage, float damagePerSecond, float duraction)
    {
        // Every damageable collider in range is hit, including the one the ray already struck; an
        // object with several colliders is damaged once per collider.
        Collider[] colliders = Physics.OverlapSphere(centerPosition, weaponSampleGameSettings.DamageInAreaRadius);


        foreach (Collider collider in colliders)
        {
            // Check If the collider is an enemy
            if (collider.transform.gameObject.GetComponent<IDamageable>() != null)
            {
                IDamageable enemyHit = collider.transform.gameObject.GetComponent<IDamageable>();
                enemyHit.TakeDamage(instantDamage);
                enemyHit.ApplyDamageOverTime(damagePerSecond, duraction);
            }
        }
    }

    /// <summary>
    /// Calculate the damage of that shoot
    /// </summary>
    /// <param name="distance">Distance of the hit on a spectific bullet</param>
    /// <param name="maxRange">Max range of damage without drop</param>
    /// <param name="baseDamage">Bullet base damage</param>
    /// <returns></returns>
    public float CalculateDamage(float distance, float maxRange, float baseDamage)
    {
        // Damage falls to zero over maxRange times the modifier past maxRange: range 50, modifier
        // 0.5 means full damage to 50 m and none beyond 75 m.
        var DamageDropRange = maxRange + (maxRange * weaponSampleGameSettings.DamageFallOffRangeModifier);

        if (distance <= maxRange)
        {
            return baseDamage;
        }

        if (distance > DamageDropRange)
        {
            return 0f;
        }

        // T runs 0 to 1 across the falloff band: a hit at 62.5 m in that example gives T = 0.5, so
        // damage is base times the curve at 0.5. A modifier of 0 never reaches here, avoiding a
        // division by zero.
        float T = (distance - maxRange) / (DamageDropRange - maxRange);
        return baseDamage * weaponSampleGameSettings.DamageFallOffCurve.Evaluate(T);
    }
    #endregion
}
