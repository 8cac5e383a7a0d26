/*
 * Desktop payment selector with two buttons that mark either the main or the pocket-money wallet
 * as chosen. The choice is shown by swapping outline colours and by setting canvas-group alpha.
 * Value reports it as 0 for main and 1 for pocket.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.UIElements
{
    public class TALDERENPaymentMethodSelectorDesktopObject : TALDERENPaymentMethodSelector
    {
        [SerializeField] private Button pocketMoneyButton;
        [SerializeField] private Button mainMoneyButton;
        [SerializeField] private Image pocketMoneyOutlineImage;
        [SerializeField] private Image mainMoneyOutlineImage;
        private bool _mainWalletSelected;
        private static readonly Color32 SelectedColor = new Color32(24, 103, 255, 255);
        private static readonly Color32 UnselectedColor = new Color32(252, 217, 2, 255);
        /// <summary>
        /// Uses the same encoding as the slider selector: 0 means the main wallet, 1 the pocket
        /// wallet.
        /// </summary>
        internal override float Value => _mainWalletSelected ? 0 : 1;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Every enable resets the choice to the main wallet and redraws it, so a reopened
            // selector never keeps the previous pick.
            _mainWalletSelected = true;
            AddListeners();
            UpdateSelected();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            RemoveListeners();
        }

        private void AddListeners()
        {
            pocketMoneyButton.onClick.AddListener(() =>
            {
                _mainWalletSelected = false;
                UpdateSelected();
            });
        
            mainMoneyButton.onClick.AddListener(() =>
            {
                _mainWalletSelected = true;
                UpdateSelected();
            });
        }

        private void RemoveListeners()
        {
            // The listeners are anonymous lambdas, so they are cleared with RemoveAllListeners,
            // which also drops any other listener on these buttons.
            pocketMoneyButton.onClick.RemoveAllListeners();
            mainMoneyButton.onClick.RemoveAllListeners();
        }

        private void UpdateSelected()
        {
            mainMoneyOutlineImage.color = _mainWalletSelected ? SelectedColor : UnselectedColor;
            pocketMoneyOutlineImage.color = _mainWalletSelected ? UnselectedColor : SelectedColor;

            // The chosen wallet's group is fully opaque and the other is dimmed to half alpha.
            if (_mainWalletSelected)
            {
                mainWalletCG.alpha = 1;
                pocketMoneyCG.alpha = 0.5f;
                return;
            }

            mainWalletCG.alpha = 0.5f;
            pocketMoneyCG.alpha = 1;
        }
    }
}
