/*
 * Sends the cached highscores to the backend in a single POST and then prunes what was sent, while
 * achievements are only counted locally. A send is skipped in the editor, when no encrypted token
 * can be built, when the cache is empty or when the user's token source is cancelled, and in each
 * of these cases the cache is left as it is. A failed response throws, which also leaves the cache
 * intact for a later attempt.
 */
using Cysharp.Threading.Tasks;
using LANMERIA.Communication;
using LANMERIA.Configurations;
using LANMERIA.Data;
using LANMERIA.Exceptions;
using LANMERIA.Monitoring;
using LANMERIA.Serializers;
using LANMERIA.Users;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANMERIA.Services.Rewards
{
    public class DefaultRewardManager : RewardManager
    {
        public DefaultRewardManager(TALDERENUser user) : base(user) {}

        protected override async UniTask SendHighscoresAsync()
        {
            if (Application.isEditor)
                return;

            // The token wraps the current UTC time in the sortable "s" pattern, which has seconds
            // precision and no zone.
            string encryptablePayload = TALDERENJson.Serialize(new EncryptedBody<string>(DateTime.UtcNow.ToString("s")));
            byte[] encryptedPayload = TALDERENGame.EncryptToken(encryptablePayload, false);

            if (encryptedPayload == null)
            {
                TALDERENUtils.PrintError("To send Highscores the game needs to be registered! Please build the game!",null, "[TALDEREN REWARD]");
                TALDERENNotificationsMonotoring.GameNotRegisteredNotification();
                return;
            }

            // Entries are copied into their own list before the await, so the cache can keep
            // changing while the request is pending.
            List<SingleHighscoreData> highscores = new List<SingleHighscoreData>();

            foreach (KeyValuePair<string, long> kvp in _cachedHighscores)
            {
                SingleHighscoreData data = new SingleHighscoreData()
                {
                    alias = kvp.Key, 
                    score = kvp.Value
                };

                highscores.Add(data);
            }

            if (highscores.Count <= 0) 
                return;

            HighscorePostData postData = new HighscorePostData
            {
                HighscoreDatas = new List<SingleHighscoreData>(highscores),
                appID = TALDERENConfigurations.Instance.AppID,
                deviceID = SystemInfo.deviceUniqueIdentifier,
                deviceName = SystemInfo.deviceName,
                encryptedPayload = encryptedPayload,
            };
            
            if (_currUser.UserTokenSource.IsCancellationRequested)
                return;

            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>("game/submithighscore", TALDERENJson.Serialize(postData), RestMethodType.POST, TALDERENState.GIVING_HIGHSCORE, true);

            if (!response.Success)
                throw new TALDERENException("Error while submitting Highscores! Error message : " + response.ErrorMessage);

            // Sent entries are removed only after a successful response; entries added or changed
            // while the request was pending stay for a later send, an incremental one with only the
            // part not yet sent.
            foreach (SingleHighscoreData sent in highscores)
            {
                // An alias that vanished during the request, for example after Reset, has nothing
                // left to prune.
                if (!_cachedHighscores.TryGetValue(sent.alias, out long current))
                    continue;
                // Unchanged values are dropped. For example, if 50 was sent for an incremental
                // alias that now holds 70, then 20 is kept; a changed non-incremental value is
                // kept whole.
                if (current == sent.score)
                    _cachedHighscores.Remove(sent.alias);
                else if (TALDERENGame.Highscores?.Exists(h => h.Alias == sent.alias && h.Incremental) == true)
                    _cachedHighscores[sent.alias] = current - sent.score;
            }
        }

        public override bool RegisterAchievement(string achievementAlias, bool repeatable)
        {
            // Returns true when the alias was already registered: a repeatable one counts up, so 2
            // becomes 3, while others stay at 1. A first registration stores 1 and returns false.
            if (_cachedAchievements.ContainsKey(achievementAlias))
            {
                _cachedAchievements[achievementAlias] = repeatable ? _cachedAchievements[achievementAlias] + 1 : 1;
                return true;
            }

            _cachedAchievements.Add(achievementAlias, 1);
            return false;
        }
    }
}
