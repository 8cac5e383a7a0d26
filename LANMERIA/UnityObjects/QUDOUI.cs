/*
 * Acts as one scene-wide hub for the TALDEREN UI. A single MonoBehaviour holds inspector
 * references to the window components and publishes itself as the static Instance in Awake. Static
 * members hand those windows out, or configure and open them through fluent builder chains. Static
 * state outlives any single instance: the loaded sprites, the job queue, the current theme and the
 * profile user last opened. Each frame, Update drains Jobs and then ticks the notification
 * manager, so work queued from elsewhere runs on Unity's update loop. Permission-style requests
 * show a loading state once the user answers, and close only when the caller invokes the
 * completion callback it was handed.
 */
using System;
using System.Collections.Concurrent;
using TMPro;
using LANMERIA.ScriptableObjects;
using LANMERIA.UnityObjects.TALDERENWindows;
using LANMERIA.Users;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LANMERIA.InputHandler;
using LANMERIA.Configurations;

namespace LANMERIA.UnityObjects
{
    /// <summary>
    /// Most static members read through Instance, so they throw a NullReferenceException until some
    /// QUDOUI has run Awake; only AnyWindowOpen and OpenBugReporter check for a missing instance
    /// first.
    /// </summary>
    public class QUDOUI : MonoBehaviour
    {
        /// <summary>
        /// Given the input handler during Awake when assigned, and exposed through the static
        /// Inputs property.
        /// </summary>
        [SerializeField]
        private QUDOUIInputs inputs;

        /// <summary>
        /// Used by ForceHide and ForceShow to toggle visibility and interaction without
        /// deactivating the GameObject.
        /// </summary>
        [Space(10)]
        [SerializeField]
        private CanvasGroup canvasGroup;

        /// <summary>
        /// Exposed as InputInterface and handed to inputs during Awake.
        /// </summary>
        [SerializeField]
        private TALDERENInputHandler inputHandler;

        #region WINDOWS
        [Header("TALDEREN WINDOWS")]
        [SerializeField]
        private TALDERENSingleInputWindow singleInputWindow;

        /// <summary>
        /// Not exposed through a static property; Awake passes it to TALDERENNotificationManager
        /// instead.
        /// </summary>
        [SerializeField]
        private TALDERENPopupWindow popupWindow;

        [SerializeField]
        private TALDERENLoginRegisterWindow loginRegisterWindow;

        [SerializeField]
        private TALDERENProfileWindow profileWindow;

        [SerializeField]
        private TALDERENLeaderboardWindow leaderboardWindow;

        [SerializeField]
        private TALDERENNewBugWindow newBugWindow;

        [SerializeField]
        private TALDERENPermissionWindow simplePermissionWindow;

        [SerializeField]
        private TALDERENTransactionPermissionWindow transactionPermissionWindow;

        [SerializeField]
        private TALDERENProductPermissionWindow productPermissionWindow;

        [SerializeField]
        private TALDERENImageChangeWindow imageChangeWindow;

        [SerializeField]
        private TALDERENSingleInputConfirmWindow singleInputConfirmWindow;

        [SerializeField]
        private TALDERENBugWindow bugWindow;

        [SerializeField]
        private TALDERENCaptchaWindow captchaWindow;

        /// <summary>
        /// The warning, balance-limit and delete-account windows share the TALDERENPermissionWindow
        /// type with simplePermissionWindow but are separate components, so configuring one leaves
        /// the others untouched.
        /// </summary>
        [SerializeField]
        private TALDERENPermissionWindow warningWindow;

        [SerializeField]
        private TALDERENPermissionWindow balanceLimitReachedWindow;

        [SerializeField]
        private TALDERENTimerWindow timerWindow;

        [SerializeField]
        private TALDERENPermissionWindow deleteAccountWindow;

        [SerializeField]
        private TALDERENAccountVerifyWindow AccountVerifyindow;

        #endregion

        #region STATIC
        /// <summary>
        /// Returns false instead of throwing when no instance exists; Unity's overloaded comparison
        /// also treats a destroyed instance as null.
        /// </summary>
        public static bool AnyWindowOpen
        {
            get
            {
                return Instance == null ? false : Instance.CheckAnyWindowOpen();
            }
        }

        /// <summary>
        /// These static window accessors return the inspector reference as it is, so an unassigned
        /// field comes back null.
        /// </summary>
        internal static TALDERENSingleInputWindow SingleInputWindow
        {
            get
            {
                return Instance.singleInputWindow;
            }
        }

        internal static TALDERENLeaderboardWindow LeaderboardWindow
        {
            get
            {
                return Instance.leaderboardWindow;
            }
        }

        internal static TALDERENProfileWindow ProfileWindow
        {
            get
            {
                return Instance.profileWindow;
            }
        }

        internal static TALDERENPermissionWindow SimplePermissionWindow
        {
            get
            {
                return Instance.simplePermissionWindow;
            }
        }

        internal static TALDERENTransactionPermissionWindow TransactionPermissionWindow
        {
            get
            {
                return Instance.transactionPermissionWindow;
            }
        }

        internal static TALDERENProductPermissionWindow ProductPermissionWindow
        {
            get
            {
                return Instance.productPermissionWindow;
            }
        }
        
        internal static TALDERENCaptchaWindow CaptchaWindow
        {
            get
            {
                return Instance.captchaWindow;
            }
        }

        internal static TALDERENImageChangeWindow ImageChangeWindow
        {
            get
            {
                return Instance.imageChangeWindow;
            }
        }

        internal static TALDERENInputHandler InputInterface
        {
            get
            {
                return Instance.inputHandler;
            }
        }

        internal static TALDERENPermissionWindow WarningWindow
        {
            get
            {
                return Instance.warningWindow;
            }
        }
        internal static TALDERENPermissionWindow BalanceLimitReachedWindow
        {
            get
            {
                return Instance.balanceLimitReachedWindow;
            }
        }

        internal static TALDERENTimerWindow TimerWindow
        {
            get
            {
                return Instance.timerWindow;
            }
        }

        internal static TALDERENPermissionWindow DeleteAccountWindow
        {
            get
            {
                return Instance.deleteAccountWindow;
            }
        }

        internal static TALDERENAccountVerifyWindow AccountVerifyWindow
        {
            get
            {
                return Instance.AccountVerifyindow;
            }
        }

        internal static QUDOUIInputs Inputs
        {
            get
            {
                return Instance.inputs;
            }
        }

        /// <summary>
        /// Takes only the x component of the transform's local scale as the scale factor.
        /// </summary>
        internal static float UIScale
        {
            get
            {
                return Instance.transform.localScale.x;
            }
        }

        /// <summary>
        /// Each theme branch returns the same color string, so the result does not vary with
        /// CurrentUITheme.
        /// </summary>
        internal static string TALDERENSymbolColor
        {
            get
            {
                switch (CurrentUITheme)
                {
                    case UITheme.LIGHT:
                        return "#b2b2b2";
                    case UITheme.DARK:
                        return "#b2b2b2";
                    default:
                        return "#b2b2b2";
                }
            }
        }

        /// <summary>
        /// True for both the DESKTOP and STEAM layouts; every other layout counts as non-desktop.
        /// </summary>
        internal static bool IsDesktopUI
        {
            get
            {
                return TALDERENConfigurations.Instance.CurrentLayout == TALDERENLayout.DESKTOP || TALDERENConfigurations.Instance.CurrentLayout == TALDERENLayout.STEAM;
            }
        }
        #endregion

        #region STATIC SPRITES
        /// <summary>
        /// Sprites in this region are static, filled once by Initialize from resources, and stay
        /// null until the first Awake.
        /// </summary>
        internal static Sprite DefaultSprite { get; private set; }

        internal static Sprite GoldTrophySprite { get; private set; }

        internal static Sprite CopperTrophySprite { get; private set; }

        internal static Sprite SilverTrophySprite { get; private set; }

        internal static Sprite MedalSprite { get; private set; }

        internal static Sprite HighscoreSprite { get; private set; }

        internal static Sprite SpentSprite { get; private set; }

        internal static Sprite EarnedSprite { get; private set; }

        internal static Sprite WarningOne { get; private set; }

        internal static Sprite WarningOneDark { get; private set; }
        
        internal static Sprite WarningTwo { get; private set; }

        internal static Sprite WarningTwoDark { get; private set; }

        internal static Sprite WarningThree { get; private set; }

        internal static Sprite WarningThreeDark { get; private set; }

        internal static Sprite WarningFour { get; private set; }
        #endregion

        public static Action OnCaptchaStarted, OnCaptchaFinished;
        /// <summary>
        /// OnBugReportFinished is handed to the new-bug window by value when that window opens, so
        /// handlers added afterwards do not reach that opening; OnBugReportStarted is invoked right
        /// after the window opens.
        /// </summary>
        public static Action OnBugReportStarted, OnBugReportFinished;

        /// <summary>
        /// Being a ConcurrentQueue, it can be filled from other threads; Update dequeues and runs
        /// the jobs on the thread running Unity's update loop.
        /// </summary>
        internal static ConcurrentQueue<Action> Jobs;

        /// <summary>
        /// Assigned in Awake, so when several instances wake, the last one to run Awake is kept.
        /// </summary>
        internal static QUDOUI Instance { get; private set; }
        /// <summary>
        /// Reset to LIGHT by every Awake.
        /// </summary>
        internal static UITheme CurrentUITheme { get; set; }

        /// <summary>
        /// Set by OpenQUDOUI and cleared by the logout callback after a successful
        /// EmailOrPassChangeFunction. The bug-report openers fall back to it when no user is
        /// passed, and EmailOrPassChangeFunction dereferences it, so it must be set before that
        /// call.
        /// </summary>
        private static TALDERENUser _currentProfileUser;

        /// <summary>
        /// Static, so the sprite loading below happens once for the lifetime of the static fields,
        /// not once per instance.
        /// </summary>
        private static bool _isInitialized;
        private static void Initialize()
        {
            if (_isInitialized)
                return;

            _isInitialized = true;
            #region STATIC SPRITES
            DefaultSprite = TALDERENUtils.GetSpriteFromResource("TALDEREN_Icon");
            GoldTrophySprite = TALDERENUtils.GetSpriteFromResource("trophy-gold-icon");
            SilverTrophySprite = TALDERENUtils.GetSpriteFromResource("trophy-silver-icon");
            CopperTrophySprite = TALDERENUtils.GetSpriteFromResource("trophy-copper-icon");
            MedalSprite = TALDERENUtils.GetSpriteFromResource("medal-icon");
            HighscoreSprite = TALDERENUtils.GetSpriteFromResource("Highscore_Icon");
            SpentSprite = TALDERENUtils.GetSpriteFromResource("TALDEREN_Spent_Icon");
            EarnedSprite = TALDERENUtils.GetSpriteFromResource("TALDEREN_Received_Icon");

            WarningOne = TALDERENUtils.GetSpriteFromResource("Warning_1");
            WarningOneDark = TALDERENUtils.GetSpriteFromResource("Warning_1_Dark");
            WarningTwo = TALDERENUtils.GetSpriteFromResource("Warning_2");
            WarningTwoDark = TALDERENUtils.GetSpriteFromResource("Warning_2_Dark");
            WarningThree = TALDERENUtils.GetSpriteFromResource("Warning_3");
            WarningThreeDark = TALDERENUtils.GetSpriteFromResource("Warning_3_Dark");
            WarningFour = TALDERENUtils.GetSpriteFromResource("Warning_4");
            #endregion

            // The queue is created only when none exists, so a queue already holding jobs is never
            // replaced.
            if (Jobs != null)
                return;

            Jobs = new ConcurrentQueue<Action>();
        }

        /// <summary>
        /// Initialize runs first so the sprites and Jobs exist before anything else. Instance must
        /// be assigned before the inputs step, because InputInterface reads Instance.inputHandler.
        /// </summary>
        private void Awake()
        {
            Initialize();
            // The notification manager receives popupWindow here and is ticked from Update.
            TALDERENNotificationManager.Initialize(popupWindow);

            CurrentUITheme = UITheme.LIGHT;
            Instance = this;
            if (inputs)
                inputs.SetInputHandler(InputInterface);
        }

        /// <summary>
        /// Loops until the queue reports empty, so jobs enqueued while draining, including those
        /// queued by a running job, also run in this same frame.
        /// </summary>
        private void Update()
        {
            while(Jobs.Count > 0)
            {
                // An exception from one job is caught and discarded so the remaining jobs still
                // run; null entries are dequeued and skipped.
                try
                {
                    if (Jobs.TryDequeue(out Action job) && job != null)
                        job();
                }
                catch (Exception) { }
            }

            // Ticked once per frame, after all queued jobs have run.
            TALDERENNotificationManager.Tick();
        }

        /// <summary>
        /// Closes each listed window whose reference is assigned; the Unity bool conversion also
        /// skips references whose object was destroyed.
        /// </summary>
        internal void CloseAll()
        {
            if (singleInputWindow) singleInputWindow.Close();
            if (popupWindow) popupWindow.Close();
            if (loginRegisterWindow) loginRegisterWindow.Close();
            if (profileWindow) profileWindow.Close();
            if (leaderboardWindow) leaderboardWindow.Close();
            if (newBugWindow) newBugWindow.Close();
            if (simplePermissionWindow) simplePermissionWindow.Close();
            if (transactionPermissionWindow) transactionPermissionWindow.Close();
            if (productPermissionWindow) productPermissionWindow.Close();
            if (singleInputConfirmWindow) singleInputConfirmWindow.Close();
            if (imageChangeWindow) imageChangeWindow.Close();
            if (bugWindow) bugWindow.Close();
            if (captchaWindow) captchaWindow.Close();
            if (warningWindow) warningWindow.Close();
            if (deleteAccountWindow) deleteAccountWindow.Close();
        }

        /// <summary>
        /// ORs IsOpen across the listed windows and skips unassigned ones, so one open window is
        /// enough to return true, while no assigned references gives false.
        /// </summary>
        internal bool CheckAnyWindowOpen()
        {
            bool open = false;
            if (singleInputWindow) open |= singleInputWindow.IsOpen;
            if (loginRegisterWindow) open |= loginRegisterWindow.IsOpen;
            if (profileWindow) open |= profileWindow.IsOpen;
            if (leaderboardWindow) open |= leaderboardWindow.IsOpen;
            if (newBugWindow) open |= newBugWindow.IsOpen;
            if (simplePermissionWindow) open |= simplePermissionWindow.IsOpen;
            if (transactionPermissionWindow) open |= transactionPermissionWindow.IsOpen;
            if (productPermissionWindow) open |= productPermissionWindow.IsOpen;
            if (singleInputConfirmWindow) open |= singleInputConfirmWindow.IsOpen;
            if (imageChangeWindow) open |= imageChangeWindow.IsOpen;
            if (captchaWindow) open |= captchaWindow.IsOpen;
            if (warningWindow) open |= warningWindow.IsOpen;
            if (balanceLimitReachedWindow) open |= balanceLimitReachedWindow.IsOpen;
            if (timerWindow) open |= timerWindow.IsOpen;
            if (deleteAccountWindow) open |= deleteAccountWindow.IsOpen;
            return open;
        }

        #region STATIC FUNCTIONS


        #region TALDEREN WINDOW LAUNCH TRIGGERS

        /// <summary>
        /// Returns silently when there is no instance or no bug window; a null user falls back to
        /// the profile user last set by OpenQUDOUI, which may itself be null.
        /// </summary>
        internal static void OpenBugReporter(TALDERENUser user = null)
        {
            if (!Instance || !Instance.bugWindow)
                return;
            Instance.bugWindow.SetUser(user ?? _currentProfileUser).Open();
        }

        internal static void CloseBugReporter()
        {
            Instance.bugWindow.Close();
        }

        /// <summary>
        /// Setting alpha to 0 and turning interaction and raycasts off hides the UI while the
        /// GameObject stays active, so Update keeps draining Jobs; ForceShow restores all three.
        /// </summary>
        internal static void ForceHide()
        {
            Instance.canvasGroup.alpha = 0;
            Instance.canvasGroup.interactable = false;
            Instance.canvasGroup.blocksRaycasts = false;
        }

        internal static void ForceShow()
        {
            Instance.canvasGroup.alpha = 1;
            Instance.canvasGroup.interactable = true;
            Instance.canvasGroup.blocksRaycasts = true;
        }
        internal static void Warn(string warningText, UnityAction onConfirmed = null, bool setManualClose = false)
        {
            // The callback ignores the answer, so onConfirmed runs for either button; an exception
            // from it is logged rather than propagated into the window.
            WarningWindow.SetPermissionCallback((bool confirm) =>
            {
                try
                {
                    onConfirmed?.Invoke();
                }
                catch(Exception e)
                {
                    TALDERENUtils.PrintError(string.Concat("There was a problem when executing the 'onConfirmed' event!\n", e.Message, "\n", e.StackTrace));
                }
            });
            WarningWindow.SetTitle("Information");
            WarningWindow.SetSubtitle(warningText);

            if (setManualClose)
            {
                WarningWindow.SetManualClosure();
            }

            WarningWindow.Open();
        }

        /// <summary>
        /// The user's answer goes to grabRequestAction as Authorized, with UseMainWallet always
        /// true, together with a completion callback. The window turns its loading state on, and
        /// only that callback turns it off and closes the window. If the action throws before
        /// calling it, the error is logged and the loading state is left on. Example: quantity "5"
        /// gives the subtitle "Do you wish to grab\n&lt;b&gt;5 TALDEREN&lt;/b&gt;?", a bold amount
        /// on a second line.
        /// </summary>
        internal static void OpenGrabRequestWindow(TALDERENUser user, Action<TransactionAuthorizationDetails, Action> grabRequestAction, string balance, string savingBalance, string quantity)
        {
            TransactionPermissionWindow.SetBalanceText(balance, savingBalance)
                    .SetPermissionCallback((bool hasPermission) =>
                    {
                        TransactionPermissionWindow.SetLoading(true);
                        try
                        {
                            grabRequestAction?.Invoke(new TransactionAuthorizationDetails()
                            {
                                Authorized = hasPermission,
                                UseMainWallet = true,
                            }, () =>
                            {
                                TransactionPermissionWindow.SetLoading(false);
                                TransactionPermissionWindow.Close();
                            });
                        }
                        catch(Exception e)
                        {
                            TALDERENUtils.PrintError(string.Concat("There was a problem when calling back the 'grabRequestAction' event!\n", e.Message, "\n", e.StackTrace));
                        }
                    }).SetAcceptButtonText("Grab").SetDeclineButtonText("Decline")
                    .ClearListenersAfterAccept().SetManualClosure()
                    .SetTitle("Balance")
                    .SetSubtitle("Do you wish to grab\n<b>" + quantity + " TALDEREN</b>?")
                    .SetUser(user)
                    .Open();
        }

        /// <summary>
        /// Follows the same answer, loading and completion flow as OpenGrabRequestWindow with Pay
        /// and Decline buttons, and also forwards expirationTime and onExpired to the window.
        /// Example: quantity "10" and to "Shop" give "Pay &lt;b&gt;10 TALDEREN&lt;/b&gt;\nto
        /// &lt;b&gt;Shop&lt;/b&gt;?".
        /// </summary>
        internal static void RequestTALDERENPaymentPermission(TALDERENUser user, Action<TransactionAuthorizationDetails, Action> paymentAgreementAction, string balance, string savingsBalance, string quantity, string to, float expirationTime = 0, Action onExpired = null)
        {
            TransactionPermissionWindow.SetBalanceText(balance, savingsBalance)
                    .SetPermissionCallback((bool hasPermission) =>
                    {
                        TransactionPermissionWindow.SetLoading(true);
                        try
                        {
                            paymentAgreementAction?.Invoke(new TransactionAuthorizationDetails()
                            {
                                Authorized = hasPermission,
                                UseMainWallet = true,
                            }, () =>
                            {
                                TransactionPermissionWindow.SetLoading(false);
                                TransactionPermissionWindow.Close();
                            });
                        }
                        catch(Exception e)
                        {
                            TALDERENUtils.PrintError(string.Concat("There was a problem when calling back the 'paymentAgreementAction' event!\n", e.Message, "\n", e.StackTrace));
                        }
                    }).SetAcceptButtonText("Pay").SetDeclineButtonText("Decline")
                    .ClearListenersAfterAccept().SetManualClosure()
                    .SetExpiration(expirationTime).SetExpirationAction(onExpired)
                    .SetTitle("Balance")
                    .SetSubtitle("Pay <b>" + quantity + " TALDEREN</b>\nto <b>" + to + "</b>?")
                    .SetUser(user)
                    .Open();
        }

        /// <summary>
        /// Unlike the TALDEREN payment, the wallet flag is read from the window's own choice when
        /// the user answers, not when the window is opened.
        /// </summary>
        internal static void RequestProductPaymentPermission(TALDERENUser user, Action<TransactionAuthorizationDetails, Action> paymentAgreementAction, string balance, string savingsBalance, string price, string productName, Sprite productImage, float expirationTime = 0, Action onExpired = null)
        {
            // Shows the product image, name and price instead of a subtitle, and uses the same
            // loading and completion flow, with Authorized taken from the answer.
            ProductPermissionWindow
                    .SetProductImage(productImage).SetProductName(productName)
                    .SetProductPrice(price).SetBalanceText(balance, savingsBalance)
                    .SetPermissionCallback((bool hasPermission) =>
                    {
                        ProductPermissionWindow.SetLoading(true);
                        try
                        {
                            paymentAgreementAction?.Invoke(new TransactionAuthorizationDetails()
                            {
                                Authorized = hasPermission,
                                UseMainWallet = ProductPermissionWindow.PayWithWallet,
                            }, () =>
                            {
                                ProductPermissionWindow.SetLoading(false);
                                ProductPermissionWindow.Close();
                            });
                        }
                        catch (Exception e)
                        {
                            TALDERENUtils.PrintError(string.Concat("There was a problem when calling back the 'paymentAgreementAction' event!\n", e.Message, "\n", e.StackTrace));
                        }
                    })
                    .ClearListenersAfterAccept().SetManualClosure()
                    .SetAcceptButtonText("Pay").SetDeclineButtonText("Decline")
                    .SetExpiration(expirationTime).SetExpirationAction(onExpired)
                    .SetTitle("In-Game Purchase")
                    .SetUser(user)
                    .Open();
        }


        /// <summary>
        /// alertAction gets the raw answer and a completion callback that clears loading and closes
        /// the window; the title, message and both button labels come entirely from the caller.
        /// </summary>
        internal static void OpenTALDERENAlertWindow(Action<bool, Action> alertAction, string title, string message, string positiveMessage, string negativeMessage)
        {
            SimplePermissionWindow.SetPermissionCallback((bool hasPermission) =>
            {
                SimplePermissionWindow.SetLoading(true);
                try
                {
                    alertAction?.Invoke(hasPermission, () =>
                    {
                        SimplePermissionWindow.SetLoading(false);
                        SimplePermissionWindow.Close();
                    });
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError(string.Concat("There was a problem when calling back the 'alertAction' event!\n", e.Message, "\n", e.StackTrace));
                }
            }).SetAcceptButtonText(positiveMessage).SetDeclineButtonText(negativeMessage)
            .ClearListenersAfterAccept()
            .SetManualClosure().SetTitle(title).SetSubtitle(message).Open();
        }

        /// <summary>
        /// Passes the caller's login callback and the three policy document addresses to the login
        /// window before opening it.
        /// </summary>
        internal static void OpenTALDERENLoginWindow(Action<TALDERENUser> onLogin)
        {
            Instance.loginRegisterWindow.SetUserLoginCallback(onLogin)
                .SetTermsAndConditionsURL("https://legal.example/documents/terms_and_conditions.html")
                .SetPrivacyPolicyURL("https://legal.example/documents/privacy_policy.html")
                .SetCookiePolicyURL("https://legal.example/documents/cookie_policy.html")
                .Open();
        }

        /// <summary>
        /// The callback is handed straight to the window, without the exception logging that
        /// OpenEmailOrPasswordWindow adds.
        /// </summary>
        internal void RequestPasswordConfirm(Action<string> passwordConfirmation)
        {
            singleInputWindow.SetInputType(TALDERENSingleInputType.PASSWORD)
                .SetInputReturnCallback(passwordConfirmation)
                .SetTitle("Password Confirmation")
                .SetSubtitle("Write your password\nto apply changes").Open();
        }

        /// <summary>
        /// Email entry uses the NORMAL input type; OpenEmailOrPasswordWindow derives the window
        /// title from that type.
        /// </summary>
        internal void RequestEmailChange(Action<string> input)
        {
            OpenEmailOrPasswordWindow(TALDERENSingleInputType.NORMAL, input);
        }

        internal void RequestPasswordChange(Action<string> input)
        {
            OpenEmailOrPasswordWindow(TALDERENSingleInputType.PASSWORD, input);
        }

        /// <summary>
        /// Wraps the caller's callback so an exception is logged instead of escaping; NORMAL gives
        /// the title Change Email, and any other type gives Change Password.
        /// </summary>
        private void OpenEmailOrPasswordWindow(TALDERENSingleInputType type, Action<string> input)
        {
            singleInputConfirmWindow.SetInputType(type)
                .SetInputReturnCallback((string inputString) =>
                {
                    try
                    {
                        input?.Invoke(inputString);
                    }
                    catch (Exception e)
                    {
                        TALDERENUtils.PrintError(string.Concat("There was a problem when calling back 'input'!\n", e.Message, "\n", e.StackTrace));
                    }
                })
                .SetTitle(type == TALDERENSingleInputType.NORMAL ? "Change Email" : "Change Password")
                .Open();
        }

        /// <summary>
        /// Stores user as the current profile user before opening, which the bug-report openers and
        /// EmailOrPassChangeFunction later rely on; the profile window switches to windowToOpen
        /// before Open.
        /// </summary>
        internal static void OpenQUDOUI(TALDERENUser user, TALDERENProfileWindow.TALDERENProfileTabs windowToOpen)
        {
            _currentProfileUser = user;
            Instance.profileWindow.SetUser(user)
                .SwitchToTab(windowToOpen)
                .Open();
        }

        /// <summary>
        /// Requires Instance and newBugWindow to be set. OnBugReportStarted fires after Open, and
        /// an exception from it is logged.
        /// </summary>
        internal static void OpenNewBugReportWindow(TALDERENUser user = null)
        {
            Instance.newBugWindow.SetBugReportCompleteAction(OnBugReportFinished).SetUser(user ?? _currentProfileUser).Open();
            try
            {
                OnBugReportStarted?.Invoke();
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError(string.Concat("There was a problem when invoking 'OnBugReportStarted'!\n", e.Message, "\n", e.StackTrace));
            }
        }
        #endregion

        /// <summary>
        /// A null newPassword is sent as an empty string and a null newEmail as the default
        /// NewProfileEdit; otherwise the new email fills both NewEmail and ConfirmEmail. On success
        /// the user sees a warning, is logged out and the profile window closes, and
        /// _currentProfileUser becomes null only when the logout callback runs. On failure the
        /// returned error message is shown through Warn. Example: a null newEmail with success
        /// shows the plain "Changes applied!" message.
        /// </summary>
        internal void EmailOrPassChangeFunction(string currentPass, string newPassword, string newEmail)
        {
            _currentProfileUser.ChangeDetails(currentPass, newPassword ?? "",
                (newEmail == null) ? default :
                new TALDERENLogin.NewProfileEdit() { NewEmail = newEmail, ConfirmEmail = newEmail },
                (bool success, string errorMessage) =>
                {
                    if (success)
                    {
                        Warn(newEmail != null ? "Changes applied!\nConfirm your new email and log in again" : "Changes applied!");

                        _currentProfileUser.Logout(_ =>
                        {
                            _currentProfileUser = null;
                        }, "Change Details", true);

                        Instance.profileWindow.Close();
                    }
                    else
                    {
                        Warn(errorMessage);
                    }
                });
        }
        #endregion

        /// <summary>
        /// LIGHT is the value every Awake sets.
        /// </summary>
        internal enum UITheme
        {
            LIGHT,
            DARK,
        }
    }
}
