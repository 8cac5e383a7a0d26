using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Struct for bug bounty data for a game
    /// </summary>
    public class GameBugReportStatus
    {
        /// <summary>
        /// Indicates if the bug report is active
        /// </summary>
        [JsonProperty("active")]
        public bool Active { get; internal set; }

        /// <summary>
        /// Indicates the minimum reward to be paid for bug reports
        /// </summary>
        [JsonProperty("minReward")]
        public float MinReward { get; internal set; }

        /// <summary>
        /// Indicates the maximum reward to be paid for bug reports
        /// </summary>
        [JsonProperty("maxReward")]
        public float MaxReward { get; internal set; }
    }
}
