using System;
using FenveNix.NFTCommon.Simplifiers;
using Newtonsoft.Json;
using UnityEngine;

namespace FenveNix.NFTCommon.Serializers
{
    /// <summary>
    /// Writes a Vector3 as a raw JSON object and reads it from a JSON string through SimpleVector3.
    /// </summary>
    public class Vector3Serializer : JsonConverter<Vector3>
    {
        public override void WriteJson(JsonWriter writer, Vector3 value, JsonSerializer serializer) 
        {
            SimpleVector3 vec = value;
            writer.WriteRawValue(JsonConvert.SerializeObject(vec));
        }

        public override Vector3 ReadJson(JsonReader reader, Type objectType, Vector3 existingValue, bool hasExistingValue,
            JsonSerializer serializer)
        {
            if (reader.Value != null)
            {
                SimpleVector3 vec = JsonConvert.DeserializeObject<SimpleVector3>((string)reader.Value);
                return vec;
            }

            // A missing value reads as Vector3.zero.
            return new Vector3();
        }
    }
}
