/*
 * Unity component carrying a single public integer that defaults to 12.
 */
using UnityEngine;

public class ColapseValue : MonoBehaviour
{
    public int NextColapseSpaceValue = 12;
}
