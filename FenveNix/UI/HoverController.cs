/*
 * Moves one shared hover outline onto whichever HoverElement is hovered, and fades
 * HoverFadeElement graphics in and out. Start stores this component in a static field that every
 * static SetSelected and Unselect call uses, so those calls need Start to have run. SetSelected
 * places and sizes the outline on the target and fades the canvas group in, while Unselect returns
 * it to rootTransform and fades it out. Every frame, Update releases an element that has gone
 * inactive and forwards hover enter and exit to HoverInformation entries. When the static
 * LockElement flag is set, the next select or unselect is passed on to hoverElementlock and the
 * flag is cleared.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FenveNix.UI
{
    /// <summary>
    /// The hover controller is being controlled through callbacks from <see cref="HoverElement"/>
    /// It contains information about how the off screen hover unit should behave.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class HoverController : MonoBehaviour
    {
        /// <summary>
        /// The canvas where the hover controller is located in.
        /// </summary>
        public RectTransform rootTransform;
        
        /// <summary>
        /// The hover object image. This is what follows the <see cref="HoverElement"/>
        /// </summary>
        [Space]
        public Image hoverObjectImage;

        [Tooltip("Time in seconds that it takes the hover target to move between two selected elements")]
        public float lerpTimeBetweenSelections = 0.1f;
        public float fadeOutDuration = 0.1f;
        public float fadeInDuration = 0.1f;

        [Space]
        public Vector2 defaultMargin = Vector2.one * 10f;
        [Space]
        public Color defaultHoverOutlineColor = Color.blue;

        /// <summary>
        /// Set by the last HoverController to run Start; all static methods act on this instance
        /// only.
        /// </summary>
        private static HoverController _instance;

        private CanvasGroup _canvasGroup;

        /// <summary>
        /// public lock components 
        /// </summary>
        public HoverControllerLock hoverElementlock;

        /// <summary>
        /// The element the outline is on now; it is null after any Unselect.
        /// </summary>
        private HoverElement _currentHoverElement;

        /// <summary>
        /// The element whose HoverInformation entry was last told it is hovered. Each frame it is
        /// compared against the current element.
        /// </summary>
        private HoverElement _lastHoverElement;

        private HoverFadeElement _currentFadeElement;

        /// <summary>
        /// One-shot flag that each SetSelected or Unselect overload clears after using it.
        /// </summary>
        public static bool LockElement;

        private void Start()
        {
            _instance = this;

            _canvasGroup = GetComponent<CanvasGroup>();
            
            if (!_canvasGroup)
            {
                Debug.LogError("Couldn't find the canvas group for the hover controller!", gameObject);
            }
            
            // Starts invisible, and SetSelected fades it in.
            _canvasGroup.alpha = 0f;

            if (!hoverObjectImage)
            {
                Debug.LogError("There's no hover object image! This is a requirement", gameObject);
            }
        }

        private void Update()
        {
            if (_currentHoverElement)
            {
                // Releases the outline when the hovered element is no longer active in the
                // hierarchy, for example when its panel is hidden while the pointer is still over
                // it.
                if (!_currentHoverElement.gameObject.activeInHierarchy)
                {
                    Unselect(_currentHoverElement);
                }
            }

            try
            {
                if (_currentHoverElement != null)
                {
                    if (_currentHoverElement.gameObject)
                    {
                    }
                }
            }
            catch (MissingReferenceException e)
            {
                Unselect(_currentHoverElement);
            }
            // Runs after any unselect above, so exit notices go out in the same frame.
            SetHoverInfoInHierarchyEntryElement();
        }

        /// <summary>
        /// Sends hover notices to HoverInformation, using its entry if set and otherwise its
        /// objEntry. When a current element has HoverInformation, the last one gets
        /// NotHoverThisEntry and the current one gets IsHoverThisEntry. This happens every frame,
        /// so an element that stays hovered receives both calls each frame. When nothing is
        /// current, the last element gets NotHoverThisEntry. A current element without
        /// HoverInformation leaves _lastHoverElement untouched.
        /// </summary>
        private void SetHoverInfoInHierarchyEntryElement()
        {
            if(_currentHoverElement != null)
            {
                if (_currentHoverElement.gameObject.GetComponent<HoverInformation>() != null)
                {
                    // First hovered element after none, so only the enter notice is sent.
                    if (_lastHoverElement == null)
                    {
                        _lastHoverElement = _currentHoverElement;
                        if (_currentHoverElement.GetComponent<HoverInformation>().entry != null)
                        {
                            _currentHoverElement.GetComponent<HoverInformation>().entry.IsHoverThisEntry(); 
                        }else if (_currentHoverElement.GetComponent<HoverInformation>().objEntry != null)
                        {
                            _currentHoverElement.GetComponent<HoverInformation>().objEntry.IsHoverThisEntry();
                        }
                    }
                    else
                    {
                        if (_lastHoverElement.GetComponent<HoverInformation>().entry != null)
                        {
                            _lastHoverElement.GetComponent<HoverInformation>().entry.NotHoverThisEntry();
                        }else if (_lastHoverElement.GetComponent<HoverInformation>().objEntry != null)
                        {
                            _lastHoverElement.GetComponent<HoverInformation>().objEntry.NotHoverThisEntry();
                        }
                        _lastHoverElement = _currentHoverElement;
                        if (_currentHoverElement.GetComponent<HoverInformation>().entry != null)
                        {
                            _currentHoverElement.GetComponent<HoverInformation>().entry.IsHoverThisEntry();   
                        }else if (_currentHoverElement.GetComponent<HoverInformation>().objEntry != null)
                        {
                            _currentHoverElement.GetComponent<HoverInformation>().objEntry.IsHoverThisEntry();   
                        }
                    }
                }
            }
            else if (_lastHoverElement != null && _lastHoverElement.gameObject.GetComponent<HoverInformation>() != null)
            {
                if (_lastHoverElement.GetComponent<HoverInformation>().entry != null)
                {
                    _lastHoverElement.GetComponent<HoverInformation>().entry.NotHoverThisEntry();
                }
                else if (_lastHoverElement.GetComponent<HoverInformation>().objEntry != null)
                {
                    _lastHoverElement.GetComponent<HoverInformation>().objEntry.NotHoverThisEntry();
                }

                // Cleared so the exit notice is sent only once.
                _lastHoverElement = null;
            }
        }


        /// <summary>
        /// Called by hoverable objects to show the hover object on them.
        /// </summary>
        /// <param name="element"></param>
        public static void SetSelected(HoverElement element, bool instantSelection = false)
        {
            // Throws if no instance has run Start. Pivot and rotation are copied at once; only
            // position and size are tweened below.
            RectTransform hover = (RectTransform)_instance.transform;
            RectTransform destRect = element.ElementRectTransform;
            hover.pivot = destRect.pivot;
            hover.rotation = destRect.rotation;

            // Instant mode parents the outline to the target and fills it exactly. Otherwise
            // position and size are tweened over lerpTimeBetweenSelections, and the outline is
            // parented only when the move completes, keeping its world position.
            if (instantSelection)
            {
                hover.SetParent(destRect.transform, false);
                hover.anchoredPosition = Vector2.zero;
                hover.sizeDelta = destRect.rect.size;
            }
            else
            {
                DOTween
                    .To(() => hover.position, x => hover.position = x, destRect.position,
                        _instance.lerpTimeBetweenSelections)
                    .OnComplete(() => { hover.SetParent(destRect.transform, true); });

                DOTween.To(() => hover.sizeDelta, x => hover.sizeDelta = x, destRect.rect.size,
                    _instance.lerpTimeBetweenSelections);
            }

            // Fades in from whatever alpha the canvas group currently has.
            DOTween
                .To(() => _instance._canvasGroup.alpha, x => _instance._canvasGroup.alpha = x, 1f,
                    _instance.fadeInDuration);

            // offsetMin becomes -margin and offsetMax becomes +margin, so with stretched anchors
            // the image extends past the element on every side. For example, the default (10, 10)
            // makes it 20 units wider and taller.
            Vector2 margin = element.overrideMargin ? element.margin : _instance.defaultMargin;
            _instance.hoverObjectImage.rectTransform.offsetMin = margin * -1f;
            _instance.hoverObjectImage.rectTransform.offsetMax = margin;

            _instance.hoverObjectImage.color = element.overrideHoverOutlineColor
                ? element.hoverOutlineColor
                : _instance.defaultHoverOutlineColor;

            _instance._currentHoverElement = element;
            
            if (LockElement)
            {
                _instance.hoverElementlock.SetSelected(element);
                LockElement = false;
            }
        }

        /// <summary>
        /// Fades the target's own Graphic to full alpha rather than moving the shared outline. The
        /// Graphic must sit on ElementRectTransform.
        /// </summary>
        public static void SetSelected(HoverFadeElement target, bool instantSelection = false)
        {
            RectTransform destRect = target.ElementRectTransform;
            Graphic targetGraphic = destRect.GetComponent<Graphic>();

            DOTween.ToAlpha(() => targetGraphic.color, x => targetGraphic.color = x, 1f, _instance.fadeInDuration);

            _instance._currentFadeElement = target;
            if (LockElement)
            {
                _instance.hoverElementlock.SetSelected(target);
                LockElement = false;
            }
        }

        /// <summary>
        /// Called by hoverable objects to hide the hover object again.
        /// </summary>
        /// <param name="element"></param>
        public static void Unselect(HoverElement element)
        {
            ((RectTransform)_instance.transform).SetParent(_instance.rootTransform, true);

            DOTween
                .To(() => _instance._canvasGroup.alpha, x => _instance._canvasGroup.alpha = x, 0f,
                    _instance.fadeOutDuration);

            // Clears the current element no matter which element asked to be unselected, since
            // element is only used for the lock.
            _instance._currentHoverElement = null;
            
            if (LockElement)
            {
                _instance.hoverElementlock.Unselect(element);
                LockElement = false;
            }
        }

        public static void Unselect(HoverFadeElement target)
        {
            RectTransform destRect = target.ElementRectTransform;
            Graphic targetGraphic = destRect.GetComponent<Graphic>();

            // Mirrors the fade-in of the HoverFadeElement overload of SetSelected, fading to zero
            // alpha.
            DOTween.ToAlpha(() => targetGraphic.color, x => targetGraphic.color = x, 0f, _instance.fadeOutDuration);
            _instance._currentFadeElement = null;
            
            if (LockElement)
            {
                _instance.hoverElementlock.Unselect(target);
                LockElement = false;
            }
        }
    }
}
