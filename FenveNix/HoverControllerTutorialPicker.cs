using FenveNix.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial variant: it locks onto the first element selected and never unlocks, because Unselect
/// for HoverElement is empty.
/// </summary>
public class HoverControllerTutorialPicker : MonoBehaviour
{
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

        _canvasGroup.alpha = 0;

        if(!hoverObjectImage)
        {
            Debug.LogError("There's no hover object image! This is a requirement", gameObject);
        }
    }


    /// <summary>
    /// Every frame forces a fixed x position and size, overriding any size the tweens set.
    /// </summary>
    private void Update()
    {
        GetComponent<RectTransform>().localPosition = new Vector3(1.1305f, GetComponent<RectTransform>().localPosition.y, GetComponent<RectTransform>().localPosition.z);

        GetComponent<RectTransform>().sizeDelta = new Vector2(157.351f, 25f);
    }

    public void SetSelected(HoverElement element, bool instantSelection = false)
    {
        // There is no lock-mode check here; only the local lock gates the selection.
        if (!locked)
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
            hoverObjectImage.rectTransform.offsetMin = currentMargins * -1;
            hoverObjectImage.rectTransform.offsetMax = currentMargins;

            // Update hover outline color
            hoverObjectImage.color = element.overrideHoverOutlineColor ? element.hoverOutlineColor : defaultHoverOutlineColor;

            // Set current element
            _currentHoverElement = element;
            locked = true;
        }
    }

    /// <summary>
    /// Fades are applied unconditionally, with no lock-mode check.
    /// </summary>
    public void SetSelected(HoverFadeElement target, bool instantSelection = false)
    {
            var rect = target.ElementRectTransform;
            var targetGraphic = rect.GetComponent<Graphic>();

            DOTween.ToAlpha(() => targetGraphic.color, x => targetGraphic.color = x, 1, fadeInDuration);
            _currentFadeElement = target;
        
    }

    public void Unselect(HoverElement element)
    {

    }

    bool locked;

    public void Unselect(HoverFadeElement target)
    {
            var rect = target.ElementRectTransform;
            var targetGraphic = rect.GetComponent<Graphic>();

            DOTween.ToAlpha(() => targetGraphic.color, x => targetGraphic.color = x, 0, fadeOutDuration);

            _currentFadeElement = null;
       
    }
}
