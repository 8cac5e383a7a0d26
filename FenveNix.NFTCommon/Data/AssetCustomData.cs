/*
 * Inspector-serializable string key/value pair; field: SerializeField targets the auto-properties'
 * hidden backing fields.
 */
using UnityEngine;

namespace FenveNix.NFTCommon.Data
{
    [System.Serializable]
    public class AssetCustomData
    {
        [field: SerializeField] public string Key { get; set; }
        [field: SerializeField] public string Value { get; set; }
    }
}
