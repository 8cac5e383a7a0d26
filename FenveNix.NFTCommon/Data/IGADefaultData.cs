/*
 * Base for versioned data: reads or writes a Version string and passes it to the subclass's
 * GetVersionProperties on both the read and write paths.
 */
using Cysharp.Threading.Tasks;
using LANMERIA;
using UnityEngine;
using FenveNix.NFTCommon.Data;
using LANMERIA.VersionSystem;

namespace FenveNix.NFTCommon.Data
{
    [TALDERENIncludeOnNft]
    public abstract class IGADefaultData : DefaultData
    {
        [Tooltip("Version of the IGA")]
        public string Version;
        
        protected Properties DefaultProperties;

        protected abstract void GetVersionProperties(string version);

        internal override async UniTask OnDataIsReceived(AssetData assetData)
        {
            // Read under a literal key rather than through DefaultProperties, before
            // GetVersionProperties runs.
            Version = assetData.GetData<string>("Version");
            GetVersionProperties(Version);
        }

        internal override async UniTask OnDataIsRequested(AssetData assetData)
        {
            assetData.StoreData("Version", Version);
            GetVersionProperties(Version);
        }
    }
}
