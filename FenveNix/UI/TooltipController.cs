/*
 * Shows one shared tooltip beside the hovered TooltipElement. DisplayTooltip places the tooltip at
 * the element's world position plus offset, sets its text and fades the canvas group in. It then
 * starts a coroutine that, at the end of the frame, shifts the tooltip if its first child crosses
 * the right or top edge of the screen. Start stores the static instance used by the static calls
 * and hides the tooltip.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;

namespace FenveNix.UI
{
    public class TooltipController : MonoBehaviour
    {
        /// <summary>
        /// TooltipElement writes its own offset here before each display.
        /// </summary>
        [Space] public static TooltipController _instance;

        public float fadeOutDuration = 0.1f;

        public float fadeInDuration = 0.1f;

        public Vector2 offset = new Vector2(0f, 20f);

        private CanvasGroup _canvasGroup;

        private TMP_Text _text;

        private TooltipElement _currentTooltipElement;

        private Vector3 _tempOffset;

        private void Start()
        {
            _instance = this;

            _canvasGroup = GetComponent<CanvasGroup>();
            
            if (!_canvasGroup)
            {
                Debug.LogError("Couldn't find the canvas group for the hover tooltip!", gameObject);
            }

            _text = GetComponentInChildren<TMP_Text>();
            
            if (!_text)
            {
                Debug.LogError("Couldn't find the text for the tooltip controller!", gameObject);
            }
            
            _canvasGroup.alpha = 0f;
        }

        public static void DisplayTooltip(TooltipElement element)
        {
            RectTransform root = (RectTransform)_instance.transform;
            RectTransform rect = element.ElementRectTransform;
            Rect canvasRect = rect.rect;
            Vector3 dest = rect.position;

            // The offset is added in world units, so the gap depends on the canvas scale.
            root.position = dest + (Vector3)_instance.offset;
            
            _instance._text.text = element.tooltipMessage;

            DOTween
                .To(() => _instance._canvasGroup.alpha, x => _instance._canvasGroup.alpha = x, 1f,
                    _instance.fadeInDuration);

            _instance._currentTooltipElement = element;

            _instance.StartCoroutine(_instance.AfterDisplayRoutine());
        }

        private System.Collections.IEnumerator AfterDisplayRoutine()
        {
            // Waits until the end of the frame so the corners are measured after this frame's
            // updates, with the new text in place.
            yield return new WaitForEndOfFrame();
            
            if (!_currentTooltipElement)
            {
                yield return null;
            }

            if (CalculateBoundaries())
            {
                RectTransform root = (RectTransform)_instance.transform;
                root.position += _tempOffset;
            }
        }

        public static void HideTooltip(TooltipElement element)
        {
            DOTween
                .To(() => _instance._canvasGroup.alpha, x => _instance._canvasGroup.alpha = x, 0f,
                    _instance.fadeOutDuration);

            // Only fades the tooltip out; its position and text stay until the next display.
            _instance._currentTooltipElement = null;
        }

        /// <summary>
        /// Reused buffer for GetWorldCorners, so no array is allocated per check.
        /// </summary>
        private Vector3[] _corners = new Vector3[4];

        /// <summary>
        /// Converts the first child's world corners to screen points with a null camera. Past the
        /// right edge it shifts left by the child's width; past only the top it shifts down by the
        /// height and right by 20; past both, it shifts left by the width and down by the height.
        /// For example, a 200 by 50 tooltip past only the top moves by (20, -50). Returns true when
        /// a shift is needed.
        /// </summary>
        private bool CalculateBoundaries()
        {
            RectTransform transform = (RectTransform)_instance.transform.GetChild(0).transform;
            
            transform.GetWorldCorners(_corners);
            bool needsFlipY = System.Linq.Enumerable.Any(_corners, corner => RectTransformUtility.WorldToScreenPoint(null, corner).y > Screen.height);
            bool needsFlipX = System.Linq.Enumerable.Any(_corners, corner => RectTransformUtility.WorldToScreenPoint(null, corner).x > Screen.width);
            Rect myRect = transform.rect;
            _tempOffset = new Vector3((needsFlipX ? -myRect.width : needsFlipY ? 20f : 0f), needsFlipY ? -myRect.height : 0f);
            return (needsFlipY || needsFlipX);
        }
    }
}
