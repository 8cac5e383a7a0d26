/*
 * Displays one IGADataUI entry. Boolean entries activate the boolean panel and show their text
 * tinted in the entry colour. Other entries fill the value and metric texts. In both cases the
 * title and the background colour are set. IGADataUI is a plain struct that carries these fields
 * from the grid to the element.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace LANMERIA.UnityObjects.UI.IGA
{
    public class IGADataGridElement : MonoBehaviour
    {
        [Header("Normal Data UI")]
        [SerializeField] private Image backGroundImage;
        [SerializeField] private TMP_Text Title;
        [SerializeField] private TMP_Text Value;
        [SerializeField] private TMP_Text Metric;
        
        [Header("Boolean Data UI")]
        [SerializeField] private RectTransform booleanData;
        [SerializeField] private TMP_Text boolValue;
        
        public void SetupDataElement(IGADataUI dataElement)
        {
           
            // Boolean entries leave the value and metric texts untouched.
            if (dataElement.IsBoolValue)
            {
                booleanData.gameObject.SetActive(true);
                boolValue.text = dataElement.Value;
                boolValue.color = dataElement.BackGroundColor;
            }
            else
            {
                Value.text = dataElement.Value;
                Metric.text = dataElement.Metric;
            }
            
            Title.text = dataElement.Title;
            backGroundImage.color = dataElement.BackGroundColor;
        }
    }

    public struct IGADataUI
    {
        public Color BackGroundColor;
        public string Title;
        public string Value;
        public string Metric;
        public bool IsBoolValue;

        public IGADataUI(Color color, string title, string value, string metric, bool boolValue)
        {
            BackGroundColor = color;
            Title = title;
            Value = value;
            Metric = metric;
            IsBoolValue = boolValue;
        }

        public override string ToString()
        {
            // Formats every field on one line for logging.
            return string.Format("Title: {0} || Value: {1} || Metric: {2} || Color: {3}", Title, Value, Metric, BackGroundColor);
        }
    }
}
