/*
 * Relies on implicit conversions between Vector4 and SimpleVector4 in each direction.
 * QuaternionSerializer uses the same simplifier but writes a string instead of an object.
 */
using System;
using FenveNix.NFTCommon.Simplifiers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace FenveNix.NFTCommon.Serializers
{
    /// <summary>
    /// Writes a Vector4 as a raw JSON object and reads that object back through SimpleVector4.
    /// </summary>
    public class Vector4Serializer : JsonConverter<Vector4>
    {
        public override void WriteJson(JsonWriter writer, Vector4 value, JsonSerializer serializer) 
        {
            SimpleVector4 vec = value;
            // Inserted as raw JSON from its own JsonConvert call, independent of the serializer
            // passed in.
            writer.WriteRawValue(JsonConvert.SerializeObject(vec));
        }

        public override Vector4 ReadJson(JsonReader reader, Type objectType, Vector4 existingValue, bool hasExistingValue,
            JsonSerializer serializer)
        {
            if (reader.TokenType != JsonToken.Null)
            {
                SimpleVector4 vec = JObject.Load(reader).ToObject<SimpleVector4>();
                return vec;
            }

            // A JSON null reads back as (0, 0, 0, 0).
            return new Vector4();
        }
    }
}
