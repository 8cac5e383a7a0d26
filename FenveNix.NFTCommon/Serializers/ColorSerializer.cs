/*
 * Converts a Unity Color to and from JSON as an object with four float fields r, g, b and a.
 * Writing emits them in that order; reading loads the whole object first, so the field order in
 * the input does not matter.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace FenveNix.NFTCommon.Serializers
{
    /// <summary>
    /// Writes a Color as an object with its r, g, b and a channels and reads that object back.
    /// </summary>
    public class ColorSerializer : JsonConverter<Color>
    {
        public override void WriteJson(JsonWriter writer, Color value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("r");
            writer.WriteValue(value.r);
            writer.WritePropertyName("g");
            writer.WriteValue(value.g);
            writer.WritePropertyName("b");
            writer.WriteValue(value.b);
            writer.WritePropertyName("a");
            writer.WriteValue(value.a);
            writer.WriteEndObject();
        }

        public override Color ReadJson(JsonReader reader, Type objectType, Color existingValue, bool hasExistingValue,
            JsonSerializer serializer)
        {
            // A JSON null becomes new Color(), whose channels are all zero, alpha included, so it
            // reads back as transparent black.
            if (reader.TokenType == JsonToken.Null)
            {
                return new Color();
            }

            var color = JObject.Load(reader);
            return new Color((float)color["r"], (float)color["g"], (float)color["b"], (float)color["a"]);
        }
    }
}
