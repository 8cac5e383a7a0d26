/*
 * Two shapes of a bug report: BugReported mirrors a report as the server returns it in JSON, with
 * reward range, timestamps and review outcome, while BugReportContent holds what the player
 * enters, with the screenshot as a Unity texture.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace LANMERIA
{
    public class BugReported
    {
        [JsonProperty("gameVersion")] public string GameVersion;
        [JsonProperty("title")] public string Title;
        [JsonProperty("description")] public string Description;
        [JsonProperty("category")] public string Category;
        [JsonProperty("imageID")] public string ImageID;

        [JsonProperty("minReward")] public float MinReward;
        [JsonProperty("maxReward")] public float MaxReward;

        /// <summary>
        /// DateTime is a value type, so if this key is absent from the JSON the field stays at
        /// DateTime.MinValue instead of null.
        /// </summary>
        [JsonProperty("reportTimestamp")] public DateTime ReportTimestamp;

        [JsonProperty("closed")] public bool Closed;
        [JsonProperty("accepted")] public bool Accepted;
        [JsonProperty("closedTimestamp")] public DateTime ClosedTimestamp;

        [JsonProperty("gamedevFeedback")] public string GameDevFeedback;

        [JsonProperty("reward")] public float Reward;
    }

    public class BugReportContent
    {
        public string BugTitle { get; set; }

        public string Description { get; set; }

        public string Category { get; set; }

        public Texture2D ImageUpload { get; set; }
    }
}
