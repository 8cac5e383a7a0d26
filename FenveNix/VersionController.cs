/*
 * Shows the version in a text label at Start, either the string typed into the inspector or, when
 * manual mode is off, the application's version setting.
 */
using System;
using TMPro;
using UnityEngine;

public class VersionController : MonoBehaviour
{
    [Tooltip("Using Manual version , we need to increase the version number here when we do another build")]
    [SerializeField] private bool useManualVersion;
    [SerializeField] private string version;
    [SerializeField] private TextMeshProUGUI versionTxt;

    void Start()
    {
        if (!useManualVersion)
        {
            version = Application.version;
        }
        versionTxt.text = "Version " + version;
    }

}
