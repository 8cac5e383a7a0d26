using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Struct for status of game wallet balance
    /// </summary>
    internal struct TALDERENGameBalanceStatus
    {
        /// <summary>
        /// Game wallet balance
        /// </summary>
        [JsonProperty("balance")]
        public string Balance { get; internal set; }

        /// <summary>
        /// Indicates if the current balance is lower than the minimum balance necessary
        /// </summary>
        [JsonProperty("hasLowBalance")]
        public bool HasLowBalance { get; internal set; }
    }
}
