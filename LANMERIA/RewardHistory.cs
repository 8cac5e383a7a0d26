using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Last Rewards Earned Return;
    /// </summary>
    public struct RewardHistory
    {
        /// <summary>
        /// Kept as the raw string sent by the backend, never parsed.
        /// </summary>
        [JsonProperty("block_time")]
        public string BlockTime { get; internal set; }
    }
}
