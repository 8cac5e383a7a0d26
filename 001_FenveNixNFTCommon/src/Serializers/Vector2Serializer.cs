using System;
using FenveNix.NFTCommon.Simplifiers;
using Newtonsoft.Json;
using UnityEngine;

namespace FenveNix.NFTCommon.Serializers
{
    /// <summary>
    /// Writes a Vector2 as a raw JSON object and reads it from a JSON string through SimpleVector2.
    /// </summary>
    public class Vector2Serializer : JsonConverter<Vector2>
    {
        public override void WriteJson(JsonWriter writer, Vector2 value, JsonSerializer serializer) 
        {
            SimpleVector2 vec = value;
            writer.WriteRawValue(JsonConvert.SerializeObject(vec));
        }

        public override Vector2 ReadJson(JsonReader reader, Type objectType, Vector2 existingValue, bool hasExistingValue,
            JsonSerializer serializer)
        {
            if (reader.Value != null)
            {
                SimpleVector2 vec = JsonConvert.DeserializeObject<SimpleVector2>((string)reader.Value);
                return vec;
            }

            // A missing value reads as Vector2.zero.
            return new Vector2();
        }
    }
}
