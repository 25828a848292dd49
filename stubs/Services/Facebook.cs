// Stand-in for the Facebook SDK (Xamarin.Facebook): the SDK initialises, no one is logged in (a login is cancelled), app events are kept in memory.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Facebook
{
	public static class FacebookSdk
	{
		public interface IInitializeCallback : Android.Runtime.IJavaObject
		{
			void OnInitialized();
		}

		public static string ApplicationId { get; set; }

		public static bool IsInitialized { get; private set; }

		public static void SdkInitialize(Context context, IInitializeCallback callback)
		{
			IsInitialized = true;
			callback?.OnInitialized();
		}
	}

	public interface ICallbackManager : Android.Runtime.IJavaObject
	{
		bool OnActivityResult(int requestCode, int resultCode, Intent data);
	}

	public static class CallbackManagerFactory
	{
		public static ICallbackManager Create() { return new CallbackManager(); }

		class CallbackManager : Java.Lang.Object, ICallbackManager
		{
			/// <summary>No Facebook screen opens on the stand-in phone, so no activity result is its to handle.</summary>
			public bool OnActivityResult(int requestCode, int resultCode, Intent data) { return false; }
		}
	}

	public interface IFacebookCallback : Android.Runtime.IJavaObject
	{
		void OnCancel();

		void OnError(FacebookException error);

		void OnSuccess(Java.Lang.Object result);
	}

	public class FacebookException : Exception
	{
		public FacebookException(string message) : base(message) { }
	}
}

namespace Xamarin.Facebook.Login
{
	public class LoginManager : Java.Lang.Object
	{
		public static LoginManager Instance { get; } = new LoginManager();

		IFacebookCallback _Callback;

		public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback) { _Callback = callback; }

		/// <summary>There is no Facebook account on the device: the login is cancelled.</summary>
		public void LogInWithReadPermissions(Activity activity, ICollection<string> permissions)
		{
			var callback = _Callback;
			activity.RunOnUiThread(() => callback?.OnCancel());
		}
	}
}

namespace Xamarin.Facebook.AppEvents
{
	public class AppEventsLogger : Java.Lang.Object
	{
		/// <summary>Events logged, in order: the name and its parameters.</summary>
		public static readonly List<KeyValuePair<string, Bundle>> Logged = new List<KeyValuePair<string, Bundle>>();

		AppEventsLogger() { }

		public static AppEventsLogger NewLogger(Context context) { return new AppEventsLogger(); }

		public void LogEvent(string eventName) { LogEvent(eventName, null); }

		public void LogEvent(string eventName, Bundle parameters)
		{
			lock (Logged) Logged.Add(new KeyValuePair<string, Bundle>(eventName, parameters));
		}

		public void LogPurchase(Java.Math.BigDecimal purchaseAmount, Java.Util.Currency currency)
		{
			var b = new Bundle();
			b.PutString("fb_currency", currency.CurrencyCode);
			b.PutString("_valueToSum", purchaseAmount.ToString());
			LogEvent("fb_mobile_purchase", b);
		}

		public void Flush() { }
	}
}
