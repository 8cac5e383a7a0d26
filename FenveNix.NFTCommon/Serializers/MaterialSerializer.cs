/*
 * Converts a Unity Material to and from JSON through SimpleMaterial. Writing copies the color,
 * main texture offset and scale, and shader name, plus the pixel size when a main texture exists.
 * Reading builds a new Material from the shader found by name and restores the color, offset and
 * scale. A JSON null maps to a null Material in both directions.
 */
using System;
using FenveNix.NFTCommon.Simplifiers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace FenveNix.NFTCommon.Serializers
{
    public class MaterialSerializer : JsonConverter<Material>
    {
        public override void WriteJson(JsonWriter writer, Material value, JsonSerializer serializer)
        {
            if (value != null)
            {
                SimpleMaterial mat = new SimpleMaterial()
                {
                    Color = value.color,
                    MainTextureOffset = value.mainTextureOffset,
                    MainTextureScale = value.mainTextureScale,
                    ShaderName = value.shader.name
                };

                // With no main texture, TextureSize keeps its default value.
                if (value.mainTexture != null)
                {
                    Texture mainTexture = value.mainTexture;
                    mat.TextureSize = new Vector2(mainTexture.width, mainTexture.height);
                }

                // The simplified copy is serialized by a separate JsonConvert call, not the
                // serializer passed in, and inserted as raw JSON.
                writer.WriteRawValue(JsonConvert.SerializeObject(mat));
            }
            else
            {
                writer.WriteNull();
            }
        }

        public override Material ReadJson(JsonReader reader, Type objectType, Material existingValue,
            bool hasExistingValue,
            JsonSerializer serializer)
        {
            if (reader.TokenType != JsonToken.Null)
            {
                // The simplified material is read back from the nested object WriteJson wrote.
                SimpleMaterial simplifiedMat = JObject.Load(reader).ToObject<SimpleMaterial>();
                // Shader.Find resolves the stored shader name at runtime.
                return new Material(Shader.Find(simplifiedMat.ShaderName))
                {
                    mainTextureScale = simplifiedMat.MainTextureScale,
                    mainTextureOffset = simplifiedMat.MainTextureOffset,
                    color = simplifiedMat.Color
                };
            }

            return null;
        }
    }
}
