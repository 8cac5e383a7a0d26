// SecondaryTypeFilter.cs

using LANMERIA.Data;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace LANMERIA.UnityObjects.UI
{
    [RequireComponent(typeof(TMP_Dropdown))]
    public class SecondaryTypeFilter : IGAFilter
    {
        [SerializeField]
        private TMP_Dropdown secondaryTypeDropdown;

        /// <summary>
        /// Returning false makes the filter system combine this filter with AND, so it narrows the
        /// results instead of widening them.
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

            // The options are filled in Awake, before any GetSpecification call, so the selected
            // index always refers to one of these enum descriptions.
            FillDropdownWithEnumOptions<IGASecondaryType>(secondaryTypeDropdown);
        }

        /// <summary>
        /// Maps the dropdown text back to the enum through its description, so option labels must
        /// stay equal to the enum descriptions.
        /// </summary>
        public override ISpecificationFilter<IGAData> GetSpecification()
        {
            // Retrieve the selected `IGASecondaryType` based on the dropdown's selected option
            IGASecondaryType selectedType =
                EnumExtensions.FromDescription<IGASecondaryType>(
                    secondaryTypeDropdown.options[secondaryTypeDropdown.value].text);

            // "All" imposes no restriction at all, since the secondary-type specification itself
            // never matches items of type All.
            return selectedType == IGASecondaryType.All
                ? new TrueSpecification<IGAData>()
                : new IGASecondaryTypeSpecification(selectedType);
        }


        public override void AddListener(UnityAction action)
        {
            // The listener ignores the new index and just signals that the filter changed.
            secondaryTypeDropdown.onValueChanged.AddListener(_ => action());
        }

        public override void RemoveListener(UnityAction action)
        {
            // This lambda is a new delegate instance, distinct from the one added in AddListener.
            secondaryTypeDropdown.onValueChanged.RemoveListener(_ => action());
        }
    }
}
