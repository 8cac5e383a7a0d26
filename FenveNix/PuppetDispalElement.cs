/*
 * List entry for one puppet in the choose view. InitializeElement copies the puppet's id, picture
 * and name into the UI, hides the selection outline and puts the puppet's description into the
 * tooltip. PuppetID is later compared with the chosen puppet's id to find which entry to outline.
 */
using FenveNix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PuppetDispalElement : MonoBehaviour
{
    public string PuppetID;
    public Image image;
    public Image outlinePuppet;
    public TextMeshProUGUI puppetName;
    public Button button;
    public Image preferedStar;
    public TooltipElement tooltip;

    public void InitializeElement(PuppetType puppetData)
    {
        PuppetID = puppetData.puppetId;
        image.sprite = puppetData.puppetImage;
        puppetData.puppetImage = image.sprite;
        outlinePuppet.enabled = false;

        puppetName.text = puppetData.puppetName;

        tooltip.tooltipMessage = puppetData.PuppetInformation.ToString();
    }

}
