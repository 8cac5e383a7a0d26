/*
 * Turns a reviewed weapon NFT's GameObject into an uploadable asset. isWeapon reads the selected
 * secondary type and hands off to one handler per weapon kind, and any kind it does not list goes
 * to the rifle handler. Each handler first passes the object to the ReviewView's
 * CheckIfTheresScriptsToRemove, then adds an AssetData, a puppet and a kind-specific DefaultData
 * component. It fills that data from the NFT's property points and from the "Reference." entries
 * in nftObjectData, then awaits ReviewView.UploadNFT with the AssetData and returns that result.
 * The ReviewView assigned in the inspector is the only state the handlers share.
 */
using System;
using System.Collections.Generic;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Components;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Puppets;
using FenveNix.NFTLoader;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Keeps no per-NFT state in fields. Everything a handler builds is put as components on the
/// GameObject it is working on, so the result lives with the NFT's object and not with this
/// behaviour.
/// </summary>
public class Weapon_Review : MonoBehaviour
{
    /// <summary>
    /// Assigned in the inspector. Every handler uses it for script removal, reference lookups,
    /// audio loading and the upload. If it is null, a handler throws at its first
    /// CheckIfTheresScriptsToRemove call, before the try block and before any component is added.
    /// </summary>
    [SerializeField] ReviewView reviewController;
    
    /// <summary>
    /// Dispatches on the string form of the secondary type's IGA_ID. Matching is exact and
    /// case-sensitive, so "Weapon.Sniper" reaches isSniper while "weapon.sniper" falls to the
    /// default rifle branch. The bool returned is the chosen handler's upload result, and
    /// nftObjectData is passed through unchanged.
    /// </summary>
    public async UniTask<bool> isWeapon(NftDetails nftdata, Dictionary<string, object> nftObjectData, IGADataInformations data)
    {
        // Weapon
        switch (nftdata.IGASelectedSecondaryType.IGA_ID.ToString())
        {
            // Throwable
            case "Weapon.Throwable":
                // Throwables get a GrenadePuppet and ThrowableDefaultData instead of the
                // PistolPuppet that the firearm handlers add.
                return await isThrowable(nftdata, nftObjectData);
            // Rifle
            case "Weapon.Rifle":
                return await isRifle(nftdata, nftObjectData);
            // Sniper
            case "Weapon.Sniper":
                return await isSniper(nftdata, nftObjectData);
            // SMG
            case "Weapon.SMG":
                return await isSMG(nftdata, nftObjectData);
            // Projectile launcher
            case "Weapon.ProjectileLauncher":
                // Launchers read the NFT's third type as well as property points, so both the
                // secondary and third type matter for this branch.
                return await isProjectLauncher(nftdata, nftObjectData);
            // Shotgun
            case "Weapon.Shotgun":
                return await isShotgun(nftdata, nftObjectData); 
            // Pistol
            case "Weapon.Pistol":
                return await isPistol(nftdata, nftObjectData);
            // Melee
            case "Weapon.Melee":
                // Melee is the one branch that adds a MeleePuppet and reads an attack rate instead
                // of firing properties.
                return await isMelee(nftdata, nftObjectData); 
            // FlameThrower
            case "Weapon.Flamethrower":
                return await isFlamethrower(nftdata, nftObjectData); 
            // Default value - Rifle  
            default:
                // An unlisted or misspelled secondary type is still built and uploaded, as a
                // rifle, rather than rejected.
                return await isRifle(nftdata, nftObjectData);
        }
    }
    
    /// <summary>
    /// Builds a sniper on the PistolPuppet layout, using the same property keys and reference keys
    /// as the pistol and SMG handlers. Its values are stored in a SniperDefaultData component.
    /// </summary>
    async UniTask<bool> isSniper(NftDetails nftData, Dictionary<string, object> nftObjectData)
    {
        GameObject gun = nftData.NftObject;
        // Runs before any component is added. gun is passed by ref, so if this call reassigns it,
        // every component below lands on the object gun now holds rather than on
        // nftData.NftObject.
        reviewController.CheckIfTheresScriptsToRemove(ref gun);
        // This AssetData is what UploadNFT receives at the end. It is added outside the try, so it
        // exists for the upload even if property reading fails.
        AssetData asset = gun.AddComponent<AssetData>();
        PistolPuppet riffle = gun.AddComponent<PistolPuppet>();

        // Remover default models
        foreach (var property in nftObjectData)
        {
            // Entries whose value is not a GameObject make the as cast yield null and are skipped,
            // so only GameObject values are checked for a DefaultModel.
            var item = property.Value as GameObject;
            if (item == null)
            {
                continue;
            }

            var defaultModel = item.GetComponent<DefaultModel>();

            if (defaultModel != null)
            {
                // DestroyImmediate removes only the DefaultModel component and leaves its
                // GameObject in place. Because the removal is immediate rather than deferred to
                // the end of the frame, the component is already gone when the later steps and the
                // upload run.
                DestroyImmediate(defaultModel);
            }
        }

        // Added outside the try, so even when every property read fails the object still carries a
        // data component stamped with the app version.
        SniperDefaultData gunData = gun.AddComponent<SniperDefaultData>();
        // Application.version is the running player's version string, recorded with each asset
        // built here.
        gunData.Version = Application.version;

        // One try covers every read and lookup. The first call that throws stops all later
        // assignments, leaving those fields at their defaults. The exception is only logged, so
        // the upload below still runs with partial data.
        try
        {
            // Each value comes from GetPropertyPoint with the type given in angle brackets. Key
            // strings are passed exactly as written, including "EffectDuraction".
            gunData.Damage = nftData.GetPropertyPoint<float>("Damage");
            gunData.DamagePerSecond = nftData.GetPropertyPoint<float>("DamagePerSecond");
            gunData.DamageAreaRadius = nftData.GetPropertyPoint<float>("DamageAreaRadius");
            gunData.EffectDuraction = nftData.GetPropertyPoint<float>("EffectDuraction");
            // BulletsPerTrigger and AmmoOnWeapon are read as int, Mechanism as string and Scoped
            // as bool; every other property here is a float.
            gunData.BulletsPerTrigger = nftData.GetPropertyPoint<int>("BulletsPerTrigger");
            gunData.FireRate = nftData.GetPropertyPoint<float>("FireRate");
            gunData.Mechanism = nftData.GetPropertyPoint<string>("Mechanism");
            gunData.Range = nftData.GetPropertyPoint<float>("Range");
            // The property key is "Scoped" while the data field is IsScoped.
            gunData.IsScoped = nftData.GetPropertyPoint<bool>("Scoped");
            gunData.ReloadSpeedMultiplier = nftData.GetPropertyPoint<float>("ReloadSpeedMultiplier");
            gunData.BulletSpread = nftData.GetPropertyPoint<float>("BulletSpread");
            gunData.RecoilIntensity = nftData.GetPropertyPoint<float>("RecoilIntensity");
            gunData.Accuracy = nftData.GetPropertyPoint<float>("Accuracy");
            gunData.AmmoOnWeapon = nftData.GetPropertyPoint<int>("AmmoOnWeapon");
            gunData.Durability = nftData.GetPropertyPoint<float>("Durability");
            gunData.Weight = nftData.GetPropertyPoint<float>("Weight");
            // PuppetID is copied straight from the NFT rather than read as a property point, so it
            // cannot differ from the NFT's own value.
            gunData.PuppetID = nftData.PuppetID;

            // PistolPuppet puppet
            riffle.SlideTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.Slider");
            // All six references set here use the same "Reference." keys as the pistol, shotgun,
            // launcher, SMG and rifle handlers, so a sniper model needs the same reference names
            // as those kinds.
            riffle.BulletExitTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.BulletExit");
            riffle.MagazineTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.Magazine");
            riffle.AimPointTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.AimPoint");
            riffle.ShellExitTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.ShellExit");
            riffle.SupportGripTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.SupportGrip");

            // Audio
            if (nftObjectData.ContainsKey("Reference.ShootSound"))
            {
                // The ContainsKey guard means a missing key leaves ShootSound unset without
                // calling the loader. When the key is present, this clip is awaited before the
                // reload sound is requested, so the two loads run one after the other.
                gunData.ShootSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ShootSound"));
            }
            
            if (nftObjectData.ContainsKey("Reference.ReloadSound"))
            {
                // If this load throws, control passes to the catch below with ShootSound already
                // assigned.
                gunData.ReloadSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ReloadSound"));
            }
        }
        catch (Exception e)
        {
            // Logs the exception with its stack trace and does not rethrow, so the caller learns
            // of a failure only through the upload result.
            Debug.LogException(e);
        }
        
        // Uploads whatever the data component holds at this point, complete or not. The bool comes
        // from UploadNFT and becomes isWeapon's result.
        return await reviewController.UploadNFT(nftData, asset);
    }
    
    /// <summary>
    /// Builds a melee weapon with a MeleePuppet and MeleeDefaultData. It reads AttackRate plus the
    /// shared damage, effect, durability and weight values, and has no ammo, range, recoil or
    /// aiming fields.
    /// </summary>
    async UniTask<bool> isMelee(NftDetails nftData, Dictionary<string, object> nftObjectData)
    {
        GameObject gun = nftData.NftObject;
        // Script removal comes first here too, because gun may be reassigned through the ref
        // argument before components are added.
        reviewController.CheckIfTheresScriptsToRemove(ref gun);
        AssetData asset = gun.AddComponent<AssetData>();
        // The variable is named riffle but holds the MeleePuppet that receives the damage and grip
        // transforms below.
        MeleePuppet riffle = gun.AddComponent<MeleePuppet>();
        
        // Remover default models
        foreach (var property in nftObjectData)
        {
            var item = property.Value as GameObject;
            if (item == null)
            {
                continue;
            }

            var defaultModel = item.GetComponent<DefaultModel>();

            if (defaultModel != null)
            {
                DestroyImmediate(defaultModel);
            }
        }

        // Added after the default-model pass and outside the try, so the version is stamped even
        // if every property read fails.
        MeleeDefaultData gunData = gun.AddComponent<MeleeDefaultData>();
        gunData.Version = Application.version;

        try
        {
            gunData.Damage = nftData.GetPropertyPoint<float>("Damage");
            gunData.DamagePerSecond = nftData.GetPropertyPoint<float>("DamagePerSecond");
            gunData.DamageAreaRadius = nftData.GetPropertyPoint<float>("DamageAreaRadius");
            gunData.EffectDuraction = nftData.GetPropertyPoint<float>("EffectDuraction");
            // AttackRate takes the place of FireRate for this kind; any other key read for melee
            // is shared with the firearm handlers.
            gunData.AttackRate = nftData.GetPropertyPoint<float>("AttackRate");
            gunData.Durability = nftData.GetPropertyPoint<float>("Durability");
            gunData.Weight = nftData.GetPropertyPoint<float>("Weight");
            gunData.PuppetID = nftData.PuppetID;

            // Melee puppet
            riffle.DamageTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.DamageObject");
            // Melee resolves only two references: "Reference.DamageObject" goes to DamageTransform
            // on the line above, and this line sets the support grip.
            riffle.SupportGripTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.SupportGrip");

            // Audio
            if (nftObjectData.ContainsKey("Reference.SlashSound"))
            {
                // Melee uses slash and hit sounds instead of shoot and reload. Each sound is
                // loaded only when its key is present, slash first and then hit.
                gunData.SlashSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.SlashSound"));
            }
            
            if (nftObjectData.ContainsKey("Reference.HitSound"))
            {
                gunData.HitSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.HitSound"));
            }
        }
        catch (Exception e)
        {
            // An exception from any read or sound load ends up here, after which the upload still
            // runs.
            Debug.LogException(e);
        }
        
        // Returns the upload result regardless of how many fields were filled.
        return await reviewController.UploadNFT(nftData, asset);
    }
    
    /// <summary>
    /// Builds a pistol. The sniper and SMG handlers follow this same sequence and keys, with only
    /// the data component type changed.
    /// </summary>
    async UniTask<bool> isPistol(NftDetails nftData, Dictionary<string, object> nftObjectData)
    {
        GameObject gun = nftData.NftObject;
        reviewController.CheckIfTheresScriptsToRemove(ref gun);
        AssetData asset = gun.AddComponent<AssetData>();
        // PistolPuppet is the puppet added by every firearm handler here and by the flamethrower,
        // so all of them share its transform slots.
        PistolPuppet riffle = gun.AddComponent<PistolPuppet>();

        // Remover default models
        foreach (var property in nftObjectData)
        {
            var item = property.Value as GameObject;
            if (item == null)
            {
                continue;
            }

            var defaultModel = item.GetComponent<DefaultModel>();

            if (defaultModel != null)
            {
                DestroyImmediate(defaultModel);
            }
        }

        // PistolDefaultData receives the full firearm property set read below.
        PistolDefaultData gunData = gun.AddComponent<PistolDefaultData>();
        gunData.Version = Application.version;

        try
        {
            gunData.Damage = nftData.GetPropertyPoint<float>("Damage");
            gunData.DamagePerSecond = nftData.GetPropertyPoint<float>("DamagePerSecond");
            gunData.DamageAreaRadius = nftData.GetPropertyPoint<float>("DamageAreaRadius");
            gunData.EffectDuraction = nftData.GetPropertyPoint<float>("EffectDuraction");
            gunData.BulletsPerTrigger = nftData.GetPropertyPoint<int>("BulletsPerTrigger");
            gunData.FireRate = nftData.GetPropertyPoint<float>("FireRate");
            // Mechanism is the one text-valued property in the firearm set.
            gunData.Mechanism = nftData.GetPropertyPoint<string>("Mechanism");
            gunData.Range = nftData.GetPropertyPoint<float>("Range");
            gunData.IsScoped = nftData.GetPropertyPoint<bool>("Scoped");
            gunData.ReloadSpeedMultiplier = nftData.GetPropertyPoint<float>("ReloadSpeedMultiplier");
            gunData.BulletSpread = nftData.GetPropertyPoint<float>("BulletSpread");
            gunData.RecoilIntensity = nftData.GetPropertyPoint<float>("RecoilIntensity");
            gunData.Accuracy = nftData.GetPropertyPoint<float>("Accuracy");
            gunData.AmmoOnWeapon = nftData.GetPropertyPoint<int>("AmmoOnWeapon");
            gunData.Durability = nftData.GetPropertyPoint<float>("Durability");
            gunData.Weight = nftData.GetPropertyPoint<float>("Weight");
            // As in the other handlers, PuppetID is taken from the NFT itself and not from a
            // property point.
            gunData.PuppetID = nftData.PuppetID;

            // PistolPuppet puppet
            riffle.SlideTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.Slider");
            // Each transform slot on the puppet maps one-to-one from a "Reference." key in
            // nftObjectData.
            riffle.BulletExitTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.BulletExit");
            riffle.MagazineTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.Magazine");
            riffle.AimPointTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.AimPoint");
            riffle.ShellExitTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.ShellExit");
            riffle.SupportGripTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.SupportGrip");

            // Audio
            if (nftObjectData.ContainsKey("Reference.ShootSound"))
            {
                // Loaded only when "Reference.ShootSound" is present; the reload sound is
                // requested after this await completes.
                gunData.ShootSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ShootSound"));
            }
            
            if (nftObjectData.ContainsKey("Reference.ReloadSound"))
            {
                // A failure here leaves ShootSound set and skips nothing else, since this is the
                // last step in the try.
                gunData.ReloadSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ReloadSound"));
            }
        }
        catch (Exception e)
        {
            // Logged only; the method continues to the upload.
            Debug.LogException(e);
        }
        
        // The pistol's upload result is returned unchanged.
        return await reviewController.UploadNFT(nftData, asset);
    }

    /// <summary>
    /// Builds a shotgun with a PistolPuppet and ShotgunDefaultData, reading the same firearm
    /// property set and reference keys as the pistol.
    /// </summary>
    async UniTask<bool> isShotgun(NftDetails nftData, Dictionary<string, object> nftObjectData)
    {
        GameObject gun = nftData.NftObject;
        // gun may be reassigned by this ref call, and the components below go on whatever object
        // it then holds.
        reviewController.CheckIfTheresScriptsToRemove(ref gun);
        AssetData asset = gun.AddComponent<AssetData>();
        PistolPuppet riffle = gun.AddComponent<PistolPuppet>();
        
        // The data component is added right after the puppet and before any property is read, so
        // it exists for the upload even if every read fails.
        ShotgunDefaultData gunData = gun.AddComponent<ShotgunDefaultData>();
        gunData.Version = Application.version;

        try
        {
            gunData.Damage = nftData.GetPropertyPoint<float>("Damage");
            gunData.DamagePerSecond = nftData.GetPropertyPoint<float>("DamagePerSecond");
            gunData.DamageAreaRadius = nftData.GetPropertyPoint<float>("DamageAreaRadius");
            gunData.EffectDuraction = nftData.GetPropertyPoint<float>("EffectDuraction");
            // BulletsPerTrigger is read as an int here, as it is for the other firearms.
            gunData.BulletsPerTrigger = nftData.GetPropertyPoint<int>("BulletsPerTrigger");
            gunData.FireRate = nftData.GetPropertyPoint<float>("FireRate");
            gunData.Mechanism = nftData.GetPropertyPoint<string>("Mechanism");
            gunData.Range = nftData.GetPropertyPoint<float>("Range");
            gunData.IsScoped = nftData.GetPropertyPoint<bool>("Scoped");
            gunData.ReloadSpeedMultiplier = nftData.GetPropertyPoint<float>("ReloadSpeedMultiplier");
            gunData.BulletSpread = nftData.GetPropertyPoint<float>("BulletSpread");
            gunData.RecoilIntensity = nftData.GetPropertyPoint<float>("RecoilIntensity");
            gunData.Accuracy = nftData.GetPropertyPoint<float>("Accuracy");
            gunData.AmmoOnWeapon = nftData.GetPropertyPoint<int>("AmmoOnWeapon");
            gunData.Durability = nftData.GetPropertyPoint<float>("Durability");
            gunData.Weight = nftData.GetPropertyPoint<float>("Weight");
            gunData.PuppetID = nftData.PuppetID;

            // Shotgun puppet
            riffle.SlideTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.Slider");
            // The six reference keys match the pistol's, so shotgun models use the same reference
            // names.
            riffle.BulletExitTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.BulletExit");
            riffle.MagazineTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.Magazine");
            riffle.AimPointTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.AimPoint");
            riffle.ShellExitTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.ShellExit");
            riffle.SupportGripTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.SupportGrip");

            // Audio
            if (nftObjectData.ContainsKey("Reference.ShootSound"))
            {
                // Skipped when the key is absent, leaving ShootSound unset.
                gunData.ShootSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ShootSound"));
            }
            
            if (nftObjectData.ContainsKey("Reference.ReloadSound"))
            {
                // Requested only after the shoot sound has finished loading.
                gunData.ReloadSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ReloadSound"));
            }
        }
        catch (Exception e)
        {
            // Any failure in the reads above stops the remaining assignments but not the upload.
            Debug.LogException(e);
        } 

        // Returns UploadNFT's result for the shotgun asset.
        return await reviewController.UploadNFT(nftData, asset);
    }
    
    /// <summary>
    /// Builds a projectile launcher. Compared with the firearm handlers, it reads ExplosionRadius
    /// and BulletVelocityIntensity instead of DamageAreaRadius, Mechanism, Range, BulletSpread and
    /// Accuracy, and it takes its launcher type from the NFT's third type.
    /// </summary>
    async UniTask<bool> isProjectLauncher(NftDetails nftData, Dictionary<string, object> nftObjectData)
    {
        GameObject gun = nftData.NftObject;
        reviewController.CheckIfTheresScriptsToRemove(ref gun);
        AssetData asset = gun.AddComponent<AssetData>();
        // Launchers share the PistolPuppet and its six reference slots with the firearms.
        PistolPuppet riffle = gun.AddComponent<PistolPuppet>();

        // Remover default models
        foreach (var property in nftObjectData)
        {
            var item = property.Value as GameObject;
            if (item == null)
            {
                continue;
            }

            var defaultModel = item.GetComponent<DefaultModel>();

            if (defaultModel != null)
            {
                DestroyImmediate(defaultModel);
            }
        }

        // ProjectLauncherDefaultData is added outside the try, like every other data component
        // here.
        ProjectLauncherDefaultData gunData = gun.AddComponent<ProjectLauncherDefaultData>();
        gunData.Version = Application.version;

        try
        {
            gunData.Damage = nftData.GetPropertyPoint<float>("Damage");
            gunData.DamagePerSecond = nftData.GetPropertyPoint<float>("DamagePerSecond");
            // ExplosionRadius is read under its own key; the launcher does not read
            // DamageAreaRadius.
            gunData.ExplosionRadius = nftData.GetPropertyPoint<float>("ExplosionRadius");
            gunData.EffectDuraction = nftData.GetPropertyPoint<float>("EffectDuraction");
            gunData.BulletsPerTrigger = nftData.GetPropertyPoint<int>("BulletsPerTrigger");
            gunData.FireRate = nftData.GetPropertyPoint<float>("FireRate");
            // ProjectileLauncherType is assigned straight from IGASelectedThirdType rather than
            // through GetPropertyPoint, so it does not depend on any property point being present.
            gunData.ProjectileLauncherType = nftData.IGASelectedThirdType;
            gunData.IsScoped = nftData.GetPropertyPoint<bool>("Scoped");
            gunData.ReloadSpeedMultiplier = nftData.GetPropertyPoint<float>("ReloadSpeedMultiplier");
            gunData.RecoilIntensity = nftData.GetPropertyPoint<float>("RecoilIntensity");
            // BulletVelocityIntensity is read only by this handler.
            gunData.BulletVelocityIntensity = nftData.GetPropertyPoint<float>("BulletVelocityIntensity");
            gunData.AmmoOnWeapon = nftData.GetPropertyPoint<int>("AmmoOnWeapon");
            gunData.Durability = nftData.GetPropertyPoint<float>("Durability");
            gunData.Weight = nftData.GetPropertyPoint<float>("Weight");
            gunData.PuppetID = nftData.PuppetID;

            // Launcher puppet
            riffle.SlideTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.Slider");
            // The reference keys match the firearm handlers', so a launcher model uses the same
            // names for its exit, magazine, aim point, shell exit and grip.
            riffle.BulletExitTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.BulletExit");
            riffle.MagazineTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.Magazine");
            riffle.AimPointTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.AimPoint");
            riffle.ShellExitTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.ShellExit");
            riffle.SupportGripTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.SupportGrip");

            // Audio
            if (nftObjectData.ContainsKey("Reference.ShootSound"))
            {
                // Loaded only when its key exists, and before the reload sound.
                gunData.ShootSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ShootSound"));
            }
            
            if (nftObjectData.ContainsKey("Reference.ReloadSound"))
            {
                // Requested after the shoot sound load has finished.
                gunData.ReloadSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ReloadSound"));
            }
        }
        catch (Exception e)
        {
            // Logged and swallowed, so the launcher is uploaded even with unset fields.
            Debug.LogException(e);
        }
        
        // Returns the launcher's upload result.
        return await reviewController.UploadNFT(nftData, asset);
    }

    /// <summary>
    /// Builds an SMG, following the pistol's sequence, keys and PistolPuppet, and storing the
    /// values in SMGDefaultData.
    /// </summary>
    async UniTask<bool> isSMG(NftDetails nftData, Dictionary<string, object> nftObjectData)
    {
        GameObject gun = nftData.NftObject;
        // Must run before the AddComponent calls, since gun may be reassigned through the ref
        // argument.
        reviewController.CheckIfTheresScriptsToRemove(ref gun);
        AssetData asset = gun.AddComponent<AssetData>();
        PistolPuppet riffle = gun.AddComponent<PistolPuppet>();

        // Remover default models
        foreach (var property in nftObjectData)
        {
            var item = property.Value as GameObject;
            if (item == null)
            {
                continue;
            }

            var defaultModel = item.GetComponent<DefaultModel>();

            if (defaultModel != null)
            {
                DestroyImmediate(defaultModel);
            }
        }
        
        // Added before the try so the component and its version exist for the upload even when a
        // read fails.
        SMGDefaultData gunData = gun.AddComponent<SMGDefaultData>();
        gunData.Version = Application.version;

        try
        {
            gunData.Damage = nftData.GetPropertyPoint<float>("Damage");
            gunData.DamagePerSecond = nftData.GetPropertyPoint<float>("DamagePerSecond");
            gunData.DamageAreaRadius = nftData.GetPropertyPoint<float>("DamageAreaRadius");
            gunData.EffectDuraction = nftData.GetPropertyPoint<float>("EffectDuraction");
            // Bullets per trigger, fire rate and the other firearm values are read in the same
            // order as for the pistol. A throw on any key leaves that key and every key after it
            // unset.
            gunData.BulletsPerTrigger = nftData.GetPropertyPoint<int>("BulletsPerTrigger");
            gunData.FireRate = nftData.GetPropertyPoint<float>("FireRate");
            gunData.Mechanism = nftData.GetPropertyPoint<string>("Mechanism");
            gunData.Range = nftData.GetPropertyPoint<float>("Range");
            gunData.IsScoped = nftData.GetPropertyPoint<bool>("Scoped");
            gunData.ReloadSpeedMultiplier = nftData.GetPropertyPoint<float>("ReloadSpeedMultiplier");
            gunData.BulletSpread = nftData.GetPropertyPoint<float>("BulletSpread");
            gunData.RecoilIntensity = nftData.GetPropertyPoint<float>("RecoilIntensity");
            gunData.Accuracy = nftData.GetPropertyPoint<float>("Accuracy");
            gunData.AmmoOnWeapon = nftData.GetPropertyPoint<int>("AmmoOnWeapon");
            gunData.Durability = nftData.GetPropertyPoint<float>("Durability");
            gunData.Weight = nftData.GetPropertyPoint<float>("Weight");
            // PuppetID comes from the NFT rather than from a property point.
            gunData.PuppetID = nftData.PuppetID;

            // Puppet
            riffle.SlideTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.Slider");
            // Reference transforms are resolved with the same six keys as the pistol.
            riffle.BulletExitTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.BulletExit");
            riffle.MagazineTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.Magazine");
            riffle.AimPointTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.AimPoint");
            riffle.ShellExitTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.ShellExit");
            riffle.SupportGripTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.SupportGrip");

            // Audio
            if (nftObjectData.ContainsKey("Reference.ShootSound"))
            {
                // Present-key check first, then an awaited load; the shoot sound always finishes
                // before the reload sound starts.
                gunData.ShootSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ShootSound"));
            }
            
            if (nftObjectData.ContainsKey("Reference.ReloadSound"))
            {
                // Last step of the try, so a failure here leaves every earlier field filled.
                gunData.ReloadSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ReloadSound"));
            }
        }
        catch (Exception e)
        {
            // Only logs; control continues to the upload.
            Debug.LogException(e);
        }
        
        // Returns UploadNFT's result for the SMG.
        return await reviewController.UploadNFT(nftData, asset);
    }

    /// <summary>
    /// Builds a rifle and stores its values in RiffleDefaultData. isWeapon sends both
    /// "Weapon.Rifle" and every unlisted secondary type here.
    /// </summary>
    async UniTask<bool> isRifle(NftDetails nftData, Dictionary<string, object> nftObjectData)
    {
        GameObject gun = nftData.NftObject;
        reviewController.CheckIfTheresScriptsToRemove(ref gun);
        AssetData asset = gun.AddComponent<AssetData>();
        // The rifle uses the same PistolPuppet slots as the other firearms.
        PistolPuppet riffle = gun.AddComponent<PistolPuppet>();

        // Remover default models
        foreach (var property in nftObjectData)
        {
            // Here values are cast to Transform rather than GameObject, so only entries whose
            // value is a Transform reach GetComponent; any other value yields null and is skipped.
            var item = property.Value as Transform;
            if (item == null)
            {
                continue;
            }

            var defaultModel = item.GetComponent<DefaultModel>();

            if (defaultModel != null)
            {
                DestroyImmediate(defaultModel);
            }
        }
        
        // Added outside the try, so a rifle with failing property reads is still uploaded with its
        // version set.
        RiffleDefaultData gunData = gun.AddComponent<RiffleDefaultData>();
        gunData.Version = Application.version;

        try
        {
            // The same firearm property keys and types are read here as in the pistol handler.
            gunData.Damage = nftData.GetPropertyPoint<float>("Damage");
            gunData.DamagePerSecond = nftData.GetPropertyPoint<float>("DamagePerSecond");
            gunData.DamageAreaRadius = nftData.GetPropertyPoint<float>("DamageAreaRadius");
            gunData.EffectDuraction = nftData.GetPropertyPoint<float>("EffectDuraction");
            gunData.BulletsPerTrigger = nftData.GetPropertyPoint<int>("BulletsPerTrigger");
            gunData.FireRate = nftData.GetPropertyPoint<float>("FireRate");
            gunData.Mechanism = nftData.GetPropertyPoint<string>("Mechanism");
            gunData.Range = nftData.GetPropertyPoint<float>("Range");
            gunData.IsScoped = nftData.GetPropertyPoint<bool>("Scoped");
            gunData.ReloadSpeedMultiplier = nftData.GetPropertyPoint<float>("ReloadSpeedMultiplier");
            gunData.BulletSpread = nftData.GetPropertyPoint<float>("BulletSpread");
            gunData.RecoilIntensity = nftData.GetPropertyPoint<float>("RecoilIntensity");
            gunData.Accuracy = nftData.GetPropertyPoint<float>("Accuracy");
            gunData.AmmoOnWeapon = nftData.GetPropertyPoint<int>("AmmoOnWeapon");
            gunData.Durability = nftData.GetPropertyPoint<float>("Durability");
            gunData.Weight = nftData.GetPropertyPoint<float>("Weight");
            // PuppetID is taken from the NFT directly.
            gunData.PuppetID = nftData.PuppetID;

            // Puppet
            riffle.SlideTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.Slider");
            // The same six "Reference." keys as the other firearm handlers fill the puppet's
            // transforms.
            riffle.BulletExitTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.BulletExit");
            riffle.MagazineTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.Magazine");
            riffle.AimPointTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.AimPoint");
            riffle.ShellExitTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.ShellExit");
            riffle.SupportGripTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.SupportGrip");

            // Audio
            if (nftObjectData.ContainsKey("Reference.ShootSound"))
            {
                // Loaded only when the key exists; the reload sound waits for this load to finish.
                gunData.ShootSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ShootSound"));
            }
            
            if (nftObjectData.ContainsKey("Reference.ReloadSound"))
            {
                // Like the shoot sound, this is skipped rather than loaded when its key is absent.
                gunData.ReloadSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ReloadSound"));
            }
        }
        catch (Exception e)
        {
            // Logged without rethrowing, so the upload below always runs.
            Debug.LogException(e);
        }
        
        // Returns the rifle's upload result, which is also what isWeapon returns for unknown
        // kinds.
        return await reviewController.UploadNFT(nftData, asset);
    }

    /// <summary>
    /// Builds a throwable with a GrenadePuppet and ThrowableDefaultData. It has no firing
    /// properties and reads ExplosionRadius, TimeToExplode and ThrowForce instead.
    /// </summary>
    async UniTask<bool> isThrowable(NftDetails nftData, Dictionary<string, object> nftObjectData)
    {
        GameObject gun = nftData.NftObject;
        
        // As elsewhere, gun may be reassigned by this ref call, and the components added next go
        // on whatever object it then holds.
        reviewController.CheckIfTheresScriptsToRemove(ref gun);
        
        AssetData asset = gun.AddComponent<AssetData>();
        // GrenadePuppet receives only the support grip transform below.
        GrenadePuppet grenade = gun.AddComponent<GrenadePuppet>();
        
        // Remover default models
        
        foreach (var property in nftObjectData)
        {
            var item = property.Value as GameObject;
            if (item == null)
            {
                continue;
            }

            var defaultModel = item.GetComponent<DefaultModel>();

            if (defaultModel != null)
            {
                DestroyImmediate(defaultModel);
            }
        }
        
        // The version is stamped before the try, so it is present even if every read below throws.
        ThrowableDefaultData gunData = gun.AddComponent<ThrowableDefaultData>();
        gunData.Version = Application.version;
       
        try {
            gunData.Damage = nftData.GetPropertyPoint<float>("Damage");
            gunData.DamagePerSecond = nftData.GetPropertyPoint<float>("DamagePerSecond");
            // The field is EffectDuration but the key read is "EffectDuraction", the same key
            // string the other handlers use.
            gunData.EffectDuration = nftData.GetPropertyPoint<float>("EffectDuraction");
            gunData.ExplosionRadius = nftData.GetPropertyPoint<float>("ExplosionRadius");
            // TimeToExplode and ThrowForce are read only by this handler.
            gunData.TimeToExplode = nftData.GetPropertyPoint<float>("TimeToExplode");
            gunData.ThrowForce = nftData.GetPropertyPoint<float>("ThrowForce");

            // ThrowableType comes from the NFT's third type. The log line after it runs only when
            // every read above has succeeded, so a missing line in the log points to an earlier
            // failure.
            gunData.ThrowableType = nftData.IGASelectedThirdType;
            Debug.Log("Third Type -> " + nftData.IGASelectedThirdType);
            gunData.Durability = nftData.GetPropertyPoint<float>("Durability");
            gunData.Weight = nftData.GetPropertyPoint<float>("Weight");
            gunData.PuppetID = nftData.PuppetID;
                
            // Grenade puppet
            grenade.SupportGripTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.SupportGrip");
                
            // Audio
            if (nftObjectData.ContainsKey("Reference.ExplosionSound"))
            {
                // Throwables load only an explosion sound, and only when its key exists.
                gunData.ExplosionSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ExplosionSound"));
            }
        }
        catch (Exception e)
        {
            // Logged only; the throwable is uploaded regardless.
            Debug.LogException(e);
        }
        
        // Returns UploadNFT's result for the throwable.
        return await reviewController.UploadNFT(nftData, asset);
    }
    
    /// <summary>
    /// Builds a flamethrower on the PistolPuppet with FlamethrowerDefaultData. It adds
    /// FuelConsumptionRate and drops the BulletsPerTrigger, Mechanism, ReloadSpeedMultiplier,
    /// BulletSpread and Accuracy properties that the firearms read.
    /// </summary>
    async UniTask<bool> isFlamethrower(NftDetails nftData, Dictionary<string, object> nftObjectData)
    {
        GameObject gun = nftData.NftObject;
        // Runs before any component is added, because gun may be reassigned through the ref
        // argument.
        reviewController.CheckIfTheresScriptsToRemove(ref gun);
        AssetData asset = gun.AddComponent<AssetData>();
        PistolPuppet riffle = gun.AddComponent<PistolPuppet>();

        // Remover default models
        foreach (var property in nftObjectData)
        {
            var item = property.Value as GameObject;
            if (item == null)
            {
                continue;
            }

            var defaultModel = item.GetComponent<DefaultModel>();

            if (defaultModel != null)
            {
                DestroyImmediate(defaultModel);
            }
        }

        // The data variable is named flameData here; it is added outside the try like the others.
        FlamethrowerDefaultData flameData = gun.AddComponent<FlamethrowerDefaultData>();
        flameData.Version = Application.version;

        try
        {
            flameData.Damage = nftData.GetPropertyPoint<float>("Damage");
            flameData.DamagePerSecond = nftData.GetPropertyPoint<float>("DamagePerSecond");
            flameData.EffectDuraction = nftData.GetPropertyPoint<float>("EffectDuraction");
            // FlameRadius is filled from the "DamageAreaRadius" property, so flamethrower NFTs use
            // the firearms' key for the flame's area.
            flameData.FlameRadius = nftData.GetPropertyPoint<float>("DamageAreaRadius");
            flameData.FireRate = nftData.GetPropertyPoint<float>("FireRate");
            flameData.Range = nftData.GetPropertyPoint<float>("Range");
            flameData.IsScoped = nftData.GetPropertyPoint<bool>("Scoped");
            flameData.RecoilIntensity = nftData.GetPropertyPoint<float>("RecoilIntensity");
            // AmmoOnWeapon is read as an int, alongside the float FuelConsumptionRate on the next
            // line.
            flameData.AmmoOnWeapon = nftData.GetPropertyPoint<int>("AmmoOnWeapon");
            flameData.FuelConsumptionRate = nftData.GetPropertyPoint<float>("FuelConsumptionRate");
            flameData.Durability = nftData.GetPropertyPoint<float>("Durability");
            flameData.Weight = nftData.GetPropertyPoint<float>("Weight");
            flameData.PuppetID = nftData.PuppetID;

            // Puppet
            riffle.BulletExitTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.BulletExit");
            // Only four references are set for the flamethrower: bullet exit, magazine, aim point
            // and support grip. The slide and shell exit slots of the PistolPuppet are left as the
            // component has them.
            riffle.MagazineTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.Magazine");
            riffle.AimPointTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.AimPoint");
            riffle.SupportGripTransform = reviewController.ComponentOrNull<Transform>(nftObjectData, "Reference.SupportGrip");

            // Audio
            if (nftObjectData.ContainsKey("Reference.ShootSound"))
            {
                // Loaded only when "Reference.ShootSound" exists; the reload sound waits for this
                // load to finish.
                flameData.ShootSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ShootSound"));
            }
            
            if (nftObjectData.ContainsKey("Reference.ReloadSound"))
            {
                // The last step in the try, so a failure here leaves every earlier field filled.
                flameData.ReloadSound = await reviewController.RetrieveAudioClipFromPathAsync(reviewController.ComponentOrNull<string>(nftObjectData, "Reference.ReloadSound"));
            }
        }
        catch (Exception e)
        {
            // Logs the exception and lets the method continue to the upload.
            Debug.LogException(e);
        }
        
        // Returns UploadNFT's result for the flamethrower asset.
        return await reviewController.UploadNFT(nftData, asset);
    }
}
