using FenveNix.NFTCommon.Serializers;
using Newtonsoft.Json;
using UnityEngine;

namespace FenveNix.NFTCommon.Simplifiers
{
    /// <summary>
    /// The few material values MaterialSerializer keeps: shader, colour, main texture placement and size.
    /// </summary>
    public class SimpleMaterial
    {
        public string ShaderName { get; set; }

        [JsonConverter(typeof(ColorSerializer))]
        public Color Color { get; set; }

        public SimpleVector2 MainTextureOffset { get; set; }
        public SimpleVector2 MainTextureScale { get; set; }
        public SimpleVector2 TextureSize { get; set; }
    }
}
