/*
 * Fills a leaderboard of the game's top players and ranks each row from #1 in the order that
 * TALDERENGame.TopPlayers gives. UpdateDataAndDisplay shows the loading object and queues a job
 * that hides it and calls UpdateComponent; FillListWithEntries passes TopPlayers to FillList. Each
 * filled row gets a rank sprite, a name, a score and a rank label. Its loading object is switched
 * on, and the row is recorded in the inherited AwaitingUpdateElements under the player's username.
 */
using System.Collections.Generic;
using LANMERIA.Configurations;
using LANMERIA.UnityObjects.TALDERENWindows.UIElements;
using LANMERIA.Users;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    public class TALDERENBestPlayerListComponent : TALDERENLeaderboardComponent<TALDERENMostEffectivePlayer>
    {
        #region Base Methods
        public override void OnComponentAddListeners() {
            base.OnComponentAddListeners();
            if (seeAllButton) seeAllButton.onClick.AddListener(() =>
            {
            });
        }

        public override void OnComponentRemoveListeners() {
            base.OnComponentRemoveListeners();
            
            if (seeAllButton)
                seeAllButton.onClick.RemoveAllListeners();
        }
        
        public override async void UpdateDataAndDisplay()
        {
            base.UpdateDataAndDisplay();
            
            if (loadingObject) loadingObject.SetActive(true);

            QUDOUI.Jobs.Enqueue(() =>
            {
                if (loadingObject) loadingObject.SetActive(false);
                UpdateComponent();
            });
        }
        
        public override void FillListWithEntries()
        {
            base.FillListWithEntries();
            
            FillList(TALDERENGame.TopPlayers);
        }
        #endregion
        protected override void FillList(List<TALDERENMostEffectivePlayer> elements)
        {
            base.FillList(elements);

            // Rank counter captured by the fill callback and increased after each row, so rows get
            // #1, #2 and so on in callback order; it also picks the rank sprite.
            var x = 1;
            TALDERENUtils.FillWithObjects(elements, ListObjects, listObject, listContentArea, 20, (container, topPlayer) =>
            {
                container.RewardImage.sprite = GetSpriteFromIndex(x);
                // Falls back to Username when DisplayName is null or empty.
                container.UsernameText.text = string.IsNullOrEmpty(topPlayer.DisplayName) ? topPlayer.Username : topPlayer.DisplayName;
                container.PointsText.text = topPlayer.Score.ToString() ?? "";
                container.AtNumberText.text = $"#{x}";
                container.LoadingObject.SetActive(true);
                // Keyed by Username, so a name that appears more than once collects all of its
                // containers in one list instead of hitting a duplicate-key error in Add.
                if (AwaitingUpdateElements.ContainsKey(topPlayer.Username))
                {
                    AwaitingUpdateElements[topPlayer.Username].Add(container);
                }
                else
                {
                    AwaitingUpdateElements.Add(topPlayer.Username, new List<TALDERENDisplayScoreElement> { container });
                }
                
                
                x++;
            });
        }
    }
}
