using System;
using System.Runtime.CompilerServices;
using Android.Runtime;


namespace Com.Tune.MA.Model
{
	/// <summary>
	/// Public-facing callbacks for when the Tune object receives deep links.
	/// </summary>
	/// <remarks>
	/// Public-facing callbacks for when the Tune object receives deep links.
	/// </remarks>
	/// <java-name>
	/// com/tune/ma/model/TuneCallback
	/// </java-name>
	[global::Android.Runtime.Register ("com/tune/ma/model/TuneCallback", "", "Com.Tune.MA.Model.ITuneCallbackInvoker")]
	public interface ITuneCallback : IJavaObject, IDisposable {
		/// <summary>
		///   <para>Executes this callback.</para>
		/// </summary>
		/// <java-name>
		/// execute
		/// </java-name>
		[Register ("execute", "()V", "GetExecuteHandler:Com.Tune.MA.Model.ITuneCallbackInvoker, Tune.Xamarin.Android")]
		void Execute ();

	}
}
