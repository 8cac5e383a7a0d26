using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// This class is for importing all the template assets from game
    /// </summary>
    [Serializable]
    public class ImportedAssets
    {
        /// <summary>
        ///  Name of the Game
        /// </summary>
        [JsonProperty("game")] public string GameName;

        /// <summary>
        /// List of Template Asset Ids
        /// </summary>
        [JsonProperty("assetsIds")] public List<int> TemplateAssetIDs;

        /// <summary>
        /// Time the Package was Exported
        /// </summary>
        [JsonProperty("timestamp")] public float TimeStamp;
    }
}
