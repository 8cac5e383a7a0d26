/*
 * Keeps a static reference to the first CursorManager that wakes, together with a serialized set
 * of cursor types and a size multiplier.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    [SerializeField ]private ScriptableObjects.CursorTypes types;
    public static CursorManager instance;

    public float CursorSizeReductionMultiplier = 5;
    private void Awake()
    {
        // Later copies leave instance untouched and stay alive.
        if (instance == null)
        {
            instance = this;
        }
    }
    // Start is called before the first frame update
    void Start()
    {

    }
    public static void SetCursor(CursorStates state)
    {
    }

    private void ChangeCursor(Texture2D cursorImage)
    {
    }
}
