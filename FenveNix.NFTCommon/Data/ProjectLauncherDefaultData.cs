using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using LANMERIA;
using UnityEngine;
using LANMERIA.VersionSystem;
using LANMERIA.Data;

#pragma warning disable CS4014

namespace FenveNix.NFTCommon.Data
{
    /// <summary>
    /// Launcher stats that include explosion and projectile values on top of the shared weapon
    /// stats.
    /// </summary>
    [TALDERENIncludeOnNft]
    public class ProjectLauncherDefaultData : WeaponDefaultData
    {
        #region PROPERTIES
        [Tooltip("The amount of projectiles this weapon launches per second")]
        public float FireRate;

        [Tooltip("The maximum amount of ammo the player can carry for this weapon")]
        public int AmmoOnWeapon;

        [Tooltip("The number of bullets spawned per trigger pull")]
        public int BulletsPerTrigger;

        [Tooltip("The radius of the explosion caused by the projectile")]
        public float ExplosionRadius;

        [Tooltip("The velocity or speed at which bullets are fired")]
        public float BulletVelocityIntensity;

        [Tooltip("The time it takes, in seconds, to reload this weapon")]
        public float ReloadSpeedMultiplier;

        [Tooltip("The maximum range the bullets can travel when fired")]
        public float Range;

        [Tooltip("The time, in seconds, for the projectile to detonate after being fired")]
        public float TimeToExplode;

        [Tooltip("The intensity of the physical recoil applied to the weapon model")]
        public float RecoilIntensity;

        [Tooltip("The type of projectile launcher this weapon uses")]
        public string ProjectileLauncherType;

        [Tooltip("Whether this weapon can be scoped or not")]
        public bool IsScoped;
        
        
        [Header("AUDIO CLIPS")]
        public AudioClip ShootSound;
        public AudioClip ReloadSound;
        #endregion 

        #region METHOD
        internal override async UniTask OnDataIsRequested(AssetData assetData)
        {
            // The base call is awaited so the base stores finish before the keys below are written.
            await base.OnDataIsRequested(assetData);

            

            assetData.StoreData(DefaultProperties.GetPropertyName("FireRate"), FireRate);
            assetData.StoreData(DefaultProperties.GetPropertyName("MaxCartridgeAmmo"), AmmoOnWeapon);
            // "MaxRange" and "TimeToDetonate" are the same keys the flamethrower and throwable
            // data use.
            assetData.StoreData(DefaultProperties.GetPropertyName("MaxRange"), Range);
            assetData.StoreData(DefaultProperties.GetPropertyName("TimeToDetonate"), TimeToExplode);
            assetData.StoreData(DefaultProperties.GetPropertyName("BulletsPerTrigger"), BulletsPerTrigger);
            assetData.StoreData(DefaultProperties.GetPropertyName("RecoilIntensity"), RecoilIntensity);
            assetData.StoreData(DefaultProperties.GetPropertyName("ProjectileLauncherType"), ProjectileLauncherType);
            assetData.StoreData(DefaultProperties.GetPropertyName("ExplosionRadius"), ExplosionRadius);
            assetData.StoreData(DefaultProperties.GetPropertyName("BulletVelocityIntensity"), BulletVelocityIntensity);
            assetData.StoreData(DefaultProperties.GetPropertyName("IsScoped"), IsScoped);
            assetData.StoreData(DefaultProperties.GetPropertyName("ReloadSpeedMultiplier"), ReloadSpeedMultiplier);
            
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
        
        internal override async UniTask OnDataIsReceived(AssetData assetData)
        {
            // The base call is awaited so its reads and the shared fields are ready at this point.
            await base.OnDataIsReceived(assetData);

            FireRate = assetData.GetData<float>(DefaultProperties.GetPropertyName("FireRate"));
            AmmoOnWeapon = assetData.GetData<int>(DefaultProperties.GetPropertyName("MaxCartridgeAmmo"));
            Range = assetData.GetData<float>(DefaultProperties.GetPropertyName("MaxRange"));
            TimeToExplode = assetData.GetData<float>(DefaultProperties.GetPropertyName("TimeToDetonate"));
            BulletsPerTrigger = assetData.GetData<int>(DefaultProperties.GetPropertyName("BulletsPerTrigger"));
            RecoilIntensity = assetData.GetData<float>(DefaultProperties.GetPropertyName("RecoilIntensity"));

            ExplosionRadius = assetData.GetData<float>(DefaultProperties.GetPropertyName("ExplosionRadius"));
            BulletVelocityIntensity = assetData.GetData<float>(DefaultProperties.GetPropertyName("BulletVelocityIntensity"));
            IsScoped = assetData.GetData<bool>(DefaultProperties.GetPropertyName("IsScoped"));
            ProjectileLauncherType = assetData.GetData<string>(DefaultProperties.GetPropertyName("ProjectileLauncherType"));
            ReloadSpeedMultiplier = assetData.GetData<float>(DefaultProperties.GetPropertyName("ReloadSpeedMultiplier"));

            // Shoot and reload clips are fetched only when their stored names are non-empty.
            var shootClip =  assetData.GetData<string>(DefaultProperties.GetPropertyName("ShootSoundName"));
            if (shootClip != null && string.IsNullOrEmpty(shootClip) == false)
                await assetData.AttachedAssetObject.RetrieveDataAsync<AudioClip>(shootClip).ContinueWith(audioClip => ShootSound = audioClip);
            
            var reloadClip        =  assetData.GetData<string>(DefaultProperties.GetPropertyName("ReloadSoundName"));
            if (reloadClip != null &&  string.IsNullOrEmpty(reloadClip) == false)
                await assetData.AttachedAssetObject.RetrieveDataAsync<AudioClip>(reloadClip).ContinueWith(audioClip => ReloadSound = audioClip);
        }
        #endregion
    }
}
