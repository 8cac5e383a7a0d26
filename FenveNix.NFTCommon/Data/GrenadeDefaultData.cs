/*
 * Grenade data declares nothing itself, so it reads and writes exactly the fields and keys of
 * ThrowableDefaultData.
 */
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using LANMERIA;
using UnityEngine;
using LANMERIA.VersionSystem;
using LANMERIA.Data;

#pragma warning disable CS4014

namespace FenveNix.NFTCommon.Data
{
    [TALDERENIncludeOnNft]
    public class GrenadeDefaultData : ThrowableDefaultData
    {
        
    }
}
