/*
 * Wraps Java objects that implement two callback interfaces so managed code can call them through
 * the matching managed interfaces. Each invoker checks the handle against the interface's Java
 * class before wrapping it. It keeps a global reference to the object's concrete Java class and
 * looks up the execute method ID on that class the first time Execute runs. The static n_ methods
 * work the other way: when Java calls execute on a managed implementation, they find the managed
 * peer, convert the arguments and call the managed Execute.
 */
using System;
using Android.Runtime;

namespace Com.Tune.MA.Model
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.tune.ma.model']/interface[@name='TuneCallback']"
	[Register ("com/tune/ma/model/TuneCallback", DoNotGenerateAcw=true)]
	internal class ITuneCallbackInvoker : global::Java.Lang.Object, global::Com.Tune.MA.Model.ITuneCallback {
		/// <summary>
		/// Interface class looked up once when the type is initialised and shared by all instances;
		/// only Validate uses it.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/tune/ma/model/TuneCallback");
		/// <summary>
		/// Per-instance global reference to the wrapped object's own Java class, owned by this
		/// invoker and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Resolves a handle to its managed ITuneCallback, passing the ownership flag on to the
		/// runtime.
		/// </summary>
		public static global::Com.Tune.MA.Model.ITuneCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Model.ITuneCallback> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor takes the handle. An object that does not implement the
		/// interface is rejected with an InvalidCastException naming its real Java class instead of
		/// being wrapped.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.tune.ma.model.TuneCallback"));
			return handle;
		}

		/// <summary>
		/// Zeroing class_ref after the release makes a second Dispose skip the delete instead of
		/// freeing the global reference twice; the base dispose then releases the object handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ITuneCallbackInvoker); }
		}

		public ITuneCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that lives only for the current JNI frame,
			// so it is promoted to a global reference for the invoker's lifetime and the local one
			// is deleted at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (base.Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_execute;
#pragma warning disable 0169
		static Delegate GetExecuteHandler ()
		{
			if (cb_execute == null)
				cb_execute = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Execute);
			return cb_execute;
		}
		static void n_Execute (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Model.ITuneCallback __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Model.ITuneCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Execute ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Held per instance because it is looked up on the instance's concrete class, not on the
		/// interface.
		/// </summary>
		IntPtr id_execute;
		public void Execute ()
		{
			if (id_execute == IntPtr.Zero)
				id_execute = JNIEnv.GetMethodID (class_ref, "execute", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_execute);
		}

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.tune.ma.model']/interface[@name='TuneDeepActionCallback']"
	[Register ("com/tune/ma/model/TuneDeepActionCallback", DoNotGenerateAcw=true)]
	internal class ITuneDeepActionCallbackInvoker : global::Java.Lang.Object, global::Com.Tune.MA.Model.ITuneDeepActionCallback {
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/tune/ma/model/TuneDeepActionCallback");
		IntPtr class_ref;

		public static global::Com.Tune.MA.Model.ITuneDeepActionCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Model.ITuneDeepActionCallback> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.tune.ma.model.TuneDeepActionCallback"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ITuneDeepActionCallbackInvoker); }
		}

		public ITuneDeepActionCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (base.Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_execute_Landroid_app_Activity_Ljava_util_Map_;
#pragma warning disable 0169
		static Delegate GetExecute_Landroid_app_Activity_Ljava_util_Map_Handler ()
		{
			if (cb_execute_Landroid_app_Activity_Ljava_util_Map_ == null)
				cb_execute_Landroid_app_Activity_Ljava_util_Map_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_Execute_Landroid_app_Activity_Ljava_util_Map_);
			return cb_execute_Landroid_app_Activity_Ljava_util_Map_;
		}

		/// <summary>
		/// Both arguments are wrapped without taking ownership of Java's references; the Map is
		/// exposed to managed code as a string-to-string dictionary.
		/// </summary>
		static void n_Execute_Landroid_app_Activity_Ljava_util_Map_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Tune.MA.Model.ITuneDeepActionCallback __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Model.ITuneDeepActionCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IDictionary<string, string> p1 = global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.Execute (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_execute_Landroid_app_Activity_Ljava_util_Map_;
		public void Execute (global::Android.App.Activity p0, global::System.Collections.Generic.IDictionary<string, string> p1)
		{
			if (id_execute_Landroid_app_Activity_Ljava_util_Map_ == IntPtr.Zero)
				id_execute_Landroid_app_Activity_Ljava_util_Map_ = JNIEnv.GetMethodID (class_ref, "execute", "(Landroid/app/Activity;Ljava/util/Map;)V");
			// The dictionary becomes a local Java Map reference just for this call and is deleted
			// right after, so repeated calls do not pile up local references. The Activity is
			// passed as its existing handle through JValue.
			IntPtr native_p1 = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (p1);
			JNIEnv.CallVoidMethod  (Handle, id_execute_Landroid_app_Activity_Ljava_util_Map_, new JValue (p0), new JValue (native_p1));
			JNIEnv.DeleteLocalRef (native_p1);
		}

	}
}
