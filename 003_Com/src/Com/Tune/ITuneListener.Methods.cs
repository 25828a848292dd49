using System;
using System.Runtime.CompilerServices;
using Android.Runtime;


namespace Com.Tune
{
	/// <summary>
	/// The contract fulfilled by anything wanting to listen for TuneRequest responses.
	/// </summary>
	/// <remarks>
	/// The contract fulfilled by anything wanting to listen for TuneRequest responses.
	/// </remarks>
	/// <java-name>
	/// com/tune/TuneListener
	/// </java-name>
	[global::Android.Runtime.Register ("com/tune/TuneListener", "", "Com.Tune.ITuneListenerInvoker")]
	public partial interface ITuneListener : IJavaObject, IDisposable {
		/// <java-name>
		/// didFailWithError
		/// </java-name>
		[Register ("didFailWithError", "(Lorg/json/JSONObject;)V", "GetDidFailWithError_Lorg_json_JSONObject_Handler:Com.Tune.ITuneListenerInvoker, Tune.Xamarin.Android")]
		void DidFailWithError (global::Org.Json.JSONObject p0);

		/// <java-name>
		/// didSucceedWithData
		/// </java-name>
		[Register ("didSucceedWithData", "(Lorg/json/JSONObject;)V", "GetDidSucceedWithData_Lorg_json_JSONObject_Handler:Com.Tune.ITuneListenerInvoker, Tune.Xamarin.Android")]
		void DidSucceedWithData (global::Org.Json.JSONObject p0);

		/// <java-name>
		/// enqueuedActionWithRefId
		/// </java-name>
		[Register ("enqueuedActionWithRefId", "(Ljava/lang/String;)V", "GetEnqueuedActionWithRefId_Ljava_lang_String_Handler:Com.Tune.ITuneListenerInvoker, Tune.Xamarin.Android")]
		void EnqueuedActionWithRefId (string p0);

	}
}
