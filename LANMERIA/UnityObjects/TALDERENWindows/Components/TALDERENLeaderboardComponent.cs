/*
 * A generic leaderboard list whose rows are TALDERENDisplayScoreElement and whose data type is
 * left to subclasses. Opening creates the AwaitingUpdateElements map, then runs UpdateComponent:
 * the map is cleared, FillListWithEntries lets a subclass register rows under a key, and
 * ConvertToImageIdsAndUpdate resolves each key to an image ID off the calling flow. Elements are
 * regrouped by image ID, and each distinct image is fetched once and applied to all its rows
 * inside a job queued on QUDOUI.Jobs. Closing sets the map to null, so UpdateComponent is only
 * valid between open and close.
 */
using LANMERIA.UnityObjects.TALDERENWindows.UIElements;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace LANMERIA.UnityObjects.TALDERENWindows.Components
{
    public class TALDERENLeaderboardComponent<T> : TALDERENListComponent<TALDERENDisplayScoreElement, T>
    {
        [Space(10)]
        [SerializeField]
        protected float updateFrequency = 15f;
        /// <summary>
        /// Each key is handed to TALDERENUtils.GetUserImageIDAsync, and its list holds the rows
        /// waiting for that profile image; null outside the open/close window.
        /// </summary>
        protected Dictionary<string, List<TALDERENDisplayScoreElement>> AwaitingUpdateElements;

        /// <summary>
        /// Uses unscaled time so a timeScale of 0 (a paused game) does not stop the interval from
        /// advancing.
        /// </summary>
        private float _lastUpdateTime;

        public override void OnComponentOpen(Users.TALDERENUser user)
        {
            base.OnComponentOpen(user);

            // Must exist before UpdateComponent, which calls Clear on it first.
            AwaitingUpdateElements = new Dictionary<string, List<TALDERENDisplayScoreElement>>();

            UpdateComponent();

            _lastUpdateTime = Time.unscaledTime;

            UpdateDataAndDisplay();
        }

        public override void OnComponentClosed()
        {
            base.OnComponentClosed();

            AwaitingUpdateElements = null;
        }

        public override void OnComponentUpdate()
        {
            base.OnComponentUpdate();

            // Example: with updateFrequency 15 and _lastUpdateTime 100, a frame at 115.0 gives 15
            // >= 15 and the timestamp moves to 115.
            if (Time.unscaledTime - _lastUpdateTime >= updateFrequency)
            {
                _lastUpdateTime = Time.unscaledTime;
            }
        }

        public virtual void UpdateComponent()
        {
            // Drops entries from an earlier pass so this pass resolves only the rows that the next
            // FillListWithEntries registers.
            AwaitingUpdateElements.Clear();

            FillListWithEntries();

            ConvertToImageIdsAndUpdate();
        }

        /// <summary>
        /// Hook for subclasses to build rows and add them to AwaitingUpdateElements; with the empty
        /// base version the map stays empty and no image lookups run.
        /// </summary>
        public virtual void FillListWithEntries()
        {
        }

        public virtual void UpdateDataAndDisplay()
        {
            // activeInHierarchy is false when this object or any parent is inactive.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
        }

        private void ConvertToImageIdsAndUpdate()
        {
            // A copy is passed so later Clear or Add calls on the live map cannot change the
            // dictionary while the async loop enumerates it, which would throw
            // InvalidOperationException.
            GetUsersImageIDs(new Dictionary<string, List<TALDERENDisplayScoreElement>>(AwaitingUpdateElements)).ContinueWith(task =>
            {
                // A faulted lookup ends here without queuing a job, so no images are applied and
                // the rows' loading objects stay as they were.
                if (task.IsFaulted)
                {
                    return;
                }

                QUDOUI.Jobs.Enqueue(() =>
                {
                    // The returned Task is not awaited; the texture fetches continue after the job
                    // itself returns.
                    UpdateProfileImages(task.Result);
                });
            });
        }

        /// <summary>
        /// Lookups run one at a time. Keys resolving to the same image ID share one entry. For
        /// example, keys a and b both resolving to x give {x: rows of a followed by rows of b}. A
        /// null ID is stored under "", so all users without an image share one fetch.
        /// </summary>
        private async Task<Dictionary<string, List<TALDERENDisplayScoreElement>>> GetUsersImageIDs(Dictionary<string, List<TALDERENDisplayScoreElement>> elements)
        {
            Dictionary<string, List<TALDERENDisplayScoreElement>> returnImageIDs = new Dictionary<string, List<TALDERENDisplayScoreElement>>();

            foreach (KeyValuePair<string, List<TALDERENDisplayScoreElement>> userContainer in elements)
            {
                string imgId = await TALDERENUtils.GetUserImageIDAsync(userContainer.Key);

                if (returnImageIDs.ContainsKey(imgId ?? ""))
                {
                    returnImageIDs[imgId ?? ""].AddRange(userContainer.Value);
                    continue;
                }

                returnImageIDs.Add(imgId ?? "", userContainer.Value);
            }

            return returnImageIDs;
        }

        private async Task UpdateProfileImages(Dictionary<string, List<TALDERENDisplayScoreElement>> updateList)
        {
            foreach (KeyValuePair<string, List<TALDERENDisplayScoreElement>> imageInUpdate in updateList)
            {
                // One fetch per distinct image ID, reused for every row in that group.
                Texture2D profileImage = await TALDERENLogin.GetImageByIDAsync(imageInUpdate.Key);

                foreach (TALDERENDisplayScoreElement displayScoreElement in imageInUpdate.Value)
                {
                    // The sprite covers the whole texture with its pivot at the bottom-left
                    // corner; a null texture leaves the row's current sprite in place, but its
                    // loading object is still hidden.
                    if (profileImage != null) displayScoreElement.ProfileImage.sprite = Sprite.Create(profileImage, Rect.MinMaxRect(0, 0, profileImage.width, profileImage.height), Vector2.zero);
                    displayScoreElement.LoadingObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Places 1 to 3 map to gold, silver and copper trophies; every other value, including 0
        /// and negatives, gets the medal sprite.
        /// </summary>
        protected static Sprite GetSpriteFromIndex(int place)
        {
            return place switch
            {
                1 => QUDOUI.GoldTrophySprite,
                2 => QUDOUI.SilverTrophySprite,
                3 => QUDOUI.CopperTrophySprite,
                _ => QUDOUI.MedalSprite
            };
        }
    }
}
