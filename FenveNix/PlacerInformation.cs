/*
 * Holds one WeaponPosition transform for other components to read.
 */
using UnityEngine;
public class PlacerInformation : MonoBehaviour
{
    public Transform WeaponPosition;
}
