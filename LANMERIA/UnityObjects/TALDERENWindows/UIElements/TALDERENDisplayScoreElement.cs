/*
 * Inspector-wired view for one score row that holds its rank text, profile and reward images,
 * username and points labels and a loading object, exposing them read-only to internal code that
 * fills the row.
 */
using LANMERIA.UnityObjects.TALDERENObjects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.UIElements
{
    public class TALDERENDisplayScoreElement : TALDERENDisplayElement
    {
        [SerializeField] private TMP_Text atNumberText;
        [SerializeField] private Image profileImage;
        [SerializeField] private TMP_Text usernameText;
        [SerializeField] private TMP_Text pointsText;
        [SerializeField] private Image rewardImage;
        [SerializeField] private GameObject loadingObject;

        /// <summary>
        /// These getters return the serialized references unchanged, so an unassigned field reads
        /// as null.
        /// </summary>
        internal TMP_Text AtNumberText => atNumberText;
        internal Image ProfileImage => profileImage;
        internal TMP_Text UsernameText => usernameText;
        internal TMP_Text PointsText => pointsText;
        internal Image RewardImage => rewardImage;
        internal GameObject LoadingObject => loadingObject;
    }
}
