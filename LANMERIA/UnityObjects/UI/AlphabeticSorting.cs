/*
 * Orders items by Name, ignoring case with ordinal comparison, e.g. "apple" before "Banana".
 */
using System;
using LANMERIA.Data;

namespace LANMERIA.UnityObjects.UI
{
    public class AlphabeticSorting : ISortingSpecification<IGAData>
    {
        public int Compare(IGAData item1, IGAData item2)
        {
            return String.Compare(item1.Name, item2.Name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
