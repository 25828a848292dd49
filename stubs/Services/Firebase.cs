// Stand-in for Firebase analytics and crash reporting: events, the screen, the user and reports are kept in memory.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
	public class FirebaseAnalytics : Java.Lang.Object
	{
		public static class Param
		{
			public const string Currency = "currency";
			public const string ItemName = "item_name";
			public const string TransactionId = "transaction_id";
			public const string Value = "value";
		}

		static readonly FirebaseAnalytics _Instance = new FirebaseAnalytics();

		/// <summary>Events logged, in order: the name and its parameters.</summary>
		public readonly List<KeyValuePair<string, Bundle>> Events = new List<KeyValuePair<string, Bundle>>();

		FirebaseAnalytics() { }

		public string UserId { get; private set; }

		public string CurrentScreen { get; private set; }

		public static FirebaseAnalytics GetInstance(Context context) { return _Instance; }

		public void SetUserId(string id) { UserId = id; }

		public readonly Dictionary<string, string> UserProperties = new Dictionary<string, string>();

		public void SetUserProperty(string name, string value)
		{
			// A null value stays stored here, whereas Firebase removes a user property that is set
			// to null.
			lock (UserProperties) UserProperties[name] = value;
		}

		public void LogEvent(string name, Bundle parameters)
		{
			// Any name is kept here, whereas Firebase drops events whose names break its naming
			// rules.
			lock (Events) Events.Add(new KeyValuePair<string, Bundle>(name, parameters));
		}

		public void SetCurrentScreen(Activity activity, string screenName, string screenClassOverride) { CurrentScreen = screenName; }
	}
}

namespace Firebase.Crash
{
	public static class FirebaseCrash
	{
		public static readonly List<string> Reports = new List<string>();

		public static void Report(Exception exception)
		{
			lock (Reports) Reports.Add(exception?.ToString());
		}

		public static void Log(string message)
		{
			lock (Reports) Reports.Add(message);
		}
	}
}
