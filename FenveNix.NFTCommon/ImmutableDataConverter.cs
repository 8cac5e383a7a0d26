/*
 * Reads an ImmutableData value that arrives as a JSON-encoded string, and writes nothing back.
 */
using System;
using FenveNix.NFTCommon.DTOs;
using Newtonsoft.Json;

namespace FenveNix.NFTCommon
{
    public class ImmutableDataConverter : JsonConverter
    {
        /// <summary>
        /// Writes no token for the value.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Only a string token is parsed, a second time, with Newtonsoft's default settings.
            // Any other token, or a parse error, which is logged, gives null.
            if (reader.ValueType != null && reader.ValueType == typeof(string))
            {
                try
                {
                    return JsonConvert.DeserializeObject<ImmutableData>(reader.Value as string ?? string.Empty);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("There was an issue deserializing the 'ImmutableData'\n" + e.Message + "\n" + e.StackTrace);
                }
            }

            return null;
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ImmutableData);
        }
    }
}
