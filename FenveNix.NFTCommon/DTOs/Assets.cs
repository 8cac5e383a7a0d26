/*
 * Maps one asset record's snake_case JSON keys onto properties through JsonProperty. Here
 * immutable_data and mutable_data stay raw strings, whereas Template decodes its immutable_data
 * through ImmutableDataConverter.
 */
using System;
using FenveNix.NFTCommon.Serializers;
using Newtonsoft.Json;

namespace FenveNix.NFTCommon.DTOs
{
    public class Assets
    {
        [JsonProperty("asset_id")]
        public String AssetId { get; set; }
        
        [JsonProperty("collection_name")]
        public String CollectionName { get; set; }
        
        [JsonProperty("template_id")]
        public int TemplateId { get; set; }
        
        [JsonProperty("ram_payer")]
        public String RamPayer { get; set; }
        
        /// <summary>
        /// backed_tokens binds to a list of strings, one entry per element of the JSON array.
        /// </summary>
        [JsonProperty("backed_tokens")]
        public System.Collections.Generic.List<String> BackedTokens { get; set; }
        
        [JsonProperty("immutable_data")]
        public string ImmutableData { get; set; }
        
        [JsonProperty("mutable_data")]
        public String MutableData { get; set; }
    }
}
