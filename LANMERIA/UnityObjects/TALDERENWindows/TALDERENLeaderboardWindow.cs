/*
 * Shows a leaderboard window with two lists, the entries of the highscore list picked in a
 * dropdown and the top players, each row showing a place sprite, name, score and a profile image
 * that loads later. Opening builds the dropdown choices from TALDERENGame.Highscores and fills
 * both lists. Changing the choice refills them, and while the window is open the leaderboards are
 * fetched again every 15 unscaled seconds and redrawn. Each fill collects rows by username in
 * _awaitingUpdateElements, resolves a copy of that map to image IDs, and applies each image to its
 * rows through QUDOUI.Jobs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LANMERIA.UnityObjects.TALDERENWindows.UIElements;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows
{
    public class TALDERENLeaderboardWindow : TALDERENWindow
    {
        #region Project Properties

        [Header("------ TALDEREN Leaderboard Window ------")]
        [Space(10)]
        [SerializeField] private TALDERENDisplayScoreElement scoreElement = default;
        [SerializeField] private GameObject loadingGameObject = default;
        [SerializeField] private GameObject noBestPlayerObject = default;
        [SerializeField] private GameObject noHighscoreObject = default;
        [SerializeField] private Transform bestPlayerContentArea = default;
        [SerializeField] private Transform highscoreContentArea = default;
        [SerializeField] private TMP_Dropdown highscoreDropdown = default;
        [SerializeField] private Button closeButton = default;

        #endregion

        #region Private Properties

        private List<TALDERENDisplayScoreElement> _highscoreLeaderBoard;
        private List<TALDERENDisplayScoreElement> _topPlayerElements;
        /// <summary>
        /// Maps each username on screen to the rows showing it, across both lists, so a user in
        /// both lists is looked up once. It exists only between OnOpen and OnClose, and that null
        /// check tells a pending refresh the window has closed.
        /// </summary>
        private Dictionary<string, List<TALDERENDisplayScoreElement>> _awaitingUpdateElements;
        /// <summary>
        /// Dropdown index, used directly as an index into TALDERENGame.Highscores.
        /// </summary>
        private int _currentSelectedOption = 0;
        private float _lastUpdateTime = 0f;
        /// <summary>
        /// Seconds of Time.unscaledTime, so refreshes keep coming while Time.timeScale is zero;
        /// opened at 100, the first refresh is due at 115.
        /// </summary>
        private const float UPDATE_FREQUENCY = 15f;

        #endregion

        #region Inherited Methodes
        internal override void OnOpen()
        {
            base.OnOpen();
            // Without a user every step below is skipped, so no listeners are added and the map
            // stays null.
            if (CurrentUser == null)
            {
                TALDERENUtils.PrintError("Leaderboard has no current user in order to open!");
                return;
            }
            // UpdateWindow clears this map and the fill callbacks add to it, so it must exist
            // first.
            _awaitingUpdateElements = new Dictionary<string, List<TALDERENDisplayScoreElement>>();
            AddListeners();
            ReloadChoices();
            UpdateWindow();
            _lastUpdateTime = Time.unscaledTime;
            // TMP_Dropdown raises onValueChanged when the assigned value differs, so if an earlier
            // session left another choice selected, the listener added above redraws once more
            // with choice 0.
            _currentSelectedOption = highscoreDropdown.value = 0;
            highscoreDropdown.RefreshShownValue();
        }
        
        protected override void OnWindowUpdateWhenOpen()
        {
            base.OnWindowUpdate();
            if(Time.unscaledTime - _lastUpdateTime >= UPDATE_FREQUENCY)
            {
                // UpdateDataAndDisplay returns at its first await, so the timer below restarts
                // when the fetch starts, not when it ends.
                UpdateDataAndDisplay();
                _lastUpdateTime = Time.unscaledTime;
            }
        }

        internal override void OnClose()
        {
            base.OnClose();
            RemoveListeners();
            CurrentUser = null;
            // A refresh queued after this point sees null and skips its redraw.
            _awaitingUpdateElements = null;
        }

        internal override void OnDestroy()
        {
            base.OnDestroy();
            RemoveListeners();
        }

        #endregion

        #region Private Methodes
        
        private void AddListeners()
        {
            // The choice is stored before redrawing because UpdateWindow reads
            // _currentSelectedOption, not the dropdown.
            highscoreDropdown.onValueChanged.AddListener(delegate(int choice)
            { 
                _currentSelectedOption = choice;
                UpdateWindow();
                Debug.Log("Change Highscore");
            }); 
            closeButton.onClick.AddListener(Close);
        }

        private void RemoveListeners()
        {
            // This drops every runtime listener on both events, not just the ones AddListeners
            // added.
            highscoreDropdown.onValueChanged.RemoveAllListeners();
            closeButton.onClick.RemoveAllListeners();
        }

        private void ReloadChoices()
        {
            // Options are added in Highscores order, so an option's index matches its list's
            // index.
            highscoreDropdown.options.Clear();
            if(TALDERENGame.Highscores.Count > 0) 
            { 
                foreach(HighscoreList leaderboard in TALDERENGame.Highscores)
                { 
                    highscoreDropdown.options.Add(new TMP_Dropdown.OptionData(){text = leaderboard.Name}); 
                } 
            } 
            else 
            { 
                highscoreDropdown.options.Add(new TMP_Dropdown.OptionData(){text = "No highscores"});
            } 
            if(!QUDOUI.IsDesktopUI)
            { 
                // This blank option's index is past the end of Highscores, so choosing it shows an
                // empty leaderboard.
                highscoreDropdown.options.Add(new TMP_Dropdown.OptionData(){text = ""});
            }
        }

        private async void UpdateDataAndDisplay()
        {
            Debug.Log("UPDATE DISPLAY WINDOW");
            // The loading indicator stays on until the queued job below runs.
            loadingGameObject.SetActive(true);
            await TALDERENGame.GetGameLeaderboardsAsync();
            QUDOUI.Jobs.Enqueue(() =>
            {
                loadingGameObject.SetActive(false);
                // After OnClose the map is null and UpdateWindow would fail on Clear, so only the
                // indicator is hidden.
                if(_awaitingUpdateElements == null) return;
                UpdateWindow();
                Debug.Log("Enqueue Update Window");
            });
        }

        private void UpdateWindow()
        {
            // Clearing first means only rows from this fill wait for images.
            _awaitingUpdateElements.Clear();
            // The dropdown index is used as an index into TALDERENGame.Highscores. When there
            // are no highscores, or the blank entry added on non-desktop UI is chosen, the index
            // has no matching list and an empty leaderboard is shown.
            if(_currentSelectedOption < TALDERENGame.Highscores.Count)
                FillLeaderboard(TALDERENGame.Leaderboards[TALDERENGame.Highscores[_currentSelectedOption].Alias]);
            else
                FillLeaderboard(new List<LeaderboardEntry>());
            FillTopPlayers(TALDERENGame.TopPlayers);
            ConvertToImageIdsAndUpdate();
        }

        private void ConvertToImageIdsAndUpdate()
        {
            // The lookup works on a copy, so a later UpdateWindow clearing the shared map does not
            // change the set being resolved.
            GetUsersImageIDs(new Dictionary<string, List<TALDERENDisplayScoreElement>>(_awaitingUpdateElements)).ContinueWith(task =>
            {
                QUDOUI.Jobs.Enqueue(() =>
                {
                    UpdateProfileImages(task.Result);
                });
            });
        }

        /// <summary>
        /// Looks up one username at a time and merges users that share an image ID, so each image
        /// is fetched once; for example a→x with [r1] and b→x with [r2, r3] gives x→[r1, r2, r3].
        /// </summary>
        private async Task<Dictionary<string, List<TALDERENDisplayScoreElement>>> GetUsersImageIDs(Dictionary<string, List<TALDERENDisplayScoreElement>> elements)
        {
            Dictionary<string, List<TALDERENDisplayScoreElement>> returnImageIDs = new Dictionary<string, List<TALDERENDisplayScoreElement>>();
            foreach(var userContainer in elements)
            {
                // A null ID becomes an empty-string key, so all such users are grouped under one
                // entry.
                string imageID = await TALDERENUtils.GetUserImageIDAsync(userContainer.Key) ?? "";
                if(returnImageIDs.ContainsKey(imageID))
                {
                    returnImageIDs[imageID].AddRange(userContainer.Value);
                }
                else
                {
                    returnImageIDs.Add(imageID, userContainer.Value);
                }
            }
            return returnImageIDs;
        }

        /// <summary>
        /// Loads each image once and applies it to every row in its group; a null texture keeps the
        /// old sprite but still hides the row's loading indicator.
        /// </summary>
        private async Task UpdateProfileImages(Dictionary<string, List<TALDERENDisplayScoreElement>> updateList)
        {
            foreach(var imageInUpdate in updateList)
            {
                Texture2D imageTexture = await TALDERENLogin.GetImageByIDAsync(imageInUpdate.Key);
                foreach(var container in imageInUpdate.Value)
                {
                    // The rect covers the whole texture and Vector2.zero puts the pivot at the
                    // bottom-left corner.
                    if(imageTexture != null) container.ProfileImage.sprite = Sprite.Create(imageTexture, Rect.MinMaxRect(0,0,imageTexture.width, imageTexture.height), Vector2.zero);
                    container.LoadingObject.SetActive(false);
                }
            }
        }

        private void FillLeaderboard(IReadOnlyList<LeaderboardEntry> entries)
        {
            // The row list is created once and passed to FillWithObjects on every fill, so rows
            // are reused across refreshes.
            if(_highscoreLeaderBoard == null)
            {
                _highscoreLeaderBoard = new List<TALDERENDisplayScoreElement>();
            }
            if (entries == null || entries.Count == 0)
            {
                noHighscoreObject.SetActive(true);
            }
            else
            {
                noHighscoreObject.SetActive(false);
            }
            // at counts callbacks from 1, so the rank shown follows the order FillWithObjects
            // calls back; the third call gets "#3" and the copper trophy.
            int at = 1;
            TALDERENUtils.FillWithObjects(entries, _highscoreLeaderBoard, scoreElement, highscoreContentArea, 20, (container, leaderboardEntry) =>
            {
                container.RewardImage.sprite = GetSpriteFromIndex(at);
                container.UsernameText.text = string.IsNullOrEmpty(leaderboardEntry.DisplayName) ? leaderboardEntry.Username : leaderboardEntry.DisplayName;
                container.PointsText.text = leaderboardEntry.Score.ToString() ?? "";
                container.AtNumberText.text = $"#{at}";
                container.LoadingObject.SetActive(true);
                // Rows are keyed by Username, not by display name, and a repeated username adds
                // its row to the existing list.
                if(_awaitingUpdateElements.ContainsKey(leaderboardEntry.Username))
                {
                    _awaitingUpdateElements[leaderboardEntry.Username].Add(container);
                }
                else
                {
                    _awaitingUpdateElements.Add(leaderboardEntry.Username, new List<TALDERENDisplayScoreElement>(){container});
                }
                at++;
            });
        }

        /// <summary>
        /// Same as FillLeaderboard, with its own row list and content area but the shared pending
        /// map, which lets one lookup serve a user in both lists.
        /// </summary>
        private void FillTopPlayers(IReadOnlyList<TALDERENMostEffectivePlayer> entries)
        {
            if(_topPlayerElements == null)
            {
                _topPlayerElements = new List<TALDERENDisplayScoreElement>();
            }
            if (entries == null || entries.Count == 0)
            {
                noBestPlayerObject.SetActive(true);
            }
            else
            {
                noBestPlayerObject.SetActive(false);
            }
            int at = 1;
            TALDERENUtils.FillWithObjects(entries, _topPlayerElements, scoreElement, bestPlayerContentArea, 20, (container, topPlayer) =>
            {
                container.RewardImage.sprite = GetSpriteFromIndex(at);
                container.UsernameText.text = string.IsNullOrEmpty(topPlayer.DisplayName) ? topPlayer.Username : topPlayer.DisplayName;
                container.PointsText.text = topPlayer.Score.ToString() ?? "";
                container.AtNumberText.text = $"#{at}";
                container.LoadingObject.SetActive(true);
                if(_awaitingUpdateElements.ContainsKey(topPlayer.Username))
                {
                    _awaitingUpdateElements[topPlayer.Username].Add(container);
                }
                else
                {
                    _awaitingUpdateElements.Add(topPlayer.Username, new List<TALDERENDisplayScoreElement>(){container});
                }
                at++;
            });
        }

        /// <summary>
        /// Places 1 to 3 get gold, silver and copper trophies, and any other value, for example 4
        /// or 0, gets the medal.
        /// </summary>
        private static Sprite GetSpriteFromIndex(int place)
        {
            return place switch
            {
                1 => QUDOUI.GoldTrophySprite,
                2 => QUDOUI.SilverTrophySprite,
                3 => QUDOUI.CopperTrophySprite,
                _ => QUDOUI.MedalSprite
            };
        }

        #endregion
    }
}
