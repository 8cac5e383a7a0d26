/*
 * Holds references to a loading image and a message text for other code to fill in.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FenveNix.UI
{
    public class LoadingObject : MonoBehaviour
    {
        public Image loadingImage;
        public TMP_Text loadingMessage;
    }
}
