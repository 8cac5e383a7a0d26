/// <summary>
/// Projectile kinds, a throwable list sharing their first four names and values, and firing
/// mechanisms.
/// </summary>
public enum ProjectileType
{
    Frag,
    Throwable,
    Flash,
    Smoke,
    RocketLauncher,
    GrenadeLauncher
}

public enum ThrowableType
{
    Frag,
    Throwable,
    Flash,
    Smoke
}

public enum WeaponMechanism
{
    None,
    Auto,
    SemiAuto,
    Manual
}
