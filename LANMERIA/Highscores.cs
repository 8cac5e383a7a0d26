/*
 * JSON shapes for a top-players result: TALDERENTopPlayers wraps an array of
 * TALDERENMostEffectivePlayer entries, each with a player's names, score and total rewards.
 */
using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Top Ten Player Highscores
    /// </summary>
    public struct TALDERENTopPlayers
    {
        /// <summary>
        /// The setters are internal, so code outside the assembly can only read these values after
        /// deserialization.
        /// </summary>
        [JsonProperty("mostEffectivePlayers")]
        public TALDERENMostEffectivePlayer[] MostEffectivePlayers { get; internal set; }
    }

    /// <summary>
    /// List of most effective players
    /// </summary>
    public struct TALDERENMostEffectivePlayer
    {
        [JsonProperty("username")]
        public string Username { get; internal set; }

        [JsonProperty("display_name")]
        public string DisplayName { get; internal set; }

        [JsonProperty("score")]
        public float Score { get; internal set; }

        [JsonProperty("totalRewards")]
        public float TotalRewards { get; internal set; }
    }
}
