/*
 * Two-dimensional picker whose handle follows pointer drags inside a tracker area and reports the
 * local position through ValueChanged. NormalizedValue converts through the tracker in both
 * directions. Setting Value or NormalizedValue moves the handle without raising the event.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace TS.ColorPicker
{
    [RequireComponent(typeof(PointerTrackerArea))]
    public class RectPicker : MonoBehaviour
    {
        public delegate void OnValueChanged(RectPicker sender, Vector2 position);

        [Header("References")] 
        [SerializeField] private RectTransform _handle;
        
        public OnValueChanged ValueChanged;

        private PointerTrackerArea _tracker;

        public Vector2 Value
        {
            get => _handle.transform.localPosition;
            set => _handle.transform.localPosition = value;
        }

        public Vector2 NormalizedValue
        {
            get => _tracker.Normalize(Value);
            // If the tracker is not yet assigned, because Awake has not run, the handle goes to
            // the origin instead.
            set => Value = _tracker ? _tracker.DeNormalize(value) : Vector2.zero;
        }
        
        
        private void Awake()
        {
            _tracker = GetComponent<PointerTrackerArea>();
            // Plain assignment, so any Drag handler already set on the tracker is replaced.
            _tracker.Drag = PointerTrackerArea_Drag;
        }

        private void PointerTrackerArea_Drag(PointerTrackerArea sender, Vector2 position)
        {
            _handle.transform.localPosition = position;
            ValueChanged?.Invoke(this, position);
        }
    }
}
