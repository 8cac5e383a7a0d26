/*
 * Writes a fixed version string into the assigned text at Start, and does nothing if no text
 * object is set.
 */
using TMPro;
using UnityEngine;

public class TALDERENVersion : MonoBehaviour
{
    [SerializeField] private TMP_Text VersionText;
    [SerializeField] private GameObject OutdatedMessage;

    private void Start()
    {
        if (VersionText == null)
            return;

        VersionText.text = "0.9.8.1";
    }
    
    private void OnEnable()
    {
    }
}
