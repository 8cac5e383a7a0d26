/*
 * Declares generic predicate and pairwise comparison contracts for items of type T.
 */
namespace LANMERIA.UnityObjects.UI
{

    public interface ISpecificationFilter<T>
    {
        bool IsSatisfiedBy(T item);
    }

    public interface ISortingSpecification<T>
    {

        int Compare(T item1, T item2);
    }

}
