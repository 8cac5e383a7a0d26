/*
 * Review-screen entry that only displays one tag string in its label.
 */
using UnityEngine;
using TMPro;

public class ReviewTags : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI tagLabel;

    public void SetReviewTag(string tag)
    {
        tagLabel.text = tag;
    }
}
