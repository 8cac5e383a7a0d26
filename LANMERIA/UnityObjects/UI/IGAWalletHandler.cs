using System.Collections.Generic;
using LANMERIA.Data;
using LANMERIA.UnityObjects.TALDERENWindows.ProfileTabs;
using UnityEngine;

namespace LANMERIA.UnityObjects.UI
{
    /// <summary>
    /// Sits above an IGA wallet grid and its filters: the tab the wallet is shown in, and the
    /// compatibility rules that decide which items the game can use.
    /// </summary>
    public class IGAWalletHandler : MonoBehaviour
    {
        [SerializeField] private TALDERENTab tab;

        [Header("Compatibility")]
        [SerializeField] private string compatibilityConfig;
        [SerializeField] private List<IGASecondaryType> incompatibleTypes = new List<IGASecondaryType>();

        private IGACompatibilityChecker _compatibilityChecker;

        /// <summary>
        /// Built on first use from the config and the incompatible types set here.
        /// </summary>
        public IGACompatibilityChecker GetCompatibilityChecker()
        {
            if (_compatibilityChecker == null)
            {
                _compatibilityChecker = new IGACompatibilityChecker(compatibilityConfig);
                _compatibilityChecker.SetIncompatibleTypes(incompatibleTypes);
            }

            return _compatibilityChecker;
        }

        public TALDERENTab GetTab()
        {
            return tab;
        }
    }
}
