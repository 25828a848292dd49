/*
 * Implements the Android platform layer for the game's money banks and device services. Credit is
 * kept in the engine value "Credit" and saved after every change made here. Winnings, gamble stake
 * and gamble win are held only in memory and are folded into credit by EndGame. StartGame and
 * EndGame reset them to zero. Bank reads and writes run under the write side of _Lock and raise
 * OnCreditChange when the credit figure changes. The class also launches Android intents for
 * sharing, email and the browser, and keeps one static callback that OnTwitterResult or
 * OnSocialResult completes.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Kraken.Core;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Objects;
using Kraken.Core.Platform.Pals;
using Kraken.Core.Platform.Rating;
using Kraken.Android.Platform.EmbeddedWebView;
using PalSettings = Kraken.Core.Settings.Pal;
using Vector2 = OpenTK.Vector2;

#endregion

namespace Kraken.Android.Platform.Pals
{
    [Kraken.Core.UsefulThings.Preserve(AllMembers = true)]
    public partial class Android : BasePal
    {

        bool _DodgyVersion;
        public const bool ENABLE_DELAYS = false;

        /// <summary>
        /// Only credit is persisted; the two fields after it and _CurrentGambleStake live in memory
        /// and are cleared at the start and end of each game.
        /// </summary>
        Currency _CurrentCredit = 0;
        Currency _CurrentGambleWin = 0;
        Currency _CurrentWinningBank = 0;

        /// <summary>
        /// Static and single, so all share actions use one pending callback, and a new share
        /// replaces a callback that has not yet completed.
        /// </summary>
        static Action<bool> _OnSocialComplete;

        #region Public Methods

        [Preserve]
        public Android()
            : base(nameof(Android))
        {
        }

        [Preserve]
        public override void Initialise()
        {
            EventsService.DefineEvent(Defined.Pal.OnAppRate, EventsService.EventType.ENGINE);
            // Loading and then saving at once writes the default of 1500 to storage on the first
            // run, so the value exists from then on.
            LoadCredit();
            SaveCredit();
            LoadSettings();

            _PerformanceIndex = PlatformPerformanceIndex.LOW;
        }

        [Preserve]
        internal bool IsDodgyVersion()
        {
            return _DodgyVersion;
        }
        
        [Preserve]
        void SaveCredit()
        {
            DataManager.SetEngineValue("Credit", (long)_CurrentCredit);
        }

        [Preserve]
        void LoadCredit()
        {
            object val = DataManager.GetEngineValue("Credit");
            // When no stored value exists, credit starts at 1500; SaveCredit writes the value as a
            // long.
            _CurrentCredit = val == null ? (Currency)1500 : (long)val;
        }
        
        [Preserve]
        public override void Uninitialise()
        {
            EventsService.UnDefineEvent(Defined.Pal.OnAppRate);
        }

        [Preserve]
        public override void GameLoadComplete()
        {
            RatingManager.Instance.IncrementLaunches(true);
        }

        static void OnRate(bool b)
        {
            // The flag b is not read; OnAppRate fires 3 seconds after the call.
            new TimedCallback(TimeSpan.FromSeconds(3), () =>
            {
                EventsService.TriggerEvent(Defined.Pal.OnAppRate);
            });
        }

        [Preserve]
        public override void StartGame()
        {
            EventsService.TriggerEvent(Defined.Pal.OnStartGameBegin);

            // Game banks start each game at zero; credit itself is unchanged but announced again
            // so listeners show the current value.
            _CurrentWinningBank = 0;
            _CurrentGambleStake = 0;
            _CurrentGambleWin = 0;

            EventsService.TriggerEvent(Defined.Pal.OnCreditChange, _CurrentCredit);

            EventsService.TriggerEvent(Defined.Pal.OnStartGameEnd);
        }

        [Preserve]
        public void EndGame(Action onComplete, string gamelog = null)
        {
            EventsService.TriggerEvent(Defined.Pal.OnEndGameBegin);
            _Lock.EnterWriteLock();

            Currency before = _CurrentCredit;
            // Worked example: credit 1000, winnings 200, gamble stake 50, gamble win 120 gives
            // 1000 + 200 - 50 + 120 = 1270. Normal stakes are not in this sum because
            // NormalBankStake takes them from credit straight away.
            _CurrentCredit += _CurrentWinningBank - _CurrentGambleStake + _CurrentGambleWin;

            SaveCredit();

            // OnCreditChange fires only when the net change is nonzero, and it fires while the
            // write lock is held. The begin and end events fire outside the lock.
            if (before != _CurrentCredit)
            {
                EventsService.TriggerEvent(Defined.Pal.OnCreditChange, _CurrentCredit);
            }

            _CurrentWinningBank = 0;
            _CurrentGambleStake = 0;
            _CurrentGambleWin = 0;

            _Lock.ExitWriteLock();
            EventsService.TriggerEvent(Defined.Pal.OnEndGameEnd);
            RatingManager.Instance.IncreaseEvents();

            if(onComplete != null)
            {
                onComplete();
            }
        }

        public List<Vector2> GetScreenResolutions()
        {

            Display display = KrakenActivity.GetSingleton().WindowManager.DefaultDisplay;

            DisplayMetrics metrics = new DisplayMetrics();
            // Real metrics give the full physical display, including areas used by system bars;
            // the list always holds that single size.
            display.GetRealMetrics(metrics);


            List<Vector2> resolutions = new List<Vector2>();

            resolutions.Add(new Vector2(metrics.WidthPixels, metrics.HeightPixels));

            return resolutions;
        }

        [Preserve]
        public override Currency GetCreditBank(bool force = true)
        {
            // Unless forced, or the check interval has passed, the cached credit is returned
            // without reloading. The default force is true, so a call with no argument always
            // reloads.
            bool exceedInterval = GameCore.GetGameTime(false) - _LastCreditBankCheck > _MaxCreditBankCheckInterval;
            force |= exceedInterval;

            if (!force)
            {
                return _CurrentCredit;
            }
            _Lock.EnterWriteLock();
            _LastCreditBankCheck = GameCore.GetGameTime(false);

            if (PalSettings.DebugLogVerbose)
            {
                Logger.LogDebug("Pal Get Credit");
            }

            Currency before = _CurrentCredit;

            // Every credit change in this class is saved at once, so reloading normally gives the
            // same value; the event fires only when the stored value differs.
            LoadCredit();
            Currency after = _CurrentCredit;

            // The lock is released before OnCreditChange is raised.
            _Lock.ExitWriteLock();

            if (before != after)
            {
                EventsService.TriggerEvent(Defined.Pal.OnCreditChange, after);
            }

            return after;
        }

        [Preserve]
        public override Currency GetWinningsBank(bool force = true)
        {
            bool exceedInterval = GameCore.GetGameTime(false) - _LastWinningsBankCheck > _MaxWinningsBankCheckInterval;
            force |= exceedInterval;

            if (!force)
            {
                return _LastWinningsBank;
            }

            _Lock.EnterWriteLock();
            _LastCreditBankCheck = GameCore.GetGameTime(false);

            if (PalSettings.DebugLogVerbose)
            {
                Logger.LogDebug("Pal Get WinningsBank");
            }

            Currency before = _LastWinningsBank;
            // The in-memory winnings are reported and cached in _LastWinningsBank, which is what a
            // non-forced call within the interval returns.
            Currency after = _CurrentWinningBank;

            _LastWinningsBank = after;

            if (before != after)
            {
                EventsService.TriggerEvent(Defined.Pal.OnCreditChange, _CurrentCredit);
            }

            _Lock.ExitWriteLock();
            return after;
        }

        [Preserve]
        public override Currency GetGambleBank(bool force = true)
        {
            // The force flag is not read; the value is always taken under the lock.
            _Lock.EnterWriteLock();
            if (PalSettings.DebugLogVerbose)
            {
                Logger.LogDebug("Pal Get Gamble");
            }

            Currency gamble = _CurrentGambleWin;

            _Lock.ExitWriteLock();
            return gamble;
        }

        [Preserve]
        public override Currency GetGambleStake(bool force = true)
        {
            _Lock.EnterWriteLock();
            if (PalSettings.DebugLogVerbose)
            {
                Logger.LogDebug("Pal Get Gamble");
            }

            // Returns the total stake added by GambleBankStake since the last reset.
            Currency gambleWin = _CurrentGambleStake;

            _Lock.ExitWriteLock();
            return gambleWin;
        }

        [Preserve]
        public override void GambleBankStake(Currency stakeamount, bool synchronous = true)
        {
            _Lock.EnterWriteLock();

            if (PalSettings.DebugLogVerbose)
            {
                Logger.LogDebug("Pal Gamble Stake");
            }

            // Stakes add up until EndGame subtracts them from credit. The synchronous flag is not
            // read.
            _CurrentGambleStake += stakeamount;

            _Lock.ExitWriteLock();
        }

        [Preserve]
        public override void GambleBankWin(Currency winamount, bool synchronous = true)
        {
            _Lock.EnterWriteLock();

            if (PalSettings.DebugLogVerbose)
            {
                Logger.LogDebug("Pal Gamble Win");
            }

            _CurrentGambleWin += winamount;

            _Lock.ExitWriteLock();
        }        

        [Preserve]
        public override bool NormalBankStake(Currency stakeamount, bool synchronous = true)
        {
            _Lock.EnterWriteLock();

            // With its default force, GetCreditBank reloads credit and enters _Lock again while
            // this method already holds it, so _Lock must allow recursive write entry.
            GetCreditBank();
            // No balance check is made, so credit can drop below zero, and the method returns true
            // in every case.
            _CurrentCredit -= stakeamount;
            SaveCredit();

            EventsService.TriggerEvent(Defined.Pal.OnCreditChange, _CurrentCredit);

            if (PalSettings.DebugLogVerbose)
            {
                Logger.LogDebug("Pal Normal Bank Stake");
            }

            _Lock.ExitWriteLock();
            return true;
        }

        [Preserve]
        public override void NormalBankWin(Currency winamount, bool synchronous = true)
        {
            _Lock.EnterWriteLock();

            // Wins are added to credit only at EndGame and are not saved here, so they exist only
            // in memory until then.
            _CurrentWinningBank += winamount;

            if (PalSettings.DebugLogVerbose)
            {
                Logger.LogDebug("Pal Normal Bank Win");
            }

            _Lock.ExitWriteLock();
        }

        [Preserve]
        public override void Update(TimeSpan elapsed)
        {

        }

        [Preserve]
        public override string GetLoggingDirectory()
        {
            // Returns the process's current working directory.
            return Directory.GetCurrentDirectory();
        }

        [Preserve]
        public override void OpenUrlInExternalBrowser(Uri address)
        {
            // The address text is passed as given to Android's URI parser.
            Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(address.OriginalString));
            KrakenActivity.GetSingleton().StartActivity(intent);
        }

        [Preserve]
        public override void SendTweet(string message, Action<bool> completeAction)
        {
            // Post to Twitter:
            Intent tweetIntent = new Intent(Intent.ActionSend);
            tweetIntent.PutExtra(Intent.ExtraText, message);
            tweetIntent.SetType("text/plain");
            try
            {
                // GetPackageInfo throws NameNotFoundException when the Twitter app is missing.
                // That leads to the toast path before any callback is stored.
                PackageInfo info = KrakenActivity.GetSingleton().PackageManager.GetPackageInfo("com.twitter.android", PackageInfoFlags.Activities);

                // The callback is stored only once the app is found; OnTwitterResult or
                // OnSocialResult completes it later.
                _OnSocialComplete = completeAction;

                tweetIntent.SetPackage(info.PackageName);
                // Android returns the request code 4984 with the activity result, which tells this
                // share apart from the others.
                KrakenActivity.GetSingleton().StartActivityForResult(tweetIntent, 4984);
            }
            catch (PackageManager.NameNotFoundException)
            {
                // Toasts must be shown on the UI thread, which is why RunOnUiThread is used.
                KrakenActivity.GetSingleton().RunOnUiThread(() => Toast.MakeText(KrakenActivity.GetSingleton(), "Twitter not installed!", ToastLength.Long).Show());

                if (completeAction != null)
                {
                    completeAction(false);
                }
            }
            catch (ActivityNotFoundException)
            {
                KrakenActivity.GetSingleton().RunOnUiThread(() => Toast.MakeText(KrakenActivity.GetSingleton(), "Twitter not installed!", ToastLength.Long).Show());

                if (completeAction != null)
                {
                    completeAction(false);
                }
            }
        }

        internal static void OnTwitterResult(global::Android.App.Result resultCode)
        {
            // A result of Ok maps to true. Clearing the field afterwards makes the callback fire
            // at most once.
            _OnSocialComplete?.Invoke(resultCode == global::Android.App.Result.Ok);
            _OnSocialComplete = null;
        }

        internal static void OnSocialResult()
        {
            // Reports success whatever the outcome, then clears the callback.
            _OnSocialComplete?.Invoke(true);
            _OnSocialComplete = null;
        }

        [Preserve]
        public override void PostToFacebook(string message, Action<bool> completeAction)
        {
            Intent fbIntent = new Intent(Intent.ActionSend);
            fbIntent.PutExtra(Intent.ExtraText, message);
            fbIntent.SetType("text/plain");
            try
            {
                // Same pattern as the Twitter share: look up the package, store the callback, then
                // launch with its own request code.
                PackageInfo info = KrakenActivity.GetSingleton().PackageManager.GetPackageInfo("com.facebook.katana", PackageInfoFlags.Activities);

                _OnSocialComplete = completeAction;
                fbIntent.SetPackage(info.PackageName);
                KrakenActivity.GetSingleton().StartActivityForResult(fbIntent, 8753);
            }
            catch (PackageManager.NameNotFoundException)
            {
                KrakenActivity.GetSingleton().RunOnUiThread(() => Toast.MakeText(KrakenActivity.GetSingleton(), "Facebook not installed!", ToastLength.Long).Show());
                if (completeAction != null)
                {
                    completeAction(false);
                }
            }
            catch (ActivityNotFoundException)
            {
                KrakenActivity.GetSingleton().RunOnUiThread(() => Toast.MakeText(KrakenActivity.GetSingleton(), "Facebook not installed!", ToastLength.Long).Show());
                if (completeAction != null)
                {
                    completeAction(false);
                }
            }
        }

        public void ShareToWhatsapp(string message, Action<bool> completeAction)
        {
            Intent whatsappIntent = new Intent();
            whatsappIntent.SetAction(Intent.ActionSend);
            whatsappIntent.PutExtra(Intent.ExtraText, message);
            whatsappIntent.SetType("text/plain");
            // No package lookup is made here, so a missing app shows up as
            // ActivityNotFoundException when the activity starts. The callback is stored before
            // that attempt.
            whatsappIntent.SetPackage("com.whatsapp");

            try
            {
                _OnSocialComplete = completeAction;
                KrakenActivity.GetSingleton().StartActivityForResult(whatsappIntent, 4325);
            }
            catch (PackageManager.NameNotFoundException)
            {
                KrakenActivity.GetSingleton().RunOnUiThread(() => Toast.MakeText(KrakenActivity.GetSingleton(), "Whatsapp not installed!", ToastLength.Long).Show());
                if (completeAction != null)
                {
                    completeAction(false);
                }
            }
            catch (ActivityNotFoundException)
            {
                KrakenActivity.GetSingleton().RunOnUiThread(() => Toast.MakeText(KrakenActivity.GetSingleton(), "Whatsapp not installed!", ToastLength.Long).Show());
                if (completeAction != null)
                {
                    completeAction(false);
                }
            }
        }

        [Preserve]
        public override void SendEmail(string message, string subject, Action<bool> completeAction, string toAddress = null)
        {
            Intent emailIntent = new Intent(Intent.ActionSendto);
            emailIntent.SetType("message/rfc822");
            // A null toAddress joins as an empty string, giving just "mailto:" so the mail app
            // opens with no recipient.
            emailIntent.SetData(global::Android.Net.Uri.Parse("mailto:" + toAddress));
            emailIntent.PutExtra(Intent.ExtraSubject, subject);
            emailIntent.PutExtra(Intent.ExtraText, message);

            try
            {
                _OnSocialComplete = completeAction;
                KrakenActivity.GetSingleton().StartActivityForResult(emailIntent, 2134);
            }
            catch (ActivityNotFoundException)
            {
                KrakenActivity.GetSingleton().RunOnUiThread(() => Toast.MakeText(KrakenActivity.GetSingleton(), "No email clients installed!", ToastLength.Long).Show());
            }
        }

        [Preserve]
        public override Kraken.Core.Platform.Objects.EmbeddedWebView CreateAnEmbeddedWebView(Uri url, Rect initalPosition)
        {
            return new EmbeddedWebView.EmbeddedWebView(url, initalPosition);
        }

        public override Currency GetMaxWin()
        {
            // Wins are capped at int.MaxValue, which is 2147483647 in Currency units.
            return (Currency)int.MaxValue;
        }

        public override Kraken.Core.Platform.Objects.NotificationHandler GetNotificationHandler()
        {
            return Kraken.Core.Platform.Objects.NotificationHandler.Singleton ?? new Notifications.NotificationHandler();
        }

        #endregion
    }
}
