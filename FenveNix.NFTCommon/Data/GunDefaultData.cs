/*
 * Moves a gun's tuning values and its shoot and reload clips between this object and an AssetData
 * record. OnDataIsReceived reads each value and fetches the clips by name through the record's
 * attached asset object. OnDataIsRequested writes the same values under the same logical keys and
 * adds the clips to that object, so a written record reads back into the same fields. Both resolve
 * every key through DefaultProperties.GetPropertyName and run the base hook first.
 */
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using LANMERIA;
using UnityEngine;
using FenveNix.NFTCommon.Data;
using LANMERIA.VersionSystem;

namespace FenveNix.NFTCommon.Data
{
    [TALDERENIncludeOnNft]
    public class GunDefaultData : WeaponDefaultData
    {

        [Tooltip("The amount of projectiles this weapon launches per second")]
        public float FireRate;

        [Tooltip("The maximum amount of ammo the player is able to carry for this weapon")]
        public int AmmoOnWeapon;

        [Tooltip("The amount of 'bullets' that should be 'spawned' per trigger 'shoot'")]
        public int BulletsPerTrigger;
        
        [Tooltip("The time it takes in seconds for this weapon to reload")]
        public float ReloadSpeedMultiplier;

        [Tooltip("Percentage of the shot that goes to the center of the screen when you're not aiming")]
        public float Accuracy;

        [Tooltip("Flag used to mark automatic weapons")]
        public string Mechanism;
        
        [Tooltip("Physical Weapon Recoil Values, to apply to the weapon model")]
        public float RecoilIntensity;
        
        [Tooltip("The radius of the area affected by the weapon's damage")]
        public float DamageAreaRadius;
        
        [Tooltip("Whether this weapon can be scoped or not")]
        public bool IsScoped;
        
        [Tooltip("The spread of the bullets when fired")]
        public float BulletSpread;
        
        [Tooltip("The maximum range the bullets can travel when fired")]
        public float Range;

        [Header("AUDIO CLIPS")]
        public AudioClip ShootSound;
        public AudioClip ReloadSound;

        internal override async UniTask OnDataIsReceived(AssetData assetData)
        {
            // Awaited before any lookup below, so the base class finishes its own reads before
            // this class resolves keys through DefaultProperties.
            await base.OnDataIsReceived(assetData);
            
            FireRate = assetData.GetData<float>(DefaultProperties.GetPropertyName("FireRate"));
            Accuracy = assetData.GetData<float>(DefaultProperties.GetPropertyName("Accuracy"));
            // Logical keys need not match field names: AmmoOnWeapon uses MaxCartridgeAmmo,
            // BulletSpread uses BULLET_SPREAD and Range uses MaxRange. Renaming a field leaves its
            // key alone, and the key must stay identical in OnDataIsRequested.
            AmmoOnWeapon = assetData.GetData<int>(DefaultProperties.GetPropertyName("MaxCartridgeAmmo"));
            BulletsPerTrigger = assetData.GetData<int>(DefaultProperties.GetPropertyName("BulletsPerTrigger"));
            Mechanism = assetData.GetData<string>(DefaultProperties.GetPropertyName("Mechanism"));
            IsScoped = assetData.GetData<bool>(DefaultProperties.GetPropertyName("IsScoped"));
            RecoilIntensity = assetData.GetData<float>(DefaultProperties.GetPropertyName("RecoilIntensity"));
            DamageAreaRadius = assetData.GetData<float>(DefaultProperties.GetPropertyName("DamageAreaRadius"));
            BulletSpread = assetData.GetData<float>(DefaultProperties.GetPropertyName("BULLET_SPREAD"));
            Range = assetData.GetData<float>(DefaultProperties.GetPropertyName("MaxRange"));
            ReloadSpeedMultiplier = assetData.GetData<float>(DefaultProperties.GetPropertyName("ReloadSpeedMultiplier"));

            // Only the clip's name sits in the record; the clip itself is fetched from the
            // attached asset object under that name.
            var audioClipString = assetData.GetData<string>(DefaultProperties.GetPropertyName("ShootSoundName"));

            // With no stored name (null or empty) nothing is fetched and ShootSound keeps whatever
            // value it already had.
            if (audioClipString != null && !string.IsNullOrEmpty(audioClipString))
            {
                // ContinueWith assigns the loaded clip, and the await holds the method until that
                // assignment has run, so the reload lookup below starts only afterward.
                await assetData.AttachedAssetObject.RetrieveDataAsync<AudioClip>(audioClipString)
                    .ContinueWith((audioClip) => ShootSound = audioClip);
            }

            audioClipString = assetData.GetData<string>(DefaultProperties.GetPropertyName("ReloadSoundName"));

            if (audioClipString != null && !string.IsNullOrEmpty(audioClipString))
            {
                await assetData.AttachedAssetObject.RetrieveDataAsync<AudioClip>(audioClipString)
                    .ContinueWith((audioClip) => ReloadSound = audioClip);
            }
        }

        internal override async UniTask OnDataIsRequested(AssetData assetData)
        {
            // The base writes run first, in the same order as on the read side.
            await base.OnDataIsRequested(assetData);
            
            assetData.StoreData(DefaultProperties.GetPropertyName("FireRate"), FireRate);
            assetData.StoreData(DefaultProperties.GetPropertyName("MaxCartridgeAmmo"), AmmoOnWeapon);
            assetData.StoreData(DefaultProperties.GetPropertyName("BulletsPerTrigger"), BulletsPerTrigger);
            assetData.StoreData(DefaultProperties.GetPropertyName("Mechanism"), Mechanism);
            assetData.StoreData(DefaultProperties.GetPropertyName("RecoilIntensity"), RecoilIntensity);
            assetData.StoreData(DefaultProperties.GetPropertyName("Accuracy"), Accuracy);
            assetData.StoreData(DefaultProperties.GetPropertyName("IsScoped"), IsScoped);
            assetData.StoreData(DefaultProperties.GetPropertyName("DamageAreaRadius"), DamageAreaRadius);
            assetData.StoreData(DefaultProperties.GetPropertyName("BULLET_SPREAD"), BulletSpread);
            assetData.StoreData(DefaultProperties.GetPropertyName("MaxRange"), Range);
            assetData.StoreData(DefaultProperties.GetPropertyName("ReloadSpeedMultiplier"), ReloadSpeedMultiplier);

            // Unity's bool test on an Object is false for a null or destroyed clip; in that case
            // neither name nor clip is written, and a later read skips the fetch.
            if (ShootSound)
            {
                assetData.StoreData(DefaultProperties.GetPropertyName("ShootSoundName"), ShootSound.name);
                // The name stored above is what OnDataIsReceived passes to RetrieveDataAsync, so
                // the clip is added to the attached asset object to be found under it.
                assetData.AttachedAssetObject.AddToData(ShootSound);
            }

            if (ReloadSound)
            {
                assetData.StoreData(DefaultProperties.GetPropertyName("ReloadSoundName"), ReloadSound.name);
                assetData.AttachedAssetObject.AddToData(ReloadSound);
            }
        }
    }
}
