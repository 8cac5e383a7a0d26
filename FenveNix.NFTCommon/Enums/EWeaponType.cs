/*
 * Weapon categories. NONE is first, so it is the enum's default zero value.
 */
namespace FenveNix.NFTCommon.Enums
{
    public enum EWeaponType
    {
        NONE,
        Pistol,
        Rifle,
        Melee,
        Shotgun,
        Sniper,
        Throwable
        
    }
}
