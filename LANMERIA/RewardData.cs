using Newtonsoft.Json;

namespace LANMERIA
{
    /// <summary>
    /// Reward Callback Data
    /// </summary>
    public class RewardData
    {
        /// <summary>
        /// List of aliases rewarded with the transfer
        /// </summary>
        public string[] Aliases { get; set; }
    }
}
