/*
 * Filters IGAData by the text typed into an input field, matching everything while the field is
 * empty and otherwise building a name specification from that text.
 */
using System.Collections.Generic;
using LANMERIA.Data;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace LANMERIA.UnityObjects.UI
{
    public class NameFilter : IGAFilter
    {
        /// <summary>
        /// Must be assigned in the inspector; nothing looks it up at runtime.
        /// </summary>
        [SerializeField] private TMP_InputField nameInput;

        private readonly Dictionary<UnityAction, UnityAction<string>> _listeners = new Dictionary<UnityAction, UnityAction<string>>();
        
        public override bool isOrOperator()
        {
            return false;
        }

        public override ISpecificationFilter<IGAData> GetSpecification()
        {
            // Null or empty text yields a specification that is always true, so clearing the field
            // removes the filter.
            if (string.IsNullOrEmpty(nameInput.text))
            {
                return new TrueSpecification<IGAData>();
            }
            return new IGANameSpecification(nameInput.text);
        }

        public override void AddListener(UnityAction action)
        {
            // onValueChanged fires on each edit, so the action runs once per keystroke. The
            // wrapper drops the string, and it is stored only for a non-null action, so
            // RemoveListener can detach it.
            UnityAction<string> listener = _ => action.Invoke();
            if (action != null)
                _listeners[action] = listener;
            nameInput.onValueChanged.AddListener(listener);
        }

        public override void RemoveListener(UnityAction action)
        {
            if (action == null || !_listeners.TryGetValue(action, out var listener))
                return;
            _listeners.Remove(action);
            nameInput.onValueChanged.RemoveListener(listener);
        }
    }
}
