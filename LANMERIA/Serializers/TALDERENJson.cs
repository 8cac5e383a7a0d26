/*
 * Wraps JsonConvert so that a failed conversion is logged through TALDERENUtils.PrintError instead
 * of being thrown to the caller.
 */
using Newtonsoft.Json;
using System;
namespace LANMERIA.Serializers
{
    public static class TALDERENJson
    {
        /// <summary>
        /// Serializes any object to json using Newtonsoft's 'JsonConvert' method
        /// </summary>
        /// <param name="obj"> Object to serialize </param>
        /// <returns> The json string of the Object</returns>
        public static string Serialize(object obj)
        {
            try
            {
                return JsonConvert.SerializeObject(obj);
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("There was an error serializing the object! Error: $"
                    + e.Message + " Returning empty string...",
                   null, "[TALDEREN JSON]");

                // Callers must treat an empty result as a failed serialization.
                return string.Empty;
            }
        }

        /// <summary>
        /// Invalid or mismatched JSON logs the message and stack trace and yields default(T), which
        /// is null for reference types and zero for numbers, so callers must check the result
        /// before using it.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("There was an error when deserializing using 'JsonConvert' from Newtonsoft.Json \n"
                    + e.Message + "\n" + e.StackTrace,
                    null,
                    "[TALDEREN JSON]");
            }

            return default(T);
        }
    }
}
