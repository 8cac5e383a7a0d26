// SecondaryTypeFilter.cs

using System.Collections.Generic;
using LANMERIA.Data;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace LANMERIA.UnityObjects.UI
{
    /// <summary>
    /// Dropdown filter on secondary type: Awake fills the options from IGASecondaryType
    /// descriptions, and GetSpecification turns the current choice into a filter.
    /// </summary>
    [RequireComponent(typeof(TMP_Dropdown))]
    public class SecondaryTypeFilter : IGAFilter
    {
        [SerializeField]
        private TMP_Dropdown secondaryTypeDropdown;

        /// <summary>
        /// Maps each caller action to the one wrapper registered on onValueChanged, so
        /// RemoveListener can pass the same delegate.
        /// </summary>
        private readonly Dictionary<UnityAction, UnityAction<int>> wrappedListeners =
            new Dictionary<UnityAction, UnityAction<int>>();

        /// <summary>
        /// Returning false makes IGAFilterSystem join this filter with AND.
        /// </summary>
        public override bool isOrOperator()
        {
            return false;
        }

        private void Awake()
        {
            if (secondaryTypeDropdown == null)
            {
                secondaryTypeDropdown = GetComponent<TMP_Dropdown>();
            }

            FillDropdownWithEnumOptions<IGASecondaryType>(secondaryTypeDropdown);
        }

        public override ISpecificationFilter<IGAData> GetSpecification()
        {
            // Retrieve the selected `IGASecondaryType` based on the dropdown's selected option
            IGASecondaryType selectedType =
                EnumExtensions.FromDescription<IGASecondaryType>(
                    secondaryTypeDropdown.options[secondaryTypeDropdown.value].text);

            // All becomes TrueSpecification because an IGASecondaryTypeSpecification for All would
            // match no item; any other choice keeps only items of that exact type.
            return selectedType == IGASecondaryType.All
                ? new TrueSpecification<IGAData>()
                : new IGASecondaryTypeSpecification(selectedType);
        }


        public override void AddListener(UnityAction action)
        {
            if (!wrappedListeners.TryGetValue(action, out UnityAction<int> wrapper))
            {
                // The wrapper drops the selected index and only invokes the action.
                wrapper = _ => action();
                wrappedListeners[action] = wrapper;
            }
            secondaryTypeDropdown.onValueChanged.AddListener(wrapper);
        }

        public override void RemoveListener(UnityAction action)
        {
            // Removes the same wrapper delegate that AddListener registered for this action.
            if (wrappedListeners.TryGetValue(action, out UnityAction<int> wrapper))
            {
                secondaryTypeDropdown.onValueChanged.RemoveListener(wrapper);
                // Removing the entry means a later AddListener for this action creates a new
                // wrapper.
                wrappedListeners.Remove(action);
            }
        }
    }
}
