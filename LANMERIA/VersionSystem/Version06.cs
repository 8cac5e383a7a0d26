/*
 * Defines the property-name layout that VersionFactory returns for 0.6, 0.6.1 and 0.6.1.1. It maps
 * many of the same SDK-side keys as the 0.5 table to new attribute names and adds keys for
 * throwables, area damage and fuel.
 */
using System.Collections.Generic;
using LANMERIA.Data;
using UnityEngine;

namespace LANMERIA.VersionSystem
{
    internal class Version06 : IVersion
    {
        /// <summary>
        /// The keys differ from the 0.5 table. For example, "MaxDurability" now gives
        /// "Property.Durability". "MaxCarryAmmo", "IsAutomatic" and "Recoil" are absent, so they
        /// give null. New keys such as "Mechanism" and "BULLET_SPREAD" resolve only in this
        /// version.
        /// </summary>
        private Dictionary<IGATypes, Properties> _properties = new PropertiesVersionBuilder()
            .AddProperty(IGATypes.Weapon, new Dictionary<string, string>()
            {
                { "Damage", "Property.Damage" },
                { "MaxDurability", "Property.Durability" },
                { "Weight", "Property.Weight" },
                { "Puppet", "Puppet.Weapon" },
                { "FireRate", "Property.FireRate" },
                { "MaxCartridgeAmmo", "Property.AmmoOnWeapon" },
                { "ReloadSpeedMultiplier", "Property.ReloadSpeedMultiplier" },
                { "BulletsPerTrigger", "Property.BulletsPerTrigger" },
                { "Mechanism", "Property.Mechanism" },
                { "RecoilIntensity", "Property.RecoilIntensity" },
                { "Accuracy", "Property.Accuracy" },
                { "ShootSoundName", "Weapon.ShootSound" },
                { "ReloadSoundName", "Weapon.ReloadSound" },
                { "DamageAreaRadius", "Property.DamageAreaRadius" },
                { "MaxRange", "Property.Range" },
                { "IsScoped", "Property.IsScoped" },
                { "BULLET_SPREAD", "Property.BulletSpread" },
                { "AttackRate", "Property.AttackRate" },
                { "TimeToDetonate", "Property.TimeToExplode" },
                { "BulletVelocityIntensity", "Property.BulletVelocityIntensity" },
                { "SlashSound", "Weapon.SlashSound" },
                { "HitSound", "Weapon.HitSound" },
                { "ProjectileLauncherType", "Property.ProjectileLauncherType" },
                { "DamagePerSecond", "Property.DamagePerSecond" },
                { "EffectDuration", "Property.EffectDuraction" },
                { "ExplosionRadius", "Property.ExplosionRadius" },
                { "ThrowForce", "Property.ThrowForce" },
                { "ThrowableType", "Property.ThrowableType" },
                { "ExplosionSound", "Weapon.ExplosionSound" },
                { "description", "description" },
                { "FuelConsumptionRate", "Property.FuelConsumptionRate" },
            })
            .AddProperty(IGATypes.Car, new Dictionary<string, string>()
            {
                
            })
            .Build();

        /// <summary>
        /// Car again maps nothing, and all callers share this one dictionary.
        /// </summary>
        public Dictionary<IGATypes, Properties> GetProperties()
        {
            return _properties;
        }
    }
}
