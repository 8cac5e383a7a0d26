/*
 * Fires physics projectiles for rocket and grenade launchers. SetIGADependencies takes the
 * WeaponManager, camera and bullet prefab. SetWeaponDependencies reads the launcher data, ensures
 * at least one round per trigger and picks the projectile type from its text. HandleWeaponInputs
 * calls Shoot on a left-click press. The overridden ShootingLogic coroutine spawns each round with
 * a ProjectileIGA, a Rigidbody and a collider, pushes it along the camera's forward direction,
 * then waits out the fire interval before clearing shootCoroutine.
 */
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProjectileLauncherIGA : WeaponIGA<ProjectLauncherDefaultData, PistolPuppet>
{
    /// <summary>
    /// Set from the WeaponManager in SetIGADependencies.
    /// </summary>
    public GameObject BulletPrefab;

    /// <summary>
    /// Chosen once by GetWeaponType, and it decides gravity and the force multiplier for every
    /// round.
    /// </summary>
    private ProjectileType projectileType;

    public override IEnumerator ShootingLogic(float MaxRange, float RecoilIntensity, float FireRate, int BulletPerShoot, Transform BulletExit, float WeaponDamage,
        AudioClip shootSound, float Accuracy, float DamageOverTime, float EffectDuraction, float DamageInArea, float BulletSpread, string WeaponMechanism = "")
    {
        // Fires up to BulletPerShoot rounds per trigger, each taking one from the magazine.
        for (int i = 0; i < BulletPerShoot; i++)
        {
            // An empty magazine ends the burst early, and rounds already fired stay fired.
            if (CurrentAmmoInWeaponMagazine == 0)
            {
                break;
            }

            muzzleFlashParticles.Emit(1);
            weaponManager.gameManager.characterController.RecoilWhileFiring(RecoilIntensity);
            ApplyWeaponRecoil(RecoilIntensity);
            weaponAudioSource.PlayOneShot(shootSound);

            // Spawned at the barrel exit with no rotation, so direction comes only from the force
            // added below.
            GameObject bullet = Instantiate(BulletPrefab, IGAPartsData.BulletExitTransform.position, Quaternion.identity);
            ProjectileIGA bulletData = bullet.AddComponent<ProjectileIGA>();
            // Damage and damage over time come from the call's arguments, while effect duration,
            // explosion radius, fuse time and sound come straight from the launcher data.
            bulletData.InitializeProjectileInformation(weaponManager, projectileType, WeaponDamage, DamageOverTime, ProprietiesData.EffectDuraction, ProprietiesData.ExplosionRadius,
                0, 0, 1, ProprietiesData.TimeToExplode, weaponManager.ExplosionPrefab, ProprietiesData.ShootSound);
            Rigidbody rb = bullet.AddComponent<Rigidbody>();
            // The Rigidbody and collider are added at runtime, so the prefab needs neither.
            bullet.AddComponent<SphereCollider>().radius = 0.2f;

            // Rockets fly without gravity and get the extra rocket multiplier: a max force of
            // 1000, velocity intensity 2 and multiplier 3 give a force of 6000 along the camera's
            // forward.
            if (projectileType == ProjectileType.RocketLauncher)
            {
                rb.useGravity = false;
                rb.AddForce(Camera.transform.forward * (weaponSampleGameSettings.ProjectileLauncher_BulletMaxForce *
                        ProprietiesData.BulletVelocityIntensity * weaponSampleGameSettings.ProjectileLauncher_RocketMultiplierForce), ForceMode.Force);
            }
            else
            {
                // Grenades keep gravity and take max force times velocity intensity, so they arc.
                rb.AddForce(Camera.transform.forward * (weaponSampleGameSettings.ProjectileLauncher_BulletMaxForce * ProprietiesData.BulletVelocityIntensity), ForceMode.Force);
            }

            CurrentAmmoInWeaponMagazine--;
        }

        // FireRate is rounds per minute: 120 gives 120 / 60 = 2 per second and a 0.5 second wait.
        yield return new WaitForSeconds(1f / (FireRate / 60f));

        // The magazine display updates once after the wait, not after each round.
        EventManager.OnUpdateBulletInformation(Mathf.RoundToInt(CurrentAmmoInWeaponMagazine), MaxAmmo);
        // Cleared only after the wait, so the field stays set for the whole fire interval.
        shootCoroutine = null;
    }

    private void GetWeaponType(string type)
    {
        // Matches the exact text, and any other value leaves projectileType as it was.
        switch (type)
        {
            case "Rocket Launcher":
                {
                    projectileType = ProjectileType.RocketLauncher;
                }
                break;

            case "Grenade Launcher":
                {
                    projectileType = ProjectileType.GrenadeLauncher;
                }
                break;


            default: break;
        }
    }
    public override void SetIGADependencies<T>(T dependencie_One)
    {
        if(dependencie_One is WeaponManager)
        {
            // Only the argument's type is checked: the manager comes from a scene search, and its
            // camera sets the launch direction.
            weaponManager = FindAnyObjectByType<WeaponManager>();
            Camera = weaponManager.MainCamera;

            BulletPrefab = weaponManager.ProjectileLauncherBulletPrefab;
        }
    }

    public override void HandleWeaponInputs()
    {
        // Fires only on the press frame, with accuracy and spread passed as zero.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            Shoot(ProprietiesData.Range, ProprietiesData.RecoilIntensity, ProprietiesData.FireRate, ProprietiesData.BulletsPerTrigger,
                (IGAPartsData.BulletExitTransform as Transform), ProprietiesData.Damage, ProprietiesData.ShootSound, 0,
                ProprietiesData.DamagePerSecond, ProprietiesData.EffectDuraction, ProprietiesData.Damage / 2, 0, "");
        }
        else
        {
            // Frames without a press reset the camera recoil.
            weaponManager.gameManager.characterController.ResetRecoil();
        }

        //------------------------ADS------------------------
        if (ProprietiesData.IsScoped)
        {
            if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                // Scoped launchers send the scoping event only on press and release edges.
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
            // Unscoped launchers set aiming from the held button every frame.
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
            // Reached only on R release with no reload running and a magazine below full.
            ReloadWeapon(ProprietiesData.ReloadSound, ProprietiesData.AmmoOnWeapon);
        }
    }

    public override void SetWeaponDependencies()
    {
        ProprietiesData = GetComponent<ProjectLauncherDefaultData>();
        IGAPartsData = GetComponent<PistolPuppet>();

        weaponParts = transform.parent.GetComponent<WeaponPuppetParts>();

        // A zero round count would make the ShootingLogic loop fire nothing, so it is raised to
        // one.
        if(ProprietiesData.BulletsPerTrigger == 0)
            ProprietiesData.BulletsPerTrigger = 1;


        weaponManager.gameManager.puppetManager.currentInstantiatePuppet.GetComponent<WeaponPuppetParts>().SetParents(IGAPartsData.GripTransform,
                 IGAPartsData.SlideTransform, IGAPartsData.SupportGripTransform, IGAPartsData.MagazineTransform, null, null);

        InitializeWeaponEffectsAndSounds(IGAPartsData.BulletExitTransform);
        InitializeWeaponEventsOnAnimator(ProprietiesData.AmmoOnWeapon, ProprietiesData.ReloadSpeedMultiplier);

        ReloadWeaponLogic(ProprietiesData.AmmoOnWeapon);

        // Runs last so the type comes from the data loaded above.
        GetWeaponType(ProprietiesData.ProjectileLauncherType);
    }
}
