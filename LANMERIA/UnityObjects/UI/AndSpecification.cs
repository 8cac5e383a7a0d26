/*
 * Combines two filters so that an item passes only when both accept it.
 */
using UnityEngine;

namespace LANMERIA.UnityObjects.UI
{
    public class AndSpecification<T> : ISpecificationFilter<T>
    {
        private readonly ISpecificationFilter<T> _left;
        private readonly ISpecificationFilter<T> _right;

        public AndSpecification(ISpecificationFilter<T> left, ISpecificationFilter<T> right)
        {
            _left = left;
            _right = right;
        }

        public bool IsSatisfiedBy(T item)
        {
            // The right filter is not evaluated when the left one rejects the item.
            return _left.IsSatisfiedBy(item) && _right.IsSatisfiedBy(item);
        }
    }
}
