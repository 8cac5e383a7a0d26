using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Balances of the user
    /// </summary>
    [Serializable]
    internal class UserBalanceHistory
    {
        #region Public Fields

        /// <summary>
        /// id of the users
        /// </summary>
        [JsonProperty("_id")] public string ID { get; set; }
        /// <summary>
        /// username of the users
        /// </summary>
        [JsonProperty("username")] public string Username { get; set; }
        /// <summary>
        /// type of the users
        /// </summary>
        [JsonProperty("type")] public string Type { get; set; }
        /// <summary>
        /// list of balance
        /// </summary>
        [JsonProperty("balances")] public List<UserBalanceHistoryEntry> Balances { get; set; }

        #endregion
    }
    /// <summary>
    /// One balance snapshot. ID maps to this entry's own "_id" key. Balance stays the string as
    /// sent, so no float rounding touches it. Time is a non-nullable DateTime and becomes
    /// DateTime.MinValue if the key is missing.
    /// </summary>
    [Serializable]
    internal class UserBalanceHistoryEntry
    {
        #region Public Fields

        /// <summary>
        /// id of the users
        /// </summary>
        [JsonProperty("_id")] public string ID { get; set; }
        /// <summary>
        /// accountable balance of user
        /// </summary>
        [JsonProperty("balance")] public string Balance { get; set; }
        /// <summary>
        /// time of the update
        /// </summary>
        [JsonProperty("time")] public DateTime Time { get; set; }
        
        #endregion
    }
}
