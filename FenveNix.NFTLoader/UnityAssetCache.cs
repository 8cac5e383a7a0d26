/*
 * Caches GameObjects under string keys by keeping a hidden, inactive clone of each one under a
 * single persistent parent, and hands out fresh active clones on Get. Put copies the object it is
 * given, so later changes to the caller's object do not reach the cache, and Get never returns the
 * stored template itself. Contains treats an entry whose template has been destroyed as absent,
 * and Get, Put and Remove all depend on that check.
 */
using System.Collections.Generic;
using System.Linq;
using FenveNix.NFTCommon.Interfaces;
using UnityEngine;

namespace FenveNix.NFTLoader
{
    public class UnityAssetCache : ICacheable
    {
        /// <summary>
        /// Constructor for the UnityAssetCache class.
        /// </summary>
        public UnityAssetCache()
        {
            _cachedObjects = new Dictionary<string, GameObject>();
            // The parent is a root object at the origin with no rotation, and DontDestroyOnLoad
            // keeps it and its cached children alive across scene loads.
            _parentCacheObject = new GameObject("TALDEREN NFT Cache")
            {
                transform =
                {
                    position = Vector3.zero,
                    rotation = Quaternion.identity
                }
            };
            Object.DontDestroyOnLoad(_parentCacheObject);
        }

        private readonly Dictionary<string, GameObject> _cachedObjects;
        private readonly GameObject _parentCacheObject;
        
        /// <inheritdoc cref="ICacheable.Get"/>
        public object Get(string key)
        {
            // Return 'null' if no entry with given key exists.
            if (!Contains(key))
            {
                return null;
            }

            // Every call creates a new clone that the caller then owns. It is activated because
            // templates are stored inactive.
            GameObject asset = Object.Instantiate(_cachedObjects[key]);
            asset.SetActive(true);
            return asset;
        }

        /// <inheritdoc cref="ICacheable.Put"/>
        public void Put(string key, object value)
        {
            // If an entry with the given key already exists ignore and return.
            if (Contains(key))
            {
                // The first write wins: a live entry is kept and the new value is silently
                // ignored. A null key falls through this check because Contains returns false for
                // it.
                return;
            } 
            
            if (string.IsNullOrEmpty(key))
            {
                Debug.LogError("Key can't be empty or null!");
                return;
            }

            if (value == null)
            {
                Debug.LogError($"Attempted to put a null value for key '{key}'!");
                return;
            }

            if (value is GameObject gameObject)
            {
                // The clone is parented under the cache root and deactivated, so the template
                // stays hidden and runs no behaviours, and the caller's object is left untouched.
                GameObject gameObjectClone = Object.Instantiate(gameObject, _parentCacheObject.transform);
                gameObjectClone.SetActive(false);
                
                // Indexer assignment also replaces an entry whose template was destroyed, because
                // Contains reported that entry as absent.
                _cachedObjects[key] = gameObjectClone;
                return;
            }
            
            // Any value that is not a GameObject, such as a Mesh or a Material, ends up here and
            // is not stored.
            Debug.LogError("UnityAssetCache only supports the caching of game objects and tried to cache something else!");
        }

        /// <inheritdoc cref="ICacheable.Remove"/>
        public bool Remove(string key)
        {
            if (!Contains(key))
            {
                return false;
            }
            
            // Drops the dictionary entry and destroys the hidden template object under the cache
            // parent.
            Object.Destroy(_cachedObjects[key]);
            // Object.Destroy runs at the end of the frame, but the key is removed at once, so
            // Contains becomes false immediately.
            _cachedObjects.Remove(key);
            return true;
        }

        /// <inheritdoc cref="ICacheable.Contains"/>
        public bool Contains(string key)
        {
            // The last operand uses UnityEngine.Object's bool conversion, so a key whose template
            // was destroyed counts as missing, and a null key returns false instead of throwing.
            return key != null && _cachedObjects.ContainsKey(key) && _cachedObjects[key];
        }

        /// <inheritdoc cref="ICacheable.Clear"/>
        public void Clear()
        {
            // The loop runs over a ToList copy because Remove changes the dictionary while the
            // loop is running.
            foreach (KeyValuePair<string, GameObject> i in _cachedObjects.ToList())
            {
                Remove(i.Key);
            }
        }
    }
}
