/*
 * Binds the Java class com/tune/ma/powerhooks/model/TunePowerHookValue to C#, so managed code can
 * read a power hook value's fields, clone it and turn it into JSON, and Java can call back into
 * managed overrides. Each Java method is reachable in two directions. Going from C# to Java, a
 * member resolves a JNI method ID once and then calls Java either virtually or nonvirtually,
 * depending on whether the instance is this exact type. Going from Java to C#, a static handler
 * getter builds and caches a delegate that the runtime registers when a managed subclass overrides
 * the member, and an n_ method recovers the managed instance and forwards the call. All shared
 * state is static and filled lazily on first use: the class handle, the method IDs and the
 * delegates.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Tune.MA.Powerhooks.Model
{
	[Register ("com/tune/ma/powerhooks/model/TunePowerHookValue", DoNotGenerateAcw = true)]
	public partial class TunePowerHookValue : global::Java.Lang.Object, global::Java.Lang.ICloneable
	{
		/// <summary>
		/// Cache slot for the Java class reference. class_ref passes it by ref to FindClass, so the
		/// lookup by name runs only while the slot is still zero, and later calls reuse the stored
		/// handle.
		/// </summary>
		internal static IntPtr java_class_handle;

		static IntPtr id_ctor_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_List_;
		static IntPtr id_ctor_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_List_;
		/// <summary>
		/// JNI ID of Java's no-argument constructor. It is resolved on the first direct
		/// construction of this exact type and reused afterwards; zero means it has not been looked
		/// up yet.
		/// </summary>
		static IntPtr id_ctor;

		/// <summary>
		/// Each cb_ field holds the delegate that its handler getter builds once, and each id_
		/// field holds the JNI method ID that its member resolves on first call. Both start as null
		/// or zero, and once set they are shared by all instances.
		/// </summary>
		static Delegate cb_getApprovedValues;
		static Delegate cb_setApprovedValues_Ljava_util_List_;
		static IntPtr id_getApprovedValues;
		static IntPtr id_setApprovedValues_Ljava_util_List_;
		static Delegate cb_getDefaultValue;
		static Delegate cb_setDefaultValue_Ljava_lang_String_;
		static IntPtr id_getDefaultValue;
		static IntPtr id_setDefaultValue_Ljava_lang_String_;
		static Delegate cb_getDescription;
		static Delegate cb_setDescription_Ljava_lang_String_;
		static IntPtr id_getDescription;
		static IntPtr id_setDescription_Ljava_lang_String_;
		static Delegate cb_getEndDate;
		static Delegate cb_setEndDate_Ljava_util_Date_;
		static IntPtr id_getEndDate;
		static IntPtr id_setEndDate_Ljava_util_Date_;
		static Delegate cb_getExperimentId;
		static Delegate cb_setExperimentId_Ljava_lang_String_;
		static IntPtr id_getExperimentId;
		static IntPtr id_setExperimentId_Ljava_lang_String_;
		static Delegate cb_getExperimentValue;
		static Delegate cb_setExperimentValue_Ljava_lang_String_;
		static IntPtr id_getExperimentValue;
		static IntPtr id_setExperimentValue_Ljava_lang_String_;
		static Delegate cb_getFriendlyName;
		static Delegate cb_setFriendlyName_Ljava_lang_String_;
		static IntPtr id_getFriendlyName;
		static IntPtr id_setFriendlyName_Ljava_lang_String_;
		static Delegate cb_hasExperimentValue;
		static IntPtr id_hasExperimentValue;
		static Delegate cb_getHookId;
		static Delegate cb_setHookId_Ljava_lang_String_;
		static IntPtr id_getHookId;
		static IntPtr id_setHookId_Ljava_lang_String_;
		static Delegate cb_isExperimentRunning;
		static IntPtr id_isExperimentRunning;
		static Delegate cb_getStartDate;
		static Delegate cb_setStartDate_Ljava_util_Date_;
		static IntPtr id_getStartDate;
		static IntPtr id_setStartDate_Ljava_util_Date_;
		static Delegate cb_getValue;
		static Delegate cb_setValue_Ljava_lang_String_;
		static IntPtr id_getValue;
		static IntPtr id_setValue_Ljava_lang_String_;
		static Delegate cb_getVariationId;
		static Delegate cb_setVariationId_Ljava_lang_String_;
		static IntPtr id_getVariationId;
		static IntPtr id_setVariationId_Ljava_lang_String_;
		static Delegate cb_clone;
		static IntPtr id_clone;
		static Delegate cb_mergeWithPlaylistJson_Lorg_json_JSONObject_;
		static IntPtr id_mergeWithPlaylistJson_Lorg_json_JSONObject_;
		/// <summary>
		/// Java's setEndDate and setStartDate come in a Date form and a String form. The String
		/// forms get their own cb_ and id_ fields, so the two overloads, which share a name, stay
		/// apart by JNI signature.
		/// </summary>
		static Delegate cb_setEndDate_Ljava_lang_String_;
		static IntPtr id_setEndDate_Ljava_lang_String_;
		static Delegate cb_setStartDate_Ljava_lang_String_;
		static IntPtr id_setStartDate_Ljava_lang_String_;
		static Delegate cb_toJson;
		static IntPtr id_toJson;

		/// <summary>
		/// Wraps an existing Java object instead of creating one. transfer tells the base class
		/// whether it now owns the reference passed in. The runtime uses this form when it needs a
		/// managed peer for a Java object, as GetObject does in the n_ handlers below.
		/// </summary>
		protected TunePowerHookValue (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Creates a new Java instance through Java's no-argument constructor and binds this
		/// managed object to it as its peer.
		/// </summary>
		[Register (".ctor", "()V", "")]
		public TunePowerHookValue ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means the Java object exists, for example when Java
			// started the construction and the runtime is building the managed peer. A second Java
			// object must not be made in that case.
			if (Handle != IntPtr.Zero)
				return;

			// For a managed subclass, the Java object is created from the class the runtime maps
			// to GetType() rather than from TunePowerHookValue. That way, Java calls to overridden
			// members reach the subclass through the registered handlers.
			if (GetType () != typeof (TunePowerHookValue)) {
				// StartCreateInstance returns a local reference, and TransferLocalRef hands it to
				// this object. FinishCreateInstance then runs the constructor. Splitting the steps
				// sets the handle before any Java constructor code can call back into managed
				// overrides.
				SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "()V", new JValue [0]);
				return;
			}

			// The exact type takes the path that uses the cached constructor ID rather than
			// resolving the constructor by type and signature.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue [0]);
		}

		/// <summary>
		/// Resolves the Java class by its slash-separated name. Every member below needs this
		/// handle for its method ID lookup, so it is the first thing each one touches.
		/// </summary>
		internal static IntPtr class_ref {
			get { return JNIEnv.FindClass ("com/tune/ma/powerhooks/model/TunePowerHookValue", ref java_class_handle); }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark where the binding ends. Members compare GetType()
		/// with ThresholdType to choose how to call Java, and they use ThresholdClass as the target
		/// of nonvirtual calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Stays TunePowerHookValue even in subclasses, which is what lets each member detect that
		/// it runs on a derived type.
		/// </summary>
		protected override Type ThresholdType {
			get { return typeof (TunePowerHookValue); }
		}

		/// <summary>
		/// Returns the delegate the runtime binds to Java's getApprovedValues when a managed
		/// subclass overrides ApprovedValues. Creating it once and keeping it in a static field
		/// keeps it reachable for as long as native code may call it.
		/// </summary>
		static Delegate GetGetApprovedValuesHandler ()
		{
			if (cb_getApprovedValues == null)
				cb_getApprovedValues = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetApprovedValues));
			return cb_getApprovedValues;
		}

		/// <summary>
		/// Entry point from Java. native__this is the caller's reference, so DoNotTransfer leaves
		/// it with the caller while GetObject finds or makes the managed peer. Reading the virtual
		/// property then reaches the subclass override.
		/// </summary>
		static IntPtr n_GetApprovedValues (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed list into a java.util.List and returns a local reference to it
			// as Java's result.
			return JavaList<string>.ToLocalJniHandle (__this.ApprovedValues);
		}

		static Delegate GetSetApprovedValues_Ljava_util_List_Handler ()
		{
			if (cb_setApprovedValues_Ljava_util_List_ == null)
				cb_setApprovedValues_Ljava_util_List_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetApprovedValues_Ljava_util_List_));
			return cb_setApprovedValues_Ljava_util_List_;
		}

		/// <summary>
		/// Java's setApprovedValues arrives here with the list as native_p0. The list is wrapped
		/// without taking ownership, because that reference belongs to the Java call.
		/// </summary>
		static void n_SetApprovedValues_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			IList<string> p0 = JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			// Assigns through the managed ApprovedValues member, so a subclass override of its
			// setter receives the value.
			__this.ApprovedValues = p0;
		}

		/// <summary>
		/// Reads the approved values from the Java object. The java.util.List that comes back is
		/// wrapped as a JavaList&lt;string&gt;.
		/// </summary>
		public virtual IList<string> ApprovedValues {
			// The third Register argument names the handler getter. The runtime calls it to obtain
			// the native callback when a subclass overrides this getter.
			[Register ("getApprovedValues", "()Ljava/util/List;", "GetGetApprovedValuesHandler")]
			get {
				// The method ID is looked up once from class_ref and then cached, because a method
				// ID stays valid while its class is loaded.
				if (id_getApprovedValues == IntPtr.Zero)
					id_getApprovedValues = JNIEnv.GetMethodID (class_ref, "getApprovedValues", "()Ljava/util/List;");
				// On the exact type, a virtual Java call is correct. For a managed subclass, the
				// Java method may be overridden by a callback into this same managed override, so
				// a virtual call could loop back here without end.
				if (GetType () == ThresholdType)
					return JavaList<string>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getApprovedValues), JniHandleOwnership.TransferLocalRef);
				// The nonvirtual call runs the implementation on ThresholdClass, and its method ID
				// is resolved on each call. TransferLocalRef lets the wrapper take over the local
				// reference the call returned and release it.
				return JavaList<string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getApprovedValues", "()Ljava/util/List;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same lazy, cached delegate pattern as the other handler getters, bound to Java's
		/// getDefaultValue.
		/// </summary>
		static Delegate GetGetDefaultValueHandler ()
		{
			if (cb_getDefaultValue == null)
				cb_getDefaultValue = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetDefaultValue));
			return cb_getDefaultValue;
		}

		static IntPtr n_GetDefaultValue (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString makes a fresh Java string, as a local reference, from the managed value
			// and returns it to the Java caller.
			return JNIEnv.NewString (__this.DefaultValue);
		}

		static Delegate GetSetDefaultValue_Ljava_lang_String_Handler ()
		{
			if (cb_setDefaultValue_Ljava_lang_String_ == null)
				cb_setDefaultValue_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetDefaultValue_Ljava_lang_String_));
			return cb_setDefaultValue_Ljava_lang_String_;
		}

		static void n_SetDefaultValue_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// GetString copies the Java string into a managed string. DoNotTransfer leaves the
			// caller's reference untouched.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.DefaultValue = p0;
		}

		/// <summary>
		/// Reads the default value from the Java object. Each read calls into Java, so no value is
		/// held on the managed side.
		/// </summary>
		public virtual string DefaultValue {
			[Register ("getDefaultValue", "()Ljava/lang/String;", "GetGetDefaultValueHandler")]
			get {
				if (id_getDefaultValue == IntPtr.Zero)
					id_getDefaultValue = JNIEnv.GetMethodID (class_ref, "getDefaultValue", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getDefaultValue), JniHandleOwnership.TransferLocalRef);
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDefaultValue", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetDescriptionHandler ()
		{
			if (cb_getDescription == null)
				cb_getDescription = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetDescription));
			return cb_getDescription;
		}

		/// <summary>
		/// Called by Java when a subclass overrides Description; the managed string goes back as a
		/// new Java string.
		/// </summary>
		static IntPtr n_GetDescription (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Description);
		}

		static Delegate GetSetDescription_Ljava_lang_String_Handler ()
		{
			if (cb_setDescription_Ljava_lang_String_ == null)
				cb_setDescription_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetDescription_Ljava_lang_String_));
			return cb_setDescription_Ljava_lang_String_;
		}

		static void n_SetDescription_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Recovers the peer for native__this and passes the copied string to the instance's
			// Description setter.
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Description = p0;
		}

		/// <summary>
		/// Reads the description text from the Java object through getDescription.
		/// </summary>
		public virtual string Description {
			[Register ("getDescription", "()Ljava/lang/String;", "GetGetDescriptionHandler")]
			get {
				if (id_getDescription == IntPtr.Zero)
					id_getDescription = JNIEnv.GetMethodID (class_ref, "getDescription", "()Ljava/lang/String;");
				// The same exact-type check as ApprovedValues keeps an overriding subclass from
				// recursing through Java back into itself.
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getDescription), JniHandleOwnership.TransferLocalRef);
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getDescription", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetEndDateHandler ()
		{
			if (cb_getEndDate == null)
				cb_getEndDate = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetEndDate));
			return cb_getEndDate;
		}

		static IntPtr n_GetEndDate (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle returns a local reference to the Java Date that backs the managed
			// object, for Java to use as the result.
			return JNIEnv.ToLocalJniHandle (__this.EndDate);
		}

		static Delegate GetSetEndDate_Ljava_util_Date_Handler ()
		{
			if (cb_setEndDate_Ljava_util_Date_ == null)
				cb_setEndDate_Ljava_util_Date_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetEndDate_Ljava_util_Date_));
			return cb_setEndDate_Ljava_util_Date_;
		}

		static void n_SetEndDate_Ljava_util_Date_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The incoming Date is wrapped as a managed Java.Util.Date peer rather than converted
			// to a DateTime, so both sides work with the same Java object.
			global::Java.Util.Date p0 = global::Java.Lang.Object.GetObject<global::Java.Util.Date> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.EndDate = p0;
		}

		/// <summary>
		/// Dates stay java.util.Date objects in both directions, so callers convert to DateTime
		/// themselves.
		/// </summary>
		public virtual global::Java.Util.Date EndDate {
			[Register ("getEndDate", "()Ljava/util/Date;", "GetGetEndDateHandler")]
			get {
				if (id_getEndDate == IntPtr.Zero)
					id_getEndDate = JNIEnv.GetMethodID (class_ref, "getEndDate", "()Ljava/util/Date;");
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Java.Util.Date> (JNIEnv.CallObjectMethod (Handle, id_getEndDate), JniHandleOwnership.TransferLocalRef);
				return global::Java.Lang.Object.GetObject<global::Java.Util.Date> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getEndDate", "()Ljava/util/Date;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetExperimentIdHandler ()
		{
			if (cb_getExperimentId == null)
				cb_getExperimentId = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetExperimentId));
			return cb_getExperimentId;
		}

		/// <summary>
		/// Java calls this when a subclass overrides ExperimentId; the managed string becomes a new
		/// Java string for the caller.
		/// </summary>
		static IntPtr n_GetExperimentId (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ExperimentId);
		}

		static Delegate GetSetExperimentId_Ljava_lang_String_Handler ()
		{
			if (cb_setExperimentId_Ljava_lang_String_ == null)
				cb_setExperimentId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetExperimentId_Ljava_lang_String_));
			return cb_setExperimentId_Ljava_lang_String_;
		}

		static void n_SetExperimentId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Copies the Java string argument before assigning it through the instance's
			// ExperimentId setter.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ExperimentId = p0;
		}

		/// <summary>
		/// Reads the experiment ID held by the Java object.
		/// </summary>
		public virtual string ExperimentId {
			[Register ("getExperimentId", "()Ljava/lang/String;", "GetGetExperimentIdHandler")]
			get {
				if (id_getExperimentId == IntPtr.Zero)
					id_getExperimentId = JNIEnv.GetMethodID (class_ref, "getExperimentId", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getExperimentId), JniHandleOwnership.TransferLocalRef);
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExperimentId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetExperimentValueHandler ()
		{
			if (cb_getExperimentValue == null)
				cb_getExperimentValue = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetExperimentValue));
			return cb_getExperimentValue;
		}

		/// <summary>
		/// Forwards Java's getExperimentValue to the managed property, so an override decides the
		/// string Java receives.
		/// </summary>
		static IntPtr n_GetExperimentValue (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ExperimentValue);
		}

		static Delegate GetSetExperimentValue_Ljava_lang_String_Handler ()
		{
			if (cb_setExperimentValue_Ljava_lang_String_ == null)
				cb_setExperimentValue_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetExperimentValue_Ljava_lang_String_));
			return cb_setExperimentValue_Ljava_lang_String_;
		}

		static void n_SetExperimentValue_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ExperimentValue = p0;
		}

		/// <summary>
		/// Reads the experiment value from Java. HasExperimentValue is a separate Java call that
		/// reports whether one is present.
		/// </summary>
		public virtual string ExperimentValue {
			[Register ("getExperimentValue", "()Ljava/lang/String;", "GetGetExperimentValueHandler")]
			get {
				if (id_getExperimentValue == IntPtr.Zero)
					id_getExperimentValue = JNIEnv.GetMethodID (class_ref, "getExperimentValue", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getExperimentValue), JniHandleOwnership.TransferLocalRef);
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExperimentValue", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetFriendlyNameHandler ()
		{
			if (cb_getFriendlyName == null)
				cb_getFriendlyName = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetFriendlyName));
			return cb_getFriendlyName;
		}

		/// <summary>
		/// Callback for Java's getFriendlyName; it follows the same string round trip as the other
		/// string getters.
		/// </summary>
		static IntPtr n_GetFriendlyName (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.FriendlyName);
		}

		static Delegate GetSetFriendlyName_Ljava_lang_String_Handler ()
		{
			if (cb_setFriendlyName_Ljava_lang_String_ == null)
				cb_setFriendlyName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetFriendlyName_Ljava_lang_String_));
			return cb_setFriendlyName_Ljava_lang_String_;
		}

		static void n_SetFriendlyName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.FriendlyName = p0;
		}

		/// <summary>
		/// Reads the friendly name from the Java object.
		/// </summary>
		public virtual string FriendlyName {
			[Register ("getFriendlyName", "()Ljava/lang/String;", "GetGetFriendlyNameHandler")]
			get {
				if (id_getFriendlyName == IntPtr.Zero)
					id_getFriendlyName = JNIEnv.GetMethodID (class_ref, "getFriendlyName", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getFriendlyName), JniHandleOwnership.TransferLocalRef);
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getFriendlyName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetHasExperimentValueHandler ()
		{
			if (cb_hasExperimentValue == null)
				cb_hasExperimentValue = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, bool> (n_HasExperimentValue));
			return cb_hasExperimentValue;
		}

		/// <summary>
		/// Returns the override's HasExperimentValue answer to Java as a primitive.
		/// </summary>
		static bool n_HasExperimentValue (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.HasExperimentValue;
		}

		/// <summary>
		/// Uses CallBooleanMethod with the "()Z" signature; a boolean result leaves no local
		/// reference to release.
		/// </summary>
		public virtual bool HasExperimentValue {
			[Register ("hasExperimentValue", "()Z", "GetHasExperimentValueHandler")]
			get {
				if (id_hasExperimentValue == IntPtr.Zero)
					id_hasExperimentValue = JNIEnv.GetMethodID (class_ref, "hasExperimentValue", "()Z");
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_hasExperimentValue);
				return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "hasExperimentValue", "()Z"));
			}
		}

		static Delegate GetGetHookIdHandler ()
		{
			if (cb_getHookId == null)
				cb_getHookId = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetHookId));
			return cb_getHookId;
		}

		/// <summary>
		/// Callback for Java's getHookId when a subclass overrides HookId.
		/// </summary>
		static IntPtr n_GetHookId (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.HookId);
		}

		static Delegate GetSetHookId_Ljava_lang_String_Handler ()
		{
			if (cb_setHookId_Ljava_lang_String_ == null)
				cb_setHookId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetHookId_Ljava_lang_String_));
			return cb_setHookId_Ljava_lang_String_;
		}

		static void n_SetHookId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.HookId = p0;
		}

		/// <summary>
		/// Reads the hook ID from the Java object.
		/// </summary>
		public virtual string HookId {
			[Register ("getHookId", "()Ljava/lang/String;", "GetGetHookIdHandler")]
			get {
				if (id_getHookId == IntPtr.Zero)
					id_getHookId = JNIEnv.GetMethodID (class_ref, "getHookId", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getHookId), JniHandleOwnership.TransferLocalRef);
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getHookId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetIsExperimentRunningHandler ()
		{
			if (cb_isExperimentRunning == null)
				cb_isExperimentRunning = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, bool> (n_IsExperimentRunning));
			return cb_isExperimentRunning;
		}

		/// <summary>
		/// Returns the override's IsExperimentRunning value to Java as a primitive boolean.
		/// </summary>
		static bool n_IsExperimentRunning (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsExperimentRunning;
		}

		/// <summary>
		/// Each read asks the Java object through isExperimentRunning; nothing is cached on the
		/// managed side.
		/// </summary>
		public virtual bool IsExperimentRunning {
			[Register ("isExperimentRunning", "()Z", "GetIsExperimentRunningHandler")]
			get {
				if (id_isExperimentRunning == IntPtr.Zero)
					id_isExperimentRunning = JNIEnv.GetMethodID (class_ref, "isExperimentRunning", "()Z");
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_isExperimentRunning);
				return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isExperimentRunning", "()Z"));
			}
		}

		static Delegate GetGetStartDateHandler ()
		{
			if (cb_getStartDate == null)
				cb_getStartDate = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetStartDate));
			return cb_getStartDate;
		}

		static IntPtr n_GetStartDate (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns a local reference to the managed StartDate's Java Date, in the same way as
			// EndDate.
			return JNIEnv.ToLocalJniHandle (__this.StartDate);
		}

		static Delegate GetSetStartDate_Ljava_util_Date_Handler ()
		{
			if (cb_setStartDate_Ljava_util_Date_ == null)
				cb_setStartDate_Ljava_util_Date_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetStartDate_Ljava_util_Date_));
			return cb_setStartDate_Ljava_util_Date_;
		}

		static void n_SetStartDate_Ljava_util_Date_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps the incoming Date without taking ownership and assigns it through the
			// instance's StartDate setter.
			global::Java.Util.Date p0 = global::Java.Lang.Object.GetObject<global::Java.Util.Date> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StartDate = p0;
		}

		/// <summary>
		/// Reads the start date as a java.util.Date peer from the Java object.
		/// </summary>
		public virtual global::Java.Util.Date StartDate {
			[Register ("getStartDate", "()Ljava/util/Date;", "GetGetStartDateHandler")]
			get {
				if (id_getStartDate == IntPtr.Zero)
					id_getStartDate = JNIEnv.GetMethodID (class_ref, "getStartDate", "()Ljava/util/Date;");
				if (GetType () == ThresholdType)
					return global::Java.Lang.Object.GetObject<global::Java.Util.Date> (JNIEnv.CallObjectMethod (Handle, id_getStartDate), JniHandleOwnership.TransferLocalRef);
				return global::Java.Lang.Object.GetObject<global::Java.Util.Date> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getStartDate", "()Ljava/util/Date;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetValueHandler ()
		{
			if (cb_getValue == null)
				cb_getValue = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetValue));
			return cb_getValue;
		}

		/// <summary>
		/// Callback for Java's getValue; the managed Value string goes back as a new Java string.
		/// </summary>
		static IntPtr n_GetValue (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Value);
		}

		static Delegate GetSetValue_Ljava_lang_String_Handler ()
		{
			if (cb_setValue_Ljava_lang_String_ == null)
				cb_setValue_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetValue_Ljava_lang_String_));
			return cb_setValue_Ljava_lang_String_;
		}

		static void n_SetValue_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.Value = p0;
		}

		/// <summary>
		/// Reads the value string from the Java object through getValue.
		/// </summary>
		public virtual string Value {
			[Register ("getValue", "()Ljava/lang/String;", "GetGetValueHandler")]
			get {
				if (id_getValue == IntPtr.Zero)
					id_getValue = JNIEnv.GetMethodID (class_ref, "getValue", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getValue), JniHandleOwnership.TransferLocalRef);
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getValue", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetGetVariationIdHandler ()
		{
			if (cb_getVariationId == null)
				cb_getVariationId = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_GetVariationId));
			return cb_getVariationId;
		}

		/// <summary>
		/// Callback for Java's getVariationId when a subclass overrides VariationId.
		/// </summary>
		static IntPtr n_GetVariationId (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.VariationId);
		}

		static Delegate GetSetVariationId_Ljava_lang_String_Handler ()
		{
			if (cb_setVariationId_Ljava_lang_String_ == null)
				cb_setVariationId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetVariationId_Ljava_lang_String_));
			return cb_setVariationId_Ljava_lang_String_;
		}

		static void n_SetVariationId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.VariationId = p0;
		}

		/// <summary>
		/// Reads the variation ID from the Java object.
		/// </summary>
		public virtual string VariationId {
			[Register ("getVariationId", "()Ljava/lang/String;", "GetGetVariationIdHandler")]
			get {
				if (id_getVariationId == IntPtr.Zero)
					id_getVariationId = JNIEnv.GetMethodID (class_ref, "getVariationId", "()Ljava/lang/String;");
				if (GetType () == ThresholdType)
					return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getVariationId), JniHandleOwnership.TransferLocalRef);
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getVariationId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Handler getter for Java's clone, used when a subclass overrides Clone. Java's Cloneable,
		/// bound here as ICloneable, has no methods of its own.
		/// </summary>
		static Delegate GetCloneHandler ()
		{
			if (cb_clone == null)
				cb_clone = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_Clone));
			return cb_clone;
		}

		static IntPtr n_Clone (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java handle of the managed clone goes back as a local reference, so an override
			// must return an object that has a Java peer.
			return JNIEnv.ToLocalJniHandle (__this.Clone ());
		}

		/// <summary>
		/// The registered signature returns TunePowerHookValue rather than Object, so it binds
		/// Java's covariant clone.
		/// </summary>
		[Register ("clone", "()Lcom/tune/ma/powerhooks/model/TunePowerHookValue;", "GetCloneHandler")]
		public virtual TunePowerHookValue Clone ()
		{
			if (id_clone == IntPtr.Zero)
				id_clone = JNIEnv.GetMethodID (class_ref, "clone", "()Lcom/tune/ma/powerhooks/model/TunePowerHookValue;");
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<TunePowerHookValue> (JNIEnv.CallObjectMethod (Handle, id_clone), JniHandleOwnership.TransferLocalRef);
			return global::Java.Lang.Object.GetObject<TunePowerHookValue> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clone", "()Lcom/tune/ma/powerhooks/model/TunePowerHookValue;")), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate GetMergeWithPlaylistJson_Lorg_json_JSONObject_Handler ()
		{
			if (cb_mergeWithPlaylistJson_Lorg_json_JSONObject_ == null)
				cb_mergeWithPlaylistJson_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_MergeWithPlaylistJson_Lorg_json_JSONObject_));
			return cb_mergeWithPlaylistJson_Lorg_json_JSONObject_;
		}

		/// <summary>
		/// Java's mergeWithPlaylistJson arrives here with a JSONObject reference owned by the
		/// caller.
		/// </summary>
		static void n_MergeWithPlaylistJson_Lorg_json_JSONObject_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The JSON object is wrapped as an Org.Json.JSONObject peer and passed to the
			// instance's MergeWithPlaylistJson. Nothing is returned to Java.
			global::Org.Json.JSONObject p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.MergeWithPlaylistJson (p0);
		}

		static Delegate GetSetEndDate_Ljava_lang_String_Handler ()
		{
			if (cb_setEndDate_Ljava_lang_String_ == null)
				cb_setEndDate_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetEndDate_Ljava_lang_String_));
			return cb_setEndDate_Ljava_lang_String_;
		}

		/// <summary>
		/// The String overload of setEndDate. The date arrives as Java text, is copied to a managed
		/// string, and goes to SetEndDate unparsed.
		/// </summary>
		static void n_SetEndDate_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Any parsing of the text is done by the SetEndDate member that receives it, not by
			// this handler.
			__this.SetEndDate (p0);
		}

		static Delegate GetSetStartDate_Ljava_lang_String_Handler ()
		{
			if (cb_setStartDate_Ljava_lang_String_ == null)
				cb_setStartDate_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new Action<IntPtr, IntPtr, IntPtr> (n_SetStartDate_Ljava_lang_String_));
			return cb_setStartDate_Ljava_lang_String_;
		}

		/// <summary>
		/// Same string path as setEndDate, but for the start date and the managed SetStartDate.
		/// </summary>
		static void n_SetStartDate_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetStartDate (p0);
		}

		static Delegate GetToJsonHandler ()
		{
			if (cb_toJson == null)
				cb_toJson = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr> (n_ToJson));
			return cb_toJson;
		}

		/// <summary>
		/// Callback for Java's toJson when a subclass overrides ToJson; the managed result's Java
		/// handle goes back as a local reference.
		/// </summary>
		static IntPtr n_ToJson (IntPtr jnienv, IntPtr native__this)
		{
			TunePowerHookValue __this = global::Java.Lang.Object.GetObject<TunePowerHookValue> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ToJson ());
		}

		/// <summary>
		/// Builds a JSON representation of this value on the Java side and returns it as an
		/// Org.Json.JSONObject wrapper.
		/// </summary>
		[Register ("toJson", "()Lorg/json/JSONObject;", "GetToJsonHandler")]
		public virtual global::Org.Json.JSONObject ToJson ()
		{
			// Resolved once from class_ref; later calls on the exact type reuse id_toJson.
			if (id_toJson == IntPtr.Zero)
				id_toJson = JNIEnv.GetMethodID (class_ref, "toJson", "()Lorg/json/JSONObject;");
			// An exact instance calls toJson virtually. A subclass calls it nonvirtually, so an
			// override that calls base.ToJson() gets Java's own result rather than recursing.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallObjectMethod (Handle, id_toJson), JniHandleOwnership.TransferLocalRef);
			return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "toJson", "()Lorg/json/JSONObject;")), JniHandleOwnership.TransferLocalRef);
		}
	}
}
