using System;
using System.Linq;
using CS.Core.Global;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Input;
using Kraken.Core.Platform;
using Sbatman.Serialize;
using Xunit;

namespace Tests.Jobs
{
    using Game = CS.Core.Game;

    public class RoundTests
    {
        // Bottom bar and picker touches, from 10_Main.xml and 20_Scroll.xml.
        private const float MINUS_X = 625, PLUS_X = 955, START_X = 1240, BAR_Y = 1000;

        [Fact]
        public void ARoundTakesTheStakePaysWhatTheModelScoredAndIsRebuiltAfterARestart()
        {
            GameRun.ClearSave();
            GameRun.Launch(typeof(RoundTests), nameof(ChooseAFirstFruit));
            GameRun.Launch(typeof(RoundTests), nameof(StakeStartAndPlaceHalfTheStrips));
            GameRun.Launch(typeof(RoundTests), nameof(FinishTheRebuiltRound));
        }

        /// <summary>
        /// The fruit picker has its own test; here the first fruit is saved as the picker saves it.
        /// </summary>
        private static void ChooseAFirstFruit()
        {
            using (new GameRun())
            {
                PalGateway.ActivePal.SetSavedSetting("PlayerCharacter", 0);
            }
        }

        private static void StakeStartAndPlaceHalfTheStrips()
        {
            using (var run = new GameRun())
            {
                run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsIdle) && Game.MainSceneInstance.StartBtn.Visible && !InputManager.GetInputLock());
                Assert.Equal(3, Game.GameModel.CurrentMaxStakeIndex);
                Assert.Equal(3, Game.GameModel.CurrentStakeIndex);

                // One step above the unlocked maximum is shown locked: no Start, no further plus.
                Press(run, PLUS_X, () => Game.GameModel.CurrentStakeIndex == 4);
                Press(run, PLUS_X);
                Assert.Equal(4, Game.GameModel.CurrentStakeIndex);
                Assert.False(Game.MainSceneInstance.StartBtn.Visible);
                Press(run, MINUS_X, () => Game.GameModel.CurrentStakeIndex == 0);
                Assert.Equal(25, Game.GameModel.GetCurrentStake());
                Assert.False(Game.MainSceneInstance.StakeMinusBtn.Visible);

                Press(run, START_X, () => GameStateService.IsGameStateActive(Game.GsPlacingReel));
                Assert.Equal(1500 - 25, (long)PalGateway.ActivePal.GetCreditBank(true));
                Assert.Equal(1500L - 25, DataManager.GetEngineValue("Credit"));

                // The game's forcer deals set 0 three melon/strawberry/bell strips (three lines, 220
                // points) and set 1 three that make no line; the first goes by dragging the preview.
                int[][] strips = { new[] { 6, 5, 9 }, new[] { 6, 5, 9 }, new[] { 6, 5, 9 }, new[] { 6, 5, 9 }, new[] { 2, 9, 3 }, new[] { 8, 1, 4 } };
                for (int i = 0; i < strips.Length; i++)
                {
                    run.WaitFor(() => Game.MainSceneInstance.SlotOneBtn.InputEnabled);
                    Game.GameModel.ForceNextReelBand(strips[i]);
                    Place(run, i / 3, i == 0);
                    var saved = (Packet)((Packet)((Packet)DataManager.GetGameValue("AllReelsets")).GetObjects()[i / 3]).GetObjects()[i % 3];
                    Assert.Equal(strips[i], saved.GetObjects().Skip(1).Cast<int>());
                }
                Assert.Equal(220, Game.GameModel.GetTotalWins());
                Assert.Equal(true, DataManager.GetGameValue("GameInProgress"));
            }
        }

        private static void FinishTheRebuiltRound()
        {
            using (var run = new GameRun())
            {
                run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsPlacingReel));
                Assert.Equal(6, Game.GameModel.CurrentReelsPlaced);
                Assert.Equal(220, Game.GameModel.GetTotalWins());
                Assert.Equal(new[] { 6, 5, 9 }, Game.GameModel.GetMainReelSets()[0].Reels[2].ReelSymbols);
                Assert.Equal(25, Game.GameModel.GetCurrentStake());
                long credit = (long)PalGateway.ActivePal.GetCreditBank(true);
                Assert.Equal(1500 - 25, credit);

                for (int i = 6; i < 12; i++) Place(run, i / 3, false);
                run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsIdle), 60000);

                long win = Game.GameModel.GetLastWin();
                Assert.True(win >= 4 * 25, "220 points or more pay at least four stakes");
                Assert.Equal(Game.GameModel.GetWinnings(), win);
                Assert.Equal(credit + win, (long)PalGateway.ActivePal.GetCreditBank(true));
                Assert.Equal(credit + win, DataManager.GetEngineValue("Credit"));
                Assert.Equal(win, PalGateway.ActivePal.GetSavedSetting("TotalWins"));
                Assert.Equal(false, DataManager.GetGameValue("GameInProgress"));
                Assert.Null(DataManager.GetGameValue("AllReelsets"));
            }
        }

        /// <summary>
        /// Presses a bottom bar button, again after its cool-down until the condition holds (an
        /// achievement popup takes the touch that lands while it shows).
        /// </summary>
        private static void Press(GameRun run, float x, Func<bool> until = null)
        {
            run.WaitFor(() =>
            {
                run.Tap(x, BAR_Y);
                return until?.Invoke() ?? true;
            });
        }

        /// <summary>
        /// Places the dealt strip in a set as a player does, tapping again when a popup took the tap.
        /// </summary>
        private static void Place(GameRun run, int set, bool drag)
        {
            int placed = Game.GameModel.CurrentReelsPlaced;
            var clipper = GlobalGameElements.Reelsets[set].GetClipper();
            run.WaitFor(() =>
            {
                if (drag) run.Drag(250, 250, clipper.X + 100, clipper.Y + 100);
                else run.Tap(clipper.X + 100, clipper.Y + 100);
                return Game.GameModel.CurrentReelsPlaced == placed + 1;
            });
        }
    }
}
