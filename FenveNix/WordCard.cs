/*
 * Preview card showing a card name and a word for its value, such as "Yes" or "No", on a body
 * tinted with the group colour.
 */
using System;
using FenveNix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class WordCard : PreviewCard
{
    [Header("Text")]
    public TextMeshProUGUI CardTitle;
    public TextMeshProUGUI PointText;

    [Header("Image")]
    public Image BodyImage;

    public void SetUpCard(string CardName,string PointWord,Color color)
    {
        CardTitle.text = CardName;
        BodyImage.color = color;
        PointText.text = PointWord;
    }
}
