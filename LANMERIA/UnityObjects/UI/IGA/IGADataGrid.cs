/*
 * Base class for the stat grids. A subclass's SetupGrid calls AddDataElement once per property to
 * queue display entries, then InstantiateAllElements to spawn one prefab per entry and resize the
 * grid to fit its rows. A grid with no entries hides itself and its separator. ResetGrid destroys
 * the spawned elements and shows the grid again before it is reused.
 */
using System.Collections.Generic;
using LANMERIA.Data;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace LANMERIA.UnityObjects.UI.IGA
{
    public abstract class IGADataGrid : MonoBehaviour
    {
        [Header("UI Elements")]
        [SerializeField] private TMP_Text title;
        [SerializeField] protected RectTransform _gridLayoutTransform;
        [SerializeField] private RectTransform separator;
        
        [Header("Padding Settings")]
        [SerializeField] private int PaddingAdjustment = 25;
        
        [Header("Prefabs")]
        [SerializeField] protected IGADataGridElement dataElementPrefab;
        
        protected List<IGADataUI> _dataUIElements = new List<IGADataUI>();
        protected List<IGADataGridElement> _gridElements = new List<IGADataGridElement>();

        private GridLayoutGroup _gridLayout;
        private RectTransform _rectTransform;

        public abstract void SetupGrid(IGAData igaData);

        private void Awake()
        {
            // Without the grid transform this returns early and leaves _gridLayout and
            // _rectTransform null.
            if (_gridLayoutTransform == null)
            {
                Debug.Log("No grid layout rect transform defined!, Please add it");
                return;
            }

            _gridLayout = _gridLayoutTransform.GetComponent<GridLayoutGroup>();
            _rectTransform = GetComponent<RectTransform>();
        }

        public void ResetGrid()
        {
            foreach (IGADataGridElement gridEl in _gridElements)
                Destroy(gridEl.gameObject);
            
            _gridElements.Clear();
            _dataUIElements.Clear();
            // Shows the grid again because an earlier setup with no entries may have hidden it.
            _rectTransform.gameObject.SetActive(true);

            if (separator)
                separator.gameObject.SetActive(true);
        }

        protected void AddDataElement<T>(IGAData igaData, string propertyKey, string elementTitle, string metric, Color color, bool isBoolValue = false)
        {
            // A property that is missing or null adds no entry. The value is stored as text and
            // the metric is lowercased.
            if(!igaData.TryGetDataProperty(propertyKey, out T value))
                return;

            if (value == null)
                return;
            
            IGADataUI dataElement = new IGADataUI(color, elementTitle, value.ToString(), metric.ToLower(), isBoolValue);
            _dataUIElements.Add(dataElement);
        }

        protected void InstantiateAllElements()
        {
            if (_dataUIElements.Count <= 0)
            {
                // With no entries the whole grid and its separator are hidden instead of showing
                // an empty box.
                _rectTransform.gameObject.SetActive(false);
                
                if (separator)
                    separator.gameObject.SetActive(false);
                
                return;   
            }
            
            foreach (IGADataUI dataUIElement in _dataUIElements)
            {
                IGADataGridElement gridEl = Instantiate(dataElementPrefab, _gridLayoutTransform);
                _gridElements.Add(gridEl);
                gridEl.SetupDataElement(dataUIElement);
            }
            
            AdjustSize();
        }

        private void AdjustSize()
        {
            int childCount = _gridLayoutTransform.childCount;
            int elementsPerRow = _gridLayout.constraintCount;
            
            // Example: 7 children with 3 per row gives ceil(2.33) = 3 rows; with a cell height of
            // 100, spacing of 10 and the default padding of 25, the height is 3 × 110 + 25 = 355.
            float height = Mathf.CeilToInt(childCount / (float)elementsPerRow) * (_gridLayout.cellSize.y + _gridLayout.spacing.y) + PaddingAdjustment;

            // Set the new height of the parent RectTransform
            _rectTransform.sizeDelta = new Vector2(_gridLayoutTransform.sizeDelta.x, height);
        }
    }
}
