/*
 * Drives a rifle with the same input flow as the pistol: HandleWeaponInputs handles shooting by
 * mechanism, aiming down sights and reload every frame through the shared WeaponIGA routines.
 * SetIGADependencies must run before SetWeaponDependencies, since the latter uses the
 * weaponManager it sets. SetWeaponDependencies then attaches the rifle's grip, slide, support grip
 * and magazine to the current puppet and prepares effects, animator events and the magazine.
 */
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using UnityEngine;
using UnityEngine.UI;

public class RifleIGA : WeaponIGA<RiffleDefaultData, PistolPuppet>
{
    public override void HandleWeaponInputs()
    {
        //-----------SHOOTING
        
        if (GetMechanism(ProprietiesData.Mechanism) == WeaponMechanism.SemiAuto)
        {
            // Semi-auto takes a shot only on the press frame.
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                // The shot takes the rifle data values, with half the damage as the area damage
                // value.
                Shoot(ProprietiesData.Range, ProprietiesData.RecoilIntensity, ProprietiesData.FireRate, ProprietiesData.BulletsPerTrigger,
                    (IGAPartsData.BulletExitTransform as Transform), ProprietiesData.Damage, ProprietiesData.ShootSound,
                    ProprietiesData.Accuracy, ProprietiesData.DamagePerSecond, ProprietiesData.EffectDuraction, ProprietiesData.Damage / 2, ProprietiesData.BulletSpread, "");
            }
            else
            {
                // Any frame with no press resets the camera recoil on the character controller.
                weaponManager.gameManager.characterController.ResetRecoil();
            }

            // Runs every frame so the recoil offset keeps easing.
            ApplyRecoil();
        }
        else
        {
            // Other mechanisms call Shoot on every held frame.
            if (Input.GetKey(KeyCode.Mouse0))
            {
                Shoot(ProprietiesData.Range, ProprietiesData.RecoilIntensity, ProprietiesData.FireRate, ProprietiesData.BulletsPerTrigger,
                    (IGAPartsData.BulletExitTransform as Transform), ProprietiesData.Damage, ProprietiesData.ShootSound,
                    ProprietiesData.Accuracy, ProprietiesData.DamagePerSecond, ProprietiesData.EffectDuraction, ProprietiesData.Damage / 2, ProprietiesData.BulletSpread, "");
            }
            else
            {
                weaponManager.gameManager.characterController.ResetRecoil();
            }

            ApplyRecoil();
        }
        
        //------------------------ADS------------------------
        if (ProprietiesData.IsScoped)
        {
            // Scoped rifles send the scoping event only on press and release edges.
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
            // Unscoped rifles set aiming from the held button each frame, with no scoping event.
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

            // Both branches update position and field of view every frame from isAiming.
            WeaponADS(IGAPartsData.AimPointTransform);
            AimingFOV(ProprietiesData.IsScoped);
        }
        //----------------------------------------------------

        //-------------------RELOAD 
        if (Input.GetKeyUp(KeyCode.R) && isReloading == false && CurrentAmmoInWeaponMagazine != ProprietiesData.AmmoOnWeapon)
        {
            // Reached only on R release when not reloading and below AmmoOnWeapon.
            ReloadWeapon(ProprietiesData.ReloadSound, ProprietiesData.AmmoOnWeapon);
        }
        //-------------------
    }

    public override void SetIGADependencies<T>(T dependencie_One)
    {
        if (dependencie_One is WeaponManager)
        {
            // The manager comes from a scene search, and the argument is only type-checked.
            weaponManager = FindAnyObjectByType<WeaponManager>();
            Camera = weaponManager.MainCamera;
        }
    }

    public override void SetWeaponDependencies()
    {
        // Data and parts are read first, as every later line reads them.
        ProprietiesData = GetComponent<RiffleDefaultData>();
        IGAPartsData = GetComponent<PistolPuppet>();

        weaponParts = transform.parent.GetComponent<WeaponPuppetParts>();

        weaponParts = transform.parent.GetComponent<WeaponPuppetParts>();

        // Transforms from the rifle parts go to the current puppet, and the last two slots stay
        // null.
        weaponManager.gameManager.puppetManager.currentInstantiatePuppet.GetComponent<WeaponPuppetParts>().SetParents(IGAPartsData.GripTransform,
            IGAPartsData.SlideTransform, IGAPartsData.SupportGripTransform, IGAPartsData.MagazineTransform, null, null);

        InitializeWeaponEffectsAndSounds(IGAPartsData.BulletExitTransform);
        InitializeWeaponEventsOnAnimator(ProprietiesData.AmmoOnWeapon, ProprietiesData.ReloadSpeedMultiplier);

        // Given the full magazine size once setup is done.
        ReloadWeaponLogic(ProprietiesData.AmmoOnWeapon);
    }
}
