using System.Collections.Generic;
using UnityEngine;

namespace Extensions
{
    public static class TransformExtensions
    {
        /// <summary>
        /// The components of type T on the direct children only, in sibling order; children without
        /// one are skipped.
        /// </summary>
        public static T[] NoDepthGetComponentsInChildrenNonAlloc<T>(this Transform transform)
        {
            List<T> components = new List<T>(transform.childCount);
            foreach (Transform child in transform)
            {
                if (child.TryGetComponent(out T component))
                {
                    components.Add(component);
                }
            }
            return components.ToArray();
        }
    }
}
