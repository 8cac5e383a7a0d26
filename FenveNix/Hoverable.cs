/*
 * Tracks pointer hover over a UI element and raises overridable start and finish callbacks, either
 * at once from the pointer events or after a configurable delay polled in Update. OnPointerEnter
 * and OnPointerExit record the raw pointer state and its timestamps, and Update fires a callback
 * once that raw state has held for long enough. Overrides of OnHoverStart and OnHoverFinished need
 * to call the base, or BeingHovered never changes and Update keeps firing every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Hoverable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Space]
    [Tooltip("Waits for this amount of time when the mouse starts hovering this element in order to trigger the hover")]
    public float hoverStartDelaySeconds = 0.5f;
    [Tooltip("Waits for this amount of time when the mouse ends hovering this element in order to trigger the hover")]
    public float hoverEndDelaySeconds = 0.5f;

    [Header("Hovering Settings")]
    [Tooltip("Setting the delay hover start feedback to true will make the element wait for 'hoverStartDelaySeconds'")]
    public bool delayHoverStartFeedback;
    [Tooltip("Setting the delay hover end feedback to true will make the element wait for 'hoverEndDelaySeconds'")]
    public bool delayHoverEndFeedback;

    /// <summary>
    /// Raw pointer-inside state, set at once by the pointer events; BeingHovered lags behind it
    /// when delays are enabled.
    /// </summary>
    private bool _beingInstantHovered;
    private float _lastHoverStartTime;
    private float _lastHoverEndTime;

    protected bool BeingHovered { get; private set; }

    public virtual void Update()
    {
        if (!delayHoverStartFeedback && !delayHoverEndFeedback)
        {
            return;
        }

        // Example: with a 0.5 s delay, entering at time 10.0 fires OnHoverStart on the first frame
        // where Time.time is at least 10.5. Leaving earlier clears _beingInstantHovered, so
        // nothing fires. The !BeingHovered check stops it from firing every frame.
        if (delayHoverStartFeedback && _beingInstantHovered && !BeingHovered && Time.time - _lastHoverStartTime >= hoverStartDelaySeconds)
        {
            OnHoverStart();
        }

        // Mirror of the start check. Re-entering before the end delay runs out sets
        // _beingInstantHovered back to true, which cancels the pending finish.
        if (delayHoverEndFeedback && !_beingInstantHovered && BeingHovered && Time.time - _lastHoverEndTime >= hoverEndDelaySeconds)
        {
            OnHoverFinished();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _lastHoverStartTime = Time.time;
        _beingInstantHovered = true;

        if (!delayHoverStartFeedback)
        {
            OnHoverStart();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _lastHoverEndTime = Time.time;
        _beingInstantHovered = false;

        if (!delayHoverEndFeedback)
        {
            OnHoverFinished();
        }
    }

    protected virtual void OnHoverStart()
    {
        BeingHovered = true;
    }

    protected virtual void OnHoverFinished()
    {
        BeingHovered = false;
    }
}
