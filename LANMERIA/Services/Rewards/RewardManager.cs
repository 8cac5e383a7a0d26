/*
 * Caches highscores and achievement counts for one user between sends. Subclasses supply the
 * actual highscore send and the achievement rule, and Reset drops both caches.
 */
using Cysharp.Threading.Tasks;
using LANMERIA.Users;
using System.Collections.Generic;
using UnityEngine;

namespace LANMERIA.Services.Rewards
{
    public abstract class RewardManager
    {
        protected TALDERENUser _currUser;

        protected Dictionary<string, long> _cachedHighscores = new Dictionary<string, long>();
        protected Dictionary<string, int> _cachedAchievements = new Dictionary<string, int>();

        public RewardManager(TALDERENUser user)
        {
            _currUser = user;
        }

        public async UniTask SendRewards()
        {
            await SendHighscoresAsync();

            // Skipped when the highscore send throws, because the await rethrows first; otherwise
            // achievements are cleared whether or not any highscore was actually sent.
            _cachedAchievements.Clear();
        }

        protected abstract UniTask SendHighscoresAsync();

        public void AddOrUpdateHighscore(string highscoreAlias, long score, bool isIncremental)
        {
            if (string.IsNullOrEmpty(highscoreAlias))
            {
                TALDERENUtils.PrintError("Can't add higshcore due to it being and empty string, skipping...", null, "[TALDEREN REWARD]");
                return;
            }

            if (_cachedHighscores.ContainsKey(highscoreAlias))
            {
                // Incremental scores add up and others replace: 10 followed by 5 gives 15 when
                // incremental, or 5 otherwise. A first entry is stored as given either way.
                _cachedHighscores[highscoreAlias] = isIncremental ? _cachedHighscores[highscoreAlias] + score : score;
                return;
            }

            _cachedHighscores.Add(highscoreAlias, score);
        }

        public void Reset()
        {
            _cachedHighscores.Clear();
            _cachedAchievements.Clear();
        }

        public abstract bool RegisterAchievement(string achievementAlias, bool repeatable);
    }
}
