using LANMERIA.Data;
using UnityEngine;

namespace LANMERIA.UnityObjects.UI
{
    public class IGAPrimaryTypeSpecification : ISpecificationFilter<IGAData>
    {
        private readonly IGATypes _type;

        public IGAPrimaryTypeSpecification(IGATypes type)
        {
            _type = type;
        }

        public bool IsSatisfiedBy(IGAData item)
        {
            // Items typed All never match, even when All is the requested type.
            return item.IGAType == _type && item.IGAType != IGATypes.All;
        }
    }
}
