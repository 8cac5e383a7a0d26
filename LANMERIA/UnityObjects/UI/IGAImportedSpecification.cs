/*
 * Keeps items whose IsImported flag equals the given one, so true selects imported items and false
 * the rest.
 */
using LANMERIA.Data;
using UnityEngine;

namespace LANMERIA.UnityObjects.UI
{
    public class IGAImportedSpecification : ISpecificationFilter<IGAData>
    {
        private readonly bool _isImported;

        public IGAImportedSpecification(bool isImported)
        {
            _isImported = isImported;
        }

        public bool IsSatisfiedBy(IGAData igaData)
        {
            return igaData.IsImported == _isImported;
        }
    }
}
