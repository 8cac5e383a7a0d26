/*
 * Empty Unity MonoBehaviour, declaring no fields or methods of its own.
 */
using UnityEngine;

public class IGAPart : MonoBehaviour
{
}
