/*
 * Destroys its object TimeToDisapear seconds after it starts, three by default.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour
{
    [SerializeField] private float TimeToDisapear = 3f;
    private void Start()
    {
        Destroy(gameObject, TimeToDisapear);
        
    }
}
