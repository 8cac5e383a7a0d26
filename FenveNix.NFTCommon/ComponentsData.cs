/*
 * Two ComponentData subclasses, each adding one settable integer type ID property.
 */
using FenveNix.NFTCommon.Data;

public class DefaultModelsData : ComponentData
{
    public int ModelTypeID { get; set; }
}

public class WeaponPartData : ComponentData
{
    public int WeaponPartTypeID { get; set; }
}
