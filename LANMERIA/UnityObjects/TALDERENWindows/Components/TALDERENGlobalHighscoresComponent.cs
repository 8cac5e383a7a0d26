/*
 * Shows the game's global leaderboards, one at a time, chosen from a dropdown of the game's
 * highscores. Opening rebuilds the dropdown options and selects the first one. Changing the
 * selection stores its index and redraws the list. The refresh button, limited by a cooldown,
 * awaits a fresh leaderboard fetch and then queues the redraw on QUDOUI.Jobs. FillListWithEntries
 * turns the selected index into a highscore alias to pick the entries. FillList then numbers those
 * entries and records each element by username in AwaitingUpdateElements.
 */
using System.Collections.Generic;
using System.Linq;
using LANMERIA.UnityObjects.TALDERENWindows.UIElements;
using LANMERIA.Users;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    public class TALDERENGlobalHighscoresComponent : TALDERENLeaderboardComponent<LeaderboardEntry>
    {
        [Space(10)]
        [SerializeField]
        private TMP_Dropdown highscoreDropdown;
        [SerializeField]
        private Button RefreshButton;
        [SerializeField]
        private float RefreshWaitTimerInSeconds = 10;

        /// <summary>
        /// The dropdown index, which is also used as an index into TALDERENGame.Highscores.
        /// </summary>
        private int _currentSelectedOption;

        private bool _isOnCooldown;

        public override void OnComponentOpen(TALDERENUser user)
        {
            ReloadChoices();
            base.OnComponentOpen(user);
            
            //Force selecting the first value
            _currentSelectedOption = highscoreDropdown.value = 0;
            highscoreDropdown.RefreshShownValue();
        }
        
        public override void OnComponentAddListeners()
        {
            base.OnComponentAddListeners();
            highscoreDropdown.onValueChanged.AddListener(delegate(int choice)
            {
                //We've selected another value from the dropdown.
                _currentSelectedOption = choice;
                UpdateComponent();
            });
            if (seeAllButton != null) seeAllButton.onClick.AddListener(delegate
            {
            });
            RefreshButton.onClick.AddListener(async ()=> await RefreshLogic());
        }

        private async UniTask RefreshLogic()
        {
            // Clicks during the cooldown are ignored. With the default of 10, the first click
            // refreshes at once and further clicks do nothing for 10 seconds.
            if (_isOnCooldown)
            {
                return;
            }

            // UpdateDataAndDisplay is async void and is not awaited, so the cooldown starts as
            // soon as the fetch begins, not when it finishes.
            UpdateDataAndDisplay();

            _isOnCooldown = true;
            await UniTask.Delay((int)(RefreshWaitTimerInSeconds * 1000));
            _isOnCooldown = false;
        }

        public override void OnComponentRemoveListeners()
        {
            base.OnComponentRemoveListeners();
            highscoreDropdown.onValueChanged.RemoveAllListeners();
            if (seeAllButton != null) seeAllButton.onClick.RemoveAllListeners();
            RefreshButton.onClick.RemoveAllListeners();
        }

        public override async void UpdateDataAndDisplay()
        {
            base.UpdateDataAndDisplay();
            if (loadingObject) loadingObject.SetActive(true);
            await TALDERENGame.GetGameLeaderboardsAsync();
        
            // The UI work is deferred to the QUDOUI.Jobs queue once the leaderboard fetch has
            // finished.
            QUDOUI.Jobs.Enqueue(delegate
            {
                if (loadingObject) loadingObject.SetActive(false);
                // Without the awaiting-elements dictionary, only the loading indicator is hidden
                // and the list is left as it was.
                if (AwaitingUpdateElements == null) return;
                UpdateComponent();
            });
        }

        public override void FillListWithEntries()
        {
            base.FillListWithEntries();
            // The selected dropdown index is used as an index into TALDERENGame.Highscores; the "No
            // highscores" or blank padding option has no matching entry.
            if (_currentSelectedOption < 0 || _currentSelectedOption >= TALDERENGame.Highscores.Count) return;
            // The selected highscore's Alias is the key into Leaderboards. For example, option 1
            // reads Leaderboards[Highscores[1].Alias].
            FillList(TALDERENGame.Leaderboards[TALDERENGame.Highscores[_currentSelectedOption].Alias].ToList());
        }

        private void ReloadChoices()
        {   
            highscoreDropdown.options.Clear();
            // With no highscores, the single placeholder option sits at index 0, which fails the
            // bounds check in FillListWithEntries, so no list is drawn.
            if (TALDERENGame.Highscores.Count > 0)
            {
                foreach (var highscore in TALDERENGame.Highscores)
                {
                    highscoreDropdown.options.Add(new TMP_Dropdown.OptionData(){text = highscore.Name});
                }
            }
            else
            {
                highscoreDropdown.options.Add(new TMP_Dropdown.OptionData(){text = "No highscores"});
            }
            
            //Foster smoother animations for when the dropdown reaches the bottom
            if (!QUDOUI.IsDesktopUI)
            {
                highscoreDropdown.options.Add(new TMP_Dropdown.OptionData(){text = ""});
            }
        }
        
        protected override void FillList(List<LeaderboardEntry> entries)
        {
            base.FillList(entries);
            // The rank starts at 1 and goes up once per filled entry, so the first entry shows
            // "#1" and gets the sprite for index 1, the second "#2", and so on.
            var at = 1;
            TALDERENUtils.FillWithObjects(entries, ListObjects, listObject, listContentArea, 20, delegate(TALDERENDisplayScoreElement container, LeaderboardEntry leaderboardEntry)
            {
                container.RewardImage.sprite = GetSpriteFromIndex(at);
                container.UsernameText.text = string.IsNullOrEmpty(leaderboardEntry.DisplayName)
                    ? leaderboardEntry.Username
                    : leaderboardEntry.DisplayName;
                container.PointsText.text = leaderboardEntry.Score.ToString();
                container.AtNumberText.text = $"#{at}";
                // Each element starts in its loading state. It is registered below under its
                // username so it can be updated later.
                container.LoadingObject.SetActive(true);
                
                //Unique to each component
                if (AwaitingUpdateElements.ContainsKey(leaderboardEntry.Username))
                {
                    AwaitingUpdateElements[leaderboardEntry.Username].Add(container);
                }
                else
                {
                    AwaitingUpdateElements.Add(leaderboardEntry.Username, new List<TALDERENDisplayScoreElement>(){container});
                }
                at++;
            });
        }
    }
}
