/*
 * Shows the user's pending reward amount and a grab button that is enabled only while
 * PendingReward is above 0. A click follows a fixed order of checks: the Steam layout opens the
 * wallet page, an unverified email opens AccountVerifyWindow, and otherwise a loading object is
 * shown and CurrentUser.GrabPendingReward runs. Its callback hides the loading object whatever the
 * outcome. Closing clears the label and hides the loading object until the next user update fills
 * them again.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    using Users;
    using Configurations;

    public class TALDERENPendingRewardComponent : TALDERENComponent
    {
        [SerializeField] private TMP_Text pendingRewardLabel;
        [SerializeField] private Button pendingRewardButton;
        [SerializeField] private GameObject pendingRewardLoadingObject;
        [SerializeField] private GameObject pendingRewardWarningSign;
        [SerializeField] private Image grabPendingRewardOutline;

        [Space(10)]
        [Header("Colors")]
        [SerializeField] private Color interactableColor;
        [SerializeField] private Color disabledColor;

        /// <summary>
        /// Passed to SetTooltipMessage on every open.
        /// </summary>
        private readonly string PENDING_REWARD_MESSAGE = "These are the TALDEREN network rewards you've collected over time.\nMake sure to GRAB them before they expire.";

        // Open Wallet promp for Steam
        private const string WALLET_URL = "https://games.example/wallet";

        public override void OnComponentOpen(TALDERENUser user)
        {
            base.OnComponentOpen(user);

            SetTooltipMessage(PENDING_REWARD_MESSAGE);
        }

        public override void OnComponentClosed()
        {
            base.OnComponentClosed();

            // Cleared so a reopened component shows no stale amount until OnComponentUserUpdate
            // writes it again.
            if (pendingRewardLabel)
            {
                pendingRewardLabel.text = "";
            }

            if (pendingRewardLoadingObject)
            {
                pendingRewardLoadingObject.SetActive(false);
            }
        }

        public override void OnComponentAddListeners()
        {
            base.OnComponentAddListeners();

            if (pendingRewardButton)
            {
                pendingRewardButton.onClick.AddListener(() =>
                {
                    // Checked first, so on Steam the click never reaches the email check or the
                    // grab request.
                    if (TALDERENConfigurations.Instance.CurrentLayout == TALDERENLayout.STEAM)
                    {
                        Application.OpenURL(WALLET_URL);
                        return;
                    }

                    // Reads verification from the active session rather than from CurrentUser.
                    if (!TALDEREN.GetActiveUserSession().IsEmailVerified)
                    {
                        QUDOUI.AccountVerifyWindow.Open();
                        return;
                    }

                    if (pendingRewardLoadingObject)
                    {
                        // Shown before the request and hidden again in OnPendingRewardProcessed.
                        pendingRewardLoadingObject.SetActive(true);
                    }

                    CurrentUser.GrabPendingReward(OnPendingRewardProcessed);
                });
            }
        }

        public override void OnComponentRemoveListeners()
        {
            base.OnComponentRemoveListeners();

            if (pendingRewardButton)
            {
                // Removes every runtime listener on the button. This pairs with the single
                // listener added above, so repeated add and remove cycles do not stack handlers.
                pendingRewardButton.onClick.RemoveAllListeners();
            }
        }

        public override void OnComponentUserUpdate(TALDERENUser user)
        {
            base.OnComponentUserUpdate(user);

            if (pendingRewardButton)
            {
                // Example: PendingReward 0 disables the button and gives the outline
                // disabledColor; PendingReward 5 enables it with interactableColor.
                pendingRewardButton.interactable = user.PendingReward > 0;
            }

            if (grabPendingRewardOutline)
            {
                grabPendingRewardOutline.color = user.PendingReward > 0 ? interactableColor : disabledColor;
            }

            if (pendingRewardLabel)
            {
                // The verify window's user data and the warning sign are refreshed only when a
                // label is assigned; pendingRewardWarningSign has no null check, so it must be
                // assigned whenever pendingRewardLabel is.
                QUDOUI.AccountVerifyWindow.SetUserInformation(user);

                if (user.IsEmailVerified)
                {
                    pendingRewardWarningSign.SetActive(false);
                }
                else
                {
                    pendingRewardWarningSign.SetActive(true);
                }

                pendingRewardLabel.text = user.StrPendingReward;
            }
        }

        /// <summary>
        /// The success flag is not inspected; the loading object is hidden on both outcomes.
        /// </summary>
        private void OnPendingRewardProcessed(bool success)
        {
            if (pendingRewardLoadingObject)
            {
                pendingRewardLoadingObject.SetActive(false);
            }
        }
    }
}
