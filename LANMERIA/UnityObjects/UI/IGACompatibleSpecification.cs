/*
 * Turns an IGACompatibilityChecker verdict into a filter: with compatible set to true it keeps the
 * items the checker accepts, with false only those it rejects.
 */
using LANMERIA.Data;
using UnityEngine;

namespace LANMERIA.UnityObjects.UI
{
    public class IGACompatibleSpecification : ISpecificationFilter<IGAData>
    {
        private readonly bool _isCompatible;
        private IGACompatibilityChecker _compatibilityChecker;

        public IGACompatibleSpecification(bool compatible, IGACompatibilityChecker compatibilityChecker)
        {
            _isCompatible = compatible;
            _compatibilityChecker = compatibilityChecker;
        }

        public bool IsSatisfiedBy(IGAData igaData)
        {
            // Comparing against the flag lets one class express both the filter and its negation.
            return _compatibilityChecker.IsCompatible(igaData) == _isCompatible;
        }
    }
}
