/*
 * Keeps items whose SecondaryType equals the requested one. Items typed All never match, so a
 * request for All matches nothing.
 */
using LANMERIA.Data;
using UnityEngine;

namespace LANMERIA.UnityObjects.UI
{
    public class IGASecondaryTypeSpecification : ISpecificationFilter<IGAData>
    {
        private readonly IGASecondaryType _type;

        public IGASecondaryTypeSpecification(IGASecondaryType type)
        {
            _type = type;
        }

        public bool IsSatisfiedBy(IGAData item)
        {
            return item.SecondaryType == _type && item.SecondaryType != IGASecondaryType.All;
        }
    }
}
