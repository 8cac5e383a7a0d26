/*
 * Rejects every item and logs a warning naming the item on each evaluation.
 */
using UnityEngine;

namespace LANMERIA.UnityObjects.UI
{
    public class FalseSpecification<T> : ISpecificationFilter<T>
    {
        public bool IsSatisfiedBy(T item)
        {
            Debug.LogWarning($"On false specification on item: {item}");
            return false;
        }
    }
}
