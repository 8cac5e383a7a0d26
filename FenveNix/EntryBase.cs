/*
 * Empty MonoBehaviour base class with no fields or behaviour of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class EntryBase : MonoBehaviour
{
    
}
