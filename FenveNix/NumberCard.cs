/*
 * Card that shows a property's title, a number and its type label on a body tinted with the group
 * colour. SetUpCard fills all four at once, and the number uses the float's default string form,
 * so 2.5 shows as "2.5".
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class NumberCard : PreviewCard
{
   
    [Header("Text")]
    public TextMeshProUGUI CardTitle;

    [Header("Number")]
    public TextMeshProUGUI PointsValue;
    public TextMeshProUGUI PointsType;

    [Header("Image")]
    public Image BodyImage;

    public void SetUpCard(string name, string pointsType,float points, Color cardColor)
    {
        CardTitle.text = name;
        PointsType.text = pointsType;
        PointsValue.text = points.ToString();
        BodyImage.color = cardColor;

    }
}
