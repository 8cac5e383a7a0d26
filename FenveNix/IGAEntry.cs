/*
 * Menu row for one IGA: InitializeUI fills its icon and name, and IGAButton is public.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class IGAEntry : MonoBehaviour
{
    [SerializeField] Image IGAIcon;
    [SerializeField] TextMeshProUGUI IGAName;
    [SerializeField] public Button IGAButton;

    public void InitializeUI(Sprite icon,string name)
    {
        IGAIcon.sprite = icon;
        IGAName.text = name;
    }

}
