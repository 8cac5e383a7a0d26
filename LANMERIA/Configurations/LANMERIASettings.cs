using Newtonsoft.Json;
using UnityEngine;

namespace LANMERIA.Configurations
{
    /// <summary>
    /// Class to encapsulate all the settings related to integrating the SDK into the game
    /// </summary>
    internal class LANMERIASettings
    {
        /// <summary>
        /// Game identity and layout settings used when integrating the SDK.
        /// </summary>
        public LANMERIAGame Game { get; set; }

        /// <summary>
        /// Selects which backend the SDK talks to. SDKConfigurations derives its gateway values
        /// from this.
        /// </summary>
        public TALDERENBackend SelectedEnv { get; set; }

        public string CustomDomain { get; set; }
        public bool IsSecureConnection { get; set; }

        public string SDKHash { get; set; }

        /// <summary>
        /// Version string of the last save, kept with the settings.
        /// </summary>
        public string LastSaveVersion { get; set; }
    }

    /// <summary>
    /// Class to encapsulate all the settings related to the Game
    /// </summary>
    internal class LANMERIAGame
    {
        public string AppName { get; set; }
        public string AppID { get; set; }
        public string AppHash { get; set; }
        public bool UseBugButton { get; set; }
        public TALDERENLayout CurrentLayout { get; set; }
    }

}
