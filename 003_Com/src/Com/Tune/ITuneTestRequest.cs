using System;
using System.Runtime.CompilerServices;
using Android.Runtime;


namespace Com.Tune
{
	/// <summary>
	/// Callback for when a request has been constructed.
	/// </summary>
	/// <remarks>
	/// Callback for when a request has been constructed.
	/// </remarks>
	/// <java-name>
	/// com/tune/TuneTestRequest
	/// </java-name>
	[global::Android.Runtime.Register ("com/tune/TuneTestRequest", "", "Com.Tune.ITuneTestRequestInvoker")]
	public interface ITuneTestRequest : IJavaObject, IDisposable {
		/// <summary>
		///   <para>Receives the data of a constructed request.</para>
		/// </summary>
		/// <java-name>
		/// constructedRequest
		/// </java-name>
		[Register ("constructedRequest", "(Ljava/lang/String;Ljava/lang/String;Lorg/json/JSONObject;)V", "GetConstructedRequest_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_Handler:Com.Tune.ITuneTestRequestInvoker, Tune.Xamarin.Android")]
		void ConstructedRequest (string p0, string p1, global::Org.Json.JSONObject p2);

	}
}
