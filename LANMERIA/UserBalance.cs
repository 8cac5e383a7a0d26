using System;
using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Balances of the user
    /// </summary>
    [Serializable]
    internal class UserBalance
    {
        #region Public Fields

        /// <summary>
        /// accountable balance of the user
        /// </summary>
        [JsonProperty("balance")] public string Balance { get; set; }

        /// <summary>
        /// Savings of the user
        /// </summary>
        [JsonProperty("savings")] public string Savings { get; set; }

        /// <summary>
        /// Amount staked for all games
        /// </summary>
        [JsonProperty("stake")] public string Stake { get; set; }

        /// <summary>
        /// Percentage of balance to be used if a transaction exceeds Auto Pay Up To balance
        /// </summary>
        [JsonProperty("usePercentage")] public float? UsePercentage { get; set; }

        #endregion
    }
}
