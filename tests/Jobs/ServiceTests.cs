/*
 * Each fact first clears the save, then runs two launches through GameRun.Launch, and only files
 * on disk carry from one launch to the next. The first launch sets up saved state, usually the
 * chosen fruit and in one case the rating counters. The second launch drives the game with taps
 * and then checks what reached the outside service. OpenFromOptions and PlayRound are shared by
 * these second launches. Checks read the game's private fields through GameRun.Field, and the
 * service objects through KrakenActivity, PalGateway, DataManager and FirebaseAnalytics.
 */
using System.Collections;
using System.Reflection;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Games;
using Firebase.Analytics;
using Android.Gms.Games.Achievement;
using CS.Core;
using CS.Core.Global;
using Kraken.Android;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Shared.GameClasses.Objects.Store;
using Kraken.Core.Platform;
using Kraken.Core.Platform.IAP;
using Xamarin.InAppBilling;
using Xunit;

namespace Tests.Jobs
{
    using Game = CS.Core.Game;

    /// <summary>
    /// The jobs that reach outside services, each through its stand-in: store, achievements and
    /// leaderboard, notifications, rating prompt, analytics and round statistics.
    /// </summary>
    public class ServiceTests
    {
        [Fact]
        public void StoreListsProductsAndOnlyAPaidPurchaseAddsCredit()
        {
            // Empties the save folder so that nothing saved by an earlier test reaches the first
            // launch.
            GameRun.ClearSave();
            // The fruit is saved on disk, so it is still there in the next launch, which loads the
            // code afresh.
            GameRun.Launch(typeof(ServiceTests), nameof(ChooseFruit));
            GameRun.Launch(typeof(ServiceTests), nameof(Store));
        }

        private static void ChooseFruit()
        {
            using (new GameRun())
            {
                // Saving a fruit makes the next launch skip the fruit picker and start at the main
                // screen.
                PalGateway.ActivePal.SetSavedSetting("PlayerCharacter", 2);
            }
        }

        /// <summary>
        /// x and y are the button to tap on the options page, and state is the game state that the
        /// tap should lead to. Both waits also require that no Fader is active. This keeps taps
        /// from landing during a fade, and the caller only goes on once the new screen has faded
        /// in.
        /// </summary>
        private static void OpenFromOptions(GameRun run, float x, float y, string state)
        {
            run.WaitFor(() => GameStateService.IsGameStateActive("Idle") && !GameStateService.IsGameStateActive("Fader"));
            run.OpenOptions();
            run.Tap(x, y);
            run.WaitFor(() => GameStateService.IsGameStateActive(state) && !GameStateService.IsGameStateActive("Fader"));
        }

        private static void Store()
        {
            using (var run = new GameRun())
            {
                OpenFromOptions(run, 1420, 335, "StoreState");
                var screen = Game.GsStore.StoreScene;
                var elements = (IList)GameRun.Field(screen, "_Elements");
                // The list is the screen's own live field, so this wait sees it fill. Eight is the
                // number of products the test expects to be listed.
                run.WaitFor(() => elements.Count == 8);
                var first = (StoreElement)elements[0];
                long credit = (long)PalGateway.ActivePal.GetCreditBank();

                // PurchaseSucceeds is not yet set, so this tap on the first product's buy button
                // is expected to fail.
                run.Tap(275, 325);
                // The type pattern also covers the time before any popup exists. Comparing against
                // the localized string keeps the check independent of the language.
                run.WaitFor(() => GameRun.Field(screen, "_Popup") is StorePopup popup && ((TextPrinter)GameRun.Field(popup, "_PurchasingText")).Text == LanguageManager.GetString("PurchaseFailed"));
                run.WaitFor(() => GameRun.Field(screen, "_Popup") == null);
                // A failed purchase must leave the credit exactly as it was.
                Assert.Equal(credit, (long)PalGateway.ActivePal.GetCreditBank());

                InAppBillingServiceConnection.PurchaseSucceeds = true;
                // After the failure popup closes, the button takes input again only after a while,
                // so the second tap waits for that.
                run.WaitFor(() => first.PurchaseBtn.InputEnabled);
                run.Tap(275, 325);
                // A paid purchase raises the credit by exactly the product's Credit.
                run.WaitFor(() => (long)PalGateway.ActivePal.GetCreditBank() == credit + first.Credit);
            }
        }

        [Fact]
        public void EachFinishedRoundIsPostedToTheStatsServer()
        {
            GameRun.ClearSave();
            GameRun.Launch(typeof(ServiceTests), nameof(ChooseFruit));
            GameRun.Launch(typeof(ServiceTests), nameof(RoundStatistics));
        }

        private static void RoundStatistics()
        {
            using (var run = new GameRun())
            using (var server = new StatsServer.StatsServer((string)DataManager.GetINIValue("StatsServiceUri")))
            {
                // Its place is CS.Android.Game._GameTracker (an internal class).
                Assert.NotNull(GameCore.GetInstance().GetType().GetField("_GameTracker").GetValue(null));
                // The stake is read before Start is pressed, so it is the amount the round took.
                long stake = PlayRound(run);
                // Exactly one round must be posted for the one round played.
                run.WaitFor(() => server.Rounds.Count == 1);
                var round = server.Rounds[0];
                Assert.Equal(stake, round["Staked"].GetInt64());
                // The posted win must match the model's winnings, read after the round has
                // returned to Idle.
                Assert.Equal(Game.GameModel.GetWinnings(), round["Won"].GetInt64());
                // The round is tied to the player through the DeviceID that the game keeps in its
                // saved settings.
                Assert.Equal((string)PalGateway.ActivePal.GetSavedSetting("DeviceID"), round["UserGuid"].GetString());
            }
        }

        [Fact]
        public void ARoundsAchievementsAndTotalWinsReachPlayGamesAndTheirListScreens()
        {
            GameRun.ClearSave();
            GameRun.Launch(typeof(ServiceTests), nameof(ChooseFruit));
            GameRun.Launch(typeof(ServiceTests), nameof(PlayGames));
        }

        private static void PlayGames()
        {
            using (var run = new GameRun())
            {
                PlayRound(run);
                // On a cleared save, one finished round brings this counter to exactly one.
                Assert.Equal(1, Achievements.PlayedAGame.CurrentValue);

                // The Play Games button signs in, which pushes the awards, then opens its list.
                OpenFromOptions(run, 360 + 100, 470 + 85, "AchievementListState");
                run.Tap(1760 + 40, 5 + 40);
                var started = KrakenActivity.GetSingleton().StartedIntents;
                // StartedIntents is read live, so the wait sees the achievements view start once
                // sign-in has gone through.
                run.WaitFor(() => started.Any(i => i.Action == "com.google.android.gms.games.VIEW_ACHIEVEMENTS"));
                var client = KrakenActivity.GetSingleton().Client;
                // The list is loaded from the client with a forced reload. The achievement under
                // its Android id must be unlocked, which shows that the award was pushed during
                // sign-in.
                Assert.Contains(GamesClass.Achievements.LoadAsync(client, true).Result.Achievements,
                    a => a.AchievementId == Achievements.PlayedAGame.AndroidId && a.State == IAchievement.StateUnlocked);
                // Back leaves the list the way the device's back key would. The wait keeps the
                // next OpenFromOptions from starting while the game is still in that state.
                run.Host.Back();
                run.WaitFor(() => !GameStateService.IsGameStateActive("AchievementListState"));

                // TotalWins is read before the leaderboard opens, so it is the value that should
                // have been submitted.
                long totalWins = (long)PalGateway.ActivePal.GetSavedSetting("TotalWins");
                OpenFromOptions(run, 600 + 100, 470 + 85, "LeaderboardState");
                var screen = GameRun.Field(Game.GsLeaderboard, "_LeaderboardScreen");
                // The screen's list field is filled only once the screen has loaded its scores.
                run.WaitFor(() => GameRun.Field(screen, "_LeaderboardList") != null);
                // Single throws unless exactly one score comes back, so the board must hold only
                // this player, with TotalWins as the score.
                Assert.Equal(totalWins, GamesClass.Leaderboards.LoadTopScoresAsync(client, "GOOGLE_PLAY_LEADERBOARD_ID", 2, 0, 25, true).Result.Scores.Single().RawScore);
            }
        }

        [Fact]
        public void EnteringIdleSchedulesTheFreeCreditNotificationThatTheReceiverShows()
        {
            GameRun.ClearSave();
            GameRun.Launch(typeof(ServiceTests), nameof(ChooseFruit));
            GameRun.Launch(typeof(ServiceTests), nameof(Notification));
        }

        private static void Notification()
        {
            using (var run = new GameRun())
            {
                // Shown is keyed by notification id and is taken before Idle, so the wait below
                // watches it fill.
                var shown = ((NotificationManager)KrakenActivity.GetSingleton().GetSystemService(Context.NotificationService)).Shown;
                run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsIdle));
                // The free credit is due now, so the alarm goes off at once.
                run.WaitFor(() => shown.ContainsKey(0));
                // Title and text are compared with the localized strings, so the check holds in
                // any language.
                Assert.Equal(LanguageManager.GetString("NotificationTitle"), shown[0].Title);
                Assert.Equal(LanguageManager.GetString("NotificationContent"), shown[0].Text);
            }
        }

        [Fact]
        public void TheRatingPromptAppearsPastItsThresholdsAndRatingPaysTheMaxStake()
        {
            GameRun.ClearSave();
            GameRun.Launch(typeof(ServiceTests), nameof(NearlyDueRating));
            GameRun.Launch(typeof(ServiceTests), nameof(RatingPrompt));
        }

        private static void NearlyDueRating()
        {
            using (new GameRun())
            {
                PalGateway.ActivePal.SetSavedSetting("PlayerCharacter", 2);
                // No prompt may show on this launch, because the counters are only set below.
                Assert.Null(AlertDialog.Current);
                // One launch short of the prompt, counting from three days ago.
                DataManager.SetEngineValue("RateLaunchesLeft", 1);
                DataManager.SetEngineValue("RateStartDate", System.DateTime.Now.AddDays(-3).Ticks);
            }
        }

        private static void RatingPrompt()
        {
            using (var run = new GameRun())
            {
                // The prompt comes up during startup, before the game reaches Idle.
                run.WaitFor(() => AlertDialog.Current != null && AlertDialog.Current.IsShowing);
                Assert.Equal(PalGateway.ActivePal.RateApplicationName, AlertDialog.Current.Title);
                // Credit is read at Idle and before the click, so the later wait sees only the
                // reward's change.
                run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsIdle));
                long credit = (long)PalGateway.ActivePal.GetCreditBank();
                AlertDialog.Current.Click(AlertDialog.ButtonPositive);
                // No wait is needed here: the store link's intent is already started when Click
                // returns.
                Assert.Contains(KrakenActivity.GetSingleton().StartedIntents, i => i.Data?.ToString().StartsWith("market://details") == true);
                // Accepting the prompt pays the current maximum stake.
                run.WaitFor(() => (long)PalGateway.ActivePal.GetCreditBank() == credit + Game.GameModel.GetCurrentMaxStake());
                // After a rating, the engine value that enables the prompt is left off.
                Assert.False((bool)DataManager.GetEngineValue("AppRateEnabled"));
            }
        }

        [Fact]
        public void TheGamesEventsAndScreensReachFirebase()
        {
            GameRun.ClearSave();
            GameRun.Launch(typeof(ServiceTests), nameof(ChooseFruit));
            GameRun.Launch(typeof(ServiceTests), nameof(Analytics));
        }

        private static void Analytics()
        {
            using (var run = new GameRun())
            {
                var firebase = FirebaseAnalytics.GetInstance(KrakenActivity.GetSingleton());
                // The launch event is already logged by the time GameRun's constructor returns, so
                // this needs no wait.
                Assert.Contains(firebase.Events, e => e.Key == "launch");
                OpenFromOptions(run, 1420, 335, "StoreState");
                // Opening the store sets Firebase's current screen to store.
                Assert.Equal("store", firebase.CurrentScreen);
            }
        }

        /// <summary>
        /// Starts a round and places the twelve strips, three into each set, then waits for Idle.
        /// Returns the stake.
        /// </summary>
        private static long PlayRound(GameRun run)
        {
            run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsIdle) && !GameStateService.IsGameStateActive("Fader"));
            long stake = Game.GameModel.GetCurrentStake();
            // A tap on Start made while input is locked would be lost.
            run.WaitFor(() => !InputManager.GetInputLock());
            // The bottom bar's Start button, at the same x that RoundTests uses for it.
            run.Tap(1240, 997);
            for (int i = 0; i < 12; i++)
            {
                // Strips 0 to 2 go to set 0, 3 to 5 to set 1, and so on. For example, i = 7 gives
                // set 2.
                var clip = GlobalGameElements.Reelsets[i / 3].GetClipper();
                // A tap counts once the strip has come in; until then it is tapped again.
                run.WaitFor(() =>
                {
                    // The lambda runs only inside this iteration's WaitFor, so i is still this
                    // strip's index.
                    if (Game.GameModel.CurrentReelsPlaced > i) return true;
                    // Taps are made only while a strip is being placed. In any other state the
                    // wait just polls.
                    if (GameStateService.IsGameStateActive(Game.GsPlacingReel)) run.Tap(clip.X + 100, clip.Y + 100);
                    return false;
                }, 30000);
            }
            // Lines and payout run after the last strip, which is why this wait is longer.
            run.WaitFor(() => GameStateService.IsGameStateActive(Game.GsIdle), 90000);
            return stake;
        }
    }
}
