using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENObjects
{
    /// <summary>
    /// A profile image choice in the image change window: the image, its button, its loading
    /// indicator, and the ID of the image it shows.
    /// </summary>
    public class TALDERENProfileImageObject : TALDERENDisplayElement
    {
        [SerializeField] private Image profileImage;
        [SerializeField] private Button profileButton;
        [SerializeField] private GameObject loadingProfileImageObject;

        internal Image ProfileImage => profileImage;
        internal Button ProfileButton => profileButton;
        internal GameObject LoadingProfileImageObject => loadingProfileImageObject;
        internal string StoredImageID { get; set; }
    }
}
