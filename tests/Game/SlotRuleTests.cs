/*
 * Tests the slot rules, mostly on a GameModel subclass that fills reel sets straight from band
 * positions, so no dealing or input is involved. Scores are read per set with GetReelSetsWins.
 * Other tests cover stake payouts per world and level XP on CS.Core.Stats.GameModel, the static
 * Compensator, and weighted streak draws. The constructor disposes Io, clears MemoryIo storage and
 * selects MemoryIo before each test.
 */
using System;
using System.Linq;
using CS.Core.GameClasses.Objects.Map;
using CS.Stats;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Sys;
using Tests.Engine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// The slot model's rules: four 3x3 sets filled with dealt three-symbol reels, scored by line.
    /// </summary>
    public class SlotRuleTests : IDisposable
    {
        // Reel band positions (top row first): 0 = melon, strawberry, bell; 3/6 hold no line with
        // them; 27 = three strawberries; 64 = feature, plum, orange.
        private const int MSB = 0, SSS = 27, FVO = 64;

        private class Model : GameModel
        {
            /// <summary>
            /// Each position is one reel. Its three symbols are read with GetReelSymbol for rows 0
            /// to 2 and placed into the set, so three positions fill a 3x3 grid.
            /// </summary>
            public void Deal(int set, params int[] positions)
            {
                foreach (int position in positions)
                    PlaceReelSet(set, position, Enumerable.Range(0, 3).Select(row => GetReelSymbol(position, row)).ToArray());
            }
        }

        public SlotRuleTests()
        {
            Io.Dispose();
            MemoryIo.Storage.Clear();
            SystemTypes.IO = typeof(MemoryIo);
        }

        public void Dispose()
        {
            Io.Dispose();
        }

        [Fact]
        public void EachWinningLinePaysItsSymbolsPoints()
        {
            var model = new Model();
            model.Deal(0, MSB, MSB, MSB);
            // Band positions 0, 3 and 6 side by side form no winning line, so set 1 adds nothing.
            model.Deal(1, 0, 3, 6);

            // Three rows win: melon 60, strawberry 40, bell 120; the diagonals do not.
            Assert.Equal(new[] { 220, 0, 0, 0 }, model.GetReelSetsWins());
            Assert.Equal(220, model.GetTotalWins());
        }

        [Fact]
        public void AFeatureLineStartsTheStreakAndScoresNothingItself()
        {
            var model = new Model();
            // The top row is three feature symbols. The plum and orange rows pay 60 between them,
            // and the feature row adds nothing.
            model.Deal(2, FVO, FVO, FVO);

            Assert.True(model.FeatureDetected(2));
            Assert.Equal(1, model.GetGameFeatureCount());
            Assert.Equal(40 + 20, model.GetReelSetsWins()[2]);
            FeatureModel feature = model.GetFeatureModel();
            Assert.Equal(2, feature.ReelSet);
            // The feature's total must equal the sum of its spins' awards.
            Assert.Equal(feature.TotalFeatureWin, feature.FeatGameData.Sum(spin => spin.AwardValue));
        }

        [Fact]
        public void NineAlikeIsNineEqualCellsAndAddsTwoHundred()
        {
            var model = new Model();
            // Three strawberry reels fill all nine cells with strawberries. Five lines at 40 give
            // 200, and the nine-alike bonus adds another 200.
            model.Deal(0, SSS, SSS, SSS);
            // Set 1 has three equal rows but mixed columns, so it is not nine alike.
            model.Deal(1, MSB, MSB, MSB);

            Assert.True(model.HasNineAlike(0));
            Assert.False(model.HasNineAlike(1));
            // All five lines pay strawberry's 40.
            Assert.Equal(200, model.GetReelSetsWins()[0]);
            model.AddNineAlikePoints(0);
            Assert.Equal(400, model.GetReelSetsWins()[0]);
        }

        [Fact]
        public void ThreeWinningSetsMultiplyByOneAndAHalfAndFourByTwo()
        {
            var model = new Model();
            model.Deal(0, MSB, MSB, MSB);
            model.Deal(1, MSB, MSB, MSB);
            // The multiplier depends on how many sets win: two give 1, three give 1.5 and four
            // give 2.
            Assert.Equal(1f, model.ReelsetMultiplier());
            model.Deal(2, MSB, MSB, MSB);
            Assert.Equal(1.5f, model.ReelsetMultiplier());
            model.Deal(3, MSB, MSB, MSB);
            Assert.Equal(2f, model.ReelsetMultiplier());
        }

        [Fact]
        public void EachWorldPaysItsOwnScoreTable()
        {
            DataManager.StaticInit();
            DataManager.StaticInit();
            var model = new CS.Core.Stats.GameModel();
            // The default stake is 25, so each payout below is a multiple of 25.
            Assert.Equal(25, model.GetCurrentStake());

            CS.Core.Game.MapType = Map.MapType.ORIGINAL;
            // The same point total pays differently per world. 155 points pays 3 stakes in
            // ORIGINAL but 2 in DESERT, and 99 pays nothing in ORIGINAL.
            Assert.Equal(3 * 25, model.GetPotentialWinnings(155));
            Assert.Equal(0, model.GetPotentialWinnings(99));

            CS.Core.Game.MapType = Map.MapType.DESERT;
            Assert.Equal(2 * 25, model.GetPotentialWinnings(155));
            Assert.Equal(100 * 25, model.GetPotentialWinnings(950));
        }

        [Fact]
        public void EachLevelNeedsItsXpAndTheStakesUnlockOnTheirLevelsUpToTheLast()
        {
            DataManager.StaticInit();
            var model = new CS.Core.Stats.GameModel();
            // The XP needed steps up between levels 3 and 4 and between 45 and 46, with further
            // steps by 61 and 76.
            Assert.Equal(new[] { 70, 70, 120, 120, 180, 240, 260 }, new[] { 0, 3, 4, 45, 46, 61, 76 }.Select(model.GetPointsForLevel));
            // The first stake unlocks at level 2, the next ones every three levels, every six past 41.
            Assert.False(model.HasReachedStakeLevel(1));
            Assert.True(model.HasReachedStakeLevel(2));
            Assert.Equal(new[] { 3, 6 }, new[] { 41, 42 }.Select(model.GetNextStakeLevel));
            // Once the stake index is at its maximum, there is no stake left to unlock, even at
            // level 80.
            model.CurrentMaxStakeIndex = model.GetMaxStakeIndex();
            Assert.False(model.HasReachedStakeLevel(80));
        }

        [Fact]
        public void TheCompensatorClimbsOnLossesAndFallsAfterABigWin()
        {
            Compensator.Init(false);
            Assert.Equal(7, Compensator.CompensatorLevel);

            Compensator.StartNewGame(25);
            // One stake lost with nothing returned raises the level by one, from 7 to 8.
            Compensator.UpdateCompensatorLevel(0, 25);
            Assert.Equal(8, Compensator.CompensatorLevel);

            // The fifth loss in a row adds 7 more, capped at the top level 14.
            for (int i = 0; i < 4; i++)
            {
                Compensator.StartNewGame(25);
                Compensator.UpdateCompensatorLevel(0, 25);
            }
            Assert.Equal(Compensator.MAX_COMP_LEVEL - 1, Compensator.CompensatorLevel);

            // Return above target takes one or two steps off, and a win over ten stakes one more.
            Compensator.StartNewGame(25);
            // Returning 1000 on a stake of 25 is 40 stakes, so from the capped level the result
            // lands at 11 or 12.
            Compensator.UpdateCompensatorLevel(1000, 25);
            Assert.InRange(Compensator.CompensatorLevel, 11, 12);
        }

        [Fact]
        public void StreakTotalsAreDrawnByWeightAndPaidExactlyByTheSpins()
        {
            // Every streak total that a draw may produce.
            int[] outcomes = { 40, 60, 80, 100, 120, 140, 160, 180, 200, 220, 240, 260, 280, 300, 320, 340, 360, 380, 400, 420, 440, 460, 480, 500, 520, 540, 560, 580, 600, 700, 800, 1000 };
            var draws = Enumerable.Range(0, 2000).Select(_ => FeatureDataCollection.GetGameFeatureData()).ToList();

            foreach (FeatureData draw in draws)
            {
                Assert.Contains(draw.AwardValue, outcomes);
                Assert.Equal(draw.AwardValue, draw.Spins.Sum(spin => spin.AwardValue));
                // The closing spin shows a tomato and pays nothing.
                Assert.Contains(draw.Spins.Last().Window, reel => reel[0] == FeatureDataCollection.StreakSymbols.TOMATO);
                Assert.Equal(0, draw.Spins.Last().AwardValue);
            }
            // 40 has weight 1 of 1219 and 140 to 220 about 145 each.
            Assert.True(draws.Count(d => d.AwardValue == 40) < 20);
            // With 2000 draws, a weight of 1 in 1219 expects about 1.6 draws of 40, well under 20.
            // Five totals at about 145 each cover about 59%, roughly 1190 draws, well over 1000.
            Assert.True(draws.Count(d => d.AwardValue >= 140 && d.AwardValue <= 220) > 1000);
        }
    }
}
