using System;
using System.Runtime.CompilerServices;
using Android.Runtime;


namespace Com.Tune.Http
{
	/// <java-name>
	/// com/tune/http/UrlRequester
	/// </java-name>
	[global::Android.Runtime.Register ("com/tune/http/UrlRequester", "", "Com.Tune.Http.IUrlRequesterInvoker")]
	public interface IUrlRequester : IJavaObject, IDisposable {
		/// <summary>
		///   <para>Request the deeplink and trigger a callback when it arrives.</para>
		/// </summary>
		/// <java-name>
		/// requestDeeplink
		/// </java-name>
		[Register ("requestDeeplink", "(Lcom/tune/TuneDeferredDplinkr;)V", "GetRequestDeeplink_Lcom_tune_TuneDeferredDplinkr_Handler:Com.Tune.Http.IUrlRequesterInvoker, Tune.Xamarin.Android")]
		void RequestDeeplink (global::Com.Tune.TuneDeferredDplinkr p0);

		/// <summary>
		///   <para>Request a URL and output a JSON object containing the results.</para>
		/// </summary>
		/// <java-name>
		/// requestUrl
		/// </java-name>
		[Register ("requestUrl", "(Ljava/lang/String;Lorg/json/JSONObject;Z)Lorg/json/JSONObject;", "GetRequestUrl_Ljava_lang_String_Lorg_json_JSONObject_ZHandler:Com.Tune.Http.IUrlRequesterInvoker, Tune.Xamarin.Android")]
		global::Org.Json.JSONObject RequestUrl (string p0, global::Org.Json.JSONObject p1, bool p2);

	}
}
