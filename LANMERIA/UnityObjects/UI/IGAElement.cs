using LANMERIA.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.UI
{
    /// <summary>
    /// One item in the IGA wallet grid: its name, image and data, and its import button, styled
    /// from the import or non-import settings.
    /// </summary>
    public class IGAElement : MonoBehaviour
    {
        [SerializeField] private TMP_Text nameText;
        [SerializeField] private Image image;

        [Header("Import Button")]
        [SerializeField] private Image importButtonImage;
        [SerializeField] private TMP_Text importButtonText;
        [SerializeField] private IGAElementSettings settings;

        /// <summary>
        /// Set for an item the game can't use; it is shown with the blocked prefab.
        /// </summary>
        public bool isBlocked;

        private IGAData _data;

        public void SetupElement(string elementName, Sprite sprite, ref IGAData data)
        {
            _data = data;

            if (nameText)
                nameText.text = elementName;

            if (image)
                image.sprite = sprite;
        }

        /// <summary>
        /// Shows the element as imported or not, without touching the wallet.
        /// </summary>
        public void ForceImport(bool imported)
        {
            if (!settings)
                return;

            var elementSettings = imported ? settings.Import : settings.NonImport;

            if (importButtonImage)
            {
                importButtonImage.sprite = elementSettings.BackGroundImage;
                importButtonImage.color = elementSettings.buttonColor;
            }

            if (importButtonText)
            {
                importButtonText.text = elementSettings.text;
                importButtonText.color = elementSettings.textColor;
            }
        }

        public IGAData GetData()
        {
            return _data;
        }
    }
}
