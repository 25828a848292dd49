/*
 * Lets managed code call a Java object that implements the deep-link listener interface, and lets
 * Java call back into managed implementations. The invoker first checks the Java class of the
 * handle. It then holds a global reference to the object's runtime class and turns each
 * DidFailDeeplink or DidReceiveDeeplink call into a JNI call that carries a temporary Java string.
 * For the other direction, the static handler getters give the runtime delegates that convert
 * Java's arguments and call the managed method. Dispose must release the class reference.
 */
using System;
using System.Text;
using Android.Runtime;

namespace Com.Tune {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.tune']/interface[@name='TuneDeeplinkListener']"
	public partial interface ITuneDeeplinkListener : IJavaObject {
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.tune']/interface[@name='TuneDeeplinkListener']"
	[Register ("com/tune/TuneDeeplinkListener", DoNotGenerateAcw=true)]
	internal class ITuneDeeplinkListenerInvoker : Java.Lang.Object, ITuneDeeplinkListener {
		/// <summary>
		/// Global reference to the wrapped object's runtime class. It is set in the constructor,
		/// used to resolve the method IDs below, and freed in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Reference to the interface class, looked up once when the type is first used. Only
		/// Validate reads it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/tune/TuneDeeplinkListener");

		/// <summary>
		/// Validate runs inside the base-constructor call, so a handle of the wrong class throws
		/// before the wrapper takes it over.
		/// </summary>
		public ITuneDeeplinkListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : 
				base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is only valid in the current JNI
			// frame. It is promoted to a global reference and then deleted at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		public static ITuneDeeplinkListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<Com.Tune.ITuneDeeplinkListener> (handle, transfer);
		}

		/// <summary>
		/// Returns the handle unchanged when the object is an instance of the interface class.
		/// Otherwise it throws InvalidCastException naming the object's actual Java class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.tune.TuneDeeplinkListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The reference is zeroed after deletion, so a second Dispose skips the delete instead
			// of freeing it twice.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ITuneDeeplinkListenerInvoker); }
		}

		static Delegate cb_didFailDeeplink_Ljava_lang_String_;
		#pragma warning disable 0169
		/// <summary>
		/// The Register attribute further down names this method, so the runtime calls it to get
		/// the function bound to Java's didFailDeeplink. The delegate is built on the first request
		/// and reused after that.
		/// </summary>
		static Delegate GetDidFailDeeplink_Ljava_lang_String_Handler ()
		{
			if (cb_didFailDeeplink_Ljava_lang_String_ == null)
				cb_didFailDeeplink_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidFailDeeplink_Ljava_lang_String_);
			return cb_didFailDeeplink_Ljava_lang_String_;
		}

		/// <summary>
		/// Runs when Java calls didFailDeeplink. It finds the managed object and converts the Java
		/// string, both with DoNotTransfer because Java still owns those references.
		/// </summary>
		static void n_DidFailDeeplink_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Tune.ITuneDeeplinkListener __this = global::Java.Lang.Object.GetObject<Com.Tune.ITuneDeeplinkListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidFailDeeplink (p0);
		}
		#pragma warning restore 0169

		/// <summary>
		/// Per-instance cache of the method ID, filled on the first managed call.
		/// </summary>
		IntPtr id_didFailDeeplink_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/interface[@name='TuneDeeplinkListener']/method[@name='didFailDeeplink' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didFailDeeplink", "(Ljava/lang/String;)V", "GetDidFailDeeplink_Ljava_lang_String_Handler:Com.Tune.ITuneDeeplinkListenerInvoker, Com.Tune")]
		public unsafe void DidFailDeeplink (string p0)
		{
			if (id_didFailDeeplink_Ljava_lang_String_ == IntPtr.Zero)
				id_didFailDeeplink_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didFailDeeplink", "(Ljava/lang/String;)V");
			// Creates a local Java string for the argument. The finally block deletes it even if
			// the Java call throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);

				// An object that is exactly this invoker type gets a virtual call. A subclass
				// instead calls the Java method nonvirtually on ThresholdClass, and its method ID
				// is looked up on every call.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didFailDeeplink_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didFailDeeplink", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// The didReceiveDeeplink members repeat the didFailDeeplink pattern: a cached delegate and
		/// entry point for calls from Java, and a cached ID plus a temporary string for calls to
		/// Java.
		/// </summary>
		static Delegate cb_didReceiveDeeplink_Ljava_lang_String_;
		#pragma warning disable 0169
		static Delegate GetDidReceiveDeeplink_Ljava_lang_String_Handler ()
		{
			if (cb_didReceiveDeeplink_Ljava_lang_String_ == null)
				cb_didReceiveDeeplink_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_DidReceiveDeeplink_Ljava_lang_String_);
			return cb_didReceiveDeeplink_Ljava_lang_String_;
		}

		static void n_DidReceiveDeeplink_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Tune.ITuneDeeplinkListener __this = global::Java.Lang.Object.GetObject<Com.Tune.ITuneDeeplinkListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DidReceiveDeeplink (p0);
		}
		#pragma warning restore 0169

		IntPtr id_didReceiveDeeplink_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/interface[@name='TuneDeeplinkListener']/method[@name='didReceiveDeeplink' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("didReceiveDeeplink", "(Ljava/lang/String;)V", "GetDidReceiveDeeplink_Ljava_lang_String_Handler:Com.Tune.ITuneDeeplinkListenerInvoker, Com.Tune")]
		public unsafe void DidReceiveDeeplink (string p0)
		{
			if (id_didReceiveDeeplink_Ljava_lang_String_ == IntPtr.Zero)
				id_didReceiveDeeplink_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "didReceiveDeeplink", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_didReceiveDeeplink_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didReceiveDeeplink", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

	}
}
