/*
 * Permission window for transactions that shows the user's main and savings balances and passes
 * them to an optional payment method selector. While the window is enabled, it listens to the
 * current user's OnUserUpdate and rewrites both balances on each update. Disabling the window
 * drops the subscription. Every serialized reference is null-checked before use, so a prefab may
 * leave any of them unset.
 */
using LANMERIA.UnityObjects.TALDERENWindows.UIElements;
using TMPro;
using UnityEngine;

namespace LANMERIA.UnityObjects.TALDERENWindows
{
    public class TALDERENTransactionPermissionWindow : TALDERENPermissionWindow
    {
        [Header("------ TALDEREN Transaction Permission Window ------")]
        [Space(10f), SerializeField]
        private TMP_Text balance;

        [SerializeField]
        private TMP_Text savingsBalance;

        [SerializeField]
        private GameObject BUTTONSCONTENT_QUICKFIX;

        [SerializeField]
        private TALDERENPaymentMethodSelector paymentMethodSelector;

        /// <summary>
        /// True when no selector is assigned or the selector's value is 0, so a window without a
        /// selector always reports true.
        /// </summary>
        internal bool PayWithWallet => paymentMethodSelector == null || paymentMethodSelector.Value == 0;

        internal override void OnWindowEnable()
        {
            base.OnWindowEnable();
            CurrentUser.OnUserUpdate += CurrentUserOnOnUserUpdate;
        }

        internal override void OnWindowDisable()
        {
            base.OnWindowDisable();
            // Unsubscribing here pairs with the subscription in OnWindowEnable, so a disabled
            // window receives no balance updates.
            CurrentUser.OnUserUpdate -= CurrentUserOnOnUserUpdate;
        }

        private void CurrentUserOnOnUserUpdate()
        {
            UpdateBalance(CurrentUser.StrAvailableBalance, CurrentUser.StrSavings);
        }

        /// <summary>
        /// Virtual so subclasses can change how balances are shown; the base only forwards to
        /// SetBalanceText.
        /// </summary>
        internal virtual void UpdateBalance(string balanceString, string savingsString)
        {
            SetBalanceText(balanceString, savingsString);
        }

        internal TALDERENTransactionPermissionWindow SetBalanceText(string balanceString, string savingsString)
        {
            if (BUTTONSCONTENT_QUICKFIX != null)
            {
                // activeInHierarchy is also false under an inactive parent, and in that case
                // SetActive(true) only sets this object's own flag.
                if (BUTTONSCONTENT_QUICKFIX.gameObject.activeInHierarchy == false)
                {
                    BUTTONSCONTENT_QUICKFIX.gameObject.SetActive(true);
                }
            }

            if (balance != null)
            {
                // An empty or null balance hides the text object, although its text is still
                // assigned.
                balance.gameObject.SetActive(!string.IsNullOrEmpty(balanceString));
                // Appends a bold "TALDEREN" suffix as rich text in the symbol color, for example
                // "12.5" with a color value becomes "12.5 <color=...><b>TALDEREN</b></color>".
                balance.text = balanceString + " <color=" + QUDOUI.TALDERENSymbolColor + ">" + "<b>" + "TALDEREN" +
                               "</b>" + "</color>";
            }

            if (savingsBalance != null)
            {
                // Savings text always gets the same suffix and is never hidden, even when the
                // string is empty.
                savingsBalance.text = savingsString + " <color=" + QUDOUI.TALDERENSymbolColor + ">" + "<b>" + "TALDEREN" +
                                      "</b>" + "</color>";
            }

            if (paymentMethodSelector != null)
            {
                paymentMethodSelector.SetMainBalance(balanceString);
                paymentMethodSelector.SetSavingsBalance(savingsString);
            }

            // Returns this so calls can be chained.
            return this;
        }
    }
}
