/*
 * Each test drives the game from its start through GameRun.Launch, and one fact chains several
 * launches that share the save on disk but no static state. A first launch writes the save a later
 * launch starts from: a chosen fruit, level progress, a world or the rating counters. The world
 * picked in one launch reaches the next through AppContext data, which is process-wide and so
 * crosses load contexts. Two facts call the game's static classes directly, without a launch: the
 * free-credit timer and the world list built on in-memory storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using CS.Core.GameClasses.Controller;
using CS.Core.GameClasses.Objects;
using CS.Core.GameClasses.Objects.Map;
using CS.Core.GameClasses.Objects.Scroll;
using CS.Core.GameClasses.Scenes;
using CS.Core.GameClasses.States;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Misc;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Input;
using Kraken.Core.Platform;
using Kraken.Core.Sys;
using Tests.Engine;
using Xunit;

namespace Tests.Jobs
{
    using Game = CS.Core.Game;

    /// <summary>
    /// The world map, the map scroll and fruit picker, options, free credit and help, each run from
    /// the program's start. Touch points come from the layouts in 001_CS/Content/XML/Layout.
    /// </summary>
    public class WorldAndOptionsTests : IDisposable
    {
        /// <summary>
        /// The main-screen touch that opens the map scroll; each test that taps it then waits for
        /// the scroll to hold.
        /// </summary>
        private const float MAP_X = 1000, MAP_Y = 200;

        /// <summary>
        /// xUnit makes a new instance for each fact, so every fact starts from an empty save, while
        /// the launches inside one fact share theirs.
        /// </summary>
        public WorldAndOptionsTests()
        {
            GameRun.ClearSave();
        }

        /// <summary>
        /// Runs after every fact, in the test's own context, where the two facts without a launch
        /// use the game's statics.
        /// </summary>
        public void Dispose()
        {
            Io.Dispose();
        }

        /// <summary>
        /// The first three launches save level 5, travel to the level-5 world and check it after a
        /// relaunch; the last two save level 75 in the Asian world and close the world map over it.
        /// </summary>
        [Fact]
        public void WorldMapFromTheXpBarChangesTheWorldAndTheMapScrollLeadsBackToIt()
        {
            GameRun.Launch(typeof(WorldAndOptionsTests), nameof(LaterLaunchAtLevelFive));
            GameRun.Launch(typeof(WorldAndOptionsTests), nameof(TravelFromTheXpBar));
            GameRun.Launch(typeof(WorldAndOptionsTests), nameof(ReturnThroughTheMapScroll));
            GameRun.Launch(typeof(WorldAndOptionsTests), nameof(LaterLaunchAtLevelSeventyFive));
            GameRun.Launch(typeof(WorldAndOptionsTests), nameof(CloseTheWorldMapWithTheAsianWorld));
        }

        /// <summary>
        /// The first launch picks orange and unlocks the melon, so that the second has a fruit
        /// beyond the first to choose.
        /// </summary>
        [Fact]
        public void FruitPickerChoosesAFirstFruitThenAnUnlockedOneThatWalksOnTheMap()
        {
            GameRun.Launch(typeof(WorldAndOptionsTests), nameof(ChooseTheFirstFruit));
            GameRun.Launch(typeof(WorldAndOptionsTests), nameof(ChooseAnUnlockedFruitFromTheMapScroll));
        }

        /// <summary>
        /// The toggles are saved in the second launch and read back only after the third starts, so
        /// they come from the save and not from memory.
        /// </summary>
        [Fact]
        public void OptionsAreSavedAndReadBackAndTheirButtonsReachTheirScreens()
        {
            GameRun.Launch(typeof(WorldAndOptionsTests), nameof(LaterLaunch));
            GameRun.Launch(typeof(WorldAndOptionsTests), nameof(ToggleOptionsAndVisitTheirScreens));
            GameRun.Launch(typeof(WorldAndOptionsTests), nameof(ReadOptionsBackAndQuit));
        }

        /// <summary>
        /// The first launch saves the rating counters as already due, so the rating dialog is up
        /// when the second launch starts.
        /// </summary>
        [Fact]
        public void FreeCreditPaysTheMaxStakeOncePerWaitAndRatingPaysAfterTheStorePage()
        {
            GameRun.Launch(typeof(WorldAndOptionsTests), nameof(LaterLaunchWithARatingDue));
            GameRun.Launch(typeof(WorldAndOptionsTests), nameof(ClaimFreeCredit));
        }

        [Fact]
        public void HelpTurnsTenPagesBothWaysAndExits()
        {
            GameRun.Launch(typeof(WorldAndOptionsTests), nameof(LaterLaunch));
            GameRun.Launch(typeof(WorldAndOptionsTests), nameof(BrowseHelp));
        }

        /// <summary>
        /// TimeOfPress is static, so it can be set directly; the two checks sit just either side of
        /// the four-hour line, 3.99 hours unavailable and 4.01 available.
        /// </summary>
        [Fact]
        public void FreeCreditComesBackFourHoursAfterTheLastClaim()
        {
            FreeCreditButton.TimeOfPress = DateTime.Now - TimeSpan.FromHours(3.99);
            Assert.False(FreeCreditButton.IsFreeCreditAvailable());
            FreeCreditButton.TimeOfPress = DateTime.Now - TimeSpan.FromHours(4.01);
            Assert.True(FreeCreditButton.IsFreeCreditAvailable());
        }

        [Fact]
        public void WorldsGetTheLevelsInOrderTheFirstFromTheStartTheExtrasLast()
        {
            // With MemoryIo as the IO type and its storage empty, the map list is built afresh
            // instead of read from a save.
            MemoryIo.Storage.Clear();
            Kraken.Core.SystemTypes.IO = typeof(MemoryIo);

            var maps = UnlockedMapManager.GetMapList();

            Assert.Equal(new[] { 0, 2, 5, 10, 20, 30, 45, 60, 75 }, maps.Select(m => m.Level));
            Assert.Equal(Map.MapType.ORIGINAL, maps[0].Type);
            Assert.True(maps[0].IsUnlocked);
            // Only the last three worlds are compared as sets, so their order among themselves is
            // not checked, only that they are the extras.
            Assert.Equal(Map.ExtraMaps[0].OrderBy(t => t), maps.Skip(6).Select(m => m.Type).OrderBy(t => t));
            // Building the list also saves it under MapLevels.
            Assert.True(MemoryIo.Storage.ContainsKey("MapLevels"));
        }

        #region Launches

        /// <summary>
        /// Saving a chosen fruit lets the next launch go past the first-fruit picker to the main
        /// screen, which the later launches wait for.
        /// </summary>
        private static void LaterLaunch()
        {
            using (new GameRun())
            {
                PalGateway.ActivePal.SetSavedSetting("PlayerCharacter", (int)Map.SymbolType.CHERRY);
            }
        }

        private static void LaterLaunchAtLevelFive()
        {
            LaterLaunchAtLevel(5);
        }

        private static void LaterLaunchAtLevelSeventyFive()
        {
            LaterLaunchAtLevel(75, Map.MapType.ASIAN);
        }

        /// <summary>
        /// With no world given, the saved PlayerMap is left as it is.
        /// </summary>
        private static void LaterLaunchAtLevel(int level, Map.MapType? world = null)
        {
            using (new GameRun())
            {
                PalGateway.ActivePal.SetSavedSetting("PlayerCharacter", (int)Map.SymbolType.CHERRY);
                if (world != null) PalGateway.ActivePal.SetSavedSetting("PlayerMap", (int)world);
                // The saved level progress, as XpBar saves it: previous, shown and new level first.
                var progress = new byte[36];
                // Each of the first three four-byte ints is set to the level in BitConverter's
                // byte order; the rest of the 36 bytes stay zero. FeatureTests reads the level
                // back from offset 0 the same way.
                foreach (var at in new[] { 0, 4, 8 }) BitConverter.GetBytes(level).CopyTo(progress, at);
                Io.SaveToUserStorage("LevelProgress", progress, 0);
            }
        }

        private static void LaterLaunchWithARatingDue()
        {
            using (new GameRun())
            {
                PalGateway.ActivePal.SetSavedSetting("PlayerCharacter", (int)Map.SymbolType.CHERRY);
                // The rating prompt's saved counters: no launches left and its days gone by.
                DataManager.SetEngineValue("RateLaunchesLeft", 0);
                // Ticks of three days ago, so the prompt's waiting period has passed.
                DataManager.SetEngineValue("RateStartDate", DateTime.Now.AddDays(-3).Ticks);
            }
        }

        /// <summary>
        /// Taps the XP bar to open the world map, taps the world in the middle of the view, and
        /// checks that the swap of asset packs, the saved world, the map, the score thresholds and
        /// the music all follow.
        /// </summary>
        private static void TravelFromTheXpBar()
        {
            using (var run = new GameRun())
            {
                WaitForIdle(run);
                var original = Game.GameModel.GetScoreThresholds();
                run.Tap(1807, 118);
                WaitForWorldMap(run);
                // Level 5 unlocks the worlds of levels 0, 2 and 5; the view rests on the level 5 one.
                var world = UnlockedMapManager.GetMapList().Single(m => m.Level == 5).Type;
                // The pack is the second segment of the world's fruit asset prefix; its name also
                // gives the music's name.
                var pack = Map.GetFruitAssetPrefix(world).Split('/')[1];
                run.Tap(960, 400);
                // Travel is over once the new world's pack is loaded and the original world's pack
                // is unloaded.
                run.WaitFor(() => AssetPack.IsAssetPackLoaded(pack) && !AssetPack.IsAssetPackLoaded("MapOriginal"), 60000);
                WaitForIdle(run);

                Assert.Equal(world, Game.MapType);
                Assert.Equal((int)world, PalGateway.ActivePal.GetSavedSetting("PlayerMap"));
                GameRun.Locked(() =>
                {
                    // The closed world map no longer takes touches.
                    var events = (IDictionary)typeof(EventsService).GetField("_InternalEventsDb", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                    var pressed = events[Defined.Input.MousePressed.Name.ToLowerInvariant()];
                    Assert.DoesNotContain((List<EventsService.Event>)pressed.GetType().GetField("Events").GetValue(pressed), e => e.Target is WorldMap);
                });
                Assert.Equal(world, Game.MainSceneInstance.MapInstance.Type);
                Assert.NotEqual(original, Game.GameModel.GetScoreThresholds());
                Game.MainSceneInstance.StartMapMusic();
                // The name drops the pack's first three characters and is lowercased; a pack named
                // MapOriginal, for example, would give original-Music.
                Assert.Equal(pack.Substring(3).ToLower() + "-Music", Game.MainSceneInstance.MapMusic.SoundRefName);
                // Handed on to the next launch, whose load context is new but whose process is the
                // same.
                AppContext.SetData("WorldAndOptionsTests.World", world.ToString());
            }
        }

        /// <summary>
        /// After a relaunch the world comes back from the save; the map scroll's button opens the
        /// world map, and backing out of it changes nothing.
        /// </summary>
        private static void ReturnThroughTheMapScroll()
        {
            using (var run = new GameRun())
            {
                WaitForIdle(run);
                var world = Enum.Parse<Map.MapType>((string)AppContext.GetData("WorldAndOptionsTests.World"));
                Assert.Equal(world, Game.MapType);
                Assert.Equal(world, UnlockedMapManager.GetMapList().Single(m => m.Level == 5).Type);

                run.Tap(MAP_X, MAP_Y);
                run.WaitFor(() => Game.ScrollInstance.IsHolding());
                Assert.Equal(Scroll.ScrollType.MAP, Game.ScrollInstance.GetCurrentType());
                run.Tap(1620, 955);
                WaitForWorldMap(run);
                run.Tap(240, 95);
                run.WaitFor(() => !GameStateService.IsGameStateActive(Game.GsWorldMap));
                Assert.Equal(world, Game.MapType);
            }
        }

        /// <summary>
        /// The Asian world's dragons and their pending spawns go with the world map when it closes,
        /// and with the Asian world when the player leaves it.
        /// </summary>
        private static void CloseTheWorldMapWithTheAsianWorld()
        {
            // This launch starts at level 75 in the Asian world, saved by the launch before it.
            using (var run = new GameRun())
            {
                WaitForIdle(run);
                var map = Game.MainSceneInstance.MapInstance;
                // Kept before the world map opens, so the leaving check can later see the map's
                // ambient controller replaced.
                var asian = map.AmbientController;
                run.Tap(1807, 118);
                WaitForWorldMap(run);
                // The world map's own Asian node has a controller of its own, apart from the main
                // map's, and that one must leave nothing behind.
                var nodes = (List<CS.Core.GameClasses.Objects.WorldMap.WorldMapNode>)GameRun.Field(GameRun.Field(Game.GsWorldMap, "_WorldMapScene"), "_WorldNodes");
                var controller = GameRun.Field(nodes.Single(n => n.Type == Map.MapType.ASIAN), "_Controller");
                Assert.NotNull(controller);
                run.Tap(240, 95);
                run.WaitFor(() => !GameStateService.IsGameStateActive(Game.GsWorldMap));
                GameRun.Locked(() =>
                {
                    var timed = (List<TimedCallback>)typeof(EventsService).GetField("_TimedCallbacks", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                    // No timed callback that would end on the closed node's controller may stay
                    // queued.
                    Assert.DoesNotContain(timed, t => t.OnEnd?.Target == controller);
                    var dragon = (GameObject)GameRun.Field(controller, "_Dragon");
                    Assert.True(dragon == null || dragon.IsDisposed());
                });

                // Leaving the Asian world with a dragon in the air, as the world map's travel does.
                GameObject left = null;
                // Polls until a dragon is in flight. The check and the world change run in one
                // locked step, so no frame can end the flight in between; with no live dragon,
                // left is reset and polling goes on.
                run.WaitFor(() =>
                {
                    GameRun.Locked(() =>
                    {
                        left = (GameObject)GameRun.Field(asian, "_ActiveDragon");
                        if (left != null && !left.IsDisposed()) map.ChangeType(Map.MapType.ORIGINAL, true);
                        else left = null;
                    });
                    return left != null;
                }, 60000);
                // The ambient controller is replaced once the change has gone through, after which
                // the dragon that was in flight must be disposed.
                run.WaitFor(() => map.AmbientController != asian);
                Assert.True(left.IsDisposed());
            }
        }

        /// <summary>
        /// With the save cleared, the first launch opens on the fruit picker, and Options stays
        /// shut until a fruit is chosen.
        /// </summary>
        private static void ChooseTheFirstFruit()
        {
            using (var run = new GameRun())
            {
                run.WaitFor(() => Game.ScrollInstance.IsHolding());
                Assert.Equal(Scroll.ScrollType.FRUIT_SELECT, Game.ScrollInstance.GetCurrentType());
                // Options can't leave the picker before a first fruit is chosen.
                run.Tap(120, 995);
                Assert.Null(Game.MainSceneInstance.OptionsScreenInstance);
                // A tap that lands before the picker takes input is tapped again.
                run.WaitFor(() =>
                {
                    run.Tap(1252, 352);
                    // The picker keeps its chosen button privately; a value there shows that the
                    // tap landed.
                    return GameRun.Field(GameRun.Field(Game.ScrollInstance, "_CurrentContent"), "_ChosenFruitButton") != null;
                });
                // The back arrow comes once the other two starters have locked.
                run.CloseScroll(1680, 105);

                // The saved fruit is orange, and cherry stays locked, so the unused starters are
                // locked once the choice is made.
                Assert.Equal(Map.SymbolType.ORANGE, Game.FruitType);
                Assert.Equal((int)Map.SymbolType.ORANGE, PalGateway.ActivePal.GetSavedSetting("PlayerCharacter"));
                Assert.False(UnlockedFruitManager.IsFruitUnlocked(Map.SymbolType.CHERRY));
                // The prize wheel's fruit unlock, which saves UnlockedFruit.
                UnlockedFruitManager.UnlockFruit(Map.SymbolType.MELON);
            }
        }

        /// <summary>
        /// Reaches the fruit picker from the map scroll's button and chooses the melon unlocked in
        /// the launch before.
        /// </summary>
        private static void ChooseAnUnlockedFruitFromTheMapScroll()
        {
            using (var run = new GameRun())
            {
                WaitForIdle(run);
                Assert.Equal(Map.SymbolType.ORANGE, Game.FruitType);
                run.Tap(MAP_X, MAP_Y);
                run.WaitFor(() => Game.ScrollInstance.IsHolding());
                run.Tap(300, 955);
                run.WaitFor(() => Game.ScrollInstance.GetCurrentType() == Scroll.ScrollType.FRUIT_SELECT && Game.ScrollInstance.IsHolding());
                run.Tap(668, 352);
                run.Tap(1252, 602);
                run.CloseScroll(240, 105);

                Assert.Equal(Map.SymbolType.MELON, Game.FruitType);
                Assert.Equal((int)Map.SymbolType.MELON, PalGateway.ActivePal.GetSavedSetting("PlayerCharacter"));
                var fruit = Game.MainSceneInstance.MapInstance.PlayerFruit;
                var start = fruit.XOffset;
                // Under the lock, raising the map's score walks the player's fruit more than 50
                // units to the right, which the wait then sees.
                GameRun.Locked(() => Game.MainSceneInstance.MapInstance.IncreaseScore(40));
                run.WaitFor(() => fruit.XOffset > start + 50);
            }
        }

        /// <summary>
        /// The three taps on the top row turn turbo and gamble on and set the volume to full, as
        /// the saved settings read back show.
        /// </summary>
        private static void ToggleOptionsAndVisitTheirScreens()
        {
            using (var run = new GameRun())
            {
                WaitForIdle(run);
                var credit = PalGateway.ActivePal.GetCreditBank();
                run.OpenOptions();
                run.Tap(460, 335);
                run.Tap(700, 335);
                run.Tap(940, 335);
                Assert.Equal(true, PalGateway.ActivePal.GetSavedSetting("Turbo"));
                Assert.Equal(true, PalGateway.ActivePal.GetSavedSetting("Gamble"));
                Assert.Equal((int)VolumeControl.VolumeLevel.FULL, PalGateway.ActivePal.GetSavedSetting("Volume"));

                // Facebook and Twitter go out through the pal; no such app is on the stand-in phone.
                run.Tap(940, 555);
                run.Tap(1180, 555);
                Assert.Equal(credit, PalGateway.ActivePal.GetCreditBank());

                run.Tap(1180, 335);
                run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsHelp) && !InputManager.GetInputLock());
                // Help's back button returns to the options scroll.
                run.Tap(110, 65);
                // Back on the options, whose buttons the closing screen switches on again.
                void BackOnOptions() => run.WaitFor(() => Game.ScrollInstance.IsHolding() && !InputManager.GetInputLock() && GameRun.Options.TurboBtn.InputEnabled);
                // Casting the first state to GameState gives the array one element type for all
                // three entries. Each screen is opened from the options and left with Android's
                // back, and the options must take input again before the next tap.
                foreach (var (x, y, state) in new[] { (1420f, 335f, (GameState)Game.GsStore), (460f, 555f, Game.GsAchievement), (700f, 555f, Game.GsLeaderboard) })
                {
                    BackOnOptions();
                    run.Tap(x, y);
                    run.WaitFor(() => GameStateService.IsGameStateActive(state) && !InputManager.GetInputLock());
                    run.Host.Back();
                    run.WaitFor(() => !GameStateService.IsGameStateActive(state));
                }
                // Options closes the options it opened.
                BackOnOptions();
                // Tapping Options again closes the scroll it opened.
                run.Tap(120, 995);
                run.WaitFor(() => Game.ScrollInstance.IsIdle());
            }
        }

        /// <summary>
        /// The relaunch reads the saved options into the game, then quits from the options scroll.
        /// </summary>
        private static void ReadOptionsBackAndQuit()
        {
            using (var run = new GameRun())
            {
                WaitForIdle(run);
                Assert.True(Game.TurboActive);
                Assert.True(Game.GambleActive);
                Assert.Equal(VolumeControl.VolumeLevel.FULL, Game.VolLevel);
                // Options opens over the map scroll in its place.
                run.Tap(MAP_X, MAP_Y);
                run.WaitFor(() => Game.ScrollInstance.IsHolding());
                run.Tap(120, 995);
                run.WaitFor(() => Game.ScrollInstance.GetCurrentType() == Scroll.ScrollType.OPTIONS
                    && Game.ScrollInstance.IsHolding() && GameRun.Options.TurboBtn.InputEnabled);
                // Quit ends the game loop; the process exit it posts to the UI thread is left unrun.
                run.Tap(1420, 555);
                // The wait ends once GameCore's instance is gone, and fails after 20 seconds if it
                // is still there.
                var end = DateTime.UtcNow.AddSeconds(20);
                while (GameCore.GetInstance() != null && DateTime.UtcNow < end) System.Threading.Thread.Sleep(20);
                Assert.Null(GameCore.GetInstance());
            }
        }

        /// <summary>
        /// With credit c and max stake m: the melon button pays m once, so c + m. Two completed
        /// shares on the first network and a cancelled one on the second bring c + 2m; a completed
        /// share on the second brings c + 3m, and rating brings c + 4m.
        /// </summary>
        private static void ClaimFreeCredit()
        {
            using (var run = new GameRun())
            {
                WaitForIdle(run);
                var max = Game.GameModel.GetCurrentMaxStake();
                var credit = PalGateway.ActivePal.GetCreditBank();
                var rating = AlertDialog.Current;
                Assert.True(rating.IsShowing);

                run.OpenOptions();
                // The melon takes a tap once its scroll has faded in and its button is made.
                var melon = GameRun.Options.CreditBtn;
                // Tapping before the button is enabled would be lost, so the wait comes first.
                run.WaitFor(() => (bool)GameRun.Field(melon, "_ButtonEnabled"));
                run.Tap(960, 820);
                run.WaitFor(() => PalGateway.ActivePal.GetCreditBank() == credit + max);
                Assert.NotNull(DataManager.GetGameValue("FreeCreditTime"));
                // A second claim within the wait pays nothing.
                run.Tap(960, 820);
                Assert.Equal(credit + max, PalGateway.ActivePal.GetCreditBank());

                // A completed share pays once a day for each network: with the apps on the phone,
                // their share screens open and give their result back.
                Android.Content.PM.PackageManager.Installed.Add("com.facebook.katana");
                Android.Content.PM.PackageManager.Installed.Add("com.twitter.android");
                // Each tap opens the network's share screen, which is then handed the result; the
                // second Ok on the first network pays nothing, since each network pays once a day.
                foreach (var (x, result) in new[] { (940f, Result.Ok), (940f, Result.Ok), (1180f, Result.Canceled) })
                {
                    run.Tap(x, 555);
                    Assert.True(run.Host.Activity.SetResult(result));
                }
                Assert.Equal(credit + 2 * max, PalGateway.ActivePal.GetCreditBank());
                run.Tap(1180, 555);
                Assert.True(run.Host.Activity.SetResult(Result.Ok));
                Assert.Equal(credit + 3 * max, PalGateway.ActivePal.GetCreditBank());

                // Accepting the rating opens the store's page; the credit arrives afterwards,
                // hence the wait.
                rating.Click(AlertDialog.ButtonPositive);
                Assert.StartsWith("market://details", run.Host.Activity.StartedIntents.Last().Data.ToString());
                run.WaitFor(() => PalGateway.ActivePal.GetCreditBank() == credit + 4 * max, 30000);
            }
        }

        /// <summary>
        /// Help opens on page 1 from the options, and its back button returns to the options
        /// scroll.
        /// </summary>
        private static void BrowseHelp()
        {
            using (var run = new GameRun())
            {
                WaitForIdle(run);
                run.OpenOptions();
                run.Tap(1180, 335);
                run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsHelp) && !GameStateService.IsGameStateActive("Fader"));
                var page = typeof(HelpState).GetField("_CurrentPage", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.Equal(1, page.GetValue(Game.GsHelp));
                // Next turns pages 2 to 10 and then round to 1; previous goes back round to 10.
                foreach (var expected in Enumerable.Range(2, 9).Append(1))
                    TurnHelpPage(run, page, 1270, expected);
                // From page 1, previous wraps to page 10.
                TurnHelpPage(run, page, 690, 10);
                run.Tap(110, 65);
                run.WaitFor(() => !GameStateService.IsGameStateActive(Game.GsHelp));
                Assert.Equal(Scroll.ScrollType.OPTIONS, Game.ScrollInstance.GetCurrentType());
            }
        }

        #endregion

        #region Touches

        private static void WaitForIdle(GameRun run)
        {
            // The fader must also be gone, since taps during a fade could be lost.
            run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsIdle) && !GameStateService.IsGameStateActive("Fader"));
        }

        /// <summary>
        /// The world map once it has faded in and its worlds have stopped moving.
        /// </summary>
        private static void WaitForWorldMap(GameRun run)
        {
            // Taps are made only once the map takes input and its worlds have stopped moving.
            run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsWorldMap) && !InputManager.GetInputLock() && !((WorldMap)GameRun.Field(Game.GsWorldMap, "_WorldMapScene")).IsAnimating);
        }

        private static void TurnHelpPage(GameRun run, FieldInfo page, float x, int expected)
        {
            // Next's readiness stands in for both arrows, for previous taps too.
            var next = ((CS.Core.GameClasses.Scenes.HelpScreen)typeof(HelpState).GetField("_CurrentHelpScreen", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.GsHelp)).NextBtn;
            run.WaitFor(() => next.InputEnabled);
            run.Tap(x, 1025);
            // Waits for the page and for the button to come back, so the next turn does not land
            // while the page is still changing.
            run.WaitFor(() => (int)page.GetValue(Game.GsHelp) == expected && next.InputEnabled);
        }

        #endregion
    }
}
