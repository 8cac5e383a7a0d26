/*
 * Maps a template's JSON keys onto properties. The transferable and burnable flags arrive as
 * integers rather than booleans, and both supply counts are unsigned.
 */
using FenveNix.NFTCommon.Serializers;
using Newtonsoft.Json;

namespace FenveNix.NFTCommon.DTOs
{
    public class Template
    {
        [JsonProperty("template_id")]
        public int TemplateId { get; set; }
        
        [JsonProperty("transferable")]
        public int Transferable { get; set; }
        
        [JsonProperty("burnable")]
        public int Burnable { get; set; }
        
        [JsonProperty("max_supply")]
        public uint MaxSupply { get; set; }
        
        [JsonProperty("issued_supply")]
        public uint IssuedSupply { get; set; }
        
        /// <summary>
        /// ImmutableDataConverter turns the immutable_data token into an ImmutableData object
        /// instead of relying on default property binding.
        /// </summary>
        [JsonConverter(typeof(ImmutableDataConverter))]
        [JsonProperty("immutable_data")]
        public ImmutableData ImmutableData { get; set; }
    }
}
