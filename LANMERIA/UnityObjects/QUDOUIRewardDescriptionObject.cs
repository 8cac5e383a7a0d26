/*
 * Fills the text and image parts of one reward description panel from the values passed to
 * SetValues. Text fields not assigned in the Inspector are skipped.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects
{
    public class QUDOUIRewardDescriptionObject : LANMERIA.UnityObjects.TALDERENObjects.TALDERENDisplayElement
    {
        public Image DescriptionImage;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI SubtitleText;
        public TextMeshProUGUI PointsLabelText;
        public TextMeshProUGUI PointsText;
        public TextMeshProUGUI DateText;
        public void SetValues(Sprite sprite, string title, string subtitle, string pointsLabel, string points, string date)
        {
            // A null sprite leaves the image that is already shown in place rather than clearing
            // it. Each text assignment below is also skipped when its field is unassigned, so a
            // partial panel layout still works.
            if(sprite != null)
                DescriptionImage.sprite = sprite;
            
            if(TitleText != null)
                TitleText.text = title;

            if (SubtitleText != null)
                SubtitleText.text = subtitle;

            if (PointsText != null)
                PointsText.text = points;

            if (PointsLabelText != null)
                PointsLabelText.text = pointsLabel;

            if(DateText != null)
                DateText.text = date;            
        }
    }
}
