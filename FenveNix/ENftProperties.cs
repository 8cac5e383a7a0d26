/*
 * Two serializable enums of main and secondary NFT property keys. No values are assigned, so each
 * member's number is its position, and reordering changes the number of anything stored as an
 * integer.
 */
using System;

[Serializable] 
public enum ENftMainProperty
{
    Attack,
    Weight,
    Efficiency,    
    Ammo,
    Recoil,
    Type,
}

[Serializable] 
public enum ENftSecondaryProperty
{
    Damage,
    Area,
    FireRate,
    BulletsPerShot,
    MaxCartridgeAmmo,
    MaxCarryAmmo,
    Accuracy,
    Range,
    RecoilX,
    ReloadSpeed,
    Speed,
    Automatic,
    RadiusOfEffect,
    ThrowForce,
    TimeToDetonate,
    Weight,
    MaxDurability,
    RecoilY,
    RecoilZ,
    EffectDuration,
    Types,
    isScoped,
    RecoilModifier,
    PlayerSpeedModifier,
    ThrowForceModifier,
    DamageModifier,
    ReloadSpeedModifier,
    AttackRateModifier
}
