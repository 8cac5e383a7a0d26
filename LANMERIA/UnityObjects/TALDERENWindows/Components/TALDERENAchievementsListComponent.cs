/*
 * Lists all of the game's achievements: the player's earned ones come first, newest first,
 * followed by those not yet earned in greyed-out colors. A user update passes the player's
 * unlocked achievements to FillList. FillList sorts them, appends every game achievement whose
 * Alias is not among them, and fills the pooled rows through TALDERENUtils.FillWithObjects. An
 * entry counts as unearned when its LastEarned string equals the text of the default DateTime. The
 * see-all button opens the achievements page of the site for this app.
 */
using LANMERIA.Configurations;
using LANMERIA.Users;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    public class TALDERENAchievementsListComponent : TALDERENListComponent<QUDOUIRewardDescriptionObject, AchievementData>
    {
        [Space(10)]
        [Header("Colors")]
        [SerializeField] private bool applyColor = true;
        /// <summary>
        /// Applied to the title, points label and points of unearned rows whatever applyColor is
        /// set to.
        /// </summary>
        [SerializeField] private Color greyedOutColor = new Color32(178, 178, 178, 255);
        [SerializeField] private Color pointsLabelColor = new Color32(252, 217, 2, 255);
        [Header("LIGHT THEME")]
        [SerializeField] private Color pointsColorLight = new Color32(000, 000, 000, 255);
        [Header("DARK THEME")]
        [SerializeField] private Color pointsColorDark = new Color32(250, 250, 250, 255);

        #region base methods overrides

        public override void OnComponentAddListeners()
        {
            base.OnComponentAddListeners();
            seeAllButton.onClick.AddListener(() =>
            {
                var appName = TALDERENConfigurations.Instance.AppName;
                // Every "/api" is removed from the host, so the link is RequestStarter + host +
                // "/?game=" + AppName + "&achievements=true" on the site rather than on the API
                // path.
                var host = TALDERENConfigurations.Instance.CurrentHost.Replace("/api", "");
                var requestStarter = TALDERENConfigurations.Instance.RequestStarter;
                    
                TALDERENUtils.OpenURL(requestStarter + host + "/?game=" + appName + "&achievements=true");
            });
        }

        public override void OnComponentRemoveListeners()
        {
            base.OnComponentRemoveListeners();
            seeAllButton.onClick.RemoveAllListeners();
        }
        
        public override void OnComponentUserUpdate(TALDERENUser user)
        {
            base.OnComponentUserUpdate(user);
            FillList(user.AchievementsUnlocked);
        }

        #endregion
        
        protected override void FillList(List<AchievementData> playerAchievements)
        {
            
            // All user achievements will be a join List from user achievements and empty achievements 
            List<AchievementData> allAchievements = new List<AchievementData>();
            // Copies the entries into a new list, so sorting and appending leave the user's own
            // list unchanged.
            allAchievements.AddRange(playerAchievements);
            
            // we want the player achievements to be at the beginning, so we ordered them by date.
            allAchievements.Sort((a, b) =>
                DateTime.Parse(b.LastEarned).CompareTo(DateTime.Parse(a.LastEarned)));

            // Get empty achievements
            var emptyAchievements = TALDERENGame.Achievements.Where(gameAchievement =>
            {
                // List.Find returns the type's default when nothing matches, so equality with
                // default(AchievementData) means the player has no entry for this alias.
                var findAchievement = allAchievements.Find(ach => ach.Alias == gameAchievement.Alias);
                return findAchievement.Equals(default(AchievementData));
            });
            
            // Add empty achievements in to the final achievements collection
            foreach (var achievement in emptyAchievements)
            {
                allAchievements.Add((AchievementData)achievement);
            }

            base.FillList(allAchievements);
            
            TALDERENUtils.FillWithObjects(allAchievements, ListObjects, listObject, listContentArea, 0, (container, achievement) =>
            {
                // The earned time is converted to local time and shown as a short date in the
                // current culture.
                var val = DateTime.Parse(achievement.LastEarned).ToLocalTime();

                var strActivityDateTime = val.ToString("d", CultureInfo.CurrentCulture);

                // Unearned entries carry the default DateTime as text; these rows show the
                // description image and the greyed colors, and they show no date.
                if (achievement.LastEarned == default(DateTime).ToString())
                {
                    if (container.DescriptionImage) container.DescriptionImage.gameObject.SetActive(true);
                    container.TitleText.color = greyedOutColor;
                    container.PointsLabelText.color = greyedOutColor;
                    container.PointsText.color = greyedOutColor;
                    strActivityDateTime = "";
                }
                else
                {
                    if (container.DescriptionImage) container.DescriptionImage.gameObject.SetActive(false);
                    // With applyColor off, earned rows keep whatever colors their container
                    // already has.
                    if (applyColor)
                    {
                        container.TitleText.color = container.PointsText.color =
                            QUDOUI.CurrentUITheme == QUDOUI.UITheme.LIGHT ? pointsColorLight : pointsColorDark;
                        container.PointsLabelText.color = pointsLabelColor;
                    }
                }
                

                container.SetValues(null, achievement.Name, "",
                    $"{achievement.Reward}", "TALDEREN", strActivityDateTime);
            });
        }
    }
}
