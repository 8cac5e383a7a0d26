using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Data on Developer response to user data refresh
    /// </summary>
    internal class DeveloperUserRefresh : GenericUserRefresh
    {
        #region Public Fields

        /// <summary>
        /// List of games developed by the developer
        /// </summary>
        [JsonProperty("games")] public GameData[] Games;

        /// <summary>
        /// Indicates if a developer account is verified by TALDEREN
        /// </summary>
        [JsonProperty("accepted")] public bool Accepted;

        /// <summary>
        /// Website of the developer
        /// </summary>
        [JsonProperty("website")] public string Website;

        /// <summary>
        /// Description of the developer
        /// </summary>
        [JsonProperty("description")] public string Description;

        #endregion
    }
}
