/*
 * A store of untyped objects under string keys. Remove and Contains report their outcome as a
 * bool.
 */
using System;

namespace FenveNix.NFTCommon.Interfaces
{
    public interface ICacheable
    {
        #region METHODS
        public object Get(String key);

        public void Put(String key, object value);

        public bool Remove(String key);

        public bool Contains(String key);

        public void Clear();
        #endregion
    }
}
