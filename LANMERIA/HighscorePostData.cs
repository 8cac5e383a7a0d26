using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Data required to post highscore data to backend
    /// </summary>
    [Serializable]
    internal class HighscorePostData
    {
        /// <summary>
        /// One entry per highscore alias, all posted in a single request.
        /// </summary>
        [JsonProperty("highscores")] public List<SingleHighscoreData> HighscoreDatas;

        [JsonProperty("appID")] public string appID;

        [JsonProperty("deviceID")] public string deviceID;

        [JsonProperty("deviceName")] public string deviceName;

        /// <summary>
        /// Newtonsoft.Json writes a byte[] as a Base64 string.
        /// </summary>
        [JsonProperty("encryptedPayload")] public byte[] encryptedPayload;
    }

    /// <summary>
    /// Data of one highscore
    /// </summary>
    [Serializable]
    internal class SingleHighscoreData
    {
        [JsonProperty("alias")] public string alias;

        /// <summary>
        /// Stored as long, so scores beyond int range are sent intact.
        /// </summary>
        [JsonProperty("score")] public long score;
    }
}
