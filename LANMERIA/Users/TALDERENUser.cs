/*
 * Holds one logged-in player's session. UserStart adds it to TALDEREN.ActiveSessions, opens a
 * socket and creates a Unity helper object, then runs a forced FullUpdate and picks a transaction
 * handler from the account flags that Refresh filled in. The helper's per-frame callback counts
 * clicks, touches and key presses and samples sensors, and its coroutine repeats a non-forced
 * FullUpdate every 20 real seconds. FullUpdate uses WindowState to choose which REST sections to
 * reload, and each section writes the matching property and raises OnUserUpdate. Game-facing calls
 * for achievements, highscores, purchases and transfers go through the reward manager or the
 * transaction handler. Logout cancels UserTokenSource, so most request methods return after their
 * await without writing state, and then InternalLogout tears the session down.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using Newtonsoft.Json.Linq;
using LANMERIA.Communication;
using System.Collections;
using System.Collections.Generic;
using LANMERIA.Configurations;
using LANMERIA.Data;
using LANMERIA.UnityObjects;
using LANMERIA.InputHandler;
using LANMERIA.UnityObjects.TALDERENWindows;
using LANMERIA.Exceptions;
using LANMERIA.Services.Rewards;
using LANMERIA.Serializers;
using LANMERIA.Sockets;
using LANMERIA.Wallets;
using LANMERIA.Monitoring;
using System.Linq;
using System.Reflection;
using System.Threading;
using Cysharp.Threading.Tasks;
using LANMERIA.Encryptation.Types;
using LANMERIA.Services.Transactions;
using LANMERIA.Services.UserManagement;

namespace LANMERIA.Users
{
    /// <summary>
    /// LoggedIn, Username, AccountName, Balance, UserCookie and UserTokenSource belong to
    /// TALDERENGenericUser. This class assigns them from server responses in Refresh and
    /// UpdateBalanceAsync.
    /// </summary>
    public class TALDERENUser : TALDERENGenericUser
    {
        /// <summary>
        /// This enum represents an increase's failure reason
        /// </summary>
        public enum IncreaseFailureReason
        {
            /// <summary>
            /// Each reason has an explicit number, so reordering or inserting members does not
            /// change the value a reason maps to.
            /// </summary>
            NONE = 0,
            INIT_INCREASE = 1,
            ENGINE_PAUSED = 2,
            NOT_ENOUGH_PLAYER_INTERACTION = 3,
            SERVER_ERROR = 4,
            DEVICE_DOESNT_HAVE_ACTIVE_SESSION = 5,
            GAME_IDLE = 6,
            APPLICATION_NOT_FOCUSED = 7
        }

        /// <summary>
        /// Delegate called when user fails to reach the backend either by SERVER ERRORS or Has internet connection issues
        /// </summary>
        public event Action OnUserLostConnection;

        /// <summary>
        /// Delegate called when user gets it's connection back 
        /// </summary>
        public event Action OnUserRegainedConnection;

        /// <summary>
        /// Delegate called once the user information is fetched from the backend.
        /// </summary>
        public event Action OnUserUpdate;

        /// <summary>
        /// Delegate called once the user gets logged onto the SDK Successfully.
        /// </summary>
        public event Action OnUserReady;

        /// <summary>
        /// Instance representing the websocket connection
        /// </summary>
        internal BaseSocket Socket { get; set; }

        /// <summary>
        /// Flag that says if the user uses Dark theme or not
        /// </summary>
        internal bool UseDarkTheme { get; set; }

        /// <summary>
        /// Delegate called when user is successfully logouts from our SDK
        /// </summary>
        public event Action OnUserLogout;

        /// <summary>
        /// Delegate called when user fails to report a game activity
        /// </summary>
        public event Action OnUserSessionLost;

        /// <summary>
        /// Delegate called when user session is regained after the user is currently in a valid game session
        /// </summary>
        public event Action OnUserSessionRegained;

        /// <summary>
        /// Delegate called when this user received TALDEREN on their account
        /// </summary>
        public event Action<TransactionHistory> OnTALDERENReceived;

        /// <summary>
        /// Delegate called when this user earned a new Achievement
        /// </summary>
        public event Action<AchievementList> OnAchievementReceived;

        /// <summary>
        /// Delegate called when this user earned a new Highscore
        /// </summary>
        public event Action<HighscoreList, double> OnHighscoreReceived;

        /// <summary>
        /// Delegate called when this user earned new reward
        /// </summary>
        public event Action<double> OnPendingRewardReceived;

        /// <summary>
        /// Action called when a network is grabbed (false means canceled and true means grabbing reward process was
        /// successful
        /// </summary>
        public event Action<bool> OnGrabbedPendingReward;

        /// <summary>
        /// Event emitted when ANY TALDEREN user login.
        /// </summary>
        public static event Action<TALDERENUser> OnAnyUserLoggedIn;

        /// <summary>
        /// Event emitted when ANY TALDEREN user logout.
        /// </summary>
        public static event Action<TALDERENUser> OnAnyUserLoggedOut;

        /// <summary>
        /// The player's image container
        /// </summary>
        public Sprite QRCode { get; private set; }

        /// <summary>
        /// Replaced only when UpdateBalanceHistoryAsync gets a successful, non-null response. It
        /// stays null until the first one arrives.
        /// </summary>
        internal UserBalanceHistory BalanceHistory;

        /// <summary>
        /// User percantage of available balance available for a stake in (0/100)f
        /// </summary>
        public float UsePercentage { get; private set; }

        /// <summary>
        /// The amount of pending NetworkReward to be grabbed by this player
        /// </summary>
        public double PendingReward { get; private set; }

        /// <summary>
        /// A ready to display string version of the user's pending reward
        /// </summary>
        public string StrPendingReward => TALDERENUtils.FormatValue(PendingReward);

        /// <summary>
        /// The history of transactions this player gotten trough his time playing the game
        /// </summary>
        public List<TransactionHistory> TransactionHistory { get; private set; }

        /// <summary>
        /// The collection of achievements this user has earned trough their usage
        /// </summary>
        public List<AchievementData> AchievementsUnlocked { get; private set; }

        /// <summary>
        /// The collection of highscores this user has logged trough their time playing
        /// </summary>
        public List<HighscoreData> Highscores { get; private set; }

        /// <summary>
        /// The collection of products available to this user. Used on the market to list all available products that
        /// this current user can buy.
        /// </summary>
        public List<ProductData> Products { get; private set; }

        /// <summary>
        /// The list of network rewards this user has earned trough their time playing
        /// </summary>
        public List<RewardHistory> NetworkRewardHistory { get; private set; }

        /// <summary>
        /// The user asset wallet service that holds the logic of collecting multiple assets for this player.
        /// </summary>
        public AssetWallet AssetWallet { get; private set; }

        /// <summary>
        /// Represents an user's touch count this value only increases if the user touch the screen or press a mouse
        /// button and resets every activity report
        /// </summary>
        internal int TouchCount;

        /// <summary>
        /// Represents an user's controller interaction count this value only increases if the user swap between control
        /// axis (left_stick or right_stick) or if the users press any gamepad/keyboard button. Resets every activity
        /// report.
        /// </summary>
        internal int ControllerInteractionCount;

        /// <summary>
        /// Flag that checks if this user has any notifications in field like capctha need or is suspended
        /// </summary>
        internal bool HasNotifications => NeedsCaptcha || IsSuspended || HasProfileNotifications;

        /// <summary>
        /// Flag that checks if this user has notification in the profile window
        /// </summary>
        internal bool HasProfileNotifications => CanSwitchSession;

        /// <summary>
        /// List that holds all the bugs reported by this user
        /// </summary>
        internal BugReported[] UserBugsReported { get; private set; }

        /// <summary>
        /// Reference to a game rivew posted (used when SHOW_REVIEW is set to true in the launch condigurations)
        /// </summary>
        internal GameReview Review { get; set; }

        /// <summary>
        /// Holds the time this user account got suspended
        /// </summary>
        internal DateTime SuspendedTimestamp { get; set; }

        /// <summary>
        /// Holds the time for how long this user got suspended for
        /// </summary>
        internal DateTime SuspendedExpiry { get; set; }

        /// <summary>
        /// Flag that says if an user is suspended or not (in timeout)
        /// </summary>
        internal bool IsSuspended => SuspendedExpiry - DateTime.UtcNow > TimeSpan.Zero;

        /// <summary>
        /// Flag that checks if an user its offline
        /// </summary>
        public bool IsOffline { get; private set; }

        /// <summary>
        /// Flag that checks if this user need's captcha or not.
        /// </summary>
        internal bool NeedsCaptcha
        {
            // OnActivityReport sets it when the server answers "Pending captcha validation". This
            // class only ever sets it to true, and it feeds HasNotifications.
            get;
            set;
        }

        /// <summary>
        /// Backing field for CurrentlyReporting. It is written only through the setter below, so
        /// the session events are raised on every assignment.
        /// </summary>
        private bool _currentlyReporting;
        internal bool CurrentlyReporting
        {
            get => _currentlyReporting;
            // Each assignment raises an event, even when the value does not change. Assigning true
            // twice raises OnUserSessionRegained twice.
            set
            {
                // true raises OnUserSessionRegained and false raises OnUserSessionLost. A handler
                // that throws is logged and does not stop the assignment.
                if (value == true)
#pragma warning disable CS0618 // Type or member is obsolete
                    try { OnUserSessionRegained?.Invoke(); } catch (Exception e) { PrintUserError("There was an error when invoking the 'OnUserSessionRegained'\n" + e.Message + "\n" + e.StackTrace); }
#pragma warning restore CS0618 // Type or member is obsolete
                else
#pragma warning disable CS0618 // Type or member is obsolete
                    try { OnUserSessionLost?.Invoke(); } catch (Exception e) { PrintUserError("There was an error when invoking the 'OnUserSessionLost'\n" + e.Message + "\n" + e.StackTrace); }
#pragma warning restore CS0618 // Type or member is obsolete

                // The value is stored after the event, so a handler that reads CurrentlyReporting
                // still sees the previous value.
                _currentlyReporting = value;
            }
        }
        /// <summary>
        /// Set by AskSessionSwitch and SessionChanged. It records the game session the server
        /// reported for this account.
        /// </summary>
        internal UserActiveGameSession ActiveGameSession;
        /// <summary>
        /// Set to true by SessionChanged when the active session belongs to another app or device.
        /// Through HasProfileNotifications it makes HasNotifications true.
        /// </summary>
        internal bool CanSwitchSession;
        /// <summary>
        /// Lets the first captcha notification bypass CAPTCHA_WARNING_EMIT_INTERVAL.
        /// OnActivityReport clears it after that notification.
        /// </summary>
        internal bool FirstTimeCaptcha = true;

        /// <summary>
        /// Starts true so the first GetImageAsync always fetches. Refresh sets it again when the
        /// server ImageID changes, and ChangeDetails sets it when a new image is chosen.
        /// </summary>
        private bool _requiresImgChange = true;

        /// <summary>
        /// Sums unscaled frame time. When the sum reaches 5 seconds it triggers PollSensorData and
        /// restarts from zero.
        /// </summary>
        private float _lastSensorUpdateTime;
        /// <summary>
        /// The Unity helper object created once by CreateUserHelper. Its per-frame, quit, pause and
        /// focus callbacks hold this user's input and socket logic.
        /// </summary>
        private TALDERENHelper _userHelper;
        /// <summary>
        /// The coroutines started on the helper, kept so that the quit handler and InternalLogout
        /// can stop them before the helper goes away.
        /// </summary>
        private List<Coroutine> _userRoutines;
        /// <summary>
        /// Unscaled time of the last successful activity report. UserStart sets it at login.
        /// </summary>
        private float _lastIncreaseTime;
        /// <summary>
        /// Once true, AskSessionSwitch returns at once, so each user object prompts for a session
        /// switch at most once.
        /// </summary>
        private bool _switchNotified;
        /// <summary>
        /// Links of the transaction list before the latest reload. UpdateLastTransactionsAsync uses
        /// its first entry to find which transactions are new.
        /// </summary>
        private List<string> _lastUpdateTransactionHistory;
        /// <summary>
        /// These one-shot flags stop the old-SDK and deprecated-version notices from repeating for
        /// this user object.
        /// </summary>
        private bool _warnedActivityFromOldVersion;
        private bool _warnedDeprecated;
        /// <summary>
        /// Both start at 0, so the 120-second throttle measures from application start. A failure
        /// at unscaled time 60 gets no generic notice, while one at 130 does.
        /// </summary>
        private float _lastCaptchaWarningEmitted;
        private float _lastIncreaseWarningEmitted;
        /// <summary>
        /// Both intervals are in seconds of Time.unscaledTime, so pausing or slowing game time does
        /// not stretch them.
        /// </summary>
        private const float CAPTCHA_WARNING_EMIT_INTERVAL = 300f;
        private const float INCREASE_WARNING_EMIT_INTERVAL = 120f;
        /// <summary>
        /// Sums of every 5-second gyroscope and gravity sample. UserStart sets both to zero.
        /// </summary>
        internal Vector3 _totalMovement;
        internal Vector3 _totalGravity;
        /// <summary>
        /// Mirrors the helper's OnAppPause flag. The same handler disconnects or reconnects the
        /// socket.
        /// </summary>
        internal bool _appPaused;
        
        /// <summary>
        /// Chosen by SetupTransactionHandler only after the forced update in UserStart. Until then
        /// it is null, and BuyProduct and SendTALDEREN depend on it.
        /// </summary>
        TransactionHandler _transactionHandler;
        IUserManagementService _userManagementService;
        RewardManager _rewardManager;
        /// <summary>
        /// Tells FullUpdate and LateUserUpdate which window sections to reload. With None, any
        /// non-forced update is refused by CheckIfCanUpdate.
        /// </summary>
        internal TALDERENWindowState WindowState;
        /// <summary>
        /// Makes OnUserReady fire only on the first LateUserUpdate.
        /// </summary>
        private bool _firstUserUpdate = true;
        
        /// <summary>
        /// Builds the services that need no server data. Socket, helper and transaction handler are
        /// created later by UserStart.
        /// </summary>
        internal TALDERENUser(SessionCookie cookie)
        {
            // Runs before any service is built from this user.
            TALDEREN.CheckForNeededInjections();
            
            _userManagementService = new DefaultUserManagement();
            
            UserCookie = cookie;
            // One token source per user. Logout cancels it, and the request methods below check it
            // after each await before they write any state.
            UserTokenSource = new CancellationTokenSource();
            TALDERENConfigurations.Instance.InitializeSettings();
            // The asset wallet and the reward manager get this user at construction. Logout and
            // the quit handler flush through them later.
            AssetWallet = new AssetWallet(this);
            
            _rewardManager = new DefaultRewardManager(this);
        }

        /// <summary>
        /// Returns false when the update is refused or Refresh fails, and true once the chosen
        /// sections have loaded. For example, a non-forced call with WindowState Profile runs
        /// Refresh, UpdateUserReviewAsync and GetImageAsync, and then raises OnUserUpdate.
        /// </summary>
        internal override async UniTask<bool> FullUpdate(bool forceUpdate = false)
        {
            // Waits for any socket reconnection attempt before checking whether an update is
            // allowed. It runs even when the update is then refused.
            await Socket.TryingToReconnectSocket();

            // A forced update skips CheckIfCanUpdate. This lets the login path in UserStart load
            // everything before any input has been counted.
            if (!forceUpdate)
                if (!CheckIfCanUpdate())
                    return false;

            try
            {
                // A failed Refresh (not logged in, token cancelled or server error) ends the
                // update before any section loads and before OnUserUpdate is raised.
                if (!await Refresh())
                    return false;

                // Each block loads only the section that the open window shows. forceUpdate loads
                // all of them, as UserStart does at login.
                if (WindowState == TALDERENWindowState.Rewards || forceUpdate)
                {
                    await UpdateAchievementsAsync();
                    await UpdateHighscoresAsync();
                }

                if (WindowState == TALDERENWindowState.Profile || forceUpdate)
                {
                    await UpdateUserReviewAsync();
                    await GetImageAsync();
                }

                if (WindowState == TALDERENWindowState.Products || forceUpdate)
                {
                    await UpdateProductsAsync();
                }

                if (WindowState == TALDERENWindowState.BugReport || forceUpdate)
                {
                    await TALDERENGame.GetBugReportStatus();
                }

                if (WindowState == TALDERENWindowState.BalanceTransfer || forceUpdate)
                {
                    await UpdateUserQrCodeAsync(256, false);
                    await TALDERENGame.GetGameBalanceAsync();
                    await UpdateBalanceHistoryAsync();
                }

                // OnUserUpdate is raised here with no try/catch around it, so a throwing handler
                // lands in the generic catch below and makes FullUpdate return false.
                OnUserUpdate?.Invoke();
                // LateUserUpdate is started without an await. FullUpdate returns true while the
                // balance, transaction and pending-reward requests are still running, and
                // LateUserUpdate raises OnUserUpdate again when they finish.
                LateUserUpdate(forceUpdate);
                return true;
            }
            catch (TooManySocketConnectTrysError e)
            {
                TALDERENUtils.PrintError("To many retries error message: " + e.Message, null, "[TALDEREN USER]");
                return false;
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError(e.Message, null, "[TALDEREN USER]");
                return false;
            }
        }

        /// <summary>
        /// Example: WindowState History, app focused and TouchCount 0 gives false. The 20-second
        /// loop then skips reloading until a click or touch is counted.
        /// </summary>
        private bool CheckIfCanUpdate()
        {
            if (WindowState == TALDERENWindowState.None || !Application.isFocused || TouchCount == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Second stage of FullUpdate. It loads the balance, transaction and pending-reward
        /// sections, sets the SDK state to IDLE, and raises OnUserReady once and OnUserUpdate every
        /// time.
        /// </summary>
        private async Task LateUserUpdate(bool forceUpdate = false)
        {
            if (WindowState == TALDERENWindowState.BalanceTransfer || forceUpdate)
            {
                await UpdateBalanceAsync();
            }

            if (WindowState == TALDERENWindowState.History || forceUpdate)
            {
                await UpdateLastTransactionsAsync();
            }

            if (WindowState == TALDERENWindowState.Rewards || forceUpdate)
            {
                await UpdatePendingRewardAsync();
            }

            // Set after the section requests above finish.
            TALDEREN.State = TALDERENState.IDLE;
            
            // dear future me the OnUserReady should only happen on the very 1st FullUpdate()
            if (_firstUserUpdate)
            {
                // The flag is cleared before the event is raised, so a handler that starts another
                // update cannot raise OnUserReady a second time.
                _firstUserUpdate = false;
                try { OnUserReady?.Invoke(); } catch (Exception e) { TALDERENUtils.PrintError("[TALDEREN INITIALIZE]" + e.Message + "/n" + e.StackTrace, null, "[TALDEREN USER]"); }
            }
            
            // Unlike the call in FullUpdate, this one is wrapped, so a throwing subscriber is only
            // logged.
            try { OnUserUpdate?.Invoke(); } catch (Exception e) { PrintUserError("[TALDEREN INITIALIZE UPDATE] " + e.Message + "/n" + e.StackTrace); }

        }

        /// <summary>
        /// Login sequence. The order matters: the socket must exist before the helper's pause,
        /// focus and quit handlers use it, and the forced update must fill in the account flags
        /// before SetupTransactionHandler reads them.
        /// </summary>
        internal override async UniTask UserStart()
        {
            await base.UserStart();

            // Resets the activity timestamp and the sensor sums, so a user object that logs in
            // again starts from zero.
            _lastIncreaseTime = Time.unscaledTime;
            _totalGravity = new Vector3();
            _totalMovement = new Vector3();

            // The shared list is created on first login.
            if (TALDEREN.ActiveSessions == null)
                TALDEREN.ActiveSessions = new List<TALDERENUser>();

            // The setter raises OnUserSessionRegained here, before the duplicate check below.
            CurrentlyReporting = true;
            // The same object can appear only once in ActiveSessions. A second UserStart on it
            // logs an error and returns before any socket or helper is created.
            if (!TALDEREN.ActiveSessions.Contains(this))
                TALDEREN.ActiveSessions.Add(this);
            else
            {
                TALDERENUtils.PrintError($"User {DisplayName} tried to log in twice, ignoring", null, "[TALDEREN USER]");
                return;
            }

            // Must come before CreateUserHelper, because the helper's quit, pause and focus
            // handlers call Socket.
            Socket = TALDERENSocketFactory.CreateSocket(this);

            CreateUserHelper();

            // On failure the login buttons leave their loading state and the user is logged out,
            // with the logout still reported to the backend.
            if (!await FullUpdate(true))
            {
                TALDERENLoginButton.SetAllLoadingState(false);
                Logout(null, "User start went wrong! Check logs for more information", false);
                return;
            }
            
            // This has to follow the forced update, because the choice of handler reads
            // IsMetakeepMerged and IsTALDERENManaged as filled in by Refresh.
            SetupTransactionHandler(IsTALDERENManaged);

            // async void: blockchain, requester and wallet setup run alongside the rest of this
            // method, which does not wait for them.
            OnUserStartUpdate();

            // Static event, so it fires for every subscriber no matter which user logged in. A
            // throwing subscriber is only logged.
            try { OnAnyUserLoggedIn?.Invoke(this); } catch (Exception e) { PrintUserError("Error when invoking 'OnAnyUserLoggedIn'!\n" + e.Message + "\n" + e.StackTrace); }

            // UseDarkTheme was just copied from the server by Refresh.
            TALDEREN.SwitchUITheme(UseDarkTheme ? QUDOUI.UITheme.DARK : QUDOUI.UITheme.LIGHT);

            // Notifications and the balance-limit warning use values that the forced update just
            // loaded.
            TALDERENUtils.CreateUserNotification(this);
            TALDERENUtils.WarnUserBalanceLimit(this);

            // If the SDK is not yet initialized, the bug reporter opens from OnTALDERENInitialized
            // once initialization completes. Otherwise it opens right away, under the same two
            // conditions.
            if (!TALDEREN.Initialized)
            {
                TALDEREN.OnInitialized += OnTALDERENInitialized;
                TALDEREN.Initialize();
            }
            else
            {
                if (TALDERENGame.HasBugReportEnabled && TALDERENConfigurations.Instance.UseDebugButton)
                    QUDOUI.OpenBugReporter(this);
            }
        }

        /// <summary>
        /// Raises OnAnyUserLoggedIn with null, so subscribers must accept a null user.
        /// </summary>
        internal static void SetUserNull()
        {
            OnAnyUserLoggedIn?.Invoke(null);
        }

        /// <summary>
        /// Loads blockchain data into the configuration and initializes IGARequester with the
        /// selected backend. On the DESKTOP and STEAM layouts it then loads asset wallet data.
        /// </summary>
        private async void OnUserStartUpdate()
        {
            var config = TALDERENConfigurations.Instance;
            // The configuration is set up from this result before IGARequester.Initialize reads
            // config.SelectedBackend.
            var result = await TALDERENRequesterHandler.Instance.RefreshBlockChainInfo(this);
            config.SetupBlockchainData(result);
            
            await IGARequester.Initialize(config.SelectedBackend);

            if (TALDERENConfigurations.Instance.CurrentLayout == TALDERENLayout.DESKTOP || TALDERENConfigurations.Instance.CurrentLayout == TALDERENLayout.STEAM)
            {
                await AssetWallet.FetchAssetWalletData();
                await AssetWallet.FetchAssetWalletData();
            }
        }

        /// <summary>
        /// One-shot handler subscribed by UserStart.
        /// </summary>
        private void OnTALDERENInitialized()
        {
            //Open Debug Window
            if (TALDERENGame.HasBugReportEnabled && TALDERENConfigurations.Instance.UseDebugButton)
                QUDOUI.OpenBugReporter(this);

            // Unsubscribes itself, so a later initialization does not reopen the reporter for this
            // user and the static event stops referring to it.
            TALDEREN.OnInitialized -= OnTALDERENInitialized;
        }

        /// <summary>
        /// Final step of InternalLogout. It removes this user from ActiveSessions, raises the
        /// logout events, sends queued rewards and closes the bug reporter.
        /// </summary>
        private void UserEnd()
        {
            // Guarded, so it is harmless if the user was never added, as when UserStart rejected a
            // duplicate.
            if (TALDEREN.ActiveSessions.Contains(this))
                TALDEREN.ActiveSessions.Remove(this);

            // The per-user event is raised before the static one. Each has its own try so a
            // throwing handler is only logged.
            try { OnUserLogout?.Invoke(); } catch (Exception e) { PrintUserError("Error when invoking 'OnUserLogout'!\n" + e.Message + "\n" + e.StackTrace); }
            try
            {
                OnAnyUserLoggedOut?.Invoke(this);
                _rewardManager.SendRewards();
            }
            catch (Exception e)
            {
                PrintUserError("Error when invoking 'OnAnyUserLoggedOut'!\n" + e.Message + "\n" + e.StackTrace);
            }

            // Closes the bug reporter whether or not either event handler threw.
            QUDOUI.CloseBugReporter();
        }

        /// <summary>
        /// Called by UpdatePendingRewardAsync with the increase only, not the new total.
        /// </summary>
        private void TALDERENUser_OnPendingRewardReceived(double receivedValue)
        {
            try { OnPendingRewardReceived?.Invoke(receivedValue); } catch (Exception e) { PrintUserError("There was an error when invoking the 'OnPendingRewardReceived' callback\n" + e.Message + "\n" + e.StackTrace, "[TALDEREN REWARD]"); }
        }

        private void TALDERENUser_OnPendingRewardReceivedFromZero()
        {
        }

        /// <summary>
        /// Shows a cancel or success notification and then raises OnGrabbedPendingReward with the
        /// same flag.
        /// </summary>
        private void TALDERENUser_OnPendingRewardGrabbed(bool success)
        {
            if (!success)
                TALDERENUtils.Notify(NotificationType.NORMAL, "Network Reward Canceled", $"User canceled grabbed reward!", 2);
            else
                TALDERENUtils.Notify(NotificationType.EARNED, "Network Reward", $"You grabbed the pending reward", 2);

            try { OnGrabbedPendingReward?.Invoke(success); } catch (Exception e) { PrintUserError("There was an error when invoking the 'OnPendingRewardGrabbed' callback\n" + e.Message + "\n" + e.StackTrace, "[TALDEREN REWARD]"); }
        }

        /// <summary>
        /// OnTALDERENReceived is always raised first. The notification is then skipped for
        /// network-reward memos, on the STEAM layout, or when notifyUser is false, which is what
        /// UpdateLastTransactionsAsync passes.
        /// </summary>
        private void TALDERENUser_OnTALDERENReceived(TransactionHistory transaction, bool notifyUser)
        {
            try { OnTALDERENReceived?.Invoke(transaction); } catch (Exception e) { PrintUserError("There was an error when invoking the 'OnTALDERENReceived' callback\n" + e.Message + "\n" + e.StackTrace, "[TALDEREN TRANSACTION]"); }
            // Matches any memo that contains this text, wherever it appears.
            if (transaction.Memo.Contains("Game network reward:")) return;
            if (TALDERENConfigurations.Instance.CurrentLayout == TALDERENLayout.STEAM) return;
            if(!notifyUser) return;
            
            // The 0.#### format keeps at most four decimals: 1.23456 is shown as 1.2346, and 2 as
            // 2.
            TALDERENUtils.Notify(NotificationType.EARNED, "TALDEREN Received", $"You received <b>{transaction.Quantity:0.####} TALDEREN</b> " + $"from <b>{transaction.From}</b>", 3f);
        }

        /// <summary>
        /// Called only from UpdateUser, when reachability changes from offline to online.
        /// </summary>
        private void TALDERENUser_OnUserRegainedConnection()
        {
            TALDERENUtils.Notify(NotificationType.NORMAL, "You're Online", "Connected to TALDEREN", 5f);
            try { OnUserRegainedConnection?.Invoke(); } catch (Exception e) { PrintUserError("There was an error when invoking the 'OnUserRegainedConnection' callback\n" + e.Message + "\n" + e.StackTrace); }
        }

        private void TALDERENUser_OnUserLostConnection()
        {
            TALDERENUtils.Notify(NotificationType.NORMAL, "You're offline", "Disconnected from TALDEREN", 5f);
            try { OnUserLostConnection?.Invoke(); } catch (Exception e) { PrintUserError("There was an error when invoking the 'OnUserLostConnection' callback\n" + e.Message + "\n" + e.StackTrace); }
        }

        /// <summary>
        /// The STEAM layout shows a generic message instead of the reward amount. achievement.Name
        /// falls back to an empty title when it is null.
        /// </summary>
        private void TALDERENUser_OnAchievementEarned(AchievementList achievement)
        {
            if (TALDERENConfigurations.Instance.CurrentLayout == TALDERENLayout.STEAM) TALDERENUtils.Notify(NotificationType.ACHIEVEMENT, achievement.Name ?? "", $"You have earned an Achievement, check TALDEREN DashBoard to see it!", 4f);
            else TALDERENUtils.Notify(NotificationType.ACHIEVEMENT, achievement.Name ?? "", $"You have earned {achievement.Reward} TALDEREN", 4f);

            try { OnAchievementReceived?.Invoke(achievement); } catch (Exception e) { PrintUserError("There was an error when invoking the 'OnAchievementReceived' callback\n" + e.Message + "\n" + e.StackTrace, "[TALDEREN REWARD]"); }

        }

        /// <summary>
        /// The notification needs a positive amount and notifyUser. OnHighscoreReceived is raised
        /// in every case, including a zero amount.
        /// </summary>
        private void TALDERENUser_OnHighscoreEarned(HighscoreList highscore, double talderenReceived, bool notifyUser)
        {
            if (talderenReceived > 0)
            {
                if (TALDERENConfigurations.Instance.CurrentLayout == TALDERENLayout.STEAM)
                {
                    if (notifyUser)
                        TALDERENUtils.Notify(NotificationType.HIGHSCORE, "Reward earned", $"You have earned a Reward, check TALDEREN DashBoard to see it!", 2f);
                }
                else
                {
                    if (notifyUser)
                        TALDERENUtils.Notify(NotificationType.HIGHSCORE, "Reward earned", $"You have earned {talderenReceived} TALDEREN", 2f);
                }
            }

            // Raised after the notification logic, whatever talderenReceived is.
            try { OnHighscoreReceived?.Invoke(highscore, talderenReceived); } catch (Exception e) { PrintUserError("There was an error when invoking the 'OnHighscoreReceived' callback\n" + e.Message + "\n" + e.StackTrace, "[TALDEREN REWARD]"); }

        }

        /// <summary>
        /// Creates the helper only in play mode and only once. A second call with a live helper
        /// returns at once.
        /// </summary>
        private void CreateUserHelper()
        {
            // Outside play mode no helper, coroutine or input listener is created.
            if (!Application.isPlaying)
                return;

            // Uses Unity's object truthiness, so a destroyed helper counts as absent.
            if (_userHelper)
                return;

            _userHelper = TALDERENUtils.CreateUnityHelper("UserHelper");
            // Starts the 20-second UpdateUser loop and records it so it can be stopped later.
            _userRoutines = new List<Coroutine> { _userHelper.StartCoroutine(UpdateUser()) };

            // Adds the per-frame input and sensor callback to the helper's OnUpdate.
            AddTouchListenerToHelper();

            try
            {
                QUDOUI.InputInterface.CheckInputSystem();
            }
            catch
            {
                TALDERENUtils.PrintError("There was a problem when checking the input system!", null, "[TALDEREN USER]");
            }

            // On quit: stop the update loop, disconnect the socket, then flush the asset wallet
            // and send queued rewards.
            _userHelper.OnAppQuit += async () =>
            {
                foreach (Coroutine routine in _userRoutines)
                    _userHelper.StopCoroutine(routine);
                Socket.Disconnect();
                await AssetWallet.UpdateAssetWalletData();
                await _rewardManager.SendRewards();
            };

            // Pausing disconnects the socket and resuming reconnects it. Each side checks
            // IsConnected first, so repeated pause events do not double up.
            _userHelper.OnAppPause += async (bool paused) =>
            {
                _appPaused = paused;
                if (paused)
                {
                    if (Socket.IsConnected())
                        Socket.Disconnect();
                }
                else
                {
                    if (!Socket.IsConnected())
                        await Socket.ConnectSocket();
                }
            };
            // Only gaining focus reconnects. Losing focus leaves the socket as it is.
            _userHelper.OnAppFocus += async (bool focused) =>
            {
                if (!focused)
                    return;

                if (!Socket.IsConnected())
                    await Socket.ConnectSocket();
            };
        }

        /// <summary>
        /// Runs every frame. Sensors are sampled every 5 seconds, and clicks, touches and key or
        /// gamepad presses raise the counters that CheckIfCanUpdate and activity reports read.
        /// </summary>
        private void AddTouchListenerToHelper()
        {
            _userHelper.OnUpdate += () =>
            {
                // Uses unscaled time so the sampling interval ignores Time.timeScale.
                _lastSensorUpdateTime += Time.unscaledDeltaTime;

                // Resetting to 0 instead of subtracting 5 drops the overshoot: a sum of 5.03
                // restarts at 0.
                if (_lastSensorUpdateTime >= 5)
                {
                    _lastSensorUpdateTime = 0;
                    PollSensorData();
                }
                // A left or right mouse press counts as a touch, as does a touch that began this
                // frame, so one frame can add 2.
                if (QUDOUI.InputInterface.GetMouseButtonDown(0) || QUDOUI.InputInterface.GetMouseButtonDown(1))
                    TouchCount++;

                // Only the first touch's phase is checked, so a multi-finger tap adds at most 1.
                if (QUDOUI.InputInterface.TouchSupported() && (QUDOUI.InputInterface.TouchCount() > 0)
                    && (QUDOUI.InputInterface.GetTouchPhase(0) == TALDERENTouchPhase.BEGAN))
                    TouchCount++;

                // Any key press, or a gamepad press while a controller is connected, raises
                // ControllerInteractionCount once per frame.
                if (QUDOUI.InputInterface.AnyKeyPressed() || ((QUDOUI.InputInterface.GetControllerCount() > 0) && QUDOUI.InputInterface.AnyGamepadPressed()))
                    ControllerInteractionCount++;
            };
        }

        /// <summary>
        /// Adds one gravity sample and one gyroscope sample to the running sums.
        /// </summary>
        private void PollSensorData()
        {
            var gravity = QUDOUI.InputInterface.GetGravityData();
            var gyro = QUDOUI.InputInterface.GetGyroscopeData();

            _totalGravity += gravity;
            _totalMovement += gyro;
        }

        /// <summary>
        /// On a new activity report to the backend this method gets called to reset some variable and also logs if the
        /// report was successful or not 
        /// </summary>
        /// <param name="successful">Flag that represents if the report was a success or no</param>
        /// <param name="errorMessage">Server error if the report unsuccessful</param>
        internal void OnActivityReport(bool successful, String errorMessage)
        {
            if (successful)
            {
                // Refreshes the timestamp that UserStart first sets.
                _lastIncreaseTime = Time.unscaledTime;
            }
            else
            {
                // An empty or null error message skips all notifications and only logs an error.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // In the editor, every failure with a message also logs this warning.
                    if (Application.isEditor)
                        PrintUserWarning("Game activity will not work without Build version!", "[TALDEREN USER]");

                    // Exact, case-sensitive string comparisons: any change in the server wording
                    // falls through to the generic branch.
                    if (errorMessage.Equals("Pending captcha validation"))
                    {
                        if (!NeedsCaptcha)
                            NeedsCaptcha = true;

                        // No notification while the profile window is open.
                        if (NeedsCaptcha && !QUDOUI.ProfileWindow.IsOpen)
                        {
                            // Example: first captcha error at t=100 notifies because of
                            // FirstTimeCaptcha. Errors at t=250 are silent (150 < 300), and one at
                            // t=400 notifies again.
                            if (Time.unscaledTime - _lastCaptchaWarningEmitted >= CAPTCHA_WARNING_EMIT_INTERVAL ||
                                FirstTimeCaptcha)
                            {
                                FirstTimeCaptcha = false;
                                // Clicking the notification opens the captcha window for this
                                // user.
                                TALDERENNotificationManager.AddNotification(NotificationType.NORMAL,
                                    "Are you playing?",
                                    "Confirm that you are playing to continue receiving network rewards",
                                    15f,
                                    onClickAction: () => { QUDOUI.CaptchaWindow.SetUser(this).Open(); });
                                _lastCaptchaWarningEmitted = Time.unscaledTime;
                            }
                        }
                    }
                    else if (errorMessage.Equals("Older versions of the TALDEREN SDK can't report activity") &&
                             !_warnedActivityFromOldVersion)
                    {
                        // Shown once per user object, because _warnedActivityFromOldVersion is set
                        // right after and is checked in the condition above.
                        TALDERENNotificationManager.AddNotification(NotificationType.NORMAL, "Network rewards unavailable",
                            $"Make sure you are using the latest version to receive rewards according to your playtime",
                            5f);
                        _warnedActivityFromOldVersion = true;
                    }
                    else if (errorMessage.Equals("This version of the game has been deprecated") && !_warnedDeprecated)
                    {
                        // In the editor this branch does nothing and leaves _warnedDeprecated
                        // false.
                        if (!Application.isEditor)
                        {
                            TALDERENNotificationManager.AddNotification(NotificationType.NORMAL, "Version outdated",
                                "Make sure your game is updated", -1);
                            _warnedDeprecated = true;
                        }
                    }
                    else if (errorMessage.Equals("Game is in the idle state") || errorMessage.Equals("The origin of this request does not match the active game session"))
                    {
                        // Most likely error triggered by exiting gameplay without logging out
                        // If we report it we could spam it to the user
                    }
#pragma warning disable CS0618 // Type or member is obsolete
                    else if (Time.unscaledTime - _lastIncreaseWarningEmitted >= INCREASE_WARNING_EMIT_INTERVAL)
#pragma warning restore CS0618 // Type or member is obsolete
                    {
                        // The time is recorded only when the notice is actually shown.
                        TALDERENNotificationManager.AddNotification(NotificationType.NORMAL, "Unable to report activity", $"If the problem persists, please contact TALDEREN support", -1);
                        _lastIncreaseWarningEmitted = Time.unscaledTime;
                    }
                }
                else
                {
                    // Reached only when the message is null or empty.
                    PrintUserError("Error occurred when reporting activity!");
                }
            }
        }

        /// <summary>
        /// Runs while LoggedIn. Each pass waits 20 real seconds, detects offline/online changes,
        /// sends queued rewards, and when online runs a non-forced FullUpdate.
        /// </summary>
        private IEnumerator UpdateUser()
        {
            while (LoggedIn)
            {
                // WaitForSecondsRealtime ignores Time.timeScale, so the loop keeps its pace while
                // the game is time-scaled.
                yield return new WaitForSecondsRealtime(20f);
                
                // The lost and regained handlers fire only on a change of state, so staying
                // offline for many passes produces one notification.
                if (Application.internetReachability == NetworkReachability.NotReachable) // Offline detection
                {
                    if (!IsOffline)
                    {
                        TALDERENUser_OnUserLostConnection();
                        IsOffline = true;
                    }
                }
                else
                {
                    if (IsOffline)
                    {
                        TALDERENUser_OnUserRegainedConnection();
                        IsOffline = false;
                    }
                }
                // Rewards are sent on every pass, online or offline, without waiting for the
                // result.
                SendUserRewards();
                // Offline passes skip the update, so no request is made while reachability is
                // NotReachable.
                if(!IsOffline)
                    yield return FullUpdate();
            }
        }

        /// <summary>
        /// async void wrapper, so a failed send shows a notification and a log line instead of
        /// reaching the coroutine.
        /// </summary>
        private async void SendUserRewards()
        {
            try
            {
                await _rewardManager.SendRewards();
            }
            catch (Exception e)
            {
                // The failure message names highscores, whatever kind of reward was queued.
                TALDERENUtils.Notify(NotificationType.WARNING_1, "Oops! Highscores Submission Error!",
                    "Error submitting Highscores ", 2);
                PrintUserError("An error occurred when submitting the Highscores! " +
                               $"Error Response Message: {e.Message}");
            }
        }

        /// <summary>
        /// Check's if the current logged in user has the given achievement or not.
        /// </summary>
        /// <param name="achievementAlias">Achievement alias.</param>
        /// <exception cref="TALDERENException">If the user is not logged in.</exception>
        /// <returns>True if the user has it.</returns>
        public bool HasAchievement(string achievementAlias)
        {
            if (!LoggedIn)
                throw new TALDERENException($"User not logged in!");

            // List.Find on a struct list returns default(AchievementData) when nothing matches,
            // and the next line tests for that.
            AchievementData achievement = AchievementsUnlocked.Find(delegate (AchievementData achievement) { return achievement.Alias == achievementAlias; });

            // true exactly when the found element differs from the default struct.
            return !achievement.Equals(default(AchievementData));
        }

        /// <summary>
        /// Returns the given achievement struct for the current logged in user.
        /// </summary>
        /// <param name="achievementAlias">Achievement alias.</param>
        /// <exception cref="TALDERENException">If the user is not logged in.</exception>
        /// <returns>Achievement information struct</returns>
        public AchievementData RetrieveAchievement(string achievementAlias)
        {
            if (!LoggedIn)
                throw new TALDERENException($"User not logged in!");

            AchievementData achievement = AchievementsUnlocked.Find(delegate (AchievementData achievement) { return achievement.Alias == achievementAlias; });

            // Reads the list loaded by UpdateAchievementsAsync and makes no request.
            return achievement;
        }


        /// <summary>
        /// Returns the current logged's user highscore for the given stat alias (if present, if not we return 0).
        /// </summary>
        /// <param name="highscoreAlias">Highscore alias.</param>
        /// <exception cref="TALDERENException">If the user is not logged in.</exception>
        /// <returns>The highest score retrieved by this user</returns>
        public long CheckHighscore(string highscoreAlias)
        {
            if (!LoggedIn)
                throw new TALDERENException($"User not logged in!");

            // 0 doubles as the value for a missing highscore, so a real score of 0 looks the same.
            long result = 0;
            HighscoreData highscore = Highscores.Find(delegate (HighscoreData x) { return x.Alias == highscoreAlias; });

            // Find returned default(HighscoreData) when the alias did not match.
            if (!highscore.Equals(default(HighscoreData)))
                result = highscore.HighestValue;

            return result;
        }

        /// <summary>
        /// Return's a full data struct containing the information regarding the highscore of the current logged in user.
        /// </summary>
        /// <param name="highscoreAlias">Highscore alias.</param>
        /// <exception cref="TALDERENException">If the user is not logged in.</exception>
        /// <returns></returns>
        public HighscoreData RetrieveHighscore(string highscoreAlias)
        {
            if (!LoggedIn)
                throw new TALDERENException($"User not logged in!");

            HighscoreData highscore = Highscores.Find(delegate (HighscoreData highscore) { return highscore.Alias == highscoreAlias; });

            return highscore;
        }

        /// <summary>
        /// Cached: once QRCode is set, later calls return at once unless reloadCache is true.
        /// FullUpdate passes 256 and false, so only its first BalanceTransfer pass makes a request.
        /// </summary>
        private async Task UpdateUserQrCodeAsync(int size = 256, bool reloadCache = false)
        {
            if (QRCode && !reloadCache) return;
            
            // The requested width goes in the request body, e.g. 256 as "256".
            var body = new Dictionary<string, string>
            {
                { "width", size.ToString()}
            };
            // Returns image bytes, or null when loading fails.
            var response =
                await TALDERENRequesterHandler.Instance.CreateSDKImageRequestAsync("profile/qr-code", body, RestMethodType.GET);

            // Dropped after logout: the token was cancelled while the request ran.
            if (UserTokenSource.IsCancellationRequested) return;

            if (response is not null)
            {
                // The texture and sprite are built in a job queued on QUDOUI.Jobs, so QRCode is
                // set later, when that queue runs the job.
                QUDOUI.Jobs.Enqueue(() =>
                {
                    try
                    {
                        // LoadImage replaces the texture contents with the decoded image.
                        Texture2D qrCode = new Texture2D(size, size);
                        qrCode.LoadImage(response);
                        // using point for a crisp image 
                        qrCode.filterMode = FilterMode.Point;
                        qrCode.Apply();

                        // The sprite covers 0..size on both axes with a bottom-left pivot.
                        Sprite img = Sprite.Create(
                            qrCode,
                            Rect.MinMaxRect(0, 0, size, size),
                            Vector2.zero);

                        QRCode = img;
                    }
                    catch (Exception e)
                    {
                        PrintUserError($"Failed to generate QR Code sprite. {e.Message}\n{e.StackTrace}");
                    }
                });
            }
            else
            {
                // A null response is the only path that logs this message.
                PrintUserError(
                    "We're having trouble loading your QR code from our servers. Please try again later or contact our team.");
            }
        }

        /// <summary>
        /// Assigns the achievement to the current logged in user (provided there are enough funds).
        /// </summary>
        /// <param name="achievementAlias">Achievement alias.</param>
        /// <param name="onComplete">Returns a boolean if the operation was successful and a double with the amount of TALDEREN given OR 0 if the achievement was
        /// not repeatable, or the user already has it.</param>
        public async void GiveAchievement(string achievementAlias, Action<bool, double> onComplete = null)
        {
            // Returns without calling onComplete when the user is not logged in.
            if (!LoggedIn)
            {
                PrintUserError($"User not logged in!");
                return;
            }

            // An empty or null alias gets onComplete(false, 0) before the error is logged.
            if (string.IsNullOrEmpty(achievementAlias))
            {
                onComplete?.Invoke(false, 0);
                PrintUserError($"Can't give an achievement from a null or empty alias!");
                return;
            }

            // The "s" format gives a sortable local-free timestamp of the form
            // yyyy-MM-ddTHH:mm:ss, taken from UTC.
            var payload = new
            {
                timestamp = DateTime.UtcNow.ToString("s"),
            };

            // A null result means the token could not be encrypted. The game is then treated as
            // not registered and onComplete is not called.
            var encryptedBytes = TALDERENGame.EncryptToken(TALDERENJson.Serialize(payload));
            if (encryptedBytes == null)
            {
                TALDERENUtils.PrintError($"To send Achievements the game needs to be registered! Please build the game!", null, "[TALDEREN REWARD]");
                TALDERENNotificationsMonotoring.GameNotRegisteredNotification();
                return;
            }
            
            // Looks up the game's achievement definitions, not the user's unlocked list.
            AchievementList achievement = TALDERENGame.Achievements.FirstOrDefault(ach => ach.Alias == achievementAlias);

            // FirstOrDefault gives null when no definition matches the alias.
            if (achievement == null || achievement.Equals(default(AchievementList)))
            {
                onComplete?.Invoke(false, 0);
                PrintUserError($"Achievement {achievementAlias} not found for game {TALDERENGame.GameInfo.Name}!");
                return;
            }

            // Uses the local AchievementsUnlocked list, so an achievement earned since the last
            // UpdateAchievementsAsync is not caught here.
            if (HasAchievement(achievementAlias) && !achievement.Repeatable)
            {
                onComplete?.Invoke(false, 0);
                PrintUserWarning($"User already has achievement : {achievementAlias}", "[TALDEREN USER]");
                return;
            }

            // A true result from RegisterAchievement rejects the call as too fast, and nothing is
            // sent.
            if (_rewardManager.RegisterAchievement(achievementAlias, achievement.Repeatable))
            {
                onComplete?.Invoke(false, 0);
                PrintUserWarning("Trying to send a achievement to fast! Not sending achievement to API", "[TALDEREN USER]");
                return;
            }
            
            // Sends the alias with the app id, device identity and the encrypted timestamp
            // payload.
            var request = new
            {
                alias = achievementAlias,
                appID = TALDERENConfigurations.Instance.AppID,
                deviceId = SystemInfo.deviceUniqueIdentifier,
                deviceName = SystemInfo.deviceName,
                encryptedPayload = encryptedBytes
            };

            // POST to game/rewardachievement. The response data is a string holding the TALDEREN
            // amount.
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>("game/rewardachievement",
                 TALDERENJson.Serialize(request), RestMethodType.POST, TALDERENState.GIVING_ACHIEVEMENT);
            
            // After logout, neither the notification nor onComplete runs.
            if (UserTokenSource.IsCancellationRequested) return;

            // On success the notification and OnAchievementReceived come first, then the callback
            // gets the parsed amount.
            if (response.Success)
            {
                TALDERENUser_OnAchievementEarned(achievement);

                // Example: a response of "0.5" gives onComplete(true, 0.5).
                double talderenReceived = TALDERENUtils.ParseStringValue(response.Data);

                onComplete?.Invoke(true, talderenReceived);
            }
            else
            {
                // "Already earned" is treated as success with 0, with no notification or error
                // log.
                if (response.ErrorMessage.Contains("Already earned that achievement"))
                {
                    onComplete?.Invoke(true, 0);
                    return;
                }

                TALDERENUtils.Notify(NotificationType.NORMAL, "Oops! Give Achievement Error",
                    "Error while giving Achievement " + achievementAlias + ". Error: " + response.ErrorMessage, 2f);
                PrintUserError("An error occurred when giving achievement the Achievement: " +
                               achievementAlias + " !" + "\n" + response.ErrorMessage);
                onComplete?.Invoke(false, 0);
            }
        }

        /// <summary>
        /// Submits a highscore for the given user.
        /// </summary>
        /// <param name="highscoreAlias">Highscore alias.</param>
        /// <param name="score">The score to be submitted</param>
        /// <param name="onComplete">Returns a boolean if the operation was successful and a double with the amount of TALDEREN given OR 0 if the highscore was not
        /// repeatable or the user already has it.</param>
        public void SubmitHighscore(string highscoreAlias, long score, Action<bool, double> onComplete = null)
        {
            if (!LoggedIn)
            {
                PrintUserError($"User not logged in!");
                return;
            }

            // Empty alias and negative scores are rejected with onComplete(false, 0). A score of
            // exactly 0 is accepted.
            if (string.IsNullOrEmpty(highscoreAlias))
            {
                PrintUserError($"Can't submit a score with a null or empty alias!");
                onComplete?.Invoke(false, 0);
                return;
            }

            if (score < 0)
            {
                PrintUserError($"Can't submit a score lower than 0!");
                onComplete?.Invoke(false, 0);
                return;
            }

            // Looks up the game's highscore definitions. The Incremental flag of the match is
            // passed on to the reward manager.
            HighscoreList highscore = TALDERENGame.Highscores.FirstOrDefault(ach => ach.Alias == highscoreAlias);

            if (highscore == null || highscore.Equals(default(AchievementList)))
            {
                onComplete?.Invoke(false, 0);
                PrintUserError($"Highscore {highscoreAlias} not found list!");
                return;
            }

            // The score is only queued in the reward manager, which sends it on the 20-second tick
            // or at logout or quit. The callback gets true and the raw score, not a TALDEREN amount.
            _rewardManager.AddOrUpdateHighscore(highscoreAlias, score, highscore.Incremental);
            onComplete?.Invoke(true, score);
        }

        /// <summary>
        /// Attempts to purchase the given product for the current logged in user (Considering they have enough funds).
        /// </summary>
        /// <param name="productAlias">Product alias.</param>
        /// <param name="onPaymentProcessed">Returns a boolean if the transaction was successful.</param>
        public async void BuyProduct(string productAlias, Action<bool> onPaymentProcessed = null)
        {
            if (!LoggedIn)
            {
                try { onPaymentProcessed?.Invoke(false); } catch (Exception e) { PrintUserError("Error when calling back for the payment processing...\n" + e.Message + "\n" + e.StackTrace); }
                PrintUserError($"User not logged in!");
                return;
            }

            try
            {
                // The handler decides the purchase outcome. This method only relays the bool.
                var success = await _transactionHandler.BuyProduct(productAlias);
                onPaymentProcessed?.Invoke(success);

                // Reloads history after the callback so the purchase shows in TransactionHistory.
                await UpdateLastTransactionsAsync();
            }
            catch (Exception e)
            {
                PrintUserError("Error when buying a product -> " + e.Message + " \n " + e.StackTrace);
                onPaymentProcessed?.Invoke(false);
            }
        }

        /// <summary>
        /// Sends TALDEREN FROM the current logged in user TO the target account with the specified memo (optional).
        /// </summary>
        /// <param name="to">Target account</param>
        /// <param name="quantity">The TALDEREN quantity</param>
        /// <param name="memo">The memo (default is an empty string)</param>
        /// <param name="onPaymentProcessed">Returns a boolean if the transaction was successful.</param>
        /// <exception cref="TALDERENException">if the user is not logged in</exception>
        /// <exception cref="TALDERENException">if you attempt to send TALDEREN to yourself</exception>
        /// <exception cref="TALDERENException">if the quantity is below or equal to 0</exception>
        /// <exception cref="TALDERENException">if the target account for the transaction is not specified</exception>
        public async void SendTALDEREN(string to, double quantity, string memo, Action<bool> onPaymentProcessed = null)
        {
            if (!LoggedIn)
                throw new TALDERENException($"User not logged in!");
            // Rejects 0 and negatives, so the smallest accepted quantity is any positive double.
            if (quantity <= 0)
                throw new TALDERENException($"Quantity for sending QUDOs cannot be 0 or below 0!");
            if (String.IsNullOrEmpty(to))
                throw new TALDERENMissingParameterException($"Missing to argument, please add an account to send to!");

            // Exact, case-sensitive comparison with AccountName as set by Refresh.
            if (to == AccountName)
            {
                try { onPaymentProcessed?.Invoke(false); } catch (Exception e) { PrintUserError("Error when calling back for the payment processing...\n" + e.Message + "\n" + e.StackTrace); }
                QUDOUI.Warn("You can't send TALDEREN to yourself");

                throw new TALDERENSendToSelfException();
            }
            
            // Null until UserStart has run SetupTransactionHandler, so a transfer before that only
            // logs.
            if (_transactionHandler == null)
            {
                PrintUserError($"No Transaction Handler Service is defined, can't proceeded with the curren action");
                return;
            }
            
            try
            {
                // The selected handler (MetaKeep, default or wallet) performs the transfer.
                var success = await _transactionHandler.SendToken(to, quantity, memo);
                
                onPaymentProcessed?.Invoke(success);
                await UpdateLastTransactionsAsync();
            }
            catch (Exception e)
            {
                PrintUserError("Error when sending TALDEREN to " + to + " -> Error Message: " + e.Message +
                               " \n Stacktrace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Posts a review to our backend regarding the game
        /// </summary>
        /// <param name="rating">A rating value from (0-4) inclusive</param>
        /// <param name="onReviewPosted">An optional callback for method post success</param>
        internal async void ReviewGame(int rating, Action<bool> onReviewPosted)
        {
            if (!LoggedIn)
                throw new TALDERENException($"User not logged in!");

            // The rating is sent as given. This method does not check its range.
            var obj = new
            {
                appID = TALDERENConfigurations.Instance.AppID,
                rating = rating // Min 0 Max 4
            };
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>("game/review",
                TALDERENJson.Serialize(obj), RestMethodType.POST, TALDERENState.POSTING_NEW_REVIEW);

            // The warning shows the server's error text as is.
            if (!response.Success)
                QUDOUI.Warn(response.ErrorMessage);
            try { onReviewPosted?.Invoke(response.Success); } catch (Exception e) { PrintUserError("There was a problem when calling back 'onReviewPosted'\n" + e.Message + "\n" + e.StackTrace); }
        }

        /// <summary>
        /// All three helpers prefix the message with the username, e.g. "(player1) | message", so
        /// logs from several sessions can be told apart.
        /// </summary>
        internal void PrintUser(string message, string LogIdentifier = "")
        {
            TALDERENUtils.Print($"({Username}) | " + message, null, LogIdentifier);
        }

        private void PrintUserError(string message, string LogIdentifier = "")
        {
            TALDERENUtils.PrintError($"({Username}) | " + message, null, LogIdentifier);
        }

        internal void PrintUserWarning(string message, string LogIdentifier = "")
        {
            TALDERENUtils.PrintWarning($"({Username}) | " + message, null, LogIdentifier);
        }

        /// <summary>
        /// Loads the lightweight profile and copies each field onto this user. A failure with a
        /// message raises OnUserSessionLost. Returns false when not logged in, cancelled or failed.
        /// </summary>
        internal override async UniTask<bool> Refresh()
        {
            if (!LoggedIn)
            {
                PrintUserError($"User not logged in!");
                return false;
            }
            
            // GET profile/current_user_lite with no body. The state value marks what the SDK is
            // doing during the request.
            var response =
                await TALDERENRequesterHandler.Instance.CreateRequestAsync<GenericUserRefresh>(
                    "profile/current_user_lite",
                    jsonBody: null, method: RestMethodType.GET,
                    state: TALDERENState.REFRESHING_USER);

            // A cancelled token returns false before any field is written, so a logged-out user
            // keeps its last values.
            if (UserTokenSource.IsCancellationRequested)
                return false;

            // Fields are copied one by one. Everything that depends on them (theme, transaction
            // handler, suspension) reads them after this returns.
            if (response.Success)
            {
                GenericUserRefresh obj = response.Data;
                Username = obj.Username;
                InternalDisplayName = obj.DisplayName;
                AccountName = obj.AccountName;
                Email = obj.Email;
                IsEmailVerified = obj.IsEmailVerified;
                IsTALDERENManaged = obj.IsTALDERENManaged;
                SuspendedTimestamp = obj.SuspendedTimestamp;
                SuspendedExpiry = obj.SuspendedExpiry;
                UseDarkTheme = obj.UseDarkTheme;

                // Only a change from a known, non-empty ImageID sets the flag. The first load
                // relies on _requiresImgChange starting true.
                if (!string.IsNullOrEmpty(ImageID) && ImageID != obj.ImageID)
                    _requiresImgChange = true;

                // Assigned after the comparison above, which needs the old value.
                ImageID = obj.ImageID;
                IsMetakeepMerged = obj.MetakeepManaged;

                return true;
            }
            else
            {
                // A non-empty error raises OnUserSessionLost and logs it. On the wallpaper display
                // it is also shown as a notification.
                if (!string.IsNullOrEmpty(response.ErrorMessage))
                {
                    try { OnUserSessionLost?.Invoke(); } catch (Exception e) { PrintUserError("There was an error when invoking the 'OnUserSessionExpired'\n" + e.Message + "\n" + e.StackTrace); }

                    // The notification appears only in GameState.WallpaperDisplay. In every other
                    // state the error is only logged.
                    if(TALDEREN.CurrentGameState == GameState.WallpaperDisplay)
                        TALDERENUtils.Notify(NotificationType.WARNING_1, "Refresh Account Error",
                            "Error refreshing account: " + response.ErrorMessage + "!", 5f);
                    PrintUserError($"Error when refreshing user variables. Error message: {response.ErrorMessage}");
                }
                else
                    PrintUserError(response.ErrorMessage);
                return false;
            }
        }

        /// <summary>
        /// Priority order: IsMetakeepMerged wins, then the isTalderenManaged argument, then the
        /// wallet fallback. Example: merged false and managed true gives DefaultTransactionHandler.
        /// </summary>
        void SetupTransactionHandler(bool isTalderenManaged)
        {
            Debug.Log("Metakeep =>" + IsMetakeepMerged.ToString());
            // Checked before the parameter, so a merged account uses MetaKeepTransactionHandler
            // whatever isTalderenManaged says.
            if (IsMetakeepMerged)
            {
                _transactionHandler = new MetaKeepTransactionHandler(this);
                return;
            }
            
            // UserStart passes IsTALDERENManaged as filled in by Refresh.
            if (isTalderenManaged)
            {
                _transactionHandler = new DefaultTransactionHandler(this);
                return;
            }
            
            // The fallback when neither flag is set.
            _transactionHandler = new WalletTransactions(this);
        }

        /// <summary>
        /// Method that asks for a session switch if a user is playing some other game on the same device id
        /// </summary>
        /// <param name="gameSession"></param>
        internal void AskSessionSwitch(UserActiveGameSession gameSession)
        {
            // Later calls return without updating ActiveGameSession.
            if (_switchNotified)
                return;

            ActiveGameSession = gameSession;
            TALDERENUtils.AskForSessionSwitch(this);
            _switchNotified = true;
        }

        /// <summary>
        /// Method that handles the logic of switching sessions, since a "session" is an machine and game unique
        /// identifier
        /// </summary>
        /// <param name="gameSession"></param>
        internal void SessionChanged(UserActiveGameSession gameSession)
        {
            ActiveGameSession = gameSession;

            // Both the app id and the device's unique identifier must match for the session to
            // count as local.
            if (gameSession.AppID == TALDERENConfigurations.Instance.AppID && gameSession.DeviceID == SystemInfo.deviceUniqueIdentifier)
            {
                CanSwitchSession = false;
                CurrentlyReporting = true;
                TALDERENNotificationManager.AddNotification(NotificationType.NORMAL, "Session switch", $"You are using TALDEREN on this device", -1);
                return;
            }

            // Another app or device now owns the session. Reporting stops, so the setter raises
            // OnUserSessionLost, and the profile gets a notification flag.
            CanSwitchSession = true;
            CurrentlyReporting = false;
            TALDERENNotificationManager.AddNotification(NotificationType.NORMAL, "Session switch", $"You've opted to use TALDEREN on <b>{gameSession.DeviceName}</b>", -1);
        }

        /// <summary>
        /// Fetches the profile image only when forced, when the image flag is set, or when no image
        /// exists yet.
        /// </summary>
        private async Task GetImageAsync(bool forceRequest = false)
        {
            if (!LoggedIn)
                throw new TALDERENException($"User not logged in!");

            // Returns early only when nothing requires a change and an image is already loaded.
            if (!forceRequest && !_requiresImgChange)
                if (ProfileImage != null)
                    return;

            // Uses UserTokenSource, so a logout can cancel the image download.
            var texture = await TALDERENLogin.GetImageByIDAsync(ImageID, UserTokenSource);

            // On failure ProfileImage is cleared and the flag stays set, so the next call tries
            // again.
            if (texture == null)
            {
                ProfileImage = null;
                TALDERENUtils.PrintWarning("Profile image creation failed - " +
                                       "defaulting to white image.", null, "[TALDEREN USER]");
            }
            else
            {
                // The sprite spans the whole texture with a bottom-left pivot, and the flag is
                // cleared so later calls reuse it.
                ProfileImage = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                _requiresImgChange = false;
            }
        }

        /// <summary>
        /// Retrieves all the avatar images supported by the TALDEREN SDK.
        /// </summary>
        /// <param name="onComplete">Returns an array of every single image, if it fails to retrieve anything, it will
        /// return null.</param>
        /// <param name="forceCacheReload">Force a web request to all images, ignoring the cache or not.</param>
        internal void GetAllImages(Action<TALDERENImageContainer[]> onComplete, bool forceCacheReload = false)
        {
            GetAllImagesAsync(onComplete, forceCacheReload);
        }

        /// <summary>
        /// The response object maps keys to JSON arrays of image ids. All arrays are joined, empty
        /// ids are dropped, and each image is fetched in turn.
        /// </summary>
        private async Task GetAllImagesAsync(Action<TALDERENImageContainer[]> onComplete, bool forceCacheReload = false)
        {
            if (!LoggedIn)
                throw new TALDERENException($"User not logged in!");

            var response =
                await TALDERENRequesterHandler.Instance.CreateRequestAsync<JObject>(endpoint: "api/avatars/getavailable", jsonBody: null, method: RestMethodType.GET, state: TALDERENState.GETTING_ALL_IMAGES);

            if (UserTokenSource.IsCancellationRequested)
                return;

            if (response.Success)
            {
                List<string> imageIDs = new List<string>();

                // Example: {"a":["1","2"],"b":["","3"]} gives ids 1, 2, "" and 3. The empty id is
                // filtered below, so 1, 2 and 3 are fetched.
                foreach (var pair in response.Data)
                {
                    string[] imageIdsPart = TALDERENJson.Deserialize<string[]>(pair.Value?.ToString());
                    imageIDs.AddRange(imageIdsPart);
                }

                List<TALDERENImageContainer> imageContainers = new List<TALDERENImageContainer>();

                // Fetches run one after another, so the total time grows with the number of ids.
                foreach (string imageID in imageIDs.Where(imageID => !string.IsNullOrEmpty(imageID)))
                {
                    try
                    {
                        // A failed id is logged and left out, so the array passed to onComplete
                        // can be shorter than the id list.
                        var result = await TALDERENLogin.GetImageByIDAsync(imageID);
                        imageContainers.Add(new TALDERENImageContainer
                        {
                            ImageTexture = result,
                            ImageID = imageID
                        });
                    }
                    catch (Exception e)
                    {
                        PrintUserError("Error when getting profile images! : " + e.Message);
                    }
                }

                // Passes an empty array when every id failed, and null only when the list request
                // itself failed.
                onComplete?.Invoke(imageContainers.ToArray());
            }
            else
            {
                PrintUserError(response.ErrorMessage);
                onComplete?.Invoke(null);
            }

            // Reached after both success and failure, but not after the cancellation return above.
            TALDEREN.State = TALDERENState.IDLE;
        }
        
        /// <summary>
        /// Changes the details for the user account. All arguments are optional except for the password argument we use
        /// to confirm the user update request.
        /// </summary>
        /// <param name="password">The current user password</param>
        /// <param name="newPassword">The new password</param>
        /// <param name="newProfile">A struct with all the values that we can update on a user profile (email, account
        /// name and username)</param>
        /// <param name="onComplete">An action with a boolean flag that sais if the operation was successful and a
        /// string message with an error if something goes wrong</param>
        /// <exception cref="TALDERENException">If the user is not logged-in</exception>
        internal async void ChangeDetails(string password, string newPassword, TALDERENLogin.NewProfileEdit newProfile, Action<bool, string> onComplete)
        {
            if (!LoggedIn)
                throw new TALDERENException($"User not logged in!");

            // Either email field being non-empty counts as an email change. The match check below
            // then requires both to be equal.
            bool shouldChangeEmail = !string.IsNullOrEmpty(newProfile.NewEmail) ||
                                     !string.IsNullOrEmpty(newProfile.ConfirmEmail);

            bool isChangingPassword = !string.IsNullOrEmpty(newPassword);
            // A new image id that equals the current one is not treated as a change.
            bool shouldChangeImgeID = !string.IsNullOrEmpty(newProfile.NewImageID) && ImageID != newProfile.NewImageID;
            
            bool successful = true;
            string errorMessage = "";
            // Marks the profile image for refetch on the next GetImageAsync.
            if(shouldChangeImgeID)
                _requiresImgChange = true;

            // Compared before lowercasing, so "A@x" and "a@x" count as different here.
            if (shouldChangeEmail && newProfile.ConfirmEmail != newProfile.NewEmail)
            {
                onComplete?.Invoke(false, "Emails don't match!");
                return;
            }

            // Lowercases the email and account name fields before building the request.
            if ((shouldChangeEmail || shouldChangeImgeID))
            {
                if (!string.IsNullOrEmpty(newProfile.NewEmail))
                    newProfile.NewEmail = newProfile.NewEmail.ToLower();

                if (!string.IsNullOrEmpty(newProfile.ConfirmEmail))
                    newProfile.ConfirmEmail = newProfile.ConfirmEmail.ToLower();

                if (!string.IsNullOrEmpty(newProfile.NewAccountName))
                    newProfile.NewAccountName = newProfile.NewAccountName.ToLower();

                // Parts that are not changing are sent as empty strings. The current password
                // authorizes the request.
                var request = new
                {
                    email = shouldChangeEmail ? newProfile.ConfirmEmail : "",
                    imageID = shouldChangeImgeID ? newProfile.NewImageID : "",
                    password
                };
                var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>("profile/change",
                     TALDERENJson.Serialize(request), RestMethodType.POST, TALDERENState.CHANGING_DETAILS);

                if (UserTokenSource.IsCancellationRequested)
                    return;

                if (response.Success)
                {
                    successful = true;
                    // A non-forced FullUpdate, so it runs only if CheckIfCanUpdate allows it.
                    await FullUpdate();
                }
                else
                {
                    errorMessage = response.ErrorMessage;
                    successful = false;
                    PrintUserError($"Error when changing user profile:\n" + response.ErrorMessage);
                }

                
                
                // Without a password change this is the only callback, and only on success. A
                // failed call reaches the check below.
                if(!isChangingPassword && successful)
                    onComplete?.Invoke(response.Success, errorMessage);
            }

            // A failed profile call reports false here, once, and stops before any password
            // change.
            if (!successful)
            {
                // A failed profile call ends here. The password change, if any, is not attempted.
                onComplete?.Invoke(false, errorMessage);
                return;
            }

            // The password request sends the current password along with the new one.
            if (isChangingPassword)
            {
                var request = new
                {
                    password,
                    newPassword
                };
                var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>("auth/changepassword",
                     TALDERENJson.Serialize(request), RestMethodType.POST, TALDERENState.CHANGING_DETAILS);

                if (UserTokenSource.IsCancellationRequested) return;

                if (response.Success)
                {
                    successful = true;
                }
                else
                {
                    errorMessage = response.ErrorMessage;
                    PrintUserError($"Error when changing the user's password\n" + response.ErrorMessage);
                    successful = false;
                }

                // The single callback when a password change was requested. It carries that call's
                // result.
                onComplete?.Invoke(response.Success, errorMessage);
            }
        }
        
        
        /// <summary>
        /// Posts only the display name and password to profile/change. This method does not check
        /// LoggedIn, and the callback gets the success flag and the server error text.
        /// </summary>
        internal async void ChangeDisplayName(string newDisplayName, string password, Action<bool, string> onComplete)
        {
            var request = new
            {
                displayName = newDisplayName,
                password,
            };
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>("profile/change",
                TALDERENJson.Serialize(request), RestMethodType.POST, TALDERENState.CHANGING_DETAILS);

            if (UserTokenSource.IsCancellationRequested)
                return;

            if (!response.Success)
            {
                PrintUserError($"Error when changing the user's password\n" + response.ErrorMessage);
            }

            onComplete?.Invoke(response.Success, response.ErrorMessage);
        }

        /// <summary>
        /// Sends the theme as a darkTheme flag. UseDarkTheme is not changed here; the next Refresh
        /// copies the server value.
        /// </summary>
        internal async void ChangeTheme(QUDOUI.UITheme theme, Action<bool> onComplete)
        {
            // Only DARK gives true, so any other theme is sent as false.
            var request = new
            {
                darkTheme = theme == QUDOUI.UITheme.DARK,
            };
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>("profile/change",
                TALDERENJson.Serialize(request), RestMethodType.POST, TALDERENState.CHANGING_DETAILS);

            if (UserTokenSource.IsCancellationRequested)
                return;

            if (!response.Success)
            {
                PrintUserError($"Error when changing the user's password\n" + response.ErrorMessage);
            }

            onComplete?.Invoke(response.Success);
        }

        /// <summary>
        /// Opens the current logged in user's profile window, triggers a full update and then opens on the profile
        /// section.
        /// </summary>
        /// <exception cref="TALDERENException">If the current user is not logged in.</exception>
        public void OpenProfile()
        {
            if (!LoggedIn)
                throw new TALDERENException($"User not logged in!");

            QUDOUI.OpenQUDOUI(this, TALDERENProfileWindow.TALDERENProfileTabs.PROFILE);
        }

        /// <summary>
        /// Opens the current logged in user's profile window, triggers a full update and then opens on the wallet
        /// section.
        /// </summary>
        /// <exception cref="TALDERENException">If the current user is not logged in.</exception>
        public void OpenWallet()
        {
            if (!LoggedIn)
                throw new TALDERENException($"User not logged in!");

            QUDOUI.OpenQUDOUI(this, TALDERENProfileWindow.TALDERENProfileTabs.WALLET);
        }

        /// <summary>
        /// Opens the current logged in user's profile window, triggers a full update and then opens on the
        /// historical section.
        /// </summary>
        /// <exception cref="TALDERENException">If the current user is not logged in.</exception>
        public void OpenHistory()
        {
            if (!LoggedIn)
                throw new TALDERENException($"User not logged in!");

            QUDOUI.OpenQUDOUI(this, TALDERENProfileWindow.TALDERENProfileTabs.HISTORY);
        }

        /// <summary>
        /// Opens the current logged in user's profile window, triggers a full update and then opens on the
        /// Asset Wallet section.
        /// </summary>
        /// <exception cref="TALDERENException">If the current user is not logged in.</exception>
        public void OpenAssetWallet()
        {
            if (!LoggedIn)
                throw new TALDERENException($"User not logged in!");

            QUDOUI.OpenQUDOUI(this, TALDERENProfileWindow.TALDERENProfileTabs.AssetWallet);
        }

        /// <summary>
        /// Posts the typed captcha answer and passes the success flag and the returned
        /// CaptchaAttempts data to onValidation.
        /// </summary>
        internal async void PostCaptcha(string answer, Action<bool, CaptchaAttempts> onValidation)
        {
            var obj = new
            {
                guess = answer
            };
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<CaptchaAttempts>(endpoint: "auth/captcha",
                TALDERENJson.Serialize(obj), method: RestMethodType.POST, state: TALDERENState.VALIDATING_CAPTCHA);
            if (UserTokenSource.IsCancellationRequested)
                return;

            // The callback gets the data whether or not the request succeeded.
            try { onValidation?.Invoke(response.Success, response.Data); } catch (Exception e) { PrintUserError("There was an error when calling back the 'onValidation'\n" + e.Message + "\n" + e.StackTrace); }
        }

        /// <summary>
        /// Requests a captcha image at a fixed size, decodes its base64 image into a sprite and
        /// hands it to the callback with the raw response. Returns false on cancellation or request
        /// failure, and true otherwise, even when decoding failed.
        /// </summary>
        internal async Task<bool> RetrieveCaptchaAsync(Action<Sprite, CaptchaReturn> onCaptchaRetrieved)
        {
            // The requested width and height go in the query string.
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<CaptchaReturn>(endpoint: "auth/captcha" +
                $"?width={800}&height={267}", jsonBody: null, method: RestMethodType.GET, state: TALDERENState.VALIDATING_CAPTCHA);

            if (UserTokenSource.IsCancellationRequested)
                return false;

            if (!response.Success)
            {
                try { onCaptchaRetrieved?.Invoke(null, null); } catch { QUDOUI.Warn("We were unable to retrieve your authentication\n" + "If the problem persists, please contact TALDEREN support"); }
                return false;
            }

            try
            {
                // A malformed base64 string throws here and is caught below, which shows the
                // warning.
                byte[] data = Convert.FromBase64String(response.Data.Captcha);

                // The 100×100 size is only a starting point: LoadImage resizes the texture to the
                // decoded image.
                Texture2D tex = new Texture2D(100, 100);
                tex.LoadImage(data);

                // Uses the decoded width and height and a centered pivot, unlike the bottom-left
                // pivots of the QR and profile sprites.
                Sprite img = Sprite.Create(tex,
                    Rect.MinMaxRect(0, 0, tex.width, tex.height),
                    Vector2.one * 0.5f);

                if (img == null)
                    TALDERENUtils.PrintError("Error while trying to recreate the image.", null, "[TALDEREN USER]");

                onCaptchaRetrieved?.Invoke(img, response.Data);
            }
            catch
            {
                QUDOUI.Warn("We were unable to retrieve your authentication\n" + "If the problem persists, please contact TALDEREN support");
            }

            // Reached after both a successful decode and a caught failure.
            return true;
        }

        /// <summary>
        /// Needs a logged-in user with an account name and a non-zero pending reward. The SDK then
        /// asks the player to authorize, and only an authorized request calls eos/grab.
        /// </summary>
        internal void GrabPendingReward(Action<bool> onProcessed)
        {
            if (!LoggedIn)
                throw new TALDERENException($"User not logged in!");

            if (string.IsNullOrEmpty(AccountName))
            {
                PrintUserError("This user has no account name associated!");
                return;
            }

            // An exact comparison with 0. After a successful grab PendingReward is set to 0, so a
            // second grab is refused here.
            if (PendingReward == 0)
            {
                QUDOUI.Warn($"There's no TALDEREN to grab\n" +
                         $"at the moment.\n" +
                         $"Play for a while to get some!");
                return;
            }

            // The prompt shows the available balance, savings and pending reward strings. The
            // async lambda runs when the player answers.
            TALDERENUtils.RequestNetworkRewardGrab(this, StrAvailableBalance, StrSavings, StrPendingReward, async (
                TransactionAuthorizationDetails authorizationDetails, Action onFinishAction) =>
            {
                // An unauthorized answer notifies a cancel and calls onProcessed(false) without
                // any request.
                if (authorizationDetails.Authorized)
                {
                    var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>(endpoint: "eos/grab",
                        jsonBody: null, method: RestMethodType.GET, state: TALDERENState.GRABBING_NETWORK_REWARD);

                    TALDERENUser_OnPendingRewardGrabbed(response.Success);

                    if (response.Success)
                    {
                        // Cleared locally without waiting for the next UpdatePendingRewardAsync.
                        PendingReward = 0;
                        onProcessed?.Invoke(true);
                        try { OnUserUpdate?.Invoke(); } catch (Exception e) { PrintUserError(e.Message); }
                    }
                    else
                    {
                        PrintUserError($"Error when trying to grab pending reward! " +
                                       $"(Error Message: {response.ErrorMessage}");
                        QUDOUI.Warn($"{response.ErrorMessage}");
                    }

                    // Always called after an authorized attempt, success or not, so the prompt can
                    // close.
                    onFinishAction?.Invoke();
                }
                else
                {
                    TALDERENUser_OnPendingRewardGrabbed(false);
                    onProcessed?.Invoke(false);
                    onFinishAction?.Invoke();
                }
            });
        }
        
        /// <summary>
        /// Starts UpdateBalanceAsync without waiting. Results show up through the properties and
        /// OnUserUpdate.
        /// </summary>
        internal void UpdateBalance()
        {
            UpdateBalanceAsync();
        }

        /// <summary>
        /// Loads balance, stake and savings, derives the available balance and the use percentage,
        /// and raises OnUserUpdate on success.
        /// </summary>
        internal async UniTask UpdateBalanceAsync()
        {
            if (!LoggedIn)
            {
                PrintUserError($"User not logged in!");
                return;
            }

            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<UserBalance>(endpoint: "profile/balance",
                jsonBody: null, method: RestMethodType.GET, state: TALDERENState.GETTING_BALANCE);

            if (UserTokenSource.IsCancellationRequested)
                return;

            if (response.Success)
            {
                Balance = TALDERENUtils.ParseStringValue(response.Data.Balance);
                Stake = TALDERENUtils.ParseStringValue(response.Data.Stake);
                // Example: Balance 100 and Stake 30 give AvailableBalance 70.
                AvailableBalance = Balance - Stake;
                Savings = TALDERENUtils.ParseStringValue(response.Data.Savings);
                // Rounded to two decimals, e.g. 12.3456 becomes 12.35. A missing value gives 0.
                UsePercentage = response.Data.UsePercentage != null
                    ? (float)Math.Round(response.Data.UsePercentage.Value, 2)
                    : 0.0f;
                // Raised without a try/catch, unlike the wrapped invocations elsewhere.
                OnUserUpdate?.Invoke();
            }
            else
            {
                PrintUserError(response.ErrorMessage);
            }
        }
        
        internal void UpdateBalanceHistory()
        {
            UpdateBalanceHistoryAsync();
        }

        /// <summary>
        /// Posts the username and, on a successful non-null response, replaces BalanceHistory. A
        /// null payload keeps the old history.
        /// </summary>
        private async UniTask UpdateBalanceHistoryAsync()
        {
            if (!LoggedIn)
            {
                PrintUserError($"User not logged in!");
                return;
            }

            var request = new
            {
                username = Username
            };
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<UserBalanceHistory>(
                endpoint: "api/history/balance",
                TALDERENJson.Serialize(request), method: RestMethodType.POST, state: TALDERENState.GETTING_BALANCE);

            if (UserTokenSource.IsCancellationRequested)
                return;

            if (response.Success)
            {
                // A success with no data leaves the previous history in place.
                if (response.Data != null)
                {
                    BalanceHistory = response.Data;
                }
            }
            else
            {
                PrintUserError(response.ErrorMessage);
            }
        }
        
        /// <summary>
        /// Loads the balance and then the history in sequence. OnUserUpdate is raised here and also
        /// by UpdateBalanceAsync on success.
        /// </summary>
        internal async UniTask UpdateBalanceProfileWindow()
        {
            await UpdateBalanceAsync();
            await UpdateBalanceHistoryAsync();
            OnUserUpdate?.Invoke();
        }

        internal void UpdatePendingReward()
        {
            UpdatePendingRewardAsync();
        }

        /// <summary>
        /// Loads the pending reward and reports any increase over the previous value.
        /// </summary>
        private async UniTask UpdatePendingRewardAsync()
        {
            if (!LoggedIn)
            {
                PrintUserError($"User not logged in!");
                return;
            }

            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>(
                endpoint: "profile/pendingreward",
                jsonBody: null, method: RestMethodType.GET, state: TALDERENState.GETTING_PENDING_REWARD);

            if (UserTokenSource.IsCancellationRequested)
                return;

            if (response.Success)
            {
                // Records whether the reward was zero or below before this update, and the old
                // value, before PendingReward is overwritten.
                var gotNetworkRewards = PendingReward <= 0.0;
                var previousReward = PendingReward;

                PendingReward = TALDERENUtils.ParseStringValue(response.Data);

                if (gotNetworkRewards && PendingReward > 0.0)
                    TALDERENUser_OnPendingRewardReceivedFromZero();

                // Example: 1.5 before and 2.0 now gives an increase of 0.5, so
                // OnPendingRewardReceived(0.5) fires. A drop to 0 after a grab fires nothing.
                var diff = PendingReward - previousReward;

                if (diff > 0.0)
                {
                    TALDERENUser_OnPendingRewardReceived(diff);
                }
            }
            else
            {
                PrintUserError(response.ErrorMessage);
            }
        }
        
        internal void UpdateLastIncreases()
        {
            UpdateLastIncreasesAsync();
        }

        /// <summary>
        /// Loads the network reward history. The list is created on first use and replaced in place
        /// on success.
        /// </summary>
        private async Task UpdateLastIncreasesAsync()
        {
            if (!LoggedIn)
            {
                PrintUserError($"User not logged in!");
                return;
            }

            // Created before the request so that readers never see null, even if the request
            // fails.
            if (NetworkRewardHistory == null)
                NetworkRewardHistory = new List<RewardHistory>();

            var response =
                await TALDERENRequesterHandler.Instance.CreateRequestAsync<RewardHistory[]>("eos/history/increases",
                    jsonBody: null, method: RestMethodType.GET, state: TALDERENState.GETTING_INCREASES_LIST);

            if (UserTokenSource.IsCancellationRequested)
                return;

            if (response.Success)
            {
                if (response.Data != null)
                {
                    // Clear and AddRange keep the same list instance, so code holding a reference
                    // to NetworkRewardHistory sees the new contents.
                    NetworkRewardHistory.Clear();
                    NetworkRewardHistory.AddRange(response.Data);
                }
            }
            else
            {
                PrintUserWarning(response.ErrorMessage);
            }
        }

        internal void UpdateProduct()
        {
            UpdateProductsAsync();
        }

        /// <summary>
        /// Posts the app id and replaces the Products list in place on a successful non-null
        /// response. Failure keeps the old list.
        /// </summary>
        private async Task UpdateProductsAsync()
        {
            if (!LoggedIn)
            {
                PrintUserError($"User not logged in!");
                return;
            }

            if (Products == null)
                Products = new List<ProductData>();

            var request = new
            {
                appID = TALDERENConfigurations.Instance.AppID
            };
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<ProductData[]>(
                endpoint: "profile/products",
                TALDERENJson.Serialize(request), method: RestMethodType.POST, state: TALDERENState.GETTING_PRODUCTS);

            if (UserTokenSource.IsCancellationRequested)
                return;

            if (response.Success)
            {
                if (response.Data != null)
                {
                    // The same list instance is reused, as with the other collections.
                    Products.Clear();
                    Products.AddRange(response.Data);
                }
            }
            else
            {
                PrintUserError(response.ErrorMessage);
            }
        }

        internal void UpdateAchievements()
        {
            UpdateAchievementsAsync();
        }

        /// <summary>
        /// Posts the app id and refreshes AchievementsUnlocked in place. HasAchievement and
        /// RetrieveAchievement read this list.
        /// </summary>
        private async Task UpdateAchievementsAsync()
        {
            if (!LoggedIn)
            {
                PrintUserError($"User not logged in!");
                return;
            }

            if (AchievementsUnlocked == null)
                AchievementsUnlocked = new List<AchievementData>();

            var request = new
            {
                appID = TALDERENConfigurations.Instance.AppID
            };
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<AchievementData[]>(
                endpoint: "profile/achievements", TALDERENJson.Serialize(request), method: RestMethodType.POST,
                state: TALDERENState.GETTING_ACHIEVEMENTS);

            if (UserTokenSource.IsCancellationRequested)
                return;

            if (response.Success)
            {
                if (response.Data != null)
                {
                    // Replaced only on success with data, so a failed reload keeps the previous
                    // achievements for HasAchievement.
                    AchievementsUnlocked.Clear();
                    AchievementsUnlocked.AddRange(response.Data);
                }
            }
            else
            {
                PrintUserError(response.ErrorMessage);
            }
        }

        internal void UpdateHighscores()
        {
            UpdateHighscoresAsync();
        }

        /// <summary>
        /// Same pattern for Highscores. It posts the app id, and CheckHighscore and
        /// RetrieveHighscore read the result.
        /// </summary>
        private async Task UpdateHighscoresAsync()
        {
            if (!LoggedIn)
            {
                PrintUserError($"User not logged in!");
                return;
            }

            if (Highscores == null)
                Highscores = new List<HighscoreData>();

            var request = new
            {
                appID = TALDERENConfigurations.Instance.AppID
            };
            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<HighscoreData[]>(
                endpoint: "profile/highscores", TALDERENJson.Serialize(request), method: RestMethodType.POST,
                state: TALDERENState.GETTING_HIGHSCORES);

            if (UserTokenSource.IsCancellationRequested)
                return;

            if (response.Success)
            {
                if (response.Data != null)
                {
                    Highscores.Clear();
                    Highscores.AddRange(response.Data);
                }
            }
            else
            {
                PrintUserError(response.ErrorMessage);
            }
        }
        
        internal void UpdateLastTransactions()
        {
            UpdateLastTransactionsAsync();
        }

        /// <summary>
        /// Reloads transactions and finds those newer than the previous newest one by its Link.
        /// Example: previous list [A, B] and new list [C, D, A, B] give index 2, so C and D are
        /// checked and those sent to this account raise OnTALDERENReceived.
        /// </summary>
        private async Task UpdateLastTransactionsAsync()
        {
            if (!LoggedIn)
            {
                PrintUserError($"User not logged in!");
                return;
            }

            // Both lists are created on first use. An empty snapshot means the first load raises
            // no received events.
            if (_lastUpdateTransactionHistory == null)
                _lastUpdateTransactionHistory = new List<string>();

            if (TransactionHistory == null)
                TransactionHistory = new List<TransactionHistory>();

            var response =
                await TALDERENRequesterHandler.Instance.CreateRequestAsync<UserTransactionDetails[]>(
                    "eos/history/transactions", jsonBody: null, method: RestMethodType.GET, state: TALDERENState.GETTING_TRANSACTIONS_LIST);

            if (UserTokenSource.IsCancellationRequested)
                return;

            if (response.Success)
            {
                // The snapshot is taken only when a previous list exists, so the first successful
                // load leaves it empty.
                if (TransactionHistory != null && TransactionHistory.Count > 0)
                {
                    _lastUpdateTransactionHistory.Clear();
                    foreach (TransactionHistory obj in TransactionHistory)
                        _lastUpdateTransactionHistory.Add(obj.Link);
                }

                // The amount string is parsed to a double. The other fields are copied as is.
                var updatedList = response.Data.Select(transaction => new TransactionHistory()
                {
                    BlockTime = transaction.BlockTime,
                    From = transaction.From,
                    To = transaction.To,
                    Quantity = TALDERENUtils.ParseStringValue(transaction.Amount),
                    Memo = transaction.Memo,
                    Link = transaction.Link
                }).ToList();

                TransactionHistory.Clear();
                TransactionHistory.AddRange(updatedList);

                if (_lastUpdateTransactionHistory.Count > 0 && TransactionHistory.Count > 0)
                {
                    // Only the previous newest link is searched for. If it is missing from the new
                    // list, FindIndex gives -1 and the method returns without raising any events.
                    var idx = TransactionHistory.FindIndex(x => x.Link == _lastUpdateTransactionHistory.First());

                    // The current transactions list doesn't need any updates
                    if (idx <= 0)
                        return;

                    // Entries before idx are the newer ones. Only transfers to this account raise
                    // an event, and with notifyUser false.
                    for (int i = 0; i < idx; i++)
                    {
                        if (TransactionHistory[i].To == AccountName)
                            TALDERENUser_OnTALDERENReceived(TransactionHistory[i], false);
                    }
                }
            }
            else
            {
                PrintUserError(response.ErrorMessage);
            }
        }

        /// <summary>
        /// Needs bug reporting enabled, an attached image and a registered game. It then uploads
        /// the screenshot with the report fields and passes the server result to onBugReported.
        /// </summary>
        internal async void ReportBug(BugReportContent bugReport, Action<bool, string> onBugReported)
        {
            if (!LoggedIn)
            {
                PrintUserError($"User not logged in!");
                return;
            }

            // When reporting is disabled the player is warned and the callback gets false with an
            // empty message.
            if (!TALDERENGame.HasBugReportEnabled)
            {
                QUDOUI.Warn("Bug reporting is not enabled for this game");
                try { onBugReported?.Invoke(false, ""); } catch (Exception e) { PrintUserError("There was an error when invoking 'onBugReported'!\n" + e.Message + "\n" + e.StackTrace); }
                return;
            }
            
            // The image is required: a report without one gets false with an empty message.
            if (bugReport.ImageUpload == null)
            {
                QUDOUI.Warn("The bug report needs an image to be sent!");
                onBugReported?.Invoke(false, "");
                return;
            }
            
            var payload = new
            {
                timestamp = DateTime.UtcNow.ToString("s"),
            };

            // The same encrypted timestamp payload as GiveAchievement. A null result stops the
            // report without calling onBugReported.
            var encryptedBytes = TALDERENGame.EncryptToken(TALDERENJson.Serialize(payload));
            if (encryptedBytes == null)
            {
                TALDERENUtils.PrintError($"To report a bug the game needs to be registered! Please build the game!", null, "[TALDEREN REWARD]");
                TALDERENNotificationsMonotoring.GameNotRegisteredNotification();
                return;
            }
            
            // These fields travel as form data next to the uploaded file. gameVersion comes from
            // Application.version.
            var obj = new Dictionary<string, object>
            {
                { "appID", TALDERENConfigurations.Instance.AppID },
                { "gameVersion", Application.version },
                { "title", bugReport.BugTitle },
                { "description", bugReport.Description },
                { "category", bugReport.Category },
                { "encryptedPayload", encryptedBytes }
            }; 
            
            // The screenshot is encoded as JPG and sent as the file part.
            var response = await TALDERENRequesterHandler.Instance.SendFile<string>("game/bugreports/report", 
                bugReport.ImageUpload.EncodeToJPG(), "screenshot.jpg", "image/png",
                RestMethodType.POST, obj);

            if (UserTokenSource.IsCancellationRequested)
                return;

            try { onBugReported?.Invoke(response.Success, response.ErrorMessage); } catch (Exception e) { PrintUserError("There was an error when invoking 'onBugReported'!\n" + e.Message + "\n" + e.StackTrace); }
        }

        /// <summary>
        /// Loads this user's bug reports for the current app name. When reporting is disabled or
        /// the request fails, the callback gets null.
        /// </summary>
        internal async void GetBugsReported(Action<BugReported[]> onResponse)
        {
            if (!LoggedIn)
            {
                PrintUserError($"User not logged in!");
                return;
            }

            // No request is made when bug reporting is disabled.
            if (!TALDERENGame.HasBugReportEnabled)
            {
                try { onResponse?.Invoke(null); } catch (Exception e) { PrintUserError("There was an error when invoking 'onResponse'!\n" + e.Message + "\n" + e.StackTrace); }
                return;
            }

            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<BugReported[]>(
                endpoint: "profile/bugreports?game=" + TALDERENConfigurations.Instance.AppName, jsonBody: null, method: RestMethodType.GET,
                state: TALDERENState.CHECKING_USER_REPORTED_BUGS);

            if (UserTokenSource.IsCancellationRequested)
                return;

            if (response.Success)
            {
                // A success with null data keeps the previous UserBugsReported, but the callback
                // still gets null.
                if (response.Data != null)
                    UserBugsReported = response.Data;

                try { onResponse?.Invoke(response.Data); } catch (Exception e) { PrintUserError("There was an error when invoking 'onResponse'!\n" + e.Message + "\n" + e.StackTrace); }
            }
            else
            {
                try { onResponse?.Invoke(null); } catch (Exception e) { PrintUserError("There was an error when invoking 'onResponse'!\n" + e.Message + "\n" + e.StackTrace); }

            }
        }

        /// <summary>
        /// Keeps only the first review returned. Failure, an empty array or a null first entry
        /// leaves Review unchanged.
        /// </summary>
        internal async Task UpdateUserReviewAsync()
        {
            if (!LoggedIn)
            {
                PrintUserError($"User not logged in!");
                return;
            }

            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<GameReview[]>(
                endpoint: "profile/gamereviews?game=" + TALDERENConfigurations.Instance.AppName, jsonBody: null, method: RestMethodType.GET,
                state: TALDERENState.GETTING_USER_REVIEWS);

            if (UserTokenSource.IsCancellationRequested)
                return;

            // Every condition must hold, so a null or empty array is skipped without an index
            // error.
            if (response.Success && response.Data != null && response.Data.Length >= 1 && response.Data[0] != null)
            {
                Review = response.Data[0];
            }
        }

        /// <summary>
        /// Logout's the user from the TALDEREN SDK and closes the connection to our backend if any.
        /// </summary>
        /// <param name="onUserLoggedOut">Event called when the server finishes logging the user out.</param>
        /// <param name="reason">A custom message saying why the user has logged off the SDK. [Used mostly for logging]</param>
        public async void Logout(Action<bool> onUserLoggedOut, string reason, bool ignoreBackendReport = false)
        {
            if (!LoggedIn)
            {
                onUserLoggedOut?.Invoke(false);
                return;
            }

            // The wallet is flushed before the token is cancelled and the socket is closed.
            await AssetWallet.UpdateAssetWalletData();
            // Cancelling here makes pending requests in this class return early after their await
            // instead of writing into a user that is logging out.
            UserTokenSource.Cancel();
            // Closing the socket here stops further socket traffic for this user.
            Socket.Disconnect();
            var request = new
            {
                appID = TALDERENConfigurations.Instance.AppID,
                deviceId = SystemInfo.deviceUniqueIdentifier.ToString(),
                deviceName = SystemInfo.deviceName
            };

            try
            {
                // ignoreBackendReport skips the server call. The login buttons are then not reset
                // here.
                if (!ignoreBackendReport)
                {
                    var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>("auth/logout",
                        TALDERENJson.Serialize(request), RestMethodType.POST, TALDERENState.LOGGIN_OUT);

                    // Reset right after the server answers, whether the call succeeded or not.
                    TALDERENLoginButton.SetAllLoadingState(false);

                    if (!response.Success)
                    {
                        // If he wants to logout, we don't care the server is unaware
                        PrintUserError("An error occurred when logging out!\n" + response.ErrorMessage);
                    }
                }
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("Error Trying to logout | Message : " + e, null, "[TALDEREN USER]");
            }
            // The reason is logged as a warning for every logout that reaches this point.
            PrintUserWarning("User logout out due to reason: " + reason, "[TALDEREN USER]");
            InternalLogout(onUserLoggedOut);
        }

        /// <summary>
        /// Attempts to deletes the currently logged-in user account.
        /// </summary>
        internal async Task DeleteAccount()
        {
            if (!LoggedIn)
            {
                TALDERENUtils.PrintError("Can't delete an account that is not logged-in!", null, "[TALDEREN USER]");
                return;
            }

            // The service is created in the constructor, so this guard only matters if something
            // has set it to null.
            if (_userManagementService == null) // just in case
            {
                TALDERENUtils.PrintError("User management service not defined. Please contact support.", null, "[TALDEREN USER]");
                return;
            }

            await _userManagementService.DeleteAccount(this);
        }
        
        /// <summary>
        /// Local teardown in order: drop update subscribers, stop and destroy the helper, clear the
        /// cookie, reset the wallet, report success, then UserEnd.
        /// </summary>
        private void InternalLogout(Action<bool> onUserLoggedOut)
        {
            // Clears every OnUserUpdate subscriber, so UI bound to this user stops receiving
            // updates.
            OnUserUpdate = null;

            if (_userHelper)
            {
                foreach (Coroutine routine in _userRoutines)
                    _userHelper.StopCoroutine(routine);
                // Destroying the helper also removes its update, quit, pause and focus callbacks.
                MonoBehaviour.Destroy(_userHelper.gameObject);
            }

            // Clears the stored login cookie for this account.
            TALDERENUserCookieEncrypt.LogoutUserCookie(AccountName, UserCookie);

            AssetWallet?.Reset();
            // onUserLoggedOut gets true before UserEnd raises OnUserLogout and OnAnyUserLoggedOut.
            onUserLoggedOut?.Invoke(true);
            UserEnd();
        }
    }
}
