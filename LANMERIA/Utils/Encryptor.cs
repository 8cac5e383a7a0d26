/*
 * Converts text to and from Base64 over its UTF-8 bytes. Null, empty or failing input becomes an
 * empty string, and failures are logged.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace LANMERIA.Utils
{
    public static class Encryptor
    {
        public static string EncodeBase64(string plainText)
        {
            if (string.IsNullOrEmpty(plainText))
            {
                return string.Empty;
            }

            try
            {
                // For example "hi" becomes "aGk=".
                return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
            }
            catch (Exception e)
            {
                Debug.LogError($"Error while enconding the string: {plainText}. Error: {e.Message} \n\r StackTrace: {e.StackTrace}");
                return string.Empty;
            }
        }

        /// <summary>
        /// Malformed input throws inside Convert.FromBase64String and ends in the catch. So an
        /// empty result can mean either empty input or a failed decode.
        /// </summary>
        public static string DecodeBase64(string base64EncodedData)
        {
            if (string.IsNullOrEmpty(base64EncodedData))
            {
                return string.Empty;
            }
            try
            {
                byte[] base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
                return Encoding.UTF8.GetString(base64EncodedBytes);
            }
            catch (Exception e)
            {
                Debug.LogError($"Error while decoding the string: {base64EncodedData}. Error: {e.Message} \n\r StackTrace: {e.StackTrace}");
                return string.Empty;
            }
        }
    }
}
