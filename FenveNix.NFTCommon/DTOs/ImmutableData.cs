/*
 * Typed form of a template's immutable data, which Template fills through ImmutableDataConverter;
 * CustomData keeps arbitrary keys with untyped object values.
 */
using System.Collections.Generic;
using FenveNix.NFTCommon.Serializers;
using Newtonsoft.Json;

namespace FenveNix.NFTCommon.DTOs
{
    public class ImmutableData
    {
        public string Name { get; set; }
        public string AssetType { get; set; }
        public string FileCID { get; set; }
        public string ImageCID { get; set; }
        public Dictionary<string, object> CustomData { get; set; }
    }
}
