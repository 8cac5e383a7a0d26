/*
 * Relies on implicit conversions between Vector3 and SimpleVector3 in each direction; reading
 * loads the whole JSON object before converting it.
 */
using System;
using FenveNix.NFTCommon.Simplifiers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace FenveNix.NFTCommon.Serializers
{
    /// <summary>
    /// Writes a Vector3 as a raw JSON object and reads that object back through SimpleVector3.
    /// </summary>
    public class Vector3Serializer : JsonConverter<Vector3>
    {
        public override void WriteJson(JsonWriter writer, Vector3 value, JsonSerializer serializer) 
        {
            SimpleVector3 vec = value;
            // The written object comes from a separate JsonConvert call rather than the serializer
            // passed in, so that serializer's settings do not shape it.
            writer.WriteRawValue(JsonConvert.SerializeObject(vec));
        }

        public override Vector3 ReadJson(JsonReader reader, Type objectType, Vector3 existingValue, bool hasExistingValue,
            JsonSerializer serializer)
        {
            if (reader.TokenType != JsonToken.Null)
            {
                SimpleVector3 vec = JObject.Load(reader).ToObject<SimpleVector3>();
                return vec;
            }

            // A JSON null reads back as (0, 0, 0).
            return new Vector3();
        }
    }
}
