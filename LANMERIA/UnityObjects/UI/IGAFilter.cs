/*
 * Defines the base for UI filters, each of which turns its control's current state into an
 * ISpecificationFilter<IGAData>, reports through isOrOperator how it combines, and lets callers
 * subscribe to changes with parameterless actions.
 */
using System;
using System.Collections.Generic;
using LANMERIA.Data;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace LANMERIA.UnityObjects.UI
{
    public abstract class IGAFilter : MonoBehaviour
    {
        public abstract bool isOrOperator();
        public abstract ISpecificationFilter<IGAData> GetSpecification();

        public abstract void AddListener(UnityAction action);
        
        public abstract void RemoveListener(UnityAction action);
        /// <summary>
        /// Replaces every option with one per enum value, in Enum.GetValues order, so for enums
        /// numbered from zero in declaration order the dropdown index equals the value; labels come
        /// from GetDescription.
        /// </summary>
        protected void FillDropdownWithEnumOptions<T>(TMP_Dropdown dropdown) where T : Enum
        {
            dropdown.ClearOptions();
            var enumValues = Enum.GetValues(typeof(T));
            var options = new List<TMP_Dropdown.OptionData>();
            foreach (var value in enumValues)
                options.Add(new TMP_Dropdown.OptionData(((Enum)value).GetDescription()));
            dropdown.AddOptions(options);
        }
    }
}
