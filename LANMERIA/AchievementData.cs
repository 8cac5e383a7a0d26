using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Data about an achievement
    /// </summary>
    public struct AchievementData
    {
        /// <summary>
        /// Unique ID of the achievement
        /// </summary>
        [JsonProperty("_id")]
        public string Id { get; internal set; }

        /// <summary>
        /// Name of the achievement
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; internal set; }

        /// <summary>
        /// Alias of the achievement
        /// </summary>
        [JsonProperty("alias")]
        public string Alias { get; internal set; }

        /// <summary>
        /// How often the user has received the achievement
        /// </summary>
        [JsonProperty("counter")]
        public int Counter { get; internal set; }

        /// <summary>
        /// Indicates if the achievement can be earned more than once
        /// </summary>
        [JsonProperty("repeatable")]
        public bool Repeatable { get; internal set; }

        /// <summary>
        /// Last time the user had earned the achievement
        /// </summary>
        [JsonProperty("lastEarned")]
        public string LastEarned { get; internal set; }

        /// <summary>
        /// Last amount rewarded for achievement
        /// </summary>
        [JsonProperty("reward")]
        public double Reward { get; internal set; }
    }
}
