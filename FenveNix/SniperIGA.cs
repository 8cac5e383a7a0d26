/*
 * Maps player input to firing, aiming and reloading for a sniper weapon on the shared WeaponIGA
 * base. SniperDefaultData supplies the stats and PistolPuppet the part transforms. Shots go
 * through the inherited Shoot with values read from the data component on every call.
 * SetIGADependencies has to run first, since SetWeaponDependencies reaches the puppet through
 * weaponManager.
 */
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using UnityEngine;

public class SniperIGA : WeaponIGA<SniperDefaultData, PistolPuppet>
{
    /// <summary>
    /// Does nothing unless handed a WeaponManager. It then finds the scene's WeaponManager itself
    /// and keeps its main camera.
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
        // GetKeyDown gives one shot per click for semi-auto; otherwise GetKey keeps calling Shoot
        // on every frame the button is down. Half of the direct damage is passed as area damage.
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
                // Every frame without a trigger press resets the character's recoil, and
                // ApplyRecoil runs afterwards either way.
                weaponManager.gameManager.characterController.ResetRecoil();
            }

            ApplyRecoil();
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


        // With IsScoped, pressing and releasing the right mouse button raise the scoping event and
        // switch the ADS recoil values once each. Without it, aiming follows the held button every
        // frame. WeaponADS and AimingFOV run each frame in both cases.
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

       
        // Releasing R starts a reload only when none is in progress and the magazine count differs
        // from AmmoOnWeapon.
        if (Input.GetKeyUp(KeyCode.R))
        {
            if (!isReloading && CurrentAmmoInWeaponMagazine != ProprietiesData.AmmoOnWeapon)
            {
                ReloadWeapon(ProprietiesData.ReloadSound, ProprietiesData.AmmoOnWeapon);
            }
        }
    }

    /// <summary>
    /// Reads the stats, the parts and the parent's WeaponPuppetParts, then attaches four part
    /// transforms to the current puppet with the two extra slots null. After that it sets up
    /// effects and animator events, and calls ReloadWeaponLogic with the magazine size last.
    /// </summary>
    public override void SetWeaponDependencies()
    {
        ProprietiesData = GetComponent<SniperDefaultData>();
        IGAPartsData = GetComponent<PistolPuppet>();
        weaponParts = transform.parent.GetComponent<WeaponPuppetParts>();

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
