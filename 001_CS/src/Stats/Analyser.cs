/*
 * Scores 3-reel, 3-row slot outcomes drawn from one shared symbol band, and uses precomputed
 * tables to rank where a new reel stop helps most. FindPoints reads five pay lines from three band
 * positions. BuildAveragePointTables and BuildCompleteChanceTables call it in biased mode for
 * every position triple and store the per-triple values plus averages over the reels not yet set.
 * FindBestSlot and FindBestRtp read those tables for four slots holding 0 to 3 filled reels, add
 * bonuses for three or four slots completing together, and return the best slot index or the best
 * score. Both Build methods must run before either lookup, because the tables start zeroed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core;

namespace CS.Stats
{
    /// <summary>
    /// All state is static, so the tables built here are shared by every caller in the process.
    /// </summary>
    class Analyser
    {
        /// <summary>
        /// Point values for one symbol, indexed by the low nibble of its band code. Points is paid
        /// in normal scoring and BiasedPoints when FindPoints runs biased, which is the mode the
        /// tables are built with.
        /// </summary>
        struct Symbol
        {
            public readonly int Points;
            public readonly int BiasedPoints;

            public Symbol(int d, int e)
            {
                Points = d;
                BiasedPoints = e;
            }
        }

        /// <summary>
        /// A points threshold paired with a multiplier; within this class only the Points of
        /// entries 7 to 9 are read, as thresholds for biased scaling.
        /// </summary>
        public struct Award
        {
            public int Points;
            public short Multiplier;

            public Award(int a, short b)
            {
                Points = a;
                Multiplier = b;
            }
        }

        /// <summary>
        /// Four slots of three reels each: Slots[slot][reel] holds band positions and
        /// ReelCount[slot] says how many are filled, from 0 to 3. FindBestSlot reads positions only
        /// below that count.
        /// </summary>
        class SlotGameTy
        {
            /// <summary>
            /// Used as an index into _NaturalAveragePointsAdjusted, so it must stay within 0 to 4.
            /// </summary>
            public int NumberOfEmptySlots;

            public readonly int[][] Slots = UsefulThings.CreateJaggedArray<int[][]>(new[] { 4, 3 });

            public readonly int[] ReelCount = new int[4];
        }

        private const int SLOTS = 4;
        private const int SLOT_REELS = 3;
        /// <summary>
        /// Also bounds the loop that fills the five adjusted averages, one per possible count of
        /// empty slots.
        /// </summary>
        private const int MAX_PAY_LINES = 5;
        /// <summary>
        /// Added once when all five lines share one symbol, which means all nine visible cells
        /// match; the biased value applies during table building.
        /// </summary>
        private const int NINE_ALIKE_BONUS = 200;
        private const int NINE_ALIKE_BONUS_BIASED = 600;
        /// <summary>
        /// Turns award points into line-point thresholds: 900 / 15 = 60, 600 / 15 = 40, 400 / 15 ≈
        /// 26.7.
        /// </summary>
        private const double CONVERSION_CONSTANT = 15;
        /// <summary>
        /// Weights that FindBestSlot and FindBestRtp apply to the chance that three, or all four,
        /// slots complete a win.
        /// </summary>
        private const double BIASED_FOUR_WINNING_SLOTS_MULTIPLIER = 2;
        private const double BIASED_THREE_WINNING_SLOTS_MULTIPLIER = 1.75;

        /// <summary>
        /// Divisor for the natural average, indexed by the number of empty slots; its five entries
        /// match the range 0 to 4, and index 0 leaves the average unchanged.
        /// </summary>
        private static readonly double[] _SpecialConstant = { 1, 1.25, 2.55, 2.65, 2.65 };
        public static Award[] Awards = { new Award(0, 0), new Award(120, 2), new Award(150, 3), new Award(220, 4), new Award(270, 5), new Award(300, 6), new Award(350, 8), new Award(400, 20), new Award(600, 60), new Award(900, 100) };


        /// <summary>
        /// Band codes: the bits above the low nibble give each symbol its own flag, and the low
        /// nibble indexes _Symbols. ANDing three codes keeps a flag only if all three match; for
        /// example S_B &amp; S_R = 0x0001 has no flag left and scores nothing.
        /// </summary>
        const int S_F = 0x2000;
        const int S_B = 0x1001;

        const int S7 = 0x0802;

        const int S_R = 0x0403;
        const int S_M = 0x0204;
        const int S_S = 0x0105;
        const int S_V = 0x0086;
        const int S_P = 0x0047;
        const int S_O = 0x0028;
        const int S_C = 0x0019;

        /// <summary>
        /// SYM_MASK isolates the flag bits and IDX_MASK the _Symbols index.
        /// </summary>
        const int SYM_MASK = 0xFFF0;
        const int IDX_MASK = 0x000F;

        /// <summary>
        /// Ten entries, one per low-nibble index from 0 to 9. Entry 0 belongs to S_F, and its
        /// biased value is what biased scoring pays, since that mode draws no feature prize.
        /// </summary>
        private static readonly Symbol[] _Symbols ={
            new Symbol(248, 940),
            new Symbol(120, 300),
            new Symbol(60, 60),
            new Symbol(60, 60),
            new Symbol(60, 60),
            new Symbol(40, 40),
            new Symbol(40, 40),
            new Symbol(20, 20),
            new Symbol(20, 20),
            new Symbol(20, 20)
        };

        /// <summary>
        /// One circular reel strip shared by every reel. Positions index into it and wrap to the
        /// start when a line reads past the end, and every table dimension equals its length.
        /// </summary>
        readonly static int[] _Band =
            { S_M, S_S, S_B, S_O, S_B, S_P, S7, S_C, S_V, S_C, S_S, S_R, S_V, S_O, S_B,
			S_B, S_V, S_P, S_C, S_S, S_P, S_V, S7, S_C, S7, S_O, S7, S_S, S_S, S_S, S_S, S_B,
			S_R, S_P, S_O, S_R, S_S, S_O, S_P, S_C, S_P, S_C, S_R, S_C, S_C, S_F, S_P, S_P,
			S_V, S_O, S7, S_V, S_R, S_C, S_C, S_V, S_O, S_F, S_C, S_C, S7, S_O, S_O, S_V,
			S_F, S_V, S_O, S_O, S7, S_M, S_S, S_P, S_O, S_P, S_P, S_P, S_O, S7, S_C, S_R,
			S_O, S_M, S_V, S_V, S_V, S_P, S_P, S_R, S_O, S_O, S_O, S_M, S_C, S_R, S_P, S_S,
			S_R, S_M, S_B, S_M, S_M, S_M, S_S, S7, S_S, S_C, S_C, S_O, S_C, S_C, S_P, S_P,
			S_P, S_M, S_F };

        /// <summary>
        /// Row offsets per reel for the five pay lines: middle, top, bottom and the two diagonals.
        /// The visible window is the stored position and the next two.
        /// </summary>
        private static readonly int[][] _LineOffset = { new[] { 1, 1, 1 }, new[] { 0, 0, 0 }, new[] { 2, 2, 2 }, new[] { 0, 1, 2 }, new[] { 2, 1, 0 } };

        /// <summary>
        /// Feature prizes, paired index for index with the 32 weights in _FeatureDistribution.
        /// </summary>
        private static readonly int[] _FeaturePointsWin = 
		{
			40, 60, 80, 100, 120, 140, 160, 180, 200,
            220, 240, 260, 280, 300, 320, 340, 360,
            380, 400, 420, 440, 460, 480, 500, 520,
            540, 560, 580, 600, 700, 800, 1000
        };

        /// <summary>
        /// Relative weights for picking a _FeaturePointsWin entry; the trailing -1 is the sentinel
        /// where Distribution stops.
        /// </summary>
        private static readonly int[] _FeatureDistribution =
        {
            1,   10,  20,  40,  100, 120, 140, 148, 143, 140, 114, 24, 30, 30, 26, 26, 24, 22, 20, 17, 10, 8, 8, 8, 15, 15, 10, 10, 9, 6, 3, 2,
            -1
        };

        private static SlotGameTy _SimulatedGame = new SlotGameTy();

        private static readonly Random _RND = new Random();

        /// <summary>
        /// Exact biased points for each triple of reel positions, _Band.Length cubed entries in
        /// all.
        /// </summary>
        private static readonly double[][][] _PointsAverageTable3 = UsefulThings.CreateJaggedArray<double[][][]>(new[] { _Band.Length, _Band.Length, _Band.Length });

        /// <summary>
        /// Mean of the Table3 values over every third-reel position.
        /// </summary>
        private static readonly double[][] _PointsAverageTable2 = UsefulThings.CreateJaggedArray<double[][]>(new[] { _Band.Length, _Band.Length });

        /// <summary>
        /// Mean over every second and third position for a given first position.
        /// </summary>
        private static readonly double[] _PointsAverageTable1 = new double[_Band.Length];

        /// <summary>
        /// Mean of the biased points over every triple.
        /// </summary>
        private static double _NaturalAveragePoints;

        /// <summary>
        /// The natural average divided by _SpecialConstant, one value per count of empty slots.
        /// </summary>
        private static readonly double[] _NaturalAveragePointsAdjusted = new double[5];

        /// <summary>
        /// 1 where a triple scores above zero and 0 where it does not; Table2, Table1 and the
        /// natural chance are the matching win fractions.
        /// </summary>
        private static readonly double[][][] _CompleteChanceTable3 = UsefulThings.CreateJaggedArray<double[][][]>(new[] { _Band.Length, _Band.Length, _Band.Length });

        private static readonly double[][] _CompleteChanceTable2 = UsefulThings.CreateJaggedArray<double[][]>(new[] { _Band.Length, _Band.Length });

        private static readonly double[] _CompleteChanceTable1 = new double[_Band.Length];

        private static double _NaturalCompleteChance;

        public static long TotalThreeMultipliers;
        public static long TotalFourMultipliers;

        /// <summary>
        /// Weighted draw. It sums the weights up to the -1 sentinel, draws r from 0 to the total
        /// inclusive, and returns the first index whose running sum reaches r. With weights 1, 10,
        /// …, r = 0 or 1 gives index 0 and r = 2 to 11 gives index 1. It returns -1 when all
        /// weights are zero.
        /// </summary>
        private static int Distribution(int[] dist)
        {
            int i = 0;
            int l = 0;
            while (dist[l] != -1)
                i += dist[l++];
            if (i == 0)
                return -1;
            i = _RND.Next(i + 1);
            l = 0;
            int k = 0;
            for (; dist[k] != -1; k++)
            {
                l += dist[k];
                if (i <= l)
                    return k;
            }
            return -1;
        }

        /// <summary>
        /// Scores the 3x3 window whose reel tops are slotPos[0..2], so slotPos needs at least three
        /// band positions. Each line's three codes are ANDed, and a flag that survives means three
        /// alike, which pays that symbol. Unbiased mode swaps S_F payouts for a random feature
        /// prize, so only biased results can be repeated.
        /// </summary>
        private static int FindPoints(IList<int> slotPos, bool biased)
        {
            var i = 0;
            // j collects the flag common to every line. Starting at SYM_MASK drops the index bits,
            // so only a symbol shared by all five lines survives.
            var j = SYM_MASK;

            int k;
            for (k = 0; k < 5; k++)
            {
                // All bits start set, so the first AND yields the first code unchanged.
                var l = ushort.MaxValue;
                for (var i1 = 0; i1 < 3; i1++)
                {
                    var j1 = slotPos[i1] + _LineOffset[k][i1];
                    // One subtraction is enough because positions are below _Band.Length and
                    // offsets are at most 2.
                    if (j1 >= _Band.Length)
                        j1 -= _Band.Length;
                    l &= (ushort)_Band[j1];
                }
                j &= l;
                if ((l & SYM_MASK) > 0)
                {
                    if (biased)
                    {
                        // When three match, the AND result equals the shared code, so its low
                        // nibble is that symbol's index.
                        i += _Symbols[l & IDX_MASK].BiasedPoints;
                    }
                    else
                    {
                        if ((l & S_F) > 0)
                        {
                            var k1 = Distribution(_FeatureDistribution);
                            i += _FeaturePointsWin[k1];
                        }
                        else
                            i += _Symbols[l & IDX_MASK].Points;
                    }
                }
            }
            // Rows 0 to 2 are all lines, so a flag shared by every line means all nine cells
            // match.
            if (j > 0)
            {
                if (biased)
                    i += NINE_ALIKE_BONUS_BIASED;
                else
                    i += NINE_ALIKE_BONUS;
            }

            //Adding weighted advantages over the room rtp as awards appear infrequently
            if (biased)
            {
                // Example: two lines of a 20-point symbol give 40, which reaches 600 / 15 = 40, so
                // the score becomes 72. A score of 26 stays as it is, being below 400 / 15.
                if (i >= Awards[9].Points / CONVERSION_CONSTANT)
                    i = (int)(i * 2.0);
                else if (i >= Awards[8].Points / CONVERSION_CONSTANT)
                    i = (int)(i * 1.8);
                else if (i >= Awards[7].Points / CONVERSION_CONSTANT)
                    i = (int)(i * 1.6);
            }
            return i;
        }

        /// <summary>
        /// Walks every triple of band positions through FindPoints in biased mode. ai counts
        /// triples, ai1 sums points and ai2 holds the current position at each depth. Each inner
        /// total is folded into the level above after its average is stored, so Table2 and Table1
        /// are averages over the trailing positions. The walk runs _Band.Length cubed scorings.
        /// </summary>
        public static void BuildAveragePointTables()
        {
            var ai = new ulong[3];
            var ai1 = new ulong[3];
            var ai2 = new int[3];

            ai[0] = 0L;
            ai1[0] = 0L;
            ai2[0] = 0;
            while (ai2[0] < _Band.Length)
            {
                ai[1] = 0L;
                ai1[1] = 0L;
                ai2[1] = 0;
                while (ai2[1] < _Band.Length)
                {
                    ai[2] = 0L;
                    ai1[2] = 0L;
                    ai2[2] = 0;
                    while (ai2[2] < _Band.Length)
                    {
                        // ai2 is passed directly as the three reel positions.
                        var i = FindPoints(ai2, true);
                        ai1[2] += (ulong)i;
                        ai[2] += 1;
                        _PointsAverageTable3[ai2[0]][ai2[1]][ai2[2]] = i;
                        ai2[2]++;
                    }
                    _PointsAverageTable2[ai2[0]][ai2[1]] = (double)ai1[2] / ai[2];
                    ai[1] = ai[1] + ai[2];
                    ai1[1] = ai1[1] + ai1[2];
                    ai2[1]++;
                }
                _PointsAverageTable1[ai2[0]] = (double)ai1[1] / ai[1];
                ai[0] = ai[0] + ai[1];
                ai1[0] = ai1[0] + ai1[1];
                ai2[0]++;
            }

            _NaturalAveragePoints = (double)ai1[0] / ai[0];

            // Example: with a natural average of 10, four empty slots give 10 / 2.65 ≈ 3.77.
            for (int i = 0; i <= (MAX_PAY_LINES - 1); i++)
                _NaturalAveragePointsAdjusted[i] = _NaturalAveragePoints / _SpecialConstant[i];
        }

        /// <summary>
        /// Same walk as BuildAveragePointTables, but it stores 1 or 0 for whether a triple scores,
        /// so each average is a win probability over the reels not yet set.
        /// </summary>
        public static void BuildCompleteChanceTables()
        {
            var ai = new ulong[3];
            var ai1 = new ulong[3];
            var ai2 = new int[3];

            ai[0] = 0L;
            ai1[0] = 0L;
            ai2[0] = 0;
            while (ai2[0] < _Band.Length)
            {
                ai[1] = 0L;
                ai1[1] = 0L;
                ai2[1] = 0;
                while (ai2[1] < _Band.Length)
                {
                    ai[2] = 0L;
                    ai1[2] = 0L;
                    ai2[2] = 0;
                    while (ai2[2] < _Band.Length)
                    {
                        var chanceOfCompleteWin = FindPoints(ai2, true) > 0 ? 1 : 0;
                        ai1[2] += (ulong)chanceOfCompleteWin;
                        ai[2] += 1;
                        _CompleteChanceTable3[ai2[0]][ai2[1]][ai2[2]] = chanceOfCompleteWin;
                        ai2[2]++;
                    }
                    _CompleteChanceTable2[ai2[0]][ai2[1]] = (double)ai1[2] / ai[2];
                    ai[1] += ai[2];
                    ai1[1] += ai1[2];
                    ai2[1]++;
                }
                _CompleteChanceTable1[ai2[0]] = (double)ai1[1] / ai[1];
                ai[0] += ai[1];
                ai1[0] += ai1[1];
                ai2[0]++;
            }

            _NaturalCompleteChance = (double)ai1[0] / ai[0];
        }

        /// <summary>
        /// Tries band position rp as the next reel of each slot that is not full and returns the
        /// slot with the highest projected total. Slot i's value comes from the table one level
        /// deeper, which includes rp. Every other slot contributes its current averages, and empty
        /// ones use the adjusted natural values. Returns 0 if no slot can take the reel.
        /// </summary>
        private static int FindBestSlot(SlotGameTy slotGame, int rp)
        {
            //slotGame.Slots[i] is an array containing values for the three spinning reels of each slot
            //CompleteChanceTable - the relative to slot's filled reels probability of completing the slot & winning
            //PointsAverageTable  - the relative to slot's filled reels average points of completing the slot & winning
            //we want a big pay compared to the other slots so that we incite the user to play it

            //Initializing variables and constants
            var num = 0;
            double d1 = 0;
            var ad = new double[SLOTS];
            // Starts below any possible total, so the first slot evaluated is always taken.
            var d3 = -1.0;
            for (var i = 0; i <= 3; i++)
            {
                if (slotGame.ReelCount[i] != 3)
                {
                    double d2 = 0;
                    int k;
                    // The increment adds each slot's d1 to d2 after its body runs, so d2 ends as
                    // the sum over all four slots.
                    for (k = 0; k <= 3; d2 = d2 + d1, k++)
                    {
                        if (k == i)
                        {
                            //Pick the current Average points with reelstrip position rp
                            //Pick the current Complete chance with reelstrip position rp
                            switch (slotGame.ReelCount[k])
                            {
                                // rp fills the next unfilled reel, so the table used is one level
                                // deeper than the filled count.
                                case 0:
                                    d1 = _PointsAverageTable1[rp];
                                    break;
                                case 1:
                                    d1 = _PointsAverageTable2[slotGame.Slots[k][0]][rp];
                                    break;
                                case 2:
                                    d1 = _PointsAverageTable3[slotGame.Slots[k][0]][slotGame.Slots[k][1]][rp];
                                    break;
                            }

                            switch (slotGame.ReelCount[k])
                            {
                                case 0:
                                    ad[k] = _CompleteChanceTable1[rp];
                                    break;
                                case 1:
                                    ad[k] = _CompleteChanceTable2[slotGame.Slots[k][0]][rp];
                                    break;
                                case 2:
                                    ad[k] = _CompleteChanceTable3[slotGame.Slots[k][0]][slotGame.Slots[k][1]][rp];
                                    break;
                            }
                        }
                        else
                        {
                            //Pick the current Average points of slot k
                            //Pick the current Complete chance of slot k

                            switch (slotGame.ReelCount[k])
                            {
                                case 0:
                                    d1 = _NaturalAveragePointsAdjusted[slotGame.NumberOfEmptySlots];
                                    break;
                                case 1:
                                    d1 = _PointsAverageTable1[slotGame.Slots[k][0]];
                                    break;
                                case 2:
                                    d1 = _PointsAverageTable2[slotGame.Slots[k][0]][slotGame.Slots[k][1]];
                                    break;
                                case 3:
                                    d1 = _PointsAverageTable3[slotGame.Slots[k][0]][slotGame.Slots[k][1]][slotGame.Slots[k][2]];
                                    break;
                            }

                            switch (slotGame.ReelCount[k])
                            {
                                case 0:
                                    ad[k] = _NaturalCompleteChance;
                                    break;
                                case 1:
                                    ad[k] = _CompleteChanceTable1[slotGame.Slots[k][0]];
                                    break;
                                case 2:
                                    ad[k] = _CompleteChanceTable2[slotGame.Slots[k][0]][slotGame.Slots[k][1]];
                                    break;
                                case 3:
                                    ad[k] = _CompleteChanceTable3[slotGame.Slots[k][0]][slotGame.Slots[k][1]][slotGame.Slots[k][2]];
                                    break;
                            }
                        }
                    }

                    //Calculate multiplier chance for the point average adjustment
                    var third1 = ad[0] * ad[1] * ad[2] + ad[0] * ad[1] * ad[3] + ad[1] * ad[2] * ad[3] + ad[0] * ad[2] * ad[3];
                    var fourth1 = ad[0] * ad[1] * ad[2] * ad[3];
                    double biasedPointsAverage = 0;

                    // third1 sums the four products of three completion chances, and fourth1
                    // multiplies all four. Example: with every chance at 0.5, third1 = 0.5 and
                    // fourth1 = 0.0625, so the bonus is d2 × (0.875 + 0.125), which doubles d2.
                    if (third1 > 0)
                        biasedPointsAverage += d2 * third1 * BIASED_THREE_WINNING_SLOTS_MULTIPLIER;
                    if (fourth1 > 0)
                        biasedPointsAverage += d2 * fourth1 * BIASED_FOUR_WINNING_SLOTS_MULTIPLIER;

                    d2 += biasedPointsAverage;

                    // The strict comparison keeps the earliest slot on ties.
                    if (d2 > d3)
                    {
                        d3 = d2;
                        num = i;
                    }
                    //Skip unused slots
                    if (slotGame.ReelCount[i] == 0)
                    {
                        // An empty slot gives the same total wherever rp goes, so the scan stops
                        // here. The break leaves the outer loop, so no slot after the first empty
                        // one is scored.
                        break;
                    }
                }

            }
            return num;
        }

        /// <summary>
        /// Scores the same way as FindBestSlot, but over Reelset objects, and returns the highest
        /// projected total instead of its index, or -1 when every reelset is full. It indexes
        /// reelsets 0 to 3, so the list needs at least four entries.
        /// </summary>
        public static double FindBestRtp(List<Reelset> reelsets, int reelPosition)
        {
            //CompleteChanceTable - the relative to slot's filled reels probability of completing the slot & winning
            //PointsAverageTable  - the relative to slot's filled reels average points of completing the slot & winning

            //Initializing variables and constants
            double d1 = 0;
            double[] ad = new double[4];
            double best = -1.0;
            // Counts the whole list and indexes _NaturalAveragePointsAdjusted, so at most four
            // reelsets may be empty.
            int numberOfEmptyReelsets = reelsets.Count(t => t.GetNumberOfFilledReels() == 0);
            for (var i = 0; i < 4; i++)
            {
                if (!reelsets[i].IsFull())
                {
                    double reelsetAverage = 0;
                    for (int k = 0; k < 4; reelsetAverage += d1, k++)
                    {
                        Reelset slot = reelsets[k];
                        if (k == i)
                        {
                            //Pick the current Average points with reelstrip position rp
                            //Pick the current Complete chance with reelstrip position rp
                            switch (slot.GetNumberOfFilledReels())
                            {
                                case 0:
                                    d1 = _PointsAverageTable1[reelPosition];
                                    break;
                                case 1:
                                    // GetReel(n).ReelPosition supplies the band position that
                                    // SlotGameTy.Slots holds in FindBestSlot.
                                    d1 = _PointsAverageTable2[slot.GetReel(0).ReelPosition][reelPosition];
                                    break;
                                case 2:
                                    d1 = _PointsAverageTable3[slot.GetReel(0).ReelPosition][slot.GetReel(1).ReelPosition][reelPosition];
                                    break;
                            }

                            switch (slot.GetNumberOfFilledReels())
                            {
                                case 0:
                                    ad[k] = _CompleteChanceTable1[reelPosition];
                                    break;
                                case 1:
                                    ad[k] = _CompleteChanceTable2[slot.GetReel(0).ReelPosition][reelPosition];
                                    break;
                                case 2:
                                    ad[k] = _CompleteChanceTable3[slot.GetReel(0).ReelPosition][slot.GetReel(1).ReelPosition][reelPosition];
                                    break;
                            }
                        }
                        else
                        {
                            //Pick the current Average points of slot k
                            //Pick the current Complete chance of slot k
                            switch (reelsets[k].GetNumberOfFilledReels())
                            {
                                case 0:
                                    d1 = _NaturalAveragePointsAdjusted[numberOfEmptyReelsets];
                                    break;
                                case 1:
                                    d1 = _PointsAverageTable1[slot.GetReel(0).ReelPosition];
                                    break;
                                case 2:
                                    d1 = _PointsAverageTable2[slot.GetReel(0).ReelPosition][slot.GetReel(1).ReelPosition];
                                    break;
                                case 3:
                                    d1 = _PointsAverageTable3[slot.GetReel(0).ReelPosition][slot.GetReel(1).ReelPosition][slot.GetReel(2).ReelPosition];
                                    break;
                            }

                            switch (reelsets[k].GetNumberOfFilledReels())
                            {
                                case 0:
                                    ad[k] = _NaturalCompleteChance;
                                    break;
                                case 1:
                                    ad[k] = _CompleteChanceTable1[slot.GetReel(0).ReelPosition];
                                    break;
                                case 2:
                                    ad[k] = _CompleteChanceTable2[slot.GetReel(0).ReelPosition][slot.GetReel(1).ReelPosition];
                                    break;
                                case 3:
                                    ad[k] = _CompleteChanceTable3[slot.GetReel(0).ReelPosition][slot.GetReel(1).ReelPosition][slot.GetReel(2).ReelPosition];
                                    break;
                            }
                        }
                    }

                    //Calculate multiplier chance for the point average adjustment
                    var third1 = ad[0] * ad[1] * ad[2] + ad[0] * ad[1] * ad[3] + ad[1] * ad[2] * ad[3] + ad[0] * ad[2] * ad[3];
                    var fourth1 = ad[0] * ad[1] * ad[2] * ad[3];
                    double biasedPointsAverage = 0;

                    if (third1 > 0)
                        biasedPointsAverage += reelsetAverage * third1 * BIASED_THREE_WINNING_SLOTS_MULTIPLIER;
                    if (fourth1 > 0)
                        biasedPointsAverage += reelsetAverage * fourth1 * BIASED_FOUR_WINNING_SLOTS_MULTIPLIER;

                    reelsetAverage += biasedPointsAverage;

                    if (reelsetAverage > best)
                    {
                        best = reelsetAverage;
                    }
                    //Skip unused slots
                    if (reelsets[i].GetNumberOfFilledReels() == 0)
                    {
                        // Stops at the first empty reelset, as FindBestSlot does.
                        break;
                    }
                }
            }
            return best;
        }
    }
}
