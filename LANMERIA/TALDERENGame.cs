/*
 * Fetches and caches per-game data from the TALDEREN backend: game info, achievements, highscores,
 * products, leaderboards, top players, game balance, bug report settings and the game image. Each
 * fetch goes through TALDERENRequesterHandler, with leaderboards sending one request per highscore
 * alias. On success it refills its cache in place or replaces its property; a failure is logged
 * and leaves earlier data. The public getters and lookups read only these caches, so they report
 * nothing until the fetches run. A separate path loads an RSA key from a Resources text asset and
 * encrypts tokens or JSON-serialized parameters with it.
 */
using System;
using UnityEngine;
using LANMERIA.Communication;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using LANMERIA.Configurations;
using LANMERIA.Data;
using LANMERIA.Serializers;
using LANMERIA.UnityObjects;
using Random = System.Random;
using Cysharp.Threading.Tasks;

#nullable enable
namespace LANMERIA
{
    /// <summary>
    /// Main class to interact with the TALDEREN API in terms of type of game
    /// </summary>
    public static class TALDERENGame
    {
        /// <summary>
        /// Starts as an empty list and is refilled in place by GetGameAchievementsAsync, so
        /// references handed out by Achievements see later updates.
        /// </summary>
        private static List<AchievementList> _achievements = new List<AchievementList>();
        /// <summary>
        /// Also starts empty and is refilled in place; GetGameLeaderboardsAsync reads its aliases,
        /// so it must be loaded first.
        /// </summary>
        private static List<HighscoreList> _highscores = new List<HighscoreList>();
        /// <summary>
        /// Stays null until the first successful product fetch, which is why Products can return
        /// null.
        /// </summary>
        private static List<Product>? _products;
        /// <summary>
        /// Created on the first GetGameLeaderboardsAsync call and keyed by highscore alias; while
        /// it is null, GetLeaderboard treats the SDK as not initialized.
        /// </summary>
        private static Dictionary<string, LeaderboardEntry[]> _leaderboards;
        private static List<TALDERENMostEffectivePlayer>? _mostEffectivePlayers;

        /// <summary>
        /// Cached RSA provider built by GetGameKey from the bundled identifier resource; null until
        /// the first load, or when that resource is missing.
        /// </summary>
        private static RSACryptoServiceProvider? _gameKey;

        internal static Dictionary<string, LeaderboardEntry[]> Leaderboards => _leaderboards;

        internal static bool HasBugReportEnabled { get; private set; }

        internal static float MinBugReportReward { get; private set; }
        internal static float MaxBugReportReward { get; private set; }
         
        internal static string GameName
        {
            get
            {
                var name = "";
                // Prefers DisplayName and falls back to Name when DisplayName is null or empty, so
                // DisplayName "" with Name "space_run" yields "space_run"; an empty string is
                // returned while GameInfo is not loaded.
                if (GameInfo != null)
                {
                    name = String.IsNullOrEmpty(GameInfo.DisplayName) ? GameInfo.Name : GameInfo.DisplayName;
                }

                return name;
            }
        }

        internal static GameInfo? GameInfo { get; private set; }

        internal static double GameBalance { get; private set; }
        internal static string GameBalanceString { get; private set; }
        internal static bool GameHasLowBalance { get; private set; }
        /// <summary>
        /// True at zero or below, which includes the default 0 before any balance has been fetched.
        /// </summary>
        internal static bool GameHasNoBalance => GameBalance <= 0;

        internal static Sprite? GameImage { get; private set; }

        /// <summary>
        /// True once at least one achievement or highscore is loaded; GetGameBalanceAsync skips its
        /// balance notifications without it.
        /// </summary>
        internal static bool HasRewards => _achievements.Count > 0 || _highscores.Count > 0;
        
        /// <summary>
        /// Raised with the server's low-balance flag when the balance turns low;
        /// GetGameBalanceAsync catches and logs any exception a handler throws.
        /// </summary>
        public static System.Action<bool>? OnLowGameBalance;
        public static System.Action? OnRecoverFromLowGameBalance;

        /// <summary>
        /// Returns a list of all achievements of the current game
        /// </summary>
        public static List<AchievementList>? Achievements
        {
            get
            {
                // Hands out the shared cached list itself, which is empty until achievements have
                // been fetched.
                if (_achievements != null) return _achievements;
                if (!TALDEREN.Initialized) TALDERENUtils.PrintError(TALDEREN.NOT_INITIALIZED_MESSAGE);

                return null;
            }
        }

        /// <summary>
        /// Returns a list of all highscores of the current game
        /// </summary>
        public static List<HighscoreList>? Highscores
        {
            get
            {
                if (_highscores != null) return _highscores;
                if (!TALDEREN.Initialized) TALDERENUtils.PrintError(TALDEREN.NOT_INITIALIZED_MESSAGE);

                return null;
            }
        }

        /// <summary>
        /// Returns a list of all products of the current game
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public static List<Product>? Products
        {
            get
            {
                // Returns null before the first successful product fetch, and also logs the
                // not-initialized message when the SDK has not been initialized.
                if (_products != null) return _products;
                if (!TALDEREN.Initialized) TALDERENUtils.PrintError(TALDEREN.NOT_INITIALIZED_MESSAGE);

                return null;
            }
        }

        public static List<TALDERENMostEffectivePlayer> TopPlayers
        {
            get
            {
                // Filled only by GetGameMostEffectivePlayersAsync, which TALDEREN's
                // InitializeAsync does not call, so this stays null until that fetch succeeds.
                if (_mostEffectivePlayers != null) return _mostEffectivePlayers;
                if (!TALDEREN.Initialized) TALDERENUtils.PrintError(TALDEREN.NOT_INITIALIZED_MESSAGE);

                return null;
            }
        }

        /// <summary>
        /// Sends a notification to the visual layout on player machines that notifies them that they could've won
        /// TALDEREN based on the score they had in the previous session but couldn't have because they weren't logged in
        /// </summary>
        /// <param name="highscoreAlias">The alias of the highscore</param>
        /// <param name="score">The reference score to calculate</param>
        public static void NotifyMissedTALDEREN(string highscoreAlias, float score)
        {
            // The alias is checked first so that Find below always has a match; an unknown alias
            // logs an error and sends no notification.
            if (Highscores.Count(x => x.Alias == highscoreAlias) == 0)
            {
                TALDERENUtils.PrintError($"No highscore with alias |{highscoreAlias}| found!", null, "[TALDEREN GAME]");
                return;
            }

            var highscoreReference = Highscores.Find(x => x.Alias == highscoreAlias);
            // The possible reward is score times the highscore's coefficient, capped at its pot: a
            // score of 200 with coefficient 0.5 gives 100, which is shown as 80 when the pot is
            // 80.
            var possiblereward = score * highscoreReference.Coefficient;

            // Clicking the notification opens the login window without a callback.
            TALDERENNotificationManager.AddNotification(NotificationType.NORMAL,
                $"Click to Login",
                $"You could've earned {(possiblereward > highscoreReference.Pot ? highscoreReference.Pot : possiblereward)} TALDEREN",
                5f,
                onClickAction: () => TALDEREN.OpenLoginWindow(null));
        }

        /// <summary>
        /// Get the leaderboard that contains entries for the associated highscore list
        /// </summary>
        /// <param name="highscoreAlias">The alias of the highscore</param>
        /// <returns>The array of items that make up the leaderboard</returns>
        public static LeaderboardEntry[] GetLeaderboard(string highscoreAlias)
        {
            // An empty array comes back in three cases: leaderboards never fetched (error), an
            // alias with no highscore (error), or a known alias with no stored entries (warning).
            // Otherwise the stored array itself is returned.
            if (_leaderboards == null)
            {
                TALDERENUtils.PrintError(TALDEREN.NOT_INITIALIZED_MESSAGE, null, "[TALDEREN GAME]");
                return Array.Empty<LeaderboardEntry>();
            }

            if (_highscores.Count(x => x.Alias == highscoreAlias) == 0)
            {
                TALDERENUtils.PrintError($"There's no highscore with alias: |{highscoreAlias}| in order to get it's leaderboard", null, "[TALDEREN GAME]");
                return Array.Empty<LeaderboardEntry>();
            }

            if (_leaderboards.ContainsKey(highscoreAlias))
                return _leaderboards[highscoreAlias];
            
            TALDERENUtils.PrintWarning($"The leaderboard for the highscore: |{highscoreAlias}| has no entries yet!", null, "[TALDEREN GAME]");
            return Array.Empty<LeaderboardEntry>();
        }
        
        public static bool HasAchievement(string achievementAlias)
        {
            // Linear search by alias over the cached list, which returns false before achievements
            // are fetched.
            return _achievements.Any(achivement => achivement.Alias == achievementAlias);
        }
        
        public static bool HasHighscore(string highscoreAlias)
        {
            return _highscores.Any(highscore => highscore.Alias == highscoreAlias);
        }

        internal static async UniTask GetGameAchievementsAsync()
        {
            // The app ID is sent as a JSON body with POST; the highscore and product fetches below
            // use the same body.
            var requestData = new Dictionary<string, object>
            {
                { "appID", TALDERENConfigurations.Instance.AppID }
            };

            var result = await TALDERENRequesterHandler.Instance.CreateRequestAsync<AchievementList[]>("game/achievement/list",
                TALDERENJson.Serialize(requestData),
                RestMethodType.POST, TALDERENState.GETTING_ACHIEVEMENTS);

            if (result.Success)
            {
                // Cleared and refilled rather than replaced, so existing references to the list
                // stay valid; the same pattern is used for highscores, products and top players.
                _achievements ??= new List<AchievementList>();
                _achievements.Clear();
                _achievements.AddRange(result.Data);
            }
            else
            {
                TALDERENUtils.PrintError(result.ErrorMessage);
            }
        }

        internal static async UniTask GetGameHighscoresAsync()
        {
            var requestData = new Dictionary<string, object>
            {
                { "appID", TALDERENConfigurations.Instance.AppID }
            };

            var result = await TALDERENRequesterHandler.Instance.CreateRequestAsync<HighscoreList[]>("game/highscore/list",
                TALDERENJson.Serialize(requestData),
                RestMethodType.POST, TALDERENState.GETTING_HIGHSCORES);

            if (result.Success)
            {
                _highscores ??= new List<HighscoreList>();
                _highscores.Clear();
                _highscores.AddRange(result.Data);
            }
            else
            {
                TALDERENUtils.PrintError($"Response from the server invalid on getting Highscore | Error message : {result.ErrorMessage}", null, "[TALDEREN GAME]")
                ;
            }
        }

        internal static async UniTask GetGameProductsAsync()
        {
            var requestData = new Dictionary<string, object>
            {
                { "appID", TALDERENConfigurations.Instance.AppID }
            };

            var result = await TALDERENRequesterHandler.Instance.CreateRequestAsync<Product[]>("game/product/list",
                TALDERENJson.Serialize(requestData),
                RestMethodType.POST, TALDERENState.GETTING_PRODUCTS);

            if (result.Success)
            {
                _products ??= new List<Product>();
                _products.Clear();
                _products.AddRange(result.Data);
            }
            else
            {
                TALDERENUtils.PrintError($"Response from the server invalid on getting the game product | Error message : {result.ErrorMessage}", null, "[TALDEREN GAME]");
            }
        }

        internal static async UniTask GetGameLeaderboardsAsync()
        {
            // Created before any request, so GetLeaderboard can tell leaderboards that were
            // fetched but are empty from leaderboards that were never fetched.
            if (_leaderboards == null)
            {
                _leaderboards = new Dictionary<string, LeaderboardEntry[]>();
            }

            if(_highscores == null)
            {
                TALDERENUtils.PrintError("Can't get leaderboards if highscore table is null!", null, "[TALDEREN GAME]");
                return;
            }
            
            // With no highscores there is nothing to request, and the empty dictionary stays.
            if (_highscores.Count == 0)
                return;

            // Requests run one after another, each awaited before the next alias is sent.
            foreach (var highscore in _highscores)
            {
                var requestData = new Dictionary<string, object>
                {
                    { "appID", TALDERENConfigurations.Instance.AppID },
                    { "alias", highscore.Alias }
                };

                var result = await TALDERENRequesterHandler.Instance.CreateRequestAsync<LeaderboardEntry[]>("game/highscore/leaderboard",
                    TALDERENJson.Serialize(requestData),
                    RestMethodType.POST, TALDERENState.GETTING_LEADERBOARDS);

                // A failed request, or one without data, leaves that alias's earlier entry
                // untouched and logs nothing.
                if (result.Success)
                {
                    if (result.Data != null)
                    {
                        // Existing aliases are overwritten and new ones are added, so repeated
                        // fetches refresh entries without duplicate-key exceptions.
                        if (_leaderboards.ContainsKey(highscore.Alias))
                        {
                            _leaderboards[highscore.Alias] = result.Data;
                        }
                        else
                        {
                            _leaderboards.Add(highscore.Alias, result.Data);
                        }
                    }
                }
            }
        }

        internal static async UniTask GetGameMostEffectivePlayersAsync()
        {
            // Uses GET with the app name in the query string instead of a JSON body.
            var result = await TALDERENRequesterHandler.Instance.CreateRequestAsync<TALDERENTopPlayers>($"game/topplayers?game={TALDERENConfigurations.Instance.AppName}",
                null,
                RestMethodType.GET, TALDERENState.GETTING_PRODUCTS);

            if (result.Success)
            {
                _mostEffectivePlayers ??= new List<TALDERENMostEffectivePlayer>();
                _mostEffectivePlayers.Clear();
                _mostEffectivePlayers.AddRange(result.Data.MostEffectivePlayers);
            }
            else
            {
                TALDERENUtils.PrintError($"Response from the server invalid on getting the most effective players | Error message : {result.ErrorMessage}", null, "[TALDEREN GAME]");
            }
        }

        internal static async UniTask GetGameBalanceAsync()
        {
            var result = await TALDERENRequesterHandler.Instance.CreateRequestAsync<TALDERENGameBalanceStatus>($"game/balance?game={TALDERENConfigurations.Instance.AppName}",
                null,
                RestMethodType.GET, TALDERENState.CHECKING_GAME_INFO);

            if (result.Success)
            {
                var statusResult = result.Data;
                
                // The balance arrives as a string; it is parsed into GameBalance and reformatted
                // for display.
                GameBalance = TALDERENUtils.ParseStringValue(statusResult.Balance);
                GameBalanceString = TALDERENUtils.FormatValue(GameBalance);

                // Compares the server flag with the stored one so that only changes trigger
                // anything. Entering low balance adds a warning and raises OnLowGameBalance;
                // leaving it adds a restored notice and raises OnRecoverFromLowGameBalance.
                if (statusResult.HasLowBalance && !GameHasLowBalance)
                {
                    // Without rewards the method returns here, before GameHasLowBalance is
                    // updated, so the stored flag keeps its previous value.
                    if(!HasRewards)
                        return;
                    
                   TALDERENNotificationManager.AddNotification(NotificationType.WARNING_1, "Low Game Funds", "Highscore and " +
                        "Achievements rewards may be suspended soon", -1f);

                   try
                   {
                       OnLowGameBalance?.Invoke(statusResult.HasLowBalance);
                   }
                   catch (Exception e)
                   {
                       TALDERENUtils.PrintError($"An error occurred when invoking 'OnLowGameBalance' action!\n{e.Message}\n{e.StackTrace}", null, "[TALDEREN GAME]");
                   }
                }

                if (GameHasLowBalance && !statusResult.HasLowBalance)
                {
                    if(!HasRewards)
                        return;
                    
                    TALDERENNotificationManager.AddNotification(NotificationType.WARNING_1, "Game Funds Restored", "Highscore and " +
                                                                                                              "Achievements rewards will no longer be suspended", -1f);
                    
                    try
                    {
                        OnRecoverFromLowGameBalance?.Invoke();
                    }
                    catch (Exception e)
                    {
                        TALDERENUtils.PrintError($"An error occurred when invoking 'OnRecoverFromLowGameBalance' action!\n{e.Message}\n{e.StackTrace}", null, "[TALDEREN GAME]");
                    }
                    
                    
                }
                
                // Stored last, so the checks above compare against the previous value.
                GameHasLowBalance = statusResult.HasLowBalance;

            }
            else
            {
                TALDERENUtils.PrintError($"Response from the server invalid on getting the game balance | Error message : {result.ErrorMessage}", null, "[TALDEREN GAME]");
            }
        }

        internal static async UniTask GetBugReportStatus()
        {
            var requestData = new Dictionary<string, object>
            {
                { "appID", TALDERENConfigurations.Instance.AppID }
            };

            var result = await TALDERENRequesterHandler.Instance.CreateRequestAsync<GameBugReportStatus>(
                "game/bugspotting/state",
                TALDERENJson.Serialize(requestData), RestMethodType.POST,
                TALDERENState.CHECKING_BUG_REPORT_STATUS);

            if (result.Success)
            {
                // A successful response without data keeps the previous reward range and enabled
                // flag.
                if (result.Data != null)
                {
                    MinBugReportReward = result.Data.MinReward;
                    MaxBugReportReward = result.Data.MaxReward;

                    HasBugReportEnabled = result.Data.Active;
                }
            }
            else
            {
                TALDERENUtils.PrintError($"Response from the server invalid on getting the bug report status | Error message : {result.ErrorMessage}", null, "[TALDEREN GAME]");
            }
        }

        internal static async UniTask<GameInfo> GetGameInfo()
        {
            // Returns null on a failed response, on missing data or on an exception, logging each
            // case; GameInfo is set only on success, so a failure keeps any earlier value.
            try
            {
                var result = await TALDERENRequesterHandler.Instance.CreateRequestAsync<GameInfo>(
                    $"api/gameinfo?gamename={TALDERENConfigurations.Instance.AppName}", null, RestMethodType.GET,
                    TALDERENState.CHECKING_GAME_INFO);

                if (result.Success && result.Data != null)
                {
                    GameInfo = result.Data;
                    return result.Data;
                }

                TALDERENUtils.PrintError($"Error when getting game info! Error from server: {result.ErrorMessage}", null, "[TALDEREN GAME]");
                return null;
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError($"Internal error. Error: {e.Message}", null, "[TALDEREN GAME]");
                return null;
            }
        }

        internal static async UniTask<Sprite?> GetGameImage()
        {
            // A decoded sprite is cached, so only the first successful call goes to the network;
            // failures are not cached and are retried on the next call.
            if (GameImage != null) return GameImage;
            
            var requestData = new Dictionary<string, string>
            {
                { "gamename", TALDERENConfigurations.Instance.AppName }
            };

            var result = await TALDERENRequesterHandler.Instance.CreateSDKImageRequestAsync(
                "api/images/getbygame", requestData, RestMethodType.GET);

            if (result != null)
            {
                try
                {
                    // 2x2 is only a starting size; LoadImage resizes the texture to match the
                    // decoded image.
                    var image = new Texture2D(2, 2);
                    image.LoadImage(result);
                    // The sprite covers the whole texture, and its pivot Vector2.one is the
                    // top-right corner in normalized coordinates.
                    GameImage = Sprite.Create(image, new Rect(0f, 0f, image.width,  image.height), Vector2.one);

                    return GameImage;
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError(
                        $"There was an issue when decoding the image for game ({TALDERENConfigurations.Instance.AppName ?? "empty"})\n{e.Message}\n{e.StackTrace}", null, "[TALDEREN GAME]");
                }
            }

            // Reached when the request returned no bytes or when decoding threw.
            return null;
        }

        private static RSACryptoServiceProvider? GetGameKey(bool forceNewKeyLoad = false)
        {
            // The cached provider is reused unless a reload is forced.
            if (_gameKey != null && !forceNewKeyLoad) return _gameKey;

            // Reads the text asset named identifier from a Resources folder; missing or empty text
            // logs an error and returns null, leaving any cached key in place.
            var resourceFile = Resources.Load<TextAsset>("identifier");

            if (resourceFile == null || string.IsNullOrEmpty(resourceFile.text))
            {
                TALDERENUtils.PrintError("Game identifier not found! Error getting the build key game identifier!", null, "[TALDEREN GAME]");
                return null;
            }

            var gameKey = new RSACryptoServiceProvider();

            // The text is decoded from Base64 and imported as a CSP key blob; a malformed string
            // or blob throws out of this method.
            var key = Convert.FromBase64String(resourceFile.text);

            gameKey.ImportCspBlob(key);

            _gameKey = gameKey;

            return gameKey;
        }

        private static byte[] EncryptParams(params object[] parameters)
        {
            var gameKey = GetGameKey(false);

            // All parameters are serialized as one JSON array and encrypted as a single RSA block
            // with OAEP-SHA1, so the UTF-8 payload may be at most the key size in bytes minus 42;
            // with a 2048-bit key that is 256 - 42 = 214 bytes.
            var toEncrypt = TALDERENJson.Serialize(parameters);
            var toEncryptBytes = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

            return gameKey!.Encrypt(toEncryptBytes, RSAEncryptionPadding.OaepSHA1);
        }

        internal static byte[]? EncryptToken(string token, bool forceNewKeyLoad = false)
        {
            // Returns null when no key could be loaded; forceNewKeyLoad rereads the resource
            // first.
            var gameKey = GetGameKey(forceNewKeyLoad);

            if (gameKey == null)
                return null;

            var toEncryptBytes = System.Text.Encoding.UTF8.GetBytes(token);

            return gameKey.Encrypt(toEncryptBytes, RSAEncryptionPadding.OaepSHA1);
        }

        /// <summary>
        /// Base64 lets the ciphertext be carried as a string.
        /// </summary>
        internal static string EncryptParamsToBase64String(params object[] parameters) =>
            Convert.ToBase64String(EncryptParams(parameters));
    }
}
