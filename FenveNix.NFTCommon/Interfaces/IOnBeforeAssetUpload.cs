namespace FenveNix.NFTCommon.Interfaces
{
    public interface IOnBeforeAssetUpload
    {
        #region METHODS
        /// <summary>
        /// Runs on a component when the factory processes its object, before any component of that
        /// object is exported.
        /// </summary>
        void OnBeforeAssetUpload(AssetObject assetObject);
        #endregion
    }
}
