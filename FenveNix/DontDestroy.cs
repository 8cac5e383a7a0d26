/*
 * Marks its own GameObject to survive scene loads, so it remains after a single-mode scene change.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
