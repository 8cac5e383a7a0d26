/*
 * Toggles a menu's open state from a Button on the same GameObject and mirrors it as the isOpen
 * bool on two animators, its own and a separate navigator animator. SetState ignores repeats, so
 * Open on an open menu or Close on a closed one changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.UIElements
{
    public class TALDERENHamburguerMenu : MonoBehaviour
    {
        private static readonly int IsOpenAnimation = Animator.StringToHash("isOpen");

        [SerializeField] private Animator navigatorAnimator;
        private Animator _animator;

        private Button _button;

        private bool _isOpen;
        internal bool IsOpen => _isOpen;

        #region Unity Runtime methods

        /// <summary>
        /// The Animator and Button are fetched from this GameObject once and cached. The click
        /// listener is added on every enable and cleared on disable, so it is never registered
        /// twice.
        /// </summary>
        private void OnEnable()
        {
            if (!_animator)
            {
                _animator = GetComponent<Animator>();
            }

            if (!_button)
            {
                _button = GetComponent<Button>();
            }
           _button.onClick.AddListener(OnHamClicked);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveAllListeners();
        }

        #endregion

        private void OnHamClicked()
        {
            Toggle();
        }

        #region Animation Calls

        public void Toggle()
        {
            SetState(!_isOpen);
        }

        public void Open()
        {
            SetState(true);
        }
        
        public void Close()
        {
            SetState(false);
        }

        private void SetState(bool state)
        {
            if (_isOpen == state)
            {
                return;
            }

            _isOpen = state;
            _animator.SetBool(IsOpenAnimation, state);
            navigatorAnimator.SetBool(IsOpenAnimation, state);
        }

        #endregion
        
    }
}
