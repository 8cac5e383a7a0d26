/*
 * Defines the base weapon record and a flamethrower variant, each converting its fields to and
 * from an AssetData through a pair of async overrides. Every key is a logical name passed through
 * DefaultProperties.GetPropertyName, and DefaultProperties is the weapon property set chosen by
 * GetVersionProperties for the current version. Subclasses await the base override first and then
 * handle their own fields, so one flamethrower record holds the six shared weapon values plus its
 * own. Sound clips are kept in two places: their name goes under a key, and the clip object is
 * added to the attached asset object. On load the clip is fetched back by that name.
 */
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using LANMERIA;
using LANMERIA.Data;
using LANMERIA.VersionSystem;
using UnityEngine;

#pragma warning disable CS4014

namespace FenveNix.NFTCommon.Data
{
    /// <summary>
    /// Shared weapon values that melee and flamethrower data build on. Their overrides await these
    /// before handling their own fields.
    /// </summary>
    [TALDERENIncludeOnNft]
    public class WeaponDefaultData : IGADefaultData
    {
        #region PROPERTIES

        [Tooltip("The amount of damage this weapon does, base this on a max value of health of 100")]
        public float Damage;

        [Tooltip("The amount of damage it continues to inflict after the weapon is fired")]
        public float DamagePerSecond;

        [Tooltip("The duration of the weapon's effect after being fired")]
        public float EffectDuraction;

        [Tooltip("The amount of damage or hits that this weapon does until gets destroyed")]
        public float Durability;

        [Tooltip("The weight of the weapon")]
        public float Weight;

        [Tooltip("Its the Puppet ID")]
        public string PuppetID;

        #endregion

        #region METHOD

        /// <summary>
        /// Sets Version and loads that version's weapon property set. The GetPropertyName calls in
        /// both overrides resolve their keys through it.
        /// </summary>
        protected override void GetVersionProperties(string version)
        {
            Version = version;
            DefaultProperties = VersionManager.GetProperties(version, IGATypes.Weapon);
        }

        /// <summary>
        /// Awaits the base class, then copies six values out by key. The field names and keys
        /// differ for Durability (MaxDurability) and PuppetID (Puppet).
        /// </summary>
        internal override async UniTask OnDataIsReceived(AssetData assetData)
        {
            await base.OnDataIsReceived(assetData);

            Damage = assetData.GetData<float>(DefaultProperties.GetPropertyName("Damage"));
            DamagePerSecond = assetData.GetData<float>(DefaultProperties.GetPropertyName("DamagePerSecond"));
            EffectDuraction = assetData.GetData<float>(DefaultProperties.GetPropertyName("EffectDuration"));
            Durability      = assetData.GetData<float>(DefaultProperties.GetPropertyName("MaxDurability"));
            Weight          = assetData.GetData<float>(DefaultProperties.GetPropertyName("Weight"));
            PuppetID        = assetData.GetData<string>(DefaultProperties.GetPropertyName("Puppet"));
        }

        /// <summary>
        /// Uses the same six keys as OnDataIsReceived, so each value is written where it is later
        /// read. For example, a Durability of 250 goes under MaxDurability and loads back into
        /// Durability.
        /// </summary>
        internal override async UniTask OnDataIsRequested(AssetData assetData)
        {
            await base.OnDataIsRequested(assetData);

            assetData.StoreData(DefaultProperties.GetPropertyName("Damage"), Damage);
            assetData.StoreData(DefaultProperties.GetPropertyName("DamagePerSecond"), DamagePerSecond);
            assetData.StoreData(DefaultProperties.GetPropertyName("EffectDuration"), EffectDuraction);
            assetData.StoreData(DefaultProperties.GetPropertyName("MaxDurability"), Durability);
            assetData.StoreData(DefaultProperties.GetPropertyName("Weight"), Weight);
            assetData.StoreData(DefaultProperties.GetPropertyName("Puppet"), PuppetID);
        }

        #endregion
    }

    /// <summary>
    /// Adds flame-weapon values and two sound clips on top of WeaponDefaultData. Its overrides run
    /// the base ones first, so the shared keys are handled before these.
    /// </summary>
    public class FlamethrowerDefaultData : WeaponDefaultData
    {
        #region PROPERTIES
        [Tooltip("The range of the weapon in meters")]
        public float Range;

        [Tooltip("True if the weapon has a scope for zoomed-in aim")]
        public bool IsScoped;

        [Tooltip("Multiplier affecting how quickly this weapon can reload")]
        public float ReloadSpeedMultiplier;

        [Tooltip("Radius of the flame effect if this weapon produces fire damage")]
        public float FlameRadius;
        
        [Tooltip("The intensity of the recoil when the weapon is fired")]
        public float RecoilIntensity;

        [Tooltip("The amount of ammo currently loaded in the weapon")]
        public int AmmoOnWeapon;

        [Tooltip("The rate at which fuel is consumed for flame-based weapons")]
        public float FuelConsumptionRate;

        [Tooltip("The rate of fire in shots per second (or inverse time between shots)")]
        public float FireRate;

        [Header("AUDIO CLIPS")]
        public AudioClip ShootSound;
        public AudioClip ReloadSound;
        #endregion
        
        #region METHOD
        
        /// <summary>
        /// Same body as the base override, so flamethrower keys come from the same weapon property
        /// set.
        /// </summary>
        protected override void GetVersionProperties(string version)
        {
            Version = version;
            DefaultProperties = VersionManager.GetProperties(version, IGATypes.Weapon);
        }

        internal override async UniTask OnDataIsReceived(AssetData assetData)
        {
            await base.OnDataIsReceived(assetData);
            
            // Some fields use keys with other names. Range uses MaxRange, FlameRadius uses
            // DamageAreaRadius (also the melee radius key) and AmmoOnWeapon uses MaxCartridgeAmmo.
            Range                = assetData.GetData<float>(DefaultProperties.GetPropertyName("MaxRange"));
            IsScoped             = assetData.GetData<bool>(DefaultProperties.GetPropertyName("IsScoped"));
            ReloadSpeedMultiplier= assetData.GetData<float>(DefaultProperties.GetPropertyName("ReloadSpeedMultiplier"));
            FlameRadius = assetData.GetData<float>(DefaultProperties.GetPropertyName("DamageAreaRadius"));
            
            RecoilIntensity      = assetData.GetData<float>(DefaultProperties.GetPropertyName("RecoilIntensity"));
            // Read as int, matching the int that OnDataIsRequested writes under the same key.
            AmmoOnWeapon         = assetData.GetData<int>(DefaultProperties.GetPropertyName("MaxCartridgeAmmo"));
            FuelConsumptionRate  = assetData.GetData<float>(DefaultProperties.GetPropertyName("FuelConsumptionRate"));
            FireRate             = assetData.GetData<float>(DefaultProperties.GetPropertyName("FireRate"));
            
            var shootClip =  assetData.GetData<string>(DefaultProperties.GetPropertyName("ShootSoundName"));
            // With no stored name the clip field is left as it is. Otherwise the awaited
            // ContinueWith assigns the clip before the method goes on to the reload sound.
            if (shootClip != null && string.IsNullOrEmpty(shootClip) == false)
                await assetData.AttachedAssetObject.RetrieveDataAsync<AudioClip>(shootClip).ContinueWith(audioClip => ShootSound = audioClip);
            
            var reloadClip        =  assetData.GetData<string>(DefaultProperties.GetPropertyName("ReloadSoundName"));
            if (reloadClip != null &&  string.IsNullOrEmpty(reloadClip) == false)
                await assetData.AttachedAssetObject.RetrieveDataAsync<AudioClip>(reloadClip).ContinueWith(audioClip => ReloadSound = audioClip);
        }

        /// <summary>
        /// Mirrors OnDataIsReceived key for key, after the base weapon values have been written.
        /// </summary>
        internal override async UniTask OnDataIsRequested(AssetData assetData)
        {
            await base.OnDataIsRequested(assetData);
            
            assetData.StoreData(DefaultProperties.GetPropertyName("MaxRange"), Range);
            assetData.StoreData(DefaultProperties.GetPropertyName("IsScoped"), IsScoped);
            assetData.StoreData(DefaultProperties.GetPropertyName("ReloadSpeedMultiplier"), ReloadSpeedMultiplier);
            assetData.StoreData(DefaultProperties.GetPropertyName("DamageAreaRadius"), FlameRadius);
            
            assetData.StoreData(DefaultProperties.GetPropertyName("RecoilIntensity"), RecoilIntensity);
            assetData.StoreData(DefaultProperties.GetPropertyName("MaxCartridgeAmmo"), AmmoOnWeapon);
            assetData.StoreData(DefaultProperties.GetPropertyName("FuelConsumptionRate"), FuelConsumptionRate);
            assetData.StoreData(DefaultProperties.GetPropertyName("FireRate"), FireRate);
            
            // Unity evaluates a null or destroyed clip as false, so a missing sound writes neither
            // its name key nor the clip.
            if (ShootSound) 
            {
                assetData.StoreData(DefaultProperties.GetPropertyName("ShootSoundName"), ShootSound.name);
                assetData.AttachedAssetObject.AddToData(ShootSound);
            }
            
            if (ReloadSound) 
            {
                assetData.StoreData(DefaultProperties.GetPropertyName("ReloadSoundName"), ReloadSound.name);
                assetData.AttachedAssetObject.AddToData(ReloadSound);
            }
        }

        #endregion
    }
}
