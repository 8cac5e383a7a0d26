/*
 * Entry for one puppet in the editor's puppet list. It shows the puppet's name and picture and
 * exposes the outline, preferred-marker and button for the list to drive. It also shows a hover
 * bar while the pointer is over it. The list assigns puppetData after creating the entry so that
 * clicks can be matched to a puppet.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class PuppetChooserEditor : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] TextMeshProUGUI puppetName;
    [SerializeField] Image puppetImage;
    [SerializeField] public Image outlineImage;
    [SerializeField] public Image preferedImage;
    [SerializeField] GameObject overBar;
    [SerializeField] public Button button;

    [HideInInspector]
    public PuppetType puppetData;

    public void setPuppetInformation(string name,Sprite image)
    {
        puppetName.text = name;
         puppetImage.sprite = image;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        overBar.SetActive(true);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        overBar?.SetActive(false);
    }
}
