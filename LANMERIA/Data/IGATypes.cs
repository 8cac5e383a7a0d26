namespace LANMERIA.Data
{
    public enum IGATypes
    {
        /// <summary>
        /// This type should be always going be used
        /// when specifying type with all secondary types
        /// </summary>
        All,
        /// <summary>
        /// Weapon entries are refined by IGASecondaryType.
        /// </summary>
        Weapon,
        Car,
    }
}
