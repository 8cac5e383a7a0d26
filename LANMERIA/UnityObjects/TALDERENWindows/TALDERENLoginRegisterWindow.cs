/*
 * Runs a window with a sign-in page and a two-step registration page, switched by animator
 * triggers and tracked in _isInLogin. Opening attaches every UI listener. Closing calls the login
 * callback with null, returns the window to the sign-in page, detaches the listeners and clears
 * all inputs. Registration fields are checked as each edit ends, and each check colours a
 * validation graphic (or the input's own target graphic) and shows or hides an error label. While
 * a login or register request is running, the listeners are detached and the two callbacks are
 * saved and restored around that detach. The TELOS account name is either generated from the
 * username or typed by the user, and only 12-character names are sent for an asynchronous check.
 */
using System;
using System.Text.RegularExpressions;
using LANMERIA.Exceptions;
using LANMERIA.UnityObjects.TALDERENObjects;
using LANMERIA.Users;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows
{
    /// <summary>
    /// Login / Register window.
    /// </summary>
    public class TALDERENLoginRegisterWindow : TALDERENWindow
    {
        /// <summary>
        /// Trigger hashes for windowAnimator, computed once so each SetTrigger call skips the
        /// string lookup; ToLogin and ToRegister move between the two pages.
        /// </summary>
        private static readonly int ToLogin = Animator.StringToHash("to_login");
        private static readonly int ToRegister = Animator.StringToHash("to_register");

        private static readonly int StepCounter = Animator.StringToHash("step");
        /// <summary>
        /// Triggers on registerAnimator: Next always fires Step2 and Back always fires Step1,
        /// whatever the value of _currentStep.
        /// </summary>
        private static readonly int Step1 = Animator.StringToHash("toStep1");
        private static readonly int Step2 = Animator.StringToHash("toStep2");

        #region Changing Pages Elements

        /// <summary>
        /// On desktop UI the sign-in button's handler does nothing, while the register button sets
        /// the register toggle on, and that toggle performs the switch.
        /// </summary>
        [SerializeField] private Button switchToSignInButton;
        [SerializeField] private Button switchToRegisterButton;

        /// <summary>
        /// Optional toggles; only turning one on switches the page, and turning one off is ignored
        /// by its handler.
        /// </summary>
        [Space(5), Header("Or toggles...")] [SerializeField]
        private Toggle switchToSignInToggle;

        [SerializeField] private Toggle switchToRegisterToggle;

        #endregion

        #region Login Panel

        /// <summary>
        /// Login fields; the username field is lowercased when editing ends, so "Bob" becomes "bob"
        /// before it is read by OnLoginClicked.
        /// </summary>
        [Space(20)] [SerializeField] private TMP_InputField usernameLoginInput;
        [SerializeField] private TMP_InputField passwordLoginInput;
        [SerializeField] private Button loginButton;
        /// <summary>
        /// Optional spinner shown while the login request runs; every use of it is null-checked.
        /// </summary>
        [SerializeField] private GameObject loginLoadingObject;

        #endregion

        #region Forgotten Password / Username Panel

        /// <summary>
        /// Each of these opens the shared single-input window with its own validation and request.
        /// </summary>
        [Space(10)] [SerializeField] private Button forgotPasswordButton;

        [SerializeField] private Button forgotUsernameButton;

        #endregion

        #region Wallet Panel

        /// <summary>
        /// Option index 0 keeps walletLoginButton disabled, and any other index enables it.
        /// </summary>
        [Header("Wallet")]
        [Space(10)]
        [SerializeField] private TMP_Dropdown walletDropdown;

        /// <summary>
        /// Its click handler only shows a warning; the loading object is hidden in UserLogin's
        /// finally block.
        /// </summary>
        [SerializeField] private Button walletLoginButton;
        [SerializeField] private GameObject walletLoginLoadingObject;

        #endregion

        #region Register Panel

        /// <summary>
        /// Animates between registration step 1 and step 2 through the Step1 and Step2 triggers.
        /// </summary>
        [Space(20)] [SerializeField] private Animator registerAnimator;

        /// <summary>
        /// Moved forward or back together with _currentStep, and reset by ClearWindowInputs.
        /// </summary>
        [SerializeField] private TALDERENStepIndicatorObject stepIndicator;

        [SerializeField] private TMP_InputField emailRegisterInput;
        /// <summary>
        /// Each validation graphic is optional; when one is null, the matching input's
        /// targetGraphic is coloured instead, and every colour change below follows that rule.
        /// </summary>
        [SerializeField] private Graphic emailRegisterValidationImage;

        [SerializeField] private TMP_InputField usernameRegisterInput;
        [SerializeField] private Graphic usernameRegisterValidationImage;

        [SerializeField] private TMP_InputField passwordRegisterInput;
        [SerializeField] private Graphic passwordRegisterValidationImage;

        [SerializeField] private TMP_InputField passwordConfirmRegisterInput;
        [SerializeField] private Graphic passwordConfirmRegisterValidationImage;

        /// <summary>
        /// Sent to Register exactly as typed; nothing in this class checks it.
        /// </summary>
        [Space(10)] [SerializeField] private TMP_InputField referralUsername;

        /// <summary>
        /// On means the user enters an existing TELOS account; off means a name is generated from
        /// the username.
        /// </summary>
        [SerializeField] private Toggle hasTELOSToggle;
        [SerializeField] private TMP_InputField telosAccountNameInput;
        [SerializeField] private Graphic telosAccountNameValidationImage;
        /// <summary>
        /// Shown while a name is being generated or checked, and hidden by OnTELOSAccountNameUpdate
        /// or ClearWindowInputs.
        /// </summary>
        [SerializeField] private GameObject telosAccountNameLoadingObject;

        [Space(10)] [SerializeField] private Button termsAndConditionsButton;
        [SerializeField] private Button privacyPolicyButton;
        [SerializeField] private Button cookiePolicyButton;

        /// <summary>
        /// OnRegisterClicked requires this toggle and the consent toggle to be on; the newsletter
        /// toggle is passed along but never required.
        /// </summary>
        [Space(10)] [SerializeField] private Toggle acceptTermsAndConditionsToggle;
        
        /// <summary>
        /// FormerlySerializedAs keeps the scene reference that was saved under the older field
        /// name.
        /// </summary>
        [FormerlySerializedAs("consentToAccountRelatedCommunications")] [SerializeField]
        private Toggle consentToAccountRelatedCommunicationsToggle;

        [FormerlySerializedAs("receiveNewslettersAndAnnouncements")] [SerializeField]
        private Toggle receiveNewslettersAndAnnouncementsToggle;

        /// <summary>
        /// Both Next buttons share one handler, and both Back buttons share another; each is
        /// optional.
        /// </summary>
        [Space(10)] [SerializeField] private Button nextButton;

        [SerializeField] private Button next2Button;

        [SerializeField] private Button backButton;

        [SerializeField] private Button back2Button;

        [SerializeField] private Button registerButton;

        /// <summary>
        /// Used without a null check in OnRegisterClicked, so it must be assigned.
        /// </summary>
        [SerializeField] private GameObject registerLoadingObject;

        #endregion

        /// <summary>
        /// Neutral marks both an empty field and an accepted one; validColor is only applied to the
        /// TELOS account name.
        /// </summary>
        [Header("------ TALDEREN Login Register Window ------"), Space(10)] [SerializeField]
        private Color neutralColor = Color.white;

        [SerializeField] private Color invalidColor = Color.red;
        [SerializeField] private Color validColor = Color.green;

        /// <summary>
        /// These labels are hidden by setting alpha to 0 rather than by disabling them (see
        /// ErrorMessageWarn).
        /// </summary>
        [Header("Register Content")] [SerializeField] private TextMeshProUGUI EmailErrorTxt;
        [SerializeField] private TextMeshProUGUI UserNameErrorTxt;
        [SerializeField] private TextMeshProUGUI PasswordErrorTxt;
        [SerializeField] private TextMeshProUGUI ConfirmPasswordErrorTxt;

        /// <summary>
        /// RemoveAllListeners sets both callbacks to null, so the login and register paths copy
        /// them first and restore them afterwards.
        /// </summary>
        [Space(20)] private Action<TALDERENUser> onUserLogin;
        private Action<bool> onUserRegister;

        /// <summary>
        /// Cached terms and conditions URL.
        /// </summary>
        private string _termsAndConditionsURL;

        /// <summary>
        /// Cached privacy policy URL.
        /// </summary>
        private string _privacyPolicyURL;

        /// <summary>
        /// Cached cookie policy URL.
        /// </summary>
        private string _cookiePolicyURL;

        /// <summary>
        /// Username the last generated TELOS name came from, so the same username does not ask for
        /// a new name twice.
        /// </summary>
        private string _oldGeneratedUsername;
        /// <summary>
        /// Set only inside OnTELOSAccountNameUpdate's check callback, and reset to false on each
        /// name change and on clear.
        /// </summary>
        private bool _isTelosAccountValid = false;

        // State - true = login | false = register
        private bool _isInLogin = true;

        // Current step of registration 0 = nothing | 1 = 1st | 2 = 2nd
        private int _currentStep = 0;

        /// <summary>
        /// Fetched from this GameObject the first time the window opens under WebGL, and kept after
        /// that.
        /// </summary>
        private IQUDOLoginHandler _talderenLogin;

        /// <summary>
        /// Order matters: the callback and page reset happen before RemoveAllListeners, which would
        /// null the callback, and ClearWindowInputs runs after the listeners are gone.
        /// </summary>
        internal override void OnClose()
        {
            base.OnClose();

            // A null user tells the caller the window closed without a login; UserLogin nulls the
            // callback before its own Close so this does not run after a success.
            if (onUserLogin != null)
                try
                {
                    onUserLogin?.Invoke(null);
                }
                catch (Exception e)
                {
                    // An exception from the caller's callback is logged so the rest of the close
                    // still runs.
                    TALDERENUtils.PrintError($"Callback error when returning user!\n{e.Message}\n{e.StackTrace}");
                }

            // The window reopens on the sign-in page.
            if (!_isInLogin)
            {
                windowAnimator.SetTrigger(ToLogin);
                _isInLogin = true;
                // Setting isOn fires the toggle's handler, which calls SwitchToLogin(true); that
                // clears the inputs and then returns early because _isInLogin is already true.
                if (switchToSignInToggle != null && !switchToSignInToggle.isOn)
                    switchToSignInToggle.isOn = true;
            }

            // On non-desktop UI this sends the register animator back to step 1; _currentStep is
            // then set to 0 by ClearWindowInputs.
            if (!QUDOUI.IsDesktopUI) OnBackButtonClicked();

            // Detaching first means that clearing toggles and text in ClearWindowInputs does not
            // run the TELOS handlers.
            RemoveAllListeners();
            ClearWindowInputs();
        }

        internal override void OnOpen()
        {
            // Listeners are added on every open and removed on every close, so each open starts
            // with exactly one set of handlers.
            base.OnOpen();
            AddListeners();
            // All four registration error labels start hidden and empty.
            ErrorMessageWarn(EmailErrorTxt, false, "");
            ErrorMessageWarn(UserNameErrorTxt, false, "");
            ErrorMessageWarn(PasswordErrorTxt, false, "");
            ErrorMessageWarn(ConfirmPasswordErrorTxt, false, "");

            if (TALDEREN.IsWebGL && _talderenLogin == null)
            {
                _talderenLogin = GetComponent<IQUDOLoginHandler>();
            }

            // Disabled until the dropdown reports an option other than 0.
            if (walletLoginButton)
            {
                walletLoginButton.interactable = false;
            }
        }

        /// <summary>
        /// Detaches handlers if the window is destroyed without being closed.
        /// </summary>
        internal override void OnDestroy()
        {
            base.OnDestroy();
            RemoveAllListeners();
        }

        /// <summary>
        /// Fluent setters: each stores its value and returns this, so a caller can chain them
        /// before opening.
        /// </summary>
        internal TALDERENLoginRegisterWindow SetUserLoginCallback(Action<TALDERENUser> onUserLogin)
        {
            this.onUserLogin = onUserLogin;
            return this;
        }

        internal TALDERENLoginRegisterWindow SetUserRegisterCallback(Action<bool> onUserRegister)
        {
            this.onUserRegister = onUserRegister;
            return this;
        }

        internal TALDERENLoginRegisterWindow SetTermsAndConditionsURL(string url)
        {
            _termsAndConditionsURL = url;
            return this;
        }

        internal TALDERENLoginRegisterWindow SetPrivacyPolicyURL(string url)
        {
            _privacyPolicyURL = url;
            return this;
        }

        internal TALDERENLoginRegisterWindow SetCookiePolicyURL(string url)
        {
            _cookiePolicyURL = url;
            return this;
        }

        /// <summary>
        /// Must be paired with RemoveAllListeners, because AddListener stacks duplicates; it is
        /// called on open and again after a failed login or register.
        /// </summary>
        private void AddListeners()
        {
            // Fix Username to lower always
            usernameLoginInput.onEndEdit.AddListener(delegate(string text)
            {
                // Only the visible text is lowercased; the handler fires again on the next end of
                // editing.
                usernameLoginInput.text = text.ToLower();
            });

            emailRegisterInput.onEndEdit.AddListener(OnEmailValidation);

            // Handle username available
            usernameRegisterInput.onEndEdit.AddListener(OnUsernameValidation);

            // Handle password validation
            passwordRegisterInput.onEndEdit.AddListener(OnPasswordValidation);

            // Handle password equality check
            passwordConfirmRegisterInput.onEndEdit.AddListener(OnPasswordConfirmationValidation);

            // Add switch listeners
            if (switchToSignInToggle)
            {
                // Only the switch to true acts; the toggle being turned off as its partner turns
                // on is ignored.
                switchToSignInToggle.onValueChanged.AddListener(delegate(bool value)
                {
                    if (value)
                        SwitchToLogin(true);
                });
            }

            if (switchToRegisterToggle)
            {
                switchToRegisterToggle.onValueChanged.AddListener(delegate(bool value)
                {
                    if (value)
                        SwitchToLogin(false);
                });
            }

            if (switchToSignInButton)
            {
                // Only non-desktop layouts switch pages from this button.
                switchToSignInButton.onClick.AddListener(() =>
                {
                    if (!QUDOUI.IsDesktopUI)
                        SwitchToLogin(true);
                });
            }

            if (switchToRegisterButton)
            {
                // On desktop the switch goes through the toggle, so the toggle state and the page
                // stay in sync, and the toggle's handler calls SwitchToLogin(false).
                switchToRegisterButton.onClick.AddListener(() =>
                {
                    if (QUDOUI.IsDesktopUI)
                        switchToRegisterToggle.isOn = true;
                    else
                        SwitchToLogin(false);
                });
            }

            walletLoginButton.onClick.AddListener(OnWalletLogin);

            loginButton.onClick.AddListener(OnLoginClicked);

            if (nextButton)
                nextButton.onClick.AddListener(OnNextButtonClicked);

            if (next2Button)
                next2Button.onClick.AddListener(OnNextButtonClicked);

            if (backButton)
                backButton.onClick.AddListener(OnBackButtonClicked);

            if (back2Button)
                back2Button.onClick.AddListener(OnBackButtonClicked);

            registerButton.onClick.AddListener(OnRegisterClicked);

            forgotUsernameButton.onClick.AddListener(OnForgotUsernameClicked);
            forgotPasswordButton.onClick.AddListener(OnForgotPasswordClicked);

            // Handle TELOS Toggle change
            hasTELOSToggle.onValueChanged.AddListener(OnHasTELOSStateChange);

            // Handle TELOS Account Change
            telosAccountNameInput.onValueChanged.AddListener(OnTELOSAccountNameUpdate);

            // Handle Terms and Conditions
            termsAndConditionsButton.onClick.AddListener(() => { TALDERENUtils.OpenURL(_termsAndConditionsURL); });

            // Handle Privacy Policy
            privacyPolicyButton.onClick.AddListener(() => { TALDERENUtils.OpenURL(_privacyPolicyURL); });

            // Handle Cookie Policy
            cookiePolicyButton.onClick.AddListener(() => { TALDERENUtils.OpenURL(_cookiePolicyURL); });

            // Handle Wallet dropdown
            walletDropdown.onValueChanged.AddListener(OnWalletChangedEvent);
        }

        /// <summary>
        /// Besides clearing handlers, this sets both callbacks to null; any caller that needs them
        /// afterwards must save them first.
        /// </summary>
        private void RemoveAllListeners()
        {
            usernameLoginInput.onEndEdit.RemoveAllListeners();
            emailRegisterInput.onEndEdit.RemoveAllListeners();

            usernameRegisterInput.onEndEdit.RemoveAllListeners();

            // On this input only the validation handler is removed, while the other inputs have
            // all their listeners cleared.
            passwordRegisterInput.onEndEdit.RemoveListener(OnPasswordValidation);

            passwordConfirmRegisterInput.onEndEdit.RemoveAllListeners();

            if (switchToSignInToggle)
                switchToSignInToggle.onValueChanged.RemoveAllListeners();

            if (switchToRegisterToggle)
                switchToRegisterToggle.onValueChanged.RemoveAllListeners();

            if (switchToSignInButton)
                switchToSignInButton.onClick.RemoveAllListeners();

            if (switchToRegisterButton)
                switchToRegisterButton.onClick.RemoveAllListeners();

            walletLoginButton.onClick.RemoveAllListeners();

            loginButton.onClick.RemoveAllListeners();

            if (nextButton)
                nextButton.onClick.RemoveAllListeners();

            if (next2Button)
                next2Button.onClick.RemoveAllListeners();

            if (backButton)
                backButton.onClick.RemoveAllListeners();

            if (back2Button)
                back2Button.onClick.RemoveAllListeners();

            registerButton.onClick.RemoveAllListeners();

            forgotUsernameButton.onClick.RemoveAllListeners();
            forgotPasswordButton.onClick.RemoveAllListeners();

            // Handle TELOS Toggle change
            hasTELOSToggle.onValueChanged.RemoveAllListeners();

            // Handle TELOS Account Change
            telosAccountNameInput.onValueChanged.RemoveAllListeners();

            // Handle Terms and Conditions
            termsAndConditionsButton.onClick.RemoveAllListeners();

            // Handle Privacy Policy
            privacyPolicyButton.onClick.RemoveAllListeners();

            // Handle Cookie Policy
            cookiePolicyButton.onClick.RemoveAllListeners();

            // Handle Wallet dropdown
            walletDropdown.onValueChanged.RemoveAllListeners();

            // After this, OnClose and the register result can only reach callbacks that were
            // restored.
            onUserLogin = null;
            onUserRegister = null;
        }

        #region Email Input Validation

        /// <summary>
        /// Validate the email input.
        /// </summary>
        private async void OnEmailValidation(string email)
        {
            emailRegisterInput.text = email.ToLower();

            if (!string.IsNullOrEmpty(email))
                if (TALDERENUtils.IsEmailValid(email))
                {
                    // Because this is async void, the result is applied whenever the lookup
                    // finishes, and any exception is not returned to the caller.
                    bool isEmailGood = await TALDERENUtils.CheckIfEmailCanBeUsed(emailRegisterInput.text);

                    if (isEmailGood)
                    {
                        if (emailRegisterValidationImage != null)
                            emailRegisterValidationImage.color = neutralColor;
                        else
                            emailRegisterInput.targetGraphic.color = neutralColor;
                        ErrorMessageWarn(EmailErrorTxt, false, "");
                    }
                    else
                    {
                        if (emailRegisterValidationImage != null)
                            emailRegisterValidationImage.color = invalidColor;
                        else
                            emailRegisterInput.targetGraphic.color = invalidColor;
                        // A well-formed address that cannot be used gets the invalid colour and a
                        // visible message.
                        ErrorMessageWarn(EmailErrorTxt, true, "Email is already used");
                    }
                }
                else
                {
                    if (emailRegisterValidationImage != null)
                        emailRegisterValidationImage.color = invalidColor;
                    else
                        emailRegisterInput.targetGraphic.color = invalidColor;

                    ErrorMessageWarn(EmailErrorTxt, true, "Email invalid");
                }
            else
            {
                // An empty email is not an error: the colour resets and the label is hidden.
                if (emailRegisterValidationImage != null)
                    emailRegisterValidationImage.color = neutralColor;
                else
                    emailRegisterInput.targetGraphic.color = neutralColor;
                ErrorMessageWarn(EmailErrorTxt, false, "");
            }
        }

        /// <summary>
        /// Verify the step to confirm how many inputs need to be checked.
        /// </summary>   
        private bool VerifyIfCanContinue()
        {
            // Only checks that the four step-one fields are non-empty; the colour and label
            // results of the per-field checks are not consulted, so "a" as an email passes here.
            string emailText = emailRegisterInput.text;
            string usernameText = usernameRegisterInput.text;
            string passwordText = passwordRegisterInput.text;
            string passwordConfirmText = passwordConfirmRegisterInput.text;
            string accTelos = telosAccountNameInput.text;

            // Make sure the first step is filled

            if (string.IsNullOrEmpty(emailText) ||
                string.IsNullOrEmpty(usernameText) ||
                string.IsNullOrEmpty(passwordText) ||
                string.IsNullOrEmpty(passwordConfirmText))
            {
                QUDOUI.Warn("Please make sure all fields are completed.");
                return false;
            }

            return true;
        }

        #endregion

        #region Username Input Validation

        /// <summary>
        /// Validate the username input.
        /// </summary>
        private async void OnUsernameValidation(string username)
        {
            // The lowercased text goes to the existence check, while the pattern below tests the
            // original argument; because the pattern allows upper case, both give the same
            // verdict.
            usernameRegisterInput.text = username.ToLower();

            if (!string.IsNullOrEmpty(username))
            {
                // The existence check runs before the format check; when the user exists the
                // method returns with a message but leaves the colour unchanged.
                if (await TALDERENUtils.CheckUserExists(usernameRegisterInput.text))
                {
                    ErrorMessageWarn(UserNameErrorTxt, true, "User already exists!");
                    return;
                }

                if (usernameRegisterValidationImage != null)
                {
                    // Accepts 4 to 20 ASCII letters, digits or dots: "ab.c" passes, "abc" fails on
                    // length, and "a_bc" fails on the underscore.
                    if (Regex.IsMatch(username, "^[a-z0-9A-Z\\.]{4,20}$"))
                    {
                        usernameRegisterValidationImage.color = neutralColor;
                        ErrorMessageWarn(UserNameErrorTxt, false, "");
                    }
                    else
                    {
                        usernameRegisterValidationImage.color = invalidColor;
                        ErrorMessageWarn(UserNameErrorTxt, true,
                            "Username should contain 4–20 letters, numbers, or dots.");
                        // Returning here skips name generation, so an invalid username never
                        // produces a TELOS name.
                        return;
                    }
                }
                else
                {
                    if (Regex.IsMatch(username, "^[a-z0-9A-Z\\.]{4,20}$"))
                    {
                        usernameRegisterInput.targetGraphic.color = neutralColor;
                        ErrorMessageWarn(UserNameErrorTxt, false, "");
                    }
                    else
                    {
                        usernameRegisterInput.targetGraphic.color = invalidColor;
                        ErrorMessageWarn(UserNameErrorTxt, true,
                            "Username should contain 4–20 letters, numbers, or dots.");
                        return;
                    }
                }

                // Update TELOS Account Name
                RandomizeTELOSAccountName(username);
            }
            else
            {
                // An empty username resets the colour and hides the label without calling the
                // service.
                if (usernameRegisterValidationImage != null)
                    usernameRegisterValidationImage.color = neutralColor;
                else
                    usernameRegisterInput.targetGraphic.color = neutralColor;
                ErrorMessageWarn(UserNameErrorTxt, false, "");
            }
        }

        #endregion

        #region Password Input Validation

        /// <summary>
        /// Validate the password input.
        /// </summary>
        private void OnPasswordValidation(string password)
        {
            // Besides checking the password itself, this also checks the confirmation field
            // against it, because editing the password can break or restore the match.
            if (!string.IsNullOrEmpty(password))
            {
                if (passwordRegisterValidationImage != null)
                {
                    // The lookaheads require at least one digit, one lowercase and one uppercase
                    // letter, and \S{6,64} allows 6 to 64 characters with no whitespace: "Abc123"
                    // passes, "abc123" has no uppercase, "Abc 123" has a space.
                    if (Regex.IsMatch(password, "^(?=.*\\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[a-zA-Z])\\S{6,64}$"))
                    {
                        passwordRegisterValidationImage.color = neutralColor;
                        ErrorMessageWarn(PasswordErrorTxt, false, "");
                    }
                    else
                    {
                        passwordRegisterValidationImage.color = invalidColor;
                        ErrorMessageWarn(PasswordErrorTxt, true,
                            "Password must have upper, lower, number, 6–64 chars, no spaces.");
                    }
                }
                else
                {
                    if (Regex.IsMatch(password, "^(?=.*\\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[a-zA-Z])\\S{6,64}$"))
                    {
                        passwordRegisterInput.targetGraphic.color = neutralColor;
                        ErrorMessageWarn(PasswordErrorTxt, false, "");
                    }
                    else
                    {
                        passwordRegisterInput.targetGraphic.color = invalidColor;
                        ErrorMessageWarn(PasswordErrorTxt, true,
                            "Password must have upper, lower, number, 6–64 chars, no spaces.");
                    }
                }
            }
            else
            {
                if (passwordRegisterValidationImage != null)
                    passwordRegisterValidationImage.color = neutralColor;
                else
                    passwordRegisterInput.targetGraphic.color = neutralColor;
                ErrorMessageWarn(PasswordErrorTxt, false, "");
            }

            // This runs even when the confirmation is empty, so password "Abc123" with an empty
            // confirmation marks the confirmation invalid with its message.
            if (passwordConfirmRegisterValidationImage != null)
            {
                if (password == passwordConfirmRegisterInput.text)
                {
                    passwordConfirmRegisterValidationImage.color = neutralColor;
                    ErrorMessageWarn(ConfirmPasswordErrorTxt, false, "");
                }
                else
                {
                    passwordConfirmRegisterValidationImage.color = invalidColor;
                    ErrorMessageWarn(ConfirmPasswordErrorTxt, true, "Password confirmation does not match.!");
                }
            }
            else
            {
                if (password == passwordConfirmRegisterInput.text)
                {
                    passwordConfirmRegisterInput.targetGraphic.color = neutralColor;
                    ErrorMessageWarn(ConfirmPasswordErrorTxt, false, "");
                }
                else
                {
                    passwordConfirmRegisterInput.targetGraphic.color = invalidColor;
                    ErrorMessageWarn(ConfirmPasswordErrorTxt, true, "Password confirmation does not match.!");
                }
            }
        }

        /// <summary>
        /// Validate if the confirmation password matches the normal one.
        /// </summary>
        private void OnPasswordConfirmationValidation(string password)
        {
            // A non-empty confirmation is compared with the current password text for an exact,
            // case-sensitive match.
            if (!string.IsNullOrEmpty(password))
            {
                if (passwordConfirmRegisterValidationImage != null)
                {
                    if (password == passwordRegisterInput.text)
                    {
                        passwordConfirmRegisterValidationImage.color = neutralColor;
                        ErrorMessageWarn(ConfirmPasswordErrorTxt, false, "");
                    }
                    else
                    {
                        passwordConfirmRegisterValidationImage.color = invalidColor;
                        ErrorMessageWarn(ConfirmPasswordErrorTxt, true, "Password confirmation does not match.!");
                    }
                }
                else
                {
                    if (password == passwordRegisterInput.text)
                    {
                        passwordConfirmRegisterInput.targetGraphic.color = neutralColor;
                        ErrorMessageWarn(ConfirmPasswordErrorTxt, false, "");
                    }
                    else
                    {
                        passwordConfirmRegisterInput.targetGraphic.color = invalidColor;
                        ErrorMessageWarn(ConfirmPasswordErrorTxt, true, "Password confirmation does not match.!");
                    }
                }
            }
            else
            {
                // An empty confirmation is only reset to neutral when the password is empty too;
                // otherwise its colour and label stay as they were.
                if (String.IsNullOrEmpty(passwordRegisterInput.text))
                {
                    if (passwordConfirmRegisterValidationImage != null)
                    {
                        passwordConfirmRegisterValidationImage.color = neutralColor;
                        ErrorMessageWarn(ConfirmPasswordErrorTxt, false, "");
                    }
                    else
                    {
                        passwordConfirmRegisterInput.targetGraphic.color = neutralColor;
                        ErrorMessageWarn(ConfirmPasswordErrorTxt, false, "");
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// On login with wallet. If there are any wallets active.
        /// </summary>
        private void OnWalletLogin()
        {
            QUDOUI.Warn("Wallet login currently not available");
        }

        /// <summary>
        /// Inputs are cleared on every call, even when the requested page is already shown; the
        /// trigger fires only on a real change, so the animator never gets a repeated trigger.
        /// </summary>
        private void SwitchToLogin(bool isToLogin)
        {
            ClearWindowInputs();

            if (isToLogin)
            {
                if (_isInLogin) return;

                windowAnimator.SetTrigger(ToLogin);
                _isInLogin = true;
            }
            else
            {
                if (!_isInLogin) return;

                windowAnimator.SetTrigger(ToRegister);
                _isInLogin = false;
            }
        }

        /// <summary>
        /// Pattern `is 0` matches option index 0, which disables the wallet button.
        /// </summary>
        private void OnWalletChangedEvent(int optionChosen)
        {
            if (optionChosen is 0)
            {
                walletLoginButton.interactable = false;
            }
            else
            {
                walletLoginButton.interactable = true;
            }
        }

        /// <summary>
        /// Clearing the text fires onValueChanged, which runs OnTELOSAccountNameUpdate("") before
        /// the explicit call below; when the toggle turns off, a name is generated with the
        /// same-username skip bypassed.
        /// </summary>
        private void OnHasTELOSStateChange(bool state)
        {
            if (state)
            {
                telosAccountNameInput.text = "";
            }
            else
            {
                telosAccountNameInput.text = "";
                RandomizeTELOSAccountName(usernameRegisterInput.text, true);
            }

            OnTELOSAccountNameUpdate(usernameRegisterInput.text);
            ((TMP_Text)telosAccountNameInput.placeholder).text =
                state ? "Existing TELOS Account Name" : "New TELOS Account Name";
        }

        /// <summary>
        /// Static, because it only uses the shared single-input window and static login calls; the
        /// username must be non-empty and at most 20 characters, the same top limit as the
        /// registration pattern.
        /// </summary>
        private static void OnForgotPasswordClicked()
        {
            QUDOUI.SingleInputWindow.SetInputType(TALDERENSingleInputType.NORMAL)
                .SetInputReturnCallback(username =>
                {
                    if (string.IsNullOrEmpty(username))
                    {
                        QUDOUI.Warn("The field is empty");
                        return;
                    }

                    if (username.Length > 20)
                    {
                        QUDOUI.Warn("Your username can't have more than 20 characters");
                        return;
                    }

                    // The result is shown as a warning: a fixed message on success, otherwise the
                    // error's message.
                    TALDERENLogin.RequestPasswdChange(username,
                        ((success, error) =>
                        {
                            QUDOUI.Warn(success
                                ? "An email with the new password was sent to you"
                                : error.Message);
                        }));
                })
                .SetNormalInputPlaceholder("Username")
                .SetTitle("Forgot Password")
                .SetSubtitle("Type your username to recover your password")
                .Open();
        }

        /// <summary>
        /// The email's format is checked locally before the request is sent.
        /// </summary>
        private static void OnForgotUsernameClicked()
        {
            QUDOUI.SingleInputWindow.SetInputType(TALDERENSingleInputType.NORMAL)
                .SetInputReturnCallback(email =>
                {
                    if (string.IsNullOrEmpty(email))
                    {
                        QUDOUI.Warn("The field is empty");
                        return;
                    }

                    if (!TALDERENUtils.IsEmailValid(email))
                    {
                        QUDOUI.Warn("The email you inserted seems to be invalid");
                        return;
                    }

                    TALDERENLogin.RequestUsernames(email, ((success, error) =>
                    {
                        if (success)
                        {
                            QUDOUI.Warn("An email with your username was sent to you");
                        }
                        else
                        {
                            // When the error carries no message, a fixed explanation is shown
                            // instead.
                            var msg = string.IsNullOrEmpty(error.Message)
                                ? "Oops! We weren't able to recover your username.\nIs this email registered on TALDEREN?"
                                : error.Message;

                            QUDOUI.Warn(msg);
                        }
                    }));
                })
                .SetNormalInputPlaceholder("Email")
                .SetTitle("Forgot Username")
                .SetSubtitle("Type your email to recover your username")
                .Open();
        }

        /// <summary>
        /// Empty username or password stops here; otherwise closing is blocked, the button is
        /// disabled and the listeners are detached until UserLogin finishes.
        /// </summary>
        private void OnLoginClicked()
        {
            var username = usernameLoginInput.text;
            var password = passwordLoginInput.text;

            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                QUDOUI.Warn("All fields need to be filled");
                return;
            }

            CanBeClosed = false;

            if (loginLoadingObject)
                loginLoadingObject.SetActive(true);
            loginButton.interactable = false;

            // RemoveAllListeners nulls both callbacks, so they are copied first and restored right
            // after.
            var userLoginCallback = onUserLogin;
            var userRegisterCallback = onUserRegister;
            RemoveAllListeners();
            onUserLogin = userLoginCallback;
            onUserRegister = userRegisterCallback;

            // UserLogin is async void, so this returns as soon as the request starts.
            UserLogin(username, password);
        }

        /// <summary>
        /// A null user becomes an exception so it follows the same failure path; the finally block
        /// runs on both outcomes and re-enables the login button through ClearWindowInputs.
        /// </summary>
        private async void UserLogin(string username, string password)
        {
            try
            {
                TALDERENUser user = await TALDERENLogin.LoginAsync(username, password);

                if (user == null)
                    throw new TALDERENException("User is null! Could not process the login request!");

                // An exception thrown inside the callback is also caught below and treated as a
                // failed login.
                onUserLogin?.Invoke(user);
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError($"Callback error when user logged in!\n{e.Message}\n{e.StackTrace}");
                // Listeners were detached in OnLoginClicked, so the failure path must reattach
                // them for the form to work again.
                AddListeners();
                QUDOUI.Warn("Error when trying to login! \n " + e.Message);
                return;
            }
            finally
            {
                CanBeClosed = true;
                if (loginLoadingObject)
                    loginLoadingObject.SetActive(false);
                if (walletLoginLoadingObject)
                    walletLoginLoadingObject.SetActive(false);

                ClearWindowInputs();
            }

            // Cleared before Close, so OnClose does not call the callback a second time with null.
            onUserLogin = null;

            Close();
        }

        /// <summary>
        /// On the Next button clicked animate things.
        /// </summary>
        private void OnNextButtonClicked()
        {
            // Advancing depends only on the four step-one fields being filled.
            if (!VerifyIfCanContinue()) return;

            _currentStep++;
            registerAnimator.SetTrigger(Step2);
            stepIndicator.Next();
        }

        /// <summary>
        /// On the Back button clicked animate things.
        /// </summary>
        private void OnBackButtonClicked()
        {
            // Not bounded: each press lowers _currentStep by one, and only ClearWindowInputs sets
            // it back to 0.
            _currentStep--;
            registerAnimator.SetTrigger(Step1);
            stepIndicator.Back();
        }

        /// <summary>
        /// Checks run in order: filled fields, confirmation match, password pattern, terms toggle,
        /// consent toggle, and the first failure warns and returns. Username format and email
        /// availability are not checked again here.
        /// </summary>
        private void OnRegisterClicked()
        {
            string email = emailRegisterInput.text;
            string username = usernameRegisterInput.text;
            string password = passwordRegisterInput.text;
            string passwordConfirm = passwordConfirmRegisterInput.text;
            string accountName = telosAccountNameInput.text;
            string referral = referralUsername.text;

            if (string.IsNullOrEmpty(email) ||
                string.IsNullOrEmpty(username) ||
                string.IsNullOrEmpty(password) ||
                string.IsNullOrEmpty(passwordConfirm))
            {
                QUDOUI.Warn("Please make sure all fields are completed.");
                return;
            }

            if (password != passwordConfirm)
            {
                QUDOUI.Warn("Password confirmation does not match.");
                return;
            }

            if (!Regex.IsMatch(password, "^(?=.*\\d)(?=.*[a-z])(?=.*[A-Z])(?=.*[a-zA-Z])\\S{6,64}$"))
            {
                QUDOUI.Warn("Password must have upper, lower, number, 6–64 chars, no spaces.");
                return;
            }

            if (!acceptTermsAndConditionsToggle.isOn)
            {
                QUDOUI.Warn("Please accept the Terms and Conditions to register!");
                return;
            }

            if (!consentToAccountRelatedCommunicationsToggle.isOn)
            {
                QUDOUI.Warn("Please accept Account Communications to register!");
                return;
            }

            // Closing is blocked while the request runs; as on login, the callbacks are saved
            // around RemoveAllListeners.
            CanBeClosed = false;
            registerLoadingObject.SetActive(true);
            var loginCallback = onUserLogin;
            var registerCallback = onUserRegister;
            RemoveAllListeners();
            onUserLogin = loginCallback;
            onUserRegister = registerCallback;

            TALDERENLogin.Register(username,
                password,
                email,
                accountName,
                referral,
                true,
                acceptTermsAndConditionsToggle.isOn,
                consentToAccountRelatedCommunicationsToggle.isOn,
                receiveNewslettersAndAnnouncementsToggle.isOn,
                (success, error) =>
                {
                    // Loader, closability and listeners are restored before the result is read, so
                    // the form is usable on both outcomes.
                    registerLoadingObject.SetActive(false);
                    CanBeClosed = true;
                    AddListeners();

                    if (error != null)
                    {
                        // An error message containing "18+" is replaced with an eligibility
                        // notice, and any other error is shown as received.
                        QUDOUI.Warn(error.Message.Contains("18+")
                            ? "We are sorry you are not yet eligible for a TALDEREN account. But you can still play the game!"
                            : error.Message);
                        onUserRegister?.Invoke(false);
                        return;
                    }

                    // Failure with no error object shows no warning and only reports false to the
                    // caller.
                    if (!success)
                    {
                        onUserRegister?.Invoke(false);
                        return;
                    }

                    QUDOUI.Warn("You have been registered!\nCheck your email and confirm your account");

                    onUserRegister?.Invoke(true);

                    // This path leaves onUserLogin set, so OnClose still calls it with null.
                    Close();
                });
        }

        #region TELOS FUNCTIONS

        /// <summary>
        /// Handle the use of randomized accounts for TELOS.
        /// </summary>
        private void RandomizeTELOSAccountName(string username, bool bypassCheck = false)
        {
            // `&&` binds tighter than `||`: the method returns when the user has an existing
            // account, or when the username equals the last one used and bypass is off. Example:
            // after "alice" was used, another "alice" is skipped unless bypassCheck is true.
            if (hasTELOSToggle.isOn || _oldGeneratedUsername == username && !bypassCheck) return;

            // The loader is hidden by OnTELOSAccountNameUpdate, which runs when the generated name
            // is written to the field.
            telosAccountNameLoadingObject.SetActive(true);

            TALDERENLogin.GetRandomizeAccountName(username, rndAccName =>
            {
                // Blanking the text first makes sure a value-changed event fires even when the new
                // name equals the current one.
                telosAccountNameInput.text = "";
                telosAccountNameInput.text = rndAccName;
                // The username is recorded only after a name arrives, so a request that never
                // answers does not block a retry.
                _oldGeneratedUsername = username;
            });
        }

        /// <summary>
        /// Resetting _isTelosAccountValid first keeps an earlier true result from lasting while a
        /// new check runs.
        /// </summary>
        private void OnTELOSAccountNameUpdate(string accountName)
        {
            _isTelosAccountValid = false;

            bool isNewAccount = !hasTELOSToggle.isOn;

            telosAccountNameLoadingObject.SetActive(true);

            switch (accountName.Length)
            {
                // Empty string - when there is no string to be verified
                case 0:
                    if (telosAccountNameValidationImage != null)
                        telosAccountNameValidationImage.color = neutralColor;
                    else
                        telosAccountNameInput.targetGraphic.color = neutralColor;

                    telosAccountNameLoadingObject.SetActive(false);
                    break;

                // TELOS accounts always have 12 characters
                case 12:
                    // For a new account the service result is inverted: with the toggle off,
                    // isValid = true gives valid = false and the invalid colour; with the toggle
                    // on, the result is used as returned.
                    TALDERENUtils.ValidateAccountName(accountName, (isValid =>
                    {
                        var valid = isNewAccount ? !isValid : isValid;
                        _isTelosAccountValid = valid;

                        if (telosAccountNameValidationImage != null)
                            telosAccountNameValidationImage.color = valid ? validColor : invalidColor;
                        else
                            telosAccountNameInput.targetGraphic.color = valid ? validColor : invalidColor;

                        telosAccountNameLoadingObject.SetActive(false);
                    }));
                    break;
                // Any other length is invalid
                default:
                    if (telosAccountNameValidationImage != null)
                        telosAccountNameValidationImage.color = invalidColor;
                    else
                        telosAccountNameInput.targetGraphic.color = invalidColor;

                    telosAccountNameLoadingObject.SetActive(false);
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Returns all inputs, toggles, colours, step state and TELOS fields to their starting
        /// values.
        /// </summary>
        private void ClearWindowInputs()
        {
            //if loginButton is null, means everything was cleared already
            if (!loginButton)
                return;

            // Re-enables the button that OnLoginClicked disabled.
            loginButton.interactable = true;

            usernameLoginInput.text = "";
            passwordLoginInput.text = "";

            if (emailRegisterValidationImage != null)
                emailRegisterValidationImage.color = neutralColor;
            else
                emailRegisterInput.targetGraphic.color = neutralColor;

            if (usernameRegisterValidationImage != null)
                usernameRegisterValidationImage.color = neutralColor;
            else
                usernameRegisterInput.targetGraphic.color = neutralColor;

            if (passwordRegisterValidationImage != null)
                passwordRegisterValidationImage.color = neutralColor;
            else
                passwordRegisterInput.targetGraphic.color = neutralColor;

            if (passwordConfirmRegisterValidationImage != null)
                passwordConfirmRegisterValidationImage.color = neutralColor;
            else
                passwordConfirmRegisterInput.targetGraphic.color = neutralColor;

            // The step counter and the indicator are reset together so they stay matched.
            _currentStep = 0;

            if (stepIndicator)
                stepIndicator.ResetIndicator();

            if (acceptTermsAndConditionsToggle)
                acceptTermsAndConditionsToggle.isOn = false;

            if (consentToAccountRelatedCommunicationsToggle)
                consentToAccountRelatedCommunicationsToggle.isOn = false;

            if (receiveNewslettersAndAnnouncementsToggle)
                receiveNewslettersAndAnnouncementsToggle.isOn = false;

            emailRegisterInput.text = "";
            usernameRegisterInput.text = "";
            passwordRegisterInput.text = "";
            passwordConfirmRegisterInput.text = "";

            // When listeners are attached, turning this from on to off runs OnHasTELOSStateChange.
            hasTELOSToggle.isOn = false;
            _isTelosAccountValid = false;
            ((TMP_Text)telosAccountNameInput.placeholder).text = "New TELOS Account Name";

            referralUsername.text = "";

            if (telosAccountNameValidationImage != null)
                telosAccountNameValidationImage.color = neutralColor;
            else
                telosAccountNameInput.targetGraphic.color = neutralColor;

            // The loader is hidden here because a pending generation or check may have left it
            // visible.
            telosAccountNameLoadingObject.SetActive(false);

            // Cleared last; when listeners are attached, this fires OnTELOSAccountNameUpdate(""),
            // which sets the neutral colour again.
            telosAccountNameInput.text = "";
        }
        
        /// <summary>
        /// Visibility is controlled by alpha: an error shows the label and replaces its text only
        /// when a message is given, so an empty message keeps the old text, while no error hides
        /// the label and empties it.
        /// </summary>
        private void ErrorMessageWarn(TextMeshProUGUI errorTxt,bool HasError, string ErrorMessage = "")
        {
            if (HasError)
            {
                errorTxt.alpha = 1;
                if (!string.IsNullOrEmpty(ErrorMessage))
                {
                    errorTxt.text = ErrorMessage;
                }
            }
            else
            {
                errorTxt.alpha = 0;
                errorTxt.text = "";
            }
        }
    }
}
