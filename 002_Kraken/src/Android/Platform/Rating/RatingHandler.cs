/*
 * Counts app launches, tracked events and days since a start time, and once all three thresholds
 * from RatingSettings are passed it shows a native dialog asking the player to rate the app. Init
 * must run first, because it loads the counters, the enabled flag and the start ticks from
 * DataManager engine values and falls back to the settings when none are stored. Every later
 * change is written back, so progress carries across restarts. The dialog's three buttons lead to
 * RateApp, a reset, or a reset plus a permanent disable.
 */
using System;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Pals;
using Kraken.Core.Platform.Rating;
using Android.App;
using Android.Content;

namespace Kraken.Android.Platform.Rating
{
	internal class RatingHandler : Kraken.Core.Platform.Rating.RatingHandler
	{
		private const String DATA_LAUNCHES = "RateLaunchesLeft";
		private const String DATA_EVENTS = "RateEventsLeft";
		private const String DATA_START = "RateStartDate";
		private const String DATA_ENABLED = "AppRateEnabled";

		private Boolean _AppRateEnabled;
		/// <summary>
		/// Static, so it is shared by every instance; it blocks a second dialog until one of the
		/// button handlers clears it.
		/// </summary>
		private static Boolean _DialogDisplayed;

		private RatingSettings _Settings;

		private Int32 _LaunchesLeft;
		private Int32 _EventsLeft;
		private DateTime _StartTime;

		public Boolean AppRateEnabled
		{
			get
			{
				return _AppRateEnabled;
			}
			set
			{
				_AppRateEnabled = value;
				DataManager.SetEngineValue( DATA_ENABLED , value );
			}
		}

		internal override void Init(RatingSettings settings)
		{
			_Settings = settings;

			// Assigned through the property, so on first run the default true is also written
			// back.
			AppRateEnabled = (Boolean?)DataManager.GetEngineValue( DATA_ENABLED ) ?? true;

			_LaunchesLeft = (Int32?)DataManager.GetEngineValue( DATA_LAUNCHES ) ?? _Settings.LaunchesUntilPrompt;
			_EventsLeft = (Int32?)DataManager.GetEngineValue( DATA_EVENTS ) ?? _Settings.EventsUntilPrompt;

			// The start is stored as Int64 ticks; on first run the current time becomes the start
			// of the waiting period.
			var data = DataManager.GetEngineValue( DATA_START );
			if(data == null)
			{
				_StartTime = DateTime.Now;
				DataManager.SetEngineValue( DATA_START , DateTime.Now.Ticks );
			}
			else
			{
				_StartTime = new DateTime( (Int64)data );
			}
		}

		internal override void RateApp()
		{
			KrakenActivity activity = KrakenActivity.GetSingleton();

			// Opens the store page through a market URI built from the package name. The OnAppRate
			// event fires three seconds later through TimedCallback, while prompting is disabled
			// right away.
			PalGateway.ActivePal.OpenUrlInExternalBrowser( new Uri( "market://details?id=" + activity.PackageName ) );

			new TimedCallback( TimeSpan.FromSeconds( 3 ) , () =>
			                                               {
				                                               EventsService.TriggerEvent( Defined.Pal.OnAppRate , null );
			                                               } );

			AppRateEnabled = false;
		}

		internal override void IncrementLaunches(Boolean canShowPopup)
		{
			if(!_AppRateEnabled)
			{
				return;
			}

			// Pre-decrement, so the saved value is the new count. It can go below zero, and
			// CheckAppRating treats any value of zero or less as reached.
			DataManager.SetEngineValue( DATA_LAUNCHES , --_LaunchesLeft );

			if(canShowPopup)
			{
				CheckAppRating();
			}
		}

		internal override void IncrementEvents()
		{
			if(!_AppRateEnabled )
			{
				return;
			}

			DataManager.SetEngineValue( DATA_EVENTS , --_EventsLeft );
			CheckAppRating();
		}

		internal override void ResetProgress()
		{
			_LaunchesLeft = _Settings.LaunchesUntilPrompt;
			DataManager.SetEngineValue( DATA_LAUNCHES , _LaunchesLeft );

			_EventsLeft = _Settings.EventsUntilPrompt;
			DataManager.SetEngineValue( DATA_EVENTS , _EventsLeft );

			_StartTime = DateTime.Now;
			DataManager.SetEngineValue( DATA_START , _StartTime.Ticks );
		}

		private void CheckAppRating()
		{
			if(!_AppRateEnabled )
			{
				return;
			}

			if(_DialogDisplayed)
			{
				//A dialog is already shown
				return;
			}

			// All three conditions must hold: more than DaysUntilPrompt days have passed, and both
			// counters are at zero or below. For example, with 3 days, 5 launches and 2 events,
			// the first check after day 3 that follows five launches and two events shows the
			// dialog.
			if((DateTime.Now - _StartTime).TotalDays <= _Settings.DaysUntilPrompt || _LaunchesLeft > 0 || _EventsLeft > 0)
			{
				return;
			}

			AlertDialog.Builder builder = new AlertDialog.Builder( KrakenActivity.GetSingleton() ).SetTitle( _Settings.AppName ).SetMessage( _Settings.Message ).SetPositiveButton( _Settings.RateText , OnYesClick ).SetNegativeButton( _Settings.CancelText , OnNoClick ).SetNeutralButton( _Settings.RateLaterText , OnMaybeClick );

			// The dialog is built on the calling thread but shown on the UI thread, and the flag
			// is set without waiting for Show to run.
			KrakenActivity.GetSingleton().RunOnUiThread( () =>
			                                             {
				                                             builder.Show();
			                                             } );
			_DialogDisplayed = true;
		}

		private void OnYesClick(object sender , EventArgs e)
		{
			RateApp();
			_DialogDisplayed = false;
		}

		private void OnMaybeClick(object sender , DialogClickEventArgs e)
		{
			ResetProgress();
			_DialogDisplayed = false;
		}

		private void OnNoClick(object sender , DialogClickEventArgs e)
		{
			ResetProgress();

			AppRateEnabled = false;
			_DialogDisplayed = false;
		}

		public override void Dispose()
		{
			_Disposed = true;
		}
	}
}
