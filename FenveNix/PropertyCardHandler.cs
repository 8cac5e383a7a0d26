using UnityEngine;

/// <summary>
/// An empty component with no state and no behaviour.
/// </summary>
public class PropertyCardHandler : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
