using UnityEngine;

/// <summary>
/// Holds no logic; the component only marks its object.
/// </summary>
public class EditorHierarchy : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }
}
