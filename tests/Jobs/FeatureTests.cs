using System;
using System.Reflection;
using CS.Core.GameClasses.States;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Platform;
using Xunit;

namespace Tests.Jobs
{
    using Game = CS.Core.Game;

    /// <summary>
    /// The features around the round, each from the program's start: streak, pie gamble, coins into
    /// the cash box, level up and the prize wheel.
    /// </summary>
    public class FeatureTests
    {
        private const int FEATURE = 10;

        private static void ChooseFirstFruit()
        {
            GameRun.ClearSave();
            GameRun.Launch(typeof(FeatureTests), nameof(FirstFruit));
        }

        private static void FirstFruit()
        {
            using (new GameRun())
            {
                PalGateway.ActivePal.SetSavedSetting("PlayerCharacter", 2);
            }
        }

        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static bool Active(GameState state)
        {
            return GameStateService.IsGameStateActive(state);
        }

        /// <summary>
        /// Start, then deal the bands given (the forcer's way of choosing the next band) into the
        /// reel sets given, tapping each set.
        /// </summary>
        private static void Deal(GameRun run, int[] band, params int[] sets)
        {
            try { run.WaitFor(() => Active(Game.GsIdle) && Game.MainSceneInstance.StartBtn.Visible); }
            catch { run.Host.Shot("/tmp/fail.png"); System.IO.File.WriteAllText("/tmp/fail.txt", Active(Game.GsIdle) + " scroll " + Game.ScrollInstance.GetCurrentType() + " idle " + Game.ScrollInstance.IsIdle() + " shown " + Game.MainSceneInstance.CashBox.GetShownCredit() + " stake " + Game.GameModel.GetCurrentStake() + " idx " + Game.GameModel.CurrentStakeIndex + " max " + Game.GameModel.CurrentMaxStakeIndex); throw; }
            run.Host.Tap(1240, 1000);
            foreach (int set in sets)
            {
                run.WaitFor(() => Active(Game.GsPlacingReel));
                Game.GameModel.ForceNextReelBand((int[])band.Clone());
                run.Host.Wait(100);
                run.Host.Tap(253 + 473 * set, 700);
                run.WaitFor(() => !Active(Game.GsPlacingReel));
            }
        }

        [Fact]
        public void ThreeFeatureSymbolsOnALineStartTheStreakAndItsTotalGoesToThatSet()
        {
            ChooseFirstFruit();
            GameRun.Launch(typeof(FeatureTests), nameof(Streak));
        }

        private static void Streak()
        {
            using (var run = new GameRun())
            {
                Deal(run, new[] { FEATURE, FEATURE, FEATURE }, 1, 1, 1);
                run.WaitFor(() => Active(Game.GsStreakFeature) && Field(Game.GsStreakFeature, "_CurrentState").Equals(StreakFeature.AnimState.IDLE));
                int total = Game.GameModel.GetFeatureModel().TotalFeatureWin;
                Func<StreakFeature.AnimState> state = () => (StreakFeature.AnimState)Field(Game.GsStreakFeature, "_CurrentState");
                while (state() != StreakFeature.AnimState.END_TRANSITION)
                {
                    // The crank: pull its ball down from the top of the shaft, until a spin starts.
                    int spin = (int)Field(Game.GsStreakFeature, "_CurrentSpin");
                    run.Host.Drag(1620, 360, 1620, 900);
                    run.Host.Wait(1500);
                    run.WaitFor(() => state() == StreakFeature.AnimState.IDLE || state() == StreakFeature.AnimState.END_TRANSITION, 30000);
                }
                // Each lit row paid into the bank shown, up to the total drawn; the tomato ended it.
                Assert.Equal(total, (int)Field(Game.GsStreakFeature, "_CurrentBank"));
                Assert.Equal('7', (char)Field(Game.GsStreakFeature, "_LastSymbolChar"));
                run.WaitFor(() => Active(Game.GsPlacingReel));
                Assert.Equal(new[] { 0, total, 0, 0 }, Game.GameModel.GetReelSetsWins());
                Assert.False(Game.GameModel.FeatureDetected(1));
            }
        }
    }
}
