/*
 * Exposes a Java analytics-variable object and its nested builder to managed code through JNI,
 * using the Mono.Android runtime types. Each property or method looks up its Java method ID once,
 * caches it in a static field, and then calls into Java on the object's Handle. The returned
 * reference becomes a managed string, wrapper or list. Calls also run the other way: each
 * Get...Handler builds and caches a delegate for an n_... method, which finds the managed peer of
 * the Java object and invokes the matching virtual member, so a managed subclass override can
 * answer calls made from Java. The builder's with-callbacks return the handle of whatever builder
 * the managed method returns, and Build yields a TuneAnalyticsVariable wrapper.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Com.Tune.MA.Analytics.Model;

namespace Com.Tune.MA.Analytics.Model
{
	[Register ("com/tune/ma/analytics/model/TuneAnalyticsVariable", DoNotGenerateAcw=true)]
	public partial class TuneAnalyticsVariable : Java.Lang.Object
	{
		/// <summary>
		/// Filled by JNIEnv.FindClass inside class_ref the first time it is read and reused
		/// afterward; the nested builder keeps its own separate slot.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Each id_ field holds a JNI method ID, named after the Java method and its argument
		/// signature, and stays IntPtr.Zero until first looked up.
		/// </summary>
		static IntPtr id_ctor_Ljava_lang_String_Ljava_util_Date_;
		static IntPtr id_ctor_Ljava_lang_String_Lcom_tune_TuneLocation_;
		static IntPtr id_ctor_Ljava_lang_String_Ljava_lang_String_Lcom_tune_ma_analytics_model_TuneVariableType_;
		static IntPtr id_ctor_Ljava_lang_String_Ljava_lang_String_Lcom_tune_ma_analytics_model_TuneVariableType_Lcom_tune_ma_analytics_model_TuneHashType_Z;
		static IntPtr id_ctor_Lcom_tune_ma_analytics_model_TuneAnalyticsVariable_;
		static IntPtr id_ctor_Ljava_lang_String_Ljava_lang_String_;
		static IntPtr id_ctor_Ljava_lang_String_Z;
		static IntPtr id_ctor_Ljava_lang_String_I;
		static IntPtr id_ctor_Ljava_lang_String_D;
		static IntPtr id_ctor_Ljava_lang_String_F;
		/// <summary>
		/// Each cb_ field caches the delegate that its Get...Handler creates, so later requests for
		/// the same callback reuse it instead of wrapping a new one.
		/// </summary>
		static Delegate cb_getHashType;
		static IntPtr id_getHashType;
		static Delegate cb_getName;
		static IntPtr id_getName;
		static Delegate cb_getShouldAutoHash;
		static IntPtr id_getShouldAutoHash;
		static Delegate cb_getType;
		static IntPtr id_getType;
		static Delegate cb_getValue;
		static IntPtr id_getValue;
		static IntPtr id_Builder_Ljava_lang_String_;
		static IntPtr id_cleanVariableName_Ljava_lang_String_;
		static IntPtr id_dateToString_Ljava_util_Date_;
		static Delegate cb_didHaveValueManuallySet;
		static IntPtr id_didHaveValueManuallySet;
		static IntPtr id_fromJson_Ljava_lang_String_;
		static IntPtr id_geolocationToString_Lcom_tune_TuneLocation_;
		static IntPtr id_stringToDate_Ljava_lang_String_;
		static IntPtr id_stringToGeolocation_Ljava_lang_String_;
		static Delegate cb_toJsonForLocalStorage;
		static IntPtr id_toJsonForLocalStorage;
		static Delegate cb_toListOfJsonObjectsForDispatch;
		static IntPtr id_toListOfJsonObjectsForDispatch;
		static IntPtr id_validateName_Ljava_lang_String_;
		static IntPtr id_validateVersion_Ljava_lang_String_;

		/// <summary>
		/// Wraps an existing Java object reference; transfer states whether this wrapper takes over
		/// the caller's JNI reference or leaves it with the caller.
		/// </summary>
		protected TuneAnalyticsVariable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// FindClass stores the resolved class in java_class_handle through the ref argument, so
		/// later reads reuse that handle instead of searching again.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/tune/ma/analytics/model/TuneAnalyticsVariable", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark the boundary every member below tests: when
		/// GetType() equals ThresholdType, a normal virtual Java call is made; otherwise a managed
		/// subclass is involved, and the call goes nonvirtually to ThresholdClass so the Java
		/// implementation runs instead of dispatching back into a managed override and recursing.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (TuneAnalyticsVariable); }
		}

		/// <summary>
		/// Named in the Register attribute on HashType's getter; it returns the delegate that
		/// serves Java calls to getHashType and creates that delegate on the first request.
		/// </summary>
		static Delegate GetGetHashTypeHandler ()
		{
			if (cb_getHashType == null)
				cb_getHashType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetHashType);
			return cb_getHashType;
		}

		static IntPtr n_GetHashType (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because native__this belongs to the Java caller, and the managed peer
			// must not release it.
			TuneAnalyticsVariable __this = Java.Lang.Object.GetObject<TuneAnalyticsVariable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed result goes back to Java as a new local JNI reference.
			return JNIEnv.ToLocalJniHandle (__this.HashType);
		}

		public virtual TuneHashType HashType {
			[Register ("getHashType", "()Lcom/tune/ma/analytics/model/TuneHashType;", "GetGetHashTypeHandler")]
			get {
				// Lazy lookup: an ID of IntPtr.Zero means getHashType has not been resolved yet,
				// so it is resolved once and kept for every later call.
				if (id_getHashType == IntPtr.Zero)
					id_getHashType = JNIEnv.GetMethodID (class_ref, "getHashType", "()Lcom/tune/ma/analytics/model/TuneHashType;");
				try {
					// Exact-type check: the plain wrapper uses the cached ID with virtual
					// dispatch, while a subclass takes the nonvirtual branch, which resolves the
					// ID against ThresholdClass again on each call. TransferLocalRef hands the
					// returned local reference to the wrapper, which then releases it.
					if (GetType () == ThresholdType)
						return Java.Lang.Object.GetObject<TuneHashType> (JNIEnv.CallObjectMethod (Handle, id_getHashType), JniHandleOwnership.TransferLocalRef);
					else
						return Java.Lang.Object.GetObject<TuneHashType> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getHashType", "()Lcom/tune/ma/analytics/model/TuneHashType;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate GetGetNameHandler ()
		{
			if (cb_getName == null)
				cb_getName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetName);
			return cb_getName;
		}

		static IntPtr n_GetName (IntPtr jnienv, IntPtr native__this)
		{
			TuneAnalyticsVariable __this = Java.Lang.Object.GetObject<TuneAnalyticsVariable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString copies the managed string into a new Java string for the caller.
			return JNIEnv.NewString (__this.Name);
		}

		public virtual string Name {
			[Register ("getName", "()Ljava/lang/String;", "GetGetNameHandler")]
			get {
				if (id_getName == IntPtr.Zero)
					id_getName = JNIEnv.GetMethodID (class_ref, "getName", "()Ljava/lang/String;");
				try {
					// GetString converts the returned java.lang.String into a managed string; with
					// TransferLocalRef, it also deletes the local reference afterward.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getName), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate GetGetShouldAutoHashHandler ()
		{
			if (cb_getShouldAutoHash == null)
				cb_getShouldAutoHash = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_GetShouldAutoHash);
			return cb_getShouldAutoHash;
		}

		static bool n_GetShouldAutoHash (IntPtr jnienv, IntPtr native__this)
		{
			TuneAnalyticsVariable __this = Java.Lang.Object.GetObject<TuneAnalyticsVariable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ShouldAutoHash;
		}

		public virtual bool ShouldAutoHash {
			[Register ("getShouldAutoHash", "()Z", "GetGetShouldAutoHashHandler")]
			get {
				if (id_getShouldAutoHash == IntPtr.Zero)
					id_getShouldAutoHash = JNIEnv.GetMethodID (class_ref, "getShouldAutoHash", "()Z");
				try {
					// Primitive result: CallBooleanMethod yields the value itself, so there is no
					// reference to release.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod (Handle, id_getShouldAutoHash);
					else
						return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getShouldAutoHash", "()Z"));
				} finally {
				}
			}
		}

		static Delegate GetGetTypeHandler ()
		{
			if (cb_getType == null)
				cb_getType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetType);
			return cb_getType;
		}

		static IntPtr n_GetType (IntPtr jnienv, IntPtr native__this)
		{
			TuneAnalyticsVariable __this = Java.Lang.Object.GetObject<TuneAnalyticsVariable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Type);
		}

		/// <summary>
		/// This Type property is the Java getType result, a TuneVariableType wrapper. The GetType()
		/// calls inside these members are the managed System.Object.GetType used for the exact-type
		/// check.
		/// </summary>
		public virtual TuneVariableType Type {
			[Register ("getType", "()Lcom/tune/ma/analytics/model/TuneVariableType;", "GetGetTypeHandler")]
			get {
				if (id_getType == IntPtr.Zero)
					id_getType = JNIEnv.GetMethodID (class_ref, "getType", "()Lcom/tune/ma/analytics/model/TuneVariableType;");
				try {
					if (GetType () == ThresholdType)
						return Java.Lang.Object.GetObject<TuneVariableType> (JNIEnv.CallObjectMethod (Handle, id_getType), JniHandleOwnership.TransferLocalRef);
					else
						return Java.Lang.Object.GetObject<TuneVariableType> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getType", "()Lcom/tune/ma/analytics/model/TuneVariableType;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate GetGetValueHandler ()
		{
			if (cb_getValue == null)
				cb_getValue = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetValue);
			return cb_getValue;
		}

		static IntPtr n_GetValue (IntPtr jnienv, IntPtr native__this)
		{
			TuneAnalyticsVariable __this = Java.Lang.Object.GetObject<TuneAnalyticsVariable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Value goes back as a new Java string, in the same way as n_GetName.
			return JNIEnv.NewString (__this.Value);
		}

		public virtual string Value {
			[Register ("getValue", "()Ljava/lang/String;", "GetGetValueHandler")]
			get {
				if (id_getValue == IntPtr.Zero)
					id_getValue = JNIEnv.GetMethodID (class_ref, "getValue", "()Ljava/lang/String;");
				try {
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getValue), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getValue", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate GetDidHaveValueManuallySetHandler ()
		{
			if (cb_didHaveValueManuallySet == null)
				cb_didHaveValueManuallySet = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_DidHaveValueManuallySet);
			return cb_didHaveValueManuallySet;
		}

		static bool n_DidHaveValueManuallySet (IntPtr jnienv, IntPtr native__this)
		{
			TuneAnalyticsVariable __this = Java.Lang.Object.GetObject<TuneAnalyticsVariable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Routes the Java call to the managed virtual DidHaveValueManuallySet, which a
			// subclass may override.
			return __this.DidHaveValueManuallySet ();
		}

		[Register ("didHaveValueManuallySet", "()Z", "GetDidHaveValueManuallySetHandler")]
		public virtual bool DidHaveValueManuallySet ()
		{
			if (id_didHaveValueManuallySet == IntPtr.Zero)
				id_didHaveValueManuallySet = JNIEnv.GetMethodID (class_ref, "didHaveValueManuallySet", "()Z");
			try {
				// Same split as the properties: the cached ID is used for the exact type, and a
				// fresh nonvirtual lookup against ThresholdClass is used for subclasses.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_didHaveValueManuallySet);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didHaveValueManuallySet", "()Z"));
			} finally {
			}
		}

		static Delegate GetToJsonForLocalStorageHandler ()
		{
			if (cb_toJsonForLocalStorage == null)
				cb_toJsonForLocalStorage = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ToJsonForLocalStorage);
			return cb_toJsonForLocalStorage;
		}

		static IntPtr n_ToJsonForLocalStorage (IntPtr jnienv, IntPtr native__this)
		{
			TuneAnalyticsVariable __this = Java.Lang.Object.GetObject<TuneAnalyticsVariable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The JSONObject wrapper's handle is copied into a new local reference for the Java
			// caller.
			return JNIEnv.ToLocalJniHandle (__this.ToJsonForLocalStorage ());
		}

		[Register ("toJsonForLocalStorage", "()Lorg/json/JSONObject;", "GetToJsonForLocalStorageHandler")]
		public virtual Org.Json.JSONObject ToJsonForLocalStorage ()
		{
			if (id_toJsonForLocalStorage == IntPtr.Zero)
				id_toJsonForLocalStorage = JNIEnv.GetMethodID (class_ref, "toJsonForLocalStorage", "()Lorg/json/JSONObject;");
			try {
				// The result is wrapped as Org.Json.JSONObject, and the wrapper takes over the
				// returned local reference.
				if (GetType () == ThresholdType)
					return Java.Lang.Object.GetObject<Org.Json.JSONObject> (JNIEnv.CallObjectMethod (Handle, id_toJsonForLocalStorage), JniHandleOwnership.TransferLocalRef);
				else
					return Java.Lang.Object.GetObject<Org.Json.JSONObject> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "toJsonForLocalStorage", "()Lorg/json/JSONObject;")), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		static Delegate GetToListOfJsonObjectsForDispatchHandler ()
		{
			if (cb_toListOfJsonObjectsForDispatch == null)
				cb_toListOfJsonObjectsForDispatch = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ToListOfJsonObjectsForDispatch);
			return cb_toListOfJsonObjectsForDispatch;
		}

		static IntPtr n_ToListOfJsonObjectsForDispatch (IntPtr jnienv, IntPtr native__this)
		{
			TuneAnalyticsVariable __this = Java.Lang.Object.GetObject<TuneAnalyticsVariable> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JavaList converts the managed IList of JSONObject wrappers into a Java list
			// reference that can be handed back across JNI.
			return JavaList<Org.Json.JSONObject>.ToLocalJniHandle (__this.ToListOfJsonObjectsForDispatch ());
		}

		[Register ("toListOfJsonObjectsForDispatch", "()Ljava/util/List;", "GetToListOfJsonObjectsForDispatchHandler")]
		public virtual IList<Org.Json.JSONObject> ToListOfJsonObjectsForDispatch ()
		{
			if (id_toListOfJsonObjectsForDispatch == IntPtr.Zero)
				id_toListOfJsonObjectsForDispatch = JNIEnv.GetMethodID (class_ref, "toListOfJsonObjectsForDispatch", "()Ljava/util/List;");
			try {
				// FromJniHandle wraps the returned java.util.List as an IList<JSONObject>, so
				// element reads go through JNI to the Java list.
				if (GetType () == ThresholdType)
					return JavaList<Org.Json.JSONObject>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_toListOfJsonObjectsForDispatch), JniHandleOwnership.TransferLocalRef);
				else
					return JavaList<Org.Json.JSONObject>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "toListOfJsonObjectsForDispatch", "()Ljava/util/List;")), JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		[Register ("com/tune/ma/analytics/model/TuneAnalyticsVariable$TuneAnalyticsVariableBuilder", DoNotGenerateAcw=true)]
		public partial class TuneAnalyticsVariableBuilder : Java.Lang.Object
		{
			/// <summary>
			/// Separate class-handle cache for the nested builder class, filled through the
			/// builder's own class_ref.
			/// </summary>
			internal static IntPtr java_class_handle;
			/// <summary>
			/// The builder uses the same scheme as the outer class: id_ fields hold JNI method IDs
			/// and cb_ fields hold callback delegates, one pair per Java method overload.
			/// </summary>
			static IntPtr id_ctor_Ljava_lang_String_;
			static Delegate cb_build;
			static IntPtr id_build;
			static Delegate cb_withHash_Lcom_tune_ma_analytics_model_TuneHashType_;
			static IntPtr id_withHash_Lcom_tune_ma_analytics_model_TuneHashType_;
			static Delegate cb_withShouldAutoHash_Z;
			static IntPtr id_withShouldAutoHash_Z;
			static Delegate cb_withType_Lcom_tune_ma_analytics_model_TuneVariableType_;
			static IntPtr id_withType_Lcom_tune_ma_analytics_model_TuneVariableType_;
			static Delegate cb_withValue_Z;
			static IntPtr id_withValue_Z;
			static Delegate cb_withValue_Lcom_tune_TuneLocation_;
			static IntPtr id_withValue_Lcom_tune_TuneLocation_;
			static Delegate cb_withValue_D;
			static IntPtr id_withValue_D;
			static Delegate cb_withValue_F;
			static IntPtr id_withValue_F;
			static Delegate cb_withValue_I;
			static IntPtr id_withValue_I;
			static Delegate cb_withValue_Ljava_lang_String_;
			static IntPtr id_withValue_Ljava_lang_String_;
			static Delegate cb_withValue_Ljava_util_Date_;
			static IntPtr id_withValue_Ljava_util_Date_;
			static Delegate cb_withValueManuallySet_Z;
			static IntPtr id_withValueManuallySet_Z;

			/// <summary>
			/// Wraps an existing Java builder reference, with ownership decided by transfer as in
			/// the outer class.
			/// </summary>
			protected TuneAnalyticsVariableBuilder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			internal static IntPtr class_ref {
				get {
					// The $ in the JNI name is how Java names the builder class nested inside
					// TuneAnalyticsVariable.
					return JNIEnv.FindClass ("com/tune/ma/analytics/model/TuneAnalyticsVariable$TuneAnalyticsVariableBuilder", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override Type ThresholdType {
				get { return typeof (TuneAnalyticsVariableBuilder); }
			}

			/// <summary>
			/// Supplies the delegate for Java calls to build; n_Build returns the handle of the
			/// variable that the managed Build produces.
			/// </summary>
			static Delegate GetBuildHandler ()
			{
				if (cb_build == null)
					cb_build = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Build);
				return cb_build;
			}

			static IntPtr n_Build (IntPtr jnienv, IntPtr native__this)
			{
				TuneAnalyticsVariableBuilder __this = Java.Lang.Object.GetObject<TuneAnalyticsVariableBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.Build ());
			}

			[Register ("build", "()Lcom/tune/ma/analytics/model/TuneAnalyticsVariable;", "GetBuildHandler")]
			public virtual TuneAnalyticsVariable Build ()
			{
				// Lazy ID lookup as in the outer class; IntPtr.Zero means build has not been
				// resolved yet.
				if (id_build == IntPtr.Zero)
					id_build = JNIEnv.GetMethodID (class_ref, "build", "()Lcom/tune/ma/analytics/model/TuneAnalyticsVariable;");
				try {
					// An exact TuneAnalyticsVariableBuilder calls build virtually; a subclass
					// calls it nonvirtually on ThresholdClass so Java's own build runs.
					if (GetType () == ThresholdType)
						return Java.Lang.Object.GetObject<TuneAnalyticsVariable> (JNIEnv.CallObjectMethod (Handle, id_build), JniHandleOwnership.TransferLocalRef);
					else
						return Java.Lang.Object.GetObject<TuneAnalyticsVariable> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "build", "()Lcom/tune/ma/analytics/model/TuneAnalyticsVariable;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate GetWithHash_Lcom_tune_ma_analytics_model_TuneHashType_Handler ()
			{
				if (cb_withHash_Lcom_tune_ma_analytics_model_TuneHashType_ == null)
					cb_withHash_Lcom_tune_ma_analytics_model_TuneHashType_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_WithHash_Lcom_tune_ma_analytics_model_TuneHashType_);
				return cb_withHash_Lcom_tune_ma_analytics_model_TuneHashType_;
			}

			/// <summary>
			/// Two handles arrive from Java, the builder and the hash-type argument. Both are
			/// wrapped with DoNotTransfer because the caller still owns them.
			/// </summary>
			static IntPtr n_WithHash_Lcom_tune_ma_analytics_model_TuneHashType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				TuneAnalyticsVariableBuilder __this = Java.Lang.Object.GetObject<TuneAnalyticsVariableBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				TuneHashType p0 = Java.Lang.Object.GetObject<TuneHashType> (native_p0, JniHandleOwnership.DoNotTransfer);
				// The managed WithHash returns a builder, and that builder's handle is what Java
				// receives. This lets Java chain further with-calls on the result.
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.WithHash (p0));
				return __ret;
			}

			static Delegate GetWithShouldAutoHash_ZHandler ()
			{
				if (cb_withShouldAutoHash_Z == null)
					cb_withShouldAutoHash_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_WithShouldAutoHash_Z);
				return cb_withShouldAutoHash_Z;
			}

			/// <summary>
			/// The boolean arrives as a plain bool, so the argument needs no conversion before the
			/// managed call.
			/// </summary>
			static IntPtr n_WithShouldAutoHash_Z (IntPtr jnienv, IntPtr native__this, bool p0)
			{
				TuneAnalyticsVariableBuilder __this = Java.Lang.Object.GetObject<TuneAnalyticsVariableBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.WithShouldAutoHash (p0));
			}

			static Delegate GetWithType_Lcom_tune_ma_analytics_model_TuneVariableType_Handler ()
			{
				if (cb_withType_Lcom_tune_ma_analytics_model_TuneVariableType_ == null)
					cb_withType_Lcom_tune_ma_analytics_model_TuneVariableType_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_WithType_Lcom_tune_ma_analytics_model_TuneVariableType_);
				return cb_withType_Lcom_tune_ma_analytics_model_TuneVariableType_;
			}

			static IntPtr n_WithType_Lcom_tune_ma_analytics_model_TuneVariableType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				TuneAnalyticsVariableBuilder __this = Java.Lang.Object.GetObject<TuneAnalyticsVariableBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The argument is wrapped as TuneVariableType without taking ownership, mirroring
				// the hash-type callback.
				TuneVariableType p0 = Java.Lang.Object.GetObject<TuneVariableType> (native_p0, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.WithType (p0));
				return __ret;
			}

			static Delegate GetWithValue_ZHandler ()
			{
				if (cb_withValue_Z == null)
					cb_withValue_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_WithValue_Z);
				return cb_withValue_Z;
			}

			/// <summary>
			/// Because p0 is a bool, C# overload resolution picks the boolean WithValue overload,
			/// which matches the Z signature of this callback.
			/// </summary>
			static IntPtr n_WithValue_Z (IntPtr jnienv, IntPtr native__this, bool p0)
			{
				TuneAnalyticsVariableBuilder __this = Java.Lang.Object.GetObject<TuneAnalyticsVariableBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.WithValue (p0));
			}

			static Delegate GetWithValue_Lcom_tune_TuneLocation_Handler ()
			{
				if (cb_withValue_Lcom_tune_TuneLocation_ == null)
					cb_withValue_Lcom_tune_TuneLocation_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_WithValue_Lcom_tune_TuneLocation_);
				return cb_withValue_Lcom_tune_TuneLocation_;
			}

			static IntPtr n_WithValue_Lcom_tune_TuneLocation_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				TuneAnalyticsVariableBuilder __this = Java.Lang.Object.GetObject<TuneAnalyticsVariableBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The location argument is wrapped as Com.Tune.TuneLocation, although its JNI type
				// is com/tune/TuneLocation.
				Com.Tune.TuneLocation p0 = Java.Lang.Object.GetObject<Com.Tune.TuneLocation> (native_p0, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.WithValue (p0));
				return __ret;
			}

			static Delegate GetWithValue_DHandler ()
			{
				if (cb_withValue_D == null)
					cb_withValue_D = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, double, IntPtr>) n_WithValue_D);
				return cb_withValue_D;
			}

			/// <summary>
			/// A double argument selects the double WithValue overload for the D signature.
			/// </summary>
			static IntPtr n_WithValue_D (IntPtr jnienv, IntPtr native__this, double p0)
			{
				TuneAnalyticsVariableBuilder __this = Java.Lang.Object.GetObject<TuneAnalyticsVariableBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.WithValue (p0));
			}

			static Delegate GetWithValue_FHandler ()
			{
				if (cb_withValue_F == null)
					cb_withValue_F = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float, IntPtr>) n_WithValue_F);
				return cb_withValue_F;
			}

			/// <summary>
			/// The declared float parameter makes C# pick the float WithValue overload, keeping the
			/// F callback separate from the D one.
			/// </summary>
			static IntPtr n_WithValue_F (IntPtr jnienv, IntPtr native__this, float p0)
			{
				TuneAnalyticsVariableBuilder __this = Java.Lang.Object.GetObject<TuneAnalyticsVariableBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.WithValue (p0));
			}

			static Delegate GetWithValue_IHandler ()
			{
				if (cb_withValue_I == null)
					cb_withValue_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_WithValue_I);
				return cb_withValue_I;
			}

			static IntPtr n_WithValue_I (IntPtr jnienv, IntPtr native__this, int p0)
			{
				TuneAnalyticsVariableBuilder __this = Java.Lang.Object.GetObject<TuneAnalyticsVariableBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.WithValue (p0));
			}

			static Delegate GetWithValue_Ljava_lang_String_Handler ()
			{
				if (cb_withValue_Ljava_lang_String_ == null)
					cb_withValue_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_WithValue_Ljava_lang_String_);
				return cb_withValue_Ljava_lang_String_;
			}

			static IntPtr n_WithValue_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				TuneAnalyticsVariableBuilder __this = Java.Lang.Object.GetObject<TuneAnalyticsVariableBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// GetString copies the Java string argument into a managed string; DoNotTransfer
				// leaves the caller's reference alive.
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.WithValue (p0));
				return __ret;
			}

			static Delegate GetWithValue_Ljava_util_Date_Handler ()
			{
				if (cb_withValue_Ljava_util_Date_ == null)
					cb_withValue_Ljava_util_Date_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_WithValue_Ljava_util_Date_);
				return cb_withValue_Ljava_util_Date_;
			}

			static IntPtr n_WithValue_Ljava_util_Date_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				TuneAnalyticsVariableBuilder __this = Java.Lang.Object.GetObject<TuneAnalyticsVariableBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The Date argument is wrapped as Java.Util.Date without taking ownership, so the
				// string overload is not chosen even though both arrive as object handles.
				Java.Util.Date p0 = Java.Lang.Object.GetObject<Java.Util.Date> (native_p0, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.WithValue (p0));
				return __ret;
			}

			static Delegate GetWithValueManuallySet_ZHandler ()
			{
				if (cb_withValueManuallySet_Z == null)
					cb_withValueManuallySet_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_WithValueManuallySet_Z);
				return cb_withValueManuallySet_Z;
			}

			static IntPtr n_WithValueManuallySet_Z (IntPtr jnienv, IntPtr native__this, bool p0)
			{
				TuneAnalyticsVariableBuilder __this = Java.Lang.Object.GetObject<TuneAnalyticsVariableBuilder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Forwards the flag to the managed WithValueManuallySet and returns the resulting
				// builder's handle, as the other with-callbacks do.
				return JNIEnv.ToLocalJniHandle (__this.WithValueManuallySet (p0));
			}
		}
	}
}
