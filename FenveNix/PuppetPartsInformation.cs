/*
 * Empty MonoBehaviour base; WeaponPuppetParts derives from it.
 */
using UnityEngine;
using UnityEngine.Events;

public class PuppetPartsInformation : MonoBehaviour
{
    
}
