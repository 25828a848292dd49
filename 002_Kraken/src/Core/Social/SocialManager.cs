/*
 * Keeps the game's registry of achievements, tracks their progress against target values, and
 * persists that progress as a Packet stored under the engine value "Achievements". Platform work
 * such as leaderboards, achievement screens and Facebook login goes to a SocialHandler that exists
 * only when SystemTypes.SocialHandler is set. Without one, those calls do nothing and
 * SetAchievementProgress stores nothing. Achievements must be described before LoadAchievements,
 * because loading only fills in entries that are already registered. Progress changes are saved
 * straight away, and StaticDispose saves, clears the list and disposes the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Events;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Sbatman.Serialize;

namespace Kraken.Core.Social
{
    public static class SocialManager
    {
        public class UnknownAchievementException : Exception
        {
        }

        public class AchievementsAlreadyRegisteredException : Exception
        {
        }

        /// <summary>
        /// Shared by every method; the public Achievements property exposes this same list, not a
        /// copy.
        /// </summary>
        private static readonly List<Achievement> _Achievements = new List<Achievement>();
        private static SocialHandler _SocialHandler;

        public static List<Achievement> Achievements { get { return _Achievements; } }

        internal static void StaticInit()
        {
            // The award event is defined before any progress change can fire it through
            // AwardAchievement.
            EventsService.DefineEvent(Defined.Social.AchievementAwarded, EventsService.EventType.ENGINE);
            if(SystemTypes.SocialHandler != null)
            {
                _SocialHandler = (SocialHandler)Activator.CreateInstance(SystemTypes.SocialHandler);
                _SocialHandler.Init();
            }
        }

        internal static void LoadAchievements()
        {
            Load();
        }

        internal static void StaticDispose()
        {
            // Saved before the list is cleared, because Save writes whatever the list holds at
            // that moment.
            Save();
            EventsService.UnDefineEvent(Defined.Social.AchievementAwarded);
            _Achievements.Clear();
            // ReSharper disable once UseNullPropagation
            if(_SocialHandler != null)
                _SocialHandler.Dispose();
        }

        public static void DescribeAchievement(Achievement achievement)
        {
            // Rejects a second registration of the same instance, or of any achievement sharing
            // its Android or iOS id, so Load can match saved records by iOS id. Registered ids are
            // compared with Equals, so a null id on a registered entry throws
            // NullReferenceException.
            if (_Achievements.Contains(achievement))
                throw new AchievementsAlreadyRegisteredException();
            if (_Achievements.Any(a => a.AndroidId.Equals(achievement.AndroidId)))
                throw new AchievementsAlreadyRegisteredException();
            if (_Achievements.Any(a => a.IosId.Equals(achievement.IosId)))
                throw new AchievementsAlreadyRegisteredException();
            _Achievements.Add(achievement);
        }

        public static void IncrementAchievementProgress(Achievement achievement, double value = 1)
        {
            if (!_Achievements.Contains(achievement))
                throw new UnknownAchievementException();
            // Adds to the current value, 1 by default, so one call moves progress from 4 to 5.
            SetAchievementProgress(achievement, achievement.CurrentValue + value);
        }

        public static void SetAchievementProgress(Achievement achievement, double newValue)
        {
            // With no platform handler the call returns before the registration check, so progress
            // is neither stored nor saved.
            if (_SocialHandler == null)
                return;

            if (!_Achievements.Contains(achievement))
                throw new UnknownAchievementException();
            // Only forward movement is processed; an equal or lower value leaves progress
            // unchanged but is still saved below.
            if (newValue > achievement.CurrentValue)
            {
                // Walks the targets above the old value in order. A target beyond the new value
                // gets a partial report and ends the walk; one at or below it is awarded unless
                // already flagged. With targets 10 and 50, going from 5 to 60 awards both, while
                // going from 5 to 30 awards 10 and reports 60 for 50.
                for(int i = 0; i < achievement.TargetValues.Length; ++i)
                    if (achievement.TargetValues[i] > achievement.CurrentValue)
                    {
                        //If this is a partial progression
                        if (achievement.TargetValues[i] > newValue)
                        {
                            // The percentage is taken against the next unreached target using the
                            // new value: new value 8, target 10 reports 80.
                            _SocialHandler.UpdateAchievementProgress(achievement, (float)(newValue / achievement.TargetValues[i]) * 100f);
                            break;
                        }
                        //Else this is a completion of the achievement
                        if (achievement.GetTargetValues()[i].Item2)
                            continue;
                        _SocialHandler.AwardAchievement(achievement, 100f);
                        // The platform is told first, then the engine event carries the target
                        // that was crossed, then the flag is set so that target is not awarded
                        // again.
                        AwardAchievement(achievement, achievement.TargetValues[i]);
                        achievement.InternalTargetValues[i] = new Tuple<double, bool>(achievement.InternalTargetValues[i].Item1, true);
                    }
                // Stored only after the loop, because the loop compares each target against the
                // old value.
                achievement.CurrentValue = newValue;
            }
            Save();
        }

        public static void ResetProgress(Achievement achievement)
        {
            if (!_Achievements.Contains(achievement))
                throw new UnknownAchievementException();

            // The value falls back to the target just before the first unreached one, or to the
            // initial value; the reached flags stay set.
            for(int i = 0; i < achievement.InternalTargetValues.Length; i++)
                if (!achievement.InternalTargetValues[i].Item2)
                {
                    // With targets 10 and 50 where only 10 is flagged, progress becomes 10; if
                    // every target is flagged the loop never breaks and the value stays as it was.
                    achievement.CurrentValue = i > 0 ? achievement.InternalTargetValues[i - 1].Item1 : achievement.InitialValue;
                    break;
                }
            Save();
        }

        public static void LoginFacebook(string appId, List<string> permissions, Action onLogin)
        {
            // ReSharper disable once UseNullPropagation
            if(_SocialHandler != null)
                _SocialHandler.LoginFacebook(appId, permissions, onLogin);
        }

        public static void ResetAll()
        {
            // Resets every registered achievement, flags included, then saves once.
            foreach(var achi in _Achievements)
                achi.Reset();
            Save();
        }

        private static void Load()
        {
            try
            {
                Packet data = (Packet)DataManager.GetEngineValue("Achievements");
                // A missing engine value means nothing has been saved yet, and every achievement
                // keeps its current state.
                if (data == null)
                    return;

                var objs = data.GetObjects();

                // Layout written by Save: the count, then three entries per achievement (iOS id,
                // current value, number of reached targets), so the second record sits at objs[4]
                // to objs[6].
                var achieveCount = (int) objs[0];

                for (var i = 0; i < achieveCount; i++)
                {
                    var achievementId = (string) objs[i*3 + 1];
                    var achievement = _Achievements.FirstOrDefault(t => t.IosId.Equals(achievementId));
                    // Records whose iOS id matches no registered achievement are skipped.
                    if (achievement == null)
                        continue;
                    achievement.CurrentValue = (double) objs[i*3 + 2];
                    // Only a count was saved, so the first that many targets are flagged again.
                    achievement.MarkLevelsAcheived((int) objs[i*3 + 3]);
                }
            }
            catch (Exception error)
            {
                // Any failure, such as a cast against an unexpected layout, is logged and the loop
                // stops, so achievements already read keep their loaded values.
                Logger.Log(Logger.LogType.ERROR, "Loading achievements failed");
                Logger.Log(Logger.LogType.ERROR, error);
            }
        }

        private static void Save()
        {
            Packet data = new Packet(5625, 128);
            data.Add(_Achievements.Count);
            foreach (Achievement anAchievement in _Achievements)
            {
                data.Add(anAchievement.IosId);
                data.Add(anAchievement.CurrentValue);
                data.Add(anAchievement.GetLevelsAchieved().Length);
            }

            // A copy of the packet goes to DataManager so the local one can be disposed right
            // after.
            DataManager.SetEngineValue("Achievements", data.Copy());
            data.Dispose();
        }

        public static void ConnectToClient()
        {
            // ReSharper disable once UseNullPropagation
            if(_SocialHandler != null)
                _SocialHandler.ConnectToService();
        }

        public static void ShowPlatformAchievements()
        {
            // ReSharper disable once UseNullPropagation
            if (_SocialHandler != null)
                _SocialHandler.ShowAchievements();
        }

        public static void ShowPlatformLeaderboards()
        {
            // ReSharper disable once UseNullPropagation
            if (_SocialHandler != null)
                _SocialHandler.ShowLeaderboards();
        }

        public static void ShowPlatformLeaderboard(string androidId, string iOsId)
        {
            // ReSharper disable once UseNullPropagation
            if (_SocialHandler != null)
                _SocialHandler.ShowLeaderboard(androidId, iOsId);
        }

        public static void GetLeaderboardEntrys(string androidBoardId, string iOsId, Action<LeaderBoardEntry[]> action, int numEntries)
        {
            // ReSharper disable once UseNullPropagation
            if (_SocialHandler != null)
                _SocialHandler.GetLeaderboardEntries(androidBoardId, iOsId, action, numEntries);
        }

        /// <summary>
        /// triggers the award event
        /// </summary>
        /// <param name="achievement"></param>
        /// <param name="value"></param>
        internal static void AwardAchievement(Achievement achievement, double value)
        {
            // Raised once per target crossed, with the achievement and that target value as
            // arguments.
            EventsService.TriggerEvent(Defined.Social.AchievementAwarded, achievement, value);
        }

        /// <summary>
        /// Set the leaderboard progress
        /// </summary>
        /// <param name="androidId"></param>
        /// <param name="iOsId"></param>
        /// <param name="score"></param>
        public static void SetLeaderboardProgress(string androidId, string iOsId, long score)
        {
            // ReSharper disable once UseNullPropagation
            if (_SocialHandler != null)
                _SocialHandler.SetLeaderboardProgress(androidId, iOsId, score);
        }
    }
}
