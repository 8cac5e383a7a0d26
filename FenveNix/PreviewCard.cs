/*
 * Empty component base for preview cards, so one list can hold both number and word cards.
 */
using UnityEngine;

public class PreviewCard : MonoBehaviour
{
}
