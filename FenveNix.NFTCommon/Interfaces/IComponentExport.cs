/*
 * Turns a component into ComponentData with an AssetObject passed alongside, on top of IData's
 * type queries.
 */
using FenveNix.NFTCommon.Data;
using Newtonsoft.Json;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface IComponentExport : IData
    {
        #region METHODS
        ComponentData ExportComponent(object component, AssetObject assetObject );
        #endregion
    }
}
