/*
 * Wraps the Java notification builder so that managed code can configure it, serialize it and
 * build an Android Notification. Each instance member caches its method ID in a static field on
 * first use. A call is virtual when the object is exactly this type, and nonvirtual on the Java
 * class when it is a managed subclass. Every overridable member also has a handler getter and an
 * entry point, so that Java calls reach a managed override. String arguments get temporary Java
 * strings that are deleted in finally blocks, and object results are wrapped with
 * TransferLocalRef. FromJson is the only static entry and needs no dispatch choice.
 */
using System;
using System.Text;
using Java.Interop;
using Android.Runtime;

namespace Com.Tune.MA.Push.Settings {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.tune.ma.push.settings']/class[@name='TuneNotificationBuilder']"
	[global::Android.Runtime.Register ("com/tune/ma/push/settings/TuneNotificationBuilder", DoNotGenerateAcw=true)]
	public class TuneNotificationBuilder : global::Java.Lang.Object {
		/// <summary>
		/// Cached class handle that class_ref fills on first access.
		/// </summary>
		internal static IntPtr java_class_handle;

		internal static IntPtr class_ref {
			get {
				// Looks the class up the first time and keeps it in java_class_handle. Later reads
				// return the stored handle.
				return JNIEnv.FindClass ("com/tune/ma/push/settings/TuneNotificationBuilder", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType decide between the virtual and nonvirtual paths in
		/// every member below.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TuneNotificationBuilder); }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java builder. The transfer value says whether
		/// the wrapper takes over the caller's reference.
		/// </summary>
		protected TuneNotificationBuilder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_I;

		private static Delegate cb_hasCustomization;
		#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on the HasCustomization getter. The delegate it returns
		/// is what Java's hasCustomization reaches when a managed subclass overrides the property.
		/// </summary>
		static Delegate GetHasCustomizationHandler ()
		{
			if (cb_hasCustomization == null)
				cb_hasCustomization = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_HasCustomization);
			return cb_hasCustomization;
		}

		/// <summary>
		/// Converts the Java this to its managed peer and returns the property value, which may
		/// come from a managed override.
		/// </summary>
		static bool n_HasCustomization (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HasCustomization;
		}
		#pragma warning restore 0169

		/// <summary>
		/// Static, so every instance shares a single lookup of the method ID.
		/// </summary>
		static IntPtr id_hasCustomization;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.push.settings']/class[@name='TuneNotificationBuilder']/method[@name='hasCustomization' and count(parameter)=0]"
		public virtual unsafe bool HasCustomization {
			[Register ("hasCustomization", "()Z", "GetHasCustomizationHandler")]
			get {
				if (id_hasCustomization == IntPtr.Zero)
					id_hasCustomization = JNIEnv.GetMethodID (class_ref, "hasCustomization", "()Z");
				try {

					// For an exact TuneNotificationBuilder the Java method is called virtually.
					// For a managed subclass, Java's own hasCustomization is called nonvirtually.
					// A virtual call there would be routed back through n_HasCustomization into
					// the override, and from there back again without end.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod (Handle, id_hasCustomization);
					else
						return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "hasCustomization", "()Z"));
				} finally {
				}
			}
		}

		private static Delegate cb_build_Landroid_content_Context_;
		#pragma warning disable 0169
		/// <summary>
		/// Supplies the delegate that binds Java's build to managed code, creating it on the first
		/// request.
		/// </summary>
		static Delegate GetBuild_Landroid_content_Context_Handler ()
		{
			if (cb_build_Landroid_content_Context_ == null)
				cb_build_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Build_Landroid_content_Context_);
			return cb_build_Landroid_content_Context_;
		}

		/// <summary>
		/// Runs when Java calls build on an object whose managed class overrides Build. The Context
		/// argument is wrapped with DoNotTransfer because Java still owns it.
		/// </summary>
		static IntPtr n_Build_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle hands Java a fresh local reference to the Notification returned by
			// the managed code, which is how a native method returns an object.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.Build (p0));
			return __ret;
		}
		#pragma warning restore 0169

		static IntPtr id_build_Landroid_content_Context_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.push.settings']/class[@name='TuneNotificationBuilder']/method[@name='build' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("build", "(Landroid/content/Context;)Landroid/app/Notification;", "GetBuild_Landroid_content_Context_Handler")]
		public virtual unsafe global::Android.App.Notification Build (global::Android.Content.Context p0)
		{
			// The method ID is looked up on the first call and cached for every instance.
			if (id_build_Landroid_content_Context_ == IntPtr.Zero)
				id_build_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "build", "(Landroid/content/Context;)Landroid/app/Notification;");
			try {
				JValue* __args = stackalloc JValue [1];
				// The Context goes in as its existing handle, so no temporary reference needs
				// releasing.
				__args [0] = new JValue (p0);

				// CallObjectMethod returns a new local reference. TransferLocalRef makes the
				// Notification wrapper its owner, so nothing is deleted here.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Android.App.Notification> (JNIEnv.CallObjectMethod (Handle, id_build_Landroid_content_Context_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Android.App.Notification> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "build", "(Landroid/content/Context;)Landroid/app/Notification;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		/// <summary>
		/// Holds the static method ID, resolved with GetStaticMethodID rather than GetMethodID.
		/// </summary>
		static IntPtr id_fromJson_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.push.settings']/class[@name='TuneNotificationBuilder']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/tune/ma/push/settings/TuneNotificationBuilder;", "")]
		public static unsafe global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder FromJson (string p0)
		{
			if (id_fromJson_Ljava_lang_String_ == IntPtr.Zero)
				id_fromJson_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "fromJson", "(Ljava/lang/String;)Lcom/tune/ma/push/settings/TuneNotificationBuilder;");
			// Temporary Java copy of the JSON text, deleted in finally whether or not the call
			// throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// The call goes through the class rather than an instance, so there is no virtual
				// or nonvirtual choice. The returned builder's local reference passes to its
				// wrapper.
				return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (JNIEnv.CallStaticObjectMethod  (class_ref, id_fromJson_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		private static Delegate cb_setColor_I;
		#pragma warning disable 0169
		/// <summary>
		/// Binds Java's setColor to the managed entry point below. The delegate is created once.
		/// </summary>
		static Delegate GetSetColor_IHandler ()
		{
			if (cb_setColor_I == null)
				cb_setColor_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetColor_I);
			return cb_setColor_I;
		}

		/// <summary>
		/// The int argument arrives by value and needs no conversion. The returned builder is
		/// handed back to Java as a new local reference.
		/// </summary>
		static IntPtr n_SetColor_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SetColor (p0));
		}
		#pragma warning restore 0169

		/// <summary>
		/// Shared cache of the setColor method ID.
		/// </summary>
		static IntPtr id_setColor_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.push.settings']/class[@name='TuneNotificationBuilder']/method[@name='setColor' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setColor", "(I)Lcom/tune/ma/push/settings/TuneNotificationBuilder;", "GetSetColor_IHandler")]
		public virtual unsafe global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder SetColor (int p0)
		{
			if (id_setColor_I == IntPtr.Zero)
				id_setColor_I = JNIEnv.GetMethodID (class_ref, "setColor", "(I)Lcom/tune/ma/push/settings/TuneNotificationBuilder;");
			try {
				JValue* __args = stackalloc JValue [1];
				// An int is stored directly in the JValue, so this method has no reference to
				// free.
				__args [0] = new JValue (p0);

				// Example: a managed subclass overrides SetColor and its override calls
				// base.SetColor(5). GetType() is then the subclass, so Java's setColor runs
				// nonvirtually with 5. A virtual call would go back through n_SetColor_I into the
				// override.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (JNIEnv.CallObjectMethod (Handle, id_setColor_I, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setColor", "(I)Lcom/tune/ma/push/settings/TuneNotificationBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		private static Delegate cb_setGroup_Ljava_lang_String_;
		#pragma warning disable 0169
		/// <summary>
		/// Binds Java's setGroup to the managed entry point, building the delegate once.
		/// </summary>
		static Delegate GetSetGroup_Ljava_lang_String_Handler ()
		{
			if (cb_setGroup_Ljava_lang_String_ == null)
				cb_setGroup_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetGroup_Ljava_lang_String_);
			return cb_setGroup_Ljava_lang_String_;
		}

		/// <summary>
		/// The Java string argument becomes a managed string, and Java keeps its reference. The
		/// builder that comes back is returned to Java as a new local reference.
		/// </summary>
		static IntPtr n_SetGroup_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetGroup (p0));
			return __ret;
		}
		#pragma warning restore 0169

		static IntPtr id_setGroup_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.push.settings']/class[@name='TuneNotificationBuilder']/method[@name='setGroup' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setGroup", "(Ljava/lang/String;)Lcom/tune/ma/push/settings/TuneNotificationBuilder;", "GetSetGroup_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder SetGroup (string p0)
		{
			if (id_setGroup_Ljava_lang_String_ == IntPtr.Zero)
				id_setGroup_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setGroup", "(Ljava/lang/String;)Lcom/tune/ma/push/settings/TuneNotificationBuilder;");
			// Local Java string for the group argument, released in the finally block.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);

				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (JNIEnv.CallObjectMethod (Handle, id_setGroup_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setGroup", "(Ljava/lang/String;)Lcom/tune/ma/push/settings/TuneNotificationBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				// Deleting the string here keeps it from piling up in the local reference table
				// when the builder is called many times.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		private static Delegate cb_setLargeIcon_I;
		#pragma warning disable 0169
		/// <summary>
		/// Binds Java's setLargeIcon to the managed entry point below.
		/// </summary>
		static Delegate GetSetLargeIcon_IHandler ()
		{
			if (cb_setLargeIcon_I == null)
				cb_setLargeIcon_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetLargeIcon_I);
			return cb_setLargeIcon_I;
		}

		/// <summary>
		/// Forwards the raw int to SetLargeIcon, which may be a managed override, and returns the
		/// result to Java as a local reference.
		/// </summary>
		static IntPtr n_SetLargeIcon_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.SetLargeIcon (p0));
		}
		#pragma warning restore 0169

		static IntPtr id_setLargeIcon_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.push.settings']/class[@name='TuneNotificationBuilder']/method[@name='setLargeIcon' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setLargeIcon", "(I)Lcom/tune/ma/push/settings/TuneNotificationBuilder;", "GetSetLargeIcon_IHandler")]
		public virtual unsafe global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder SetLargeIcon (int p0)
		{
			if (id_setLargeIcon_I == IntPtr.Zero)
				id_setLargeIcon_I = JNIEnv.GetMethodID (class_ref, "setLargeIcon", "(I)Lcom/tune/ma/push/settings/TuneNotificationBuilder;");
			try {
				JValue* __args = stackalloc JValue [1];
				// The int goes in by value, so unlike the string setters there is nothing to
				// delete.
				__args [0] = new JValue (p0);

				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (JNIEnv.CallObjectMethod (Handle, id_setLargeIcon_I, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setLargeIcon", "(I)Lcom/tune/ma/push/settings/TuneNotificationBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		private static Delegate cb_setSortKey_Ljava_lang_String_;
		#pragma warning disable 0169
		/// <summary>
		/// Binds Java's setSortKey to the managed entry point, creating the delegate on first use.
		/// </summary>
		static Delegate GetSetSortKey_Ljava_lang_String_Handler ()
		{
			if (cb_setSortKey_Ljava_lang_String_ == null)
				cb_setSortKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetSortKey_Ljava_lang_String_);
			return cb_setSortKey_Ljava_lang_String_;
		}

		/// <summary>
		/// Turns the Java string into a managed string and returns the resulting builder to Java as
		/// a new local reference.
		/// </summary>
		static IntPtr n_SetSortKey_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetSortKey (p0));
			return __ret;
		}
		#pragma warning restore 0169

		static IntPtr id_setSortKey_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.push.settings']/class[@name='TuneNotificationBuilder']/method[@name='setSortKey' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setSortKey", "(Ljava/lang/String;)Lcom/tune/ma/push/settings/TuneNotificationBuilder;", "GetSetSortKey_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder SetSortKey (string p0)
		{
			if (id_setSortKey_Ljava_lang_String_ == IntPtr.Zero)
				id_setSortKey_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setSortKey", "(Ljava/lang/String;)Lcom/tune/ma/push/settings/TuneNotificationBuilder;");
			// Temporary Java string for the sort key, deleted once the call ends.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);

				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (JNIEnv.CallObjectMethod (Handle, id_setSortKey_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setSortKey", "(Ljava/lang/String;)Lcom/tune/ma/push/settings/TuneNotificationBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		private static Delegate cb_setVisibility_I;
		#pragma warning disable 0169
		/// <summary>
		/// Binds Java's setVisibility to the managed entry point below.
		/// </summary>
		static Delegate GetSetVisibility_IHandler ()
		{
			if (cb_setVisibility_I == null)
				cb_setVisibility_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetVisibility_I);
			return cb_setVisibility_I;
		}

		static IntPtr n_SetVisibility_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Passes the int straight through and returns the builder to Java as a local
			// reference.
			return JNIEnv.ToLocalJniHandle (__this.SetVisibility (p0));
		}
		#pragma warning restore 0169

		static IntPtr id_setVisibility_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.push.settings']/class[@name='TuneNotificationBuilder']/method[@name='setVisibility' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setVisibility", "(I)Lcom/tune/ma/push/settings/TuneNotificationBuilder;", "GetSetVisibility_IHandler")]
		public virtual unsafe global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder SetVisibility (int p0)
		{
			if (id_setVisibility_I == IntPtr.Zero)
				id_setVisibility_I = JNIEnv.GetMethodID (class_ref, "setVisibility", "(I)Lcom/tune/ma/push/settings/TuneNotificationBuilder;");
			try {
				JValue* __args = stackalloc JValue [1];
				// The value is passed to Java unchanged, and no range check is made on the managed
				// side.
				__args [0] = new JValue (p0);

				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (JNIEnv.CallObjectMethod (Handle, id_setVisibility_I, __args), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setVisibility", "(I)Lcom/tune/ma/push/settings/TuneNotificationBuilder;"), __args), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		private static Delegate cb_toJson;
		#pragma warning disable 0169
		/// <summary>
		/// Binds Java's toJson to the managed entry point below. The delegate is cached after its
		/// first creation.
		/// </summary>
		static Delegate GetToJsonHandler ()
		{
			if (cb_toJson == null)
				cb_toJson = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ToJson);
			return cb_toJson;
		}

		/// <summary>
		/// Serializes through the managed ToJson, which may be overridden, and returns the JSON
		/// object to Java as a new local reference.
		/// </summary>
		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Push.Settings.TuneNotificationBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ToJson ());
		}
		#pragma warning restore 0169

		/// <summary>
		/// Shared cache of the toJson method ID.
		/// </summary>
		static IntPtr id_toJson;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.push.settings']/class[@name='TuneNotificationBuilder']/method[@name='toJson' and count(parameter)=0]"
		[Register ("toJson", "()Lorg/json/JSONObject;", "GetToJsonHandler")]
		public virtual unsafe global::Org.Json.JSONObject ToJson ()
		{
			if (id_toJson == IntPtr.Zero)
				id_toJson = JNIEnv.GetMethodID (class_ref, "toJson", "()Lorg/json/JSONObject;");
			try {

				// toJson takes no arguments, so the call passes none. The local reference in the
				// result passes to the JSONObject wrapper.
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallObjectMethod (Handle, id_toJson), JniHandleOwnership.TransferLocalRef);
				else
					return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "toJson", "()Lorg/json/JSONObject;")), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

	}
}
