/*
 * Runs the wallet tab: shows the balance, savings and receive QR code, and lets the player send
 * tokens to a recipient that must be checked against the network before sending is allowed. Each
 * edit of the recipient field or change of account type disables sending, bumps _sendToCheckId and
 * records the time. OnTabUpdate then waits until more than 0.7 s of unscaled time has passed
 * without an edit and runs one verification. Verification looks the text up as a TALDEREN username
 * or a Telos account name. If the reply belongs to the latest check, it stores the resolved
 * account name and enables the send button, and sending goes to that stored name.
 */
using LANMERIA.Users;
using LANMERIA.UnityObjects.TALDERENObjects;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.ProfileTabs
{
    public class TALDERENWalletTab : TALDERENTab
    {
        [Space(10)]
        [Header("Tab Labels")]
        [SerializeField] private TMP_Text balanceText = default;
        [SerializeField] private TMP_Text pocketMoneyText = default;

        [Space(10)]
        [Header("Tab Inputs")]
        [SerializeField] private TMP_InputField sendToInput = default;
        [SerializeField] private TMP_InputField sendAmountInput = default;
        [SerializeField] private TMP_InputField sendMemoInput = default;

        [Space(10)]
        [Header("Tab Objects")]
        [SerializeField] private GameObject sendToLoading = default;
        [SerializeField] private GameObject refreshBalanceLoadingObject = default;
        /// <summary>
        /// Chooses whether the recipient text is checked as a TALDEREN username or as a Telos
        /// account name.
        /// </summary>
        [SerializeField] private TALDERENAccTypeSelector sendAccTypeSelector = default;

        [Space(10)]
        [Header("Tab Buttons")]
        [SerializeField] private Button sendTALDERENButton = default;
        [SerializeField] private Button refreshBalanceButton = default;
        [Header("MOBILE")]
        [Space(10)]
        [SerializeField] private Button sendTALDERENDisclaimer = default;
        [SerializeField] private Button qrCodeDisclaimer = default;
        [Header("DESKTOP")]
        [Space(10)]
        [SerializeField] private TALDERENSelectorTooltip sendTALDERENTooltip = default;
        [SerializeField] private TALDERENSelectorTooltip qrCodeTooltip = default;

        [Space(10)]
        [Header("Tab Images")]
        [SerializeField] private Image receiveQrCodeImage = default;

        // non inspector fields
        private string _currentValidAccountName = "";
        /// <summary>
        /// Shown together in the desktop tooltip and one after the other in the mobile disclaimer.
        /// </summary>
        private readonly string SEND_TALDEREN_MESSAGE_1 = "TALDEREN runs on the Telos network, so your TALDEREN tokens live inside your Telos account. To send tokens, enter the Telos Account Name or the TALDEREN Username of the recipient";
        private readonly string SEND_TALDEREN_MESSAGE_2 = "Be aware that TALDEREN Usernames are only valid using the TALDEREN wallet";
        private readonly string QR_CODE_MESSAGE = "To receive TALDEREN, scan the QR Code. That's your TELOS account name!";
        /// <summary>
        /// Unscaled time of the last recipient edit or account type change; the 0.7 s pause before
        /// verifying is measured from it.
        /// </summary>
        private float _lastTALDERENToInputChange = 0;
        /// <summary>
        /// Set by each edit or type change and cleared once verification runs, so each pause
        /// triggers a single lookup.
        /// </summary>
        private bool _talderenToInputNeedsCheck = false;
        /// <summary>
        /// Bumped by every edit, type change, close and new lookup; a lookup result is applied
        /// only while it still matches.
        /// </summary>
        private int _sendToCheckId = 0;

        #region base methods overrides
        internal override void OnTabUpdate()
        {
            // Runs on every tab update and drives the delayed recipient check.
            base.OnTabUpdate();

            // wallet update
            OnTALDERENSendToInputChangedUpdate();
        }

        internal override async void OnOpen(TALDERENUser user)
        {
            base.OnOpen(user);

            // Fetches a fresh balance each time the tab opens; the labels are set through
            // QUDOUI.Jobs once the fetch returns.
            await user.UpdateBalanceAsync();
            QUDOUI.Jobs.Enqueue(() =>
            {
                // update wallet info
                balanceText.text = user.StrAvailableBalance;
                pocketMoneyText.text = user.StrSavings;
            });
        }

        // this is called every time the user data need refreshing
        internal override void OnUserRefresh(TALDERENUser user)
        {
            base.OnUserRefresh(user);

            // update wallet info
            receiveQrCodeImage.sprite = user.QRCode;
            balanceText.text = user.StrAvailableBalance;
            pocketMoneyText.text = user.StrSavings;
        }

        /// <summary>
        /// Resets the send form so a reopened tab starts with no recipient, send disabled and the
        /// TALDEREN account type selected.
        /// </summary>
        internal override void OnClose()
        {
            base.OnClose();

            // Makes any lookup still in flight stale, so its reply cannot turn the field green or
            // enable sending after the form has been reset.
            _sendToCheckId++;
            ClearWalletInput();
            sendToInput.targetGraphic.color = Color.white;
            sendTALDERENButton.interactable = false;
            sendAccTypeSelector.Select(TALDERENAccType.TALDEREN);
            _currentValidAccountName = "";
        }

        internal override void AddListeners()
        {
            base.AddListeners();

            // wallet listeners
            sendAccTypeSelector.OnAccSelected += OnAccSelected;
            refreshBalanceButton.onClick.AddListener(OnRefreshButtonClicked);
            sendTALDERENButton.onClick.AddListener(OnSendTALDERENClicked);
            sendToInput.onValueChanged.AddListener(OnTALDERENSendToInputChanged);
            
            if (sendTALDERENTooltip)
                sendTALDERENTooltip.SetMessage($"{SEND_TALDEREN_MESSAGE_1}{SEND_TALDEREN_MESSAGE_2}");
            // On mobile the send messages appear as chained warnings: the first warning's callback
            // shows the second, and the second's callback closes QUDOUI.WarningWindow.
            if (sendTALDERENDisclaimer)
                sendTALDERENDisclaimer.onClick.AddListener(() => QUDOUI.Warn(SEND_TALDEREN_MESSAGE_1, () => QUDOUI.Warn(SEND_TALDEREN_MESSAGE_2, () => QUDOUI.WarningWindow.Close(), false), true));
            if (qrCodeTooltip)
                qrCodeTooltip.SetMessage(QR_CODE_MESSAGE);
            if (qrCodeDisclaimer)
                qrCodeDisclaimer.onClick.AddListener(() => QUDOUI.Warn(QR_CODE_MESSAGE, null, false));
        }

        internal override void RemoveListeners()
        {
            base.RemoveListeners();

            // wallet buttons
            sendAccTypeSelector.OnAccSelected -= OnAccSelected;
            refreshBalanceButton.onClick.RemoveAllListeners();
            sendTALDERENButton.onClick.RemoveAllListeners();
            sendToInput.onValueChanged.RemoveAllListeners();

            // mobile inspector
            if (sendTALDERENDisclaimer)
                sendTALDERENDisclaimer.onClick.RemoveAllListeners();
            if (qrCodeDisclaimer)
                qrCodeDisclaimer.onClick.RemoveAllListeners();
        }
        #endregion

        #region wallet
        async private void OnRefreshButtonClicked()
        {
            if (!IsOpen)
                return;

            refreshBalanceLoadingObject.SetActive(true);

            await CurrentUser.UpdateBalanceAsync();
            QUDOUI.Jobs.Enqueue(() =>
            {
                // update wallet info
                refreshBalanceLoadingObject.SetActive(false);
                balanceText.text = CurrentUser.StrAvailableBalance;
                pocketMoneyText.text = CurrentUser.StrSavings;
            });
        }

        private void ClearWalletInput()
        {
            sendToInput.text = "";
            sendAmountInput.text = "";
            sendMemoInput.text = "";
        }

        private void OnSendTALDERENClicked()
        {
            // validate amount
            var strAmount = sendAmountInput.text;
            var memo = sendMemoInput.text;

            // Only the amount is checked here; the recipient comes from _currentValidAccountName,
            // which only a successful verification sets.
            if (string.IsNullOrEmpty(strAmount))
            {
                QUDOUI.Warn("You need to specify the amount");
                return;
            }

            // Any value that ParseStringValue returns as zero or negative is refused before a send
            // is attempted.
            var amount = TALDERENUtils.ParseStringValue(strAmount);
            if (amount <= 0)
            {
                QUDOUI.Warn("You can't send that amount");
                return;
            }

            CurrentUser.SendTALDEREN(_currentValidAccountName, amount, memo, success =>
            {
                // Inputs are cleared only when the send reports success, so after a failed send
                // the fields keep what the player typed.
                if (success)
                    ClearWalletInput();
            });
        }

        private void OnTALDERENSendToInputChangedUpdate()
        {
            if (!_talderenToInputNeedsCheck)
                return;

            // wait a period before doing the useraccountverification
            if (Time.unscaledTime - _lastTALDERENToInputChange <= 0.7f)
                return;

            // Example: after an edit at 5.0 s, updates keep waiting while the time is 5.7 s or
            // less, and the first update after that verifies; clearing the flag then stops further
            // checks until the next edit.
            OnTALDERENAccNeedVerification(sendToInput.text);
            _talderenToInputNeedsCheck = false;
        }

        private void OnAccSelected(TALDERENAccType obj)
        {
            // A type change re-verifies the same text under the new account type after the pause.
            _sendToCheckId++;
            sendTALDERENButton.interactable = false;
            _lastTALDERENToInputChange = Time.unscaledTime;
            _talderenToInputNeedsCheck = true;
        }

        private void OnTALDERENSendToInputChanged(string to)
        {
            _sendToCheckId++;
            sendTALDERENButton.interactable = false;
            _lastTALDERENToInputChange = Time.unscaledTime;
            _talderenToInputNeedsCheck = true;
        }

        private void OnTALDERENAccNeedVerification(string to)
        {
            // Clears the previous recipient, so a failed, stale or unfinished lookup leaves
            // nothing to send to.
            _currentValidAccountName = "";
            var checkId = ++_sendToCheckId;
            var accTypeIsTALDEREN = sendAccTypeSelector.AccountType == TALDERENAccType.TALDEREN;

            // set color according to input validation
            if (to.Length > 0)
            {
                // Red marks the recipient as unconfirmed until a lookup turns it green.
                sendToInput.targetGraphic.color = Color.red;

                // LOGIC FOR TALDEREN USERNAME
                // check if it's a talderen username
                if (accTypeIsTALDEREN)
                {
                    // TALDEREN usernames are looked up only when 4 to 20 characters long; other
                    // lengths stay red with send disabled.
                    if (to.Length < 4 || to.Length > 20)
                        return;
                    
                    sendToLoading.SetActive(true);
                    
                    TALDERENUtils.TALDERENWhoIsUser(to, "", userReturn =>
                    {
                        sendToLoading.SetActive(false);
                        // The loading object is hidden even for a stale reply; the result is used
                        // only when no newer check has started and a user was found.
                        if (checkId != _sendToCheckId || userReturn == null)
                            return;

                        // The username resolves to its account name, and that account name is what
                        // the send uses.
                        _currentValidAccountName = userReturn.AccountName;
                        sendToInput.targetGraphic.color = Color.green;
                        sendTALDERENButton.interactable = true;
                    });

                    return;
                }

                // LOGIC FOR TELOS ACCOUNT NAME
                // must be 12 characters long to be a possible valid account
                if (to.Length == 12)
                {
                    // Telos account names are looked up only at exactly 12 characters; any other
                    // length falls through to red with send disabled.
                    sendToLoading.SetActive(true);

                    TALDERENUtils.ValidateAccountName(to, isValid =>
                    {
                        sendToLoading.SetActive(false);
                        if (checkId != _sendToCheckId || !isValid)
                            return;

                        // Here the typed text is itself the account name that the send uses.
                        _currentValidAccountName = to;
                        sendToInput.targetGraphic.color = Color.green;
                        sendTALDERENButton.interactable = true;
                    });
                    return;
                }

                // if no criteria match
                sendToInput.targetGraphic.color = Color.red;
                sendTALDERENButton.interactable = false;
            }
            else
            {
                // Empty input goes back to neutral white and hides the loading object; send stays
                // disabled from the edit that emptied the field.
                sendToInput.targetGraphic.color = Color.white;
                sendToLoading.SetActive(false);
            }
        }
        #endregion
    }
}
