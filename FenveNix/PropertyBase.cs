/*
 * Holds the text labels for one property's name and total points.
 */
using TMPro;
using UnityEngine;

public class PropertyBase : MonoBehaviour
{
    public TMP_Text propertyLabel;
    public TMP_Text totalPoints;
}
