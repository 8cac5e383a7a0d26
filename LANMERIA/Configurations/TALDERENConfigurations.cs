/*
 * Holds the SDK's runtime configuration as one lazily created instance. Building it loads the
 * saved settings, and blockchain details are supplied later through SetupBlockchainData. Its
 * properties derive the request scheme, host, domain, maintenance host and token name from the
 * selected backend. Other properties pass through game, hash and contract values from the two
 * stored objects. isGameCreate reports whether game settings exist, which the game-based
 * properties rely on.
 */
using System;
using LANMERIA.Exceptions;
using UnityEngine;

namespace LANMERIA.Configurations
{
    /// <summary>
    /// Class to store TALDEREN Configurations.
    /// </summary>
    class TALDERENConfigurations
    {
        private static TALDERENConfigurations _instance;

        /// <summary>
        /// The first read builds the object, which loads the settings, and later reads return that
        /// same object.
        /// </summary>
        internal static TALDERENConfigurations Instance =>
            _instance ?? (_instance = new TALDERENConfigurations());


        private LANMERIASettings _sdkSettings;
        private const string PROD_HOST ="games.gameplatform.example/api";
        private const string QA_HOST ="qa1.gameplatform.example/api";
        private const string QA_DEV = "192.168.1.2:4000";
        private const string DEV_HOST ="203.0.113.10:30080/api";
        private BlockChainInfo _blockChainInfo { get; set; }

        private TALDERENConfigurations()
        {
            InitializeSettings();
        }

        internal void SetupBlockchainData(BlockChainInfo data)
        {
            // This must run before any contract or explorer property is read, since those
            // dereference this value.
            this._blockChainInfo = data;
        }

        internal void InitializeSettings()
        {
            // If recovery returns null, this throws and the instance is never built, but a missing
            // Game only logs an error and construction still completes.
            _sdkSettings = TALDERENUtils.RecoverTALDERENSettings() ?? throw new TALDERENException("SDK settings could not be recovered. This error will disable any functionality from TALDEREN SDK!");
            if (_sdkSettings.Game == null)
            {
                TALDERENUtils.PrintError("No TALDEREN GAME settings were detected! Please configure a game on TALDEREN Editor tab !", null, "[TALDEREN EDITOR]");
            }
        }
        

        internal bool UseDebugButton => _sdkSettings.Game.UseBugButton;
        internal string AppName => _sdkSettings.Game.AppName;
        internal string AppID => _sdkSettings.Game.AppID;
        internal string AppHash => _sdkSettings.SDKHash;
        internal TALDERENBackend SelectedBackend => _sdkSettings.SelectedEnv;
        internal TALDERENLayout CurrentLayout => _sdkSettings.Game.CurrentLayout;
        
        internal bool isGameCreate => _sdkSettings.Game != null;
        internal TALDERENBackend CurrentBackend => _sdkSettings.SelectedEnv;
        internal string RequestStarter
        {
            get {
                // QA and PRODUCTION use https and CUSTOM uses plain http, while any other enum
                // value throws, so URL building needs one of these three selected.
                switch (CurrentBackend)
                {
                    case TALDERENBackend.QA:
                    case TALDERENBackend.PRODUCTION: return "https://";
                    case TALDERENBackend.CUSTOM: return "http://"; 
                    default: throw new ArgumentOutOfRangeException();
                }
            }
        }

        internal string CurrentBlockExplorerURL => _blockChainInfo.BlockChainExplorerURL;


        /// <summary>
        /// Token Smart Contract.
        /// </summary>
        internal  string TokenContract => _blockChainInfo.TokenContract;
   
        /// <summary>
        /// Application Smart Contract.
        /// </summary>

        internal string AppContract => _blockChainInfo.AppContract;
        internal string IGAContract => _blockChainInfo.IGAContract;
        /// <summary>
        /// This strips "/api" from the host, so the production host becomes
        /// "games.gameplatform.example", and Replace removes every occurrence, not only a trailing
        /// one.
        /// </summary>
        internal string CurrentDomain => CurrentHost.Replace("/api", "");

        internal string TokenName
        {
            get
            {
                switch (_sdkSettings.SelectedEnv)
                {
                    // Only QA uses the test token name. Every other value, including unlisted
                    // ones, gets "TALDEREN".
                    case TALDERENBackend.QA: return "QTST";
                    case TALDERENBackend.PRODUCTION:
                    case TALDERENBackend.CUSTOM:
                    default:
                        return "TALDEREN";
                }
            }
        }

        internal string CurrentHost
        {
            get
            {
                // Unlike RequestStarter, any backend other than QA or CUSTOM falls back to the
                // production host instead of throwing, and CUSTOM returns the configured domain as
                // stored.
                switch (CurrentBackend)
                {
                    case TALDERENBackend.QA: return QA_HOST;
                    case TALDERENBackend.CUSTOM: return _sdkSettings.CustomDomain;
                }

                return PROD_HOST;
            }
        }


        internal string CurrentMaintenanceHost
        {
            get
            {
                // Only QA has its own maintenance host, CUSTOM and all other values get the
                // production one, and both values end in a slash.
                switch (CurrentBackend)
                {
                    case TALDERENBackend.QA: return "qa1.gameplatform.example/";
                    default: return "games.gameplatform.example/";
                }

            }
        }
    }
}
