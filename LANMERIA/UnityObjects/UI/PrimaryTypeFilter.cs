/*
 * Filters IGAData by a primary type chosen from a dropdown filled with the IGATypes values, using
 * the same dictionary-of-wrappers listener scheme as the other dropdown filters.
 */
using System.Collections.Generic;
using LANMERIA.Data;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace LANMERIA.UnityObjects.UI
{
    /// <summary>
    /// Filters by primary asset type. The All option disables filtering by returning a
    /// specification that is always true.
    /// </summary>
    public class PrimaryTypeFilter : IGAFilter
    {
        [SerializeField] private TMP_Dropdown typeDropdown;

        /// <summary>
        /// Keeps each wrapper so RemoveListener can pass the same delegate instance back to the
        /// dropdown.
        /// </summary>
        private readonly Dictionary<UnityAction, UnityAction<int>> _listeners = new Dictionary<UnityAction, UnityAction<int>>();

        public override bool isOrOperator()
        {
            return false;
        }

        private void Awake()
        {
            // Without an inspector reference, falls back to a TMP_Dropdown on the same GameObject.
            if (typeDropdown == null)
            {
                typeDropdown = GetComponent<TMP_Dropdown>();
            }

            FillDropdownWithEnumOptions<IGATypes>(typeDropdown);
        }

        public override ISpecificationFilter<IGAData> GetSpecification()
        {
            // The selected label is mapped back to IGATypes through FromDescription, so it must
            // match what GetDescription produced in Awake.
            var type = typeDropdown.options[typeDropdown.value].text.FromDescription<IGATypes>();

            if (type == IGATypes.All)
            {
                return new TrueSpecification<IGAData>();
            }

            return new IGAPrimaryTypeSpecification(type);
        }


        public override void AddListener(UnityAction action)
        {
            // Ignores the selected index; the wrapper is recorded only for a non-null action, and
            // a repeated action keeps only its latest wrapper.
            UnityAction<int> listener = _ => action.Invoke();
            if (action != null)
                _listeners[action] = listener;
            typeDropdown.onValueChanged.AddListener(listener);
        }

        public override void RemoveListener(UnityAction action)
        {
            if (action == null || !_listeners.TryGetValue(action, out var listener))
                return;
            _listeners.Remove(action);
            typeDropdown.onValueChanged.RemoveListener(listener);
        }
    }
}
