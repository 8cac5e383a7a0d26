/*
 * Opens the serialized OpenLink URL when a click on this TextMeshPro text lands on a link tag
 * whose ID is exactly "LINK"; clicks on plain text or on links with any other ID do nothing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    [RequireComponent(typeof(TMP_Text))]
    class TALDERENLinkTextClickHandler : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private string OpenLink;
        private TMP_Text tmp;

        private void Awake()
        {
            tmp = GetComponent<TMP_Text>();
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            // Returns -1 when no link is under the pointer; pressEventCamera is null for a Screen
            // Space Overlay canvas, which the TMP utility accepts.
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(tmp, eventData.position, eventData.pressEventCamera);
            if (linkIndex != -1)
            {
                TMP_LinkInfo linkInfo = tmp.textInfo.linkInfo[linkIndex];

                string id = linkInfo.GetLinkID();
                string text = linkInfo.GetLinkText();

                if (id == "LINK")
                {
                    Application.OpenURL(OpenLink);
                }
            }
        }
    }
}
