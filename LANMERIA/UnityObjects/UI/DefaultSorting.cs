using LANMERIA.Data;

namespace LANMERIA.UnityObjects.UI
{
    // sorts by TemplateID in descending order
    public class DefaultSorting : ISortingSpecification<IGAData>
    {
        public int Compare(IGAData item1, IGAData item2)
        {
            // Higher TemplateIDs come first, for example 7 and 3 give 3 - 7 = -4, so 7 sorts
            // before 3. Subtracting IDs that are far apart can overflow int and flip the sign.
            return item2.TemplateID - item1.TemplateID;
        }
    }
}
