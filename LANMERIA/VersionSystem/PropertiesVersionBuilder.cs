/*
 * Collects one property-name map per item type for a version table; calls chain through
 * AddProperty and Build returns the result.
 */
using LANMERIA.Data;
using System.Collections.Generic;
using UnityEngine;

namespace LANMERIA.VersionSystem
{
    internal class PropertiesVersionBuilder : IVersionBuilder<IGATypes>
    {
        private Dictionary<IGATypes, Properties> _igaProperties = new Dictionary<IGATypes, Properties>();

        /// <summary>
        /// A repeated type is logged and returns null, so any call chained after it throws.
        /// </summary>
        public IVersionBuilder<IGATypes> AddProperty(IGATypes type, Dictionary<string, string> properties)
        {
            if (_igaProperties.ContainsKey(type))
            {
                Debug.LogError($"Cant add key {type}, this already exists for this version");
                return null;
            }

            _igaProperties.Add(type, new Properties(properties));

            return this;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy.
        /// </summary>
        public Dictionary<IGATypes, Properties> Build()
        {
            return _igaProperties;
        }
    }
}
