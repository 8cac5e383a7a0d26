/*
 * Rifle data that adds nothing. Its two overrides simply await GunDefaultData's, so the stored
 * keys and loaded values match that base class exactly.
 */
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using LANMERIA;
using LANMERIA.Data;
using LANMERIA.VersionSystem;
using UnityEngine;

#pragma warning disable CS4014

namespace FenveNix.NFTCommon.Data
{
    [TALDERENIncludeOnNft]
    public class RiffleDefaultData : GunDefaultData
    {
        #region METHOD
        internal override async UniTask OnDataIsRequested(AssetData assetData)
        {
            await base.OnDataIsRequested(assetData);
        }
        
        internal override async UniTask OnDataIsReceived(AssetData assetData)
        {
            await base.OnDataIsReceived(assetData);
        }
        #endregion
    }
}
