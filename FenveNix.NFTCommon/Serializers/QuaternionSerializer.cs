/*
 * Stores a Quaternion as a single JSON string produced by SimpleVector4.ToString, unlike the
 * vector converters, which write objects. Reading strips the parentheses, splits on commas and
 * parses four floats as x, y, z and w.
 */
using System;
using System.Globalization;
using FenveNix.NFTCommon.Simplifiers;
using Newtonsoft.Json;
using UnityEngine;

namespace FenveNix.NFTCommon.Serializers
{
    public class QuaternionSerializer : JsonConverter<Quaternion>
    {
        public override void WriteJson(JsonWriter writer, Quaternion value, JsonSerializer serializer)
        {
            writer.WriteValue(((SimpleVector4)value).ToString());
        }

        public override Quaternion ReadJson(JsonReader reader, Type objectType, Quaternion existingValue, bool hasExistingValue,
            JsonSerializer serializer)
        {
            if (reader.Value != null)
            {
                // For example, "(0,0,0,1)" becomes the parts "0", "0", "0" and "1", giving the
                // identity rotation.
                string[] input = ((string)reader.Value)
                    .Replace("(", string.Empty)
                    .Replace(")", string.Empty)
                    .Split(',');
                
                // SimpleVector4 writes invariant decimals, so they are parsed the same way.
                return new Quaternion(float.Parse(input[0], CultureInfo.InvariantCulture), float.Parse(input[1], CultureInfo.InvariantCulture),
                    float.Parse(input[2], CultureInfo.InvariantCulture), float.Parse(input[3], CultureInfo.InvariantCulture));
            }

            // reader.Value is null for a JSON null, which yields an all-zero quaternion rather
            // than the identity.
            return new Quaternion();
        }
    }
}
