/*
 * Quick link entry pairing a display name and icon with a special folder and an added path.
 */
using System;
using UnityEngine;

namespace ScriptableObjects
{
    [Serializable]
    public struct SimpleFileBrowserQuickLink
    {
        public string Name;
        public Environment.SpecialFolder path;
        public string AditionalPath;
        public Sprite icon;
    }
}
