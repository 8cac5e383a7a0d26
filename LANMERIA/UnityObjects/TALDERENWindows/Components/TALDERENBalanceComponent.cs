/*
 * Shows the user's available balance and savings and lets the player refresh them with a button
 * that then goes on cooldown. User updates write the labels directly. A click runs RefreshLogic,
 * which fetches the balance, queues the label update on QUDOUI.Jobs, and then ignores further
 * refreshes for RefreshWaitTimerInSeconds.
 */
using System;
using LANMERIA.Users;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    public class TALDERENBalanceComponent : TALDERENComponent
    {
        [SerializeField] private TMP_Text mainBalanceText = default;
        [SerializeField] private TMP_Text pocketMoneyText = default;
        [SerializeField] private Button refreshBalanceButton = default;
        [SerializeField] private GameObject refreshBalanceLoadingObject = default;

        /// <summary>
        /// Cooldown length, converted to whole milliseconds: 10 gives 10000 ms and 2.5 gives 2500
        /// ms.
        /// </summary>
        [SerializeField] float RefreshWaitTimerInSeconds = 10;
        /// <summary>
        /// True from the end of a balance fetch until the delay has elapsed; clicks during that
        /// time return at once.
        /// </summary>
        private bool isOnCooldown;

        #region base methods overrides
        public override void OnComponentUserUpdate(TALDERENUser user)
        {
            base.OnComponentUserUpdate(user);

            // update wallet info
            mainBalanceText.text = user.StrAvailableBalance;
            pocketMoneyText.text = user.StrSavings;
        }

        public override void OnComponentAddListeners()
        {
            base.OnComponentAddListeners();
            refreshBalanceButton.onClick.AddListener(OnBalanceRefreshButtonClicked);
        }

        public override void OnComponentRemoveListeners()
        {
            base.OnComponentRemoveListeners();
            refreshBalanceButton.onClick.RemoveAllListeners();
        }
        #endregion

        #region balanceLogic
        /// <summary>
        /// Returns void to fit the button's UnityAction listener signature and only forwards to
        /// RefreshLogic.
        /// </summary>
        async void OnBalanceRefreshButtonClicked()
        {
            await RefreshLogic();
        }
        
        private async Cysharp.Threading.Tasks.UniTask RefreshLogic()
        {
            if (isOnCooldown)
            {
                return;
            }
            
            refreshBalanceLoadingObject.SetActive(true);
            await CurrentUser.UpdateBalanceAsync();
            
            // The loading object and the labels are updated through a queued QUDOUI.Jobs action
            // rather than directly after the await.
            QUDOUI.Jobs.Enqueue(() =>
            {
                refreshBalanceLoadingObject.SetActive(false);
                mainBalanceText.text = CurrentUser.StrAvailableBalance;
                pocketMoneyText.text = CurrentUser.StrSavings;
            });

            // The cooldown starts only after the fetch has finished, so the wait is measured from
            // the completed refresh.
            isOnCooldown = true;
            await Cysharp.Threading.Tasks.UniTask.Delay((int)(RefreshWaitTimerInSeconds * 1000));
            
            isOnCooldown = false;
        }
        #endregion
    }
}
