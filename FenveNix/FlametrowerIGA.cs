/*
 * Drives a continuous flame weapon. SetIGADependencies finds the WeaponManager and camera, then
 * SetWeaponDependencies reads the flamethrower data and puppet parts and finally builds the flame
 * through InitializeFlame. Each frame HandleWeaponInputs starts burning on a left-click press and
 * stops it on release. While burning, the ConsumeFuel coroutine drains the magazine value at a
 * per-second rate, reports the rounded amount and shuts the flame off at zero. The isUsingFuel
 * flag is shared by the input handling, the coroutine loop and ApplyRecoil, which holds the recoil
 * kick while the flag is true and eases it back once it is false.
 */
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using System.Collections;
using UnityEngine;

public class FlametrowerIGA : WeaponIGA<FlamethrowerDefaultData, PistolPuppet>
{
    private Flames flame;
    private ParticleSystem flameParticles;

    /// <summary>
    /// Set only by StartUsingFuel and StopUsingFuel, and ConsumeFuel keeps looping only while it is
    /// true.
    /// </summary>
    [HideInInspector]
    public bool isUsingFuel = false;
    /// <summary>
    /// Time.time at which the next recoil pulse and sound restart may happen while the flame burns.
    /// </summary>
    private float NextFireTime;
    /// <summary>
    /// Seconds between those pulses, from FireRate as rounds per minute: a FireRate of 30 gives 60
    /// / 30 = 2 seconds.
    /// </summary>
    private float timeBetweenShots;

    private void InitializeFlame()
    {
        // Starts with a full tank, and fuel is tracked as a fractional amount in the same magazine
        // value other weapons use.
        CurrentAmmoInWeaponMagazine = ProprietiesData.AmmoOnWeapon;
        timeBetweenShots = 60 / ProprietiesData.FireRate;

        // The flame object is parented to the bullet exit so it moves with the barrel.
        flame = Instantiate(weaponManager.FlamePrefab, IGAPartsData.BulletExitTransform).GetComponent<Flames>();

        flame.InitializeFlame(ProprietiesData.Range, ProprietiesData.FlameRadius, ProprietiesData.Damage, ProprietiesData.DamagePerSecond,
            ProprietiesData.EffectDuraction, ShouldUseEffect, this, weaponManager);

        flameParticles = flame.transform.GetComponent<ParticleSystem>();

        // Reset local position and rotation so the particles emit exactly from the exit point,
        // whatever offset the prefab carried.
        flameParticles.transform.localPosition = Vector3.zero;
        flameParticles.transform.localRotation = Quaternion.identity;


    }

    public override void ApplyWeaponRecoil(float RecoilIntensity)
    {
        // Horizontal recoil goes to y and vertical recoil to negative z, both divided by 10 and
        // scaled by intensity: horizontal 5, vertical 4 and intensity 2 give y = 1 and z = -0.8.
        recoilOffset = new Vector3(0f, currentWeaponRecoilHorizontal / 10 * RecoilIntensity, -(currentWeaponRecoilVertical / 10) * RecoilIntensity);
        recoilOffset.y = Mathf.Clamp(recoilOffset.y, -currentWeaponRecoilHorizontal * 2 * RecoilIntensity, currentWeaponRecoilHorizontal * 2 * RecoilIntensity);
    }

    public override void ApplyRecoil()
    {
        // While fuel is burning the offset is not decayed, so the kick builds and holds; it eases
        // back to zero only after firing stops.
        if(isUsingFuel == false)
        {
            recoilOffset = Vector3.Lerp(recoilOffset, Vector3.zero, Time.deltaTime * weaponSampleGameSettings.recoilSmoothness);
        }
        // Only the z of the weapon's grandparent moves, smoothly toward recoilOffset.z, pushing
        // the whole weapon back along its local forward axis while x and y are kept.
        transform.parent.transform.parent.localPosition = Vector3.Lerp(transform.parent.transform.parent.localPosition, new Vector3(
            transform.parent.transform.parent.localPosition.x, transform.parent.transform.parent.localPosition.y, recoilOffset.z), 
            Time.deltaTime * weaponSampleGameSettings.recoilSmoothness);
    }

    private void StartUsingFuel(AudioClip shootSound)
    {
        isUsingFuel = true;
        flameParticles.Play();
        // Fuel drains per frame in the coroutine rather than per click, so a held trigger keeps
        // consuming until release or empty.
        StartCoroutine(ConsumeFuel());

        weaponAudioSource.clip = shootSound;
        // The clip is only assigned and set to loop here; playback starts from PlaySound on the
        // next fire pulse in HandleWeaponInputs.
        weaponAudioSource.loop = true;
    }

    private void StopUsingFuel()
    {
        isUsingFuel = false;
        flameParticles.Stop();
        StopCoroutine(ConsumeFuel());
        weaponAudioSource.Stop();
        weaponAudioSource.loop = false;
    }

    private IEnumerator ConsumeFuel()
    {
        // Each frame removes FuelConsumptionRate times the frame time: a rate of 10 at 0.02 s per
        // frame takes 0.2 per frame, which is 10 per second.
        while(CurrentAmmoInWeaponMagazine > 0 && isUsingFuel == true)
        {
            CurrentAmmoInWeaponMagazine -= ProprietiesData.FuelConsumptionRate * Time.deltaTime;
            // Keeps the amount from going below zero on the last frame.
            CurrentAmmoInWeaponMagazine = Mathf.Max(CurrentAmmoInWeaponMagazine, 0);

            EventManager.OnUpdateBulletInformation(Mathf.RoundToInt(CurrentAmmoInWeaponMagazine), MaxAmmo);

            yield return null;
        }

        // Running dry stops particles and sound the same way a button release does; a stop by
        // release leaves the loop with fuel above zero and skips this.
        if (CurrentAmmoInWeaponMagazine <= 0)
        {
            StopUsingFuel();
        }
    }

    private void PlaySound()
    {
        // No sound restarts once the tank is empty.
        if(CurrentAmmoInWeaponMagazine > 0)
        {
            weaponAudioSource.Play();
        }
    }    

    public override void SetIGADependencies<T>(T dependencie_One)
    {
        // The argument only gates the setup: the manager itself comes from a scene search, and its
        // camera is stored for aiming.
        if(dependencie_One is WeaponManager)
        {
            weaponManager = FindAnyObjectByType<WeaponManager>();
            Camera = weaponManager.MainCamera;
        }
    }

    public override void HandleWeaponInputs()
    {
        // A press with fuel left starts burning once, and repeated presses while already burning
        // are ignored.
        if (Input.GetKeyDown(KeyCode.Mouse0) && CurrentAmmoInWeaponMagazine > 0)
        {
            if (isUsingFuel == false)
            {
                StartUsingFuel(ProprietiesData.ShootSound);
            }
        }
        else if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            StopUsingFuel();
        }

        // Recoil and the sound restart fire at most once per timeBetweenShots while burning, not
        // every frame; the camera gets the intensity divided by 100 while the weapon offset uses
        // it whole.
        if (isUsingFuel == true && Time.time >= NextFireTime)
        {
            PlaySound();
            weaponManager.gameManager.characterController.RecoilWhileFiring(ProprietiesData.RecoilIntensity / 100);
            ApplyWeaponRecoil(ProprietiesData.RecoilIntensity);

            NextFireTime = Time.time + timeBetweenShots;
        }

        // Runs every frame so the offset eases out after the flame stops.
        ApplyRecoil();

        //------------------------ADS------------------------
        if (ProprietiesData.IsScoped)
        {
            // Scoped weapons raise the scoping event only on press and release edges, while the
            // unscoped branch below sets aiming state every frame from the held button.
            if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                EventManager.OnWeaponIsScoping(true);
                weaponManager.gameManager.characterController.ChangeCameraRecoilValuesWhileADS(true);
                isAiming = true;
            }
            else if (Input.GetKeyUp(KeyCode.Mouse1))
            {
                EventManager.OnWeaponIsScoping(false);
                weaponManager.gameManager.characterController.ChangeCameraRecoilValuesWhileADS(false);
                isAiming = false;
            }

            WeaponADS(IGAPartsData.AimPointTransform);
            AimingFOV(ProprietiesData.IsScoped);
        }
        else
        {
            if (Input.GetKey(KeyCode.Mouse1))
            {
                isAiming = true;
                weaponManager.gameManager.characterController.ChangeCameraRecoilValuesWhileADS(true);
            }
            else
            {
                isAiming = false;
                weaponManager.gameManager.characterController.ChangeCameraRecoilValuesWhileADS(false);
            }

            WeaponADS(IGAPartsData.AimPointTransform);
            AimingFOV(ProprietiesData.IsScoped);
        }
        //----------------------------------------------------

        //-------------------RELOAD 
        if (Input.GetKeyUp(KeyCode.R) && isReloading == false && CurrentAmmoInWeaponMagazine != ProprietiesData.AmmoOnWeapon)
        {
            // Reached only on R release when no reload is running and the tank is below full.
            ReloadWeapon(ProprietiesData.ReloadSound, ProprietiesData.AmmoOnWeapon);
        }
    }

    public override void SetWeaponDependencies()
    {
        // The data and parts components are read first, since every later step here uses them;
        // weaponManager must already have been set by SetIGADependencies.
        ProprietiesData = GetComponent<FlamethrowerDefaultData>();
        IGAPartsData = GetComponent<PistolPuppet>();

        weaponParts = transform.parent.GetComponent<WeaponPuppetParts>();


        weaponManager.gameManager.puppetManager.currentInstantiatePuppet.GetComponent<WeaponPuppetParts>().SetParents(IGAPartsData.GripTransform,
                IGAPartsData.SlideTransform, IGAPartsData.SupportGripTransform, IGAPartsData.MagazineTransform, null, null);

        InitializeWeaponEventsOnAnimator(ProprietiesData.AmmoOnWeapon, ProprietiesData.ReloadSpeedMultiplier);

        ADSPosition = weaponManager.ADSPosition;
        ADSInitialPosition = ADSPosition.localPosition;

        // A dedicated AudioSource on this object carries the looping flame sound set up in
        // StartUsingFuel.
        weaponAudioSource = gameObject.AddComponent<AudioSource>();

        weaponSampleGameSettings = GameManager.Instance.weaponSampleGameSettings;
        UIManager = UIManager.Instance;

        //-----------------RELOAD VARIABLES
        isReloading = false;


        // Runs last because it needs the data, parts, manager and audio set above.
        InitializeFlame();
    }
}
