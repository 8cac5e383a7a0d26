using UnityEngine;

/// <summary>
/// Creatable asset holding three floats under the hold-button header: a start speed, a maximum
/// speed and the time to reach the maximum.
/// </summary>
[CreateAssetMenu(fileName = "Garage Settings", menuName = "Garage Settings", order = 1)]
public class GarageSettings : ScriptableObject
{
    [Header("Button Hold Button")]
    public float inicialSpeed = 1;
    public float maxSpeed = 20;
    public float timeToMax = 5;

   
}
