/*
 * An editable asset pairing two ElementSettings, named Import and NonImport, which are listed
 * under a button settings header in the inspector.
 */
using UnityEngine;

namespace LANMERIA.UnityObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ElementSettings", menuName = "TALDEREN/IGAElementSettings", order = 0)]
    public class IGAElementSettings : ScriptableObject
    {
        [Header("Button Settings")]
        public ElementSettings Import;
        public ElementSettings NonImport;
    }
}
