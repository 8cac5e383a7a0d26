/*
 * Holds references to one model entry's label, preview image, button and selection border.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ModelDisplayElement : MonoBehaviour
{
    public TMP_Text nameLabel;
    public Image    image;
    public Button   button;

    public GameObject BorderRef;
}
