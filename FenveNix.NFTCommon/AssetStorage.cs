/*
 * Holds an asset envelope: version and engine fields, asset type and name, custom data, and the
 * Data and Database payloads as strings.
 */
using System.Collections.Generic;

namespace FenveNix.NFTCommon
{
    public class AssetStorage
    {
        public string Version { get; set; }
        public string EngineOrigin { get; set; }
        public string EngineVersion { get; set; }
        public string AssetType { get; set; }
        public string Name { get; set; }
        
        public Dictionary<string, object> CustomData { get; set; }
        
        public string Data { get; set; }
        public string Database { get; set; }
    }
}
