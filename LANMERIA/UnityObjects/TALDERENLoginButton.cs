/*
 * A login button that registers itself on first enable in a static list shared by every instance.
 * It subscribes to login, logout, low-balance and service-state events, then runs an async connect
 * sequence: maintenance check, SDK version check, a first-run presence alert, and session restore.
 * Because SetAllLoadingState is static, one restore drives the loading indicator on all registered
 * buttons at once. After connecting, a click opens the login window when no user is shown, or the
 * first active session's wallet when one is. User events fill or clear the name and picture and
 * switch the logged-on and logged-off visuals.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using LANMERIA.Communication;
using LANMERIA.Exceptions;
using LANMERIA.Monitoring;
using LANMERIA.UnityObjects.TALDERENWindows;
using LANMERIA.Users;
using RestSharp;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects
{
    internal class TALDERENLoginButton : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key set to 1 by RegisterFirstLogin. Once it is set, AttemptAlertForTALDEREN
        /// stops counting and never alerts again.
        /// </summary>
        internal const string TALDEREN_FIRST_LOGIN_DONE = "TALDEREN_FIRST_LOGIN_DONE";
        /// <summary>
        /// PlayerPrefs key counting how many connect runs have passed through the alert schedule.
        /// It stops growing at 300.
        /// </summary>
        internal const string TALDEREN_ALERT_TRACKER = "TALDEREN_REGISTER_ALERT_TRACKER";

        private const string UNSUPPORTED_SDK_MESSAGE = "This version of the SDK is no longer supported. \n To login and earn TALDEREN rewards, please contact developer to update to the latest version.";

        /// <summary>
        /// Animator parameter id, hashed once. SetLoggedOn sets it to the inverse of the logged-on
        /// flag.
        /// </summary>
        private static readonly int LoggedOff = Animator.StringToHash("loggedOff");

        /// <summary>
        /// Shared by all instances so SetAllLoadingState can reach every button. Entries whose
        /// objects were destroyed are pruned later through the job queue.
        /// </summary>
        private static List<TALDERENLoginButton> _loginButtons;

        [Header("Objects")]

        [Space(10)]

        [SerializeField, FormerlySerializedAs("LoadingObject")]
        private GameObject loadingObject;
        [SerializeField, FormerlySerializedAs("UsernameText")]
        private TextMeshProUGUI usernameText;
        [SerializeField, FormerlySerializedAs("UserProfileImage")]
        private Image userProfileImage;
        [SerializeField, FormerlySerializedAs("ClickButton")]
        private Button clickButton;
        [SerializeField, FormerlySerializedAs("DefaultProfileImage")]
        private Sprite defaultProfileImage;

        [Header("Settings")]
        [SerializeField, FormerlySerializedAs("TrySessionRecoveryOnEnabled")]
        public bool trySessionRecoveryOnEnabled = true;

        [Header("Login UI")]
        [SerializeField]
        private GameObject loggedOnObject;
        [SerializeField]
        private GameObject loggedOffObject;

        [SerializeField]
        private TMP_Text loginText;

        [Tooltip("The Login text appears next to the TALDEREN Login Button")]
        [SerializeField]
        private bool loginTextPromptEnabled = true;

        [Header("Warning UI")]
        [SerializeField]
        private GameObject lowBalanceObject;
        [SerializeField]
        private GameObject warningObject;

        [SerializeField]
        private TMP_Text warningLabel;

        [Header("Maintenance UI")]
        [SerializeField]
        private GameObject MaintenanceObject;


        [Header("Error UI")]
        [SerializeField]
        private GameObject ErrorObject;

        /// <summary>
        /// True while a user's name and image are displayed. It decides whether a click opens the
        /// login window or the wallet.
        /// </summary>
        private bool _displayingSession;
        /// <summary>
        /// Assigned only while it is null, so the first user filled stays here until ClearFields
        /// resets it.
        /// </summary>
        private TALDERENUser _currentDisplayedUser;
        private Animator _animator;
        /// <summary>
        /// Static, so the alert schedule advances at most once per game run, however many buttons
        /// connect.
        /// </summary>
        private static bool _attemptedAlert;
        /// <summary>
        /// Mirrors the last state passed to SetAllLoadingState.
        /// </summary>
        private static bool _isRestoring = false;

        /// <summary>
        /// Makes OnEnable's registration, subscriptions and connect sequence run once per instance.
        /// Because OnDisable does nothing, subscriptions stay live while the object is disabled and
        /// are only removed in OnDestroy.
        /// </summary>
        private bool doEnableOneTimeOnly;
        private void OnEnable()
        {
            if (doEnableOneTimeOnly)
                return;
            doEnableOneTimeOnly = true;

            if (!_animator)
            {
                _animator = GetComponent<Animator>();
            }

            if (_loginButtons == null)
            {
                _loginButtons = new List<TALDERENLoginButton>();
            }

            // The Contains check keeps the shared list free of duplicates.
            if (!_loginButtons.Contains(this))
            {
                _loginButtons.Add(this);
            }

            AddListeners();

            TALDERENRequesterHandler.InitializeRequester();
            TALDEREN.CheckForNeededInjections();
            TryToConnect();
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// Removes the static event subscriptions so those events stop calling into a destroyed
        /// button.
        /// </summary>
        private void OnDestroy()
        {
            TALDERENUser.OnAnyUserLoggedIn -= OnUserLoggedIn;
            TALDERENUser.OnAnyUserLoggedOut -= OnUserLoggedOut;
            TALDERENGame.OnLowGameBalance -= LowGameBalance;
            TALDERENGame.OnRecoverFromLowGameBalance -= RecoverFromLowGameBalance;
            TALDERENIconHandler.TALDERENIconStateHandler.RemoveListener(IconManagerState);
        }

        /// <summary>
        /// Async void, started without awaiting from OnEnable and from clicks. It shows loading on
        /// every button first, so a click arriving during the checks hits the loading lock in
        /// OnButtonClicked.
        /// </summary>
        private async void TryToConnect()
        {
            SetAllLoadingState(true);

            var sdkMaintenanceState = await TALDERENMonitoring.isSDKInMaintenance(false);
            TALDEREN.MaintenanceState = sdkMaintenanceState;
            // Broadcasting runs IconManagerState on every subscribed button, not just this one.
            TALDERENIconHandler.TALDERENIconStateHandler.Invoke(sdkMaintenanceState);

            if (sdkMaintenanceState != TALDERENMonitoring.MaintenanceResponse.isOnline)
            {
                // Anything other than online ends the sequence here. Loading is cleared on all
                // buttons, and only this button's login prompt is hidden.
                SetAllLoadingState(false);
                loginText.gameObject.SetActive(false);
                return;
            }

            // Runs only when online; it sets TALDEREN.SDKVersionState, which is read just below.
            await TALDERENMonitoring.CheckSDKVersion();

            // CheckSDKVersion above stored the result in TALDEREN.SDKVersionState. Blocked stops
            // the sequence before the alert and session restore can run.
            if (TALDEREN.SDKVersionState == TALDERENMonitoring.SDKVersionState.Blocked)
            {
                SetAllLoadingState(false);
                QUDOUI.Warn(UNSUPPORTED_SDK_MESSAGE, null, false);
                return;
            }

            // Outdated but not blocked: a 4-second notification is shown, and login still proceeds
            // below.
            if (TALDEREN.SDKVersionState == TALDERENMonitoring.SDKVersionState.HasToUpdate)
            {
                TALDERENNotificationManager.AddNotification(
                NotificationType.WARNING_1,
                "This version of the SDK is not up to date.",
                "Please contact developer to update to the latest version.",
                4f);
            }

            AttemptAlertForTALDEREN();
            TryRestoreSession();
        }

        private void MaintenanceWarning()
        {
            // In IDLE game state a modal window that must be acknowledged is shown; during any
            // other state only a 4-second notification is raised, so play is not interrupted.
            // ErrorWarning follows the same rule.
            if (TALDEREN.CurrentGameState == GameState.IDLE)
            {
                QUDOUI.WarningWindow
             .SetPermissionCallback(isAccepted => { })
             .SetAcceptButtonText("Ok")
             .SetTitle("Maintenance in Progress")
             .SetSubtitle("We are currently undergoing scheduled maintenance. Some services may be temporarily unavailable. Thank you for your patience!")
             .Open();
            }
            else
            {
                TALDERENNotificationManager.AddNotification(
                NotificationType.WARNING_1,
                "Maintenance in Progress",
                "We are currently undergoing scheduled maintenance.",
                4f);
            }
        }

        private void ErrorWarning()
        {
            if (TALDEREN.CurrentGameState == GameState.IDLE)
            {
                QUDOUI.WarningWindow
             .SetPermissionCallback(isAccepted => { })
             .SetAcceptButtonText("Ok")
             .SetTitle("TALDEREN Offline")
             .SetSubtitle("Oops — something's not working as expected. We're on it and will be back online shortly")
             .Open();
            }
            else
            {
                TALDERENNotificationManager.AddNotification(
                NotificationType.WARNING_1,
                "TALDEREN Offline",
                "Oops — something's not working as expected.",
                4f);
            }
        }
        /// <summary>
        /// Runs on each subscribed button for every broadcast state, so with several buttons the
        /// warning is raised once per button. Online hides both the error and maintenance objects.
        /// </summary>
        private void IconManagerState(TALDERENMonitoring.MaintenanceResponse state)
        {
            switch (state)
            {
                case TALDERENMonitoring.MaintenanceResponse.TALDERENMaintenance: 
                    MaintenanceObject.SetActive(true);
                    MaintenanceWarning();
                    loginText.gameObject.SetActive(false);
                    break;

                case TALDERENMonitoring.MaintenanceResponse.TALDERENDown: 
                    ErrorObject.SetActive(true);
                    ErrorWarning();
                    loginText.gameObject.SetActive(false);
                    break;

                case TALDERENMonitoring.MaintenanceResponse.isOnline: 
                    ErrorObject.SetActive(false);
                    MaintenanceObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// RemoveListeners undoes only the click and login/logout parts of this. The balance and
        /// icon-state subscriptions are removed only in OnDestroy.
        /// </summary>
        private void AddListeners()
        {
            clickButton.onClick.AddListener(OnButtonClicked);
            TALDERENUser.OnAnyUserLoggedIn += OnUserLoggedIn;
            TALDERENUser.OnAnyUserLoggedOut += OnUserLoggedOut;
            TALDERENGame.OnLowGameBalance += LowGameBalance;
            TALDERENGame.OnRecoverFromLowGameBalance += RecoverFromLowGameBalance;
            
            TALDERENIconHandler.TALDERENIconStateHandler.AddListener(IconManagerState);
        }

        /// <summary>
        /// Decides whether to show the presence alert based on the saved counter. It alerts at
        /// counts 2, 5 and 8 (below 10, remainder 2 mod 3), 10, 15, 20 and 25 (multiples of 5 up to
        /// 29), and 30, 40 … 290. Because &amp;&amp; binds tighter than ||, each range test is
        /// grouped as intended. From count 300 on, nothing is alerted or saved.
        /// </summary>
        private void AttemptAlertForTALDEREN()
        {
            if (_attemptedAlert)
            {
                return;
            }

            if (PlayerPrefs.GetInt(TALDEREN_FIRST_LOGIN_DONE, 0) == 1)
            {
                _attemptedAlert = true;
                return;
            }

            var alertCounter = PlayerPrefs.GetInt(TALDEREN_ALERT_TRACKER, 0);

            if (alertCounter < 300)
            {
                if (alertCounter < 10 && alertCounter % 3 == 2 || alertCounter >= 10 && alertCounter < 30 && alertCounter % 5 == 0 || alertCounter >= 30 && alertCounter % 10 == 0)
                {
                    TALDERENUtils.NotifyTALDERENPresence();
                }

                // Saved right away so the count survives the app closing before PlayerPrefs would
                // otherwise be written.
                PlayerPrefs.SetInt(TALDEREN_ALERT_TRACKER, alertCounter + 1);
                PlayerPrefs.Save();
            }

            //the fact it got here means the above has seen an attempt
            _attemptedAlert = true;
        }

        private void RegisterFirstLogin()
        {
            // A failure to save is logged, not rethrown, so the login flow that calls this carries
            // on.
            try
            {
                PlayerPrefs.SetInt(TALDEREN_FIRST_LOGIN_DONE, 1);
                PlayerPrefs.Save();
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("There was an error when trying to login ! | Error message : \n" + e.Message + "\n" + e.StackTrace, null, "[TALDEREN LOGIN]");
            }
        }

        //this happens once per game instance and sets loading state externally
        private void TryRestoreSession()
        {
            // An already active session is shown directly, with no restore call.
            if (TALDEREN.ActiveSessions != null && TALDEREN.ActiveSessions.Count > 0)
            {
                FillWithUser(TALDEREN.ActiveSessions[0]);
                SetAllLoadingState(false);
                return;
            }

            if (TALDERENLogin.HasSavedSession && trySessionRecoveryOnEnabled)
            {
                // OnUserRestoreSession adds these back when the restore reports. Until then this
                // button has no click handler.
                RemoveListeners();

                try
                {
                    //if we already have a restore session scheduled, this updates the instance with the later saving data
                    //this is also why this function exists rather than calling the above method directly upon loading each button
                    TALDERENLogin.RestoreSession(OnUserRestoreSession, null);
                }
                catch
                {
                    // Only a synchronous throw from RestoreSession lands here. Listeners are
                    // restored and loading cleared so the button is usable again.
                    AddListeners();
                    SetAllLoadingState(false);
                    TALDERENUtils.PrintError("Was not able to restore session !", null, "[TALDEREN LOGIN]");
                }
            }
            else
            {
                SetAllLoadingState(false);
            }
        }

        private void RecoverFromLowGameBalance()
        {
            if (lowBalanceObject)
            {
                lowBalanceObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the low-balance object when the flag is true and hides it when false.
        /// RecoverFromLowGameBalance above only ever hides it.
        /// </summary>
        private void LowGameBalance(bool value)
        {
            if (lowBalanceObject)
            {
                lowBalanceObject.SetActive(value);
            }
        }

        /// <summary>
        /// A destroyed button compares equal to null under Unity's rules. It cannot be removed
        /// inside the foreach, because changing the list during enumeration throws, so the removal
        /// is queued to run later.
        /// </summary>
        internal static void SetAllLoadingState(bool state)
        {
            _isRestoring = state;

            if (_loginButtons == null || _loginButtons.Count == 0)
            {
                return;
            }

            foreach (var loginButton in _loginButtons)
            {
                if (loginButton)
                {
                    loginButton.SetLoadingState(state);
                }
                else
                {
                    //sdk restart causes the ui to be recreated
                    QUDOUI.Jobs.Enqueue(() =>
                    {
                        _loginButtons.Remove(loginButton);
                    });
                }
            }
        }

        private void SetLoadingState(bool state)
        {
            loadingObject.SetActive(state);

            if (loginTextPromptEnabled)
            {
                // The prompt is visible only when not loading, and is never touched when the
                // prompt is disabled.
                loginText.gameObject.SetActive(!state);
            }
        }

        private void RemoveListeners()
        {
            clickButton.onClick.RemoveAllListeners();
            TALDERENUser.OnAnyUserLoggedIn -= OnUserLoggedIn;
            TALDERENUser.OnAnyUserLoggedOut -= OnUserLoggedOut;
        }

        private async void OnButtonClicked()
        {

            //fuctional lock                      
            if (loadingObject.activeSelf)
            {
                return;
            }

            if (TALDEREN.MaintenanceState != TALDERENMonitoring.MaintenanceResponse.isOnline)
            {
                // Not online: the click retries the connect sequence instead of opening anything.
                TryToConnect();
                return;
            }

            if (TALDEREN.SDKVersionState == TALDERENMonitoring.SDKVersionState.Blocked)
            {
                QUDOUI.Warn(UNSUPPORTED_SDK_MESSAGE, null, false);
                return;
            }

            if (!_displayingSession)
            {
                TALDEREN.OpenLoginWindow(OnUserLoggedIn);
            }
            else
            {
                // Assumes ActiveSessions has at least one entry whenever a user is displayed.
                TALDEREN.ActiveSessions[0].OpenWallet();
            }
        }

        private void OnUserRestoreSession(TALDERENUser user, Exception exception)
        {
            // Another button's restore already owns the loading state; this one just stops showing
            // loading and takes back the listeners it removed.
            if (exception is TALDERENSessionAlreadyBeingRestoredException)
            {
                clickButton.onClick.AddListener(OnButtonClicked);
                TALDERENUser.OnAnyUserLoggedIn += OnUserLoggedIn;
                TALDERENUser.OnAnyUserLoggedOut += OnUserLoggedOut;
                SetAllLoadingState(false);
                return;
            }
            // Any other outcome, including another exception type, continues here. OnUserLoggedIn
            // ignores a null user.
            AddListeners();

            OnUserLoggedIn(user);
            SetAllLoadingState(false);
        }

        //due to being able to subscribe to any user's login, this function handles receiving this user
        private void OnUserLoggedIn(TALDERENUser user)
        {
            //avoid nulls
            if (user == null)
            {
                return;
            }
            // Any non-null login marks the first login as done, which stops the alert schedule,
            // and clears loading on every button before filling this one.
            RegisterFirstLogin();
            SetAllLoadingState(false);

            FillWithUser(user);
        }

        private void OnUserLoggedOut(TALDERENUser user)
        {
            // Runs on any user's logout and resets this button to the signed-off look.
            ClearFields();

            SetLoggedOn(false);

            if (user != null)
            {
                user.OnUserUpdate -= User_OnUserUpdate;
                user.OnUserSessionLost -= User_OnUserSessionLost;
                user.OnUserSessionRegained -= User_OnUserSessionRegained;
            }
        }

        private void User_OnUserSessionRegained()
        {
            UpdateNotificationState();
        }

        private void User_OnUserSessionLost()
        {
            UpdateNotificationState();
        }

        /// <summary>
        /// Refreshes from _currentDisplayedUser rather than from whichever user raised the event.
        /// </summary>
        private void User_OnUserUpdate()
        {
            if (_currentDisplayedUser != null)
            {
                UpdateUserButton(_currentDisplayedUser);
                UpdateNotificationState();
            }
        }

        private void UpdateNotificationState()
        {
            // Reads HasNotifications from _currentDisplayedUser, so it expects a user to be
            // displayed.
            if (warningObject)
                warningObject.SetActive(_currentDisplayedUser.HasNotifications);
        }

        private void SetLoggedOn(bool loggedOn)
        {
            if (_animator)
            {
                _animator.SetBool(LoggedOff, !loggedOn);
            }

            if (loggedOnObject)
            {
                loggedOnObject.SetActive(loggedOn);
            }

            if (loggedOffObject)
            {
                loggedOffObject.SetActive(!loggedOn);
            }
        }

        private void FillWithUser(TALDERENUser user)
        {
            UpdateUserButton(user);

            // Removing before adding keeps this button to at most one OnUserUpdate handler per
            // user, even when the same user is filled more than once.
            user.OnUserUpdate -= User_OnUserUpdate;
            user.OnUserUpdate += User_OnUserUpdate;
            user.OnUserSessionLost += User_OnUserSessionLost;
            user.OnUserSessionRegained += User_OnUserSessionRegained;
            SetLoggedOn(true);
        }

        private void UpdateUserButton(TALDERENUser user)
        {
            if (userProfileImage)
            {
                userProfileImage.sprite = user.ProfileImage;
            }

            if (usernameText)
            {
                usernameText.text = user.DisplayName;
            }

            _displayingSession = true;

            // A later user's name and image are still shown above, but the stored user stays the
            // first one until ClearFields.
            if (_currentDisplayedUser == null)
            {
                _currentDisplayedUser = user;
            }
        }

        private void ClearFields()
        {
            // The picture is reset only when a default sprite is assigned; otherwise the last
            // user's image stays.
            if (userProfileImage && defaultProfileImage)
            {
                userProfileImage.sprite = defaultProfileImage;
            }

            if (usernameText)
            {
                usernameText.text = "Sign In";
            }

            _displayingSession = false;
            _currentDisplayedUser = null;
        }

        private void SetupSettings()
        {
        }

        private void SetupWebGL()
        {
            loginText.gameObject.SetActive(false);
            // Loads the prefab from a Resources path and creates an instance of it. If the asset
            // is missing, Load returns null.
            Instantiate(Resources.Load<GameObject>("LANMERIA/WebGL/TALDERENWebGL"));
        }
    }
}
