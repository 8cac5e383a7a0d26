/*
 * Adds a backdrop and controller focus to a TMP_Dropdown. Each frame the background object is
 * shown exactly while the dropdown is expanded. A flag detects the frame it becomes expanded, so
 * the open handling runs once per opening: each list item's TALDERENScrollElementFocus is pointed
 * at the list's ScrollRect, and then the second child of the list content is selected.
 */
using LANMERIA.UnityObjects.TALDERENObjects;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.UIElements
{
    public class TALDERENDropdown : MonoBehaviour
    {
        [SerializeField] private TMP_Dropdown dropdown;
        [SerializeField] private GameObject backgroundObject;

        /// <summary>
        /// Expanded state seen in the previous frame, used to act only on the change from closed to
        /// open.
        /// </summary>
        private bool _previouslyOpen;
        private ScrollRect _contentScrollRect;
        
        private void Update()
        {
            if (!dropdown)
            {
                return;
            }

            backgroundObject.SetActive(dropdown.IsExpanded);

            if (!_previouslyOpen && dropdown.IsExpanded)
            {
                _previouslyOpen = true;
                DropdownOpened();
            }
            else if (!dropdown.IsExpanded && _previouslyOpen)
            {
                _previouslyOpen = false;
            }
        }

        private void DropdownOpened()
        {
            CalculateDropdownFocusElements();
            FocusFirstElement();
        }

        private void FocusFirstElement()
        {
            if (!EventSystem.current)
            {
                return;
            }

            if (!_contentScrollRect)
            {
                return;
            }

            // Child 0 is skipped and child 1 is selected, so at least two children are needed.
            if (_contentScrollRect.content.childCount <= 1)
            {
                return;
            }

            EventSystem.current.SetSelectedGameObject(_contentScrollRect.content.GetChild(1).gameObject);
        }
        
        private void CalculateDropdownFocusElements()
        {
            if (!dropdown)
            {
                return;
            }
            
            // The implicit bool check is also false for a destroyed ScrollRect, so if the list
            // object has been destroyed since the last opening, it is looked up again.
            if (!_contentScrollRect)
            {
                _contentScrollRect = dropdown.GetComponentInChildren<ScrollRect>();
            }
            
            var content = _contentScrollRect.content;
            if (!content)
            {
                return;
            }

            if (content.childCount <= 0)
            {
                return;
            }

            for (int i = 0; i < content.childCount; i++)
            {
                // Items without TALDERENScrollElementFocus are skipped; the rest are given the
                // ScrollRect.
                if (!content.GetChild(i).TryGetComponent(out TALDERENScrollElementFocus element))
                {
                    continue;
                }

                element.ScrollRect = _contentScrollRect;
            }
        }
    }
}
