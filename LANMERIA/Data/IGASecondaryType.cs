/*
 * Lists subcategories with All first, so default(IGASecondaryType) is All with value 0.
 */
namespace LANMERIA.Data
{
    public enum IGASecondaryType
    {
        All,
        Rifle,
        Sniper,
        Throwable,
        SMG,
        Shotgun,
        Melee,
        Flamethrower,
        ProjectileLauncher,
        Pistol
    }
}
