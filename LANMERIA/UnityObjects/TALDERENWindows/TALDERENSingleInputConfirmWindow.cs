/*
 * Extends the single-input window with a second field that must repeat the entry: an email
 * confirmation for NORMAL input and a password confirmation for PASSWORD input. While the window
 * is open, listeners color each field white or red as the user types or finishes editing.
 * OnAccepted lets the input through to the base acceptance only when both fields match and, for
 * email, the address is valid. For WALLET_SELECTION, neither confirmation field shows or gets
 * listeners, and both compared strings stay empty, so acceptance passes straight to the base.
 */
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows
{
    public class TALDERENSingleInputConfirmWindow : TALDERENSingleInputWindow
    {
#region Variables

        [Header("------ TALDEREN Single Input Confirm Window ------")] [Space(10)] [SerializeField]
        private TMP_InputField emailConfirmInputField;

        [SerializeField] private TMP_InputField passwordConfirmInputField;
        [SerializeField] private GameObject emailConfirmObject;
        [SerializeField] private GameObject passwordConfirmObject;
        
#endregion

#region Methods

        /// <summary>
        /// The base shows the main field for the type; this then hides both confirmation fields and
        /// shows only the one paired with it.
        /// </summary>
        protected override void ReloadInputType()
        {
            base.ReloadInputType();

            emailConfirmObject.SetActive(false);
            passwordConfirmObject.SetActive(false);

            switch (inputType)
            {
                case TALDERENSingleInputType.NORMAL:
                    emailConfirmObject.SetActive(true);
                    break;
                case TALDERENSingleInputType.PASSWORD:
                    passwordConfirmObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// The password rule is set on every open because the base OnClose clears the regex; the
        /// pattern needs a digit, a lowercase and an uppercase letter, and 6 to 64 non-space
        /// characters.
        /// </summary>
        internal override void OnOpen()
        {
            base.OnOpen();

            AddListeners();
            
            if (inputType != TALDERENSingleInputType.PASSWORD)
                return;

            SetRegexValidation(
                @"^(?=.*\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[a-zA-Z])\S{6,64}$",
                "Your password has to be between 6 and 30 characters and include a mix of uppercase, lowercase and numbers");
        }

        internal override void OnClose()
        {
            base.OnClose();

            // Clearing text here and in the base OnClose can fire the value-changed listeners,
            // which are still attached, so colors are reset to white afterwards and listeners are
            // removed last.
            emailConfirmInputField.text = "";
            passwordConfirmInputField.text = "";

            normalInput.targetGraphic.color = Color.white;
            passwordInput.targetGraphic.color = Color.white;
            emailConfirmInputField.targetGraphic.color = Color.white;
            passwordConfirmInputField.targetGraphic.color = Color.white;

            RemoveListeners();
        }

        /// <summary>
        /// E.g. a password of Abc123 with a confirmation of Abc124 stops at the mismatch warning
        /// and the window stays open; failing here returns before base.OnAccepted, so its regex
        /// check and callback never run.
        /// </summary>
        internal override void OnAccepted()
        {
            string input = "";
            string confirmInput = "";

            switch (inputType)
            {
                case TALDERENSingleInputType.NORMAL:
                    input = normalInput.text;
                    confirmInput = emailConfirmInputField.text;
                    break;
                case TALDERENSingleInputType.PASSWORD:
                    input = passwordInput.text;
                    confirmInput = passwordConfirmInputField.text;
                    break;
            }

            if (!input.Equals(confirmInput))
            {
                QUDOUI.Warn("Inputs don't match\nMake sure they're the same");
                return;
            }

            // Only email input gets the address check; passwords rely on the base regex check.
            if (inputType == TALDERENSingleInputType.NORMAL && !TALDERENUtils.IsEmailValid(input))
            {
                QUDOUI.Warn("Oops, the email you inserted seems to be incorrect");
                return;
            }

            base.OnAccepted();
        }

        private void AddListeners()
        {
            switch (inputType)
            {
                case TALDERENSingleInputType.NORMAL:
                    AddOnEndEditListener(normalInput, emailConfirmInputField, true);
                    AddOnValueChangedListener(normalInput, emailConfirmInputField);
                    break;
                case TALDERENSingleInputType.PASSWORD:
                    AddOnEndEditListener(passwordInput, passwordConfirmInputField);
                    AddOnValueChangedListener(passwordInput, passwordConfirmInputField);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears both field pairs whatever the current type, so listeners added under an earlier
        /// type are dropped too.
        /// </summary>
        private void RemoveListeners()
        {
            normalInput.onEndEdit.RemoveAllListeners();
            emailConfirmInputField.onEndEdit.RemoveAllListeners();
            normalInput.onValueChanged.RemoveAllListeners();
            emailConfirmInputField.onValueChanged.RemoveAllListeners();

            passwordInput.onEndEdit.RemoveAllListeners();
            passwordConfirmInputField.onEndEdit.RemoveAllListeners();
            passwordInput.onValueChanged.RemoveAllListeners();
            passwordConfirmInputField.onValueChanged.RemoveAllListeners();
        }

        internal override void OnDestroy()
        {
            base.OnDestroy();
            RemoveListeners();
        }

        /// <summary>
        /// On finishing an edit, a non-empty main field is lowercased for email and colored by the
        /// email check or the password pattern. An empty main field turns white and colors the
        /// confirmation by whether it is empty too. The confirmation turns red when it differs from
        /// the main field, and an empty confirmation resets to white only when the main field is
        /// empty as well.
        /// </summary>
        private void AddOnEndEditListener(TMP_InputField mainInput, TMP_InputField confirmInput, bool isEmail = false)
        {
            mainInput.onEndEdit.AddListener((text) =>
            {
                if (!string.IsNullOrEmpty(text))
                {
                    if (isEmail)
                    {
                        // Setting text here also fires the value-changed listener added for this
                        // field.
                        mainInput.text = text.ToLower();
                    }

                    mainInput.targetGraphic.color =
                        (isEmail ? TALDERENUtils.IsEmailValid(text) : Regex.IsMatch(text,
                            @"^(?=.*\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[a-zA-Z])\S{6,64}$"))
                        ? Color.white
                        : Color.red;
                }
                else
                {
                    mainInput.targetGraphic.color = Color.white;
                    confirmInput.targetGraphic.color = text == confirmInput.text ? Color.white : Color.red;
                }
            });

            confirmInput.onEndEdit.AddListener((text) =>
            {
                if (!string.IsNullOrEmpty(text))
                {
                    if (isEmail)
                    {
                        confirmInput.text = text.ToLower();
                    }

                    confirmInput.targetGraphic.color = text == mainInput.text ? Color.white : Color.red;
                }
                else
                {
                    if (!string.IsNullOrEmpty(mainInput.text))
                        return;

                    confirmInput.targetGraphic.color = Color.white;
                }
            });
        }

        /// <summary>
        /// Rechecks on every keystroke: the main field is colored by the password pattern when
        /// non-empty, and the confirmation is recolored against the new text, e.g. main Abc123 with
        /// confirmation Abc12 turns the confirmation red.
        /// </summary>
        private void AddOnValueChangedListener(TMP_InputField mainInput, TMP_InputField confirmInput)
        {
            mainInput.onValueChanged.AddListener((text) =>
            {
                if (!string.IsNullOrEmpty(text))
                {
                    mainInput.targetGraphic.color =
                        Regex.IsMatch(text, @"^(?=.*\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[a-zA-Z])\S{6,64}$")
                            ? Color.white
                            : Color.red;
                }
                else
                {
                    mainInput.targetGraphic.color = Color.white;
                }

                confirmInput.targetGraphic.color = text == confirmInput.text ? Color.white : Color.red;
            });

            confirmInput.onValueChanged.AddListener((text) =>
            {
                if (!string.IsNullOrEmpty(text))
                {
                    confirmInput.targetGraphic.color = text == mainInput.text ? Color.white : Color.red;
                }
                else
                {
                    // An emptied confirmation keeps its color while the main field still has text.
                    if (!string.IsNullOrEmpty(mainInput.text))
                        return;

                    confirmInput.targetGraphic.color = Color.white;
                }
            });
        }
        
#endregion
    }
}
