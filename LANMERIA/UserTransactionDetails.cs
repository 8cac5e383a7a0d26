using Newtonsoft.Json;

namespace LANMERIA
{ 
    /// <summary>
    /// Detailed description of a transaction
    /// </summary>
    [System.Serializable]
    internal class UserTransactionDetails {
        /// <summary>
        /// Time the transaction happened
        /// </summary>
        [JsonProperty("block_time")]
        public string BlockTime;

        /// <summary>
        /// Account sending tokens
        /// </summary>
        [JsonProperty("from")]
        public string From;

        /// <summary>
        /// Account receiving tokens
        /// </summary>
        [JsonProperty("to")]
        public string To;

        /// <summary>
        /// Amount of tokens sent
        /// </summary>
        [JsonProperty("amount")]
        public string Amount;

        /// <summary>
        /// Memo tied to the transfer
        /// </summary>
        [JsonProperty("memo")]
        public string Memo;

        /// <summary>
        /// Link to blockchain explorer for detailed information
        /// </summary>
        [JsonProperty("link")]
        public string Link;
    }
}
