/*
 * Dropdown-driven sorter that offers Default and Alphabetic ordering. Awake fills the dropdown
 * from the enum's Description texts. GetComparator maps the selected option's text back to the
 * enum and returns DefaultSorting or AlphabeticSorting. AddListener and RemoveListener adapt
 * parameterless callbacks to the dropdown's int-valued change event, caching one wrapper per
 * callback so the same delegate can be removed later.
 */
using System;
using System.Collections.Generic;
using LANMERIA.Data;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Object = System.Object;

namespace LANMERIA.UnityObjects.UI
{
    [RequireComponent(typeof(TMP_Dropdown))]
    public class DefaultSorter : IGASorter
    {
        [SerializeField]
        private TMP_Dropdown sortOptions;

        /// <summary>
        /// Keyed by the caller's action; each value is the exact delegate registered on
        /// onValueChanged.
        /// </summary>
        private readonly Dictionary<UnityAction, UnityAction<int>> listenerWrappers =
            new Dictionary<UnityAction, UnityAction<int>>();

        private enum SortOptions
        {
            [System.ComponentModel.Description("Default")]
            Default,

            [System.ComponentModel.Description("Alphabetic")]
            Alphabetic
        }

        private void Awake()
        {
            if (sortOptions == null)
            {
                sortOptions = GetComponent<TMP_Dropdown>();
            }

            // Option order follows enum declaration order, so index 0 is Default and index 1 is
            // Alphabetic.
            FillDropdownWithEnumOptions<SortOptions>(sortOptions);
        }

        public override ISortingSpecification<IGAData> GetComparator()
        {
            // The option text must match a Description attribute, e.g. "Alphabetic" maps back to
            // SortOptions.Alphabetic.
            var selectedOption =
                EnumExtensions.FromDescription<SortOptions>(sortOptions.options[sortOptions.value].text);
            switch (selectedOption)
            {
                case SortOptions.Default:
                    return new DefaultSorting();
                case SortOptions.Alphabetic:
                    return new AlphabeticSorting();
                // Any value not handled above logs a warning and falls back to DefaultSorting.
                default:
                    Debug.LogWarning(
                        "No Sorting Specification defined! \n Using the default sorting, please check problem!",
                        gameObject);
                    return new DefaultSorting();
            }
        }

        public override void AddListener(UnityAction action)
        {
            if (!listenerWrappers.TryGetValue(action, out var wrapper))
            {
                // The wrapper ignores the selected index and just invokes the callback.
                wrapper = _ => action();
                listenerWrappers[action] = wrapper;
            }

            sortOptions.onValueChanged.AddListener(wrapper);
        }

        public override void RemoveListener(UnityAction action)
        {
            // This removes the same wrapper delegate that was added in AddListener.
            if (listenerWrappers.TryGetValue(action, out var wrapper))
            {
                sortOptions.onValueChanged.RemoveListener(wrapper);
                // Dropping the entry means a later AddListener for the same action builds a fresh
                // wrapper.
                listenerWrappers.Remove(action);
            }
        }
    }
}
