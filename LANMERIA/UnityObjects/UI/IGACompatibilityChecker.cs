// IGACompatibilityChecker.cs

using System.Collections.Generic;
using Newtonsoft.Json;
using LANMERIA.Data;
using UnityEngine;

namespace LANMERIA.UnityObjects.UI
{
    /// <summary>
    /// Treats an item as incompatible when its secondary type is listed, or when any listed
    /// property it has equals the stored value; otherwise the item is compatible.
    /// </summary>
    public class IGACompatibilityChecker
    {
        /// <summary>
        /// Filled only through SetIncompatibleTypes, which appends without clearing.
        /// </summary>
        private readonly List<IGASecondaryType> _incompatibleTypes =
            new List<IGASecondaryType>();

        /// <summary>
        /// Maps a property name to the value that makes an item incompatible.
        /// </summary>
        private readonly Dictionary<string, object> _incompatibleProperties =
            new Dictionary<string, object>();

        public IGACompatibilityChecker(string jsonConfig)
        {
            LoadCompatibilityRules(jsonConfig);
        }

        public bool IsCompatible(IGAData data)
        {
            if (_incompatibleTypes.Contains(data.SecondaryType))
            {
                return false;
            }

            foreach (var property in _incompatibleProperties)
            {
                // A property the item does not have never causes a rejection.
                if (data.TryGetDataProperty(property.Key, out object value))
                {
                    // Equals on boxed values also compares types, e.g. a stored int 1 does not
                    // match a long 1.
                    if (value.Equals(property.Value))
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        public void SetIncompatibleTypes(List<IGASecondaryType> types) =>
            _incompatibleTypes.AddRange(types);

        private void LoadCompatibilityRules(string jsonConfig)
        {
        }
    }
}
