/*
 * FirstLaunch runs on a cleared save and checks that the game has initialised with the fruit
 * picker showing. It writes a screenshot to the temp folder and then saves a fruit and a credit of
 * 60. Between the launches, the fact checks that the screenshot file is not empty. LaterLaunch
 * then checks that the picker is skipped, the fruit is restored and the stake has been chosen from
 * the saved credit.
 */
using System.IO;
using CS.Core.GameClasses.Objects.Scroll;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Platform;
using Xunit;

namespace Tests.Jobs
{
    using Game = CS.Core.Game;

    public class StartTests
    {
        private static readonly string Shot = Path.Combine(Path.GetTempPath(), "start-first.png");

        [Fact]
        public void FirstLaunchAsksForAFruitAndALaterLaunchShowsTheMainScreen()
        {
            GameRun.ClearSave();
            GameRun.Launch(typeof(StartTests), nameof(FirstLaunch));
            // The screenshot is on disk, so it can be checked after the launch has ended.
            Assert.True(new FileInfo(Shot).Length > 0);
            GameRun.Launch(typeof(StartTests), nameof(LaterLaunch));
        }

        private static void FirstLaunch()
        {
            using (var run = new GameRun())
            {
                Assert.True(GameCore.HasInit);
                Assert.Equal(Scroll.ScrollType.FRUIT_SELECT, Game.ScrollInstance.GetCurrentType());
                Assert.True(run.Host.Shot(Shot));
                // The chosen fruit is what makes the next launch a later one.
                PalGateway.ActivePal.SetSavedSetting("PlayerCharacter", 2);
                // The credit is saved in engine values, which the next launch reads at start.
                DataManager.SetEngineValue("Credit", 60L);
            }
        }

        private static void LaterLaunch()
        {
            using (var run = new GameRun())
            {
                Assert.NotEqual(Scroll.ScrollType.FRUIT_SELECT, Game.ScrollInstance.GetCurrentType());
                // The fruit comes back from the setting saved in the first launch.
                Assert.Equal(2, (int)Game.FruitType);
                // The start picks the highest stake within half the credit: of 60, the lowest.
                run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsIdle));
                Assert.Equal(25, Game.GameModel.GetCurrentStake());
            }
        }
    }
}
