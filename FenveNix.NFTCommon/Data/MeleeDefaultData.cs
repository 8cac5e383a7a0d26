/*
 * Melee weapon data: the shared weapon values plus an attack rate, a damage radius and two sound
 * clips. Each override awaits the WeaponDefaultData version first, so a single AssetData record
 * carries both the base keys and these. Loading reads the two floats and fetches each clip by its
 * stored name from the attached asset object. Saving writes the floats and, for each clip that is
 * set, stores its name and adds the clip itself to that same object. Keys come from
 * DefaultProperties, the property set chosen in GetVersionProperties.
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
    public class MeleeDefaultData : WeaponDefaultData
    {
        #region PROPERTIES
        [Tooltip("The amount of projectiles this weapon launches per second")]
        public float AttackRate;
        
        [Tooltip("The radius of the area affected by the weapon's damage")]
        public float DamageAreaRadius;

        [Header("AUDIO CLIPS")]
        public AudioClip SlashSound;
        public AudioClip HitSound;
        #endregion

        #region METHOD
        internal override async UniTask OnDataIsReceived(AssetData assetData)
        {
            await base.OnDataIsReceived(assetData);

            // DamageAreaRadius is also the key that flamethrower data uses for its FlameRadius.
            AttackRate = assetData.GetData<float>(DefaultProperties.GetPropertyName("AttackRate"));
            DamageAreaRadius = assetData.GetData<float>(DefaultProperties.GetPropertyName("DamageAreaRadius"));
            
            var slashClip =  assetData.GetData<string>(DefaultProperties.GetPropertyName("SlashSound"));
            // With no stored name the clip field keeps whatever value it already had. Otherwise
            // the awaited ContinueWith assigns the clip before the next step runs.
            if (slashClip != null && string.IsNullOrEmpty(slashClip) == false)
                await assetData.AttachedAssetObject.RetrieveDataAsync<AudioClip>(slashClip).ContinueWith(audioClip => SlashSound = audioClip);
            
            var hitClip       =  assetData.GetData<string>(DefaultProperties.GetPropertyName("HitSound"));
            if (hitClip != null && string.IsNullOrEmpty(hitClip) == false)
                await assetData.AttachedAssetObject.RetrieveDataAsync<AudioClip>(hitClip).ContinueWith(audioClip => HitSound = audioClip);
        }

        internal override async UniTask OnDataIsRequested(AssetData assetData)
        {
            await base.OnDataIsRequested(assetData);
            
            assetData.StoreData(DefaultProperties.GetPropertyName("AttackRate"), AttackRate);
            assetData.StoreData(DefaultProperties.GetPropertyName("DamageAreaRadius"), DamageAreaRadius);
            
            // Unity evaluates a null or destroyed clip as false, so a missing sound writes neither
            // the name key nor the clip.
            if (SlashSound)
            {
                assetData.StoreData(DefaultProperties.GetPropertyName("SlashSound"),SlashSound.name);
                assetData.AttachedAssetObject.AddToData(SlashSound);
            }

            if (HitSound)
            {
                assetData.StoreData(DefaultProperties.GetPropertyName("HitSound"),HitSound.name);
                assetData.AttachedAssetObject.AddToData(HitSound);
            }
        }
        #endregion
    }
}
