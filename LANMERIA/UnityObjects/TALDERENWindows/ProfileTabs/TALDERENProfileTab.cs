/*
 * Drives the account section of the profile window: it shows the user's name, display name, email,
 * picture and theme choice, and wires buttons to the flows that change them. OnUserRefresh fills
 * the fields, while the session regain and loss handlers only re-evaluate whether the session
 * switch area is shown. AddListeners and RemoveListeners override the base tab and must stay
 * paired, since removal clears every listener on each control. The change flows chain dialog
 * callbacks, usually ask for the password before sending anything, and report the outcome through
 * QUDOUI.Warn.
 */
using System;
using LANMERIA.Users;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace LANMERIA.UnityObjects.TALDERENWindows.ProfileTabs
{
    public class TALDERENProfileTab : TALDERENTab
    {
        [Space(10f)]
        [Header("Tab Labels")]
        [SerializeField]
        private TMP_Text usernameText;

        [SerializeField] private TMP_Text displayNameText;
        [SerializeField] private TMP_Text emailText;

        [Space(10f)]
        [Header("Tab Buttons")]
        [SerializeField]
        private Button changeEmailButton;

        [Header("Buttons")]
        [SerializeField] private Button changeDisplayNameButton;
        [SerializeField] private Button changePasswordButton;
        [SerializeField] private Button changeProfileImageButton;
        [SerializeField] private Button logoutButton;
        [Space(5f)]
        [SerializeField] private Button sessionSwitchButton;

        [Header("Delete Account UI")]
        [SerializeField]
        private Button deleteAccountTextButton;

        [Space(10f)]
        [Header("Tab Images")]
        [SerializeField]
        private Image userProfileImage;

        [Space(10f)]
        [Header("Tab Toggles")]
        [SerializeField]
        private Toggle darkModeToggle;
        [Space(5f)]
        [SerializeField] private GameObject sessionSwitchAreaObject;

        internal override void OnUserRefresh(TALDERENUser user)
        {
            base.OnUserRefresh(user);

            usernameText.text = user.Username;
            // Without a display name the label is set to empty, so a previous value is not left
            // behind.
            displayNameText.text = user.HasDisplayName ? user.DisplayName : "";
            emailText.text = user.Email;
            userProfileImage.sprite = user.ProfileImage;
            darkModeToggle.isOn = user.UseDarkTheme;
            CheckForSessionSwitch(user);
        }

        /// <summary>
        /// A session change can change CanSwitchSession, so the switch area is rechecked against
        /// CurrentUser.
        /// </summary>
        internal override void User_OnUserSessionRegained()
        {
            base.User_OnUserSessionRegained();
            CheckForSessionSwitch(CurrentUser);
        }

        internal override void User_OnUserSessionLost()
        {
            base.User_OnUserSessionLost();
            CheckForSessionSwitch(CurrentUser);
        }

        /// <summary>
        /// Each control gets one listener here; calling this twice without RemoveListeners in
        /// between would run every action twice.
        /// </summary>
        internal override void AddListeners()
        {
            base.AddListeners();
            changeEmailButton.onClick.AddListener(OnChangeEmailClicked);
            changeDisplayNameButton.onClick.AddListener(OnChangeDisplayNameClicked);
            changePasswordButton.onClick.AddListener(OnChangePasswordClicked);
            changeProfileImageButton.onClick.AddListener(OnChangeProfileImageClicked);
            logoutButton.onClick.AddListener(OnLogoutClicked);
            darkModeToggle.onValueChanged.AddListener(OnDarkModeToggled);
            sessionSwitchButton.onClick.AddListener(OnSessionSwitchButtonClicked);

            deleteAccountTextButton.onClick.AddListener(OnDeleteButtonClicked);
        }

        internal override void RemoveListeners()
        {
            base.RemoveListeners();
            changeEmailButton.onClick.RemoveAllListeners();
            changeDisplayNameButton.onClick.RemoveAllListeners();
            changePasswordButton.onClick.RemoveAllListeners();
            changeProfileImageButton.onClick.RemoveAllListeners();
            logoutButton.onClick.RemoveAllListeners();
            darkModeToggle.onValueChanged.RemoveAllListeners();
            sessionSwitchButton.onClick.RemoveAllListeners();

            deleteAccountTextButton.onClick.RemoveAllListeners();
        }

        private void CheckForSessionSwitch(TALDERENUser user)
        {
            sessionSwitchAreaObject.gameObject.SetActive(user.CanSwitchSession);
        }

        private void OnSessionSwitchButtonClicked()
        {
            // A click does nothing when the user cannot switch session, even if the button is
            // still shown.
            if (!CurrentUser.CanSwitchSession)
                return;

            TALDERENUtils.AskForSessionSwitch(CurrentUser);
        }

        private void OnDarkModeToggled(bool useDarkMode)
        {
            // The theme is saved through ChangeTheme first; only on success is UseDarkTheme
            // updated and the UI theme switched, so a failed save leaves the current theme in
            // place.
            CurrentUser.ChangeTheme(useDarkMode ? QUDOUI.UITheme.DARK : QUDOUI.UITheme.LIGHT, success =>
            {
                if (success)
                {
                    CurrentUser.UseDarkTheme = useDarkMode;
                    TALDEREN.SwitchUITheme(useDarkMode ? QUDOUI.UITheme.DARK : QUDOUI.UITheme.LIGHT, CurrentUser);
                    QUDOUI.Warn("Changes applied");
                }
                else
                {
                    QUDOUI.Warn(
                        "There was a problem while changing your theme\nIf the problem persists, please contact TALDEREN support");
                }
            });
        }

        /// <summary>
        /// Two dialogs in sequence, the new email then the password, and a null from either stops
        /// the flow; EmailOrPassChangeFunction gets the password, null and the email, while the
        /// password flow passes the password, the new password and null.
        /// </summary>
        private static void OnChangeEmailClicked()
        {
            QUDOUI.Instance.RequestEmailChange(input =>
            {
                if (input != null)
                    QUDOUI.Instance.RequestPasswordConfirm(pass =>
                    {
                        if (pass != null) QUDOUI.Instance.EmailOrPassChangeFunction(pass, null, input);
                    });
            });
        }

        private void OnChangeDisplayNameClicked()
        {
            // The window uses manual closure, so it stays open after accept; each path either
            // closes it or calls RestoreListeners so the user can try again.
            QUDOUI.SingleInputWindow
                .SetInputReturnCallback(newDisplayName =>
                {
                    if (string.IsNullOrEmpty(newDisplayName))
                    {
                        //There was a problem
                        QUDOUI.SingleInputWindow.RestoreListeners();
                        QUDOUI.Warn("Invalid display name");
                        return;
                    }

                    //Ask for password confirm
                    QUDOUI.Instance.RequestPasswordConfirm(password =>
                    {
                        // A null or empty password means the confirm was cancelled, so the input
                        // window is restored instead of closed.
                        if (!string.IsNullOrEmpty(password))
                        {
                            //Now we can proceed with the change
                            TALDERENUtils.ValidateDisplayName(newDisplayName, isValid =>
                            {
                                QUDOUI.SingleInputWindow.Close();

                                if (!isValid)
                                {
                                    //Name is not valid
                                    QUDOUI.Warn("The display name that you chose is not valid");
                                    return;
                                }

                                // The server's error text is shown when present; otherwise a
                                // generic message hints that the password was wrong.
                                CurrentUser.ChangeDisplayName(newDisplayName, password,
                                    (isSuccess, errorMessage) =>
                                    {
                                        if (isSuccess)
                                        {
                                            QUDOUI.Warn("Changes applied");
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(errorMessage))
                                            {
                                                QUDOUI.Warn(errorMessage);
                                            }
                                            else
                                            {
                                                QUDOUI.Warn(
                                                    "There was a problem when trying to change your display name\nWas your password correct?");
                                            }
                                        }
                                    });
                            });
                        }
                        else
                        {
                            QUDOUI.SingleInputWindow.RestoreListeners();
                        }
                    });
                })
                .SetInputType(TALDERENSingleInputType.NORMAL)
                .SetNormalInputPlaceholder("New Display Name")
                .SetManualClosure()
                .SetDeclineButtonText("CANCEL")
                .SetTitle("Change Display Name")
                .SetSubtitle("Choose a new display name")
                .Open();
        }

        private void OnChangePasswordClicked()
        {
            // Same chain as the email flow: the new password first, then the current password,
            // with the email argument left null.
            QUDOUI.Instance.RequestPasswordChange(input =>
            {
                if (input != null)
                    QUDOUI.Instance.RequestPasswordConfirm(pass =>
                    {
                        if (pass != null) QUDOUI.Instance.EmailOrPassChangeFunction(pass, input, null);
                    });
            });
        }

        private void OnDeleteButtonClicked()
        {
            QUDOUI.DeleteAccountWindow.Open();
            // A decline does nothing; on accept, the confirmation message shows only after the
            // DeleteAccount task completes.
            QUDOUI.DeleteAccountWindow.SetPermissionCallback(async accepted =>
            {
                if (!accepted) return;
                await CurrentUser.DeleteAccount();
                QUDOUI.Warn("Account deletion request submitted." +
                            "\r\nIt will be processed in 7 days." +
                            "\r\n Email us if this was a mistake.");
            });
            QUDOUI.DeleteAccountWindow.ClearListenersAfterAccept();
        }

        private void OnChangeProfileImageClicked()
        {
            QUDOUI.ImageChangeWindow.SetUser(CurrentUser).Open();
        }

        private void OnLogoutClicked()
        {
            CurrentUser.Logout(null, "User Log Out Manually");
        }
    }
}
