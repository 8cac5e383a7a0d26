/*
 * Resolves a version string and an item type to the property-name map that applies. VersionFactory
 * turns version strings into IVersion tables, VersionManager builds a lookup of them when the type
 * loads, and GetPropertyName on the returned Properties does the final key lookup.
 */
using System;
using System.Collections.Generic;
using LANMERIA.Data;
using UnityEngine;

namespace LANMERIA.VersionSystem
{
    
    /// <summary>
    /// The default value of this struct, which VersionManager returns on a miss, holds a null map.
    /// </summary>
    public struct Properties
    {       
        private Dictionary<string, string> _propertiesNames;

        public Properties(Dictionary<string, string> propNames)
        {
            _propertiesNames = propNames;
        }

        public string GetPropertyName(string key)
        {
            if (_propertiesNames.TryGetValue(key, out var value))
            {
                return value;
            }

            return null;
        }

        public void PrintProperties()
        {
            foreach (KeyValuePair<string, string> kvp in _propertiesNames)
            {
                Debug.Log($"Key: {kvp.Key}, Property Name: {kvp.Value}");
            }
        }
    }
    
    internal class VersionFactory : IVersionFactory
    {
        /// <summary>
        /// Several patch strings share Version06; any other string, including null, throws
        /// ArgumentException.
        /// </summary>
        public IVersion CreateVersion(string version)
        {
            switch (version)
            {
                case "0.5":
                    return new Version05();
                case "0.6":
                case "0.6.1":
                case "0.6.1.1":
                    return new Version06();
                default:
                    throw new ArgumentException("Unsupported version");
            }
        }
    }
    
    public static class VersionManager
    {
        /// <summary>
        /// Declared before the table below because static initializers run in text order, and the
        /// table calls the factory while it is being built.
        /// </summary>
        private static IVersionFactory _versionFactory = new VersionFactory();

        // Configurable values. Add new properties here if needed inside the VersionBuilder.
        private static Dictionary<string, IVersion> _versionProperties = new Dictionary<string, IVersion>
        {
            {"default", _versionFactory.CreateVersion("0.5")},
            {"0.5", _versionFactory.CreateVersion("0.5")},
            {"0.6", _versionFactory.CreateVersion("0.6")},
            {"0.6.1", _versionFactory.CreateVersion("0.6")},
            {"0.6.1.1", _versionFactory.CreateVersion("0.6")},
        };

        public static Properties GetProperties(string version, IGATypes type)
        {
            // A null or empty version reads the "default" entry, which holds a 0.5 table. It goes
            // through the indexer, so a missing type gets no warning here.
            if (string.IsNullOrEmpty(version))
            {
                // use current version to select all keys the legacy keys
                return _versionProperties["default"].GetProperties()[type];
            }

            // For example, ("0.6.1", Weapon) finds a 0.6 table, and GetPropertyName("MaxRange") on
            // the result gives "Property.Range". With a null version the same key gives
            // "Weapon.MaxRange".
            if (_versionProperties.TryGetValue(version, out var igaProperties))
            {
                if (igaProperties.GetProperties().TryGetValue(type, out var properties))
                {
                    return properties;
                }
                else
                {
                    Debug.LogWarning($"Can't find properties for type {type}, please check the current existing property versions!");
                }
            }
            else
            {
                Debug.LogWarning($"Can't find version " + version + ", please check the current existing versions!");
            }
            
            return default;
        }
    }
}
