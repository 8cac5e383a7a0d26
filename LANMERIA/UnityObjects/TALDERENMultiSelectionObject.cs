/*
 * Keeps a reusable pool of toggles, one per choice string, with each toggle's GameObject name
 * serving as its choice value. A toggle change adds or removes that name in the current selection
 * and publishes the whole selection as an array through OnValuesChanged. Toggle listeners are
 * attached while the component is enabled and removed on disable. UpdateChoices renames existing
 * toggles, hides surplus ones and instantiates new ones from the prefab as needed.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects
{
    /// <summary>
    /// Prefab component that UpdateChoices instantiates. Only its child Toggle is used.
    /// </summary>
    internal class TALDERENMultiSelectionObject : MonoBehaviour
    {
        [SerializeField]
        private Toggle _toggle;
        [SerializeField]
        private TextMeshProUGUI _text;
    }

    internal class QUDOUIMultiSelectionObject : MonoBehaviour
    {
        [SerializeField]
        private TALDERENMultiSelectionObject _multiSelectionObject;

        public Action<string[]> OnValuesChanged;

        [SerializeField]
        private Transform _content;

        private List<Toggle> _createdToggles;
        private List<string> _currentChoices;

        private void Start()
        {
            // The selection list exists only after Start, which Unity runs after the first
            // OnEnable.
            _currentChoices = new List<string>();
        }

        private void OnEnable()
        {
            UpdateListeners();
        }

        private void OnDisable()
        {
            RemoveListeners();
        }

        private void UpdateListeners()
        {
            if (_createdToggles == null)
            {
                _createdToggles = new List<Toggle>();
            }

            foreach (var toggle in _createdToggles)
            {
                // Clearing before adding stops handlers from stacking when the object is enabled
                // again. The lambda reads the GameObject name at the moment of the change, so
                // renaming in UpdateChoices changes the reported choice.
                toggle.onValueChanged.RemoveAllListeners();
                toggle.onValueChanged.AddListener(status => OnSelectionChanged(toggle.gameObject.name, status));
            }
        }

        private void RemoveListeners()
        {
            foreach (Toggle toggle in _createdToggles)
            {
                toggle.onValueChanged.RemoveAllListeners();
            }
        }

        private void OnSelectionChanged(string choice, bool status)
        {
            // Adding a choice that is already there, or removing one that is absent, leaves the
            // list unchanged. A copy of the list is still published either way.
            var contains = _currentChoices.Contains(choice);
            if (status)
            {
                if (!contains)
                {
                    _currentChoices.Add(choice);
                }
            }
            else
            {
                if (contains)
                {
                    _currentChoices.Remove(choice);
                }
            }

            // A subscriber's exception is logged and not propagated, so the toggle's own event
            // handling is not broken.
            try
            {
                OnValuesChanged?.Invoke(_currentChoices.ToArray());
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("Error on the multi selection object!" + e.Message + "\n" + e.StackTrace, null, "[TALDEREN UI]");
            }
        }

        public void UpdateChoices(string[] choices)
        {
            // Extra toggles are hidden, never destroyed. Missing toggles are created below from
            // the selection object under the content.
            var dif = choices.Length - _createdToggles.Count;

            // Example: with 5 toggles and 3 choices, dif is -2, so toggles 3 and 4 are hidden and
            // toggles 0 to 2 are renamed. With 2 toggles and 4 choices, indices 2 and 3 are
            // instantiated.
            if (dif < 0)
            {
                for (int i = choices.Length; i < _createdToggles.Count; i++)
                {
                    _createdToggles[i].gameObject.SetActive(false);
                }
            }
            for (var index = 0; index < choices.Length; index++)
            {
                if (index >= _createdToggles.Count)
                {
                    var created = Instantiate(_multiSelectionObject, _content);
                    var createdToggle = created.GetComponentInChildren<Toggle>(true);
                    _createdToggles.Add(createdToggle);
                    // When inactive, the listener is left for UpdateListeners to attach on the
                    // next OnEnable.
                    if (isActiveAndEnabled)
                    {
                        createdToggle.onValueChanged.AddListener(status => OnSelectionChanged(createdToggle.gameObject.name, status));
                    }
                }
                var multiSelectionObject = _createdToggles[index];
                multiSelectionObject.gameObject.name = choices[index];
                // Every choice starts selected. Turning a toggle on fires its listener, adding the
                // choice and publishing the selection.
                multiSelectionObject.isOn = true;
            }
        }
    }
}
