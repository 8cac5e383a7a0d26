/*
 * Acts as the static entry point of the SDK. It holds shared state such as active user sessions,
 * SDK and game state, cached images, and the UI and listener objects, along with validation
 * constants and platform checks. Public calls like DisplayRewardWarning and OpenLoginWindow first
 * run CheckForNeededInjections. That method lazily creates the UI, a listener GameObject with its
 * listener components, and the graph manager, and recreates any of them that were destroyed.
 * InitializeAsync runs once: it fetches game info, bug report data, rewards, leaderboards and
 * balance through TALDERENGame in a fixed order, then raises OnInitialized. SwitchUITheme rebuilds
 * the UI object when the theme changes.
 */
using LANMERIA.UnityObjects;
using LANMERIA.UnityObjects.TALDERENListeners;
using LANMERIA.Users;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LANMERIA.Communication;
using LANMERIA.Configurations;
using System.Diagnostics.CodeAnalysis;
using LANMERIA.Monitoring;
using Cysharp.Threading.Tasks;

#nullable enable
namespace LANMERIA
{
    /// <summary>
    /// Provides access to main functionalities of TALDEREN SDK
    /// </summary>
    public static class TALDEREN
    {
        /// <summary>
        /// Null until something assigns it; MaybeNull tells nullable analysis that reads may yield
        /// null even though the declared type is non-nullable.
        /// </summary>
        [MaybeNull]
        internal static Dictionary<string, Texture2D> CachedImages;

        public const string SDK_VERSION = "0.9.8.1";
        public const string SDK_VERSION_STATE = "alpha";
        
        internal static TALDERENMonitoring.SDKVersionState SDKVersionState = TALDERENMonitoring.SDKVersionState.UptoDateVersion;
        internal static TALDERENMonitoring.MaintenanceResponse MaintenanceState;
        
        internal const int UPDATE_INTERVAL = 20;

        internal const string NOT_INITIALIZED_MESSAGE =
            "TALDEREN SDK wasn't initialized\n" +
            "You need to do it manually by calling TALDEREN.Initialize if no one logs in";

        internal const float WALLET_WINDOW_EXPIRATION_TIME = 120f;
        internal const float SENSOR_POLL_TIME_INTERVAL = 5f;

        /// <summary>
        /// Accepts 4 to 20 characters drawn only from ASCII letters, digits and dots, so "abc.12"
        /// passes while "abc" (too short) and "ab_cd" (underscore) fail.
        /// </summary>
        internal const string USERNAME_REGEX = "^[a-z0-9A-Z\\.]{4,20}$";
        /// <summary>
        /// The lookaheads demand at least one digit, one lowercase and one uppercase letter, and
        /// \S{6,64} limits the whole string to 6–64 non-whitespace characters; "Abc123" passes,
        /// while "abc123" (no uppercase) and "Abc 123" (space) fail.
        /// </summary>
        internal const string PASSWORD_REGEX =
            @"^(?=.*\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[a-zA-Z])\S{6,64}$";

        internal const string PASSWORD_INVALID_MESSAGE =
            @"Password must have between 6 and 64 characters, uppercase and lowercase letters, one number and no whitespaces";

        internal const string PACKAGE_LOCATION = "Packages/com.fenvenix.lanmeria";
        internal const string RESOURCE_LOCATION = "Assets";

        internal static QUDOUI? CurrentQUDOUI;

        /// <summary>
        /// Single GameObject that carries the Wombat and URI listener components, plus the HTTP
        /// listener on editor or desktop, all added in CheckForNeededInjections.
        /// </summary>
        static GameObject? _talderenListenerGO;
        static TALDERENWombatListener? _currentTALDERENWombatListener;
        static TALDERENHttpListener? _currentTALDERENHttpListener;
        static QUDOURIListener? _currentQUDOURIListener;

        /// <summary>
        /// Set by CheckForClones, so that step runs only on the first CheckForNeededInjections
        /// call.
        /// </summary>
        static bool _checkedForClones;

        internal static TALDERENGraphManager? CurrentGraphManager;

        /// <summary>
        /// Null until something fills it; GetActiveUserSession treats the first entry as the active
        /// user.
        /// </summary>
        internal static List<TALDERENUser>? ActiveSessions;

        public static event Action? OnInitialized;

        private static TALDERENState _state = TALDERENState.IDLE;
        
        private static bool _isIdle = false;
        private static GameState _currentGameState;
        private static DateTime _lastTimeSetToIdle;

        /// <summary>
        /// Every assignment of IDLE, even when the state is already IDLE, stamps _lastTimeSetToIdle
        /// with the current UTC time; other values leave the stamp untouched.
        /// </summary>
        public static GameState CurrentGameState
        {
            get => _currentGameState;
            set
            {
                if (value == GameState.IDLE)
                {
                    _lastTimeSetToIdle = DateTime.UtcNow;
                }
                _currentGameState = value;
            }
        }

        public static TALDERENState State
        {
            get => _state;
            internal set
            {
                _state = value;
                if(value == TALDERENState.IDLE && !_isIdle)
                    _isIdle = true;
                else if(_isIdle)
                    _isIdle = false;
            }
        }

        public static bool Initialized { get; internal set; }

        /// <summary>
        /// Null before CheckForNeededInjections has run, and on any platform other than editor or
        /// desktop, because that method adds the HTTP listener only there.
        /// </summary>
        internal static TALDERENHttpListener? HttpListener => _currentTALDERENHttpListener;

        internal static bool IsEditorOrDesktop => Application.isEditor || IsDesktop;
        internal static bool IsMobile => Application.platform == RuntimePlatform.Android ||
                                         Application.platform == RuntimePlatform.IPhonePlayer;

        internal static bool IsWebGL
        {
            get
            {
                // In the editor, the isGameCreate configuration flag forces a non-WebGL answer;
                // otherwise the running platform decides.
                if (Application.isEditor)
                {
                    if (TALDERENConfigurations.Instance.isGameCreate == true)
                    {
                        return false;
                    }
                    else
                    {
                        return Application.platform == RuntimePlatform.WebGLPlayer;
                    }
                }
                else
                {
                    return Application.platform == RuntimePlatform.WebGLPlayer;
                }
            }
        }

        internal static bool IsTelegram
        {
            get
            {
                // In the editor only the configured layout counts, so the Telegram layout can be
                // tried without a WebGL build; players must also be running as WebGL.
                if (Application.isEditor)
                {
                    return TALDERENConfigurations.Instance.CurrentLayout == TALDERENLayout.TELEGRAM;
                }
                else
                {
                    return Application.platform == RuntimePlatform.WebGLPlayer &&
                           TALDERENConfigurations.Instance.CurrentLayout == TALDERENLayout.TELEGRAM;
                }
            }
        }

        private static bool IsDesktop => Application.platform == RuntimePlatform.WindowsPlayer ||
                                         Application.platform == RuntimePlatform.OSXPlayer ||
                                         Application.platform == RuntimePlatform.LinuxPlayer ||
                                         Application.platform == RuntimePlatform.WSAPlayerX64 ||
                                         Application.platform == RuntimePlatform.WSAPlayerX86 ||
                                         Application.platform == RuntimePlatform.WSAPlayerARM;

        internal static string[]? BugCategories { get; private set; }

        /// <summary>
        /// Displays a reward warning to players without account
        /// because their high scores will not be eligible to rewards
        /// </summary>
        public static void DisplayRewardWarning()
        {
            // Makes sure the UI object exists before the static warning is shown.
            CheckForNeededInjections();

            QUDOUI.Warn("Highscores prior to TALDEREN won't give you any reward");
        }

        public static TALDERENUser? GetActiveUserSession()
        {
            // Returns null both when the list was never created and, through FirstOrDefault, when
            // it is empty.
            if (ActiveSessions == null)
                return null;

            return ActiveSessions.FirstOrDefault();
        }

        internal static TALDERENUser[]? GetActiveSessions()
        {
            // Returns a copy, so changes to the array do not alter ActiveSessions; a null or empty
            // list logs an error and yields null.
            if (ActiveSessions != null && ActiveSessions.Count > 0)
                return ActiveSessions.ToArray();

            TALDERENUtils.PrintError("No sessions are currently active!");
            return null;
        }

        /// <summary>
        /// Opens the login window for users to login with a `callback action` 
        /// </summary>
        /// <param name="onLoggin">An `Action` that will be invoked with the logged user is in</param>
        public static void OpenLoginWindow(Action<TALDERENUser?>? onLoggin)
        {
            // The requester and the UI with its listeners must exist before the login window
            // opens, so both are prepared first.
            TALDERENRequesterHandler.InitializeRequester();
            CheckForNeededInjections();

            TALDERENUtils.OpenTALDERENLoginWindow(onLoggin);
        }

        /// <summary>
        /// Starts the async initialization without awaiting it, so this returns as soon as the
        /// first request is pending; OnInitialized signals completion.
        /// </summary>
        internal static void Initialize() => InitializeAsync();

        private static async Task InitializeAsync()
        {
            // The flag is set before any request runs, so a second call made while the fetches are
            // still in progress also gets the already-initialized warning.
            if (!Initialized)
                Initialized = true;
            else
            {
                TALDERENUtils.PrintWarning("TALDEREN SDK is already initialized!");
                return;
            }

            // The result is stored in TALDERENGame.GameInfo and the return value is not used here;
            // a failed fetch only logs, and the sequence continues.
            await TALDERENGame.GetGameInfo();

            await TALDERENGame.GetBugReportStatus();
            await GetBugReportCategories();
            await TALDERENGame.GetGameAchievementsAsync();
            // Highscores must load before leaderboards, because GetGameLeaderboardsAsync requests
            // one leaderboard per loaded highscore alias. Achievements and highscores must also
            // precede the balance check, whose notifications depend on HasRewards.
            await TALDERENGame.GetGameHighscoresAsync();
            await TALDERENGame.GetGameProductsAsync();
            await TALDERENGame.GetGameLeaderboardsAsync();
            await TALDERENGame.GetGameBalanceAsync();

            // Initializes the IGA requester against the backend chosen in configuration, after all
            // game data has been requested.
            await IGARequester.Initialize(TALDERENConfigurations.Instance.SelectedBackend);

            // Subscriber exceptions are caught and logged, so one failing handler does not escape
            // from the initialization task.
            try
            {
                OnInitialized?.Invoke();
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError($"There was an error when invoking the 'OnInitialized' event!\n{e.Message}\n{e.StackTrace}");
            }
        }

        private static async Task GetBugReportCategories()
        {
            // Requests the category list with GET and no body.
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string[]>("game/bugspotting/categories", null,
                Data.RestMethodType.GET, TALDERENState.CHECKING_BUG_REPORT_STATUS, true);

            if(response is { Success: true })
            {
                // A successful response without data keeps the previous BugCategories.
                if (response.Data != null) BugCategories = response.Data;
            }
            else
            {
                TALDERENUtils.PrintError(response.ErrorMessage);
            }
        }
        
        internal static void CheckForNeededInjections()
        {
            // Unity's overloaded null check treats a destroyed object as null, so a UI destroyed
            // elsewhere is recreated here, always with the light theme.
            if (!CurrentQUDOUI) CurrentQUDOUI = TALDERENUtils.CreateUI(QUDOUI.UITheme.LIGHT);

            if (CurrentQUDOUI == null) TALDERENUtils.PrintError("Couldn't create the TALDEREN UI object!");

            // The shared listener GameObject is created first because each AddComponent call below
            // dereferences it.
            if (!_talderenListenerGO) _talderenListenerGO = TALDERENUtils.CreateTALDERENListener();

            if (!_currentTALDERENWombatListener)
                _currentTALDERENWombatListener = _talderenListenerGO!.AddComponent<TALDERENWombatListener>();

            if (!_currentQUDOURIListener)
                _currentQUDOURIListener = _talderenListenerGO!.AddComponent<QUDOURIListener>();

            // The HTTP listener is added only in the editor or in desktop players.
            if (!_currentTALDERENHttpListener && IsEditorOrDesktop)
                _currentTALDERENHttpListener = _talderenListenerGO!.AddComponent<TALDERENHttpListener>();

            if (!CurrentGraphManager)
            {
                CurrentGraphManager = TALDERENUtils.CreateGraphManager();

                // The graph manager's parent object is deactivated right after creation, which
                // keeps the graph hidden until something activates it.
                CurrentGraphManager!.transform.parent!.gameObject.SetActive(false);

                if (CurrentGraphManager == null)
                    TALDERENUtils.PrintError("Couldn't create the TALDEREN Graph Manager object!");
            }

            if (!_checkedForClones)
                CheckForClones();
        }
        
        internal static void SwitchUITheme(QUDOUI.UITheme theme, TALDERENUser? portUser = null)
        {
            // Returns immediately when QUDOUI reports a desktop UI; otherwise it acts only when a
            // UI exists and its theme differs from the requested one.
            if (QUDOUI.IsDesktopUI)
                return;

            if (CurrentQUDOUI && QUDOUI.CurrentUITheme != theme)
            {
                // Open windows are closed and the old object is destroyed immediately rather than
                // at frame end, so it is gone before the replacement is created.
                CurrentQUDOUI!.CloseAll();
                UnityEngine.Object.DestroyImmediate(CurrentQUDOUI.gameObject);

                CurrentQUDOUI = TALDERENUtils.CreateUI(theme);

                if (CurrentQUDOUI == null) TALDERENUtils.PrintError("Couldn't create the TALDEREN UI object!");

                // When a user is passed, their profile is reopened on the new UI, plus the bug
                // reporter when the game has bug reports enabled and the debug button is
                // configured.
                if (portUser != null)
                {
                    portUser.OpenProfile();

                    if (TALDERENGame.HasBugReportEnabled && TALDERENConfigurations.Instance.UseDebugButton)
                        QUDOUI.OpenBugReporter(portUser);
                }
            }
        }

        /// <summary>
        /// Only records that the check ran; nothing else is inspected.
        /// </summary>
        private static void CheckForClones() => _checkedForClones = true;
    }
}
