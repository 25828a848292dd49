/*
 * Declares the game's achievements as static fields, all null until DefineAchievements fills them.
 * DefineAchievements empties the shared _All list and then calls Define once per field. Define
 * builds the Achievement, hands it to SocialManager.DescribeAchievement and appends it to _All, so
 * _All ends up in call order. GetAllAchievements hands out a copy of that list. The fields and
 * _All are static state shared by every caller, and a second DefineAchievements call swaps in new
 * objects for all of them.
 */
using System.Collections.Generic;
using Kraken.Core.Social;

namespace CS.Core
{
    /// <summary>
    /// The game's achievements. Each is registered with the SocialManager by DefineAchievements,
    /// under its own name as both platform ids; its target is the count the game's callers add up
    /// to (wins, levels, points, features...).
    /// </summary>
    public static class Achievements
    {
        /// <summary>
        /// Each of these fields keeps the object from the latest DefineAchievements run. Code that
        /// cached an earlier reference keeps the old object, which is no longer in _All.
        /// </summary>
        public static Achievement PlayedAGame;
        public static Achievement GotAWin;
        public static Achievement Got10Wins;
        public static Achievement Got50Wins;
        public static Achievement Got100Wins;
        public static Achievement Got500Wins;
        public static Achievement Got1000Wins;
        public static Achievement Got5000Wins;
        public static Achievement Got10000Wins;
        public static Achievement CherryWin;
        public static Achievement OrangeWin;
        public static Achievement LemonWin;
        public static Achievement PlumWin;
        public static Achievement StrawberryWin;
        public static Achievement MelonWin;
        public static Achievement StarWin;
        public static Achievement SevenWin;
        public static Achievement BellWin;
        public static Achievement ThreeWinningSetsX3;
        public static Achievement ThreeWinningSetsX10;
        public static Achievement ThreeWinningSetsX50;
        public static Achievement FourWinningSets;
        public static Achievement FourWinningSetsX3;
        public static Achievement FourWinningSetsX10;
        public static Achievement NineAlike;
        public static Achievement NineAlikeX5;
        public static Achievement NineAlikeX10;
        public static Achievement StreakBonus;
        public static Achievement StreakBonusX10;
        public static Achievement StreakBonusX25;
        public static Achievement StreakBonusX50;
        public static Achievement StreakThousand;
        public static Achievement GambleWinsX60;
        public static Achievement GambleWinsX100;
        public static Achievement ConsecutiveWinsX5;
        public static Achievement ConsecutiveWinsX10;
        public static Achievement CumulativePoints1000;
        public static Achievement CumulativePoints10000;
        public static Achievement CumulativePoints100000;
        public static Achievement LevelUp5;
        public static Achievement LevelUp10;
        public static Achievement LevelUp20;
        public static Achievement LevelUp39;

        /// <summary>
        /// Holds the achievements in the order Define was called. The field itself is readonly, but
        /// its contents are rebuilt on every DefineAchievements call.
        /// </summary>
        private static readonly List<Achievement> _All = new List<Achievement>();

        /// <summary>
        /// Builds every achievement afresh and registers it, in the order the achievement list
        /// shows them. Must run before the SocialManager loads the saved progress.
        /// </summary>
        public static void DefineAchievements()
        {
            // Emptying the list first stops a repeated call from leaving each achievement in it
            // twice. After the 43 Define calls below, it holds 43 entries.
            _All.Clear();
            PlayedAGame = Define("PlayedAGame", "Play a game", 1);
            GotAWin = Define("GotAWin", "Win a line", 1);
            // The target is passed as a double and Define wraps it in a one-element array, here {
            // 10.0 }.
            Got10Wins = Define("Got10Wins", "Win 10 lines", 10);
            Got50Wins = Define("Got50Wins", "Win 50 lines", 50);
            Got100Wins = Define("Got100Wins", "Win 100 lines", 100);
            Got500Wins = Define("Got500Wins", "Win 500 lines", 500);
            Got1000Wins = Define("Got1000Wins", "Win 1000 lines", 1000);
            Got5000Wins = Define("Got5000Wins", "Win 5000 lines", 5000);
            Got10000Wins = Define("Got10000Wins", "Win 10000 lines", 10000);
            CherryWin = Define("CherryWin", "Win a line of cherries", 1);
            OrangeWin = Define("OrangeWin", "Win a line of oranges", 1);
            LemonWin = Define("LemonWin", "Win a line of lemons", 1);
            PlumWin = Define("PlumWin", "Win a line of plums", 1);
            StrawberryWin = Define("StrawberryWin", "Win a line of strawberries", 1);
            MelonWin = Define("MelonWin", "Win a line of melons", 1);
            StarWin = Define("StarWin", "Win a line of stars", 1);
            SevenWin = Define("SevenWin", "Win a line of sevens", 1);
            BellWin = Define("BellWin", "Win a line of bells", 1);
            ThreeWinningSetsX3 = Define("ThreeWinningSetsX3", "Win with three sets 3 times", 3);
            ThreeWinningSetsX10 = Define("ThreeWinningSetsX10", "Win with three sets 10 times", 10);
            ThreeWinningSetsX50 = Define("ThreeWinningSetsX50", "Win with three sets 50 times", 50);
            FourWinningSets = Define("FourWinningSets", "Win with all four sets", 1);
            FourWinningSetsX3 = Define("FourWinningSetsX3", "Win with all four sets 3 times", 3);
            FourWinningSetsX10 = Define("FourWinningSetsX10", "Win with all four sets 10 times", 10);
            NineAlike = Define("NineAlike", "Get nine alike", 1);
            NineAlikeX5 = Define("NineAlikeX5", "Get nine alike 5 times", 5);
            NineAlikeX10 = Define("NineAlikeX10", "Get nine alike 10 times", 10);
            StreakBonus = Define("StreakBonus", "Play the streak bonus", 1);
            StreakBonusX10 = Define("StreakBonusX10", "Play the streak bonus 10 times", 10);
            StreakBonusX25 = Define("StreakBonusX25", "Play the streak bonus 25 times", 25);
            StreakBonusX50 = Define("StreakBonusX50", "Play the streak bonus 50 times", 50);
            // Unlike the counted entries, the 1000 here appears only in the display text. The
            // target is 1, so reaching the thousand is not checked in this class.
            StreakThousand = Define("StreakThousand", "Win 1000 in the streak bonus", 1);
            GambleWinsX60 = Define("GambleWinsX60", "Win 60 gambles", 60);
            GambleWinsX100 = Define("GambleWinsX100", "Win 100 gambles", 100);
            ConsecutiveWinsX5 = Define("ConsecutiveWinsX5", "Win 5 games in a row", 5);
            ConsecutiveWinsX10 = Define("ConsecutiveWinsX10", "Win 10 games in a row", 10);
            CumulativePoints1000 = Define("CumulativePoints1000", "Score 1000 points", 1000);
            CumulativePoints10000 = Define("CumulativePoints10000", "Score 10000 points", 10000);
            CumulativePoints100000 = Define("CumulativePoints100000", "Score 100000 points", 100000);
            // For the level entries the target equals the level named in the text, e.g. 5 for
            // LevelUp5, rather than a number of level-ups.
            LevelUp5 = Define("LevelUp5", "Reach level 5", 5);
            LevelUp10 = Define("LevelUp10", "Reach level 10", 10);
            LevelUp20 = Define("LevelUp20", "Reach level 20", 20);
            LevelUp39 = Define("LevelUp39", "Reach level 39", 39);
        }

        /// <summary>
        /// Returns a new list on each call, so callers may add or remove entries without touching
        /// _All, though the Achievement objects inside are the same instances. Before
        /// DefineAchievements has run, the list is empty.
        /// </summary>
        public static List<Achievement> GetAllAchievements()
        {
            return new List<Achievement>(_All);
        }

        /// <summary>
        /// Both platform ids are set to id, followed by the display name and the one-element target
        /// array.
        /// </summary>
        private static Achievement Define(string id, string name, double target)
        {
            var achievement = new Achievement(id, id, name, new[] { target });
            // The achievement is described to SocialManager before it is added to _All. If that
            // call throws, the entry is neither listed nor assigned to its field.
            SocialManager.DescribeAchievement(achievement);
            _All.Add(achievement);
            return achievement;
        }
    }
}
