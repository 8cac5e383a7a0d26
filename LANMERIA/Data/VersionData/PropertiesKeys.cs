/*
 * Defines the string keys naming item properties, covering weapon stats such as damage, fire rate
 * and ammo, sound and particle names, and explosive or throwable settings, along with a version
 * and a description key. Values mostly equal their member names in PascalCase; for example,
 * FIRE_RATE is FireRate. All are public constants, so each value is compiled into calling
 * assemblies, and a change needs them rebuilt.
 */
namespace LANMERIA.Data.VersionData
{
    public static class PropertiesKeys
    {
        public const string VERSION = "Version";
        public const string DAMAGE = "Damage";
        public const string DAMAGE_PER_SECOND = "DamagePerSecond";
        public const string MAX_DURABILITY = "MaxDurability";
        public const string WEIGHT = "Weight";
        public const string PUPPET = "Puppet";
        public const string FIRE_RATE = "FireRate";
        public const string MAX_CARTRIDGE_AMMO = "MaxCartridgeAmmo";
        public const string MAX_CARRY_AMMO = "MaxCarryAmmo";
        public const string BULLETS_PER_TRIGGER = "BulletsPerTrigger";
        public const string IS_AUTOMATIC = "IsAutomatic";
        public const string RECOIL = "Recoil";
        public const string ACCURACY = "Accuracy";
        public const string SHOOT_SOUND_NAME = "ShootSoundName";
        public const string RELOAD_SOUND_NAME = "ReloadSoundName";
        public const string SHOOT_PARTICLE = "ShootParticle";
        public const string MAX_RANGE = "MaxRange";
        public const string IS_SCOPED = "IsScoped";
        public const string PLAYER_SPEED_MODIFIER = "PlayerSpeedModifier";
        public const string RECOIL_MODIFIER = "RecoilModifier";
        public const string RECOIL_INTENSITY = "RecoilIntensity";
        public const string ATTACK_RATE = "AttackRate";
        public const string DAMAGE_MODIFIER = "DamageModifier";
        public const string ATTACK_RATE_MODIFIER = "AttackRateModifier";
        public const string SLASH_SOUND = "SlashSound";
        public const string HIT_SOUND = "HitSound";
        public const string TIME_TO_DETONATE = "TimeToDetonate";
        public const string PROJECTILE_LAUNCHER_TYPE = "ProjectileLauncherType";
        public const string RELOAD_SPEED_MULTIPLIER = "ReloadSpeedMultiplier";
        public const string MECHANISM = "Mechanism";
        public const string DAMAGE_AREA_RADIUS = "DamageAreaRadius";
        /// <summary>
        /// This value is upper case with an underscore, unlike the PascalCase values of most keys,
        /// so anything matching keys by exact text must use this spelling.
        /// </summary>
        public const string BULLET_SPREAD = "BULLET_SPREAD";
        public const string BULLET_VELOCITY_INTENSITY = "BulletVelocityIntensity";
        public const string FUEL_CONSUMPTION_RATE = "FuelConsumptionRate";
        public const string EFFECT_DURATION = "EffectDuration";
        public const string EXPLOSION_RADIUS = "ExplosionRadius";
        public const string THROW_FORCE = "ThrowForce";
        public const string THROWABLE_TYPE = "ThrowableType";
        public const string EXPLOSION_SOUND = "ExplosionSound";
        /// <summary>
        /// This value is all lower case, unlike the other keys, so an exact-text match must use
        /// that casing.
        /// </summary>
        public const string DESCRIPTION = "description";
    }
}
