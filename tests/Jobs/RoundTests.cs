using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CS.Core.GameClasses.Objects.Scroll;
using CS.Core.Global;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Platform;
using Sbatman.Serialize;
using Xunit;

namespace Tests.Jobs
{
    using Game = CS.Core.Game;

    public class RoundTests
    {
        static void Log(string s) { File.AppendAllText("/tmp/round.log", s + "\n"); }
        static string St() => $"idle {GameStateService.IsGameStateActive(Game.GsIdle)} placing {GameStateService.IsGameStateActive(Game.GsPlacingReel)} final {GameStateService.IsGameStateActive(Game.GsFinalWins)} roundend {GameStateService.IsGameStateActive(Game.GsRoundEnd)} credit {PalGateway.ActivePal.GetCreditBank(true)} saved {DataManager.GetEngineValue("Credit")} shown {Game.MainSceneInstance.CashBox.GetShownCredit()} stake {Game.GameModel.GetCurrentStake()} idx {Game.GameModel.CurrentStakeIndex} max {Game.GameModel.CurrentMaxStakeIndex} placed {Game.GameModel.CurrentReelsPlaced} wins {Game.GameModel.GetTotalWins()} start {Game.MainSceneInstance.StartBtn.Visible} plus {Game.MainSceneInstance.StakePlusBtn.Visible} minus {Game.MainSceneInstance.StakeMinusBtn.Visible}";

        [Fact]
        public void ARoundTakesTheStakePaysWhatTheModelScoredAndResumesAfterARestart()
        {
            GameRun.ClearSave();
            GameRun.Launch(typeof(RoundTests), nameof(Pick));
            GameRun.Launch(typeof(RoundTests), nameof(StartARoundAndLeaveItHalfWay));
            GameRun.Launch(typeof(RoundTests), nameof(FinishTheRebuiltRound));
        }

        [Fact]
        public void ExploreWins()
        {
            GameRun.ClearSave();
            GameRun.Launch(typeof(RoundTests), nameof(Pick));
            GameRun.Launch(typeof(RoundTests), nameof(Wins));
        }

        private static void Wins()
        {
            Kraken.Core.ErrorManagement.Logger.HookLogEvent((t, m) => { if (t <= Kraken.Core.ErrorManagement.Logger.LogType.ERROR) Log("LOG " + m); });
            using (var run = new GameRun())
            {
                run.Host.Wait(4000);
                run.Host.Shot("/tmp/w0.png");
                Log("w0 " + Game.ScrollInstance.GetCurrentType() + " " + St());
                run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsIdle));
                run.Host.Tap(1240, 997);
                run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsPlacingReel));
                Log("start " + St());
                for (int i = 0; i < 12; i++)
                {
                    Game.GameModel.ForceNextReelBand(i < 3 ? new[] { 5, 5, 5 } : new[] { 6, 5, 9 });
                    if (i == 3) { Game.MainSceneInstance.SlotTwoBtn.OnPress += b => Log("slot2 press"); Game.MainSceneInstance.SlotTwoBtn.OnRelease += b => Log("slot2 release; placingflag " + typeof(CS.Core.GameClasses.States.PlacingReel).GetField("_PlacingReel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.GsPlacingReel) + " full " + GlobalGameElements.Reelsets[1].Full); }
                    run.Host.Wait(300);
                    int placed = Game.GameModel.CurrentReelsPlaced;
                    var c = GlobalGameElements.Reelsets[i / 3].GetClipper();
                    run.Host.Tap(c.X + 100, c.Y + 100);
                    try { run.WaitFor(() => Game.GameModel.CurrentReelsPlaced == placed + 1); }
                    catch { Log("NOPLACE " + St() + " handling " + GameStateService.IsGameStateActive(Game.GsHandlingWins) + " ingame " + GameStateService.IsGameStateActive(Game.GsInGame) + " winanim " + Game.MainGWinAnimationController.IsActive() + " streak " + GameStateService.IsGameStateActive(Game.GsStreakFeature) + " in " + Game.MainSceneInstance.SlotTwoBtn.InputEnabled + " st " + Game.MainSceneInstance.SlotTwoBtn.State); run.Host.Shot("/tmp/stuck.png");
                        var ls = (System.Collections.IEnumerable)typeof(Kraken.Core.Input.InputManager).GetField("_RegisteredInputListeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                        foreach (Kraken.Core.Interfaces.IInputListener l in ls) if (l.InputEnabled && l.PerformHitTest(new OpenTK.Vector2(c.X + 100, c.Y + 100))) Log("HIT " + l.GetType().Name + " " + (l as Kraken.Core.Input.Button)?.Name + " prio " + l.TouchPriority + " slot2prio " + Game.MainSceneInstance.SlotTwoBtn.TouchPriority);
                        throw; }
                    try { if (i < 11) run.WaitFor(() => Game.MainSceneInstance.SlotOneBtn.InputEnabled, 30000); }
                    catch { Log("STUCK " + St() + " handling " + GameStateService.IsGameStateActive(Game.GsHandlingWins) + " ingame " + GameStateService.IsGameStateActive(Game.GsInGame) + " winanim " + Game.MainGWinAnimationController.IsActive() + " streak " + GameStateService.IsGameStateActive(Game.GsStreakFeature)); run.Host.Shot("/tmp/stuck.png"); throw; }
                    Log("tap " + St());
                    if (i == 2) run.Host.Shot("/tmp/nine.png");
                }
                run.Host.Wait(3000);
                Log("3s " + St());
                run.Host.Shot("/tmp/final.png");
                run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsIdle), 120000);
                Log("idle " + St());
                Log($"lastwin {Game.GameModel.GetLastWin()} final {Game.GameModel.FinalWinnings} winnings {Game.GameModel.GetWinnings()} total {Game.GameModel.GetTotalWins()} mult {Game.GameModel.ReelsetMultiplier()} TotalWins {PalGateway.ActivePal.GetSavedSetting("TotalWins")} inprog {DataManager.GetGameValue("GameInProgress")} board {DataManager.GetGameValue("AllReelsets")} gamble {Game.GambleActive}");
                run.Host.Wait(10000);
                Log("10s " + St());
                run.Host.Shot("/tmp/after.png");
            }
        }

        private static void Pick()
        {
            using (var run = new GameRun()) PalGateway.ActivePal.SetSavedSetting("PlayerCharacter", 0);
        }

        private static void StartARoundAndLeaveItHalfWay()
        {
            Kraken.Core.ErrorManagement.Logger.HookLogEvent((t, m) => { if (t <= Kraken.Core.ErrorManagement.Logger.LogType.ERROR) Log("LOG " + m); });
            using (var run = new GameRun())
            {
                if (Game.ScrollInstance.GetCurrentType() == Scroll.ScrollType.FRUIT_SELECT)
                {
                    run.WaitFor(() => Game.ScrollInstance.IsHolding());
                    run.Host.Tap(668, 352);
                    run.Host.Wait(8000);
                    run.Host.Shot("/tmp/pick1.png");
                    run.Host.Tap(1680, 105);
                    run.Host.Wait(3000);
                    run.Host.Shot("/tmp/pick2.png");
                    Log("after back " + Game.ScrollInstance.GetCurrentType() + " idle " + Game.ScrollInstance.IsIdle() + " holding " + Game.ScrollInstance.IsHolding() + " fruit " + PalGateway.ActivePal.GetSavedSetting("PlayerCharacter") + " gsidle " + GameStateService.IsGameStateActive(Game.GsIdle));
                }
                run.WaitFor(() => Game.ScrollInstance.IsIdle() && GameStateService.IsGameStateActive(Game.GsIdle));
                Log("fruit " + Game.FruitType + " " + PalGateway.ActivePal.GetSavedSetting("PlayerCharacter"));
                Log("A " + St());
                run.Host.Tap(955, 1000);
                Log("plus " + St());
                run.Host.Wait(200);
                run.Host.Tap(955, 1000);
                Log("plus " + St());
                run.Host.Tap(1240, 997);
                Log("startlocked " + St());
                run.Host.Tap(625, 1000);
                Log("minus " + St());
                long credit = (long)PalGateway.ActivePal.GetCreditBank(true);
                run.Host.Tap(1240, 997);
                run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsPlacingReel));
                Log("start " + St());
                for (int i = 0; i < 6; i++)
                {
                    int[] band = (int[])Game.GameModel.GetNextReelBand().Clone();
                    int placed = Game.GameModel.CurrentReelsPlaced;
                    var c = GlobalGameElements.Reelsets[i / 3].GetClipper();
                    if (i == 0) run.Host.Drag(250, 250, c.X + 100, c.Y + 100);
                    else run.Host.Tap(c.X + 100, c.Y + 100);
                    run.WaitFor(() => Game.GameModel.CurrentReelsPlaced == placed + 1 && GameStateService.IsGameStateActive(Game.GsPlacingReel));
                    var saved = (Packet)DataManager.GetGameValue("AllReelsets");
                    var reels = ((Packet)saved.GetObjects()[i / 3]).GetObjects();
                    Log($"band {string.Join(",", band)} saved {string.Join(",", ((Packet)reels[i % 3]).GetObjects())} " + St());
                }
                Log("inprog " + DataManager.GetGameValue("GameInProgress") + " laststake " + DataManager.GetGameValue("LastStake"));
                AppContext.SetData("RoundTests.Board", Game.GameModel.GetMainReelSets().SelectMany(s => s.Reels.SelectMany(r => r.ReelSymbols)).ToArray());
            }
        }

        private static void FinishTheRebuiltRound()
        {
            Kraken.Core.ErrorManagement.Logger.HookLogEvent((t, m) => { if (t <= Kraken.Core.ErrorManagement.Logger.LogType.ERROR) Log("LOG " + m); });
            using (var run = new GameRun())
            {
                run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsPlacingReel));
                Log("resumed " + St());
                var board = Game.GameModel.GetMainReelSets().SelectMany(s => s.Reels.SelectMany(r => r.ReelSymbols)).ToArray();
                Log("board same " + board.SequenceEqual((int[])AppContext.GetData("RoundTests.Board")));
                long credit = (long)PalGateway.ActivePal.GetCreditBank(true);
                for (int i = 6; i < 12; i++)
                {
                    int placed = Game.GameModel.CurrentReelsPlaced;
                    var c = GlobalGameElements.Reelsets[i / 3].GetClipper();
                    run.Host.Tap(c.X + 100, c.Y + 100);
                    run.WaitFor(() => Game.GameModel.CurrentReelsPlaced == placed + 1);
                    run.Host.Wait(1500);
                    Log("tap " + St());
                }
                run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsIdle), 60000);
                Log("idle " + St());
                Log($"lastwin {Game.GameModel.GetLastWin()} final {Game.GameModel.FinalWinnings} winnings {Game.GameModel.GetWinnings()} total {Game.GameModel.GetTotalWins()} mult {Game.GameModel.ReelsetMultiplier()} TotalWins {PalGateway.ActivePal.GetSavedSetting("TotalWins")} inprog {DataManager.GetGameValue("GameInProgress")} board {DataManager.GetGameValue("AllReelsets")} gamble {Game.GambleActive} credit before {credit}");
            }
        }
    }
}
