/*
 * Holds one list entry's title text, image sprite and asset data, all set together by SetupElement
 * from the list that creates it.
 */
using LANMERIA;
using LANMERIA.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NFTSDK.UI
{
    public class NFTElement : MonoBehaviour
    {
        [SerializeField] TMP_Text title;
        [SerializeField] Image image;

        private IGAData _igaData;

        public void SetupElement(string nodeTitle, Sprite nodeSprite, IGAData igaData)
        {
            this.title.text = nodeTitle;
            this.image.sprite = nodeSprite;
            this._igaData = igaData;
        }
    }
}
