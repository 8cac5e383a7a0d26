/*
 * Sets up a type toggle's label, sprite, tooltip text and coming-soon label. The coming-soon text
 * is shown only while the pointer is over the toggle, by switching its alpha between 0 and 1.
 * InitializeToggle must run before OnDestroy, which uses the Toggle that InitializeToggle fetches.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace FenveNix.UI
{
    public class NftTypeToggle : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public GameObject comingSoonLabel;
        public Image selectedImage;
        public Image unselectedImage;
        public TMP_Text text;

        public string tooltipText;

        Toggle toggle;

        public void InitializeToggle(bool comingSoon, Sprite selected, string toggleText, string tooltipTxt)
        {
            comingSoonLabel.SetActive(comingSoon);
            // Both the selected and unselected images get the same sprite.
            selectedImage.sprite = unselectedImage.sprite = selected;
            text.text = toggleText;
            tooltipText = tooltipTxt;

            // If the object was inactive, activating it runs OnEnable, which copies tooltipText
            // into the TooltipElement; that is why tooltipText is assigned first.
            gameObject.SetActive(true);

            // Dims the label to alpha 0.1 while keeping its RGB.
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0.1f);

            toggle = GetComponent<Toggle>();

            // Checked after SetActive above, so this follows comingSoon unless a parent is
            // inactive.
            if (comingSoonLabel.activeInHierarchy)
            {
                comingSoonLabel.GetComponent<TextMeshProUGUI>().color = new Color(
                        comingSoonLabel.GetComponent<TextMeshProUGUI>().color.r,
                        comingSoonLabel.GetComponent<TextMeshProUGUI>().color.g,
                        comingSoonLabel.GetComponent<TextMeshProUGUI>().color.b,
                        0f);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if(comingSoonLabel.activeInHierarchy)
            {
                comingSoonLabel.GetComponent<TextMeshProUGUI>().color = new Color(
                        comingSoonLabel.GetComponent<TextMeshProUGUI>().color.r,
                        comingSoonLabel.GetComponent<TextMeshProUGUI>().color.g,
                        comingSoonLabel.GetComponent<TextMeshProUGUI>().color.b,
                        1f);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (comingSoonLabel.activeInHierarchy)
            {
                comingSoonLabel.GetComponent<TextMeshProUGUI>().color = new Color(
                        comingSoonLabel.GetComponent<TextMeshProUGUI>().color.r,
                        comingSoonLabel.GetComponent<TextMeshProUGUI>().color.g,
                        comingSoonLabel.GetComponent<TextMeshProUGUI>().color.b,
                        0f);
            }
        }

        private void OnEnable()
        {
            // Needs a TooltipElement on the same object, or this line throws.
            GetComponent<TooltipElement>().tooltipMessage = tooltipText;
        }

        private void OnDestroy()
        {
            // toggle is only set in InitializeToggle, so this throws if that method never ran.
            toggle.onValueChanged.RemoveAllListeners();
        }
    }
}
