using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.Scripts
{
    /// <summary>
    /// Needs a TMP_InputField on the same object. The button's target graphic must be an Image.
    /// </summary>
    public class TALDERENPasswordInput : MonoBehaviour
    {
        [SerializeField] Sprite showPasswordSprite;
        [SerializeField] Sprite hidePasswordSprite;
        [SerializeField] Button button;
        [SerializeField] TMP_Text passwordValidationText;

        private bool showingPassword;
        private bool buttonPressed;
        private TMP_InputField passwordInputField;

        private void Awake()
        {
            passwordInputField = GetComponent<TMP_InputField>();
        }

        private void OnEnable()
        {
            // Listeners are added on enable and removed on disable, so re-enabling never registers
            // them twice.
            button.onClick.AddListener(TogglePasswordView);
            passwordInputField.onDeselect.AddListener(OnPasswordInputDeselect);
        }

        private void OnDisable()
        {
            button.onClick.RemoveListener(TogglePasswordView);
            passwordInputField.onDeselect.RemoveListener(OnPasswordInputDeselect);
        }

        // When the password input field is deselected, we hide the password.
        // But if the button is still pressed, we show it again.
        private void OnPasswordInputDeselect(string text)
        {
            StartCoroutine(CheckDeselectionDelayed());
        }

        // For reliability, we wait a small amount of time before checking the
        // value of buttonPressed.
        private IEnumerator CheckDeselectionDelayed()
        {
            // This must end before HoldButtonStatus clears buttonPressed. A click at 0s is checked
            // at 0.1s while the flag stays set until 0.2s, so the deselect caused by the click
            // does not hide the password.
            yield return new WaitForSeconds(0.1f);
            if (showingPassword &&
                !buttonPressed)
            {
                HidePassword();
            }
        }

        private void TogglePasswordView()
        {
            // When the button is pressed, we note this with the buttonPressed
            // variable. This is because clicking a focused button causes its
            // text input to be deselected.
            buttonPressed = true;
            StartCoroutine(HoldButtonStatus());
            // Here we show or hide the password, and give the input field focus
            // again, in case it was lost.
            showingPassword = !showingPassword;
            ((Image)button.targetGraphic).sprite = showingPassword ? hidePasswordSprite : showPasswordSprite;
            passwordInputField.contentType = showingPassword
                ? TMP_InputField.ContentType.Standard
                : TMP_InputField.ContentType.Password;
            // The text is redrawn right away, masked or plain to match the new content type.
            passwordInputField.ForceLabelUpdate();
            passwordInputField.Select();
        }

        private IEnumerator HoldButtonStatus()
        {
            yield return new WaitForSeconds(.2f);

            buttonPressed = false;
        }

        /// <summary>
        /// Unlike the toggle, hiding does not give focus back to the field.
        /// </summary>
        private void HidePassword()
        {
            showingPassword = false;
            ((Image)button.targetGraphic).sprite = showPasswordSprite;
            passwordInputField.contentType = TMP_InputField.ContentType.Password;
            passwordInputField.ForceLabelUpdate();
        }
    }
}
