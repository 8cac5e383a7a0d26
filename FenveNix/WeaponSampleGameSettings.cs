/*
 * Holds tuning values for the weapon sample as an asset created from the IGA Samples menu; it has
 * no logic, only serialized fields edited in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Weapon Sample Game Settings", menuName = "IGA Samples/Weapon Sample/Weapon Sample Game Settings", order = 1)]

public class WeaponSampleGameSettings : ScriptableObject
{
    [Header("Game General Settings")]
    //General settings
    public float MouseSensitivity = 100f;




    [Header("Camera Recoil Settings")]
    //Camera 
    public float maxCameraRecoilVertical = 2.5f;
    public float maxCameraRecoilHorizontal = 0.5f;

    /// <summary>
    /// These are separate camera maxima for aiming down sights, with lower defaults than the hip
    /// values: 1 against 2.5 vertically.
    /// </summary>
    public float maxCameraADSRecoilVertical = 1f;
    public float maxCameraADSRecoilHorizontal = 0.05f;

    public float CameraRecoilSmoothFactor = 15f;



    [Header("Weapon Recoil Settings")]
    //Weapon
    public float maxWeaponRecoilVertical =2.5f;
    public float maxWeaponRecoilHorizontal = 0.5f;

    /// <summary>
    /// The weapon's ADS defaults are lower too: 1.25 against 2.5 vertically and 0.025 against 0.5
    /// horizontally.
    /// </summary>
    public float maxWeaponADSRecoilVertical = 1.25f;
    public float maxWeaponADSRecoilHorizontal = 0.025f;


    public float recoilSmoothness = 5f;



    [Header("ADS Settings")]
    //ADS
    public float ADSHeightOffset = 0.04f;
    public float PuppetHeight = 0.15367f;
    public float WeaponADSxOffset =-0.162f;

    public float ADSSpeed = 10;



    [Header("FOV Settings")]
    //FOV
    public float DefaultFOV = 60;
    public float AimFOV = 20;


    [Header("Weapons Settings")]
    public float ProjectileLauncher_BulletMaxForce = 1500f;
    public float ProjectileLauncher_RocketMultiplierForce = 4f;

    public float TimeBetweenMultipleShoots = 0.2f;

    public float WeightMovementModifierPerKG = 0.015f;

    public float DamageInAreaRadius = 2f;

    [Header("Damage Modifier")]
    public float DamageFallOffRangeModifier = 0.5f;

    /// <summary>
    /// No keys are set in code, so the curve's shape comes from the asset.
    /// </summary>
    public AnimationCurve DamageFallOffCurve;

    


}
