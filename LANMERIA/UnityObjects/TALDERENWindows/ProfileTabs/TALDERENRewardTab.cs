/*
 * Fills a profile tab with the user's pending reward, achievements and highscores, and wires up
 * its buttons. The base tab's Open calls OnUserRefresh and then OnOpen, so the lists and reward
 * label are drawn before AddListeners attaches click handlers; Close runs OnClose, which removes
 * them again. Each list puts the user's earned entries first, newest first, followed by the game's
 * entries the user lacks. FillWithObjects then draws each entry through a callback that greys out
 * unearned rows. Claiming the pending reward shows a loading object, which the request's callback
 * or closing the tab hides again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LANMERIA.Configurations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.ProfileTabs
{
    public class TALDERENRewardTab : TALDERENTab
    {
        [Header("Tab Labels")]
        [Space(10)]
        [SerializeField] private TMP_Text pendingRewardText;
        
        [Header("Tab Buttons")]
        [Space(10)]
        [SerializeField] private Button grabPendingRewardButton;
        /// <summary>
        /// Shown while the user's email is unverified, which is also the case in which the claim
        /// button opens the verification window instead of claiming.
        /// </summary>
        [SerializeField] private GameObject WarningPendingSign;
        /// <summary>
        /// Loading indicator, active from a claim click until OnPendingRewardProcessed or OnClose
        /// turns it off.
        /// </summary>
        [SerializeField] private GameObject grabPendingRewardLoadingGO;
        [SerializeField] private Button seeAllAchievementsButton;
        [SerializeField] private Button seeAllHighscoresButton;
        [SerializeField] private Button seeLeaderboardButton;

        [Header("Tab Objects")]
        [Space(10)]
        [SerializeField] private GameObject noHighscoresObject;
        [SerializeField] private GameObject noAchievementsObject;
        [SerializeField] private QUDOUIRewardDescriptionObject mainAchievementObject;
        [SerializeField] private QUDOUIRewardDescriptionObject mainHighscoreObject;

        /// <summary>
        /// Applied to the claim button outline and the leaderboard button graphic to show whether
        /// they lead anywhere; only the claim button's interactable flag is changed as well.
        /// </summary>
        [Space(5)]
        [SerializeField] private Color interactableColor;
        [SerializeField] private Color disabledColor;

        [Space(5)] 
        [SerializeField] private Image grabPendingRewardOutline;

        [Header("Tab Transforms")]
        [Space(10)]
        [SerializeField] private Transform highscoreContentArea;
        [SerializeField] private Transform achievementContentArea;

        /// <summary>
        /// Created on the first fill and passed to FillWithObjects on every refresh, so whatever
        /// they hold carries over between refreshes of this tab.
        /// </summary>
        private List<QUDOUIRewardDescriptionObject> _achievementListObjects;
        private List<QUDOUIRewardDescriptionObject> _highscoreListObjects;

        /// <summary>
        /// Called by the base tab when it opens and whenever the bound user raises OnUserUpdate
        /// while the tab is open; the base component refresh runs first, then this tab redraws.
        /// </summary>
        internal override void OnUserRefresh(Users.TALDERENUser user)
        {
            base.OnUserRefresh(user);
            if (grabPendingRewardButton)
            {
                // A PendingReward of zero or below disables claiming; only a positive balance
                // enables it.
                grabPendingRewardButton.interactable = user.PendingReward > 0 ? true : false;
            }

            if (grabPendingRewardOutline)
            {
                grabPendingRewardOutline.color = (user.PendingReward > 0) ? interactableColor : disabledColor;
            }

            if (pendingRewardText)
            {
                // The verification window and the warning sign are refreshed only when the reward
                // label is assigned, because they share this block.
                QUDOUI.AccountVerifyWindow.SetUserInformation(user);
                if (user.IsEmailVerified)
                {
                    WarningPendingSign.SetActive(false);
                }
                else
                {
                    WarningPendingSign.SetActive(true);
                }
                pendingRewardText.text = user.StrPendingReward;
            }

            FillAchievements(user.AchievementsUnlocked);
            FillHighscores(user.Highscores);
        }

        internal override void AddListeners()
        {
            base.AddListeners();
            if (grabPendingRewardButton)
            {
                // The verification check reads the active session rather than CurrentUser. When it
                // passes, the loading object is shown before the request so that it covers the
                // whole round trip.
                grabPendingRewardButton.onClick.AddListener(() => 
                {
                    if (!TALDEREN.GetActiveUserSession().IsEmailVerified)
                    {
                        QUDOUI.AccountVerifyWindow.Open();
                        return;
                    }

                    if (grabPendingRewardLoadingGO) grabPendingRewardLoadingGO.SetActive(true);
                    CurrentUser.GrabPendingReward(OnPendingRewardProcessed); 
                });
            }

            if (seeLeaderboardButton)
            {
                // Chosen once per AddListeners call, which happens on each open. When the game has
                // no leaderboards, the button stays clickable but only shows a warning.
                if (TALDERENGame.Highscores == null || TALDERENGame.Highscores.Count == 0)
                {
                    seeLeaderboardButton.onClick.AddListener(() => QUDOUI.Warn("This game doesn't provide any leaderboards"));
                }
                else
                {
                    seeLeaderboardButton.onClick.AddListener(OnSeeLeaderboardClicked);
                }
            }

            if (seeAllAchievementsButton)
            {
                // The link joins RequestStarter with CurrentHost after every "/api" substring is
                // removed, then adds AppName and an achievements flag as query parameters; the
                // highscores button below differs only in that flag.
                seeAllAchievementsButton.onClick.AddListener(() => TALDERENUtils.OpenURL(TALDERENConfigurations.Instance.RequestStarter
                                                                               + TALDERENConfigurations.Instance.CurrentHost.Replace("/api", "")
                                                                               + "/?game=" + TALDERENConfigurations.Instance.AppName + "&achievements=true"));
            }

            if (seeAllHighscoresButton)
            {
                seeAllHighscoresButton.onClick.AddListener(() => TALDERENUtils.OpenURL(TALDERENConfigurations.Instance.RequestStarter
                                                                               + TALDERENConfigurations.Instance.CurrentHost.Replace("/api", "")
                                                                               + "/?game=" + TALDERENConfigurations.Instance.AppName + "&highscores=true"));
            }
        }

        internal override void RemoveListeners()
        {
            base.RemoveListeners();

            if (grabPendingRewardButton)
            {
                // RemoveAllListeners also drops handlers attached elsewhere; pairing it with
                // AddListeners on each open keeps handlers from piling up when the tab is
                // reopened.
                grabPendingRewardButton.onClick.RemoveAllListeners();
            }
            if (seeLeaderboardButton)
            {
                seeLeaderboardButton.onClick.RemoveAllListeners();
            }
            if (seeAllAchievementsButton)
            {
                seeAllAchievementsButton.onClick.RemoveAllListeners();
            }
            if (seeAllHighscoresButton)
            {
                seeAllHighscoresButton.onClick.RemoveAllListeners();
            }
        }

        internal override void OnOpen(Users.TALDERENUser user)
        {
            base.OnOpen(user);

            if (seeLeaderboardButton)
            {
                // Uses the same null-or-empty test as AddListeners, so the disabled colour appears
                // exactly when the button only shows a warning.
                seeLeaderboardButton.targetGraphic.color = (TALDERENGame.Highscores == null || TALDERENGame.Highscores.Count == 0) ? disabledColor : interactableColor;
            }
        }
        
        internal override void OnClose()
        {
            base.OnClose();

            if (pendingRewardText)
            {
                // Clears the label and hides any running loading indicator, so a reopened tab does
                // not show a spinner left from a request that is still pending.
                pendingRewardText.text = "";
            }

            if (grabPendingRewardLoadingGO) grabPendingRewardLoadingGO.SetActive(false);
        }

        private void OnPendingRewardProcessed(bool success)
        {
            // The success flag is not read; the loading object is hidden whatever the outcome.
            if (grabPendingRewardLoadingGO) grabPendingRewardLoadingGO.SetActive(false);
        }

        private void OnSeeLeaderboardClicked()
        {
            // On desktop the leaderboard is a tab of the profile window, reached by switching
            // tabs; elsewhere it has its own window. Both are bound to this tab's user before
            // opening.
            if (QUDOUI.IsDesktopUI)
            {
                QUDOUI.ProfileWindow.SetUser(CurrentUser).SwitchToTab(TALDERENProfileWindow.TALDERENProfileTabs.LEADERBOARD).Open();
            }
            else
            {
                QUDOUI.LeaderboardWindow.SetUser(CurrentUser).Open();
            }
        }

        private void FillAchievements(IEnumerable<AchievementData> playerAchievements)
        {
            if (!achievementContentArea) return;
            if (_achievementListObjects == null)
            {
                _achievementListObjects = new List<QUDOUIRewardDescriptionObject>();
            }


            List<AchievementData> allAchievements = new List<AchievementData>();
            allAchievements.AddRange(playerAchievements);
            // Sorts newest first by LastEarned. A LastEarned that DateTime.Parse cannot read throws
            // here and aborts the refresh.
            allAchievements.Sort((a, b) => DateTime.Parse(b.LastEarned).CompareTo(DateTime.Parse(a.LastEarned)));
            
            // Where is deferred, so each game achievement is tested while the foreach below runs,
            // against a list that already holds the entries appended so far; a game alias listed
            // twice is therefore added once. Unearned entries end up after all earned ones, in the
            // game's order.
            var notObtainedAchievements = TALDERENGame.Achievements.Where(gameAchievement =>
            {
                var achievement = allAchievements.Find(ach => ach.Alias == gameAchievement.Alias);
                return achievement.Equals(default(AchievementData)); //If it's default, then it's not present in the user list and should be shown
            });

            foreach(var achievement in notObtainedAchievements) allAchievements.Add((AchievementData)achievement);
            
            noAchievementsObject.SetActive(false);
            
            // The callback runs once per merged entry, with the container FillWithObjects supplies
            // for it.
            TALDERENUtils.FillWithObjects(allAchievements, _achievementListObjects, mainAchievementObject, achievementContentArea, 0,
                (container, achievement) =>
                {
                    // Converts LastEarned to a local short date in the current culture's "d"
                    // pattern; unearned entries blank it below.
                    var parsedDate = DateTime.Parse(achievement.LastEarned).ToLocalTime().ToString("d", CultureInfo.CurrentCulture);
                    // An entry whose LastEarned equals the string form of default(DateTime) is
                    // drawn as not earned: grey title and points, description image shown, no
                    // date. Earned rows hide that image and take a title colour from the theme,
                    // black on the light theme and near-white otherwise.
                    if (achievement.LastEarned == (default(DateTime)).ToString())
                    {
                        Color grey = new Color32(178,178,178,255);
                        if (container.DescriptionImage) container.DescriptionImage.gameObject.SetActive(true);
                        container.TitleText.color = grey;
                        container.PointsLabelText.color = grey;
                        container.PointsText.color = grey;
                        parsedDate = string.Empty;
                    }
                    else
                    {
                        if (container.DescriptionImage) container.DescriptionImage.gameObject.SetActive(false);
                        container.TitleText.color = container.PointsText.color = 
                            QUDOUI.CurrentUITheme == QUDOUI.UITheme.LIGHT ?
                            new Color32(0, 0, 0, 255) :
                            new Color32(250,250,250,255);
                        container.PointsLabelText.color = new Color32(252,217,2,255);
                    }
                        
                    // The points slot gets Reward and the next slot the fixed text "TALDEREN";
                    // highscores pass their own reward there instead.
                    container.SetValues(null, achievement.Name, "", $"{achievement.Reward}", "TALDEREN", parsedDate);
                });
        }

        private void FillHighscores(IEnumerable<HighscoreData> playerHighscores)
        {
            if (!highscoreContentArea) return;
            if (_highscoreListObjects == null)
            {
                _highscoreListObjects = new List<QUDOUIRewardDescriptionObject>();
            }

            List<HighscoreData> allHighscores = new List<HighscoreData>();
            allHighscores.AddRange(playerHighscores);
            allHighscores.Sort((a, b) => DateTime.Parse(b.LastEarned).CompareTo(DateTime.Parse(a.LastEarned)));
            
            // Same deferred merge as for achievements: game highscores whose Alias is absent from
            // the user's list are appended after the earned ones.
            var notObtainedHighscores = TALDERENGame.Highscores.Where(gameHighscore =>
            {
                var achievement = allHighscores.Find(ach => ach.Alias == gameHighscore.Alias);
                return achievement.Equals(default(HighscoreData)); //If it's default, then it's not present in the user list and should be shown
            });

            foreach(var highscore in notObtainedHighscores) allHighscores.Add((HighscoreData)highscore);

            
            noHighscoresObject.SetActive(false);
            
            TALDERENUtils.FillWithObjects(allHighscores, _highscoreListObjects, mainHighscoreObject, highscoreContentArea, 0,
                (container, highscore) =>
                {
                    var parsedDate = DateTime.Parse(highscore.LastEarned).ToLocalTime().ToString("d", CultureInfo.CurrentCulture);
                    
                    if (highscore.LastEarned == (default(DateTime)).ToString())
                    {
                        Color grey = new Color32(178,178,178,255);
                        if (container.DescriptionImage) container.DescriptionImage.gameObject.SetActive(true);
                        container.TitleText.color = grey;
                        container.PointsLabelText.color = grey;
                        container.PointsText.color = grey;
                        parsedDate = string.Empty;
                    }
                    else
                    {
                        if (container.DescriptionImage) container.DescriptionImage.gameObject.SetActive(false);
                        container.TitleText.color =  
                            QUDOUI.CurrentUITheme == QUDOUI.UITheme.LIGHT ?
                                new Color32(0, 0, 0, 255) :
                                new Color32(250,250,250,255);
                        // Unlike achievements, the points label and the points value get separate
                        // colours, green and yellow.
                        container.PointsLabelText.color = new Color32(0,204,105,255);
                        container.PointsText.color = new Color32(252,217,2,255);
                    }

                    // HighestValue is shown as is, while Reward uses "0.####", which keeps at most
                    // four decimals and drops trailing zeros: 2.50 gives "2.5", 3 gives "3",
                    // 1.23456 gives "1.2346".
                    container.SetValues(null, highscore.Name, "", $"{highscore.HighestValue}", $"{highscore.Reward:0.####}",
                        parsedDate);
                });
        }
    }
}
