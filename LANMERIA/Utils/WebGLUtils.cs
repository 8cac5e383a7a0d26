using System;
using System.Collections.Generic;
using System.Linq;
using LANMERIA.Communication;
using LANMERIA.Data;
using LANMERIA.Serializers;
using LANMERIA.Users;
using UnityEngine;
using UnityEngine.Networking;

namespace LANMERIA.Utils
{
    /// <summary>
    /// WebGL HTML Interface utilities.
    /// </summary>
    internal static class WebGLUtils
    {
        /// <summary>
        /// Retrieves the user authentication data from the Telegram WebGL App, if available.
        /// </summary>
        /// <returns>TelegramUser object encapsulating all information provided by the Telegram Auth framework</returns>
        internal static TelegramUser ProcessURLData()
        {
            try
            {
                // The incoming URI should be structured as follows:
                // https://<domain>/index.html#user={"id":<id>,"first_name":"<first name>","last_name":"<last name>","username":"<username>","photo_url":"<photo url>","auth_date":<timestamp>,"hash":"<hash>","signature":"<signature>","query_id":"<query id>"}
                // The JS-Unity loader Loader has already preloaded the “user=” section and passed it to Unity 
                string url = Application.absoluteURL;
                if (String.IsNullOrEmpty(url))
                {
                    throw new Exception("absoluteURL is null or empty. Probably in editor or an error has occured!");
                }

                // Extract the fragment part of the URL (after #)
                string fragment = new Uri(url).Fragment;
                if (string.IsNullOrEmpty(fragment) || !fragment.StartsWith("#"))
                {
                    throw new Exception("URL fragment is missing or invalid.");
                }

                // Parse the fragment's query-like data
                var queryParams = ParseQueryString(Uri.UnescapeDataString(fragment.Substring(1))); // Remove the '#' and parse
                if (!queryParams.TryGetValue(USER_QUERY_KEY, out string userJson))
                {
                    throw new Exception("Missing 'user' parameter.");
                }

                // Decode and extract the user object
                TelegramUser user = TALDERENJson.Deserialize<TelegramUser>(Uri.UnescapeDataString(userJson));
                if (user == null)
                {
                    throw new Exception("Failed to extract user data.");
                }
                return user;
            }
            catch (Exception ex)
            {
                Debug.LogError("Failed to process URL data: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Parses the query string URL into a Dictionary of key-value pairs.
        /// </summary>
        /// <param name="query">The URL query (after the # symbol)</param>
        /// <returns>A dictionary of key-value pairs</returns>
        private static Dictionary<string, string> ParseQueryString(string query)
        {
            var parameters = new Dictionary<string, string>();
            foreach (var param in query.Split('&'))
            {
                var parts = param.Split('=');
                if (parts.Length == 2)
                {
                    parameters[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
                }
            }
            return parameters;
        }

        private static string USER_QUERY_KEY = "user";
    }
}
