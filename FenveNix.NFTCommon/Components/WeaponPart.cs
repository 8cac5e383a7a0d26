/*
 * A weapon part that records, through a public field, which of three IGAWeaponPartType kinds it
 * is.
 */
namespace FenveNix.NFTCommon.Components
{
    public class WeaponPart : IGAPart
    {
        #region PROPERTIES
        public IGAWeaponPartType WeaponPartType;
        #endregion
    }

    public enum IGAWeaponPartType
    {
        Magazine = 0,
        Slider = 1,
        DamageObject = 2
    }
}
