/*
 * Shows one input window that switches among a text field, a password field and a wallet dropdown,
 * configured through chained setters before opening. SetInputType shows the matching control, and
 * SetRegexValidation and SetInputReturnCallback store an optional pattern and the receiver of the
 * result. On accept, the value for the current type is checked against the pattern and passed to
 * the callback. Closing clears the fields and the pattern, and disabling drops the callback.
 */
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows
{
    public class TALDERENSingleInputWindow : TALDERENPermissionWindow
    {
#region Variables

        [Header("------ TALDEREN Single Input Window ------")] [Space(10)] [SerializeField]
        protected TALDERENSingleInputType inputType;

        [SerializeField] protected TMP_InputField passwordInput, normalInput;
        [SerializeField] private TMP_Dropdown walletDropdown;

        [Header("Objects")] [Space(10)] [SerializeField]
        private GameObject passwordInputObject;
        [SerializeField] private GameObject normalInputObject;
        [SerializeField] private GameObject walletDropdownObject;

        private string _regexValidator;
        private string _badInputText;
        private Action<string> _inputReturnAction;

#endregion

#region Methods

        internal override void OnWindowDisable()
        {
            base.OnWindowDisable();
            // Dropping the callback stops a later use of this window from reporting to an earlier
            // caller.
            _inputReturnAction = null;
        }

        protected virtual void ReloadInputType()
        {
            DisableAllTypes();

            switch (inputType)
            {
                case TALDERENSingleInputType.NORMAL:
                    normalInputObject.SetActive(true);
                    break;
                case TALDERENSingleInputType.PASSWORD:
                    passwordInputObject.SetActive(true);
                    break;
                case TALDERENSingleInputType.WALLET_SELECTION:
                    walletDropdownObject.SetActive(true);
                    break;
                default:
                    // Any other type value throws, so it must be one of the three shown.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void DisableAllTypes()
        {
            if (normalInputObject)
            {
                normalInputObject.SetActive(false);
            }

            if (passwordInputObject)
            {
                passwordInputObject.SetActive(false);
            }

            if (walletDropdownObject)
            {
                walletDropdownObject.SetActive(false);
            }
        }

        internal override void OnClose()
        {
            base.OnClose();
            
            if (passwordInput)
            {
                passwordInput.text = "";
            }

            if (normalInput)
            {
                normalInput.text = "";
            }

            if (walletDropdown)
            {
                // Back to the first wallet option for the next opening.
                walletDropdown.value = 0;
            }

            // The pattern lasts for only one opening; callers or subclasses must set it again each
            // time.
            _regexValidator = "";
        }

        internal override void OnAccepted()
        {
            string inputText;

            switch (inputType)
            {
                case TALDERENSingleInputType.NORMAL:
                    inputText = normalInput.text;
                    break;
                case TALDERENSingleInputType.PASSWORD:
                    inputText = passwordInput.text;
                    break;
                case TALDERENSingleInputType.WALLET_SELECTION:
                    // Wallet selection reports the dropdown index as text, e.g. the third option
                    // gives "2".
                    inputText = walletDropdown.value.ToString();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // An empty pattern skips the check; a failing one warns with _badInputText and
            // returns, leaving the window open and the callback uncalled.
            if (!string.IsNullOrEmpty(_regexValidator) && !Regex.IsMatch(inputText, _regexValidator))
            {
                QUDOUI.Warn(_badInputText);
                return;
            }

            // A throwing callback is logged, and base.OnAccepted still runs through finally.
            try
            {
                _inputReturnAction?.Invoke(inputText);
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError(
                    "There was an error when invoking the permission action!\n" + e.Message + "\n" + e.StackTrace,
                    this, "");
            }
            finally
            {
                base.OnAccepted();
            }
        }

        internal TALDERENSingleInputWindow SetInputReturnCallback(Action<string> inputReturnCallback)
        {
            _inputReturnAction = inputReturnCallback;
            return this;
        }

        internal TALDERENSingleInputWindow SetInputType(TALDERENSingleInputType type)
        {
            inputType = type;
            ReloadInputType();
            return this;
        }

        internal TALDERENSingleInputWindow SetNormalInputPlaceholder(string placeholder)
        {
            if (normalInput && normalInput.placeholder)
            {
                ((TMP_Text)normalInput.placeholder).text = placeholder;
            }

            return this;
        }

        internal TALDERENSingleInputWindow SetRegexValidation(string regexValidator, string badInputText)
        {
            _regexValidator = regexValidator;
            _badInputText = badInputText;
            return this;
        }

#endregion
    }
}
