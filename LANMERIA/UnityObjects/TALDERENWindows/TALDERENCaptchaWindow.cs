/*
 * Runs a captcha challenge for the current user inside a permission window. Opening fetches a
 * captcha image, sets manual closure, hooks the refresh button and raises QUDOUI.OnCaptchaStarted.
 * Closing unhooks the button and raises OnCaptchaFinished. Accepting posts the typed answer. A
 * valid answer clears NeedsCaptcha, sets FirstTimeCaptcha and closes the window. A wrong answer
 * either closes the window once the attempt count reaches the maximum, or shows the count, loads a
 * fresh captcha and calls RestoreListeners so another answer can be sent.
 */
using System;
using LANMERIA.Users;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows
{
    public class TALDERENCaptchaWindow : TALDERENPermissionWindow
    {
        [Header("------ TALDEREN Captcha Window ------")]
        [Space(10f), SerializeField]
        private Image captchaImage;

        [SerializeField]
        private GameObject captchaLoadingObject;

        [SerializeField]
        private TMP_InputField captchaResponseInput;

        [SerializeField]
        private Button refreshCaptchaButton;

        internal override void OnOpen()
        {
            base.OnOpen();
            RefreshCaptcha();
            SetManualClosure();
            ClearListenersAfterAccept();
            refreshCaptchaButton.onClick.AddListener(OnRefreshCaptchaRequest);

            // Subscriber exceptions are caught and logged so they cannot stop the window from
            // opening; OnClose does the same for the finished event.
            try
            {
                QUDOUI.OnCaptchaStarted?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError("There was a problem when invoking 'OnCaptchaStarted'!\n" + e.Message + "\n" +
                               e.StackTrace);
            }
        }

        internal override void OnClose()
        {
            base.OnClose();
            refreshCaptchaButton.onClick.RemoveAllListeners();

            try
            {
                QUDOUI.OnCaptchaFinished?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError("There was a problem when invoking 'OnCaptchaFinished'!\n" + e.Message + "\n" +
                               e.StackTrace);
            }
        }

        internal override void OnWindowUpdate()
        {
            base.OnWindowUpdate();

            // The loading object is active while a captcha request is pending, which keeps the
            // refresh button disabled until the image arrives.
            refreshCaptchaButton.interactable = !captchaLoadingObject.activeSelf;
        }

        private void RefreshCaptcha()
        {
            if (CurrentUser == null)
            {
                TALDERENUtils.PrintError("The Captcha window has no user");
                return;
            }

            // The old answer and image are cleared before the request, so a previous image is
            // never shown alongside a new challenge.
            captchaResponseInput.text = "";
            captchaImage.sprite = null;
            captchaLoadingObject.SetActive(true);
            CurrentUser.RetrieveCaptchaAsync((sprite, captchaData) =>
            {
                captchaLoadingObject.SetActive(false);

                // A null sprite is treated as a failed retrieval and closes the window instead of
                // leaving it empty.
                if (sprite == null)
                {
                    Close();
                    return;
                }

                captchaImage.sprite = sprite;
            });
        }

        internal override void OnAccepted()
        {
            base.OnAccepted();
            if (CurrentUser == null)
            {
                TALDERENUtils.PrintError("The Captcha window has no user");
            }

            SetLoading(true);

            CurrentUser.PostCaptcha(captchaResponseInput.text, (isValid, captchaData) =>
            {
                SetLoading(false);

                if (isValid)
                {
                    QUDOUI.Warn("Thank you. Enjoy your game", null, false);

                    CurrentUser.NeedsCaptcha = false;
                    CurrentUser.FirstTimeCaptcha = true;
                    Close();
                }
                else if (captchaData != null)
                {
                    // Exact equality: with MaxAttempts 3, the third wrong answer reports 3/3 and
                    // ends the challenge with NeedsCaptcha cleared.
                    if (captchaData.CurrentAttempts == captchaData.MaxAttempts)
                    {
                        CurrentUser.NeedsCaptcha = false;
                        QUDOUI.Warn("No more attempts" +
                                    "\nYour account network rewards will be suspended for a period of time", null,
                            false);
                        Close();
                        return;
                    }

                    // Before the limit the message shows progress, e.g. "Please try again (1/3)"
                    // after the first wrong answer.
                    QUDOUI.Warn(
                        $"Incorrect\nPlease try again ({captchaData.CurrentAttempts}/{captchaData.MaxAttempts})",
                        null, false);

                    RefreshCaptcha();
                    // RestoreListeners runs after the new captcha request starts and pairs with
                    // ClearListenersAfterAccept in OnOpen.
                    RestoreListeners();
                }
            });
        }

        private void OnRefreshCaptchaRequest()
        {
            RefreshCaptcha();
        }
    }
}
