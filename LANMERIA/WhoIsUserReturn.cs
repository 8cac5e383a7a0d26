/*
 * Public profile fields of one user from the whois lookup, filled from JSON through the key named
 * in each attribute.
 */
using System;
using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Return Response for whois route
    /// </summary>
    internal class WhoIsUserReturn
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        /// <summary>
        /// Snake_case keys such as display_name and account_name reach these PascalCase properties
        /// only through their attributes.
        /// </summary>
        [JsonProperty("display_name")]
        public string DisplayName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("account_name")]
        public string AccountName { get; set; }

        [JsonProperty("imageID")]
        public string ImageID { get; set; }
    }
}
