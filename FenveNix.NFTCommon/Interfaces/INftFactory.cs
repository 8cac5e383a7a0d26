/*
 * Builds assets from GameObjects and persists them. Store and SaveAssetLocally report success as a
 * bool, and Store also returns the storage path through an out parameter.
 */
using FenveNix.NFTCommon.Data;
using UnityEngine;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface INftFactory
    {
        #region METHODS
        bool Store(Asset asset, object toStoreObject, string objectName, out string storagePath);
        AssetStorage PackageAsset(Asset asset);
        AssetObject CreateAssetFromGameObject(GameObject gameObject);
        IDataExport GetDataExporter(System.Type typeName);
        byte[] GetAssetBytes(Asset asset);
        bool SaveAssetLocally(Asset asset, string path);
        #endregion
    }
}
