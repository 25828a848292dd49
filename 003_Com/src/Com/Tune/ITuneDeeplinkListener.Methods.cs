using System;
using System.Runtime.CompilerServices;
using Android.Runtime;


namespace Com.Tune
{
	/// <summary>
	/// Callbacks for deferred links requests.
	/// </summary>
	/// <remarks>
	/// Callbacks for deferred links requests.
	/// </remarks>
	/// <java-name>
	/// com/tune/TuneDeeplinkListener
	/// </java-name>
	[global::Android.Runtime.Register ("com/tune/TuneDeeplinkListener", "", "Com.Tune.ITuneDeeplinkListenerInvoker")]
	public partial interface ITuneDeeplinkListener : IJavaObject, IDisposable {
		/// <summary>
		///   <para>Called when the deeplink has failed to load.</para>
		/// </summary>
		/// <java-name>
		/// didFailDeeplink
		/// </java-name>
		[Register ("didFailDeeplink", "(Ljava/lang/String;)V", "GetDidFailDeeplink_Ljava_lang_String_Handler:Com.Tune.ITuneDeeplinkListenerInvoker, Tune.Xamarin.Android")]
		void DidFailDeeplink (string p0);

		/// <summary>
		///   <para>Called when the deeplink was successfully received.</para>
		/// </summary>
		/// <java-name>
		/// didReceiveDeeplink
		/// </java-name>
		[Register ("didReceiveDeeplink", "(Ljava/lang/String;)V", "GetDidReceiveDeeplink_Ljava_lang_String_Handler:Com.Tune.ITuneDeeplinkListenerInvoker, Tune.Xamarin.Android")]
		void DidReceiveDeeplink (string p0);

	}
}
