/*
 * Preview card that shows a title and a text value on a body tinted with the given colour, all set
 * in one SetUpCard call.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class WordCard : PreviewCard
{

    [Header("Text")]
    public TextMeshProUGUI CardTitle;

    [Header("Content")]
    public TextMeshProUGUI ContentText;

    [Header("Image")]
    public Image BodyImage;

    public void SetUpCard (string title, string content, Color color)
    {
        CardTitle.text = title;
        ContentText.text = content;
        BodyImage.color = color;
    }
}
