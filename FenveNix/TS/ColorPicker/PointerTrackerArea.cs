/*
 * Turns pointer presses and drags on a UI rect into positions in the rect's local space, and
 * converts between those positions and 0 to 1 fractions. OnPointerDown and OnDrag both go through
 * Track, so a click jumps straight to a position and a drag follows it from there.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TS.ColorPicker
{
    /// <summary>
    /// Tracks the pointer pressed or dragged over this rect and reports its local position, kept
    /// inside the rect; positions convert to and from 0 to 1 across the rect.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class PointerTrackerArea : MonoBehaviour, IPointerDownHandler, IDragHandler
    {
        public delegate void OnDragged(PointerTrackerArea sender, Vector2 position);

        public OnDragged Drag;

        private RectTransform RectTransform => (RectTransform)transform;

        public void OnPointerDown(PointerEventData eventData) => Track(eventData);

        public void OnDrag(PointerEventData eventData) => Track(eventData);

        private void Track(PointerEventData eventData)
        {
            Rect rect = RectTransform.rect;
            Vector2 local = transform.InverseTransformPoint(eventData.position);
            // A pointer outside the rect reports the nearest edge, so dragging past the border
            // pins the position at its limit.
            local.x = Mathf.Clamp(local.x, rect.xMin, rect.xMax);
            local.y = Mathf.Clamp(local.y, rect.yMin, rect.yMax);
            Drag?.Invoke(this, local);
        }

        public Vector2 Normalize(Vector2 position)
        {
            Rect rect = RectTransform.rect;
            // Mathf.InverseLerp clamps to 0..1 and returns 0 when the rect has no width or height;
            // with xMin -50 and xMax 50, x 25 gives 0.75.
            return new Vector2(Mathf.InverseLerp(rect.xMin, rect.xMax, position.x), Mathf.InverseLerp(rect.yMin, rect.yMax, position.y));
        }

        public Vector2 DeNormalize(Vector2 normalized)
        {
            Rect rect = RectTransform.rect;
            // On that rect, 0.75 maps back to x 25.
            return new Vector2(Mathf.Lerp(rect.xMin, rect.xMax, normalized.x), Mathf.Lerp(rect.yMin, rect.yMax, normalized.y));
        }
    }
}
