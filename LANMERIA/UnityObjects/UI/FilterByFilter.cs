/*
 * Offers a dropdown filter over IGAData with five choices, each turned into a specification on
 * request: everything, imported or not, or compatible or not as judged by the parent wallet
 * handler's compatibility checker. Awake fills the dropdown from the enum and finds the handler,
 * so it must run before GetSpecification. Listeners attach to the dropdown's value change through
 * wrappers kept in a dictionary, so they can be removed later.
 */
using System.Collections.Generic;
using System.ComponentModel;
using LANMERIA.Data;
using LANMERIA.UnityObjects.TALDERENWindows.UIElements;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace LANMERIA.UnityObjects.UI
{
    [RequireComponent(typeof(TMP_Dropdown))]
    public class FilterByFilter : IGAFilter
    {
        /// <summary>
        /// Falls back to the required TMP_Dropdown on the same GameObject when left unassigned.
        /// </summary>
        [SerializeField] private TMP_Dropdown filterByDropDown;
        
        /// <summary>
        /// Option labels come from GetDescription, and the Description attributes supply the spaced
        /// labels that FromDescription must map back.
        /// </summary>
        private enum FilterByOptions
        {
            All,
            Imported,
            [Description("Non Imported")] NonImported,
            Compatible,
            [Description("Non Compatible")] NonCompatible,
            
        }

        /// <summary>
        /// Found with GetComponentInParent, which also searches this GameObject; only the two
        /// compatibility options use it.
        /// </summary>
        private IGAWalletHandler _walletHandler;

        /// <summary>
        /// Maps each caller action to its int-taking wrapper, since RemoveListener needs the same
        /// delegate instance that was added.
        /// </summary>
        private readonly Dictionary<UnityAction, UnityAction<int>> _listeners = new Dictionary<UnityAction, UnityAction<int>>();

        private void Awake()
        {
            if (filterByDropDown == null)
            {
                filterByDropDown = GetComponent<TMP_Dropdown>();
            }
            FillDropdownWithEnumOptions<FilterByOptions>(filterByDropDown);
            _walletHandler = GetComponentInParent<IGAWalletHandler>();
        }

        public override bool isOrOperator()
        {
            return false;
        }

        public override ISpecificationFilter<IGAData> GetSpecification()
        {
            // Reads the selected option's displayed text and maps it back to the enum, so the
            // dropdown text and the enum descriptions must match.
            var option = filterByDropDown.options[filterByDropDown.value].text.FromDescription<FilterByOptions>();

            switch (option)
            {
                case FilterByOptions.All:
                    return new TrueSpecification<IGAData>();
                case FilterByOptions.Imported:
                    return new IGAImportedSpecification(true);
                case FilterByOptions.NonImported:
                    return new IGAImportedSpecification(false);
                case FilterByOptions.Compatible:
                    return new IGACompatibleSpecification(true, _walletHandler.GetCompatibilityChecker());
                case FilterByOptions.NonCompatible:
                    return new IGACompatibleSpecification(false, _walletHandler.GetCompatibilityChecker());
                // Logs a warning tied to this GameObject and falls back to matching everything.
                default:
                    Debug.LogWarning("No Filer By options defined, using a default filter! Please check this!", gameObject);
                    return new TrueSpecification<IGAData>();
            }
        }

        public override void AddListener(UnityAction action)
        { 
            // The wrapper ignores the dropdown index and calls the parameterless action. A null
            // action is still wrapped and added but not recorded, so it cannot be removed. Adding
            // the same action twice keeps only the second wrapper in the dictionary.
            UnityAction<int> listener = _ =>
            {
                action.Invoke();
            };
            if (action != null)
                _listeners[action] = listener;
            filterByDropDown.onValueChanged.AddListener(listener);
        }

        public override void RemoveListener(UnityAction action)
        {
            // Null or unknown actions are ignored.
            if (action == null || !_listeners.TryGetValue(action, out var listener))
                return;
            _listeners.Remove(action);
            filterByDropDown.onValueChanged.RemoveListener(listener);
        }
    }
}
