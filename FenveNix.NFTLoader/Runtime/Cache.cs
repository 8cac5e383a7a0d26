/*
 * Defines a string-keyed object cache and a dictionary-backed AssetCache, whose overloads taking
 * an Asset build the key from the asset's name and a sub-key before calling the string-keyed
 * members.
 */
using System.Collections.Generic;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Interfaces;

namespace FenveNix.NFTLoader.Runtime
{
    public abstract class Cache : ICacheable
    {
        /// <summary>
        /// Subclasses must create this dictionary; AssetCache does so in its constructor.
        /// </summary>
        protected Dictionary<string, object> ObjectsCached;

        public abstract object Get(string key);

        public abstract void Put(string key, object value);

        public abstract bool Remove(string key);

        public abstract bool Contains(string key);

        public abstract void Clear();
    }

    public class AssetCache : Cache
    {
        public AssetCache()
        {
            ObjectsCached = new Dictionary<string, object>();
        }

        private string GetAssetKey(Asset asset, string key)
        {
            // For an asset named Sword and key Mesh the key is "Sword.Mesh", so assets with the
            // same name share entries.
            return asset.Name + "." + key;
        }

        public object Get(Asset asset, string key)
        {
            return Get(GetAssetKey(asset, key));
        }

        public override object Get(string key)
        {
            // A missing key gives null, the same as a key stored with a null value.
            return Contains(key) ? ObjectsCached[key] : null;
        }

        public void Put(Asset asset, string key, object value)
        {
            Put(GetAssetKey(asset, key), value);
        }

        public override void Put(string key, object value)
        {
            // The indexer adds a new key or overwrites an existing value.
            ObjectsCached[key] = value;
        }

        public bool Remove(Asset asset, string key)
        {
            return Remove(GetAssetKey(asset, key));
        }

        public override bool Remove(string key)
        {
            return Contains(key) && ObjectsCached.Remove(key);
        }

        public bool Contains(Asset asset, string key)
        {
            return Contains(GetAssetKey(asset, key));
        }

        public override bool Contains(string key)
        {
            return ObjectsCached.ContainsKey(key);
        }

        public override void Clear()
        {
            ObjectsCached.Clear();
        }
    }
}
