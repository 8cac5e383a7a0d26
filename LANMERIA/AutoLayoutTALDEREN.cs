/*
 * Switches a UI object between a horizontal layout in landscape or square screens and a vertical
 * layout in portrait, copying the same spacing, padding, alignment and child sizing settings into
 * whichever layout group it creates. OnEnable lays out at once and records the screen width, and
 * Update lays out again only when that width changes. SwitchLayout replaces the existing group
 * rather than editing it, so the settings are only read when a new group is added.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoLayoutTALDEREN : MonoBehaviour
{
    public float Spacing;

    public TextAnchor ChildAlignement;

    [Header("Padding")]
    public float Left;
    public float Right;
    public float Top;
    public float Bottom;

    [Header("Child Controls Size")]
    public bool ChildControlHeight;
    public bool ChildControlWidth;

    [Header("Child Force Expand")]
    public bool childForceExpandHeight;
    public bool childForceExpandWidth;

    /// <summary>
    /// Last screen width a layout was chosen for; a height change alone does not trigger a new
    /// layout.
    /// </summary>
    private int _screenWidth;

    private void OnEnable()
    {
        _screenWidth = Screen.width;
        UpdateLayout();
    }

    void Update()
    {
        if (_screenWidth != Screen.width)
        {
            UpdateLayout();
            _screenWidth = Screen.width;
        }
    }

    private void UpdateLayout()
    {
        // Equal width and height counts as landscape, so a 1080 by 1080 screen gets the horizontal
        // group.
        if (Screen.width >= Screen.height)
        {
            SwitchLayout(true);
            return;
        }

        SwitchLayout(false);
    }

    public void SwitchLayout(bool flipHorizontal)
    {
        if (!flipHorizontal)
        {
            HorizontalLayoutGroup currentHorizontalLayoutGroup = gameObject.GetComponent<HorizontalLayoutGroup>();

            // Returns early if the wanted group already exists, so edits to the settings fields
            // are not pushed into a group that is already present.
            if (gameObject.GetComponent<VerticalLayoutGroup>())
                return;

            // Removes the old group at once, not at frame end, so it is gone before the new group
            // is added in the same call.
            DestroyImmediate(currentHorizontalLayoutGroup);

            VerticalLayoutGroup vLayout = gameObject.AddComponent<VerticalLayoutGroup>();
            vLayout.spacing = Spacing;
            vLayout.childControlHeight = ChildControlHeight;
            vLayout.childControlWidth = ChildControlWidth;
            vLayout.childForceExpandHeight = childForceExpandHeight;
            vLayout.childForceExpandWidth = childForceExpandWidth;
            vLayout.childAlignment = ChildAlignement;
            // RectOffset takes whole pixels in left, right, top, bottom order, so a Left of 12.6
            // becomes 13.
            vLayout.padding = new RectOffset(Mathf.RoundToInt(Left), Mathf.RoundToInt(Right), Mathf.RoundToInt(Top), Mathf.RoundToInt(Bottom));
        }
        else
        {
            VerticalLayoutGroup currentVerticalLayoutGroup = gameObject.GetComponent<VerticalLayoutGroup>();

            if (gameObject.GetComponent<HorizontalLayoutGroup>())
                return;

            DestroyImmediate(currentVerticalLayoutGroup);

            HorizontalLayoutGroup hLayout = gameObject.AddComponent<HorizontalLayoutGroup>();

            hLayout.spacing = Spacing;
            hLayout.childControlHeight = ChildControlHeight;
            hLayout.childControlWidth = ChildControlWidth;
            hLayout.childForceExpandHeight = childForceExpandHeight;
            hLayout.childForceExpandWidth = childForceExpandWidth;
            hLayout.childAlignment = ChildAlignement;
            hLayout.padding = new RectOffset(Mathf.RoundToInt(Left), Mathf.RoundToInt(Right), Mathf.RoundToInt(Top), Mathf.RoundToInt(Bottom));
        }
    }
}
