/*
 * Polls Unity's Input in Update and turns key and mouse presses into UnityEvents that other code
 * subscribes to. The held state of Shift and Control is also exposed as public fields that others
 * can read. Awake sets the static instance, so the most recently awakened one is the one reached
 * through it.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Turns keyboard and mouse input into the editor's shortcut events, once per frame.
/// </summary>
public class InteractionManager : MonoBehaviour
{
    public static InteractionManager instance;

    /// <summary>
    /// Seconds, compared against unscaled time, so a changed time scale does not stretch the
    /// double-click window.
    /// </summary>
    [SerializeField] private float doubleClickTime = 0.3f;

    public UnityEvent OnPressQ = new UnityEvent();
    public UnityEvent OnPressW = new UnityEvent();
    public UnityEvent OnPressE = new UnityEvent();
    public UnityEvent OnPressR = new UnityEvent();
    public UnityEvent OnPressDelete = new UnityEvent();
    public UnityEvent OnPressControlA = new UnityEvent();
    public UnityEvent OnPressShiftClick = new UnityEvent();
    public UnityEvent OnPressControlClick = new UnityEvent();
    public UnityEvent OnPressLeftMouse_OneClick = new UnityEvent();
    public UnityEvent OnPressLeftMouse_TwoClick = new UnityEvent();
    public UnityEvent<bool> OnRightClickUI = new UnityEvent<bool>();

    /// <summary>
    /// Left Shift held this frame.
    /// </summary>
    public bool PressLeftShift;
    /// <summary>
    /// Either Control key held this frame.
    /// </summary>
    public bool PressControlShift;

    /// <summary>
    /// Negative infinity makes the gap to the very first click infinite, so that click is always a
    /// single click.
    /// </summary>
    private float _lastClickTime = float.NegativeInfinity;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        // Both flags are read before the key and mouse checks below, so Ctrl+A and the modifier
        // clicks use this frame's state.
        PressLeftShift = Input.GetKey(KeyCode.LeftShift);
        PressControlShift = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);

        if (Input.GetKeyDown(KeyCode.Q)) OnPressQ.Invoke();
        if (Input.GetKeyDown(KeyCode.W)) OnPressW.Invoke();
        if (Input.GetKeyDown(KeyCode.E)) OnPressE.Invoke();
        if (Input.GetKeyDown(KeyCode.R)) OnPressR.Invoke();
        if (Input.GetKeyDown(KeyCode.Delete)) OnPressDelete.Invoke();
        if (PressControlShift && Input.GetKeyDown(KeyCode.A)) OnPressControlA.Invoke();

        if (Input.GetMouseButtonDown(0))
        {
            // Modifier clicks fire in addition to the single or double click event, not instead of
            // it.
            if (PressLeftShift) OnPressShiftClick.Invoke();
            if (PressControlShift) OnPressControlClick.Invoke();

            // A second click soon after the first is a double click; a third starts over.
            if (Time.unscaledTime - _lastClickTime <= doubleClickTime)
            {
                _lastClickTime = float.NegativeInfinity;
                OnPressLeftMouse_TwoClick.Invoke();
            }
            else
            {
                _lastClickTime = Time.unscaledTime;
                OnPressLeftMouse_OneClick.Invoke();
            }
        }

        // Only a press raises this event, and it always passes true.
        if (Input.GetMouseButtonDown(1)) OnRightClickUI.Invoke(true);
    }
}
