using System;
using System.Linq;
using System.Reflection;
using Android.Views;
using CS.Core.GameClasses.Controller;
using CS.Core.GameClasses.Objects;
using CS.Core.GameClasses.Objects.Map;
using CS.Core.GameClasses.Objects.Scroll;
using CS.Core.GameClasses.ProgressionWheel;
using CS.Core.GameClasses.States;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Input;
using Kraken.Core.Platform;
using Kraken.Core.Sys;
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

        private static readonly int[] Win = { 6, 6, 1 }, A = { 1, 2, 3 }, B = { 4, 5, 6 }, C = { 7, 8, 9 };

        /// <summary>
        /// Set 0 makes two melon rows and a cherry row, 140 points, twice the stake; the rest win
        /// nothing.
        /// </summary>
        private static readonly (int, int[])[] WinningRound =
            { (0, Win), (0, Win), (0, Win), (1, A), (1, B), (1, C), (2, A), (2, B), (2, C), (3, A), (3, B), (3, C) };

        private static void ChooseFirstFruit(string setup = nameof(FirstFruit))
        {
            GameRun.ClearSave();
            GameRun.Launch(typeof(FeatureTests), setup);
        }

        /// <summary>
        /// Orange, as the picker leaves it: the other two starters locked.
        /// </summary>
        private static void FirstFruit()
        {
            using (new GameRun())
            {
                PalGateway.ActivePal.SetSavedSetting("PlayerCharacter", 2);
                UnlockedFruitManager.LockFruit(Map.SymbolType.CHERRY);
                UnlockedFruitManager.LockFruit(Map.SymbolType.LEMON);
            }
        }

        private static void FirstFruitAndGambleOn()
        {
            using (new GameRun())
            {
                PalGateway.ActivePal.SetSavedSetting("PlayerCharacter", 2);
                // As the Options toggle saves it.
                PalGateway.ActivePal.SetSavedSetting("Gamble", true);
            }
        }

        private static bool Until(GameRun run, Func<bool> condition, int timeoutMs)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition() && DateTime.UtcNow < end) run.Host.Wait(20);
            return condition();
        }

        private static bool Active(GameState state)
        {
            return GameStateService.IsGameStateActive(state);
        }

        /// <summary>
        /// Start, then deal each band given into its reel set by tapping the set; the band is chosen
        /// the forcer's way.
        /// </summary>
        private static void Deal(GameRun run, params (int set, int[] band)[] deals)
        {
            // The main screen takes input once the fade into it has ended.
            run.WaitFor(() => Active(Game.GsIdle) && Game.MainSceneInstance.StartBtn.Visible && !InputManager.GetInputLock());
            run.Tap(1240, 1000);
            foreach (var deal in deals)
            {
                run.WaitFor(() => Active(Game.GsPlacingReel));
                Game.GameModel.ForceNextReelBand((int[])deal.band.Clone());
                // An achievement popup over the sets takes a tap; a player waits for it to go.
                for (int i = 0; i < 5 && Active(Game.GsPlacingReel); i++)
                {
                    run.WaitFor(GameRun.NoPopup, 60000);
                    run.Tap(253 + 473 * deal.set, 700);
                    Until(run, () => !Active(Game.GsPlacingReel), 2000);
                }
                Assert.False(Active(Game.GsPlacingReel));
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
                var features = (1, new[] { FEATURE, FEATURE, FEATURE });
                Deal(run, features, features, features);
                run.WaitFor(() => Active(Game.GsStreakFeature) && GameRun.Field(Game.GsStreakFeature, "_CurrentState").Equals(StreakFeature.AnimState.IDLE));
                int total = Game.GameModel.GetFeatureModel().TotalFeatureWin;
                Func<StreakFeature.AnimState> state = () => (StreakFeature.AnimState)GameRun.Field(Game.GsStreakFeature, "_CurrentState");
                while (state() != StreakFeature.AnimState.END_TRANSITION)
                {
                    // The crank: pull its ball down from the top of the shaft, until a spin starts.
                    int spin = (int)GameRun.Field(Game.GsStreakFeature, "_CurrentSpin");
                    run.Drag(1620, 360, 1620, 900);
                    run.WaitFor(() => state() == StreakFeature.AnimState.IDLE || state() == StreakFeature.AnimState.END_TRANSITION, 30000);
                }
                // Each lit row paid into the bank shown, up to the total drawn; the tomato ended it.
                Assert.Equal(total, (int)GameRun.Field(Game.GsStreakFeature, "_CurrentBank"));
                Assert.Equal('7', (char)GameRun.Field(Game.GsStreakFeature, "_LastSymbolChar"));
                run.WaitFor(() => Active(Game.GsPlacingReel));
                Assert.Equal(new[] { 0, total, 0, 0 }, Game.GameModel.GetReelSetsWins());
                Assert.False(Game.GameModel.FeatureDetected(1));
            }
        }
    
        [Fact]
        public void AWinIsOfferedThePieGambleAndItsMoneyIsSettledAtRoundEnd()
        {
            ChooseFirstFruit(nameof(FirstFruitAndGambleOn));
            GameRun.Launch(typeof(FeatureTests), nameof(Gamble));
        }

        private static void Gamble()
        {
            using (var run = new GameRun())
            {
                long credit = (long)PalGateway.ActivePal.GetCreditBank(true);
                Deal(run, WinningRound);
                int stake = Game.GameModel.GetCurrentStake();
                run.WaitFor(() => Active(Game.GsGamble) && Game.GambleScene != null && !InputManager.GetInputLock());
                var scene = Game.GambleScene;
                Assert.Equal(2 * stake, (long)scene.GetCurrentStake());
                Assert.Equal(4 * stake, (long)scene.GetCurrentGambleAmount());
                run.Tap(600, 950); // plus: gamble to three times
                run.Tap(360, 950); // minus: back to twice
                run.Tap(600, 950);
                Assert.Equal(6 * stake, (long)scene.GetCurrentGambleAmount());
                run.Tap(1320, 950); // save half
                Assert.Equal(stake, (long)scene.GetSaveAmount());
                Assert.Equal(3 * stake, (long)scene.GetCurrentGambleAmount());
                var colour = scene.SwapButton.State;
                run.Tap(840, 950); // swap the colour bet on
                Assert.NotEqual(colour, scene.SwapButton.State);
                run.Tap(1080, 950); // gamble: wins a third of the time
                run.WaitFor(() => !scene.IsSpinning && Game.GambleScene != null);
                long gambleWin = (long)PalGateway.ActivePal.GetGambleBank();
                Assert.Equal(stake, (long)PalGateway.ActivePal.GetGambleStake());
                Assert.Contains(gambleWin, new long[] { 0, 3 * stake });
                if (gambleWin > 0) run.Tap(1560, 950); // collect
                run.WaitFor(() => Active(Game.GsIdle), 30000);
                Assert.Equal(credit - stake + 2 * stake - stake + gambleWin, (long)PalGateway.ActivePal.GetCreditBank(true));
            }
        }
    
        /// <summary>
        /// The phone tipped towards the box on the right, and back for any that roll past, until
        /// every coin has landed and the credit shown is the credit banked.
        /// </summary>
        private static void TipIn(GameRun run, CashBox box, int credit)
        {
            for (int i = 0; i < 8 && box.GetShownCredit() < credit; i++)
            {
                run.Host.Tilt(0, i % 2 == 0 ? 9 : -4, 3);
                Until(run, () => box.GetShownCredit() == credit, 5000);
            }
            Assert.Equal(credit, box.GetShownCredit());
        }

        [Fact]
        public void ACreditAwardDropsCoinsThatTiltingOrHoldingTheBoxBringsIn()
        {
            ChooseFirstFruit();
            GameRun.Launch(typeof(FeatureTests), nameof(Coins));
        }

        private static void Coins()
        {
            using (var run = new GameRun())
            {
                Deal(run, WinningRound);
                run.WaitFor(() => Active(Game.GsIdle));
                var box = Game.MainSceneInstance.CashBox;
                int credit = (int)(long)PalGateway.ActivePal.GetCreditBank(true);
                // The win is banked, and shown once its coins land.
                Assert.Equal(credit - 2 * Game.GameModel.GetCurrentStake(), box.GetShownCredit());
                TipIn(run, box, credit);
                run.Host.Tilt(0, 0, 9.8f);
                // Held with no coins out for five seconds of game time, the box turns the credit
                // into coins.
                run.WaitFor(GameRun.NoPopup, 60000);
                run.Host.Touch(MotionEventActions.Down, 1744, 996);
                run.WaitFor(() => box.GetShownCredit() < credit / 2, 60000);
                run.Host.Touch(MotionEventActions.Up, 1744, 996);
                run.Host.Hold(1744, 996, 3000); // holding it pushes the coins towards it
                TipIn(run, box, credit);
                Assert.Equal(credit, (int)(long)PalGateway.ActivePal.GetCreditBank(true));
                // A coin is dropped with the speed it is given, as the box gives each a sideways one.
                GameRun.Locked(() =>
                {
                    var coin = new Coin(1, new OpenTK.Vector2(20, 0), new OpenTK.Vector2(960, -400));
                    Assert.NotEqual(0f, ((FarseerPhysics.Dynamics.Fixture)GameRun.Field(coin, "_PhysicsFixture")).Body.LinearVelocity.X);
                });
            }
        }

        [Fact]
        public void ALevelUpSpinsThePrizeWheelPaysItsPrizeUnlocksAStakeAndAnnouncesAWorld()
        {
            ChooseFirstFruit();
            GameRun.Launch(typeof(FeatureTests), nameof(LevelUp));
        }

        /// <summary>
        /// The forcer's Level Up, the forcer closed, then Spin once the wheel is down; gives the
        /// prize it stopped on.
        /// </summary>
        private static Tuple<WheelTypes.SegmentType, int> SpinTheWheel(GameRun run, out LevelUpController controller)
        {
            var forcer = Game.MainGGameForcerController;
            GameRun.Locked(forcer.Activate);
            run.WaitFor(() => GameRun.Field(forcer, "_LevelUpController") == null); // the last one finished
            run.Tap(1550, 525);
            run.WaitFor(() => GameRun.Field(forcer, "_LevelUpController") != null);
            GameRun.Locked(forcer.Deactivate);
            var levelUp = controller = (LevelUpController)GameRun.Field(forcer, "_LevelUpController");
            Func<string> state = () => GameRun.Field(levelUp, "_CurrentState").ToString();
            run.WaitFor(() => state() == "AWAITING_BUTTON", 30000);
            run.Tap(875, 895);
            run.WaitFor(() => state() == "SHOWING_MESSAGE", 60000);
            return ((SegmentedWheel)GameRun.Field(levelUp, "_Wheel")).WinningSegment;
        }

        private static void LevelUp()
        {
            using (var run = new GameRun())
            {
                run.WaitFor(() => Active(Game.GsIdle));
                var xpBar = Game.MainSceneInstance.XpBar;

                // Level 1 always unlocks one of the two starters not chosen, then offers the picker.
                var prize = SpinTheWheel(run, out var controller);
                Assert.Equal(WheelTypes.SegmentType.UNLOCK_FRUIT, prize.Item1);
                Assert.Contains((Map.SymbolType)prize.Item2, new[] { Map.SymbolType.CHERRY, Map.SymbolType.LEMON });
                run.WaitFor(() => Game.ScrollInstance.GetCurrentType() == Scroll.ScrollType.FRUIT_SELECT && Game.ScrollInstance.IsHolding(), 30000);
                Assert.True(UnlockedFruitManager.IsFruitUnlocked((Map.SymbolType)prize.Item2));
                run.CloseScroll(240, 105);
                run.WaitFor(controller.IsComplete, 30000);
                Assert.Equal(1, BitConverter.ToInt32(Io.ReadFromUserStorage("LevelProgress", 0, 4, false), 0));

                // Level 2: any prize, paid as shown; the next stake unlocks and the level-2 world is announced.
                long credit = (long)PalGateway.ActivePal.GetCreditBank(true);
                int maxStake = Game.GameModel.GetCurrentMaxStake(), maxStakeIndex = Game.GameModel.CurrentMaxStakeIndex;
                prize = SpinTheWheel(run, out controller);
                double xp = (double)GameRun.Field(xpBar, "_TotalXp");
                run.WaitFor(() => GameRun.Field(controller, "_WorldMapAnimator") != null, 30000);
                Assert.Equal(maxStakeIndex + 1, Game.GameModel.CurrentMaxStakeIndex);
                Assert.True(UnlockedMapManager.GetMapList().Single(m => m.Level == 2).IsUnlocked);
                // The new world is shown on the map until the player goes back.
                run.WaitFor(() => GameRun.Field(GameRun.Field(controller, "_WorldMapAnimator"), "_CurrentState").ToString() == "WAITING_BACK_PRESS", 30000);
                run.Tap(240, 95);
                run.WaitFor(controller.IsComplete, 30000);
                Assert.Equal(2, BitConverter.ToInt32(Io.ReadFromUserStorage("LevelProgress", 0, 4, false), 0));
                int tier = prize.Item2;
                switch (prize.Item1)
                {
                    case WheelTypes.SegmentType.CREDIT:
                        Assert.Equal(credit + maxStake * new[] { 1, 2, 3, 5 }[tier - 1], (long)PalGateway.ActivePal.GetCreditBank(true));
                        break;
                    case WheelTypes.SegmentType.MORE_XP: // a share of the level's XP, scaled by the max stake
                        double levelXp = Game.GameModel.GetPointsForLevel(2);
                        Assert.Equal(xp + (int)(levelXp / (levelXp / new[] { 7.5, 15, 25, 70 }[tier - 1]) * Math.Round(maxStake * 0.1f)), (double)GameRun.Field(xpBar, "_TotalXp"));
                        break;
                    case WheelTypes.SegmentType.ARROW: // three arrows in a row: the Bell
                        Assert.True(UnlockedFruitManager.IsFruitUnlocked(Map.SymbolType.BELL));
                        break;
                    default:
                        Assert.True(UnlockedFruitManager.IsFruitUnlocked((Map.SymbolType)tier));
                        break;
                }
                // No XP takes the level past 80.
                GameRun.Locked(() => xpBar.AddXp(1000000, true));
                Assert.Equal(80, xpBar.GetCurrentLevel());
            }
        }
    }
}
