/*
 * Combines two filters so that an item passes when either one accepts it.
 */
using UnityEngine;

namespace LANMERIA.UnityObjects.UI
{
    public class OrSpecification<T> : ISpecificationFilter<T>
    {
        private readonly ISpecificationFilter<T> _left;
        private readonly ISpecificationFilter<T> _right;

        public OrSpecification(ISpecificationFilter<T> left, ISpecificationFilter<T> right)
        {
            _left = left;
            _right = right;
        }

        public bool IsSatisfiedBy(T item)
        {
            // The right filter runs only when the left one rejects the item.
            return _left.IsSatisfiedBy(item) || _right.IsSatisfiedBy(item);
        }
    }
}
