/*
 * Drives the profile window of a signed-in user: it shows one of several serialized tabs at a
 * time, picked through navigation buttons or the TALDERENProfileTabs enum, and keeps side panels
 * in step with the user and game state. SetUser must run before Open, since OnOpen subscribes to
 * CurrentUser's events and reads its captcha and suspension fields; OnClose unsubscribes and only
 * then clears CurrentUser. Each user update refreshes the picture, captcha prompt, suspension
 * panel, balance banner and notification icon. Every frame updates the suspension countdown and
 * the background blur that follows the hamburger menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LANMERIA.Monitoring;
using LANMERIA.UnityObjects.TALDERENObjects;
using LANMERIA.UnityObjects.TALDERENWindows.ProfileTabs;
using LANMERIA.UnityObjects.TALDERENWindows.UIElements;
using LANMERIA.Users;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows
{
    public class TALDERENProfileWindow : TALDERENWindow
    {
#region Variables

        /// <summary>
        /// Every tab the window can show; GetTabFromString searches this array by TabName, so each
        /// name used by the enum mapping or by a navigation button must exist here or the lookup
        /// throws.
        /// </summary>
        [Header("------ TALDEREN Profile Window ------")] [Header("TALDEREN Tabs")] [Space(10)] [SerializeField]
        private TALDERENTab[] tabs;

        [Header("TALDEREN Buttons")] [Space(10)] [SerializeField]
        private Button closeButton;

        [SerializeField] private Button increasesBlockedQuestionMark;
        [SerializeField] private TALDERENSelectorTooltip increasesBlockedTooltip;

        [Space(5)] [SerializeField] private TALDERENHamburguerMenu navigatorMenu;
        /// <summary>
        /// Each button names its target tab by string in TabToOpen; several buttons may point at
        /// one tab, and all of them are then toggled on together.
        /// </summary>
        [SerializeField] private TALDERENNavigationButton[] navigationButtons;

        [Header("TALDEREN Images")] [Space(10)] [SerializeField]
        private Image profileImage;
        
        [Header("TALDEREN Objects")] [Space(10)] [SerializeField]
        private GameObject increaseLockedObject;

        [SerializeField] private GameObject warningBannerObject;
        [SerializeField] private GameObject increasedLockedObjectButtons;
        [SerializeField] private TALDERENSelectorTooltip increasesLockedTooltip;
        [SerializeField] private GameObject warningBannerObjectButtons;
        [SerializeField] private GameObject warningIconObject;

        [Header("TALDEREN Texts")] [Space(10)] [SerializeField]
        private TMPro.TMP_Text lockedTimerLabel;

        [SerializeField] private TMPro.TMP_Text lockedTimerDetailLabel;
        [SerializeField] private TMPro.TMP_Text warningBannerLabel;
        [SerializeField] private GameObject outdatedMessageSDK;

        /// <summary>
        /// Fetched from this GameObject in OnWindowStart and driven in OnWindowUpdate whenever
        /// navigatorMenu is assigned.
        /// </summary>
        private Animator _animator;
        private readonly Color _unselectedColor = new Color(255f, 255f, 255f, 0.5f);
        private readonly Color _selectedColor = new Color(255f, 255f, 255);
        
        /// <summary>
        /// Shared by both suspension tooltips and the question-mark warning.
        /// </summary>
        private readonly string INCREASES_LOCKED_MESSAGE =
            "Your account network rewards were suspended due to an unusual period of activeness and failed to solve the authentication problem";
        
        /// <summary>
        /// Hashed once so the per-frame SetBool avoids a string lookup.
        /// </summary>
        private static readonly int BlurBg = Animator.StringToHash("blur_bg");

        private TALDERENTab _currentSelectedTab;
        private bool _blurredOut;

        internal TALDERENTab CurrentSelectedTab => _currentSelectedTab;

#endregion

        /// <summary>
        /// Code-side names for the tabs; GetTabFromTALDERENProfileTabs turns each one into the
        /// TabName string that the tab lookup needs.
        /// </summary>
        public enum TALDERENProfileTabs
        {
            PROFILE,
            PRODUCTS,
            REWARDS,
            WALLET,
            HISTORY,
            BUG_REPORT,
            ABOUT_GAME,
            LEADERBOARD,
            HIGHSCORES,
            AssetWallet
        }

#region Methods

        internal override void OnWindowStart()
        {
            base.OnWindowStart();

            _animator = GetComponent<Animator>();
        }

        internal override void OnWindowUpdate()
        {
            base.OnWindowUpdate();

            if (navigatorMenu)
            {
                // Blurs the background while the hamburger menu is open and clears the blur when
                // it closes.
                _animator.SetBool(BlurBg, navigatorMenu.IsOpen);
            }

            // Runs only while the suspension panel is up; CheckLockedState is what shows it.
            if (increaseLockedObject.activeSelf && IsOpen)
            {
                // Remaining suspension time, e.g. an expiry 1 h 5 min 30 s away shows as 01:05:30.
                var wantedTime = CurrentUser.SuspendedExpiry - DateTime.UtcNow;
                lockedTimerLabel.text = wantedTime.ToString(@"hh\:mm\:ss");

                // Once the user is no longer suspended, the panel and its buttons hide themselves
                // without waiting for a user update.
                if (!CurrentUser.IsSuspended)
                {
                    increaseLockedObject.SetActive(false);

                    if (increasedLockedObjectButtons)
                    {
                        increasedLockedObjectButtons.SetActive(false);
                    }
                }
            }
        }

        internal override void OnOpen()
        {
            base.OnOpen();

            // The outdated-SDK notice is only switched on here; nothing in this class hides it
            // again.
            if (TALDEREN.SDKVersionState == TALDERENMonitoring.SDKVersionState.HasToUpdate)
            {
                outdatedMessageSDK.SetActive(true);
            }

            TALDEREN.GetActiveUserSession();
            // The user subscriptions inside need CurrentUser already set by SetUser; without it,
            // no user events are subscribed.
            AddListeners();

            if (increasesLockedTooltip)
            {
                increasesLockedTooltip.SetMessage(INCREASES_LOCKED_MESSAGE);
            }

            // Opens the captcha window on top when the user still has to solve one.
            if (CurrentUser.NeedsCaptcha)
            {
                QUDOUI.CaptchaWindow.SetUser(CurrentUser).Open();
            }

            CheckLockedState();
            CheckGameBalanceState();
        }

        internal override void OnClose()
        {
            base.OnClose();

            // Sets the active session's WindowState back to None when a session exists.
            var user = TALDEREN.GetActiveUserSession();

            if (user != null)
            {
                user.WindowState = TALDERENWindowState.None;
            }

            // Unsubscribing needs CurrentUser, so it has to come before CurrentUser is cleared
            // below.
            RemoveListeners();
            CloseAllTabs();

            // On desktop, turns the first navigation button back on so the next opening starts
            // from it; it is set through isOn rather than SetIsOnWithoutNotify, so the toggle's
            // own notifications do fire.
            if (QUDOUI.IsDesktopUI && navigationButtons != null && navigationButtons[0] != null)
            {
                navigationButtons[0].Toggle.isOn = true;
            }

            CurrentUser = null;
        }

        /// <summary>
        /// Each OnOpen subscribes anew, and RemoveListeners undoes this on close and destroy, so
        /// the pair must stay balanced to avoid doubled handlers.
        /// </summary>
        private void AddListeners()
        {
            closeButton.onClick.AddListener(Close);

            if (CurrentUser != null)
            {
                CurrentUser.OnUserUpdate += OnUserUpdate;
                CurrentUser.OnUserLogout += OnUserLogout;
                CurrentUser.OnUserSessionLost += OnUserSessionLost;
                CurrentUser.OnUserSessionRegained += OnUserSessionRegained;
            }

            foreach (var navButton in navigationButtons)
            {
                // Each click looks up the button's tab by name at click time and switches to it; a
                // name with no matching tab throws in GetTabFromString.
                navButton.OnClick += _ => { SwitchToTab(GetTabFromString(navButton.TabToOpen)); };
            }

            if (increasesBlockedTooltip)
            {
                increasesBlockedTooltip.SetMessage(INCREASES_LOCKED_MESSAGE);
            }

            if (increasesBlockedQuestionMark)
            {
                increasesBlockedQuestionMark.onClick.AddListener(() => QUDOUI.Warn(INCREASES_LOCKED_MESSAGE));
            }
        }

        private void RemoveListeners()
        {
            closeButton.onClick.RemoveAllListeners();

            if (CurrentUser != null)
            {
                CurrentUser.OnUserUpdate -= OnUserUpdate;
                CurrentUser.OnUserLogout -= OnUserLogout;
                CurrentUser.OnUserSessionLost -= OnUserSessionLost;
                CurrentUser.OnUserSessionRegained -= OnUserSessionRegained;
            }

            foreach (var navButton in navigationButtons)
            {
                // Assigning null drops every handler, including the tab-switch lambdas, which
                // can't be removed with -= because each one was a new closure.
                navButton.OnClick = null;
            }

            if (increasesBlockedQuestionMark)
            {
                increasesBlockedQuestionMark = null;
            }
        }

        internal override void OnDestroy()
        {
            base.OnDestroy();
            RemoveListeners();
        }

        /// <summary>
        /// Stores the user and immediately refreshes all user-dependent UI, returning this for
        /// chaining.
        /// </summary>
        internal TALDERENProfileWindow SetUser(TALDERENUser user)
        {
            CurrentUser = user;
            OnUserUpdate();
            return this;
        }

        /// <summary>
        /// Closes every other tab, resets the button alphas, marks the matching navigation buttons
        /// on desktop, then opens the target with the current user and records it as selected. The
        /// hamburger menu is closed last, so a tab picked from it also dismisses the menu.
        /// </summary>
        internal TALDERENProfileWindow SwitchToTab(TALDERENTab tabToSwitchTo)
        {
            // Passing the target as the exception keeps it from being closed and then reopened.
            CloseAllTabs(tabToSwitchTo);
            SetAllUnselected();

            if (QUDOUI.IsDesktopUI)
            {
                SelectNavButton(tabToSwitchTo);
            }

            tabToSwitchTo.Open(CurrentUser);
            _currentSelectedTab = tabToSwitchTo;

            if (navigatorMenu)
            {
                navigatorMenu.Close();
            }

            return this;
        }

        internal TALDERENProfileWindow SwitchToTab(TALDERENProfileTabs profileTab)
        {
            return SwitchToTab(GetTabFromTALDERENProfileTabs(profileTab));
        }

        /// <summary>
        /// Matches buttons by TabToOpen against the tab's TabName; a missing match only logs a
        /// warning, while a null array throws.
        /// </summary>
        private void SelectNavButton(TALDERENTab tabToSwitchTo)
        {
            if (navigationButtons == null)
            {
                throw new Exception("Navigation Buttons where null!");
            }

            var navButtonsForTab = navigationButtons.Where(x => x.TabToOpen == tabToSwitchTo.TabName).ToList();

            if (!navButtonsForTab.Any())
            {
                TALDERENUtils.PrintWarning("No nav button for the tab: " + tabToSwitchTo.TabName);
                return;
            }

            // Selection is queued on QUDOUI.Jobs, and the coroutine waits for end of frame, so the
            // toggles are set after the current frame's UI work.
            QUDOUI.Jobs.Enqueue(() => { StartCoroutine(DelayedSelection(navButtonsForTab)); });
        }

        /// <summary>
        /// Turns on each listed toggle without notification, so selecting from code doesn't fire
        /// the toggle's onValueChanged listeners; it skips null buttons, those marked
        /// IgnoreAutoSelection, those without a toggle and those already on.
        /// </summary>
        private IEnumerator DelayedSelection(List<TALDERENNavigationButton> navigationButtons)
        {
            yield return new WaitForEndOfFrame();

            foreach (var button in navigationButtons)
            {
                if (button == null)
                    continue;

                if (button.IgnoreAutoSelection)
                    continue;

                if (!button.Toggle)
                    continue;

                if (button.Toggle.isOn)
                    continue;

                button.Toggle.SetIsOnWithoutNotify(true);
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name; a missing tab throws rather than returning
        /// null.
        /// </summary>
        private TALDERENTab GetTabFromString(string tabName)
        {
            var tab = tabs.FirstOrDefault(x => x.TabName == tabName);

            if (tab == null)
            {
                throw new Exception("Tab with string: " + tabName + " not found!");
            }

            return tab;
        }

        /// <summary>
        /// Maps each enum value to a fixed TabName string, e.g. BUG_REPORT becomes "BugReport",
        /// then resolves it through GetTabFromString, so the strings must match the serialized
        /// tabs' names exactly.
        /// </summary>
        private TALDERENTab GetTabFromTALDERENProfileTabs(TALDERENProfileTabs profileTab)
        {
            string tabName = "";

            switch (profileTab)
            {
                case TALDERENProfileTabs.PROFILE:
                    tabName = "Profile";
                    break;
                case TALDERENProfileTabs.PRODUCTS:
                    tabName = "Products";
                    break;
                case TALDERENProfileTabs.REWARDS:
                    tabName = "Rewards";
                    break;
                case TALDERENProfileTabs.WALLET:
                    tabName = "Wallet";
                    break;
                case TALDERENProfileTabs.HISTORY:
                    tabName = "History";
                    break;
                case TALDERENProfileTabs.BUG_REPORT:
                    tabName = "BugReport";
                    break;
                case TALDERENProfileTabs.ABOUT_GAME:
                    tabName = "AboutGame";
                    break;
                case TALDERENProfileTabs.LEADERBOARD:
                    tabName = "Leaderboard";
                    break;
                case TALDERENProfileTabs.HIGHSCORES:
                    tabName = "Highscores";
                    break;
                case TALDERENProfileTabs.AssetWallet:
                    tabName = "AssetWalllet";
                    break;
                default:
                    throw new Exception($"Profile tab: {profileTab} not found!");
            }

            return GetTabFromString(tabName);
        }

        private void CheckNotifications()
        {
            // Shows the warning icon exactly when the user has profile notifications.
            warningIconObject.SetActive(CurrentUser.HasProfileNotifications);
        }
        
        /// <summary>
        /// Returns early for games without rewards, leaving the banner objects as they were.
        /// Otherwise both banner objects show when the balance is empty or low. For the label, the
        /// empty case wins: with no balance, the out-of-funds message is used even if the low flag
        /// is also set.
        /// </summary>
        private void CheckGameBalanceState()
        {
            if (!TALDERENGame.HasRewards)
                return;

            bool gameBalanceLow = TALDERENGame.GameHasNoBalance || TALDERENGame.GameHasLowBalance;

            if (warningBannerObject)
            {
                warningBannerObject.SetActive(gameBalanceLow);
            }

            if (warningBannerObjectButtons)
            {
                warningBannerObjectButtons.SetActive(gameBalanceLow);
            }

            if (warningBannerLabel)
            {
                string warningMessage = TALDERENGame.GameHasNoBalance
                    ? "Game is out of funds! You will only receive activity rewards."
                    : "Game is low on funds, performance rewards may not be given!";

                warningBannerLabel.text = warningMessage;
            }
        }

        private void CheckLockedState()
        {
            // A default SuspendedExpiry means no suspension was set; otherwise the panel shows
            // only while the expiry lies ahead, e.g. an expiry 10 s ahead gives a positive span
            // and shows it, while one 10 s ago falls to the else branch.
            if (CurrentUser.SuspendedExpiry != default &&
                CurrentUser.SuspendedExpiry - DateTime.UtcNow > TimeSpan.Zero)
            {
                increaseLockedObject.SetActive(true);

                if (increasedLockedObjectButtons)
                {
                    increasedLockedObjectButtons.SetActive(true);
                    return;
                }
            }
            else
            {
                // Nothing to hide when the panel is already off.
                if (!increaseLockedObject.activeSelf)
                    return;

                increaseLockedObject.SetActive(false);

                if (increasedLockedObjectButtons)
                {
                    increasedLockedObjectButtons.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Session loss and regain both only recheck the notification icon.
        /// </summary>
        private void OnUserSessionRegained()
        {
            CheckNotifications();
        }

        private void OnUserSessionLost()
        {
            CheckNotifications();
        }

        /// <summary>
        /// Runs on every user update event and from SetUser, refreshing everything derived from the
        /// user.
        /// </summary>
        private void OnUserUpdate()
        {
            profileImage.sprite = CurrentUser.ProfileImage;
            VerifyUserCaptcha();
            CheckLockedState();
            CheckGameBalanceState();
            CheckNotifications();
        }

        private void VerifyUserCaptcha()
        {
            if (CurrentUser.NeedsCaptcha)
            {
                QUDOUI.CaptchaWindow.SetUser(CurrentUser).Open();
            }
        }

        private void OnUserLogout()
        {
            Close();
        }

        /// <summary>
        /// Resets every navigation button's canvas group to full opacity before a new tab is
        /// selected.
        /// </summary>
        private void SetAllUnselected()
        {
            foreach (var navButton in navigationButtons)
            {
                if (navButton.CanvasGroup)
                {
                    navButton.CanvasGroup.alpha = 1;
                }
            }
        }

        /// <summary>
        /// Closes all tabs except the one passed in; with no argument, as from OnClose, every tab
        /// closes.
        /// </summary>
        private void CloseAllTabs(TALDERENTab exception = null)
        {
            foreach (var tab in tabs)
            {
                if (exception != null && tab == exception)
                    continue;

                tab.Close();
            }
        }

#endregion
    }
}
