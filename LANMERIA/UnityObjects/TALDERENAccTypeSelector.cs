/*
 * Button listeners are added on enable and cleared on disable. Each click goes through Select,
 * which stores the chosen type in AccountType, raises OnAccSelected and then updates both buttons.
 * The chosen button gets the selected colour and full CanvasGroup alpha, and the other gets the
 * deselected colour and alpha 0.7.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects
{
    /// <summary>
    /// Two-button toggle between the TALDEREN and TELOS account types; the chosen button is
    /// highlighted and the other dimmed.
    /// </summary>
    public class TALDERENAccTypeSelector : MonoBehaviour
    {
        [SerializeField] private Button _selectTALDERENAccButton;
        [SerializeField] private Image _TALDERENAccButtonBackground;

        [SerializeField] private Button _selectTELOSAccButton;
        [SerializeField] private Image _TELOSAccButtonBackground;

        [SerializeField] private Color _currentSelectedColor;
        [SerializeField] private Color _currentDeselectedColor;

        private CanvasGroup _talderenAccCG;
        private CanvasGroup _telosAccCG;
        
        internal Action<TALDERENAccType> OnAccSelected;
        internal TALDERENAccType AccountType;

        private void Start()
        {
            // Either button may lack a CanvasGroup, and the alpha updates test for that and leave
            // alpha alone. Select called before Start also finds these unset.
            _talderenAccCG = _selectTALDERENAccButton.GetComponent<CanvasGroup>();
            _telosAccCG = _selectTELOSAccButton.GetComponent<CanvasGroup>();
        }

        private void OnEnable()
        {
            _selectTALDERENAccButton.onClick.AddListener(() => Select(TALDERENAccType.TALDEREN));
            _selectTELOSAccButton.onClick.AddListener(() => Select(TALDERENAccType.TELOS));
        }

        private void OnDisable()
        {
            // Clearing every runtime listener keeps a disable and enable cycle from adding a
            // second Select call per click.
            _selectTALDERENAccButton.onClick.RemoveAllListeners();
            _selectTELOSAccButton.onClick.RemoveAllListeners();
        }

        internal void Select(TALDERENAccType accType)
        {
            // Types other than the two listed change nothing and raise no event.
            switch (accType)
            {
                case TALDERENAccType.TALDEREN:
                    OnTALDERENAccSelected();

                    break;
                case TALDERENAccType.TELOS:
                    OnTELOSAccSelected();

                    break;
                default:
                    break;
            }
        }

        void OnTALDERENAccSelected()
        {
            AccountType = TALDERENAccType.TALDEREN;
            // Subscribers run before the colours and alpha change, so they see AccountType already
            // set but the old visuals.
            OnAccSelected?.Invoke(AccountType);

            _TELOSAccButtonBackground.color = _currentDeselectedColor;
            _TALDERENAccButtonBackground.color = _currentSelectedColor;

            if (_talderenAccCG)
                _talderenAccCG.alpha = 1f;

            if (_telosAccCG)
                _telosAccCG.alpha = 0.7f;
        }


        void OnTELOSAccSelected()
        {
            AccountType = TALDERENAccType.TELOS;
            OnAccSelected?.Invoke(AccountType);

            _TELOSAccButtonBackground.color = _currentSelectedColor;
            _TALDERENAccButtonBackground.color = _currentDeselectedColor;

            if (_talderenAccCG)
                _talderenAccCG.alpha = 0.7f;

            if (_telosAccCG)
                _telosAccCG.alpha = 1f;
        }
    }
}
