using System;
using FenveNix.NFTCommon.Simplifiers;
using Newtonsoft.Json;
using UnityEngine;

namespace FenveNix.NFTCommon.Serializers
{
    /// <summary>
    /// Writes a rotation as the text form of SimpleVector4 and reads it back by splitting that text
    /// on commas.
    /// </summary>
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
                // Parentheses are stripped before splitting, so "(0, 0, 0, 1)" gives the four
                // parts "0", " 0", " 0" and " 1".
                string[] input = ((string)reader.Value)
                    .Replace("(", string.Empty)
                    .Replace(")", string.Empty)
                    .Split(',');
                
                // float.Parse uses the current culture, so the decimal separator must match the
                // one used when the text was written.
                return new Quaternion(float.Parse(input[0]), float.Parse(input[1]), float.Parse(input[2]),
                    float.Parse(input[3]));
            }

            // A missing value yields an all-zero quaternion, not the identity rotation.
            return new Quaternion();
        }
    }
}
