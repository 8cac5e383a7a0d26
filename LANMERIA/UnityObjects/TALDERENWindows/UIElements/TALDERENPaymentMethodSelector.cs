/*
 * Base for a payment method selector that only writes balance strings into its two labels. Value,
 * OnEnable and OnDisable are empty virtual hooks, and Value returns 0 unless a subclass overrides
 * it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.UIElements
{
    public class TALDERENPaymentMethodSelector : MonoBehaviour
    {
        [SerializeField] protected CanvasGroup mainWalletCG;
        [SerializeField] protected CanvasGroup pocketMoneyCG;
        [SerializeField] protected TMP_Text mainBalance;
        [SerializeField] protected TMP_Text savingsBalance;

        internal virtual float Value => 0f;

        protected virtual void OnEnable()
        {
            
        }
        
        protected virtual void OnDisable()
        {
            
        }

        /// <summary>
        /// Writes the string as given, without formatting, so mainBalance must be assigned.
        /// </summary>
        internal virtual void SetMainBalance(string balance)
        {
            mainBalance.text = balance;
        }
        
        internal virtual void SetSavingsBalance(string balance)
        {
            savingsBalance.text = balance;
        }
    }
}
