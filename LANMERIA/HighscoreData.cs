using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Data about a registered highscore
    /// </summary>
    public struct HighscoreData
    {
        /// <summary>
        /// Unique ID of the highscore registration
        /// </summary>
        [JsonProperty("_id")]
        public string Id { get; internal set; }

        /// <summary>
        /// Name of the highscore
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; internal set; }

        /// <summary>
        /// Alias of the highscore
        /// </summary>
        [JsonProperty("alias")]
        public string Alias { get; internal set; }

        /// <summary>
        /// Highest recorded value of the highscore
        /// </summary>
        [JsonProperty("highestValue")]
        public long HighestValue { get; internal set; }

        /// <summary>
        /// Reward for the highscore
        /// </summary>
        [JsonProperty("reward")]
        public float Reward { get; internal set; }

        /// <summary>
        /// Last time of when the highscore has been earned by the user
        /// </summary>
        [JsonProperty("lastEarned")]
        public string LastEarned { get; internal set; }

        /// <summary>
        /// Fixed pot of the highscore
        /// </summary>
        [JsonProperty("pot")]
        public float Pot { get; internal set; }
        
        /// <summary>
        /// Indicates if the highscore is incremental
        /// </summary>
        [JsonProperty("incremental")]
        public bool Incremental { get; internal set; }
    }
}
