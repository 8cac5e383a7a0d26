/*
 * Asset holding the UI skin for the SimpleFileBrowser file picker and a list of quick link
 * entries.
 */
using System.Collections.Generic;
using SimpleFileBrowser;
using UnityEngine;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "TALDERENAppSettings", menuName = "FenveNix/TALDERENAppSettings", order = 0)]
    public class TALDERENAppSettings : ScriptableObject
    {
        public UISkin FilepickerUISkin;

        public List<SimpleFileBrowserQuickLink> QuickLinks;
    }
}
