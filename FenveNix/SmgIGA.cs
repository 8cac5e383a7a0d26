/*
 * Turns mouse and keyboard input into firing, aiming and reloading for an SMG on the shared
 * WeaponIGA base, with SMGDefaultData supplying stats and PistolPuppet supplying part transforms.
 * It does not override ShootingLogic, so each shot goes through the inherited Shoot with values
 * read fresh from the data component. SetIGADependencies must run before SetWeaponDependencies,
 * since the latter reaches the puppet through weaponManager.
 */
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using UnityEngine;

public class SmgIGA : WeaponIGA<SMGDefaultData, PistolPuppet>
{
    #region Default

    /// <summary>
    /// Loads stats and parts from components on this object and WeaponPuppetParts from the parent.
    /// Unlike the shotgun, it uses BulletsPerTrigger exactly as configured.
    /// </summary>
    public override void SetWeaponDependencies()
    {
        ProprietiesData = GetComponent<SMGDefaultData>();
        IGAPartsData = GetComponent<PistolPuppet>();
        weaponParts = transform.parent.GetComponent<WeaponPuppetParts>();

        // Attaches the grip, slide, support grip and magazine to the current puppet and leaves the
        // last two slots empty. Effects, animator events and ReloadWeaponLogic are then set up
        // from the bullet exit, the magazine size and the reload speed.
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

    /// <summary>
    /// Reacts only to a WeaponManager argument. It then looks up the scene's WeaponManager itself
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
        // Semi-auto fires once per press through GetKeyDown; any other mechanism fires on every
        // frame the button is held through GetKey. Area damage is half of Damage in both cases.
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
                // Recoil resets on each frame in which the trigger does not fire, and ApplyRecoil
                // runs every frame in both branches.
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


        // A scoped weapon changes its aiming state only on the press and release frames of the
        // right mouse button, while an unscoped one follows the held state every frame. The ADS
        // position and FOV update every frame in both cases.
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
                EventManager.isWeaponScopingEvent(false);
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

       
        // A reload starts when R is released, and is skipped while a reload is already running or
        // while the magazine equals AmmoOnWeapon.
        if (Input.GetKeyUp(KeyCode.R))
        {
            if (!isReloading && CurrentAmmoInWeaponMagazine != ProprietiesData.AmmoOnWeapon)
            {
                ReloadWeapon(ProprietiesData.ReloadSound, ProprietiesData.AmmoOnWeapon);
            }
        }
    }
    #endregion
}
