/*
 * Base component for sort controls. Subclasses supply a comparator and change listeners. A shared
 * helper fills a dropdown with one option per enum value, using each value's GetDescription text.
 */
using System;
using System.Collections.Generic;
using LANMERIA.Data;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace LANMERIA.UnityObjects.UI
{
    public abstract class IGASorter : MonoBehaviour
    {
        public abstract ISortingSpecification<IGAData> GetComparator();

        public abstract void AddListener(UnityAction action);
        public abstract void RemoveListener(UnityAction action);

        protected void FillDropdownWithEnumOptions<T>(TMP_Dropdown dropdown) where T : Enum
        {
            // Existing options are cleared first, so calling this again replaces the list rather
            // than appending to it.
            dropdown.ClearOptions();

            Array enumValues = Enum.GetValues(typeof(T));
            List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();

            foreach (T e in enumValues)
            {
                // Options follow the order Enum.GetValues returns, which is ascending underlying
                // value.
                options.Add(new TMP_Dropdown.OptionData(e.GetDescription()));
            }

            dropdown.AddOptions(options);
        }
    }
}
