/*
 * Defines the 0.5 layout of property names, where each map turns an SDK-side key into the
 * attribute name stored for that item type. The table is built once per instance when the field
 * initializer runs, and VersionManager reads it through GetProperties.
 */
using System.Collections.Generic;
using LANMERIA.Data;
using UnityEngine;

namespace LANMERIA.VersionSystem
{
    public class Version05 : IVersion
    {
        /// <summary>
        /// For example, GetPropertyName("Damage") on the Weapon entry gives "Weapon.Damage", while
        /// "ExplosionSound" maps to a Throwable name. Keys missing from this map give null.
        /// </summary>
        private Dictionary<IGATypes, Properties> _properties = new PropertiesVersionBuilder()
            .AddProperty(IGATypes.Weapon, new Dictionary<string, string>()
            {
                { "Damage", "Weapon.Damage" },
                { "MaxDurability", "Weapon.MaxDurability" },
                { "Weight", "Weapon.Weight" },
                { "Puppet", "Puppet.Weapon" },
                { "FireRate", "Weapon.FireRate" },
                { "MaxCartridgeAmmo", "Weapon.MaxCartridgeAmmo" },
                { "MaxCarryAmmo", "Weapon.MaxCarryAmmo" },
                { "BulletsPerTrigger", "Weapon.BulletsPerTrigger" },
                { "IsAutomatic", "Weapon.IsAutomatic" },
                { "Recoil", "Weapon.Recoil" },
                { "Accuracy", "Weapon.Accuracy" },
                { "ShootSoundName", "Weapon.ShootSoundName" },
                { "ReloadSoundName", "Weapon.ReloadSoundName" },
                { "ShootParticle", "Weapon.ShootParticle" },
                { "MaxRange", "Weapon.MaxRange" },
                { "IsScoped", "Weapon.IsScoped" },
                { "PlayerSpeedModifier", "Weapon.PlayerSpeedModifier" },
                { "RecoilModifier", "Weapon.RecoilModifier" },
                { "DamageModifier", "Weapon.DamageModifier" },
                { "AttackRateModifier", "Weapon.AttackRateModifier" },
                { "TimeToDetonate", "Weapon.TimeToDetonate" },
                { "ProjectileLauncherType", "Weapon.ProjectileLauncherType" },
                { "description", "description" },
                { "ExplosionSound", "Throwable.ShootSoundName" },
               
            })
            .AddProperty(IGATypes.Car, new Dictionary<string, string>()
            {

            })
            .Build();

        /// <summary>
        /// The Car map is empty, so every lookup on it returns null. Every caller gets the same
        /// dictionary.
        /// </summary>
        public Dictionary<IGATypes, Properties> GetProperties()
        {
            return _properties;
        }
    }
}
