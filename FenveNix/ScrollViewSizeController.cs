/*
 * Each frame, the scroll view is sized to its content's height up to maxHeight, and the scrollbar
 * shows only when the content is taller. Example: content 320 with cap 500 gives height 320 and no
 * scrollbar; content 800 gives height 500 with the scrollbar.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewSizeController : MonoBehaviour
{
    public RectTransform scrollView;
    public RectTransform content;
    public Scrollbar scrollbar;
    public float maxHeight = 500f;

    void Update()
    {
        // Reading the height every frame lets the view follow content changes without any call
        // from outside.
        float contentHeight = content.rect.height;

        if (contentHeight > maxHeight)
        {
            scrollView.sizeDelta = new Vector2(scrollView.sizeDelta.x, maxHeight);
            scrollbar.gameObject.SetActive(true);
        }
        else
        {
            scrollView.sizeDelta = new Vector2(scrollView.sizeDelta.x, contentHeight);
            scrollbar.gameObject.SetActive(false);
        }
    }

}
