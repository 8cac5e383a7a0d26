using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Registered reward of the game
    /// </summary>
    public class RegisteredReward
    {
        #region Public Fields

        /// <summary>
        /// ID of the registered reward
        /// </summary>
        [JsonProperty("_id")]
        public string Id { get; internal set; }

        /// <summary>
        /// Name of the registered reward
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; internal set; }

        /// <summary>
        /// Alias of the registered reward
        /// </summary>
        [JsonProperty("alias")]
        public string Alias { get; internal set; }

        /// <summary>
        /// Description of the registered reward
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; internal set; }

        #endregion
    }
}
