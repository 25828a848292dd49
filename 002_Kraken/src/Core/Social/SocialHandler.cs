/*
 * Defines the contract that a platform social service implements, covering leaderboards,
 * achievements and Facebook login, plus a plain record for one leaderboard row. SocialManager
 * creates the concrete handler from SystemTypes.SocialHandler, calls Init once and routes its
 * calls through it. Calls take both Android and iOS ids so each implementation can pick its own.
 */
using System;
using System.Collections.Generic;

namespace Kraken.Core.Social
{

    public class LeaderBoardEntry
    {
        public string PlayerName;
        public int Position;
        public int Score;
    }

    [UsefulThings.PreserveAttribute(AllMembers = true)]
    public abstract class SocialHandler
    {
        public abstract void Init();

        public abstract void Dispose();

        public abstract void ShowLeaderboards();

        public abstract void ShowLeaderboard(string androidId, string iOsId);

        public abstract void ShowAchievements();

        public abstract void ConnectToService();

        /// <summary>
        /// Set the leaderboard progress
        /// </summary>
        /// <param name="androidId"></param>
        /// <param name="iOsId"></param>
        /// <param name="score"></param>
        public abstract void SetLeaderboardProgress(string androidId, string iOsId, long score);

        /// <summary>
        /// Results arrive through the action callback rather than as a return value.
        /// </summary>
        public abstract void GetLeaderboardEntries(string androidBoardId, string iOsId, Action<LeaderBoardEntry[]> action, int numEntries);

        /// <summary>
        /// SocialManager passes progress as a percentage, with 100 for a reached target.
        /// </summary>
        public abstract void AwardAchievement(Achievement achievement, float percentageProgress);

        public abstract void UpdateAchievementProgress(Achievement achievement, float percentageProgress);

        public abstract void LoginFacebook(string appId, List<string> permissions, Action onLogin);
    }
}
