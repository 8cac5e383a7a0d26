using System;
using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Data about active game sessions
    /// </summary>
    internal class UserActiveGameSession
    {
        #region Public Fields

        /// <summary>
        /// ID of the application with which the game is loaded
        /// </summary>
        [JsonProperty("appID")] public string AppID;

        /// <summary>
        /// Name of the game active
        /// </summary>
        [JsonProperty("gameName")] public string GameName;

        /// <summary>
        /// Unique Device ID of the device the user is using
        /// </summary>
        [JsonProperty("deviceID")] public string DeviceID;

        /// <summary>
        /// Name of the device the user is using
        /// </summary>
        [JsonProperty("deviceName")] public string DeviceName;

        /// <summary>
        /// Timestamp when the game session was active last
        /// </summary>
        [JsonProperty("lastActivity")] public DateTime LastActivity;

        /// <summary>
        /// Current status of the game session
        /// </summary>
        [JsonProperty("active")] public bool Active;

        /// <summary>
        /// Indicates if TALDEREN has confirmed the session
        /// </summary>
        [JsonProperty("confirmed")] public bool Confirmed;

        /// <summary>
        /// Constructor for user active game session
        /// </summary>
        [JsonConstructor] public UserActiveGameSession()
        {
        }

        #endregion
    }
}
