/*
 * Holds the model GameObject that a dropdown option refers to, set by SelectorDropdowOption.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectorHoverInfo : MonoBehaviour
{
    public GameObject AttachedGameobjectInfo;

}
