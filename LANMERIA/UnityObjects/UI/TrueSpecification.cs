/*
 * Accepts every item; IGAFilterSystem seeds its combined filter with it, and SecondaryTypeFilter
 * returns it for All.
 */
namespace LANMERIA.UnityObjects.UI
{
    public class TrueSpecification<T> : ISpecificationFilter<T>
    {
        public bool IsSatisfiedBy(T item)
        {
            return true;
        }
    }
}
