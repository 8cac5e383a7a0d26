/*
 * Converts Matrix4x4 through SimpleMatrix4x4, relying on implicit conversions in both directions.
 * The simplified copy is written as raw JSON from a separate JsonConvert call.
 */
using System;
using FenveNix.NFTCommon.Simplifiers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace FenveNix.NFTCommon.Serializers
{
    public class Matrix4x4Serializer : JsonConverter<Matrix4x4>
    {
        public override void WriteJson(JsonWriter writer, Matrix4x4 value, JsonSerializer serializer)
        {
            SimpleMatrix4x4 mat = value;
            writer.WriteRawValue(JsonConvert.SerializeObject(mat));
        }

        public override Matrix4x4 ReadJson(JsonReader reader, Type objectType, Matrix4x4 existingValue, bool hasExistingValue,
            JsonSerializer serializer)
        {
            if (reader.TokenType != JsonToken.Null)
            {
                SimpleMatrix4x4 mat = JObject.Load(reader).ToObject<SimpleMatrix4x4>();
                return mat;
            }

            // A JSON null yields new Matrix4x4(), which is all zeros, not the identity.
            return new Matrix4x4();
        }
    }
}
