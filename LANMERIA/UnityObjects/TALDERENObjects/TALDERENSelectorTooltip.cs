using TMPro;
using UnityEngine;

namespace LANMERIA.UnityObjects.TALDERENObjects
{
    /// <summary>
    /// A tooltip whose message is set from code and shown in its text.
    /// </summary>
    public class TALDERENSelectorTooltip : MonoBehaviour
    {
        [SerializeField] private TMP_Text messageText;

        internal void SetMessage(string message)
        {
            if (messageText)
            {
                messageText.text = message;
            }
        }
    }
}
