using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// The HoldButtonAction script is a tool for Unity to create buttons with a “hold and repeat” behavior.
/// It can be used in mobile games, where a player can maintain a button pressed to perform a continuous action.
/// </summary>
public class HoldButtonAction : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public GarageSettings settings;

    // Define the action to be repeated, using a UnityEvent.
    public UnityEvent onHoldAction = new UnityEvent();

    // Current speed of the action repetition.
    private float currentSpeed;

    // Time elapsed since the player started holding the button.
    private float time;

    // Check if the player is holding down the button.
    private bool isHolding = false;

    // Interval between each action based on speed.
    private float actionInterval;

    // Controls the time elapsed between each action.
    private float actionTimer;

    // Initialization.
    private void Start()
    {
        // Set the current speed and the action interval.
        // Initialize the action timer.
        currentSpeed = settings.inicialSpeed;
        // A zero inicialSpeed would make the interval infinite, so the action would never fire.
        actionInterval = 1f / settings.inicialSpeed;
        actionTimer = 0f;
    }

    // Called every frame.
    private void Update()
    {
        // If the player is holding the button and the onHoldAction is not null:
        if (isHolding && onHoldAction != null)
        {
            // Increase the time elapsed since starting to hold.
            time += Time.deltaTime;

            // Calculate the current speed based on the time held.
            // The current speed increases progressively up to the maximum speed.
            currentSpeed = Mathf.Lerp(settings.inicialSpeed, settings.maxSpeed, time / settings.timeToMax);
            // Lerp already clamps t to 1, so this mainly guards against a maxSpeed below
            // inicialSpeed being passed through.
            if (currentSpeed > settings.maxSpeed)
            {
                currentSpeed = settings.maxSpeed;
            }

            // Recalculate the action interval based on the current speed.
            actionInterval = 1f / currentSpeed;

            // Increase the action timer.
            actionTimer += Time.deltaTime;

            // If the action timer exceeds the action interval, perform the action.
            if (actionTimer >= actionInterval)
            {
                // The timer resets to zero rather than subtracting the interval, so at most one
                // action fires per frame. For example, at speed 10 the interval is 0.1 s and the
                // first action fires about 0.1 s after the press.
                onHoldAction.Invoke();
                actionTimer = 0f;
            }
        }
        else
        {
            // If the player is not holding the button, reset all variables.
            time = 0f;
            // Releasing restores the initial speed, so the next hold starts slowly again.
            currentSpeed = settings.inicialSpeed;
            actionInterval = 1f / settings.inicialSpeed;
            actionTimer = 0f;
        }
    }

    // When the player presses the button.
    public void OnPointerDown(PointerEventData eventData) => isHolding = true;

    // When the player releases the button.
    public void OnPointerUp(PointerEventData eventData) => isHolding = false;
}
