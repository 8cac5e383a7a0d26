using System.Globalization;
using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// List of all registered highscores of the game
    /// </summary>
    public class HighscoreList : RegisteredReward
    {
        #region Public Fields

        /// <summary>
        /// Coefficient of the highscore
        /// </summary>
        [JsonProperty("coefficient")]
        public float Coefficient { get; internal set; }

        /// <summary>
        /// Fixed pot of the highscore
        /// </summary>
        [JsonProperty("pot")]
        public float Pot { get; internal set; }

        /// <summary>
        /// Indicates if the highscore is incremental
        /// </summary>
        [JsonProperty("incremental")]
        public bool Incremental { get; internal set; }
        #endregion

        #region Public Operators

        /// <summary>
        /// Builds the per-user record for a highscore not yet reached. HighestValue is 0 and
        /// LastEarned is DateTime.MinValue in the current culture's format. Reward is left at its
        /// default 0, and Coefficient has no field in HighscoreData.
        /// </summary>
        public static implicit operator HighscoreData(HighscoreList highscoreData)
        {
            HighscoreData tempData = new HighscoreData
            {
                Id = highscoreData.Id,
                Name = highscoreData.Name,
                Alias = highscoreData.Alias,
                HighestValue = 0,
                LastEarned = new System.DateTime().ToString(CultureInfo.CurrentCulture),
                Pot = highscoreData.Pot,
                Incremental = highscoreData.Incremental
            };
            
            return tempData;
        }
        
        #endregion
    }
}
