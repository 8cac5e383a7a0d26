/*
 * Exports an external object as an untyped value for an AssetObject.
 */
using FenveNix.NFTCommon.Data;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface IDataExport : IData
    {
        #region METHODS
        object ExportData(AssetObject assetObject, object externalObject);
        #endregion
    }
}
