using System;
using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Generic user data
    /// </summary>
    internal class GenericUserRefresh
    {
        #region Public Fields

        /// <summary>
        /// User type of the user 
        /// </summary>
        [JsonProperty("type")] public string UserType;

        /// <summary>
        /// Unique username
        /// </summary>
        [JsonProperty("username")] public string Username;

        /// <summary>
        /// Account name 
        /// </summary>
        [JsonProperty("account_name")] public string AccountName;

        /// <summary>
        /// Display name if set
        /// </summary>
        [JsonProperty("display_name")] public string DisplayName;

        /// <summary>
        /// Profile picture of the user
        /// </summary>
        [JsonProperty("imageID")] public string ImageID;

        /// <summary>
        /// E-mail of the user
        /// </summary>
        [JsonProperty("email")] public string Email;

        /// <summary>
        /// Indicates if the e-mail of the user is verified
        /// </summary>
        [JsonProperty("emailVerified")] public bool IsEmailVerified;

        /// <summary>
        /// Indicates if the user is using the dark theme
        /// </summary>
        [JsonProperty("darkTheme")] public bool UseDarkTheme;

        /// <summary>
        /// Indicates whether the user is managed by TALDEREN and has no native EOS wallet
        /// </summary>
        [JsonProperty("talderenManaged")] public bool IsTALDERENManaged;

        /// <summary>
        /// Date the user was suspended
        /// </summary>
        [JsonProperty("suspendedTimestamp")] public DateTime SuspendedTimestamp;

        /// <summary>
        /// Expiry of the suspension
        /// </summary>
        [JsonProperty("suspendedExpiry")] public DateTime SuspendedExpiry;

        /// <summary>
        /// Indicates whether the user is managed by METAKEEP and has no native EOS wallet
        /// </summary>
        [JsonProperty("metakeepManaged")] public bool MetakeepManaged;
        #endregion
    }
}
