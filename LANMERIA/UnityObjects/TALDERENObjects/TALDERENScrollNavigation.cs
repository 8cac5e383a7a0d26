using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENObjects
{
    /// <summary>
    /// Put on a list's content area: where focus goes when it leaves the list past an edge.
    /// </summary>
    public class TALDERENScrollNavigation : MonoBehaviour
    {
        [SerializeField] private Navigation navigation;

        internal Navigation Navigation => navigation;
    }
}
