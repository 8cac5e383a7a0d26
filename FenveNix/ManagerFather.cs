using UnityEngine;

/// <summary>
/// Base type handed to behaviours through SetIGADependencies; it currently carries no state of its
/// own.
/// </summary>
public class ManagerFather : MonoBehaviour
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
