/*
 * Edit panel for a single profile field. OpenEdit stores a completion callback, wires the accept
 * and cancel buttons and shows the panel. Accept checks the main input, then the repeat input and
 * the current password if their flags ask for them, and closes with success. Cancel closes with
 * failure. CloseEdit removes the listeners, invokes the callback, hides the panel, forgets the
 * callback, clears the inputs and can move keyboard focus.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.UIElements
{
    public class TALDERENProfileDetailChangeObject : MonoBehaviour
    {
        [Header("Edit Area")]
        [SerializeField] private bool requirePasswordConfirmation;
        [SerializeField] private bool requireRepeatConfirmation;
        [Space(5)]
        [SerializeField] private GameObject editObject;
        [SerializeField] private TMP_InputField mainChangeInput;
        [SerializeField] private TMP_InputField repeatInput;
        [SerializeField] private TMP_InputField currPasswordInput;
        [Space(5)]
        [SerializeField] private Button cancelChangeButton;
        [SerializeField] private Button acceptChangeButton;
        [SerializeField] private GameObject loadingObject;
        [SerializeField] private TMP_Text feedbackText;
        
        [Header("Selectables")]
        [Space(5)]
        [SerializeField] private GameObject StartEditSelectable;
        [SerializeField] private GameObject EndEditSelectable;

        /// <summary>
        /// Receives the success flag and a tuple of the new value and the password, which is null
        /// when no password was required or the edit was cancelled.
        /// </summary>
        private Action<bool, Tuple<string, string>> _onEditComplete;

        internal void OpenEdit(Action<bool, Tuple<string, string>> onEditComplete)
        {
            // Button listeners exist only between OpenEdit and CloseEdit.
            AddListeners();
            _onEditComplete = onEditComplete;
            editObject.SetActive(true);
            
            if (EventSystem.current && StartEditSelectable)
                EventSystem.current.SetSelectedGameObject(StartEditSelectable);
        }

        internal void CloseEdit(bool status, string data, string password = null, bool reportFocusClosure = false)
        {
            RemoveListeners();
            // The callback must run before _onEditComplete is nulled below; the values are already
            // passed as strings, so clearing the inputs afterwards does not affect them.
            ReportEdit(status, data, password);
            
            editObject.SetActive(false);
            _onEditComplete = null;
            Clear();

            // Focus moves only when reportFocusClosure is true, which both button handlers pass.
            if (EventSystem.current && EndEditSelectable && reportFocusClosure)
                EventSystem.current.SetSelectedGameObject(EndEditSelectable);
        }

        internal bool Validate()
        {
            return false;
        }

        private void ReportEdit(bool state, string data, string password)
        {
            if (_onEditComplete == null)
                return;

            // An exception from the callback is logged and swallowed, so the panel still hides and
            // clears.
            try
            {
                _onEditComplete(state, Tuple.Create(data, password));
            }
            catch
            {
                TALDERENUtils.PrintError("There was a problem when closing an edit!");
            }
        }

        private void AddListeners()
        {
            acceptChangeButton.onClick.AddListener(OnAcceptButtonClicked);
            cancelChangeButton.onClick.AddListener(OnDeclineButtonClicked);
        }

        private void RemoveListeners()
        {
            acceptChangeButton.onClick.RemoveAllListeners();
            cancelChangeButton.onClick.RemoveAllListeners();
        }

        private void OnAcceptButtonClicked()
        {
            // The main input is always required; each later check runs only if its flag is set,
            // and the first failure warns and leaves the panel open.
            if (string.IsNullOrEmpty(mainChangeInput.text))
            {
                QUDOUI.Warn("All fields need to be filled");
                return;
            }
            
            if (requireRepeatConfirmation)
            {
                if (string.IsNullOrEmpty(repeatInput.text))
                {
                    QUDOUI.Warn("All fields need to be filled");
                    return;
                }

                // string.Equals is ordinal and case-sensitive, so "Abc" and "abc" count as a
                // mismatch.
                if (!mainChangeInput.text.Equals(repeatInput.text))
                {
                    QUDOUI.Warn("Inputs don't match\nMake sure they're the same");
                    return;
                }
            }
            
            if (requirePasswordConfirmation)
            {
                if (string.IsNullOrEmpty(currPasswordInput.text))
                {
                    QUDOUI.Warn("You need your password to apply changes");
                    return;   
                }
            }

            // The password is forwarded only when confirmation is required; otherwise null is
            // passed.
            CloseEdit(true, mainChangeInput.text, requirePasswordConfirmation ? currPasswordInput.text : null, true);
        }

        private void OnDeclineButtonClicked()
        {
            CloseEdit(false, null, null, true);
        }

        private void Clear()
        {
            // Each input is null-checked because the repeat and password fields may be unassigned
            // when their flags are off.
            if (mainChangeInput)
                mainChangeInput.text = "";
            
            if (repeatInput)
                repeatInput.text = "";

            if (currPasswordInput)
                currPasswordInput.text = "";
        }
    }
}
