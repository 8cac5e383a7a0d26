/*
 * Prepares the weapon chosen for the current header state for showcase. ShowcaseNewIGA picks the
 * weapon object, parents it under a newly placed weapon puppet and sets the aim anchor.
 * PrepareWeapon then removes colliders and default meshes, adds a puppet wired to the weapon's
 * part transforms, adds and fills a typed data component, and adds an IGA component last. Every
 * step after the first is keyed on the type name that igaInfo.GetDataName returns for the saved
 * secondary ID, looked up in static tables of factories and setters. currentWeaponInformation,
 * captured at the start of ShowcaseNewIGA, is the shared state the later steps read.
 */
using System;
using System.Collections.Generic;
using FenveNix.NFTCommon.Components;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using FenveNix.UI;
using Cysharp.Threading.Tasks;
using UnityEngine;
using DefaultData = FenveNix.NFTCommon.Data.DefaultData;

/// <summary>
/// CurrentWeapon, ADSPosition, gameManager and igaInfo are not declared in this class and come from
/// WeaponManager.
/// </summary>
public class IGAWeaponManager : WeaponManager
{
    /// <summary>
    /// Set from Save_Load.instance.currentData by each ShowcaseNewIGA call that passes its null
    /// check, and read by PrepareWeapon and SetProprietiesInData. Those private steps are reached
    /// only through ShowcaseNewIGA, after this field has been set.
    /// </summary>
    private NftData currentWeaponInformation;

    /// <summary>
    /// Maps the type name from igaInfo.GetDataName to a factory that adds the puppet component.
    /// Seven of the nine names share PistolPuppet, so they all receive the firearm part transforms.
    /// Throwable gets a ThrowablePuppet, which no AddToCorrectPuppet case matches, so it is added
    /// with no transforms assigned. Keys use the default case-sensitive comparison and must match
    /// the returned name exactly.
    /// </summary>
    private static readonly Dictionary<string, Func<GameObject, ObjectPuppet>> IGAPuppet = new Dictionary<string, Func<GameObject, ObjectPuppet>>
    {
        { "Rifle", gameObject => gameObject.AddComponent<PistolPuppet>() },
        { "Shotgun", gameObject => gameObject.AddComponent<PistolPuppet>() },
        { "Sniper", gameObject => gameObject.AddComponent<PistolPuppet>() },
        { "SMG", gameObject => gameObject.AddComponent<PistolPuppet>() },
        { "Projectile Launcher", gameObject => gameObject.AddComponent<PistolPuppet>() },
        { "Pistol", gameObject => gameObject.AddComponent<PistolPuppet>() },
        { "Melee", gameObject => gameObject.AddComponent<MeleePuppet>() },
        { "Throwable", gameObject => gameObject.AddComponent<ThrowablePuppet>() },
        { "Flametrower", gameObject => gameObject.AddComponent<PistolPuppet>() },
    };

    /// <summary>
    /// Holds the same nine keys as IGAPuppet and IGAScriptInfo. The runtime type of the added
    /// component selects the branch in SetProprietiesInData. A name missing from one table skips
    /// only that table's step.
    /// </summary>
    private static readonly Dictionary<string, Func<GameObject, DefaultData>> IGADataInfo = new Dictionary<string, Func<GameObject, DefaultData>>
    {
        { "Rifle", gameObject => gameObject.AddComponent<RiffleDefaultData>() },
        { "Shotgun", gameObject => gameObject.AddComponent<ShotgunDefaultData>() },
        { "Sniper", gameObject => gameObject.AddComponent<SniperDefaultData>() },
        { "SMG", gameObject => gameObject.AddComponent<SMGDefaultData>() },
        { "Projectile Launcher", gameObject => gameObject.AddComponent<ProjectLauncherDefaultData>() },
        { "Pistol", gameObject => gameObject.AddComponent<PistolDefaultData>() },
        { "Melee", gameObject => gameObject.AddComponent<MeleeDefaultData>() },
        { "Throwable", gameObject => gameObject.AddComponent<ThrowableDefaultData>() },
        { "Flametrower", gameObject => gameObject.AddComponent<FlamethrowerDefaultData>() },
    };

    /// <summary>
    /// Property ID to setter tables, one per data type. Each setter parses the value's text with
    /// Convert, in the current culture that Convert.ToString wrote it in.
    /// </summary>
    private static readonly Dictionary<string, Action<RiffleDefaultData, string>> RifflePropertyActions = new Dictionary<string, Action<RiffleDefaultData, string>>
    {
        { "Property.Damage", (data, prop) => data.Damage = Convert.ToSingle(prop) },
        { "Property.DamagePerSecond", (data, prop) => data.DamagePerSecond = Convert.ToSingle(prop) },
        { "Property.EffectDuraction", (data, prop) => data.EffectDuraction = Convert.ToSingle(prop) },
        { "Property.DamageAreaRadius", (data, prop) => data.DamageAreaRadius = Convert.ToSingle(prop) },
        { "Property.BulletsPerTrigger", (data, prop) => data.BulletsPerTrigger = Convert.ToInt32(prop) },
        { "Property.FireRate", (data, prop) => data.FireRate = Convert.ToSingle(prop) },
        { "Property.Range", (data, prop) => data.Range = Convert.ToSingle(prop) },
        { "Property.IsScoped", (data, prop) => data.IsScoped = Convert.ToBoolean(prop) },
        { "Property.ReloadSpeedMultiplier", (data, prop) => data.ReloadSpeedMultiplier = Convert.ToSingle(prop) },
        { "Property.RecoilIntensity", (data, prop) => data.RecoilIntensity = Convert.ToSingle(prop) },
        { "Property.Weight", (data, prop) => data.Weight = Convert.ToSingle(prop) },
        { "Property.Durability", (data, prop) => data.Durability = Convert.ToSingle(prop) },
        { "Property.Accuracy", (data, prop) => data.Accuracy = Convert.ToSingle(prop) },
        { "Property.AmmoOnWeapon", (data, prop) => data.AmmoOnWeapon = Convert.ToInt32(prop) },
        { "Property.BulletSpread", (data, prop) => data.BulletSpread = Convert.ToSingle(prop) },
        { "Property.Mechanism", (data, prop) => data.Mechanism = prop },
    };

    /// <summary>
    /// The shotgun, sniper, pistol and SMG tables carry the same sixteen IDs as the rifle table and
    /// differ only in the component type they write. The Int32 entries reject decimal text: "2.5"
    /// for BulletsPerTrigger throws FormatException instead of rounding. Mechanism stores the raw
    /// text, so it never fails to parse.
    /// </summary>
    private static readonly Dictionary<string, Action<ShotgunDefaultData, string>> ShotgunPropertyActions = new Dictionary<string, Action<ShotgunDefaultData, string>>
    {
        { "Property.Damage", (data, prop) => data.Damage = Convert.ToSingle(prop) },
        { "Property.DamagePerSecond", (data, prop) => data.DamagePerSecond = Convert.ToSingle(prop) },
        { "Property.EffectDuraction", (data, prop) => data.EffectDuraction = Convert.ToSingle(prop) },
        { "Property.DamageAreaRadius", (data, prop) => data.DamageAreaRadius = Convert.ToSingle(prop) },
        { "Property.BulletsPerTrigger", (data, prop) => data.BulletsPerTrigger = Convert.ToInt32(prop) },
        { "Property.FireRate", (data, prop) => data.FireRate = Convert.ToSingle(prop) },
        { "Property.Range", (data, prop) => data.Range = Convert.ToSingle(prop) },
        { "Property.IsScoped", (data, prop) => data.IsScoped = Convert.ToBoolean(prop) },
        { "Property.ReloadSpeedMultiplier", (data, prop) => data.ReloadSpeedMultiplier = Convert.ToSingle(prop) },
        { "Property.RecoilIntensity", (data, prop) => data.RecoilIntensity = Convert.ToSingle(prop) },
        { "Property.Weight", (data, prop) => data.Weight = Convert.ToSingle(prop) },
        { "Property.Durability", (data, prop) => data.Durability = Convert.ToSingle(prop) },
        { "Property.Accuracy", (data, prop) => data.Accuracy = Convert.ToSingle(prop) },
        { "Property.AmmoOnWeapon", (data, prop) => data.AmmoOnWeapon = Convert.ToInt32(prop) },
        { "Property.BulletSpread", (data, prop) => data.BulletSpread = Convert.ToSingle(prop) },
        { "Property.Mechanism", (data, prop) => data.Mechanism = prop },
    };

    /// <summary>
    /// Unlike the firearm tables, this one has no DamageAreaRadius, Accuracy, BulletSpread or
    /// Mechanism, and adds ExplosionRadius, TimeToExplode, BulletVelocityIntensity and
    /// ProjectileLauncherType. The ProjectileLauncherType entry ignores the stored text and copies
    /// ThirdType.TypeName from Save_Load.instance.currentData.
    /// </summary>
    private static readonly Dictionary<string, Action<ProjectLauncherDefaultData, string>> ProjectileLauncherPropertyActions = new Dictionary<string, Action<ProjectLauncherDefaultData, string>>
    {
        { "Property.Damage", (data, prop) => data.Damage = Convert.ToSingle(prop) },
        { "Property.DamagePerSecond", (data, prop) => data.DamagePerSecond = Convert.ToSingle(prop) },
        { "Property.EffectDuraction", (data, prop) => data.EffectDuraction = Convert.ToSingle(prop) },
        { "Property.ExplosionRadius", (data, prop) => data.ExplosionRadius = Convert.ToSingle(prop) },
        { "Property.BulletsPerTrigger", (data, prop) => data.BulletsPerTrigger = Convert.ToInt32(prop) },
        { "Property.FireRate", (data, prop) => data.FireRate = Convert.ToSingle(prop) },
        { "Property.Range", (data, prop) => data.Range = Convert.ToSingle(prop) },
        { "Property.IsScoped", (data, prop) => data.IsScoped = Convert.ToBoolean(prop) },
        { "Property.ReloadSpeedMultiplier", (data, prop) => data.ReloadSpeedMultiplier = Convert.ToSingle(prop) },
        { "Property.RecoilIntensity", (data, prop) => data.RecoilIntensity = Convert.ToSingle(prop) },
        { "Property.Weight", (data, prop) => data.Weight = Convert.ToSingle(prop) },
        { "Property.Durability", (data, prop) => data.Durability = Convert.ToSingle(prop) },
        { "Property.TimeToExplode", (data, prop) => data.TimeToExplode = Convert.ToSingle(prop) },
        { "Property.BulletVelocityIntensity", (data, prop) => data.BulletVelocityIntensity = Convert.ToSingle(prop) },
        { "Property.AmmoOnWeapon", (data, prop) => data.AmmoOnWeapon = Convert.ToInt32(prop) },
        { "Property.ProjectileLauncherType", (data, prop) => data.ProjectileLauncherType = Save_Load.instance.currentData.ThirdType.TypeName },
    };

    private static readonly Dictionary<string, Action<SniperDefaultData, string>> SniperPropertyActions = new Dictionary<string, Action<SniperDefaultData, string>>
    {
        { "Property.Damage", (data, prop) => data.Damage = Convert.ToSingle(prop) },
        { "Property.DamagePerSecond", (data, prop) => data.DamagePerSecond = Convert.ToSingle(prop) },
        { "Property.EffectDuraction", (data, prop) => data.EffectDuraction = Convert.ToSingle(prop) },
        { "Property.DamageAreaRadius", (data, prop) => data.DamageAreaRadius = Convert.ToSingle(prop) },
        { "Property.BulletsPerTrigger", (data, prop) => data.BulletsPerTrigger = Convert.ToInt32(prop) },
        { "Property.FireRate", (data, prop) => data.FireRate = Convert.ToSingle(prop) },
        { "Property.Range", (data, prop) => data.Range = Convert.ToSingle(prop) },
        { "Property.IsScoped", (data, prop) => data.IsScoped = Convert.ToBoolean(prop) },
        { "Property.ReloadSpeedMultiplier", (data, prop) => data.ReloadSpeedMultiplier = Convert.ToSingle(prop) },
        { "Property.RecoilIntensity", (data, prop) => data.RecoilIntensity = Convert.ToSingle(prop) },
        { "Property.Weight", (data, prop) => data.Weight = Convert.ToSingle(prop) },
        { "Property.Durability", (data, prop) => data.Durability = Convert.ToSingle(prop) },
        { "Property.Accuracy", (data, prop) => data.Accuracy = Convert.ToSingle(prop) },
        { "Property.AmmoOnWeapon", (data, prop) => data.AmmoOnWeapon = Convert.ToInt32(prop) },
        { "Property.BulletSpread", (data, prop) => data.BulletSpread = Convert.ToSingle(prop) },
        { "Property.Mechanism", (data, prop) => data.Mechanism = prop },
    };

    private static readonly Dictionary<string, Action<PistolDefaultData, string>> PistolPropertyActions = new Dictionary<string, Action<PistolDefaultData, string>>
    {
        { "Property.Damage", (data, prop) => data.Damage = Convert.ToSingle(prop) },
        { "Property.DamagePerSecond", (data, prop) => data.DamagePerSecond = Convert.ToSingle(prop) },
        { "Property.EffectDuraction", (data, prop) => data.EffectDuraction = Convert.ToSingle(prop) },
        { "Property.DamageAreaRadius", (data, prop) => data.DamageAreaRadius = Convert.ToSingle(prop) },
        { "Property.BulletsPerTrigger", (data, prop) => data.BulletsPerTrigger = Convert.ToInt32(prop) },
        { "Property.FireRate", (data, prop) => data.FireRate = Convert.ToSingle(prop) },
        { "Property.Range", (data, prop) => data.Range = Convert.ToSingle(prop) },
        { "Property.IsScoped", (data, prop) => data.IsScoped = Convert.ToBoolean(prop) },
        { "Property.ReloadSpeedMultiplier", (data, prop) => data.ReloadSpeedMultiplier = Convert.ToSingle(prop) },
        { "Property.RecoilIntensity", (data, prop) => data.RecoilIntensity = Convert.ToSingle(prop) },
        { "Property.Weight", (data, prop) => data.Weight = Convert.ToSingle(prop) },
        { "Property.Durability", (data, prop) => data.Durability = Convert.ToSingle(prop) },
        { "Property.Accuracy", (data, prop) => data.Accuracy = Convert.ToSingle(prop) },
        { "Property.AmmoOnWeapon", (data, prop) => data.AmmoOnWeapon = Convert.ToInt32(prop) },
        { "Property.BulletSpread", (data, prop) => data.BulletSpread = Convert.ToSingle(prop) },
        { "Property.Mechanism", (data, prop) => data.Mechanism = prop },
    };


    private static readonly Dictionary<string, Action<SMGDefaultData, string>> SMGPropertyActions = new Dictionary<string, Action<SMGDefaultData, string>>
    {
        { "Property.Damage", (data, prop) => data.Damage = Convert.ToSingle(prop) },
        { "Property.DamagePerSecond", (data, prop) => data.DamagePerSecond = Convert.ToSingle(prop) },
        { "Property.EffectDuraction", (data, prop) => data.EffectDuraction = Convert.ToSingle(prop) },
        { "Property.DamageAreaRadius", (data, prop) => data.DamageAreaRadius = Convert.ToSingle(prop) },
        { "Property.BulletsPerTrigger", (data, prop) => data.BulletsPerTrigger = Convert.ToInt32(prop) },
        { "Property.FireRate", (data, prop) => data.FireRate = Convert.ToSingle(prop) },
        { "Property.Range", (data, prop) => data.Range = Convert.ToSingle(prop) },
        { "Property.IsScoped", (data, prop) => data.IsScoped = Convert.ToBoolean(prop) },
        { "Property.ReloadSpeedMultiplier", (data, prop) => data.ReloadSpeedMultiplier = Convert.ToSingle(prop) },
        { "Property.RecoilIntensity", (data, prop) => data.RecoilIntensity = Convert.ToSingle(prop) },
        { "Property.Weight", (data, prop) => data.Weight = Convert.ToSingle(prop) },
        { "Property.Durability", (data, prop) => data.Durability = Convert.ToSingle(prop) },
        { "Property.Accuracy", (data, prop) => data.Accuracy = Convert.ToSingle(prop) },
        { "Property.AmmoOnWeapon", (data, prop) => data.AmmoOnWeapon = Convert.ToInt32(prop) },
        { "Property.BulletSpread", (data, prop) => data.BulletSpread = Convert.ToSingle(prop)},
        { "Property.Mechanism", (data, prop) => data.Mechanism = prop }
    };

    /// <summary>
    /// Melee accepts only six IDs. Firing, ammo, scope and spread IDs saved on a melee weapon find
    /// no entry and are skipped without error.
    /// </summary>
    private static readonly Dictionary<string, Action<MeleeDefaultData, string>> MeleePropertyActions = new Dictionary<string, Action<MeleeDefaultData, string>>
    {
        { "Property.Damage", (data, prop) => data.Damage = Convert.ToSingle(prop) },
        { "Property.DamagePerSecond", (data, prop) => data.DamagePerSecond = Convert.ToSingle(prop) },
        { "Property.EffectDuraction", (data, prop) => data.EffectDuraction = Convert.ToSingle(prop) },
        { "Property.DamageAreaRadius", (data, prop) => data.DamageAreaRadius = Convert.ToSingle(prop) },
        { "Property.Weight", (data, prop) => data.Weight = Convert.ToSingle(prop) },
        { "Property.Durability", (data, prop) => data.Durability = Convert.ToSingle(prop) },
    };

    /// <summary>
    /// For throwables only, the "Property.EffectDuraction" ID writes to a field named
    /// EffectDuration. ThrowableType, like the launcher type, takes ThirdType.TypeName from
    /// Save_Load and ignores the stored text.
    /// </summary>
    private static readonly Dictionary<string, Action<ThrowableDefaultData, string>> ThrowablePropertyActions = new Dictionary<string, Action<ThrowableDefaultData, string>>
    {
        { "Property.Damage", (data, prop) => data.Damage = Convert.ToSingle(prop) },
        { "Property.DamagePerSecond", (data, prop) => data.DamagePerSecond = Convert.ToSingle(prop) },
        { "Property.EffectDuraction", (data, prop) => data.EffectDuration = Convert.ToSingle(prop) },
        { "Property.ExplosionRadius", (data, prop) => data.ExplosionRadius = Convert.ToSingle(prop) },
        { "Property.TimeToExplode", (data, prop) => data.TimeToExplode = Convert.ToSingle(prop) },
        { "Property.ThrowForce", (data, prop) => data.ThrowForce = Convert.ToSingle(prop) },
        { "Property.ThrowableType", (data, prop) => data.ThrowableType = Save_Load.instance.currentData.ThirdType.TypeName },
        
        { "Property.Weight", (data, prop) => data.Weight = Convert.ToSingle(prop) },
        { "Property.Durability", (data, prop) => data.Durability = Convert.ToSingle(prop) },
    };

    /// <summary>
    /// The DamageAreaRadius ID lands in FlameRadius here. "Property.Sound" has an empty setter, so
    /// a stored sound property is matched and discarded; the flamethrower's clips come from the
    /// listOfObjs scan in SetProprietiesInData.
    /// </summary>
    private static readonly Dictionary<string, Action<FlamethrowerDefaultData, string>> FlamethrowerPropertyActions = new Dictionary<string, Action<FlamethrowerDefaultData, string>>
    {
        { "Property.Damage", (data, prop) => data.Damage = Convert.ToSingle(prop) },
        { "Property.DamagePerSecond", (data, prop) => data.DamagePerSecond = Convert.ToSingle(prop) },
        { "Property.EffectDuraction", (data, prop) => data.EffectDuraction = Convert.ToSingle(prop) },
        { "Property.DamageAreaRadius", (data, prop) => data.FlameRadius = Convert.ToSingle(prop) },
        { "Property.FuelConsumptionRate", (data, prop) => data.FuelConsumptionRate = Convert.ToSingle(prop) },
        { "Property.FireRate", (data, prop) => data.FireRate = Convert.ToSingle(prop) },
        { "Property.Range", (data, prop) => data.Range = Convert.ToSingle(prop) },
        { "Property.IsScoped", (data, prop) => data.IsScoped = Convert.ToBoolean(prop) },
        { "Property.ReloadSpeedMultiplier", (data, prop) => data.ReloadSpeedMultiplier = Convert.ToSingle(prop) },
        { "Property.RecoilIntensity", (data, prop) => data.RecoilIntensity = Convert.ToSingle(prop) },
        { "Property.Weight", (data, prop) => data.Weight = Convert.ToSingle(prop) },
        { "Property.Durability", (data, prop) => data.Durability = Convert.ToSingle(prop) },
        { "Property.AmmoOnWeapon", (data, prop) => data.AmmoOnWeapon = Convert.ToInt32(prop) },
        { "Property.Sound", (data, prop) => { } },
    };

    /// <summary>
    /// Selects which reference part name a sound slot is loaded from; the values index
    /// SoundConstants.
    /// </summary>
    private enum SoundConstans
    {
        Reload,
        Shoot,
        Slash,
        Explosion,
        Hit
    }

    /// <summary>
    /// Part names are compared exactly against ObjectPartName when loading clips. Shoot and Reload
    /// serve the firearm types, the launcher and the flamethrower; Hit and Slash serve melee;
    /// Explosion serves throwables. Unlike the static tables, this is an instance field, so each
    /// manager holds its own copy.
    /// </summary>
    private Dictionary<SoundConstans, string> SoundConstants = new Dictionary<SoundConstans, string>
    {
        { SoundConstans.Reload, "Reference.ReloadSound" },
        { SoundConstans.Shoot, "Reference.ShootSound" },
        { SoundConstans.Slash, "Reference.SlashSound" },
        { SoundConstans.Explosion, "Reference.ExplosionSound" },
        { SoundConstans.Hit, "Reference.HitSound" },

    };

    /// <summary>
    /// Table for the final preparation step. The component it adds is given this manager through
    /// SetIGADependencies in AddIGAScript.
    /// </summary>
    private static readonly Dictionary<string, Func<GameObject, IGA>> IGAScriptInfo = new Dictionary<string, Func<GameObject, IGA>>
    {
        { "Rifle", gameObject => gameObject.AddComponent<RifleIGA>() },
        { "Shotgun", gameObject => gameObject.AddComponent<ShotgunIGA>() },
        { "Sniper", gameObject => gameObject.AddComponent<SniperIGA>() },
        { "SMG", gameObject => gameObject.AddComponent<SmgIGA>() },
        { "Projectile Launcher", gameObject => gameObject.AddComponent<ProjectileLauncherIGA>() },
        { "Pistol", gameObject => gameObject.AddComponent<PistolIGA>() },
        { "Melee",  gameObject => gameObject.AddComponent<MeleeIGA>() },
        { "Throwable", gameObject => gameObject.AddComponent<ThrowableIGA>() },
        { "Flametrower", gameObject => gameObject.AddComponent<FlametrowerIGA>() }
        
    };

    /// <summary>
    /// Picks the weapon object from HeaderComponent's last state, parents it under a freshly placed
    /// weapon puppet, sets the aim anchor for the weapon class, and awaits full preparation. If no
    /// weapon is available, it logs an error and returns with currentWeaponInformation already
    /// updated but CurrentWeapon null.
    /// </summary>
    public async UniTask ShowcaseNewIGA()
    {
        // This check runs before anything is destroyed, so missing save data leaves the current
        // weapon and the captured information untouched.
        if (Save_Load.instance.currentData == null)
        {
            Debug.LogError("Error when saving Loaded information!! \n Current Data in Save_Load is NULL");
            return;
        }
        
        // Captured once here; every later step reads this reference, apart from the sound scans
        // and the Save_Load-based type setters.
        currentWeaponInformation = Save_Load.instance.currentData;
        
        if (CurrentWeapon != null)
        {
            // The old weapon is destroyed before the new one is picked. In the main state it is
            // kept when it is the same object as baseWeaponImported.
            if (!(HeaderComponent.instance.LastState == HeaderComponent.HeaderState.isInMain &&
                  CurrentWeapon == PreviewNftView.instance.baseWeaponImported))
            {
                Destroy(CurrentWeapon);
            }
        }
        // Cleared in every case so that the switch below is the only way a weapon gets chosen. In
        // the kept main-state case, the first branch reassigns the same object.
        CurrentWeapon = null;

        // Only two situations produce a weapon: the main state with an imported base weapon, and
        // the garage flow. Any other state, including main with baseWeaponImported null, matches
        // no case and reaches the error below.
        switch (HeaderComponent.instance.LastState)
        {
            case HeaderComponent.HeaderState.isInMain when PreviewNftView.instance.baseWeaponImported != null:
                CurrentWeapon = PreviewNftView.instance.baseWeaponImported;
                CurrentWeapon.SetActive(true);
                break;
            case HeaderComponent.HeaderState.isInGarageFlow:
            {
                // If the garage reference is null, CurrentWeapon stays null and nothing is shown.
                if (GarageStorageData.Instance.GetNftObjectReference() != null)
                {
                    // Instantiate makes a copy, so the stripping and components added by
                    // PrepareWeapon land on the copy and the garage reference is left as it was.
                    // In the main state, by contrast, baseWeaponImported itself is modified.
                    CurrentWeapon = Instantiate(GarageStorageData.Instance.GetNftObjectReference());
                    CurrentWeapon.SetActive(true);
                }
                break;
            }
        }

        if (CurrentWeapon == null)
        {
            Debug.LogError("No weapon available to showcase for the current header state");
            return;
        }
        
        // Places the puppet for the saved PuppetID with the "Puppet.Weapon" argument. The weapon
        // is then parented to whatever currentInstantiatePuppet holds once this call returns.
        gameManager.puppetManager.PupperPlacer(
            currentWeaponInformation.puppetInfo.PuppetID, "Puppet.Weapon");
        // Assigning transform.parent directly keeps the weapon's world position, which is why the
        // local position and rotation are reset further down.
        CurrentWeapon.transform.parent = gameManager.puppetManager.currentInstantiatePuppet.transform;

        // Throwable and Melee secondary IDs get an anchor further out and forward (x 0.43, z 0.63)
        // than every other type (x 0.162, z 0.21). Both branches move the parent of ADSPosition,
        // not ADSPosition itself.
        if (currentWeaponInformation.secondaryType.secondaryId == igaInfo.GetDataID("Throwable")||
            currentWeaponInformation.secondaryType.secondaryId == igaInfo.GetDataID("Melee"))
        {
            ADSPosition.transform.parent.localPosition  = new Vector3(0.43f, -0.205f, 0.63f);
        }
        else
        {
            ADSPosition.transform.parent.localPosition  = new Vector3(0.162f, -0.20500004f, 0.21f);
         
        }
        
        // Zeroes the puppet's local position within its own parent, then the weapon's local
        // position and rotation, so the weapon sits exactly on the puppet's origin.
        CurrentWeapon.transform.parent.localPosition = Vector3.zero;
        CurrentWeapon.transform.localPosition = Vector3.zero;
        CurrentWeapon.transform.localEulerAngles = Vector3.zero;
        // Awaited so the returned task completes only after the data values and sounds are loaded
        // and the IGA component is attached.
        await PrepareWeapon(CurrentWeapon);
    }

    /// <summary>
    /// The order matters. Colliders and default meshes are removed first, and the puppet is built
    /// from the remaining part transforms. The data component is filled next, with its sounds
    /// awaited, and the IGA component comes last, once the data already holds parsed values and
    /// clips. The ref parameters are never reassigned, so weapon stays the object passed in.
    /// </summary>
    private async UniTask PrepareWeapon(GameObject weapon)
    {
        RemoveUselessCompoments(ref weapon);
        AddIGAPartsInformation(ref weapon, currentWeaponInformation.secondaryType.secondaryId);
        await AddIGAProprieties(weapon,currentWeaponInformation.secondaryType.secondaryId);
        AddIGAScript(ref weapon, currentWeaponInformation.secondaryType.secondaryId);
    }

    /// <summary>
    /// Enumerating a Transform yields only its direct children, so grandchildren keep their
    /// colliders. Unity defers Destroy to the end of the frame, so the removed components still
    /// answer GetComponent until then.
    /// </summary>
    private void RemoveUselessCompoments(ref GameObject weapon)
    {
        foreach (Transform part in weapon.transform)
        {
            if (part.GetComponent<BoxCollider>() != null)
            {
                Destroy(part.GetComponent<BoxCollider>());                
            }
            if (part.GetComponent<MeshCollider>() != null)
            {
                Destroy(part.GetComponent<MeshCollider>());
            }
            // Parts marked with DefaultModel are made active but lose their own mesh renderer and
            // filter. Their transforms and DefaultModel component remain, so
            // AddIGAPartsInformation can still find them as aim point, bullet exit, grip or shell
            // exit.
            if (part.GetComponent<DefaultModel>() != null)
            {
                part.gameObject.SetActive(true);
                Destroy(part.GetComponent<MeshRenderer>());
                Destroy(part.GetComponent<MeshFilter>());
            }
        }
    }
    
    /// <summary>
    /// This method is public and uses only its arguments and igaInfo, not currentWeaponInformation;
    /// type is a secondary ID turned into a name by GetDataName. The string.Empty fallback avoids
    /// passing a null key to TryGetValue, which would throw; an unknown name simply adds no puppet.
    /// </summary>
    public void AddIGAPartsInformation(ref GameObject IGAModel, string type)
    {
        if (IGAPuppet.TryGetValue(igaInfo.GetDataName(type) ?? string.Empty, out var puppetFunc))
        {
            var puppet = puppetFunc.Invoke(IGAModel);
            // A child can feed both overloads: one carrying both DefaultModel and WeaponPart is
            // checked for each. If two children share a role, the later child in hierarchy order
            // overwrites the earlier assignment.
            foreach (Transform part in IGAModel.transform)
            {
                if (part.GetComponent<DefaultModel>() is { } defaultModelComponent)
                {
                    AddToCorrectPuppet(part, defaultModelComponent.modelType, ref puppet);
                }
                
                if (part.GetComponent<WeaponPart>() is { } weaponPart)
                {
                    AddToCorrectPuppet(part, weaponPart.WeaponPartType, ref puppet);
                }
                
            }
        }
    }

    /// <summary>
    /// Assigns weapon part roles to the puppet. A role whose guard does not fit the puppet type,
    /// such as Magazine on a MeleePuppet, falls through with no assignment.
    /// </summary>
    private void AddToCorrectPuppet(Transform part, IGAWeaponPartType type, ref ObjectPuppet puppet)
    {
        switch (type)
        {
            case IGAWeaponPartType.Magazine when puppet is PistolPuppet pistolPuppet:
                pistolPuppet.MagazineTransform = part;
                break;
            case IGAWeaponPartType.Slider when puppet is PistolPuppet pistolPuppet:
                pistolPuppet.SlideTransform = part;
                break;
            case IGAWeaponPartType.DamageObject when puppet is MeleePuppet meleePuppet:
                meleePuppet.DamageTransform = part;
                break;
        }
    }
    
    /// <summary>
    /// SupportGrip has two guarded cases, and the puppet's runtime type decides which one applies.
    /// A ThrowablePuppet matches none of these cases.
    /// </summary>
    private void AddToCorrectPuppet(Transform part, DefaultModelsType type, ref ObjectPuppet puppet)
    {
        switch (type)
        {
            case DefaultModelsType.AimPoint when puppet is PistolPuppet pistolPuppet:
                pistolPuppet.AimPointTransform = part;
                break;
            case DefaultModelsType.BulletExit when puppet is PistolPuppet pistolPuppet:
                pistolPuppet.BulletExitTransform = part;
                break;
            case DefaultModelsType.SupportGrip when puppet is PistolPuppet pistolPuppet:
                pistolPuppet.SupportGripTransform = part;
                break;
            case DefaultModelsType.SupportGrip when puppet is MeleePuppet meleePuppet:
                meleePuppet.SupportGripTransform = part;
                break;
            case DefaultModelsType.ShellExit when puppet is PistolPuppet pistolPuppet:
                pistolPuppet.ShellExitTransform = part;
                break;
        }
    }

    /// <summary>
    /// Adds the typed data component and awaits filling it. With no matching name, nothing is added
    /// and the task completes without awaiting anything.
    /// </summary>
    private async UniTask AddIGAProprieties(GameObject weapon, string secondaryType)
    {
        if (IGADataInfo.TryGetValue(igaInfo.GetDataName(secondaryType) ?? string.Empty, out var dataFunc))
        {
            var data = dataFunc.Invoke(weapon);
            await SetProprietiesInData(data);
        }
    }

    /// <summary>
    /// Walks every saved property and dispatches on the runtime type of data. Each branch converts
    /// the value to text for that type's setter, then scans the whole listOfObjs list for sound
    /// parts. Because the scan sits inside the property loop, 8 properties and 2 sound entries mean
    /// 16 clip loads, each awaited in turn. With an empty listOfProperties, the body never runs: no
    /// values, no sounds, and no launcher or throwable type are set.
    /// </summary>
    private async UniTask SetProprietiesInData(DefaultData data)
    {
        
        foreach (var listOfProperty in currentWeaponInformation.listOfProperties)
        {
            switch (data)
            {
                case RiffleDefaultData riffle:
                {
                    // An ID missing from the rifle table is skipped, but the sound scan below
                    // still runs for that property.
                    if (RifflePropertyActions.TryGetValue(listOfProperty.PropertieID, out var propertyFunc))
                    {
                        // Reading the stored value throws FormatException on text it cannot
                        // parse, for example "abc" for a float or "yes" for a bool. That
                        // exception ends this loop, so later properties and sounds are not
                        // applied.
                        propertyFunc.Invoke(riffle, Convert.ToString(listOfProperty.GetPropertieValue()));
                    }

                    // Reads Save_Load.instance.currentData directly instead of the captured
                    // currentWeaponInformation; the two agree only while currentData is not
                    // replaced during these awaits. When several entries share a part name, the
                    // last one in the list sets the clip. When none matches, the field keeps the
                    // value the component already had.
                    foreach (var nft in Save_Load.instance.currentData.listOfObjs)
                    {
                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Shoot])
                        {
                            riffle.ShootSound = await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }

                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Reload])
                        {
                            riffle.ReloadSound =  await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }
                    }

                    break;
                }

                case ShotgunDefaultData shotgun:
                {
                    if (ShotgunPropertyActions.TryGetValue(listOfProperty.PropertieID, out var propertyFunc))
                    {
                        propertyFunc.Invoke(shotgun, Convert.ToString(listOfProperty.GetPropertieValue()));
                    }
                    
                    foreach (var nft in Save_Load.instance.currentData.listOfObjs) 
                    {
                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Shoot])
                        {
                            shotgun.ShootSound = await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }

                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Reload])
                        {
                            shotgun.ReloadSound =  await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }
                    }
                    break;
                }

                case SMGDefaultData smg:
                {
                    if (SMGPropertyActions.TryGetValue(listOfProperty.PropertieID, out var propertyFunc))
                    {
                        propertyFunc.Invoke(smg, Convert.ToString(listOfProperty.GetPropertieValue()));
                    }
                    
                    foreach (var nft in Save_Load.instance.currentData.listOfObjs)
                    {
                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Shoot])
                        {
                            smg.ShootSound =  await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }

                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Reload])
                        {
                            smg.ReloadSound =  await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }
                    }

                    break;
                }

                case SniperDefaultData sniper:
                {
                    if (SniperPropertyActions.TryGetValue(listOfProperty.PropertieID, out var propertyFunc))
                    {
                        propertyFunc.Invoke(sniper, Convert.ToString(listOfProperty.GetPropertieValue()));
                    }
                    
                    foreach (var nft in Save_Load.instance.currentData.listOfObjs) 
                    {
                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Shoot])
                        {
                            sniper.ShootSound =  await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }

                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Reload])
                        {
                            sniper.ReloadSound =  await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }
                    }
                    break;
                }

                // Melee looks for the Hit and Slash parts instead of Shoot and Reload.
                case MeleeDefaultData melee:
                {
                    if (MeleePropertyActions.TryGetValue(listOfProperty.PropertieID, out var propertyFunc))
                    {
                        propertyFunc.Invoke(melee, Convert.ToString(listOfProperty.GetPropertieValue()));
                    }
                    
                    foreach (var nft in Save_Load.instance.currentData.listOfObjs)
                    {
                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Hit])
                        {
                            melee.HitSound = await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }

                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Slash])
                        {
                            melee.SlashSound =  await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }
                    }
                    break;
                }
                
                case PistolDefaultData pistol:
                {
                    if (PistolPropertyActions.TryGetValue(listOfProperty.PropertieID, out var propertyFunc))
                    {
                        propertyFunc.Invoke(pistol, Convert.ToString(listOfProperty.GetPropertieValue()));
                    }
                    
                    foreach (var nft in Save_Load.instance.currentData.listOfObjs)
                    {
                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Shoot])
                        {
                            pistol.ShootSound =  await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }

                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Reload])
                        {
                            pistol.ReloadSound =  await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }
                    }
                    break;
                }

                case ProjectLauncherDefaultData projectile:
                {
                    if (ProjectileLauncherPropertyActions.TryGetValue(listOfProperty.PropertieID, out var propertyFunc))
                    {
                        propertyFunc.Invoke(projectile, Convert.ToString(listOfProperty.GetPropertieValue()));
                    }
                    
                    foreach (var nft in Save_Load.instance.currentData.listOfObjs)
                    {
                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Shoot])
                        {
                            projectile.ShootSound =  await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }

                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Reload])
                        {
                            projectile.ReloadSound =  await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }
                    }

                    // Runs after every property and overrides what the table's
                    // ProjectileLauncherType entry copied from Save_Load. Whenever at least one
                    // property exists, the final value comes from currentWeaponInformation.
                    projectile.ProjectileLauncherType = currentWeaponInformation.ThirdType.TypeName;

                    break;
                }
                
                case ThrowableDefaultData throwable:
                {
                    if (ThrowablePropertyActions.TryGetValue(listOfProperty.PropertieID, out var propertyFunc))
                    {
                        propertyFunc.Invoke(throwable, Convert.ToString(listOfProperty.GetPropertieValue()));
                    }
                    
                    foreach (var nft in Save_Load.instance.currentData.listOfObjs)
                    {
                        // Throwables load only the explosion clip; no shoot or reload part is
                        // looked up.
                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Explosion])
                        {
                            throwable.ExplosionSound =  await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }
                    }
                    
                    // As for the launcher, this overrides the value the table entry copied from
                    // Save_Load, using currentWeaponInformation.
                    throwable.ThrowableType = currentWeaponInformation.ThirdType.TypeName;
                    
                    break;
                }

                case FlamethrowerDefaultData flame:
                {
                    if (FlamethrowerPropertyActions.TryGetValue(listOfProperty.PropertieID, out var propertyFunc))
                    {
                        propertyFunc.Invoke(flame, Convert.ToString(listOfProperty.GetPropertieValue()));
                    }
                    
                    foreach (var nft in Save_Load.instance.currentData.listOfObjs)
                    {
                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Shoot])
                        {
                            flame.ShootSound =  await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }

                        if (nft.ObjectPartName == SoundConstants[SoundConstans.Reload])
                        {
                            flame.ReloadSound =  await GarageUtils.RetrieveAudioClipFromPathAsync(nft.modelName);
                        }
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Adds the IGA component last and hands it this manager through SetIGADependencies. An
    /// unmatched name leaves the weapon without one.
    /// </summary>
    private void AddIGAScript(ref GameObject weapon, string secondaryType)
    {
        if (IGAScriptInfo.TryGetValue(igaInfo.GetDataName(secondaryType) ?? string.Empty, out var scriptFunc))
        {
            var iga = scriptFunc.Invoke(weapon);
            iga.SetIGADependencies<IGAWeaponManager>(this);
        }
    }
}
