// Stand-in for Android.App of Xamarin's Mono.Android: the activity lifecycle as plain calls from the host, a UI-thread queue, dialogs, alarms and notifications kept in memory, other apps' screens that the host answers, and what the phone shows outside the game view passed to the host as lines of text.
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		FirstUser = 1,
		Ok = -1
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
		public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
	}

	public class Activity : Context
	{
		static readonly BlockingCollection<Action> _UiQueue = new BlockingCollection<Action>();

		/// <summary>The thread that runs the activity's callbacks: the one that created the first activity.</summary>
		public static Thread UiThread { get; private set; }

		readonly Dictionary<int, View> _Views = new Dictionary<int, View>();

		/// <summary>The request code of the installed app's screen that is open, if one is.</summary>
		int? _OpenRequestCode;

		/// <summary>Intents this activity started that something on the device handled (a browser, the games app).</summary>
		public readonly List<Intent> StartedIntents = new List<Intent>();

		public Activity()
		{
			if (UiThread == null) UiThread = Thread.CurrentThread;
		}

		public Window Window { get; } = new Window();

		public IWindowManager WindowManager { get; } = new WindowManagerImpl();

		public bool IsFinishing { get; private set; }

		public int ContentViewId { get; private set; }

		/// <summary>Host side: the views the activity has looked up or inflated.</summary>
		public View[] Views
		{
			get { lock (_Views) return _Views.Values.ToArray(); }
		}

		public void RunOnUiThread(Action action)
		{
			if (Thread.CurrentThread == UiThread) action();
			else _UiQueue.Add(action);
		}

		/// <summary>Host side: runs what was posted to the UI thread, waiting up to the timeout for the first item.</summary>
		public static int RunUiQueue(int timeoutMs = 0)
		{
			int count = 0;
			while (_UiQueue.TryTake(out var action, count == 0 ? timeoutMs : 0))
			{
				action();
				count++;
			}
			return count;
		}

		public bool RequestWindowFeature(WindowFeatures featureId) { return true; }

		public virtual void SetContentView(int layoutResID)
		{
			ContentViewId = layoutResID;
		}

		/// <summary>The inflated layout stands as plain view groups, one per id, made on first look-up.</summary>
		public View FindViewById(int id)
		{
			return FindViewById<View>(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			lock (_Views)
			{
				if (!_Views.TryGetValue(id, out var view))
				{
					view = new ViewGroup(this) { Id = id };
					_Views.Add(id, view);
				}
				return (T)view;
			}
		}

		public virtual void Finish() { IsFinishing = true; }

		public override void StartActivity(Intent intent)
		{
			// Only the apps the host installed are here: an intent for another package, or a share or
			// an e-mail that names none, finds nothing.
			if (intent.Package != null ? !Content.PM.PackageManager.Installed.Contains(intent.Package) : intent.Action == Intent.ActionSend || intent.Action == Intent.ActionSendto)
				throw new ActivityNotFoundException("No activity found to handle " + intent);
			lock (StartedIntents) StartedIntents.Add(intent);
			Show("opened: " + intent.Action + " " + (intent.Data?.ToString() ?? intent.Package));
		}

		/// <summary>
		/// An installed app's screen stays open until the host gives its result (SetResult); any other
		/// handled intent's screen is closed at once: the result arrives as Canceled on the UI thread.
		/// </summary>
		public void StartActivityForResult(Intent intent, int requestCode)
		{
			StartActivity(intent);
			if (intent.Package != null) _OpenRequestCode = requestCode;
			else RunOnUiThread(() => OnActivityResult(requestCode, Result.Canceled, null));
		}

		/// <summary>Host side: what the phone shows outside the game view (dialogs, toasts, notifications, other apps' screens), one line each.</summary>
		public static event Action<string> Shown;

		internal static void Show(string line) { Shown?.Invoke(line); }

		/// <summary>Host side: the open app's screen closes with this result, which goes back to the activity with its request code; false when none is open.</summary>
		public bool SetResult(Result resultCode)
		{
			if (_OpenRequestCode == null) return false;
			int requestCode = _OpenRequestCode.Value;
			_OpenRequestCode = null;
			OnActivityResult(requestCode, resultCode, null);
			return true;
		}

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

		public virtual bool OnTouchEvent(MotionEvent e) { return false; }
		public virtual bool DispatchTouchEvent(MotionEvent e) { return OnTouchEvent(e); }
		public virtual void OnBackPressed() { Finish(); }
		public virtual void OnConfigurationChanged(Content.Res.Configuration newConfig) { }
		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Content.PM.Permission[] grantResults) { }

		// The system's side of the lifecycle, called by the host.
		public void PerformCreate(Bundle savedInstanceState) { OnCreate(savedInstanceState); }
		public void PerformResume() { OnResume(); }
		public void PerformPause() { OnPause(); }
		public void PerformDestroy() { OnDestroy(); }
		public void PerformActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }

		class WindowManagerImpl : IWindowManager
		{
			public Display DefaultDisplay { get; } = new Display();
		}
	}

	public class AlertDialog : Java.Lang.Object
	{
		public const int ButtonPositive = -1;
		public const int ButtonNegative = -2;
		public const int ButtonNeutral = -3;

		/// <summary>The dialog shown last, for the host to read and answer.</summary>
		public static AlertDialog Current { get; private set; }

		readonly Dictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>> _Buttons;

		AlertDialog(Builder b)
		{
			Title = b.Title;
			Message = b.Message;
			_Buttons = b.Buttons;
		}

		public string Title { get; }

		public string Message { get; }

		public bool IsShowing { get; private set; }

		public string GetButtonText(int which) { return _Buttons.TryGetValue(which, out var b) ? b.Item1 : null; }

		/// <summary>Presses one of the buttons (ButtonPositive, ButtonNegative, ButtonNeutral); the dialog closes.</summary>
		public void Click(int which)
		{
			IsShowing = false;
			if (Current == this) Current = null;
			if (_Buttons.TryGetValue(which, out var b)) b.Item2?.Invoke(this, new DialogClickEventArgs(which));
		}

		public class Builder : Java.Lang.Object
		{
			internal string Title, Message;
			internal readonly Dictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>> Buttons = new Dictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>>();

			public Builder(Context context) { }

			public Builder SetTitle(string title) { Title = title; return this; }

			public Builder SetMessage(string message) { Message = message; return this; }

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { Buttons[ButtonPositive] = Tuple.Create(text, handler); return this; }

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { Buttons[ButtonNegative] = Tuple.Create(text, handler); return this; }

			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { Buttons[ButtonNeutral] = Tuple.Create(text, handler); return this; }

			public AlertDialog Show()
			{
				var dialog = new AlertDialog(this) { IsShowing = true };
				Current = dialog;
				Activity.Show("dialog: " + Title + " - " + Message);
				return dialog;
			}
		}
	}

	[Flags]
	public enum PendingIntentFlags
	{
		CancelCurrent = 0x10000000,
		UpdateCurrent = 0x08000000
	}

	/// <summary>A token for an intent to send later; equal request code and intent give the same token.</summary>
	public class PendingIntent : Java.Lang.Object
	{
		static readonly List<PendingIntent> _Tokens = new List<PendingIntent>();

		readonly Context _Context;
		readonly int _RequestCode;
		readonly bool _Broadcast;

		PendingIntent(Context context, int requestCode, Intent intent, bool broadcast)
		{
			_Context = context;
			_RequestCode = requestCode;
			Intent = intent;
			_Broadcast = broadcast;
		}

		public Intent Intent { get; private set; }

		static PendingIntent Get(Context context, int requestCode, Intent intent, PendingIntentFlags flags, bool broadcast)
		{
			lock (_Tokens)
			{
				var existing = _Tokens.Find(t => t._Broadcast == broadcast && t._RequestCode == requestCode && t.Intent.Filter(intent));
				if (existing != null && (flags & PendingIntentFlags.CancelCurrent) != 0)
				{
					_Tokens.Remove(existing);
					existing = null;
				}
				if (existing != null)
				{
					if ((flags & PendingIntentFlags.UpdateCurrent) != 0) existing.Intent = intent;
					return existing;
				}
				var token = new PendingIntent(context, requestCode, intent, broadcast);
				_Tokens.Add(token);
				return token;
			}
		}

		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return Get(context, requestCode, intent, flags, true);
		}

		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return Get(context, requestCode, intent, flags, false);
		}

		public void Cancel()
		{
			lock (_Tokens) _Tokens.Remove(this);
		}

		public void Send()
		{
			if (_Broadcast) _Context.SendBroadcast(Intent);
		}
	}

	public enum AlarmType
	{
		RtcWakeup = 0,
		Rtc = 1,
		ElapsedRealtimeWakeup = 2,
		ElapsedRealtime = 3
	}

	/// <summary>One alarm per pending intent, fired by a timer in this process.</summary>
	public class AlarmManager : Java.Lang.Object
	{
		readonly Dictionary<PendingIntent, Timer> _Alarms = new Dictionary<PendingIntent, Timer>();

		internal AlarmManager(Context context) { }

		public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
		{
			long now = type == AlarmType.ElapsedRealtime || type == AlarmType.ElapsedRealtimeWakeup
				? SystemClock.ElapsedRealtime()
				: DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			long due = Math.Max(0, triggerAtMillis - now);
			lock (_Alarms)
			{
				Cancel(operation);
				Timer timer = null;
				timer = new Timer(_ =>
				{
					lock (_Alarms)
					{
						if (!_Alarms.TryGetValue(operation, out var t) || t != timer) return;
						_Alarms.Remove(operation);
					}
					operation.Send();
				});
				_Alarms.Add(operation, timer);
				timer.Change(Math.Min(due, (long)int.MaxValue - 1), Timeout.Infinite);
			}
		}

		public void Cancel(PendingIntent operation)
		{
			lock (_Alarms)
			{
				if (_Alarms.TryGetValue(operation, out var timer))
				{
					timer.Dispose();
					_Alarms.Remove(operation);
				}
			}
		}

		public bool IsSet(PendingIntent operation)
		{
			lock (_Alarms) return _Alarms.ContainsKey(operation);
		}
	}

	public class Notification : Java.Lang.Object
	{
		public string Title;
		public string Text;
		public int Icon;
		public bool AutoCancel;
		public PendingIntent ContentIntent;

		public class Builder : Java.Lang.Object
		{
			readonly Notification _Notification = new Notification();

			public Builder(Context context) { }

			public Builder SetContentIntent(PendingIntent intent) { _Notification.ContentIntent = intent; return this; }

			public Builder SetContentTitle(string title) { _Notification.Title = title; return this; }

			public Builder SetContentText(string text) { _Notification.Text = text; return this; }

			public Builder SetSmallIcon(int icon) { _Notification.Icon = icon; return this; }

			public Builder SetAutoCancel(bool autoCancel) { _Notification.AutoCancel = autoCancel; return this; }

			public Notification Build() { return _Notification; }
		}
	}

	/// <summary>The status bar: the notifications shown, by id.</summary>
	public class NotificationManager : Java.Lang.Object
	{
		public readonly Dictionary<int, Notification> Shown = new Dictionary<int, Notification>();

		public void Notify(int id, Notification notification)
		{
			lock (Shown) Shown[id] = notification;
			Activity.Show("notification: " + notification.Title + " - " + notification.Text);
		}

		public void CancelAll()
		{
			lock (Shown) Shown.Clear();
		}
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		SensorLandscape = 6
	}

	[Flags]
	public enum ConfigChanges
	{
		Keyboard = 0x10,
		KeyboardHidden = 0x20,
		Orientation = 0x80,
		ScreenSize = 0x400
	}
}
