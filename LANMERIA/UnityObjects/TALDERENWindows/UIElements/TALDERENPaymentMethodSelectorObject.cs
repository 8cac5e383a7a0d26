/*
 * Payment selector driven by a button that flips a slider between 0 (main wallet) and 1 (pocket
 * money). Value is read straight from the slider, and Switch dims whichever wallet group is not
 * chosen. The balance labels get a grey bold currency suffix.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.UIElements
{
    public class TALDERENPaymentMethodSelectorObject : TALDERENPaymentMethodSelector
    {
        [SerializeField] private Button switchButton;
        [SerializeField] private Slider switchSlider;

        internal override float Value => switchSlider.value;

        protected override void OnEnable()
        {
            // Each enable resets to the main wallet before the base class runs.
            switchSlider.value = 0; // Set to prim wallet value
            Switch(0);
            switchButton.onClick.AddListener(() =>
            {
                // Only exactly 0 flips to 1; any other value flips back to 0.
                switchSlider.value = switchSlider.value == 0 ? 1 : 0;
                Switch(switchSlider.value);
            });
            
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            switchButton.onClick.RemoveAllListeners();
            base.OnDisable();
        }
        
        private void Switch(float sliderValue)
        {
            // Only exactly 0 counts as the main wallet; any other slider value shows pocket money
            // as chosen.
            if (sliderValue == 0)
            {
                mainWalletCG.alpha = 1;
                pocketMoneyCG.alpha = 0.5f;
                return;
            }

            mainWalletCG.alpha = 0.5f;
            pocketMoneyCG.alpha = 1;
        }

        internal override void SetMainBalance(string balance)
        {
            // Appends the currency name as grey bold TextMeshPro rich text.
            mainBalance.text = balance + " <color=#b2b2b2><b>TALDEREN</b></color>";
        }

        internal override void SetSavingsBalance(string balance)
        {
            savingsBalance.text = balance + " <color=#b2b2b2><b>TALDEREN</b></color>";
        }
    }
}
