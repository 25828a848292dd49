/*
 * Exposes Java experiment-detail objects to managed code as a base class with six string
 * properties and two subclasses, each bound to its own Java class; one subclass adds start and end
 * dates and a running flag. Each property getter looks up its JNI method ID once, calls the Java
 * getter on the wrapped handle, and turns the returned reference into a .NET string, Date wrapper
 * or bool. Each getter also has a static n_ entry point and a lazily built delegate. When a
 * managed subclass overrides the property, Java calls into the override through them and gets the
 * managed value back as a Java reference. Class references and method IDs sit in static fields
 * shared by every instance.
 */
using System;
using Android.Runtime;

namespace Com.Tune.MA.Experiments.Model
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.tune.ma.experiments.model']/class[@name='TuneExperimentDetails']"
	[global::Android.Runtime.Register ("com/tune/ma/experiments/model/TuneExperimentDetails", DoNotGenerateAcw=true)]
	public class TuneExperimentDetails : global::Java.Lang.Object
	{
		/// <summary>
		/// Cached JNI reference to the Java class; it starts as zero and is filled in by the first
		/// FindClass call through class_ref, and later reads reuse it.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Every method-ID lookup for this class goes through here, so the Java class is resolved
		/// on first use rather than when the managed type loads.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/tune/ma/experiments/model/TuneExperimentDetails", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType together let each getter tell whether the instance is
		/// exactly this binding type or a managed subclass of it; see the GetType test in
		/// CurrentVariantId.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TuneExperimentDetails); }
		}

		/// <summary>
		/// Wraps an existing Java object; the transfer flag decides whether the wrapper takes over
		/// the passed reference or makes its own. There is no public constructor, so instances come
		/// only from Java handles handed to managed code.
		/// </summary>
		protected TuneExperimentDetails (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Delegate for the native callback, built at most once and held in a static field so it
		/// stays reachable while Java may call through it.
		/// </summary>
		static Delegate cb_getCurrentVariantId;
		#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on CurrentVariantId; the runtime asks for it when a
		/// managed subclass overrides the property and the Java method has to be routed into
		/// managed code.
		/// </summary>
		static Delegate GetGetCurrentVariantIdHandler ()
		{
			if (cb_getCurrentVariantId == null)
				cb_getCurrentVariantId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCurrentVariantId);
			return cb_getCurrentVariantId;
		}

		/// <summary>
		/// Java-to-managed entry point: it finds the managed peer of the Java object without taking
		/// ownership of native__this, reads the property (which may be overridden) and returns a
		/// new Java string reference as the method's result.
		/// </summary>
		static IntPtr n_GetCurrentVariantId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Experiments.Model.TuneExperimentDetails __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Experiments.Model.TuneExperimentDetails> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.CurrentVariantId);
		}
		#pragma warning restore 0169

		/// <summary>
		/// Method ID looked up on the base Java class, cached on the first read and shared by all
		/// instances, including instances of the two subclasses.
		/// </summary>
		static IntPtr id_getCurrentVariantId;
		public virtual string CurrentVariantId {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.experiments.model']/class[@name='TuneExperimentDetails']/method[@name='getCurrentVariantId' and count(parameter)=0]"
			[Register ("getCurrentVariantId", "()Ljava/lang/String;", "GetGetCurrentVariantIdHandler")]
			get {
				if (id_getCurrentVariantId == IntPtr.Zero)
					id_getCurrentVariantId = JNIEnv.GetMethodID (class_ref, "getCurrentVariantId", "()Ljava/lang/String;");
				try {

					// If the runtime type is exactly the binding type, a normal virtual call lets
					// Java dispatch to any Java override. For a managed subclass the call is made
					// nonvirtually on ThresholdClass. A virtual call would reach the Java stub
					// that calls back into the managed override, and an override calling base
					// would then loop. This path looks up its method ID on every call. GetString
					// takes over the returned local reference and frees it.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getCurrentVariantId), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCurrentVariantId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Same callback scheme as CurrentVariantId, here routing getCurrentVariantLetter into a
		/// managed override.
		/// </summary>
		static Delegate cb_getCurrentVariantLetter;
		#pragma warning disable 0169
		static Delegate GetGetCurrentVariantLetterHandler ()
		{
			if (cb_getCurrentVariantLetter == null)
				cb_getCurrentVariantLetter = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCurrentVariantLetter);
			return cb_getCurrentVariantLetter;
		}

		static IntPtr n_GetCurrentVariantLetter (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Experiments.Model.TuneExperimentDetails __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Experiments.Model.TuneExperimentDetails> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.CurrentVariantLetter);
		}
		#pragma warning restore 0169

		static IntPtr id_getCurrentVariantLetter;
		/// <summary>
		/// Reads getCurrentVariantLetter from the Java object and returns the Java string as it is,
		/// with no check on its length or content.
		/// </summary>
		public virtual string CurrentVariantLetter {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.experiments.model']/class[@name='TuneExperimentDetails']/method[@name='getCurrentVariantLetter' and count(parameter)=0]"
			[Register ("getCurrentVariantLetter", "()Ljava/lang/String;", "GetGetCurrentVariantLetterHandler")]
			get {
				if (id_getCurrentVariantLetter == IntPtr.Zero)
					id_getCurrentVariantLetter = JNIEnv.GetMethodID (class_ref, "getCurrentVariantLetter", "()Ljava/lang/String;");
				try {

					// Same dispatch choice as CurrentVariantId: a virtual call for the exact
					// binding type, a nonvirtual call on the Java class for managed subclasses.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getCurrentVariantLetter), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCurrentVariantLetter", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Delegate for routing getCurrentVariantName to a managed override, created on first
		/// request.
		/// </summary>
		static Delegate cb_getCurrentVariantName;
		#pragma warning disable 0169
		static Delegate GetGetCurrentVariantNameHandler ()
		{
			if (cb_getCurrentVariantName == null)
				cb_getCurrentVariantName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCurrentVariantName);
			return cb_getCurrentVariantName;
		}

		static IntPtr n_GetCurrentVariantName (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Experiments.Model.TuneExperimentDetails __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Experiments.Model.TuneExperimentDetails> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.CurrentVariantName);
		}
		#pragma warning restore 0169

		static IntPtr id_getCurrentVariantName;
		/// <summary>
		/// The signature ()Ljava/lang/String; means no parameters and a java.lang.String result; it
		/// must match the Java method exactly or the GetMethodID lookup fails.
		/// </summary>
		public virtual string CurrentVariantName {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.experiments.model']/class[@name='TuneExperimentDetails']/method[@name='getCurrentVariantName' and count(parameter)=0]"
			[Register ("getCurrentVariantName", "()Ljava/lang/String;", "GetGetCurrentVariantNameHandler")]
			get {
				if (id_getCurrentVariantName == IntPtr.Zero)
					id_getCurrentVariantName = JNIEnv.GetMethodID (class_ref, "getCurrentVariantName", "()Ljava/lang/String;");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getCurrentVariantName), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCurrentVariantName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// ExperimentId, ExperimentName and ExperimentType below follow the same delegate, entry
		/// point, lookup and conversion steps as the variant properties above.
		/// </summary>
		static Delegate cb_getExperimentId;
		#pragma warning disable 0169
		static Delegate GetGetExperimentIdHandler ()
		{
			if (cb_getExperimentId == null)
				cb_getExperimentId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExperimentId);
			return cb_getExperimentId;
		}

		static IntPtr n_GetExperimentId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Experiments.Model.TuneExperimentDetails __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Experiments.Model.TuneExperimentDetails> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ExperimentId);
		}
		#pragma warning restore 0169

		static IntPtr id_getExperimentId;
		/// <summary>
		/// Reads getExperimentId through the method ID cached in id_getExperimentId.
		/// </summary>
		public virtual string ExperimentId {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.experiments.model']/class[@name='TuneExperimentDetails']/method[@name='getExperimentId' and count(parameter)=0]"
			[Register ("getExperimentId", "()Ljava/lang/String;", "GetGetExperimentIdHandler")]
			get {
				if (id_getExperimentId == IntPtr.Zero)
					id_getExperimentId = JNIEnv.GetMethodID (class_ref, "getExperimentId", "()Ljava/lang/String;");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getExperimentId), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExperimentId", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_getExperimentName;
		#pragma warning disable 0169
		static Delegate GetGetExperimentNameHandler ()
		{
			if (cb_getExperimentName == null)
				cb_getExperimentName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExperimentName);
			return cb_getExperimentName;
		}

		static IntPtr n_GetExperimentName (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Experiments.Model.TuneExperimentDetails __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Experiments.Model.TuneExperimentDetails> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ExperimentName);
		}
		#pragma warning restore 0169

		static IntPtr id_getExperimentName;
		/// <summary>
		/// Reads getExperimentName; as with the other string getters, the local reference Java
		/// returns is freed once the string is converted.
		/// </summary>
		public virtual string ExperimentName {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.experiments.model']/class[@name='TuneExperimentDetails']/method[@name='getExperimentName' and count(parameter)=0]"
			[Register ("getExperimentName", "()Ljava/lang/String;", "GetGetExperimentNameHandler")]
			get {
				if (id_getExperimentName == IntPtr.Zero)
					id_getExperimentName = JNIEnv.GetMethodID (class_ref, "getExperimentName", "()Ljava/lang/String;");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getExperimentName), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExperimentName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_getExperimentType;
		#pragma warning disable 0169
		static Delegate GetGetExperimentTypeHandler ()
		{
			if (cb_getExperimentType == null)
				cb_getExperimentType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExperimentType);
			return cb_getExperimentType;
		}

		static IntPtr n_GetExperimentType (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Experiments.Model.TuneExperimentDetails __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Experiments.Model.TuneExperimentDetails> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ExperimentType);
		}
		#pragma warning restore 0169

		static IntPtr id_getExperimentType;
		/// <summary>
		/// Reads getExperimentType, with the same virtual or nonvirtual dispatch as the other
		/// string properties.
		/// </summary>
		public virtual string ExperimentType {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.experiments.model']/class[@name='TuneExperimentDetails']/method[@name='getExperimentType' and count(parameter)=0]"
			[Register ("getExperimentType", "()Ljava/lang/String;", "GetGetExperimentTypeHandler")]
			get {
				if (id_getExperimentType == IntPtr.Zero)
					id_getExperimentType = JNIEnv.GetMethodID (class_ref, "getExperimentType", "()Ljava/lang/String;");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getExperimentType), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExperimentType", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.tune.ma.experiments.model']/class[@name='TuneInAppMessageExperimentDetails']"
	[global::Android.Runtime.Register ("com/tune/ma/experiments/model/TuneInAppMessageExperimentDetails", DoNotGenerateAcw=true)]
	public class TuneInAppMessageExperimentDetails : global::Com.Tune.MA.Experiments.Model.TuneExperimentDetails
	{
		/// <summary>
		/// The new modifier hides the base class's fields, so this subclass finds and caches its
		/// own Java class instead of reusing the base one.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/tune/ma/experiments/model/TuneInAppMessageExperimentDetails", ref java_class_handle);
			}
		}

		/// <summary>
		/// With these overrides, inherited getters treat an instance of this exact type as the
		/// binding type and call virtually. Their method IDs come from the base Java class, which
		/// still works because Java resolves the call on the object itself.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TuneInAppMessageExperimentDetails); }
		}

		/// <summary>
		/// Adds no properties of its own; all six string properties come from the base class.
		/// </summary>
		protected TuneInAppMessageExperimentDetails (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.tune.ma.experiments.model']/class[@name='TunePowerHookExperimentDetails']"
	[global::Android.Runtime.Register ("com/tune/ma/experiments/model/TunePowerHookExperimentDetails", DoNotGenerateAcw=true)]
	public class TunePowerHookExperimentDetails : global::Com.Tune.MA.Experiments.Model.TuneExperimentDetails
	{
		/// <summary>
		/// Cached reference to this subclass's Java class, kept apart from the base and sibling
		/// fields.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/tune/ma/experiments/model/TunePowerHookExperimentDetails", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TunePowerHookExperimentDetails); }
		}

		protected TunePowerHookExperimentDetails (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// The date and running-flag members below use the same delegate, entry point and getter
		/// scheme as the base class's string properties.
		/// </summary>
		static Delegate cb_getExperimentEndDate;
		#pragma warning disable 0169
		static Delegate GetGetExperimentEndDateHandler ()
		{
			if (cb_getExperimentEndDate == null)
				cb_getExperimentEndDate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExperimentEndDate);
			return cb_getExperimentEndDate;
		}

		/// <summary>
		/// Hands Java a local JNI handle to the Date object behind the managed value.
		/// </summary>
		static IntPtr n_GetExperimentEndDate (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Experiments.Model.TunePowerHookExperimentDetails __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Experiments.Model.TunePowerHookExperimentDetails> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ExperimentEndDate);
		}
		#pragma warning restore 0169

		static IntPtr id_getExperimentEndDate;
		/// <summary>
		/// Wraps the returned reference with GetObject, which takes over the local reference Java
		/// returned.
		/// </summary>
		public virtual unsafe global::Java.Util.Date ExperimentEndDate {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.experiments.model']/class[@name='TunePowerHookExperimentDetails']/method[@name='getExperimentEndDate' and count(parameter)=0]"
			[Register ("getExperimentEndDate", "()Ljava/util/Date;", "GetGetExperimentEndDateHandler")]
			get {
				// The signature ()Ljava/util/Date; means no parameters and a java.util.Date
				// result.
				if (id_getExperimentEndDate == IntPtr.Zero)
					id_getExperimentEndDate = JNIEnv.GetMethodID (class_ref, "getExperimentEndDate", "()Ljava/util/Date;");
				try {

					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Java.Util.Date> (JNIEnv.CallObjectMethod  (Handle, id_getExperimentEndDate), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Java.Util.Date> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExperimentEndDate", "()Ljava/util/Date;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_getExperimentStartDate;
		#pragma warning disable 0169
		static Delegate GetGetExperimentStartDateHandler ()
		{
			if (cb_getExperimentStartDate == null)
				cb_getExperimentStartDate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetExperimentStartDate);
			return cb_getExperimentStartDate;
		}

		static IntPtr n_GetExperimentStartDate (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Experiments.Model.TunePowerHookExperimentDetails __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Experiments.Model.TunePowerHookExperimentDetails> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.ExperimentStartDate);
		}
		#pragma warning restore 0169

		static IntPtr id_getExperimentStartDate;
		/// <summary>
		/// Wrapped the same way as ExperimentEndDate; nothing here checks that the start date comes
		/// before the end date.
		/// </summary>
		public virtual unsafe global::Java.Util.Date ExperimentStartDate {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.experiments.model']/class[@name='TunePowerHookExperimentDetails']/method[@name='getExperimentStartDate' and count(parameter)=0]"
			[Register ("getExperimentStartDate", "()Ljava/util/Date;", "GetGetExperimentStartDateHandler")]
			get {
				if (id_getExperimentStartDate == IntPtr.Zero)
					id_getExperimentStartDate = JNIEnv.GetMethodID (class_ref, "getExperimentStartDate", "()Ljava/util/Date;");
				try {

					if (GetType () == ThresholdType)
						return global::Java.Lang.Object.GetObject<global::Java.Util.Date> (JNIEnv.CallObjectMethod  (Handle, id_getExperimentStartDate), JniHandleOwnership.TransferLocalRef);
					else
						return global::Java.Lang.Object.GetObject<global::Java.Util.Date> (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getExperimentStartDate", "()Ljava/util/Date;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_isRunning;
		#pragma warning disable 0169
		static Delegate GetIsRunningHandler ()
		{
			if (cb_isRunning == null)
				cb_isRunning = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsRunning);
			return cb_isRunning;
		}

		/// <summary>
		/// A boolean needs no conversion or reference handling, so the managed value goes straight
		/// back to the JNI caller.
		/// </summary>
		static bool n_IsRunning (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Experiments.Model.TunePowerHookExperimentDetails __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Experiments.Model.TunePowerHookExperimentDetails> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsRunning;
		}
		#pragma warning restore 0169

		static IntPtr id_isRunning;
		/// <summary>
		/// The signature ()Z is a method with no arguments returning a Java boolean, read with
		/// CallBooleanMethod; no local reference is created, so nothing has to be released.
		/// </summary>
		public virtual unsafe bool IsRunning {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.experiments.model']/class[@name='TunePowerHookExperimentDetails']/method[@name='isRunning' and count(parameter)=0]"
			[Register ("isRunning", "()Z", "GetIsRunningHandler")]
			get {
				if (id_isRunning == IntPtr.Zero)
					id_isRunning = JNIEnv.GetMethodID (class_ref, "isRunning", "()Z");
				try {

					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod (Handle, id_isRunning);
					else
						return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "isRunning", "()Z"));
				} finally {
				}
			}
		}
	}
}
