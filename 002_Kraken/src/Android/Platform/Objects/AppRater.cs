/*
 * Decides when to ask the player to rate the app on the Play store. It keeps a remaining-starts
 * counter, a start time in ticks and an enabled flag as engine values through DataManager. Init
 * fills in missing values, IncrementUses lowers the counter, and CheckAppRating shows a
 * three-button dialog once more than two days have passed and the counter has reached zero. Yes
 * opens the store page and disables prompting, No resets progress and disables prompting, and
 * Maybe Later resets progress so the wait starts over.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform;

namespace Kraken.Android.Platform.Objects
{
    static class AppRater
    {
        const double MIN_DURATION_DAYS = 2;
        const int NUM_GAME_STARTS = 15;
        private static bool _AppRateEnabled;
        /// <summary>
        /// Held only in memory. It blocks further dialogs in this session until a button handler
        /// clears it.
        /// </summary>
        private static bool _DialogDisplayed;

        public static bool AppRateEnabled
        {
            get { return _AppRateEnabled; }
            // The setter persists the value so the choice survives restarts; Init reads it back.
            set
            {
                _AppRateEnabled = value;
                DataManager.SetEngineValue( "AppRateEnabled", value );
            }
        }

        internal static void Init()
        {
            object rateEnabled = DataManager.GetEngineValue( "AppRateEnabled" );
            if ( rateEnabled == null )
            {
                AppRateEnabled = true;
            }
            else
            {
                AppRateEnabled = (bool)rateEnabled;
            }
            object usesLeft = DataManager.GetEngineValue( "RateUsesLeft" );
            if ( usesLeft == null )
            {
                DataManager.SetEngineValue( "RateUsesLeft", NUM_GAME_STARTS );
            }
            object rateStartDate = DataManager.GetEngineValue( "RateStartDate" );
            if ( rateStartDate == null )
            {
                DataManager.SetEngineValue( "RateStartDate", DateTime.Now.Ticks );
            }
        }

        /// <summary>
        /// Despite its name, this counts down toward the prompt. It does nothing while prompting is
        /// disabled and restores the full count if the value is missing.
        /// </summary>
        internal static void IncrementUses()
        {
            if ( !_AppRateEnabled )
                return;
            object rateUses = DataManager.GetEngineValue( "RateUsesLeft" );
            if ( rateUses == null )
            {
                DataManager.SetEngineValue( "RateUsesLeft", NUM_GAME_STARTS);
                return;
            }

            // The stored value is unboxed as int, so it must have been stored as an int, as Init
            // and ResetProgress do.
            int usesLeft = (int)rateUses;

            usesLeft--;

            DataManager.SetEngineValue("RateUsesLeft", usesLeft);
        }

        internal static void CheckAppRating()
        {
            if ( !_AppRateEnabled )
                return;
            if ( _DialogDisplayed )
                return;
            object rateStartDate = DataManager.GetEngineValue( "RateStartDate" );
            // With no start time recorded, this call only records the current time, so the dialog
            // can appear on a later call at the earliest.
            if ( rateStartDate == null )
            {
                long startDate = DateTime.Now.Ticks;
                DataManager.SetEngineValue( "RateStartDate", startDate );
            }
            else
            {
                object rateUses = DataManager.GetEngineValue( "RateUsesLeft" );
                if ( rateUses == null )
                    return;

                long startDate = (long)rateStartDate;

                DateTime currentDate = new DateTime( startDate );
                
                int usesLeft = (int)rateUses;
                TimeSpan diff = DateTime.Now - currentDate;
                // Both conditions must hold. Starting from 15, the counter needs 15 IncrementUses
                // calls and more than two days since the start time: 14 uses in a week or 15 uses
                // within one day do not prompt.
                if ( diff.TotalDays > MIN_DURATION_DAYS && usesLeft <= 0)
                {
                    AlertDialog.Builder builder = new AlertDialog.Builder( KrakenActivity.GetSingleton() );
                    builder.SetTitle( PalGateway.ActivePal.RateApplicationName );
                    builder.SetMessage( PalGateway.ActivePal.RateApplicationMessage );
                    builder.SetPositiveButton("Yes", OnYesClick );
                    builder.SetNegativeButton("No", OnNoClick );
                    builder.SetNeutralButton("Maybe Later", OnMaybeClick );
                    // Showing the dialog is posted to the UI thread, while the flag is set
                    // immediately so later checks do not build another dialog.
                    KrakenActivity.GetSingleton().RunOnUiThread( () =>
                    {
                        builder.Show();
                    } );
                    _DialogDisplayed = true;
                }
            }
        }

        private static void OnYesClick( object sender, EventArgs e )
        {
            OnAppRated();
            _DialogDisplayed = false;
        }

        private static void OnMaybeClick( object sender, DialogClickEventArgs e )
        {
            ResetProgress();
            _DialogDisplayed = false;
        }

        private static void OnNoClick( object sender, DialogClickEventArgs e )
        {
            ResetProgress();
            AppRateEnabled = false;
            _DialogDisplayed = false;
        }

        /// <summary>
        /// Restores the full count of 15 and restarts the two-day wait from the current time.
        /// </summary>
        internal static void ResetProgress()
        {
            DataManager.SetEngineValue("RateUsesLeft", NUM_GAME_STARTS );
            DataManager.SetEngineValue("RateStartDate", DateTime.Now.Ticks );
        }

        internal static void OnAppRated()
        {
            PalGateway.ActivePal.OpenUrlInExternalBrowser( new Uri( string.Format( "market://details?id={0}", KrakenActivity.GetSingleton().PackageName ) ) );
            // Passes TimedCallback a three-second span and a callback that raises OnAppRate after
            // the store page is opened.
            new Core.Events.TimedCallback(TimeSpan.FromSeconds(3d),
                () =>
                {
                    EventsService.TriggerEvent( Defined.Pal.OnAppRate, null);
                });
            AppRateEnabled = false;
        }
    }
}
