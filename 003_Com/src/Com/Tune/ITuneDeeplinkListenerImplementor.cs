/*
 * Turns Java deep-link callbacks into .NET events. The implementor is a Java-visible object; each
 * callback wraps its string in the matching event-args object and calls the handler field with the
 * sender that was stored at construction.
 */
using System;
using Android.Runtime;

namespace Com.Tune {
	public class DidFailDeeplinkEventArgs : global::System.EventArgs {

		/// <summary>
		/// Holds the string that Java passed to didFailDeeplink.
		/// </summary>
		public DidFailDeeplinkEventArgs (string p0)
		{
			this.p0 = p0;
		}

		string p0;
	}

	public class DidReceiveDeeplinkEventArgs : global::System.EventArgs {

		public DidReceiveDeeplinkEventArgs (string p0)
		{
			this.p0 = p0;
		}

		string p0;
	}

	[global::Android.Runtime.Register ("mono/com/tune/TuneDeeplinkListenerImplementor")]
	internal sealed class ITuneDeeplinkListenerImplementor : global::Java.Lang.Object, global::Com.Tune.ITuneDeeplinkListener {
		object sender;

		public global::System.EventHandler<DidFailDeeplinkEventArgs> DidFailDeeplinkHandler;

		public global::System.EventHandler<DidReceiveDeeplinkEventArgs> DidReceiveDeeplinkHandler;


		/// <summary>
		/// Starts the Java peer through its no-argument constructor and lets the base take over the
		/// returned local reference. It then finishes the Java construction and stores the sender.
		/// </summary>
		public ITuneDeeplinkListenerImplementor (object sender) : base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/tune/TuneDeeplinkListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		#region ITuneDeeplinkListener implementation
		public void DidFailDeeplink (string p0)
		{
			// The handler is copied to a local first, so one removed between the null check and
			// the call cannot cause a null invocation.
			var __h = DidFailDeeplinkHandler;
			if (__h != null)
				__h (sender, new DidFailDeeplinkEventArgs (p0));
		}

		public void DidReceiveDeeplink (string p0)
		{
			var __h = DidReceiveDeeplinkHandler;
			if (__h != null)
				__h (sender, new DidReceiveDeeplinkEventArgs (p0));
		}
		#endregion
		
		/// <summary>
		/// True only when neither handler is set, meaning the listener forwards nothing. A null
		/// value throws NullReferenceException.
		/// </summary>
		internal static bool __IsEmpty (ITuneDeeplinkListenerImplementor value)
		{
			return value.DidFailDeeplinkHandler == null && value.DidReceiveDeeplinkHandler == null;
		}
		

	}

	
}
