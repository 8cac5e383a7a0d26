using Newtonsoft.Json;
using System.Collections.Generic;

namespace LANMERIA.Data
{
    /// <summary>
    /// JSON attribute names map the snake_case backend keys onto these properties.
    /// </summary>
    public class Assets
    {
        [JsonProperty("asset_id")]
        public string AssetId { get; set; } // New product asset ID

        [JsonProperty("collection_name")]
        public string CollectionName { get; set; } // Collection’s name

        [JsonProperty("template_id")]
        public int TemplateId { get; set; } // Template ID of the product / iga

        [JsonProperty("ram_payer")]
        public string RamPayer { get; set; } // RAM payer

        [JsonProperty("backed_tokens")]
        public List<string> BackedTokens { get; set; } // Ranging from BTC IO - WAX Testnet

        /// <summary>
        /// Kept as a raw string here, so any structured content must be parsed separately.
        /// </summary>
        [JsonProperty("immutable_data")]
        public string ImmutableData { get; set; } // Immutable ID of the template

        [JsonProperty("mutable_data")]
        public string MutableData { get; set; } // Mutable Attributes
    }
}
