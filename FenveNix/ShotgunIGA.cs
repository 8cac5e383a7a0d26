/*
 * Fires a spread of hitscan pellets from the camera and turns mouse and keyboard input into
 * firing, aiming and reloading for a shotgun built on WeaponIGA. SetIGADependencies must run
 * before SetWeaponDependencies, because the latter reaches the current puppet through
 * weaponManager. HandleWeaponInputs passes ShotgunDefaultData values to the inherited Shoot, and
 * ShootingLogic is the overridden firing coroutine. Each pellet is traced twice: first straight
 * ahead to measure the hit distance, which sizes the spread in ShotgunAccuracy, then along the
 * spread direction to apply damage, effects and a tracer.
 */
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShotgunIGA : WeaponIGA<ShotgunDefaultData, PistolPuppet>
{
    /// <summary>
    /// Runs once per trigger pull. It traces BulletPerShoot pellets, then spends a single round and
    /// plays the muzzle flash, recoil and sound. It then waits out the fire interval before
    /// clearing the tracers. With an empty magazine nothing is fired, but the wait and cleanup
    /// still run.
    /// </summary>
    public override IEnumerator ShootingLogic(float MaxRange, float RecoilIntensity, float FireRate, int BulletPerShoot, Transform BulletExit, float WeaponDamage, AudioClip shootSound, float Accuracy, float DamageOverTime, float EffectDuraction, float DamageInArea, float BulletSpread, string WeaponMechanism = "")
    {
        // Collects every tracer spawned for this shot so they can all be destroyed together after
        // the fire-interval wait.
        List<GameObject> tracers = new List<GameObject>();

        if (CurrentAmmoInWeaponMagazine > 0)
        {
            for (int i = 0; i < BulletPerShoot; i++)
            {
                if (CurrentAmmoInWeaponMagazine == 0) { break; }

                // Stays 0 when the straight ray hits nothing within MaxRange. ShotgunAccuracy then
                // returns the aim direction unchanged, so pellets aimed at empty space fly without
                // spread.
                float currenthitDistance = 0f;

                // This first ray only measures the distance to whatever the crosshair points at;
                // it deals no damage.
                if (Physics.Raycast(Camera.transform.position, Camera.transform.forward, out RaycastHit hit, MaxRange))
                {
                    Debug.Log("Point Hit -> " + hit.point.ToString());
                    Debug.Log("Point Hit Distance -> " + Vector3.Distance(Camera.transform.position, hit.point).ToString());
                    currenthitDistance = Vector3.Distance(Camera.transform.position, hit.point);
                }

                Vector3 BulletPosition = ShotgunAccuracy(Camera.transform.TransformDirection(Vector3.forward), Accuracy, currenthitDistance);

                // The trail is spawned and seeded at the bullet exit, then moved to the impact or
                // miss point below, so it draws a streak from the muzzle to where the pellet
                // ended.
                TrailRenderer trail = Instantiate(weaponManager.TrailEffect, BulletExit.transform.position, Quaternion.identity);
                tracers.Add(trail.gameObject);
                trail.AddPosition(BulletExit.transform.position);

                // The spread vector is used as a direction, with its offset relative to the aim
                // direction.
                if (Physics.Raycast(Camera.transform.position, BulletPosition, out RaycastHit hit2, MaxRange))
                {
                    if (hit2.transform.gameObject.GetComponent<IDamageable>() != null)
                    {
                        var hitpoint = hit2.transform.gameObject.GetComponent<IDamageable>();
                        // ShouldUseEffect is an inherited flag; when it is set, the
                        // damage-over-time effect is applied before the direct hit damage.
                        if (ShouldUseEffect)
                        {
                            hitpoint.ApplyDamageOverTime(DamageOverTime, EffectDuraction);
                        }
                        var popup = Instantiate(weaponManager.DamagePopupPrefab);
                        popup.transform.position = hit2.point;
                        hitpoint.TakeDamage(WeaponDamage);
                    }

                    // Area damage is applied at every impact point, whether or not the struck
                    // object is damageable.
                    DealDamageInArea(hit2.point, DamageInArea, DamageOverTime, EffectDuraction);
                    // One shared particle system is moved to each impact, turned to face along the
                    // surface normal and told to emit a single particle, so all pellets reuse the
                    // same emitter.
                    this.hitEffectParticles.transform.position = hit2.point;
                    this.hitEffectParticles.transform.forward = hit2.normal;
                    this.hitEffectParticles.Emit(1);

                    trail.transform.position = hit2.point;
                }
                else
                {
                    // The miss end is placed 1000 units along the pellet's direction from the camera.
                    Debug.DrawLine(BulletExit.position, Camera.transform.position + BulletPosition * 1000, Color.red, 2f);
                    trail.transform.position = Camera.transform.position + BulletPosition * 1000;
                    Debug.Log("Did not Hit");
                }
                // Sent once per pellet; because the magazine count only drops after the loop,
                // every pellet of a shot reports the same value.
                EventManager.OnUpdateBulletInformation(Mathf.RoundToInt(CurrentAmmoInWeaponMagazine), MaxAmmo);
            }
            // One round is spent per trigger pull, however many pellets were fired; muzzle flash,
            // recoil and sound likewise happen once per shot.
            CurrentAmmoInWeaponMagazine--;
            muzzleFlashParticles.Emit(1);
            weaponManager.gameManager.characterController.RecoilWhileFiring(RecoilIntensity);
            ApplyWeaponRecoil(RecoilIntensity);
            weaponAudioSource.PlayOneShot(shootSound);
        }

        // FireRate is in rounds per minute: at 120 the wait is 1 / (120 / 60) = 0.5 s.
        yield return new WaitForSeconds(1 / (FireRate / 60f));

        foreach (var bullet in tracers)
        {
            Destroy(bullet);
        }

        // Cleared only after the wait and tracer cleanup, which frees the inherited coroutine
        // field again.
        shootCoroutine = null;
    }

    /// <summary>
    /// Returns the aim direction plus a random offset inside a disc perpendicular to it; the result
    /// is not normalized. The disc radius grows with hit distance and ProprietiesData.BulletSpread
    /// and shrinks as Accuracy nears 100. Example: distance 30, spread 60°, Accuracy 50 gives 30 ×
    /// sin 30° = 15, × 0.5 = 7.5, / 30 = 0.25, × 0.5 = 0.125.
    /// </summary>
    private Vector3 ShotgunAccuracy(Vector3 direction, float Accuracy, float currenthitDistance)
    {
        float accuracyValue = Accuracy / 100f;
        float maxSpreadAngle = currenthitDistance * Mathf.Sin(ProprietiesData.BulletSpread / 2f * Mathf.Deg2Rad) * (1f - accuracyValue) / 30 * (1f - accuracyValue);

        Vector3 offset = Vector3.zero;
        // At Accuracy 100 or more the offset stays zero and the pellet follows the aim exactly.
        if (Accuracy < 100f)
        {
            //Generate a random point inside the circle of possible spreads
            float angle = Random.Range(0f, 2 * Mathf.PI);
            // The square root of the uniform value spreads points evenly over the disc's area
            // instead of bunching them near the center.
            float radius = Mathf.Sqrt(Random.Range(0f, 1f))*maxSpreadAngle;
            float x = Mathf.Cos(angle) * radius;
            float y = Mathf.Sin(angle) * radius;
            // LookRotation turns the disc's local x and y axes so the offset lies in the plane
            // perpendicular to the aim direction.
            offset = Quaternion.LookRotation(direction) * new Vector3(x,y, 0); // Add the randomized spread based on Accuracy
        }
        return direction +offset;
    }

    /// <summary>
    /// Acts only when given a WeaponManager, but it uses the scene's WeaponManager found by
    /// FindAnyObjectByType rather than the argument. The main camera it takes from there serves all
    /// of the raycasts.
    /// </summary>
    public override void SetIGADependencies<T>(T dependencie_One)
    {
        if (dependencie_One is WeaponManager)
        {
            weaponManager = FindAnyObjectByType<WeaponManager>();
            Camera = weaponManager.MainCamera;
        }
    }

    public override void HandleWeaponInputs()
    {

        // Semi-auto fires once per press through GetKeyDown; any other mechanism fires on every
        // frame the button is held through GetKey. The area damage passed to Shoot is half of
        // Damage.
        if (GetMechanism(ProprietiesData.Mechanism) == WeaponMechanism.SemiAuto)
        {
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                Shoot(
                    ProprietiesData.Range,
                    ProprietiesData.RecoilIntensity,
                    ProprietiesData.FireRate,
                    ProprietiesData.BulletsPerTrigger,
                    IGAPartsData.BulletExitTransform.transform,
                    ProprietiesData.Damage,
                    ProprietiesData.ShootSound,
                    ProprietiesData.Accuracy,
                    ProprietiesData.DamagePerSecond,
                    ProprietiesData.EffectDuraction,
                    ProprietiesData.Damage / 2f,
                    ProprietiesData.BulletSpread);
            }
            else
            {
                // Recoil is reset on every frame in which the fire button does not trigger a shot.
                weaponManager.gameManager.characterController.ResetRecoil();
            }
        }
        else
        {
            if (Input.GetKey(KeyCode.Mouse0))
            {
                Shoot(
                    ProprietiesData.Range,
                    ProprietiesData.RecoilIntensity,
                    ProprietiesData.FireRate,
                    ProprietiesData.BulletsPerTrigger,
                    IGAPartsData.BulletExitTransform.transform,
                    ProprietiesData.Damage,
                    ProprietiesData.ShootSound,
                    ProprietiesData.Accuracy,
                    ProprietiesData.DamagePerSecond,
                    ProprietiesData.EffectDuraction,
                    ProprietiesData.Damage / 2f,
                    ProprietiesData.BulletSpread);
            }
            else
            {
                weaponManager.gameManager.characterController.ResetRecoil();
            }
            ApplyRecoil();
        }


        // A scoped weapon raises the scoping event only on the press and release frames, while an
        // unscoped one sets its aiming state every frame from the held button. Both paths update
        // the ADS position and field of view every frame.
        if (ProprietiesData.IsScoped)
        {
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

       
        if (Input.GetKeyUp(KeyCode.R))
        {
            // A reload starts when R is released, but only if no reload is already running and the
            // magazine is not at AmmoOnWeapon.
            if (!isReloading && CurrentAmmoInWeaponMagazine != ProprietiesData.AmmoOnWeapon)
            {
                ReloadWeapon(ProprietiesData.ReloadSound, ProprietiesData.AmmoOnWeapon);
            }
        }
    }

    /// <summary>
    /// Needs weaponManager to be set by SetIGADependencies first, because it reaches the current
    /// puppet through it.
    /// </summary>
    public override void SetWeaponDependencies()
    {
        ProprietiesData = GetComponent<ShotgunDefaultData>();
        IGAPartsData = GetComponent<PistolPuppet>();
        weaponParts = transform.parent.GetComponent<WeaponPuppetParts>();
        // Forces at least one pellet per trigger pull; with 0, the pellet loop in ShootingLogic
        // would never run.
        if (ProprietiesData.BulletsPerTrigger == 0){ ProprietiesData.BulletsPerTrigger = 1; }

        // Parents the grip, slide, support grip and magazine transforms onto the current puppet's
        // WeaponPuppetParts, leaving the last two slots null.
        weaponManager.gameManager.puppetManager.currentInstantiatePuppet.GetComponent<WeaponPuppetParts>().SetParents(
            IGAPartsData.GripTransform,
            IGAPartsData.SlideTransform,
            IGAPartsData.SupportGripTransform,
            IGAPartsData.MagazineTransform,
            null, null);

        InitializeWeaponEffectsAndSounds(IGAPartsData.BulletExitTransform);
        InitializeWeaponEventsOnAnimator(ProprietiesData.AmmoOnWeapon, ProprietiesData.ReloadSpeedMultiplier);

        ReloadWeaponLogic(ProprietiesData.AmmoOnWeapon);
    }
}
