/*
 * Holds the tuning values of a thrown weapon and converts them to and from an AssetData record. It
 * derives from IGADefaultData directly, so it declares its own damage, effect, weight, durability
 * and puppet fields, yet it looks up key names in the same weapon property set that
 * WeaponDefaultData uses. OnDataIsReceived awaits the base, copies each value out by key and loads
 * the explosion clip by name. OnDataIsRequested writes the same keys back and adds the clip to the
 * attached asset object, so a later load can find it by that name.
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
    [TALDERENIncludeOnNft]
    public class ThrowableDefaultData : IGADefaultData

    {
        #region PROPERTIES

        [Tooltip("The amount of damage this weapon does, based on a max value of health of 100")]
        public float Damage;

        [Tooltip("Damage per second, applicable if the weapon causes damage over time")]
        public float DamagePerSecond;

        [Tooltip("The duration of any effects this weapon applies, such as burning or poison")]
        public float EffectDuration;

        [Tooltip("The radius of the explosion caused by this weapon, if applicable")]
        public float ExplosionRadius;

        [Tooltip("Time in seconds before the weapon explodes after being thrown")]
        public float TimeToExplode;

        [Tooltip("The amount of force applied when throwing the weapon")]
        public float ThrowForce;

        [Tooltip("The type or category of throwable weapon (e.g., grenade, molotov)")]
        public string ThrowableType;

        [Tooltip("The weight of the weapon, affecting throw distance and behavior")]
        public float Weight;

        [Tooltip("The durability of the weapon, representing how long it can be used before breaking")]
        public float Durability;

        [Tooltip("The ID associated with the puppet or entity using this weapon")]
        public string PuppetID;

        [Header("AUDIO CLIPS")]
        [Tooltip("Sound effect played when the weapon explodes")]
        public AudioClip ExplosionSound;

        #endregion

        #region METHOD

        /// <summary>
        /// Records the version and loads that version's weapon property names. Every key in both
        /// overrides is resolved through DefaultProperties, so changing the type here changes which
        /// names are read and written.
        /// </summary>
        protected override void GetVersionProperties(string version)
        {
            Version= version;
            DefaultProperties = VersionManager.GetProperties(version, IGATypes.Weapon);
        }

        /// <summary>
        /// The base runs first so its values are in place before these fields are filled. Each
        /// GetData call takes the key name that DefaultProperties maps from the logical name given.
        /// </summary>
        internal override async UniTask OnDataIsReceived(AssetData assetData)
        {
            await base.OnDataIsReceived(assetData);
        
            Damage = assetData.GetData<float>(DefaultProperties.GetPropertyName("Damage"));
            DamagePerSecond = assetData.GetData<float>(DefaultProperties.GetPropertyName("DamagePerSecond"));
            EffectDuration = assetData.GetData<float>(DefaultProperties.GetPropertyName("EffectDuration"));
            ExplosionRadius = assetData.GetData<float>(DefaultProperties.GetPropertyName("ExplosionRadius"));
            // The field is TimeToExplode but the key is TimeToDetonate. OnDataIsRequested uses the
            // same key, so a value such as 3.5 stored there comes back into TimeToExplode.
            TimeToExplode = assetData.GetData<float>(DefaultProperties.GetPropertyName("TimeToDetonate"));
            ThrowForce = assetData.GetData<float>(DefaultProperties.GetPropertyName("ThrowForce"));
            Weight = assetData.GetData<float>(DefaultProperties.GetPropertyName("Weight"));
       
            ThrowableType = assetData.GetData<string>(DefaultProperties.GetPropertyName("ThrowableType"));
            // Durability is read from the MaxDurability key and PuppetID from Puppet, the same
            // keys WeaponDefaultData uses for its matching fields.
            Durability = assetData.GetData<float>(DefaultProperties.GetPropertyName("MaxDurability"));
            PuppetID = assetData.GetData<string>(DefaultProperties.GetPropertyName("Puppet"));
        
            var soundEffect = assetData.GetData<string>(DefaultProperties.GetPropertyName("ExplosionSound"));
            // If no name was stored, ExplosionSound is left as it was.
            if (soundEffect != null && string.IsNullOrEmpty(soundEffect) == false)
            {
                // The clip is looked up by name on the attached asset object, which is the object
                // that OnDataIsRequested adds it to.
                var explosionSoundClip = await assetData.AttachedAssetObject.RetrieveDataAsync<AudioClip>(soundEffect);
                ExplosionSound = explosionSoundClip;
            }
        }

        /// <summary>
        /// Writes every field after the base. The write order differs from the read order, but each
        /// value goes under its own key.
        /// </summary>
        internal override async UniTask OnDataIsRequested(AssetData assetData)
        {
            await base.OnDataIsRequested(assetData);

            assetData.StoreData(DefaultProperties.GetPropertyName("Damage"), Damage);
            assetData.StoreData(DefaultProperties.GetPropertyName("DamagePerSecond"), DamagePerSecond);
            assetData.StoreData(DefaultProperties.GetPropertyName("EffectDuration"), EffectDuration);
            assetData.StoreData(DefaultProperties.GetPropertyName("ExplosionRadius"), ExplosionRadius);
            assetData.StoreData(DefaultProperties.GetPropertyName("TimeToDetonate"), TimeToExplode);
            assetData.StoreData(DefaultProperties.GetPropertyName("ThrowForce"), ThrowForce);
            assetData.StoreData(DefaultProperties.GetPropertyName("ThrowableType"), ThrowableType);
            assetData.StoreData(DefaultProperties.GetPropertyName("Weight"), Weight);
            assetData.StoreData(DefaultProperties.GetPropertyName("MaxDurability"), Durability);
            assetData.StoreData(DefaultProperties.GetPropertyName("Puppet"), PuppetID);

            // Unity treats a null or destroyed clip as false. Only a live clip writes its name
            // under the ExplosionSound key and has the clip object added to the attached asset
            // object.
            if (ExplosionSound)
            {
                assetData.StoreData(DefaultProperties.GetPropertyName("ExplosionSound"), ExplosionSound.name);
                assetData.AttachedAssetObject.AddToData(ExplosionSound);
            }
        }

        #endregion
    }
}
