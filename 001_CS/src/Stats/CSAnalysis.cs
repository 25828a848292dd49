/*
 * Builds a pre-scripted bonus sequence of three-reel, one-symbol spins whose streak wins add up
 * exactly to a weighted-random award. GetGameFeatureData draws the award through
 * WinDistributionTableValue. It lays down one three-of-a-kind line per drawn value tier until the
 * award is used up, and mixes in random filler lines from per-reel symbol pools. It then keeps
 * swapping symbols between rows within each reel until the recounted streak total equals the
 * award. A symbol pays once it has appeared on all three reels, in any order, over successive
 * spins, and its tracker then resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Platform;

namespace CS.Stats
{
    /// <summary>
    /// Stateless static generator; every random draw here goes through GameModel.GetRandom, so
    /// sequences cannot be replayed from a seed.
    /// </summary>
    public class FeatureDataCollection
    {
        /// <summary>
        /// Award values in points, index-parallel to _FeatureWinDistribution: the index drawn from
        /// that table is used here, so both arrays must keep the same length and order.
        /// </summary>
        private static readonly int[] _FeatureOutcomes =
        {
            40, 60, 80, 100, 120, 140, 160, 180, 200, 220, 240, 260, 280, 300, 320, 340, 360, 380, 400, 420, 440,
            460, 480, 500, 520, 540, 560, 580, 600, 700, 800, 1000
        };

        /// <summary>
        /// Symbol-to-value tiers ordered from highest to lowest value; the tier searches rely on
        /// this descending order, and the recount addresses entries by fixed index (0 for BELL down
        /// to 5 for CHERRY).
        /// </summary>
        private static readonly Tuple<char, int>[] _WinValues =
        {
            new Tuple<char, int>('6', 500),
            new Tuple<char, int>('5', 200),
            new Tuple<char, int>('4', 100),
            new Tuple<char, int>('3', 50),
            new Tuple<char, int>('2', 20),
            new Tuple<char, int>('1', 10)
        };

        /// <summary>
        /// Relative weights for the award; an entry's chance is its weight over the total of 1219,
        /// e.g. 180 points comes up 146 times in 1219. PointsToAward mirrors _FeatureOutcomes but
        /// is not read when picking.
        /// </summary>
        private static readonly FeatureDistribution[] _FeatureWinDistribution =
        {
            new FeatureDistribution(40, 1),
            new FeatureDistribution(60, 10),
            new FeatureDistribution(80, 20),
            new FeatureDistribution(100, 40),
            new FeatureDistribution(120, 102),
            new FeatureDistribution(140, 122),
            new FeatureDistribution(160, 142),
            new FeatureDistribution(180, 146),
            new FeatureDistribution(200, 145),
            new FeatureDistribution(220, 142),
            new FeatureDistribution(240, 114),
            new FeatureDistribution(260, 24),
            new FeatureDistribution(280, 30),
            new FeatureDistribution(300, 30),
            new FeatureDistribution(320, 30),
            new FeatureDistribution(340, 28),
            new FeatureDistribution(360, 24),
            new FeatureDistribution(380, 10),
            new FeatureDistribution(400, 10),
            new FeatureDistribution(420, 9),
            new FeatureDistribution(440, 8),
            new FeatureDistribution(460, 7),
            new FeatureDistribution(480, 4),
            new FeatureDistribution(500, 4),
            new FeatureDistribution(520, 4),
            new FeatureDistribution(540, 3),
            new FeatureDistribution(560, 3),
            new FeatureDistribution(580, 2),
            new FeatureDistribution(600, 2),
            new FeatureDistribution(700, 1),
            new FeatureDistribution(800, 1),
            new FeatureDistribution(1000, 1),
        };

        /// <summary>
        /// Single-character codes shared by the symbol pools, the recount switch and
        /// GameModel.GetStreakSymbolValue; TOMATO has no tier in _WinValues and never pays.
        /// </summary>
        public static class StreakSymbols
        {
            public const char CHERRY = '1';
            public const char ORANGE = '2';
            public const char PLUM = '3';
            public const char WATERMELON = '4';
            public const char STRAWBERRY = '5';
            public const char BELL = '6';
            public const char TOMATO = '7';
            public static readonly char[] AllSyms = { CHERRY, ORANGE, PLUM, WATERMELON, STRAWBERRY, BELL, TOMATO };

            /// <summary>
            /// Equals the length of AllSyms.
            /// </summary>
            public const int NUM_SYMS = 7;
        }

        /// <summary>
        /// Returns a new FeatureData whose spin AwardValues sum to its AwardValue, followed by one
        /// closing spin that carries zero.
        /// </summary>
        public static FeatureData GetGameFeatureData()
        {
            // offset rotates which of the three symbol pools each reel draws from and stays fixed
            // for the whole sequence.
            int offset = GameModel.GetRandom(3);
            int winIndex = WinDistributionTableValue();
            int winValue = _FeatureOutcomes[winIndex];
            // The search below always replaces this default, since every award is at least 40 and
            // the cheapest tier pays 10.
            Tuple<char, int> currWin = _WinValues[5];

            List<char[][]> Window = new List<char[][]>();
            // The first line uses the tier just after the first one worth less than the award: for
            // 100, 50 is the first value below it, so the first line is ORANGE at 20; for 1000 it
            // is STRAWBERRY at 200.
            for (int i = 0; i < _WinValues.Length; i++)
            {
                if (_WinValues[i].Item2 < winValue)
                {
                    currWin = (i + 1 < _WinValues.Length) ? _WinValues[i + 1] : _WinValues[i];
                    break;
                }
            }

            int remainingCredits = winValue;
            List<Tuple<char, int>> winsAllocated = new List<Tuple<char, int>>();
            // winReel (0..2) later picks the reel holding the random symbol in the inserted keep
            // line and the TOMATO in the closing spin.
            int winReel = GameModel.GetRandom(3);
            //Generate initial feature data
            do
            {
                //Place win
                char[][] line = new char[3][];
                // Each row holds three one-element char arrays, one per reel; a paying row repeats
                // the current tier's symbol on all three.
                for (int k = 0; k < line.Length; k++)
                    line[k] = new[]{currWin.Item1};
                Window.Add(line);
                // GetRandom(100) returns 0..99, so a filler row is added 69 times in 100, and the
                // next check (76..99) adds another 24 times in 100. Filler symbols can complete
                // streaks too; the recount below reconciles that.
                if (GameModel.GetRandom(100) > 30)
                {
                    line = new char[3][];
                    for (int k = 0; k < line.Length; k++)
                    {
                        var possible = GetPossibleSymbolsForReel(k, offset);
                        line[k] = new[] { possible[GameModel.GetRandom(possible.Length)] };
                    }
                    Window.Add(line);
                }

                if (GameModel.GetRandom(100) > 75)
                {
                    line = new char[3][];
                    for (int k = 0; k < line.Length; k++)
                    {
                        var possible = GetPossibleSymbolsForReel(k, offset);
                        line[k] = new[] { possible[GameModel.GetRandom(possible.Length)] };
                    }
                    Window.Add(line);
                }

                // All tiers are multiples of 10, awards are multiples of 20, and the next tier is
                // always drawn at or below what remains, so the count lands exactly on zero.
                remainingCredits -= currWin.Item2;
                winsAllocated.Add(currWin);

                //Find next
                int nextIndex = 0;
                // nextIndex becomes the most valuable tier still affordable.
                for (int k = 0; k < _WinValues.Length; k++)
                {
                    if (_WinValues[k].Item2 <= remainingCredits)
                    {
                        nextIndex = k;
                        break;
                    }
                }

                //Choose random from next index
                currWin = _WinValues[GameModel.GetRandom(nextIndex, _WinValues.Length)];

                if (remainingCredits < 0)
                {
                    remainingCredits = winValue;
                    for (int k = 0; k < _WinValues.Length; k++)
                    {
                        if (_WinValues[k].Item2 < winValue)
                        {
                            currWin = (k + 1 < _WinValues.Length) ? _WinValues[k + 1] : _WinValues[k];
                            break;
                        }
                    }
                }
            } while (remainingCredits > 0);

            bool finished = false;
            var keepLine = new char[3][];
            for (int k = 0; k < keepLine.Length; k++)
            {
                // Keep line: TOMATO on two reels and one pool symbol on winReel, which may itself
                // feed a streak.
                char sym = (k == winReel)
                    ? GetPossibleSymbolsForReel(k, offset)[GameModel.GetRandom(GetPossibleSymbolsForReel(k, offset).Length)]
                    : StreakSymbols.TOMATO;
                keepLine[k] = new[] { sym };
            }
            // GetRandom(1, Count) yields 1..Count-1, so the keep line never becomes the first or
            // last row.
            Window.Insert(GameModel.GetRandom(1, Window.Count), keepLine);
            List<FeatureSpin> FinalWindow = new List<FeatureSpin>();
            while (!finished)
            {
                FinalWindow.Clear();
                // newWindow is the same list as Window, so swaps persist between attempts; each
                // retry scrambles the previous arrangement further rather than starting over.
                var newWindow = Window;
                // Swaps only exchange symbols between rows within one reel column, so each reel
                // keeps the same symbols and only their order across spins changes.
                for (int l = 0; l < newWindow.Count; l++)
                {
                    int nextElement = (l + 1) % newWindow.Count;
                    // Both neighbours wrap around: row 0's previous row is the last, and the last
                    // row's next is row 0.
                    int prevElement = ((l - 1) >= 0) ? (l - 1) : (newWindow.Count - 1);
                    for (int g = 0; g < newWindow[l].Length; g++)
                    {
                        switch (g)
                        {
                            case 0:
                                // Reel 0 swaps with the row three ahead (wrapping) 69 times in
                                // 100.
                                if (GameModel.GetRandom(100) > 30)
                                {
                                    char swap1 = newWindow[l][g][0];
                                    nextElement = (l + 3) % newWindow.Count;
                                    newWindow[l][g][0] = newWindow[nextElement][g][0];
                                    newWindow[nextElement][g][0] = swap1;
                                }
                                break;
                            case 1:
                                // Reel 1 always moves: 49 times in 100 with the row two ahead,
                                // otherwise with the previous row.
                                if (GameModel.GetRandom(100) > 50)
                                {
                                    char swap2 = newWindow[l][g][0];
                                    nextElement = (l + 2) % newWindow.Count;
                                    newWindow[l][g][0] = newWindow[nextElement][g][0];
                                    newWindow[nextElement][g][0] = swap2;
                                }
                                else
                                {
                                    char swap2 = newWindow[l][g][0];
                                    newWindow[l][g][0] = newWindow[prevElement][g][0];
                                    newWindow[prevElement][g][0] = swap2;
                                }
                                break;
                            // Reel 2 always swaps with nextElement, which is the following row
                            // unless case 0 or case 1 reassigned it in this same row to three or
                            // two rows ahead.
                            case 2:
                            {
                                char swap3 = newWindow[l][g][0];
                                newWindow[l][g][0] = newWindow[nextElement][g][0];
                                newWindow[nextElement][g][0] = swap3;
                                break;
                            }
                        }
                    }
                }

                // One tracker per paying symbol with one flag per reel; they live across all rows
                // of the pass, so a streak can build over several spins. Example: CHERRY on reel 0
                // in one spin, reel 2 later and reel 1 after that pays 10 in that last spin, keyed
                // by reel 1, then clears.
                bool[] topLine = new bool[3];
                bool[] midLine = new bool[3];
                bool[] botLine = new bool[3];
                bool[] v1Line = new bool[3];
                bool[] v2Line = new bool[3];
                bool[] toptobot = new bool[3];

                int theSum = 0;
                //Recalculate win
                foreach (var spin in newWindow)
                {
                    // Maps the reel index whose symbol completed a streak to its value; each reel
                    // is visited once per spin, so keys cannot repeat.
                    Dictionary<int, int> spinWins = new Dictionary<int, int>();
                    int win = 0;
                    for (int g = 0; g < spin.Length; g++)
                    {
                       
                        char symbol = spin[g][0];
                        switch (symbol)
                        {
                            // TOMATO, like any character without a case, leaves every tracker
                            // unchanged.
                            case '7':
                                break;
                            case StreakSymbols.CHERRY:
                                topLine[g] = true;
                                if (topLine[0] && topLine[1] && topLine[2])
                                {
                                    theSum += _WinValues[5].Item2;
                                    win += _WinValues[5].Item2;
                                    spinWins.Add(g, _WinValues[5].Item2);
                                    topLine[0] = topLine[1] = topLine[2] = false;
                                }
                                break;
                            case StreakSymbols.ORANGE:
                                midLine[g] = true;
                                if (midLine[0] && midLine[1] && midLine[2])
                                {
                                    theSum += _WinValues[4].Item2;
                                    win += _WinValues[4].Item2;
                                    spinWins.Add(g, _WinValues[4].Item2);
                                    midLine[0] = midLine[1] = midLine[2] = false;
                                }
                                break;
                            case StreakSymbols.PLUM:
                                botLine[g] = true;
                                if (botLine[0] && botLine[1] && botLine[2])
                                {
                                    theSum += _WinValues[3].Item2;
                                    win += _WinValues[3].Item2;
                                    spinWins.Add(g, _WinValues[3].Item2);
                                    botLine[0] = botLine[1] = botLine[2] = false;
                                }
                                break;
                            case StreakSymbols.WATERMELON:
                                v1Line[g] = true;
                                if (v1Line[0] && v1Line[1] && v1Line[2])
                                {
                                    theSum += _WinValues[2].Item2;
                                    win += _WinValues[2].Item2;
                                    spinWins.Add(g, _WinValues[2].Item2);
                                    v1Line[0] = v1Line[1] = v1Line[2] = false;
                                }
                                break;
                            case StreakSymbols.STRAWBERRY:
                                v2Line[g] = true;
                                if (v2Line[0] && v2Line[1] && v2Line[2])
                                {
                                    theSum += _WinValues[1].Item2;
                                    win += _WinValues[1].Item2;
                                    spinWins.Add(g, _WinValues[1].Item2);
                                    v2Line[0] = v2Line[1] = v2Line[2] = false;
                                }
                                break;
                            case StreakSymbols.BELL:
                                toptobot[g] = true;
                                if (toptobot[0] && toptobot[1] && toptobot[2])
                                {
                                    theSum += _WinValues[0].Item2;
                                    win += _WinValues[0].Item2;
                                    spinWins.Add(g, _WinValues[0].Item2);
                                    toptobot[0] = toptobot[1] = toptobot[2] = false;
                                }
                                break;
                        }
                    }

                    FinalWindow.Add(new FeatureSpin(spin, spinWins, win));
                }

                // Only an exact match ends the loop; otherwise the grid is shuffled again and
                // recounted from fresh trackers, and FinalWindow is cleared first so only the
                // accepted pass is returned.
                if (theSum == winValue)
                {
                    finished = true;
                }

            }

            var lastSpin = new char[3][];

            for (int k = 0; k < lastSpin.Length; k++)
            {
                // Closing spin mirrors the keep line, with TOMATO on winReel and pool symbols
                // elsewhere; it is added after the accepted count and records no wins.
                char sym = (k == winReel) ? StreakSymbols.TOMATO : GetPossibleSymbolsForReel(k, offset)[GameModel.GetRandom(GetPossibleSymbolsForReel(k, offset).Length)]; 
                lastSpin[k] = new[] { sym };
            }
            FinalWindow.Add(new FeatureSpin(lastSpin, new Dictionary<int, int>(), 0));

            return new FeatureData(FinalWindow, winValue);
        }

        /// <summary>
        /// Pools weight symbols by repetition: pool 0 is four CHERRY, three ORANGE, one WATERMELON
        /// and one BELL; pool 1 is three ORANGE, two PLUM, one WATERMELON and one STRAWBERRY; pool
        /// 2 is four CHERRY, two PLUM, one STRAWBERRY and one BELL. With offset 1, reel 0 uses pool
        /// 1, reel 1 pool 2 and reel 2 pool 0. A new array is returned each call.
        /// </summary>
        private static char[] GetPossibleSymbolsForReel(int reel, int offset)
        {
            switch ((reel + offset) % 3)
            {
                case 0:
                    return new[] { StreakSymbols.CHERRY, StreakSymbols.CHERRY, StreakSymbols.CHERRY, StreakSymbols.CHERRY, StreakSymbols.ORANGE, StreakSymbols.ORANGE, StreakSymbols.ORANGE, StreakSymbols.WATERMELON, StreakSymbols.BELL };

                case 1:
                    return new[] { StreakSymbols.ORANGE, StreakSymbols.ORANGE, StreakSymbols.ORANGE, StreakSymbols.PLUM, StreakSymbols.PLUM, StreakSymbols.WATERMELON, StreakSymbols.STRAWBERRY };

                case 2:
                    return new[] { StreakSymbols.CHERRY, StreakSymbols.CHERRY, StreakSymbols.CHERRY, StreakSymbols.CHERRY, StreakSymbols.PLUM, StreakSymbols.PLUM, StreakSymbols.STRAWBERRY, StreakSymbols.BELL };

                default:
                    // Reached only when reel + offset is negative, because C# % keeps the sign of
                    // the dividend.
                    throw new Exception("Unknown reel given");
            }
        }

        /// <summary>
        /// Draws 0..1218 and returns the index whose cumulative range holds it: 0 gives index 0,
        /// 1..10 index 1, 11..30 index 2. The ranges tile 0..sum-1 exactly, so a match is always
        /// found.
        /// </summary>
        private static int WinDistributionTableValue()
        {
            var sum = _FeatureWinDistribution.Sum(t => t.Weight);
            int currProg = 0;
            int rngValue = GameModel.GetRandom(sum);

            for (int i = 0; i < _FeatureWinDistribution.Length; i++)
            {
                if (rngValue >= AccumulatedWeightValue(_FeatureWinDistribution, i) && rngValue < AccumulatedWeightValue(_FeatureWinDistribution, i) + _FeatureWinDistribution[i].Weight)
                {
                    currProg = i;
                    break;
                }
            }

            return currProg;
        }

        /// <summary>
        /// Sum of the weights before currentProgress; for index 3 that is 1 + 10 + 20 = 31.
        /// </summary>
        private static int AccumulatedWeightValue(FeatureDistribution[] distTable, int currentProgress)
        {
            if (currentProgress == 0)
            {
                return 0;
            }
            int total = 0;
            for (int i = 0; i < currentProgress; i++)
            {
                total += distTable[i].Weight;
            }

            return total;
        }
    }

    /// <summary>
    /// AwardValue equals the sum of the AwardValue of every entry in Spins.
    /// </summary>
    public class FeatureData
    {
        public int AwardValue;
        public List<FeatureSpin> Spins;

        public FeatureData(List<FeatureSpin> spins, int winValue)
        {
            this.Spins = spins;
            this.AwardValue = winValue;
        }
    }

    /// <summary>
    /// One spin: Window holds one symbol per reel, SpinWins maps reel indices where a streak
    /// completed to its value, and AwardValue is their total.
    /// </summary>
    public class FeatureSpin
    {
        public char[][] Window;
        public int AwardValue;
        public Dictionary<int, int> SpinWins;

        public FeatureSpin(char[][] window, Dictionary<int, int> spinWins, int win)
        {
            this.Window = window;
            this.AwardValue = win;
            this.SpinWins = spinWins;
        }
    }

    /// <summary>
    /// Weighted entry for WinDistributionTableValue, which reads only Weight.
    /// </summary>
    class FeatureDistribution
    {
        public int PointsToAward;
        public int Weight;

        public FeatureDistribution(int points, int weight)
        {
            this.PointsToAward = points;
            this.Weight = weight;
        }
    }
}
