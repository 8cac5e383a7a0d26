using FenveNix.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hover frame that locks onto one element: once set, later selections are ignored until Unselect
/// releases it.
/// </summary>
public class HoverControllerLock : MonoBehaviour
{
    /// <summary>
    /// Represents the root hierarchy transform
    /// </summary>
    public RectTransform rootTransform;

    /// <summary>
    /// Time in seconds that it takes the hover target to move between two selected elements
    /// </summary>
    [Tooltip("Time in seconds that it takes the hover target to move between two selected elements")]
    public float lerpTimeBetweenSelections = 0.1f;

    /// <summary>
    /// Time in seconds that the hover needs to fade out when it does not target a single object anymore
    /// </summary>
    public float fadeOutDuration = 0.1f;

    /// <summary>
    /// Time in seconds that the hover needs to fade in when it targets a new element
    /// </summary>
    public float fadeInDuration = 0.1f;

    /// <summary>
    /// Default margin that the hover needs
    /// </summary>
    [Space]
    public Vector2 defaultMargin = Vector2.one * 10;

    /// <summary>
    /// Default color of the hover outline
    /// </summary>
    [Space]
    public Color defaultHoverOutlineColor = Color.blue;

    /// <summary>
    /// Hover image that represents the hover object
    /// </summary>
    [Space]
    public Image hoverObjectImage;

    private CanvasGroup _canvasGroup;           // Canvas group of the hover controller
    private HoverElement _currentHoverElement;  // Hover element that is currently the target (null if no target is stated)
    private HoverElement _lastHoverElement;
    private HoverFadeElement _currentFadeElement;

    // Start is called before the first frame update.
    void Start()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        if (!_canvasGroup)
        {
            Debug.LogError("Couldn't find the canvas group for the hover controller!", gameObject);
        }

        // This runs even when the canvas group is missing, so a missing component throws here
        // after the error is logged.
        _canvasGroup.alpha = 0;

        if(!hoverObjectImage)
        {
            Debug.LogError("There's no hover object image! This is a requirement", gameObject);
        }
    }

    bool locked;

    public void SetSelected(HoverElement element, bool instantSelection = false)
    {
        // Only acts while the global lock mode is on and nothing is locked yet; the first element
        // selected wins.
        if (HoverController.LockElement && !locked)
        {
            var hover = (RectTransform)transform;
            var destRect = element.ElementRectTransform;

            // Set pivot and rotation
            hover.pivot = destRect.pivot;
            hover.rotation = destRect.rotation;

            if (instantSelection)
            {
                // Set parent and values
                hover.SetParent(destRect.transform, false);
                // With the parent already set to the target, zero position and the target's size
                // make the frame cover it exactly.
                hover.anchoredPosition = Vector3.zero;
                hover.sizeDelta = destRect.rect.size;
            }
            else
            {
                // Animate the hover to go inside the element at the end
                DOTween.To(() => hover.position, x => hover.position = x, destRect.position, lerpTimeBetweenSelections)
                    .OnComplete(() => { hover.SetParent(destRect.transform, true); });

                // Animate the scale of the hover element from where it was to where it fits the element
                DOTween.To(() => hover.sizeDelta, x => hover.sizeDelta = x, destRect.rect.size, lerpTimeBetweenSelections);
            }

            // Make the hover controller visible
            DOTween.To(() => _canvasGroup.alpha, x => _canvasGroup.alpha = x, 1, fadeInDuration);

            // Update the outlineis
            var currentMargins = element.overrideMargin ? element.margin : defaultMargin;
            // Negative offsetMin and positive offsetMax grow the outline outward by the margin on
            // each side; 10 gives a box 20 units wider and taller.
            hoverObjectImage.rectTransform.offsetMin = currentMargins * -1;
            hoverObjectImage.rectTransform.offsetMax = currentMargins;

            // Update hover outline color
            hoverObjectImage.color = element.overrideHoverOutlineColor ? element.hoverOutlineColor : defaultHoverOutlineColor;

            // Set current element
            _currentHoverElement = element;
            // Stays locked until Unselect runs with rootTransform set and lock mode on.
            locked = true;
        }
    }

    public void SetSelected(HoverFadeElement target, bool instantSelection = false)
    {
        if (HoverController.LockElement)
        {
            var rect = target.ElementRectTransform;
            // The target must carry a Graphic for the fade to run.
            var targetGraphic = rect.GetComponent<Graphic>();

            DOTween.ToAlpha(() => targetGraphic.color, x => targetGraphic.color = x, 1, fadeInDuration);
            _currentFadeElement = target;
        }
    }

    public void Unselect(HoverElement element)
    {
        // Without rootTransform the lock is never released, so the frame stays on the current
        // element.
        if (rootTransform != null)
        {
            if (HoverController.LockElement && locked)
            {

                ((RectTransform)transform).SetParent(rootTransform, true);


                DOTween.To(() => _canvasGroup.alpha, x => _canvasGroup.alpha = x, 0, fadeOutDuration);

                // Clear current element
                _currentHoverElement = null;
                locked = false;
            }
        }
    }

    public void Unselect(HoverFadeElement target)
    {
        if (HoverController.LockElement)
        {
            var rect = target.ElementRectTransform;
            var targetGraphic = rect.GetComponent<Graphic>();

            DOTween.ToAlpha(() => targetGraphic.color, x => targetGraphic.color = x, 0, fadeOutDuration);

            _currentFadeElement = null;
        }
    }
}
