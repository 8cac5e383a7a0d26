/*
 * Drives a pistol. SetIGADependencies finds the WeaponManager and camera, and
 * SetWeaponDependencies reads the pistol data and puppet parts, hooks the parts to the current
 * puppet and prepares effects, animator events and the magazine. HandleWeaponInputs then runs the
 * shooting, aiming and reload input each frame, passing the data values on to the shared Shoot,
 * ADS and reload routines.
 */
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using UnityEngine;
using UnityEngine.UI;

public class PistolIGA : WeaponIGA<PistolDefaultData, PistolPuppet>
{
    public override void SetIGADependencies<T>(T dependencie_One)
    {
        // Only the type of the argument is checked: the manager is taken from a scene search and
        // its main camera is kept for aiming.
        if(dependencie_One is WeaponManager)
        {
            weaponManager = FindAnyObjectByType<WeaponManager>();
            Camera = weaponManager.MainCamera;
        }
    }

    public override void HandleWeaponInputs()
    {
        //-----------SHOOTING
        if(GetMechanism(ProprietiesData.Mechanism) == WeaponMechanism.SemiAuto)
        {
            // Semi-auto fires only on the press frame, so each shot needs a new click, whereas the
            // branch below fires on every held frame.
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                // Half the damage is passed as the area damage value, and the mechanism text is
                // left empty.
                Shoot(ProprietiesData.Range, ProprietiesData.RecoilIntensity, ProprietiesData.FireRate, ProprietiesData.BulletsPerTrigger,
                    (IGAPartsData.BulletExitTransform as Transform), ProprietiesData.Damage, ProprietiesData.ShootSound,
                    ProprietiesData.Accuracy, ProprietiesData.DamagePerSecond, ProprietiesData.EffectDuraction, ProprietiesData.Damage / 2, ProprietiesData.BulletSpread, "");
            }
            else
            {
                // Any frame without a shot resets the camera recoil on the character controller.
                weaponManager.gameManager.characterController.ResetRecoil();
            }

            // Called every frame so the weapon's recoil offset keeps easing.
            ApplyRecoil();
        }
        else
        {
            // Any other mechanism calls Shoot on every frame the button is held.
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
            // Scoped: the scope event and the recoil mode change only on press and release edges.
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
            // Unscoped: aiming state follows the held button and is set each frame.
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

            // Called every frame in both branches so position and field of view keep tracking
            // isAiming.
            WeaponADS(IGAPartsData.AimPointTransform);
            AimingFOV(ProprietiesData.IsScoped);
        }
        //----------------------------------------------------

        //-------------------RELOAD 
        if (Input.GetKeyUp(KeyCode.R) && isReloading == false && CurrentAmmoInWeaponMagazine != ProprietiesData.AmmoOnWeapon)
        {
            // Reached only on R release with no reload running and a magazine below AmmoOnWeapon.
            ReloadWeapon(ProprietiesData.ReloadSound, ProprietiesData.AmmoOnWeapon);
        }
    }

    public override void SetWeaponDependencies()
    {
        // These two lookups come first, as all later calls read them; weaponManager is expected
        // from SetIGADependencies.
        ProprietiesData = GetComponent<PistolDefaultData>();
        IGAPartsData = GetComponent<PistolPuppet>();

        weaponParts = transform.parent.GetComponent<WeaponPuppetParts>();


        // The grip, slide, support grip and magazine transforms go to the current puppet, and the
        // two remaining slots are left null.
        weaponManager.gameManager.puppetManager.currentInstantiatePuppet.GetComponent<WeaponPuppetParts>().SetParents(IGAPartsData.GripTransform,
                IGAPartsData.SlideTransform, IGAPartsData.SupportGripTransform, IGAPartsData.MagazineTransform, null, null);

        InitializeWeaponEffectsAndSounds(IGAPartsData.BulletExitTransform);
        InitializeWeaponEventsOnAnimator(ProprietiesData.AmmoOnWeapon, ProprietiesData.ReloadSpeedMultiplier);

        // Given the full magazine size as the last setup step.
        ReloadWeaponLogic(ProprietiesData.AmmoOnWeapon);
    }
}
