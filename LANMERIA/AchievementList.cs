using System.Globalization;
using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// List of all registered achievements of the game
    /// </summary>
    public class AchievementList : RegisteredReward
    {
        #region Public Fields

        /// <summary>
        /// Indicates if the achievement is dynamic
        /// </summary>
        [JsonProperty("isDynamic")]
        public bool IsDynamic { get; internal set; }

        /// <summary>
        /// Reward of the achievement
        /// </summary>
        [JsonProperty("reward")]
        public string Reward { get; internal set; }

        /// <summary>
        /// Indicates if the achievement is repeatable
        /// </summary>
        [JsonProperty("repeatable")]
        public bool Repeatable { get; internal set; }
        #endregion

        #region Public Operators

        /// <summary>
        /// Builds the per-user record for an achievement not yet earned. Counter is 0, and
        /// LastEarned is DateTime.MinValue formatted in the current culture, so its text varies by
        /// locale.
        /// </summary>
        public static implicit operator AchievementData(AchievementList achievementData)
        {
            // Reward arrives as a string here and is converted to AchievementData's double by
            // TALDERENUtils.ParseStringValue.
            AchievementData tempData = new AchievementData
            {
                Id = achievementData.Id,
                Name = achievementData.Name,
                Alias = achievementData.Alias,
                Counter = 0,
                Repeatable = achievementData.Repeatable,
                LastEarned = new System.DateTime().ToString(CultureInfo.CurrentCulture),
                Reward = TALDERENUtils.ParseStringValue(achievementData.Reward)
            };

            return tempData;
        }
        
        #endregion
    }
}
