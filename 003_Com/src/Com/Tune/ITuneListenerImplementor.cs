/*
 * Turns the general Java listener callbacks into .NET events. Each of the three callbacks wraps
 * its argument, either a JSON object or a string, in its own event-args type and invokes the
 * matching handler field with the sender given at construction. Callbacks with no handler attached
 * do nothing.
 */
using System;
using Android.Runtime;

namespace Com.Tune {
	/// <summary>
	/// Holds the JSON object that Java passed to didFailWithError.
	/// </summary>
	public class DidFailWithErrorEventArgs : global::System.EventArgs {

		public DidFailWithErrorEventArgs (global::Org.Json.JSONObject p0)
		{
			this.p0 = p0;
		}

		global::Org.Json.JSONObject p0;
	}

	public class DidSucceedWithDataEventArgs : global::System.EventArgs {

		public DidSucceedWithDataEventArgs (global::Org.Json.JSONObject p0)
		{
			this.p0 = p0;
		}

		global::Org.Json.JSONObject p0;
	}

	/// <summary>
	/// Holds the string that Java passed to enqueuedActionWithRefId.
	/// </summary>
	public class EnqueuedActionWithRefIdEventArgs : global::System.EventArgs {

		public EnqueuedActionWithRefIdEventArgs (string p0)
		{
			this.p0 = p0;
		}

		string p0;
	}

	[global::Android.Runtime.Register ("mono/com/tune/TuneListenerImplementor")]
	internal sealed class ITuneListenerImplementor : global::Java.Lang.Object, global::Com.Tune.ITuneListener {
		object sender;
		
		public global::System.EventHandler<DidFailWithErrorEventArgs> DidFailWithErrorHandler;
		
		public global::System.EventHandler<DidSucceedWithDataEventArgs> DidSucceedWithDataHandler;
		
		public global::System.EventHandler<EnqueuedActionWithRefIdEventArgs> EnqueuedActionWithRefIdHandler;

		/// <summary>
		/// Creates the Java peer with its no-argument constructor. The base takes over the new
		/// local reference, and the Java construction is completed before the sender is saved.
		/// </summary>
		public ITuneListenerImplementor (object sender) : base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/tune/TuneListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		#region ITuneListener implementation
		public void DidFailWithError (global::Org.Json.JSONObject p0)
		{
			// A local copy of the handler keeps a concurrent unsubscribe from turning the checked
			// value null before it is called.
			var __h = DidFailWithErrorHandler;
			if (__h != null)
				__h (sender, new DidFailWithErrorEventArgs (p0));
		}

		public void DidSucceedWithData (global::Org.Json.JSONObject p0)
		{
			var __h = DidSucceedWithDataHandler;
			if (__h != null)
				__h (sender, new DidSucceedWithDataEventArgs (p0));
		}

		public void EnqueuedActionWithRefId (string p0)
		{
			var __h = EnqueuedActionWithRefIdHandler;
			if (__h != null)
				__h (sender, new EnqueuedActionWithRefIdEventArgs (p0));
		}
		#endregion

		/// <summary>
		/// True only when all three handlers are null, meaning no callback would reach managed
		/// code. A null value throws NullReferenceException.
		/// </summary>
		internal static bool __IsEmpty (ITuneListenerImplementor value)
		{
			return value.DidFailWithErrorHandler == null && value.DidSucceedWithDataHandler == null && value.EnqueuedActionWithRefIdHandler == null;
		}

	}

	
}
