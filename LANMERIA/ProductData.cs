using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Data about a product
    /// </summary>
    public struct ProductData
    {
        /// <summary>
        /// Alias of the product
        /// </summary>
        [JsonProperty("alias")]
        public string Alias { get; internal set; }

        /// <summary>
        /// Name of the product
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; internal set; }

        /// <summary>
        /// Price of the product
        /// </summary>
        [JsonProperty("price")]
        public float Price { get; internal set; }

        /// <summary>
        /// Bought quantity
        /// </summary>
        [JsonProperty("quantity")]
        public int Quantity { get; internal set; }

        /// <summary>
        /// Last time the product has been bought
        /// </summary>
        [JsonProperty("lastPurchased")]
        public string LastPurchased { get; internal set; }

        /// <summary>
        /// List of transaction IDs of all purchases from this product
        /// </summary>
        [JsonProperty("transactionIDs")]
        public string[] TransactionIDs { get; internal set; }
    }
}
