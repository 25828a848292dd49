/*
 * Bridges the general result listener between managed code and Java in both directions. Managed
 * calls to DidFailWithError, DidSucceedWithData or EnqueuedActionWithRefId become JNI calls on the
 * wrapped Java object. JSON arguments pass as existing object handles, while the string argument
 * gets a temporary Java string. Java calls arrive through the static handler getters, whose
 * delegates look up the managed object and call the same interface methods. The constructor takes
 * a global reference to the object's class, method IDs are cached per instance, and Dispose
 * releases that reference.
 */
using System;
using System.Text;
using Android.Runtime;

namespace Com.Tune {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.tune']/interface[@name='TuneListener']"
	public partial interface ITuneListener : IJavaObject {
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.tune']/interface[@name='TuneListener']"
	[Register ("com/tune/TuneListener", DoNotGenerateAcw=true)]
	internal class ITuneListenerInvoker : Java.Lang.Object, ITuneListener {
		/// <summary>
		/// Global class reference that is shared by the method-ID lookups and ThresholdClass, and
		/// released in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Interface class handle, resolved once for the type and used only to check incoming
		/// handles.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/tune/TuneListener");

		/// <summary>
		/// The base constructor receives Validate's result, so a handle that is not a TuneListener
		/// throws before it is wrapped.
		/// </summary>
		public ITuneListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : 
				base (Validate (handle), transfer)
		{
			// The local class reference would expire when the current JNI frame ends. A global
			// copy is kept, and the local one is deleted straight away.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		public static ITuneListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Com.Tune.ITuneListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// The check accepts subclasses and other implementers, because IsInstanceOf tests
			// assignability to the interface. The error message names the handle's real class.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.tune.TuneListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			// Zeroing the field makes a repeated Dispose harmless before the base class releases
			// the object handle.
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ITuneListenerInvoker); }
		}

		static Delegate cb_didFailWithError_Lorg_json_JSONObject_;
		#pragma warning disable 0169
		/// <summary>
		/// Named by the Register attribute on DidFailWithError, so the runtime uses it to bind
		/// Java's didFailWithError. The delegate is created once and cached in the static field.
		/// </summary>
		static Delegate GetDidFailWithError_Lorg_json_JSONObject_Handler ()
		{
			if (cb_didFailWithError_Lorg_json_JSONObject_ == null)
				cb_didFailWithError_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidFailWithError_Lorg_json_JSONObject_);
			return cb_didFailWithError_Lorg_json_JSONObject_;
		}

		/// <summary>
		/// Runs when Java calls didFailWithError. The JSON argument is wrapped as a managed
		/// JSONObject with DoNotTransfer because Java keeps ownership of that reference.
		/// </summary>
		static void n_DidFailWithError_Lorg_json_JSONObject_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Tune.ITuneListener __this = global::Java.Lang.Object.GetObject<Com.Tune.ITuneListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONObject p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidFailWithError (p0);
		}
		#pragma warning restore 0169

		IntPtr id_didFailWithError_Lorg_json_JSONObject_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/interface[@name='TuneListener']/method[@name='didFailWithError' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
		[Register ("didFailWithError", "(Lorg/json/JSONObject;)V", "GetDidFailWithError_Lorg_json_JSONObject_Handler:Com.Tune.ITuneListenerInvoker, Com.Tune")]
		public unsafe void DidFailWithError (global::Org.Json.JSONObject p0)
		{
			// The ID is resolved against the object's runtime class the first time and reused on
			// later calls.
			if (id_didFailWithError_Lorg_json_JSONObject_ == IntPtr.Zero)
				id_didFailWithError_Lorg_json_JSONObject_ = JNIEnv.GetMethodID (class_ref, "didFailWithError", "(Lorg/json/JSONObject;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// The JSONObject is passed through its existing handle, so no temporary reference
				// is created and the finally block has nothing to release.
				__args [0] = new JValue (p0);

				// The call is virtual only when the runtime type is exactly this invoker.
				// Otherwise the Java method is called nonvirtually on ThresholdClass.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didFailWithError_Lorg_json_JSONObject_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didFailWithError", "(Lorg/json/JSONObject;)V"), __args);
			} finally {
			}
		}

		static Delegate cb_didSucceedWithData_Lorg_json_JSONObject_;
		#pragma warning disable 0169
		static Delegate GetDidSucceedWithData_Lorg_json_JSONObject_Handler ()
		{
			if (cb_didSucceedWithData_Lorg_json_JSONObject_ == null)
				cb_didSucceedWithData_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidSucceedWithData_Lorg_json_JSONObject_);
			return cb_didSucceedWithData_Lorg_json_JSONObject_;
		}

		/// <summary>
		/// Entry point for Java's didSucceedWithData, with the same argument conversion as the
		/// failure callback.
		/// </summary>
		static void n_DidSucceedWithData_Lorg_json_JSONObject_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Tune.ITuneListener __this = global::Java.Lang.Object.GetObject<Com.Tune.ITuneListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Org.Json.JSONObject p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidSucceedWithData (p0);
		}
		#pragma warning restore 0169

		IntPtr id_didSucceedWithData_Lorg_json_JSONObject_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/interface[@name='TuneListener']/method[@name='didSucceedWithData' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
		[Register ("didSucceedWithData", "(Lorg/json/JSONObject;)V", "GetDidSucceedWithData_Lorg_json_JSONObject_Handler:Com.Tune.ITuneListenerInvoker, Com.Tune")]
		public unsafe void DidSucceedWithData (global::Org.Json.JSONObject p0)
		{
			if (id_didSucceedWithData_Lorg_json_JSONObject_ == IntPtr.Zero)
				id_didSucceedWithData_Lorg_json_JSONObject_ = JNIEnv.GetMethodID (class_ref, "didSucceedWithData", "(Lorg/json/JSONObject;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didSucceedWithData_Lorg_json_JSONObject_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didSucceedWithData", "(Lorg/json/JSONObject;)V"), __args);
			} finally {
			}
		}

		static Delegate cb_enqueuedActionWithRefId_Ljava_lang_String_;
		#pragma warning disable 0169
		static Delegate GetEnqueuedActionWithRefId_Ljava_lang_String_Handler ()
		{
			if (cb_enqueuedActionWithRefId_Ljava_lang_String_ == null)
				cb_enqueuedActionWithRefId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_EnqueuedActionWithRefId_Ljava_lang_String_);
			return cb_enqueuedActionWithRefId_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry point for Java's enqueuedActionWithRefId. The Java string is copied into a managed
		/// string, and Java keeps its reference.
		/// </summary>
		static void n_EnqueuedActionWithRefId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Tune.ITuneListener __this = global::Java.Lang.Object.GetObject<Com.Tune.ITuneListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.EnqueuedActionWithRefId (p0);
		}
		#pragma warning restore 0169

		IntPtr id_enqueuedActionWithRefId_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/interface[@name='TuneListener']/method[@name='enqueuedActionWithRefId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("enqueuedActionWithRefId", "(Ljava/lang/String;)V", "GetEnqueuedActionWithRefId_Ljava_lang_String_Handler:Com.Tune.ITuneListenerInvoker, Com.Tune")]
		public unsafe void EnqueuedActionWithRefId (string p0)
		{
			if (id_enqueuedActionWithRefId_Ljava_lang_String_ == IntPtr.Zero)
				id_enqueuedActionWithRefId_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "enqueuedActionWithRefId", "(Ljava/lang/String;)V");
			// The string argument needs its own local Java reference, which the finally block
			// deletes after the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_enqueuedActionWithRefId_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "enqueuedActionWithRefId", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

	}
}
