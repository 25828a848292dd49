/*
 * Hosts a game engine inside an Android activity. It runs the game on a background thread, embeds
 * the game view in the activity layout, and forwards lifecycle, touch, back-key, configuration and
 * activity-result callbacks to engine services. It also drives sign-in through a Google Play Games
 * client. Static fields hold the state shared with the game thread: the singleton set by the
 * constructor, the game type, and the game instance created by RunGame. Each lifecycle override
 * does its work between GameCore.Lock and GameCore.UnLock. OnCreate starts the game, PreFirstFrame
 * swaps the splash for the game view, and OnDestroy waits briefly for the game to exit before
 * clearing it.
 */
#region

using Activity = global::Android.App.Activity;

using System;
using System.Diagnostics;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Games;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Kraken.Android.Graphics;
using Kraken.Android.Input.SensorHandlers;
using Kraken.Core.Debugging;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Input;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using Kraken.Core.Platform.Rating;
using GameCore = Kraken.Core.GameLogic.GameCore;
using Gravity = Kraken.Android.Input.SensorHandlers.Gravity;
using MobileInput = Kraken.Core.Events.Defined.Input.Mobile;
#endregion

namespace Kraken.Android
{
	/// <summary>
	/// Base activity that a game project derives from, supplying layout ids, license parts and
	/// permission texts through the abstract members.
	/// </summary>
	[Preserve]
	public abstract class KrakenActivity : Activity, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener, ActivityCompat.IOnRequestPermissionsResultCallback
	{
		#region Constructors

		/// <summary>
		/// Throws ArgumentNullException when gameType is null. Both the instance and the type are
		/// stored in static fields because RunGame reads them on the game thread; a later instance
		/// replaces the singleton.
		/// </summary>
		public KrakenActivity(Type gameType, bool facebookSupported)
		{
			if (gameType == null)
			{
				throw new ArgumentNullException("gameType", "GameType must be defined");
			}

			_Singleton = this;
			_GameType  = gameType;

			FacebookSupported = facebookSupported;
		}
		#endregion
		
		#region Fields

		/// <summary>
		/// Created on the game thread by RunGame and cleared in OnDestroy. While it is non-null,
		/// OnCreate starts no second game thread.
		/// </summary>
		private static GameCore                _TheGame;
		/// <summary>
		/// Only assigned when OnCreate actually starts a thread.
		/// </summary>
		private        Thread                  _TheGameThread;
		/// <summary>
		/// Created once from the application context, paused and resumed with the activity, then
		/// disposed and nulled in OnDestroy.
		/// </summary>
		private static Gravity                 _GravityHandler;
		private static Type                    _GameType;
		private static KrakenActivity          _Singleton;
		/// <summary>
		/// Captured in OnCreate, so GetAssetManager returns null before the first OnCreate runs.
		/// </summary>
		private static global::Android.Content.Res.AssetManager _AssetManager;

		// Client used to communicate with Google Play.
		private bool _SignedIn;
		private string _PlayerId;
		/// <summary>
		/// Built lazily by ConnectGameClient and reused for later connects.
		/// </summary>
		private GoogleApiClient _Client;

		// We expose these values so derived classes can have access to the state of sign in.
		// This is helpful in controlling behavior that should change depending on sign in state.
		protected bool _Resolving;
		protected bool _SignedOut;
		protected bool _SigningIn;

		/// <summary>
		/// Created hidden in OnCreate and shown by PreFirstFrame.
		/// </summary>
		public static AndroidGameView GameView;

		#endregion
		
		#region Properties

		public bool FacebookSupported { get; private set; }

		public bool RegisteredSensors;

		/// <summary>
		/// Stays null until ConnectGameClient gets past the permission and Play Services checks.
		/// </summary>
		public GoogleApiClient Client
		{
			get
			{
				return _Client;
			}
		}

		#endregion

		#region Abstracts

		/// <summary>
		/// GetMainContentView is the layout set as content, and GetMainContentViewId is the
		/// container inside it that receives GameView.
		/// </summary>
		public abstract int GetMainContentView();
		public abstract int GetMainContentViewId();
		public abstract int GetGameContentView();
		/// <summary>
		/// Id of the view hidden once the first frame is about to draw.
		/// </summary>
		public abstract int GetGameSplash();
		public abstract int GetGameIcon();
		public abstract int GetNotificationIcon();
		public abstract string GetActivityStartAction();
		public abstract string[] GetLicenseParts();
		public abstract int[] GetLicenseOrder();

		/// <summary>
		/// Title and message for the rationale dialog shown by CheckPermissions.
		/// </summary>
		protected abstract string GetPermissionTitle(string permission);
		protected abstract string GetPermissionDescription(string permission);

		#endregion

		#region Virtuals

		public virtual string GetLicenseKey()
		{
			return global::Xamarin.InAppBilling.Utilities.Security.Unify(GetLicenseParts(), GetLicenseOrder());
		}
		#endregion
		
		#region Constants

		/// <summary>
		/// RC_RESOLVE and RC_PURCHASE are dispatched in OnActivityResult. RC_PERM_GET_ACCOUNTS is
		/// used for every request made by CheckPermissions, whatever the permission.
		/// </summary>
		private const int RC_RESOLVE = 9001;
		private const int RC_PURCHASE = 1001;
		public  const int RC_TWEET = 4984;
		public const int RC_FACEBOOK = 8753;
		public  const int RC_WHATSAPP = 4325;
		public const int RC_EMAIL = 2134;
		public const int RC_PERM_GET_ACCOUNTS = 5632;
		#endregion
		
		#region Activity functions

		/// <summary>
		/// Returns the most recently constructed instance, or null before any exists.
		/// </summary>
		public static KrakenActivity GetSingleton()
		{
			return _Singleton;
		}

		#region Activity States

		protected override void OnResume()
		{
			GameCore.Lock();

			base.OnResume();

			// Rendering is restarted through a 100 ms TimedCallback instead of directly.
			new TimedCallback(TimeSpan.FromMilliseconds(100), () => GraphicsManager.PauseRendering(false));

			_GravityHandler?.Resume();

			// The Pal is unblocked only once the game is initialised, mirroring the block in
			// OnPause.
			if (PalGateway.ActivePal != null && GameCore.IsInit())
			{
				PalGateway.ActivePal.SetBlocked(false);
			}

			RatingManager.Instance.IncrementLaunches(true);

			// Same visibility value as OnCreate, set again on every resume.
			GetSingleton().Window.DecorView.SystemUiVisibility = (StatusBarVisibility)5890;

			GameCore.UnLock();
		}

		protected override void OnPause()
		{
			GameCore.Lock();

			// Rendering stops and pending presses are dropped before base.OnPause, so no press
			// stays active while paused.
			GraphicsManager.PauseRendering(true);
			InputManager.ClearPressEvents();

			base.OnPause();

			_GravityHandler?.Pause();

			if (PalGateway.ActivePal != null && GameCore.IsInit())
			{
				PalGateway.ActivePal.SetBlocked(true);
			}

			GameCore.UnLock();
		}

		/// <summary>
		/// Teardown runs in this order: disconnect the client, dispose the gravity handler, ask the
		/// game to exit and wait for it, abort the thread, undefine the four events defined in
		/// OnCreate, and clear _TheGame so a later OnCreate starts a fresh game.
		/// </summary>
		protected override void OnDestroy()
		{
			GameCore.Lock();

			base.OnDestroy();

			_Client?.Disconnect();

			if (_GravityHandler != null)
			{
				_GravityHandler.Dispose();
				_GravityHandler = null;
			}

			_TheGame?.Exit();

			var s = Stopwatch.StartNew();
			// Polls every 10 ms until the game instance disappears. If it has not gone after more
			// than 250 ms (about 26 polls), the game is disposed and waiting stops.
			while (GameCore.GetInstance() != null)
			{
				Thread.Sleep(10);
				if (s.ElapsedMilliseconds > 250)
				{
					_TheGame?.Dispose();
					break;
				}
			}

			// Any exception from Abort is swallowed so the event cleanup below still runs.
			try
			{
				_TheGameThread.Abort();
			}
			catch
			{ }

			if (EventsService.IsEventRegistered(Defined.Social.SignInSucceeded))
			{
				EventsService.UnDefineEvent(Defined.Social.SignInSucceeded);
			}
			if (EventsService.IsEventRegistered(Defined.Social.SignInFailed))
			{
				EventsService.UnDefineEvent(Defined.Social.SignInFailed);
			}
			if (EventsService.IsEventRegistered(IAP.OnAndroidPurchase))
			{
				EventsService.UnDefineEvent(IAP.OnAndroidPurchase);
			}
			if (EventsService.IsEventRegistered(MobileInput.AndroidBackPressed))
			{
				EventsService.UnDefineEvent(MobileInput.AndroidBackPressed);
			}

			_TheGame = null;
			GameCore.UnLock();
		}

		public static global::Android.Content.Res.AssetManager GetAssetManager()
		{
			return _AssetManager;
		}

		protected override void OnCreate(Bundle bundle)
		{
			GameCore.Lock();
			_AssetManager = Assets;

			// Each event is defined only if it is not already registered, so a recreated activity
			// does not define it twice.
			if(!EventsService.IsEventRegistered(Defined.Social.SignInSucceeded))
				EventsService.DefineEvent(Defined.Social.SignInSucceeded);
			if (!EventsService.IsEventRegistered(IAP.OnAndroidPurchase))
				EventsService.DefineEvent(IAP.OnAndroidPurchase);
			if (!EventsService.IsEventRegistered(Defined.Social.SignInFailed))
				EventsService.DefineEvent(Defined.Social.SignInFailed);
			if (!EventsService.IsEventRegistered(MobileInput.AndroidBackPressed))
				EventsService.DefineEvent(MobileInput.AndroidBackPressed);

			// Android requires window features to be requested before SetContentView.
			RequestWindowFeature(WindowFeatures.NoTitle);
			SetContentView(GetMainContentView());

			base.OnCreate(bundle);

			// A full-size view starts as Gone, so the splash stays visible until PreFirstFrame
			// runs.
			GameView = new AndroidGameView(_Singleton, null) 
			{ 
				LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent), 
				Visibility = ViewStates.Gone
			};

			FindViewById<ViewGroup>(GetMainContentViewId()).AddView(GameView);

			if (_TheGame == null)
			{
				_TheGameThread = new Thread(RunGame);
				_TheGameThread.Start();
			}

			if (_GravityHandler == null)
			{
				_GravityHandler = new Gravity(ApplicationContext);
			}

			GetSingleton().Window.DecorView.SystemUiVisibility = (StatusBarVisibility)5890;

			GameCore.UnLock();
		}
		#endregion

		#region Game

		/// <summary>
		/// Runs on the game thread. Activator.CreateInstance needs a public parameterless
		/// constructor on _GameType, and the cast fails unless the type derives from GameCore. The
		/// log hook and first-frame handler are attached before Run, which returns only when the
		/// game ends. The activity is then finished and the process exits on the UI thread.
		/// Exceptions are logged to analytics, and in that case the process does not exit.
		/// </summary>
		protected void RunGame()
		{
			try
			{
				GameCore.CurrentGameMode = GameCore.GameMode.ANDROID;
				_TheGame                 = (GameCore)Activator.CreateInstance(_GameType);

				Logger.HookLogEvent(Loghook);
			    EventsService.HookEvent(Kraken.Core.Events.Defined.GameCore.PreFirstFrameDraw, PreFirstFrame);

				_TheGame.Run();

			    _Singleton.RunOnUiThread(() =>
			    {
					_Singleton.Finish();
			        System.Environment.Exit(0);
			    });
			}
			catch (Exception e)
			{
				AnalyticsManager.LogError(e);
			}
		}

		/// <summary>
		/// An engine value stored by an earlier OnConnected triggers an automatic reconnect. View
		/// changes must happen on the UI thread, so the splash swap is posted there.
		/// </summary>
		protected virtual void PreFirstFrame(object data)
		{
			if (DataManager.GetEngineValue("GooglePlayerId") != null)
			{
				_Singleton.ConnectGameClient();
			}

			_Singleton.RunOnUiThread(() =>
			{
				GameView.Visibility = ViewStates.Visible;
				var splashView      = _Singleton.FindViewById(_Singleton.GetGameSplash());
				splashView.Visibility = ViewStates.Invisible;
			});
		}

		/// <summary>
		/// Routes engine log levels to Android Log under the tag "Kraken"; an unlisted level throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private static void Loghook(Logger.LogType type, string s)
		{
			switch (type)
			{
				case Logger.LogType.CRITICAL:
				case Logger.LogType.ERROR:
					global::Android.Util.Log.Error("Kraken", s);
					break;
				case Logger.LogType.DEBUG:
					global::Android.Util.Log.Error("Kraken", s);
					break;
				case Logger.LogType.WARNING:
					global::Android.Util.Log.Warn("Kraken", s);
					break;
				case Logger.LogType.NOTICE:
					global::Android.Util.Log.Info("Kraken", s);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(type));
			}
		}
		#endregion

		#region Events

		/// <summary>
		/// Runs only while input is unlocked and a window and GameView exist; the base handler is
		/// called on every path. Three or more pointers toggle the console: it is shown when the
		/// touch's raw Y is below 400, otherwise hidden.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			var window = Window;
			var rect = new global::Android.Graphics.Rect();

			if (window == null)
			{
				return base.OnTouchEvent(e);
			}

			if (InputManager.GetInputLock() == false)
			{
				window.DecorView.GetWindowVisibleDisplayFrame(rect);

				if (e.PointerCount >= 3)
				{
					ConsoleService.SetVisiblity(e.RawY < 400);
				}

				var w = GraphicsManager.GetWindow(0);

				if (w == null || GameView == null)
				{
					return base.OnTouchEvent(e);
				}

				var pointerIndex  = ((int)e.Action & (int)MotionEventActions.PointerIndexMask) >> (int)MotionEventActions.PointerIndexShift;
				// Presses are identified by pointer id, which stays fixed for a finger across
				// events, unlike the index.
				pointerIndex      = e.ActionIndex;
				var pointerId     = e.GetPointerId(pointerIndex);
				var maskedAction  = e.Action & MotionEventActions.Mask;
				// Screen coordinates are mapped into game space by removing the view offset, dividing
				// by the window scale and adding the canvas offset the view is moved by.
				int x             = (int)((e.GetX(pointerIndex) - w.GetViewOffset().X) / w.GetWindowScaleX() + w.GetCanvasOffset().X);
				int y             = (int)((e.GetY(pointerIndex) - w.GetViewOffset().Y) / w.GetWindowScaleY() + w.GetCanvasOffset().Y);

				switch (maskedAction)
				{
					case MotionEventActions.Down:
					case MotionEventActions.PointerDown:
						// Presses register only inside the view, but releases are sent regardless
						// of position.
						if (w.GetView().Contains(new OpenTK.Vector2(e.GetX(pointerIndex), e.GetY(pointerIndex))))
						{
							InputManager.TriggerDelayedMouseEvent(new InputManager.DelayedEvent { EventType = InputManager.DelayedEvent.EventTypes.PRESS, Id = pointerId, X = x, Y = y, Data = e });
						}
						break;
					case MotionEventActions.Move:
						// Covers the action's pointer index and every later pointer. A pointer
						// outside the view sends HOVER with no id or coordinates.
						for (int size = pointerIndex; size < e.PointerCount; size++)
						{
							if (w.GetView().Contains(new OpenTK.Vector2(e.GetX(size), e.GetY(size))))
							{
								int mX = (int)((e.GetX(size) - w.GetViewOffset().X) / w.GetWindowScaleX() + w.GetCanvasOffset().X);
								int mY = (int)((e.GetY(size) - w.GetViewOffset().Y) / w.GetWindowScaleY() + w.GetCanvasOffset().Y);

								InputManager.TriggerDelayedMouseEvent(new InputManager.DelayedEvent { EventType = InputManager.DelayedEvent.EventTypes.MOVE, Id = e.GetPointerId(size), X = mX, Y = mY, Data = e });
							}
							else
							{
								InputManager.TriggerDelayedMouseEvent(new InputManager.DelayedEvent { EventType = InputManager.DelayedEvent.EventTypes.HOVER, Data = e });
							}
						}
						break;
					case MotionEventActions.Up:
					case MotionEventActions.PointerUp:
						InputManager.TriggerDelayedMouseEvent(new InputManager.DelayedEvent { EventType = InputManager.DelayedEvent.EventTypes.RELEASE, Id = pointerId, X = x, Y = y, Data = e });
						break;
					case MotionEventActions.Cancel:
						InputManager.TriggerDelayedMouseEvent(new InputManager.DelayedEvent { EventType = InputManager.DelayedEvent.EventTypes.HOVER, Data = e });
						break;
				}
			}

			return base.OnTouchEvent(e);
		}

		/// <summary>
		/// base is not called, so the activity is not finished by default.
		/// </summary>
		public override void OnBackPressed()
		{
			// You'll need to override this in the game implementation since it's manually fired.
			EventsService.TriggerEvent(MobileInput.AndroidBackPressed, null);
		}

		public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);

			// Does nothing when no window or render engine exists yet.
			GraphicsManager.GetWindow(0)?.GetRenderEngine()?.SetViewportDirty();
		}

		#endregion

		#region Permissions

		/// <summary>
		/// Returns true only when the permission is already granted. Otherwise it starts a request,
		/// preceded by the rationale dialog when Android asks for one, and returns false; the flow
		/// resumes in OnRequestPermissionsResult.
		/// </summary>
		bool CheckPermissions(string permission)
		{
			if (ContextCompat.CheckSelfPermission(this, permission) != Permission.Granted)
			{
				if (ActivityCompat.ShouldShowRequestPermissionRationale(this, permission))
				{
					var b = new AlertDialog.Builder(this).SetTitle(GetPermissionTitle(permission)).SetMessage(GetPermissionDescription(permission)).SetNeutralButton("Ok", (sender, args) =>
					{
						ActivityCompat.RequestPermissions(this, new string[] { permission }, RC_PERM_GET_ACCOUNTS);
					});

					RunOnUiThread(() =>
					{
						b.Show();
					});
				}
				else
				{
					ActivityCompat.RequestPermissions(this, new string[] { permission }, RC_PERM_GET_ACCOUNTS);
				}
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Only the first result is checked. A grant reruns ConnectGameClient, which now passes the
		/// permission check.
		/// </summary>
		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
		{
			if (requestCode == RC_PERM_GET_ACCOUNTS && grantResults.Length > 0)
			{
				if (grantResults[0] == Permission.Granted)
				{
					ConnectGameClient();
				}
			}
		}

		#endregion
		#endregion
		#region Game client functions

		/// <summary>
		/// Steps: permission check, a one-time client build guarded by a Play Services check, then
		/// Connect unless the client is already connected or connecting.
		/// </summary>
		public void ConnectGameClient()
		{
			if (!CheckPermissions("android.permission.GET_ACCOUNTS")) return;

			if (_Client == null)
			{
				if (GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(_Singleton) != ConnectionResult.Success)
				{
					Logger.Log(Logger.LogType.ERROR, "Google API not working with the following error: " + GoogleApiAvailability.Instance.GetErrorString(GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(_Singleton)));
					return;
				}

				var accountName = DataManager.GetEngineValue("GooglePlayerId");
				// Without a stored id no account name is set on the builder.
				string playerId = accountName != null ? (string) accountName : string.Empty;

				var b = new GoogleApiClient.Builder(_Singleton, _Singleton, _Singleton);
				b.AddApi(GamesClass.API);
				b.AddScope(GamesClass.ScopeGames);

				b.SetGravityForPopups((int)GravityFlags.Top);
				if (!String.IsNullOrEmpty(playerId)) b.SetAccountName(playerId);

				_Client = b.Build();
			}

			if (_Client.IsConnected)
			{
				return;
			}

			if (_Client.IsConnecting)
			{
				return;
			}

			if (GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(_Singleton) != ConnectionResult.Success)
			{
				return;
			}

			// A failed Connect is retried once, and only a second failure is logged.
			try
			{
				_Client.Connect();
			}
			catch (Exception)
			{
				// Error connecting, try again.
				try
				{
					_Client.Connect();
				}
				catch (Exception e)
				{
					Logger.Log(Logger.LogType.ERROR, "Error connecting to Google Play Services");
					Logger.Log(Logger.LogType.ERROR, e);
				}
			}
		}

		public void TryClientConnect()
		{
		}

		/// <summary>
		/// True only for an existing client that is connected and not connecting.
		/// </summary>
		public bool ClientAvailable()
		{
			return _Client != null && _Client.IsConnected && !_Client.IsConnecting;
		}

		/// <summary>
		/// Stores the account name so that PreFirstFrame reconnects on the next launch, then
		/// reports success.
		/// </summary>
		public void OnConnected(Bundle connectionHint)
		{
			_Resolving = false;
			_SigningIn = false;
			_SignedOut = false;

			DataManager.SetEngineValue("GooglePlayerId", GamesClass.GetCurrentAccountName(_Client));

			if (EventsService.IsEventRegistered(Defined.Social.SignInSucceeded))
				EventsService.TriggerEvent(Defined.Social.SignInSucceeded);
		}

		/// <summary>
		/// Only disconnects; no reconnect is attempted here.
		/// </summary>
		public void OnConnectionSuspended(int cause)
		{
			_Resolving = false;
			_SigningIn = false;
			_SignedOut = false;

			_Client.Disconnect();
		}

		/// <summary>
		/// With a resolution, Android shows its UI and the outcome returns to OnActivityResult as
		/// RC_RESOLVE; otherwise the flags are reset with no further action.
		/// </summary>
		public void OnConnectionFailed(ConnectionResult result)
		{
			if (result.HasResolution)
			{
				_Resolving = true;
				result.StartResolutionForResult(this, RC_RESOLVE);
			}
			else
			{
				_Resolving = false;
				_SigningIn = false;
				_SignedOut = false;
			}
		}
		#endregion
		
		#region Activity Storage methods

		/// <summary>
		/// Every result reaches billing and the Facebook callback manager, when one exists, before
		/// it is dispatched by request code.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			Plugin.InAppBilling.InAppBillingImplementation.HandleActivityResult(requestCode, resultCode, data);
			Social.SocialHandler.FacebookCallbackManager?.OnActivityResult(requestCode, (int)resultCode, data);

			switch (requestCode)
			{
				case RC_TWEET:
					Platform.Pals.Android.OnTwitterResult(resultCode);
					break;
				case RC_FACEBOOK:
				case RC_EMAIL:
					Platform.Pals.Android.OnSocialResult();
					break;
				case RC_RESOLVE:
					// An accepted resolution retries Connect; anything else raises SignInFailed.
					if (resultCode == Result.Ok)
					{
						_Client.Connect();
					}
					else
					{
						if (EventsService.IsEventRegistered(Defined.Social.SignInFailed))
							EventsService.TriggerEvent(Defined.Social.SignInFailed);
					}
					break;
				case RC_PURCHASE:
					// The purchase event receives the request code, result and intent packed in
					// one array.
					var args = new object[] { requestCode, resultCode, data };
					if (EventsService.IsEventRegistered(IAP.OnAndroidPurchase))
						EventsService.TriggerEvent(IAP.OnAndroidPurchase, args);
					break;
				default:
					break;
			}
		}
		#endregion
	}
}
