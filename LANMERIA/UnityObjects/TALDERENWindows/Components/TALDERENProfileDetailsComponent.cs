/*
 * A profile panel that shows username, display name and email, and lets the user edit password,
 * display name or email, log out, or request account deletion. Each edit button hides its own
 * entry point and opens one TALDERENProfileDetailChangeObject. That object is recorded in
 * _currentInEdit, and any earlier edit is closed first, so only one edit is tracked at a time.
 * OnEditComplete shows the buttons again and uses _currentInEdit to decide which change request to
 * send. Open and close both close any leftover edit.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    using Users;
    using UnityObjects.TALDERENWindows.UIElements;

    public class TALDERENProfileDetailsComponent : TALDERENComponent
    {
        [SerializeField] private TMP_Text usernameLabel;
        [SerializeField] private TMP_Text displayNameLabel;
        [SerializeField] private TMP_Text emailLabel;

        [SerializeField] private Button changePasswordButton;
        [SerializeField] private Button changeDisplayNameButton;
        [SerializeField] private Button changeEmailButton;
        [SerializeField] private TALDERENProfileDetailChangeObject changePassword;
        [SerializeField] private TALDERENProfileDetailChangeObject changeDisplayName;
        [SerializeField] private TALDERENProfileDetailChangeObject changeEmail;

        [SerializeField] private Button logoutButton;

        [Header("Delete Account")]
        [SerializeField] private Button deleteButton;

        /// <summary>
        /// Set in SetForEdit and read by OnEditComplete to pick the request; cleared when another
        /// edit or an open/close closes it.
        /// </summary>
        private TALDERENProfileDetailChangeObject _currentInEdit;

        public override void OnComponentOpen(TALDERENUser user)
        {
            base.OnComponentOpen(user);

            // Closes an edit still pending from an earlier session of the panel, so it never
            // reopens mid-edit.
            CheckOtherOnGoingEdits();
        }

        public override void OnComponentClosed()
        {
            base.OnComponentClosed();

            CheckOtherOnGoingEdits();
        }

        public override void OnComponentUserUpdate(TALDERENUser user)
        {
            base.OnComponentUserUpdate(user);

            if (usernameLabel)
            {
                usernameLabel.text = user.Username;
            }

            if (displayNameLabel)
            {
                // Shows an empty string when the user has no display name rather than whatever
                // DisplayName holds.
                displayNameLabel.text = user.HasDisplayName ? user.DisplayName : "";
            }

            if (emailLabel)
            {
                emailLabel.text = user.Email;
            }
        }

        public override void OnComponentAddListeners()
        {
            base.OnComponentAddListeners();

            // All five buttons are used without null checks here and in removal, so each must be
            // assigned.
            changePasswordButton.onClick.AddListener(OnChangePasswordButtonClicked);
            changeDisplayNameButton.onClick.AddListener(OnChangeDisplayNameButtonClicked);
            changeEmailButton.onClick.AddListener(OnChangeEmailButtonClicked);

            logoutButton.onClick.AddListener(OnLogoutClicked);
            deleteButton.onClick.AddListener(OnDeleteButtonClicked);
        }

        public override void OnComponentRemoveListeners()
        {
            base.OnComponentRemoveListeners();

            // Pairs with the listeners added above so reopening the panel does not register
            // duplicate handlers.
            changePasswordButton.onClick.RemoveAllListeners();
            changeDisplayNameButton.onClick.RemoveAllListeners();
            changeEmailButton.onClick.RemoveAllListeners();

            logoutButton.onClick.RemoveAllListeners();
            deleteButton.onClick.RemoveAllListeners();
        }

        private void OnChangePasswordButtonClicked()
        {
            // Closes the previous edit with status false and no data, passing reportFocus true.
            CheckOtherOnGoingEdits(true);

            // The password entry hides the button's parent object, while email and display name
            // hide only their buttons; OnEditComplete restores them the same way.
            changePasswordButton.transform.parent.gameObject.SetActive(false);

            SetForEdit(changePassword);
        }

        private void OnChangeDisplayNameButtonClicked()
        {
            CheckOtherOnGoingEdits(true);

            changeDisplayNameButton.gameObject.SetActive(false);

            SetForEdit(changeDisplayName);
        }

        private void OnChangeEmailButtonClicked()
        {
            CheckOtherOnGoingEdits(true);

            changeEmailButton.gameObject.SetActive(false);

            SetForEdit(changeEmail);
        }

        private void SetForEdit(TALDERENProfileDetailChangeObject changeObject)
        {
            // Recorded before OpenEdit so the completion callback can tell which edit finished.
            _currentInEdit = changeObject;

            changeObject.OpenEdit(OnEditComplete);
        }

        private void CheckOtherOnGoingEdits(bool reportFocus = false)
        {
            if (_currentInEdit)
            {
                _currentInEdit.CloseEdit(false, null, null, reportFocus);
                _currentInEdit = null;
            }
        }

        private void OnEditComplete(bool status, Tuple<string, string> data)
        {
            // Buttons are restored before the status check, so a cancelled or failed edit also
            // brings them back.
            changeEmailButton.gameObject.SetActive(true);
            changeDisplayNameButton.gameObject.SetActive(true);
            changePasswordButton.transform.parent.gameObject.SetActive(true);

            // A false status or missing data sends no request.
            if (!status || data == null)
            {
                return;
            }

            // In each branch Item1 carries the new value and Item2 the current password.
            if (_currentInEdit == changePassword)
            {
                ChangePassword(data.Item1, data.Item2);

                return;
            }

            if (_currentInEdit == changeEmail)
            {
                ChangeEmail(data.Item1, data.Item2);

                return;
            }

            if (_currentInEdit == changeDisplayName)
            {
                ChangeDisplayName(data.Item1, data.Item2);
            }
        }

        private void ChangePassword(string newPassword, string currPassword)
        {
            // ChangeDetails takes the current password first, so the arguments are reordered here.
            ChangeDetails(currPassword, newPassword, null);
        }

        private void ChangeEmail(string newEmail, string currPassword)
        {
            ChangeDetails(currPassword, null, newEmail);
        }

        private void ChangeDetails(string currentPass, string newPassword, string newEmail)
        {
            // Only an email change builds a NewProfileEdit, with the new address in both the email
            // and the confirmation fields; a password change passes the type's default value.
            TALDERENLogin.NewProfileEdit edit = newEmail != null ?
                new TALDERENLogin.NewProfileEdit
                {
                    NewEmail = newEmail,
                    ConfirmEmail = newEmail
                }
                : default;

            // For an email change newPassword is null and is sent as an empty string.
            CurrentUser.ChangeDetails(currentPass, newPassword ?? "", edit, (success, errorMessage) =>
            {
                if (success)
                {
                    // Any successful details change logs the user out; only an email change adds
                    // the reminder to confirm the new address.
                    QUDOUI.Warn(newEmail != null ? "Changes applied!\nConfirm your new email and log in again" : "Changes applied!");

                    CurrentUser.Logout(null, "Change Details");

                    return;
                }

                QUDOUI.Warn(errorMessage);
            });
        }

        private void ChangeDisplayName(string newDisplayName, string currPassword)
        {
            // The name is validated first, and an invalid name stops here without a change
            // request.
            TALDERENUtils.ValidateDisplayName(newDisplayName, isValid =>
            {
                if (!isValid)
                {
                    QUDOUI.Warn("The display name that you chose is not valid");

                    return;
                }

                CurrentUser.ChangeDisplayName(newDisplayName, currPassword, (isSuccess, errorMessage) =>
                {
                    if (isSuccess)
                    {
                        QUDOUI.Warn("Changes applied");

                        return;
                    }

                    // A server message is shown when present; otherwise a generic message suggests
                    // a wrong password.
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        QUDOUI.Warn(errorMessage);

                        return;
                    }

                    QUDOUI.Warn("There was a problem when trying to change your display name\nWas your password correct?");
                });
            });
        }

        private void OnDeleteButtonClicked()
        {
            QUDOUI.DeleteAccountWindow.Open();
            // The callback does nothing on refusal; on acceptance it awaits DeleteAccount before
            // showing the notice, so an exception from that call skips the message.
            QUDOUI.DeleteAccountWindow.SetPermissionCallback(async (bool accepted)=>
            {
                if (!accepted)
                {
                    return;
                }

                await TALDEREN.GetActiveUserSession().DeleteAccount();

                QUDOUI.Warn("Account deletion request submitted.\r\nIt will be processed in 7 days.\r\n Email us if this was a mistake.");
            });

            QUDOUI.DeleteAccountWindow.ClearListenersAfterAccept();
        }

        private void OnLogoutClicked()
        {
            // Passes no callback and a reason string marking this as a manual logout.
            CurrentUser.Logout(null, "User log out Manually");
        }
    }
}
