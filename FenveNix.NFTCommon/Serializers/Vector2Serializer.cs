/*
 * Relies on implicit conversions between Vector2 and SimpleVector2 in both directions, so the JSON
 * shape is whatever SimpleVector2 serializes to.
 */
using System;
using FenveNix.NFTCommon.Simplifiers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace FenveNix.NFTCommon.Serializers
{
    /// <summary>
    /// Writes a Vector2 as a raw JSON object and reads that object back through SimpleVector2.
    /// </summary>
    public class Vector2Serializer : JsonConverter<Vector2>
    {
        public override void WriteJson(JsonWriter writer, Vector2 value, JsonSerializer serializer) 
        {
            SimpleVector2 vec = value;
            // Serialized by a separate JsonConvert call rather than the serializer passed in, then
            // inserted verbatim as raw JSON.
            writer.WriteRawValue(JsonConvert.SerializeObject(vec));
        }

        public override Vector2 ReadJson(JsonReader reader, Type objectType, Vector2 existingValue, bool hasExistingValue,
            JsonSerializer serializer)
        {
            if (reader.TokenType != JsonToken.Null)
            {
                SimpleVector2 vec = JObject.Load(reader).ToObject<SimpleVector2>();
                return vec;
            }

            // A JSON null reads back as a zero vector.
            return new Vector2();
        }
    }
}
