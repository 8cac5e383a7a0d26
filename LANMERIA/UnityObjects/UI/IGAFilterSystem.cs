/*
 * Collects the IGAFilter and IGASorter components beneath this object and relays their change
 * notifications as OnFiltersChanged. It builds the combined filter and the list of comparators on
 * request. Filters are folded left to right onto a TrueSpecification seed, each joined with OR or
 * AND as it reports. Change listeners are attached in OnEnable and detached in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANMERIA.Data;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.UI
{
    public class IGAFilterSystem : MonoBehaviour
    {
        private List<IGAFilter> _igaFilters;
        private List<IGASorter> _igaSorters;

        public event Action OnFiltersChanged;

        private void Awake()
        {
            // Components are gathered once here, so filters or sorters added later are not
            // included.
            _igaFilters = GetComponentsInChildren<IGAFilter>().ToList();
            _igaSorters = GetComponentsInChildren<IGASorter>().ToList();
        }

        private void OnFilterChanged() => OnFiltersChanged?.Invoke();

        public ISpecificationFilter<IGAData> BuildFilterSpecification()
        {
            // Folding is left-associative: filters A (AND) then B (OR) yield (true AND A) OR B,
            // which is A or B. An OR filter placed first makes the result always true.
            ISpecificationFilter<IGAData> specification = new TrueSpecification<IGAData>();

            foreach (var filter in _igaFilters)
            {
                if (filter.isOrOperator())
                {
                    specification = new OrSpecification<IGAData>(specification, filter.GetSpecification());
                }
                else
                {
                    specification = new AndSpecification<IGAData>(specification, filter.GetSpecification());
                }
            }

            return specification;
        }

        public List<ISortingSpecification<IGAData>> BuildSortingSpecification()
        {
            // Produces one comparator per sorter, in the order the components were found.
            return _igaSorters.Select((sorter) => sorter.GetComparator()).ToList();
        }

        private void OnEnable()
        {
            foreach (var filter in _igaFilters)
            {
                filter.AddListener(OnFilterChanged);
            }

            foreach (var sorter in _igaSorters)
            {
                sorter.AddListener(OnFilterChanged);
            }
        }

        private void OnDestroy()
        {
            foreach (var filter in _igaFilters)
            {
                filter.RemoveListener(OnFilterChanged);
            }

            foreach (var sorter in _igaSorters)
            {
                sorter.RemoveListener(OnFilterChanged);
            }
        }
    }
}
