/*
 * Generic base for list components, where T is the row type and T2 the data type of each entry.
 * FillList does the shared setup that subclasses call before creating rows: it checks the content
 * area, creates ListObjects on first use, and switches the empty-state object, the see-all button
 * and the existing rows according to whether the data has entries.
 */
using TMPro;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Newtonsoft.Json.Linq;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    using Users;
    using UnityObjects.TALDERENWindows.UIElements;

    public class TALDERENListComponent<T, T2> : TALDERENComponent
    {
        [SerializeField]
        protected Button seeAllButton;
        [SerializeField]
        protected Button MainNetTest;
        [SerializeField]
        protected GameObject noHistoryObject;

        [Space(10)]
        [SerializeField]
        protected T listObject;
        [SerializeField]
        protected Transform listContentArea;
        [Space(10)]
        [SerializeField]
        protected int maxListElements = 20;

        protected List<T> ListObjects;

        protected virtual void FillList(List<T2> elements)
        {
            // Throws before any other step, so a missing content area fails even when the data is
            // null.
            if (!listContentArea)
            {
                throw new Exception("No list content area to fill the list of type: " + typeof(T2).FullName + "!");
            }

            if (ListObjects == null)
            {
                ListObjects = new List<T>();
            }

            // Null data returns after ListObjects exists but leaves the UI untouched, while an
            // empty list shows noHistoryObject and hides the rows.
            if (elements == null)
            {
                return;
            }

            var hasElements = elements.Count != 0;

            if (noHistoryObject)
            {
                noHistoryObject.SetActive(!hasElements);
            }

            if (seeAllButton)
            {
                seeAllButton.interactable = hasElements;
            }

            // T has no constraint, so rows are cast to MonoBehaviour; rows that are not
            // MonoBehaviours are skipped by the null-conditional.
            foreach (var listObjectElement in ListObjects)
            {
                (listObjectElement as MonoBehaviour)?.gameObject.SetActive(hasElements);
            }
        }
    }
}
