using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Runtime;


namespace Com.Tune.MA.Model
{
	/// <summary>
	/// Public-facing callbacks for when the Tune object receives deep links with a deep_action query.
	/// </summary>
	/// <remarks>
	/// Public-facing callbacks for when the Tune object receives deep links with a deep_action query.
	/// </remarks>
	/// <java-name>
	/// com/tune/ma/model/TuneDeepActionCallback
	/// </java-name>
	[global::Android.Runtime.Register ("com/tune/ma/model/TuneDeepActionCallback", "", "Com.Tune.MA.Model.ITuneDeepActionCallbackInvoker")]
	public interface ITuneDeepActionCallback : IJavaObject, IDisposable {
		/// <summary>
		///   <para>Executes this callback.</para>
		/// </summary>
		/// <java-name>
		/// execute
		/// </java-name>
		[Register ("execute", "(Landroid/app/Activity;Ljava/util/Map;)V", "GetExecute_Landroid_app_Activity_Ljava_util_Map_Handler:Com.Tune.MA.Model.ITuneDeepActionCallbackInvoker, Tune.Xamarin.Android")]
		void Execute (global::Android.App.Activity p0, IDictionary<string, string> p1);

	}
}
