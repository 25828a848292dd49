/*
 * Wraps a Java configuration class so C# code can read and change its settings through JNI, and so
 * Java can call back into C# subclasses that override them. Each setting or flag follows one
 * pattern: a public member looks up and caches a JNI method ID, then calls the Java method on this
 * object's Handle. A static n_ callback and a Get…Handler factory let Java reach a managed
 * override. Shared state is limited to the static class handle, the cached method IDs and the
 * cached callback delegates. The constructor must attach a Java instance before any member uses
 * Handle.
 */
using System;
using Android.Runtime;

namespace Com.Tune.MA.Configuration {
	// Metadata.xml XPath reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']"
	[global::Android.Runtime.Register ("com/tune/ma/configuration/TuneConfiguration", DoNotGenerateAcw=true)]
	public partial class TuneConfiguration : global::Java.Lang.Object {

		/// <summary>
		/// Constructor used when a Java object already exists and a managed peer must wrap it. The
		/// transfer value tells the base class whether to take over the incoming reference or leave
		/// it to the caller.
		/// </summary>
		protected TuneConfiguration (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/constructor[@name='TuneConfiguration' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public TuneConfiguration ()
			:
				base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java instance is already attached to this peer, so creating
			// a second one would orphan it; the constructor returns without touching JNI.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// When the runtime type is a C# subclass, the Java object must be an instance of
				// the Java type registered for that subclass rather than of the base class.
				// Otherwise Java-side calls on it could never reach the subclass's overrides.
				if (GetType () != typeof (TuneConfiguration)) {
					// StartCreateInstance allocates the Java object for the subclass type with the
					// no-argument constructor signature "()V". TransferLocalRef lets SetHandle
					// take ownership of the returned local reference, so the peer keeps its own
					// reference to the object.
					SetHandle (global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]), JniHandleOwnership.TransferLocalRef);
					// FinishCreateInstance runs the Java constructor on the handle allocated in
					// the previous step. This two-step order means Handle is set before any Java
					// constructor code can call back into managed code.
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V", new JValue [0]);
					return;
				}

				// The constructor method ID is looked up once and kept in a static field. All
				// instances share it, since method IDs belong to the class and not to an object.
				if (id_ctor == IntPtr.Zero)
					id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
				// Base-class path: allocate an instance of class_ref using the cached "<init>" ID,
				// then hand the local reference to SetHandle in the same way as the subclass path.
				SetHandle (global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]), JniHandleOwnership.TransferLocalRef);
			// Completes construction by invoking the Java constructor on the new object, with an
			// empty argument array to match "()V".
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor, new JValue [0]);
			} finally {
			}
		}

		/// <summary>
		/// Holds the JNI reference to the Java class once FindClass has resolved it. It starts as
		/// zero and is filled in on first use of class_ref.
		/// </summary>
		internal static IntPtr java_class_handle;
		/// <summary>
		/// Gives every member the Java class used for method-ID lookups and for the threshold
		/// checks. Passing java_class_handle by ref lets FindClass store the result, so later reads
		/// reuse the stored handle instead of searching again.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				// The slash-separated name is the JNI form of the Java class name. A lookup
				// failure on this name would surface on the first member call, not at load time.
				return JNIEnv.FindClass ("com/tune/ma/configuration/TuneConfiguration", ref java_class_handle);
			}
		}

		/// <summary>
		/// Java class against which nonvirtual calls are made when the runtime type is a subclass.
		/// Each member below passes it to CallNonvirtual… so the base Java implementation runs.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Managed type compared with GetType() in every member. An exact match means no C#
		/// subclass is involved, so a normal virtual JNI call is used.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (TuneConfiguration); }
		}



		/// <summary>
		/// Cached JNI ID of the no-argument constructor. It stays zero until the first base-class
		/// construction.
		/// </summary>
		static IntPtr id_ctor;

		/// <summary>
		/// Holds the callback delegate after its first creation, so the same instance is handed out
		/// on every later request and stays referenced while Java may call it.
		/// </summary>
		static Delegate cb_getAnalyticsDispatchPeriod;
#pragma warning disable 0169
		/// <summary>
		/// Named as the third argument of the getter's Register attribute. The runtime calls it
		/// when it binds getAnalyticsDispatchPeriod for a Java type that stands for a C# subclass.
		/// </summary>
		static Delegate GetGetAnalyticsDispatchPeriodHandler ()
		{
			// Lazy creation: the first call wraps n_GetAnalyticsDispatchPeriod in a delegate of
			// shape (env, this) → int, matching the Java "()I" signature, and later calls return
			// the stored delegate.
			if (cb_getAnalyticsDispatchPeriod == null)
				cb_getAnalyticsDispatchPeriod = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetAnalyticsDispatchPeriod);
			return cb_getAnalyticsDispatchPeriod;
		}

		/// <summary>
		/// Entry point Java uses when getAnalyticsDispatchPeriod is invoked on an object backed by
		/// a C# subclass. It receives the JNI environment and the Java this pointer.
		/// </summary>
		static int n_GetAnalyticsDispatchPeriod (IntPtr jnienv, IntPtr native__this)
		{
			// Finds the managed peer for the Java object. DoNotTransfer leaves the incoming
			// reference to JNI, which owns callback arguments, so the peer lookup neither adopts
			// nor frees it.
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reading the virtual property runs the subclass override if one exists. The int goes
			// straight back to Java without conversion.
			return __this.AnalyticsDispatchPeriod;
		}

		/// <summary>
		/// Cached delegate for the setter callback, filled on the first request for it, as with the
		/// getter.
		/// </summary>
		static Delegate cb_setAnalyticsDispatchPeriod_I;
		static Delegate GetSetAnalyticsDispatchPeriod_IHandler ()
		{
			// The delegate shape (env, this, int) with no result matches the Java setter
			// descriptor "(I)V".
			if (cb_setAnalyticsDispatchPeriod_I == null)
				cb_setAnalyticsDispatchPeriod_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetAnalyticsDispatchPeriod_I);
			return cb_setAnalyticsDispatchPeriod_I;
		}

		/// <summary>
		/// Java-to-C# entry for setAnalyticsDispatchPeriod on a subclass-backed object; p0 is the
		/// int Java passed.
		/// </summary>
		static void n_SetAnalyticsDispatchPeriod_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Assigning through the virtual property sends the value to any override, which in
			// turn may call base to reach Java.
			__this.AnalyticsDispatchPeriod = p0;
		}

		/// <summary>
		/// Getter and setter method IDs are cached separately because they are different Java
		/// methods with different descriptors. Both start at zero until first use.
		/// </summary>
		static IntPtr id_getAnalyticsDispatchPeriod;
		static IntPtr id_setAnalyticsDispatchPeriod_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='getAnalyticsDispatchPeriod' and count(parameter)=0]"
		public virtual int AnalyticsDispatchPeriod {
			// Maps the getter to Java getAnalyticsDispatchPeriod with descriptor "()I" (no
			// arguments, returns int), and names the handler factory used for overrides.
			[Register ("getAnalyticsDispatchPeriod", "()I", "GetGetAnalyticsDispatchPeriodHandler")]
			get {
				// Looks the ID up on class_ref only the first time. Later calls on any instance
				// reuse it.
				if (id_getAnalyticsDispatchPeriod == IntPtr.Zero)
					id_getAnalyticsDispatchPeriod = JNIEnv.GetMethodID (class_ref, "getAnalyticsDispatchPeriod", "()I");
				try {

					// Dispatch choice, traced: for a plain instance GetType() equals
					// ThresholdType, so the Java method is called virtually. For a C# subclass
					// that overrides this property and calls base, GetType() differs, so the
					// nonvirtual call runs the base Java code directly. A virtual call there would
					// land in the subclass's Java type, come back through
					// n_GetAnalyticsDispatchPeriod to the override, and recurse. The nonvirtual
					// branch looks its method ID up on each call rather than caching it.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_getAnalyticsDispatchPeriod);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAnalyticsDispatchPeriod", "()I"));
				} finally {
				}
			}
			// Maps the setter to Java setAnalyticsDispatchPeriod with descriptor "(I)V", meaning
			// one int argument and no result.
			[Register ("setAnalyticsDispatchPeriod", "(I)V", "GetSetAnalyticsDispatchPeriod_IHandler")]
			set {
				// Setter ID is cached on first use, independent of the getter's ID.
				if (id_setAnalyticsDispatchPeriod_I == IntPtr.Zero)
					id_setAnalyticsDispatchPeriod_I = JNIEnv.GetMethodID (class_ref, "setAnalyticsDispatchPeriod", "(I)V");
				try {
					// JNI call helpers take arguments as a JValue array. Here there is one slot,
					// for the int being set.
					JValue[] __args = new JValue [1];
					__args [0] = new JValue (value);

					// Same virtual versus nonvirtual choice as the getter, so a subclass calling
					// base from its setter override reaches the Java setter without recursing.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setAnalyticsDispatchPeriod_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAnalyticsDispatchPeriod", "(I)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached delegate for the getter callback of the host-and-port string setting.
		/// </summary>
		static Delegate cb_getAnalyticsHostPort;
#pragma warning disable 0169
		static Delegate GetGetAnalyticsHostPortHandler ()
		{
			if (cb_getAnalyticsHostPort == null)
				cb_getAnalyticsHostPort = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAnalyticsHostPort);
			return cb_getAnalyticsHostPort;
		}

		/// <summary>
		/// Java-to-C# getter callback returning a string. Its result is a JNI object reference
		/// instead of a managed string.
		/// </summary>
		static IntPtr n_GetAnalyticsHostPort (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString builds a Java string from the managed value and returns a local reference,
			// which becomes the return value Java receives.
			return JNIEnv.NewString (__this.AnalyticsHostPort);
		}

		/// <summary>
		/// Cached delegate for the string setter callback. Its (env, this, IntPtr) shape carries
		/// the Java string as a raw reference.
		/// </summary>
		static Delegate cb_setAnalyticsHostPort_Ljava_lang_String_;
		static Delegate GetSetAnalyticsHostPort_Ljava_lang_String_Handler ()
		{
			if (cb_setAnalyticsHostPort_Ljava_lang_String_ == null)
				cb_setAnalyticsHostPort_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetAnalyticsHostPort_Ljava_lang_String_);
			return cb_setAnalyticsHostPort_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-C# entry for setAnalyticsHostPort; native_p0 is the Java string reference passed
		/// by the caller.
		/// </summary>
		static void n_SetAnalyticsHostPort_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the Java string to a managed string. DoNotTransfer is needed because the
			// reference is a callback argument that JNI frees itself.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.AnalyticsHostPort = p0;
		}

		/// <summary>
		/// IDs for getAnalyticsHostPort and setAnalyticsHostPort, each resolved on the first call
		/// of its own accessor.
		/// </summary>
		static IntPtr id_getAnalyticsHostPort;
		static IntPtr id_setAnalyticsHostPort_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='getAnalyticsHostPort' and count(parameter)=0]"
		public virtual string AnalyticsHostPort {
			// Descriptor "()Ljava/lang/String;" means no arguments and a java.lang.String result.
			[Register ("getAnalyticsHostPort", "()Ljava/lang/String;", "GetGetAnalyticsHostPortHandler")]
			get {
				if (id_getAnalyticsHostPort == IntPtr.Zero)
					id_getAnalyticsHostPort = JNIEnv.GetMethodID (class_ref, "getAnalyticsHostPort", "()Ljava/lang/String;");
				try {

					// CallObjectMethod returns a local reference to the Java string. GetString
					// with TransferLocalRef converts it and then releases that reference, so
					// repeated reads do not pile up local references.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getAnalyticsHostPort), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAnalyticsHostPort", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Descriptor "(Ljava/lang/String;)V" means one String argument and no result.
			[Register ("setAnalyticsHostPort", "(Ljava/lang/String;)V", "GetSetAnalyticsHostPort_Ljava_lang_String_Handler")]
			set {
				if (id_setAnalyticsHostPort_Ljava_lang_String_ == IntPtr.Zero)
					id_setAnalyticsHostPort_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setAnalyticsHostPort", "(Ljava/lang/String;)V");
				// The managed string is turned into a Java string before the try block, so the
				// finally below releases exactly the reference created here.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue[] __args = new JValue [1];
					__args [0] = new JValue (native_value);

					// Virtual call for plain instances, nonvirtual call on ThresholdClass for
					// subclasses, as in the int properties.
					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setAnalyticsHostPort_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAnalyticsHostPort", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Frees the local Java string reference even when the call throws. Otherwise
					// each set would leak a local reference until the thread returned to Java.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for the message-storage-limit getter callback.
		/// </summary>
		static Delegate cb_getAnalyticsMessageStorageLimit;
#pragma warning disable 0169
		static Delegate GetGetAnalyticsMessageStorageLimitHandler ()
		{
			if (cb_getAnalyticsMessageStorageLimit == null)
				cb_getAnalyticsMessageStorageLimit = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetAnalyticsMessageStorageLimit);
			return cb_getAnalyticsMessageStorageLimit;
		}

		/// <summary>
		/// Returns the int from the peer's virtual property to Java, giving a subclass override a
		/// chance to supply the value.
		/// </summary>
		static int n_GetAnalyticsMessageStorageLimit (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.AnalyticsMessageStorageLimit;
		}

		/// <summary>
		/// Cached delegate for the storage-limit setter callback, an int-argument callback.
		/// </summary>
		static Delegate cb_setAnalyticsMessageStorageLimit_I;
		static Delegate GetSetAnalyticsMessageStorageLimit_IHandler ()
		{
			if (cb_setAnalyticsMessageStorageLimit_I == null)
				cb_setAnalyticsMessageStorageLimit_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetAnalyticsMessageStorageLimit_I);
			return cb_setAnalyticsMessageStorageLimit_I;
		}

		/// <summary>
		/// Java-to-C# entry for setAnalyticsMessageStorageLimit; the int arrives unchanged in p0.
		/// </summary>
		static void n_SetAnalyticsMessageStorageLimit_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.AnalyticsMessageStorageLimit = p0;
		}

		/// <summary>
		/// Cached IDs for the storage-limit getter and setter, zero until each accessor first runs.
		/// </summary>
		static IntPtr id_getAnalyticsMessageStorageLimit;
		static IntPtr id_setAnalyticsMessageStorageLimit_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='getAnalyticsMessageStorageLimit' and count(parameter)=0]"
		public virtual int AnalyticsMessageStorageLimit {
			// Bound to Java getAnalyticsMessageStorageLimit, "()I", returning the limit as a
			// 32-bit int.
			[Register ("getAnalyticsMessageStorageLimit", "()I", "GetGetAnalyticsMessageStorageLimitHandler")]
			get {
				if (id_getAnalyticsMessageStorageLimit == IntPtr.Zero)
					id_getAnalyticsMessageStorageLimit = JNIEnv.GetMethodID (class_ref, "getAnalyticsMessageStorageLimit", "()I");
				try {

					// Plain instances dispatch virtually; subclasses use the nonvirtual path so a
					// base call reaches Java and not the override.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_getAnalyticsMessageStorageLimit);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getAnalyticsMessageStorageLimit", "()I"));
				} finally {
				}
			}
			// Bound to Java setAnalyticsMessageStorageLimit, "(I)V". Whatever checks apply to the
			// value happen on the Java side; nothing here validates it.
			[Register ("setAnalyticsMessageStorageLimit", "(I)V", "GetSetAnalyticsMessageStorageLimit_IHandler")]
			set {
				if (id_setAnalyticsMessageStorageLimit_I == IntPtr.Zero)
					id_setAnalyticsMessageStorageLimit_I = JNIEnv.GetMethodID (class_ref, "setAnalyticsMessageStorageLimit", "(I)V");
				try {
					// Packs the new limit into a one-element argument array for the JNI call.
					JValue[] __args = new JValue [1];
					__args [0] = new JValue (value);

					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setAnalyticsMessageStorageLimit_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setAnalyticsMessageStorageLimit", "(I)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached delegate for the API host-and-port getter callback.
		/// </summary>
		static Delegate cb_getApiHostPort;
#pragma warning disable 0169
		static Delegate GetGetApiHostPortHandler ()
		{
			if (cb_getApiHostPort == null)
				cb_getApiHostPort = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetApiHostPort);
			return cb_getApiHostPort;
		}

		/// <summary>
		/// Java-to-C# getter callback for getApiHostPort; converts the managed result into a Java
		/// string reference for the return.
		/// </summary>
		static IntPtr n_GetApiHostPort (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The local reference from NewString is returned to Java as the method's result.
			return JNIEnv.NewString (__this.ApiHostPort);
		}

		/// <summary>
		/// Cached delegate for the setApiHostPort callback.
		/// </summary>
		static Delegate cb_setApiHostPort_Ljava_lang_String_;
		static Delegate GetSetApiHostPort_Ljava_lang_String_Handler ()
		{
			if (cb_setApiHostPort_Ljava_lang_String_ == null)
				cb_setApiHostPort_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetApiHostPort_Ljava_lang_String_);
			return cb_setApiHostPort_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-C# entry for setApiHostPort; reads the Java string argument into a managed
		/// string before assigning the property.
		/// </summary>
		static void n_SetApiHostPort_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ApiHostPort = p0;
		}

		/// <summary>
		/// Cached method IDs for the API host-and-port accessors.
		/// </summary>
		static IntPtr id_getApiHostPort;
		static IntPtr id_setApiHostPort_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='getApiHostPort' and count(parameter)=0]"
		public virtual string ApiHostPort {
			// Bound to Java getApiHostPort, returning a java.lang.String converted to a managed
			// string.
			[Register ("getApiHostPort", "()Ljava/lang/String;", "GetGetApiHostPortHandler")]
			get {
				if (id_getApiHostPort == IntPtr.Zero)
					id_getApiHostPort = JNIEnv.GetMethodID (class_ref, "getApiHostPort", "()Ljava/lang/String;");
				try {

					// GetString with TransferLocalRef both converts and releases the returned
					// local reference, on whichever branch is taken.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getApiHostPort), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getApiHostPort", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Bound to Java setApiHostPort, taking one String argument.
			[Register ("setApiHostPort", "(Ljava/lang/String;)V", "GetSetApiHostPort_Ljava_lang_String_Handler")]
			set {
				if (id_setApiHostPort_Ljava_lang_String_ == IntPtr.Zero)
					id_setApiHostPort_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setApiHostPort", "(Ljava/lang/String;)V");
				// Creates the Java string passed as the argument. The finally block deletes it
				// once the call has finished or failed.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue[] __args = new JValue [1];
					__args [0] = new JValue (native_value);

					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setApiHostPort_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setApiHostPort", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Releases the temporary Java string built for this call.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for the getter callback of a list of strings.
		/// </summary>
		static Delegate cb_getConfigurationPlayerFilenames;
#pragma warning disable 0169
		static Delegate GetGetConfigurationPlayerFilenamesHandler ()
		{
			if (cb_getConfigurationPlayerFilenames == null)
				cb_getConfigurationPlayerFilenames = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetConfigurationPlayerFilenames);
			return cb_getConfigurationPlayerFilenames;
		}

		/// <summary>
		/// Java-to-C# getter callback returning a java.util.List reference built from the managed
		/// IList&lt;string&gt;.
		/// </summary>
		static IntPtr n_GetConfigurationPlayerFilenames (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle produces a local reference to a Java list holding the property's
			// strings, which Java receives as the return value.
			return JavaList<string>.ToLocalJniHandle (__this.ConfigurationPlayerFilenames);
		}

		/// <summary>
		/// Cached delegate for the list setter callback, whose argument is a Java list reference.
		/// </summary>
		static Delegate cb_setConfigurationPlayerFilenames_Ljava_util_List_;
		static Delegate GetSetConfigurationPlayerFilenames_Ljava_util_List_Handler ()
		{
			if (cb_setConfigurationPlayerFilenames_Ljava_util_List_ == null)
				cb_setConfigurationPlayerFilenames_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetConfigurationPlayerFilenames_Ljava_util_List_);
			return cb_setConfigurationPlayerFilenames_Ljava_util_List_;
		}

		/// <summary>
		/// Java-to-C# entry for setConfigurationPlayerFilenames; native_p0 refers to the Java list
		/// passed in.
		/// </summary>
		static void n_SetConfigurationPlayerFilenames_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps the incoming Java list as an IList<string>. DoNotTransfer leaves the callback
			// argument's reference to JNI.
			global::System.Collections.Generic.IList<string> p0 = JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ConfigurationPlayerFilenames = p0;
		}

		/// <summary>
		/// Cached method IDs for the configuration-player filename list accessors.
		/// </summary>
		static IntPtr id_getConfigurationPlayerFilenames;
		static IntPtr id_setConfigurationPlayerFilenames_Ljava_util_List_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='getConfigurationPlayerFilenames' and count(parameter)=0]"
		public virtual global::System.Collections.Generic.IList<string> ConfigurationPlayerFilenames {
			// Descriptor "()Ljava/util/List;" returns a raw java.util.List; the element type
			// string is applied only on the managed side.
			[Register ("getConfigurationPlayerFilenames", "()Ljava/util/List;", "GetGetConfigurationPlayerFilenamesHandler")]
			get {
				if (id_getConfigurationPlayerFilenames == IntPtr.Zero)
					id_getConfigurationPlayerFilenames = JNIEnv.GetMethodID (class_ref, "getConfigurationPlayerFilenames", "()Ljava/util/List;");
				try {

					// FromJniHandle with TransferLocalRef takes over the returned local reference
					// and exposes the Java list as an IList<string>.
					if (GetType () == ThresholdType)
						return JavaList<string>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_getConfigurationPlayerFilenames), JniHandleOwnership.TransferLocalRef);
					else
						return JavaList<string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getConfigurationPlayerFilenames", "()Ljava/util/List;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Descriptor "(Ljava/util/List;)V" takes one java.util.List and returns nothing.
			[Register ("setConfigurationPlayerFilenames", "(Ljava/util/List;)V", "GetSetConfigurationPlayerFilenames_Ljava_util_List_Handler")]
			set {
				if (id_setConfigurationPlayerFilenames_Ljava_util_List_ == IntPtr.Zero)
					id_setConfigurationPlayerFilenames_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "setConfigurationPlayerFilenames", "(Ljava/util/List;)V");
				// Converts the managed list into a Java list reference before the call, so the
				// finally below releases the reference created here.
				IntPtr native_value = JavaList<string>.ToLocalJniHandle (value);
				try {
					JValue[] __args = new JValue [1];
					__args [0] = new JValue (native_value);

					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setConfigurationPlayerFilenames_Ljava_util_List_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setConfigurationPlayerFilenames", "(Ljava/util/List;)V"), __args);
				} finally {
					// Deletes the local list reference whether or not the Java setter threw.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for the connected-mode host-and-port getter callback.
		/// </summary>
		static Delegate cb_getConnectedModeHostPort;
#pragma warning disable 0169
		static Delegate GetGetConnectedModeHostPortHandler ()
		{
			if (cb_getConnectedModeHostPort == null)
				cb_getConnectedModeHostPort = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetConnectedModeHostPort);
			return cb_getConnectedModeHostPort;
		}

		static IntPtr n_GetConnectedModeHostPort (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the override's or base value to Java as a new Java string local reference.
			return JNIEnv.NewString (__this.ConnectedModeHostPort);
		}

		/// <summary>
		/// Cached delegate for the connected-mode host-and-port setter callback.
		/// </summary>
		static Delegate cb_setConnectedModeHostPort_Ljava_lang_String_;
		static Delegate GetSetConnectedModeHostPort_Ljava_lang_String_Handler ()
		{
			if (cb_setConnectedModeHostPort_Ljava_lang_String_ == null)
				cb_setConnectedModeHostPort_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetConnectedModeHostPort_Ljava_lang_String_);
			return cb_setConnectedModeHostPort_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-C# entry for setConnectedModeHostPort; converts the string argument and assigns
		/// it through the virtual property.
		/// </summary>
		static void n_SetConnectedModeHostPort_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ConnectedModeHostPort = p0;
		}

		/// <summary>
		/// Cached method IDs for the connected-mode host-and-port accessors.
		/// </summary>
		static IntPtr id_getConnectedModeHostPort;
		static IntPtr id_setConnectedModeHostPort_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='getConnectedModeHostPort' and count(parameter)=0]"
		public virtual string ConnectedModeHostPort {
			// Bound to Java getConnectedModeHostPort with a String result.
			[Register ("getConnectedModeHostPort", "()Ljava/lang/String;", "GetGetConnectedModeHostPortHandler")]
			get {
				if (id_getConnectedModeHostPort == IntPtr.Zero)
					id_getConnectedModeHostPort = JNIEnv.GetMethodID (class_ref, "getConnectedModeHostPort", "()Ljava/lang/String;");
				try {

					// Chooses a virtual or nonvirtual call as elsewhere, then converts the
					// returned Java string and frees its local reference.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getConnectedModeHostPort), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getConnectedModeHostPort", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Bound to Java setConnectedModeHostPort with one String argument.
			[Register ("setConnectedModeHostPort", "(Ljava/lang/String;)V", "GetSetConnectedModeHostPort_Ljava_lang_String_Handler")]
			set {
				if (id_setConnectedModeHostPort_Ljava_lang_String_ == IntPtr.Zero)
					id_setConnectedModeHostPort_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setConnectedModeHostPort", "(Ljava/lang/String;)V");
				// Temporary Java string for the argument, released in the finally block.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue[] __args = new JValue [1];
					__args [0] = new JValue (native_value);

					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setConnectedModeHostPort_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setConnectedModeHostPort", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Frees the argument string after the call.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for the getter callback of the string list of filters.
		/// </summary>
		static Delegate cb_getPIIFiltersAsStrings;
#pragma warning disable 0169
		static Delegate GetGetPIIFiltersAsStringsHandler ()
		{
			if (cb_getPIIFiltersAsStrings == null)
				cb_getPIIFiltersAsStrings = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPIIFiltersAsStrings);
			return cb_getPIIFiltersAsStrings;
		}

		/// <summary>
		/// Java-to-C# getter callback; hands Java a list reference built from the managed
		/// property's strings.
		/// </summary>
		static IntPtr n_GetPIIFiltersAsStrings (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The list reference created here is the callback's return value, so it is not deleted
			// on the managed side.
			return JavaList<string>.ToLocalJniHandle (__this.PIIFiltersAsStrings);
		}

		/// <summary>
		/// Cached delegate for the filter list setter callback.
		/// </summary>
		static Delegate cb_setPIIFiltersAsStrings_Ljava_util_List_;
		static Delegate GetSetPIIFiltersAsStrings_Ljava_util_List_Handler ()
		{
			if (cb_setPIIFiltersAsStrings_Ljava_util_List_ == null)
				cb_setPIIFiltersAsStrings_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPIIFiltersAsStrings_Ljava_util_List_);
			return cb_setPIIFiltersAsStrings_Ljava_util_List_;
		}

		/// <summary>
		/// Java-to-C# entry for setPIIFiltersAsStrings; wraps the Java list argument and passes it
		/// to the virtual property.
		/// </summary>
		static void n_SetPIIFiltersAsStrings_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer, because the list reference belongs to the JNI call frame.
			global::System.Collections.Generic.IList<string> p0 = JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.PIIFiltersAsStrings = p0;
		}

		/// <summary>
		/// Cached method IDs for the filter list accessors.
		/// </summary>
		static IntPtr id_getPIIFiltersAsStrings;
		static IntPtr id_setPIIFiltersAsStrings_Ljava_util_List_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='getPIIFiltersAsStrings' and count(parameter)=0]"
		public virtual global::System.Collections.Generic.IList<string> PIIFiltersAsStrings {
			// Bound to Java getPIIFiltersAsStrings with a java.util.List result.
			[Register ("getPIIFiltersAsStrings", "()Ljava/util/List;", "GetGetPIIFiltersAsStringsHandler")]
			get {
				if (id_getPIIFiltersAsStrings == IntPtr.Zero)
					id_getPIIFiltersAsStrings = JNIEnv.GetMethodID (class_ref, "getPIIFiltersAsStrings", "()Ljava/util/List;");
				try {

					// Takes ownership of the returned list reference and presents it as
					// IList<string>.
					if (GetType () == ThresholdType)
						return JavaList<string>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_getPIIFiltersAsStrings), JniHandleOwnership.TransferLocalRef);
					else
						return JavaList<string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPIIFiltersAsStrings", "()Ljava/util/List;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Bound to Java setPIIFiltersAsStrings with one java.util.List argument.
			[Register ("setPIIFiltersAsStrings", "(Ljava/util/List;)V", "GetSetPIIFiltersAsStrings_Ljava_util_List_Handler")]
			set {
				if (id_setPIIFiltersAsStrings_Ljava_util_List_ == IntPtr.Zero)
					id_setPIIFiltersAsStrings_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "setPIIFiltersAsStrings", "(Ljava/util/List;)V");
				// Builds the Java list argument from the managed value before entering the try
				// block.
				IntPtr native_value = JavaList<string>.ToLocalJniHandle (value);
				try {
					JValue[] __args = new JValue [1];
					__args [0] = new JValue (native_value);

					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setPIIFiltersAsStrings_Ljava_util_List_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPIIFiltersAsStrings", "(Ljava/util/List;)V"), __args);
				} finally {
					// Releases the local list reference created for the argument.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for the playlist-player filename list getter callback.
		/// </summary>
		static Delegate cb_getPlaylistPlayerFilenames;
#pragma warning disable 0169
		static Delegate GetGetPlaylistPlayerFilenamesHandler ()
		{
			if (cb_getPlaylistPlayerFilenames == null)
				cb_getPlaylistPlayerFilenames = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPlaylistPlayerFilenames);
			return cb_getPlaylistPlayerFilenames;
		}

		/// <summary>
		/// Java-to-C# getter callback; turns the managed list into a Java list reference for the
		/// result.
		/// </summary>
		static IntPtr n_GetPlaylistPlayerFilenames (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JavaList<string>.ToLocalJniHandle (__this.PlaylistPlayerFilenames);
		}

		/// <summary>
		/// Cached delegate for the playlist-player filename list setter callback.
		/// </summary>
		static Delegate cb_setPlaylistPlayerFilenames_Ljava_util_List_;
		static Delegate GetSetPlaylistPlayerFilenames_Ljava_util_List_Handler ()
		{
			if (cb_setPlaylistPlayerFilenames_Ljava_util_List_ == null)
				cb_setPlaylistPlayerFilenames_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPlaylistPlayerFilenames_Ljava_util_List_);
			return cb_setPlaylistPlayerFilenames_Ljava_util_List_;
		}

		/// <summary>
		/// Java-to-C# entry for setPlaylistPlayerFilenames; wraps the incoming Java list and
		/// assigns it.
		/// </summary>
		static void n_SetPlaylistPlayerFilenames_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<string> p0 = JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.PlaylistPlayerFilenames = p0;
		}

		/// <summary>
		/// Cached method IDs for the playlist-player filename accessors.
		/// </summary>
		static IntPtr id_getPlaylistPlayerFilenames;
		static IntPtr id_setPlaylistPlayerFilenames_Ljava_util_List_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='getPlaylistPlayerFilenames' and count(parameter)=0]"
		public virtual global::System.Collections.Generic.IList<string> PlaylistPlayerFilenames {
			// Bound to Java getPlaylistPlayerFilenames with a java.util.List result.
			[Register ("getPlaylistPlayerFilenames", "()Ljava/util/List;", "GetGetPlaylistPlayerFilenamesHandler")]
			get {
				if (id_getPlaylistPlayerFilenames == IntPtr.Zero)
					id_getPlaylistPlayerFilenames = JNIEnv.GetMethodID (class_ref, "getPlaylistPlayerFilenames", "()Ljava/util/List;");
				try {

					// Same list conversion as the other list getters, with the local reference
					// taken over by FromJniHandle.
					if (GetType () == ThresholdType)
						return JavaList<string>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_getPlaylistPlayerFilenames), JniHandleOwnership.TransferLocalRef);
					else
						return JavaList<string>.FromJniHandle (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPlaylistPlayerFilenames", "()Ljava/util/List;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Bound to Java setPlaylistPlayerFilenames with one java.util.List argument.
			[Register ("setPlaylistPlayerFilenames", "(Ljava/util/List;)V", "GetSetPlaylistPlayerFilenames_Ljava_util_List_Handler")]
			set {
				if (id_setPlaylistPlayerFilenames_Ljava_util_List_ == IntPtr.Zero)
					id_setPlaylistPlayerFilenames_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "setPlaylistPlayerFilenames", "(Ljava/util/List;)V");
				// Converts the managed list to a Java list reference for the argument.
				IntPtr native_value = JavaList<string>.ToLocalJniHandle (value);
				try {
					JValue[] __args = new JValue [1];
					__args [0] = new JValue (native_value);

					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setPlaylistPlayerFilenames_Ljava_util_List_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPlaylistPlayerFilenames", "(Ljava/util/List;)V"), __args);
				} finally {
					// Deletes the argument reference after the call, even when the call throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for the playlist request period getter callback.
		/// </summary>
		static Delegate cb_getPlaylistRequestPeriod;
#pragma warning disable 0169
		static Delegate GetGetPlaylistRequestPeriodHandler ()
		{
			if (cb_getPlaylistRequestPeriod == null)
				cb_getPlaylistRequestPeriod = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPlaylistRequestPeriod);
			return cb_getPlaylistRequestPeriod;
		}

		/// <summary>
		/// Java-to-C# getter callback; returns the int from the virtual property unchanged.
		/// </summary>
		static int n_GetPlaylistRequestPeriod (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PlaylistRequestPeriod;
		}

		/// <summary>
		/// Cached delegate for the playlist request period setter callback.
		/// </summary>
		static Delegate cb_setPlaylistRequestPeriod_I;
		static Delegate GetSetPlaylistRequestPeriod_IHandler ()
		{
			if (cb_setPlaylistRequestPeriod_I == null)
				cb_setPlaylistRequestPeriod_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetPlaylistRequestPeriod_I);
			return cb_setPlaylistRequestPeriod_I;
		}

		/// <summary>
		/// Java-to-C# entry for setPlaylistRequestPeriod; passes the int into the virtual property.
		/// </summary>
		static void n_SetPlaylistRequestPeriod_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PlaylistRequestPeriod = p0;
		}

		/// <summary>
		/// Cached method IDs for the playlist request period accessors.
		/// </summary>
		static IntPtr id_getPlaylistRequestPeriod;
		static IntPtr id_setPlaylistRequestPeriod_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='getPlaylistRequestPeriod' and count(parameter)=0]"
		public virtual int PlaylistRequestPeriod {
			// Bound to Java getPlaylistRequestPeriod, "()I".
			[Register ("getPlaylistRequestPeriod", "()I", "GetGetPlaylistRequestPeriodHandler")]
			get {
				if (id_getPlaylistRequestPeriod == IntPtr.Zero)
					id_getPlaylistRequestPeriod = JNIEnv.GetMethodID (class_ref, "getPlaylistRequestPeriod", "()I");
				try {

					// Virtual call for plain instances; the nonvirtual call for subclasses looks
					// up its method ID on ThresholdClass on each call.
					if (GetType () == ThresholdType)
						return JNIEnv.CallIntMethod (Handle, id_getPlaylistRequestPeriod);
					else
						return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPlaylistRequestPeriod", "()I"));
				} finally {
				}
			}
			// Bound to Java setPlaylistRequestPeriod, "(I)V".
			[Register ("setPlaylistRequestPeriod", "(I)V", "GetSetPlaylistRequestPeriod_IHandler")]
			set {
				if (id_setPlaylistRequestPeriod_I == IntPtr.Zero)
					id_setPlaylistRequestPeriod_I = JNIEnv.GetMethodID (class_ref, "setPlaylistRequestPeriod", "(I)V");
				try {
					// One-element argument array carrying the new period.
					JValue[] __args = new JValue [1];
					__args [0] = new JValue (value);

					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setPlaylistRequestPeriod_I, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPlaylistRequestPeriod", "(I)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached delegate for the plugin name getter callback.
		/// </summary>
		static Delegate cb_getPluginName;
#pragma warning disable 0169
		static Delegate GetGetPluginNameHandler ()
		{
			if (cb_getPluginName == null)
				cb_getPluginName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPluginName);
			return cb_getPluginName;
		}

		/// <summary>
		/// Java-to-C# getter callback; converts the managed name into a Java string reference for
		/// the return.
		/// </summary>
		static IntPtr n_GetPluginName (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.PluginName);
		}

		/// <summary>
		/// Cached delegate for the plugin name setter callback.
		/// </summary>
		static Delegate cb_setPluginName_Ljava_lang_String_;
		static Delegate GetSetPluginName_Ljava_lang_String_Handler ()
		{
			if (cb_setPluginName_Ljava_lang_String_ == null)
				cb_setPluginName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPluginName_Ljava_lang_String_);
			return cb_setPluginName_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-C# entry for setPluginName; the Java string argument is read with DoNotTransfer
		/// and then assigned.
		/// </summary>
		static void n_SetPluginName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.PluginName = p0;
		}

		/// <summary>
		/// Cached method IDs for the plugin name accessors.
		/// </summary>
		static IntPtr id_getPluginName;
		static IntPtr id_setPluginName_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='getPluginName' and count(parameter)=0]"
		public virtual string PluginName {
			// Bound to Java getPluginName with a String result.
			[Register ("getPluginName", "()Ljava/lang/String;", "GetGetPluginNameHandler")]
			get {
				if (id_getPluginName == IntPtr.Zero)
					id_getPluginName = JNIEnv.GetMethodID (class_ref, "getPluginName", "()Ljava/lang/String;");
				try {

					// Converts the returned Java string and releases the local reference on both
					// branches.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getPluginName), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPluginName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Bound to Java setPluginName with one String argument.
			[Register ("setPluginName", "(Ljava/lang/String;)V", "GetSetPluginName_Ljava_lang_String_Handler")]
			set {
				if (id_setPluginName_Ljava_lang_String_ == IntPtr.Zero)
					id_setPluginName_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setPluginName", "(Ljava/lang/String;)V");
				// Java string built for the argument, deleted in the finally block.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue[] __args = new JValue [1];
					__args [0] = new JValue (native_value);

					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setPluginName_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPluginName", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Releases the argument string created above.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for the boolean polling-flag getter callback.
		/// </summary>
		static Delegate cb_getPollForPlaylist;
#pragma warning disable 0169
		static Delegate GetGetPollForPlaylistHandler ()
		{
			// Delegate shape (env, this) → bool matches the Java "()Z" descriptor.
			if (cb_getPollForPlaylist == null)
				cb_getPollForPlaylist = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_GetPollForPlaylist);
			return cb_getPollForPlaylist;
		}

		/// <summary>
		/// Java-to-C# getter callback for getPollForPlaylist; returns the virtual property's bool
		/// to Java.
		/// </summary>
		static bool n_GetPollForPlaylist (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PollForPlaylist;
		}

		/// <summary>
		/// Cached delegate for the polling-flag setter callback.
		/// </summary>
		static Delegate cb_setPollForPlaylist_Z;
		static Delegate GetSetPollForPlaylist_ZHandler ()
		{
			if (cb_setPollForPlaylist_Z == null)
				cb_setPollForPlaylist_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetPollForPlaylist_Z);
			return cb_setPollForPlaylist_Z;
		}

		/// <summary>
		/// Java-to-C# entry for setPollForPlaylist; p0 is the Java boolean as a managed bool.
		/// </summary>
		static void n_SetPollForPlaylist_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.PollForPlaylist = p0;
		}

		/// <summary>
		/// Cached method IDs for the polling-flag accessors.
		/// </summary>
		static IntPtr id_getPollForPlaylist;
		static IntPtr id_setPollForPlaylist_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='getPollForPlaylist' and count(parameter)=0]"
		public virtual bool PollForPlaylist {
			// Bound to Java getPollForPlaylist; "()Z" is the JNI descriptor for a method returning
			// boolean.
			[Register ("getPollForPlaylist", "()Z", "GetGetPollForPlaylistHandler")]
			get {
				if (id_getPollForPlaylist == IntPtr.Zero)
					id_getPollForPlaylist = JNIEnv.GetMethodID (class_ref, "getPollForPlaylist", "()Z");
				try {

					// CallBooleanMethod and its nonvirtual form return a managed bool directly, so
					// no reference needs freeing.
					if (GetType () == ThresholdType)
						return JNIEnv.CallBooleanMethod (Handle, id_getPollForPlaylist);
					else
						return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getPollForPlaylist", "()Z"));
				} finally {
				}
			}
			// Bound to Java setPollForPlaylist; "(Z)V" takes one boolean.
			[Register ("setPollForPlaylist", "(Z)V", "GetSetPollForPlaylist_ZHandler")]
			set {
				if (id_setPollForPlaylist_Z == IntPtr.Zero)
					id_setPollForPlaylist_Z = JNIEnv.GetMethodID (class_ref, "setPollForPlaylist", "(Z)V");
				try {
					JValue[] __args = new JValue [1];
					// A bool JValue carries the flag as a JNI boolean argument.
					__args [0] = new JValue (value);

					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setPollForPlaylist_Z, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setPollForPlaylist", "(Z)V"), __args);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached delegate for the static-content host-and-port getter callback.
		/// </summary>
		static Delegate cb_getStaticContentHostPort;
#pragma warning disable 0169
		static Delegate GetGetStaticContentHostPortHandler ()
		{
			if (cb_getStaticContentHostPort == null)
				cb_getStaticContentHostPort = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetStaticContentHostPort);
			return cb_getStaticContentHostPort;
		}

		/// <summary>
		/// Java-to-C# getter callback; returns the managed string as a new Java string reference.
		/// </summary>
		static IntPtr n_GetStaticContentHostPort (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.StaticContentHostPort);
		}

		/// <summary>
		/// Cached delegate for the static-content host-and-port setter callback.
		/// </summary>
		static Delegate cb_setStaticContentHostPort_Ljava_lang_String_;
		static Delegate GetSetStaticContentHostPort_Ljava_lang_String_Handler ()
		{
			if (cb_setStaticContentHostPort_Ljava_lang_String_ == null)
				cb_setStaticContentHostPort_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetStaticContentHostPort_Ljava_lang_String_);
			return cb_setStaticContentHostPort_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-C# entry for setStaticContentHostPort; converts the Java string argument and
		/// assigns it.
		/// </summary>
		static void n_SetStaticContentHostPort_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.StaticContentHostPort = p0;
		}

		/// <summary>
		/// Cached method IDs for the static-content host-and-port accessors.
		/// </summary>
		static IntPtr id_getStaticContentHostPort;
		static IntPtr id_setStaticContentHostPort_Ljava_lang_String_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='getStaticContentHostPort' and count(parameter)=0]"
		public virtual string StaticContentHostPort {
			// Bound to Java getStaticContentHostPort with a String result.
			[Register ("getStaticContentHostPort", "()Ljava/lang/String;", "GetGetStaticContentHostPortHandler")]
			get {
				if (id_getStaticContentHostPort == IntPtr.Zero)
					id_getStaticContentHostPort = JNIEnv.GetMethodID (class_ref, "getStaticContentHostPort", "()Ljava/lang/String;");
				try {

					// Virtual or nonvirtual call by runtime type, then string conversion that also
					// frees the returned local reference.
					if (GetType () == ThresholdType)
						return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getStaticContentHostPort), JniHandleOwnership.TransferLocalRef);
					else
						return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getStaticContentHostPort", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Bound to Java setStaticContentHostPort with one String argument.
			[Register ("setStaticContentHostPort", "(Ljava/lang/String;)V", "GetSetStaticContentHostPort_Ljava_lang_String_Handler")]
			set {
				if (id_setStaticContentHostPort_Ljava_lang_String_ == IntPtr.Zero)
					id_setStaticContentHostPort_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setStaticContentHostPort", "(Ljava/lang/String;)V");
				// Temporary Java string for the argument, released in the finally block.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JValue[] __args = new JValue [1];
					__args [0] = new JValue (native_value);

					if (GetType () == ThresholdType)
						JNIEnv.CallVoidMethod (Handle, id_setStaticContentHostPort_Ljava_lang_String_, __args);
					else
						JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setStaticContentHostPort", "(Ljava/lang/String;)V"), __args);
				} finally {
					// Releases the argument string after the setter returns or throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for the debugLoggingOn callback. From here on, boolean flags use plain
		/// methods instead of properties, with getters named after the Java methods.
		/// </summary>
		static Delegate cb_debugLoggingOn;
#pragma warning disable 0169
		static Delegate GetDebugLoggingOnHandler ()
		{
			if (cb_debugLoggingOn == null)
				cb_debugLoggingOn = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_DebugLoggingOn);
			return cb_debugLoggingOn;
		}

		/// <summary>
		/// Java-to-C# entry for debugLoggingOn; calls the virtual DebugLoggingOn on the peer so an
		/// override supplies the answer.
		/// </summary>
		static bool n_DebugLoggingOn (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DebugLoggingOn ();
		}

		/// <summary>
		/// Cached ID for Java debugLoggingOn, zero until first call.
		/// </summary>
		static IntPtr id_debugLoggingOn;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='debugLoggingOn' and count(parameter)=0]"
		[Register ("debugLoggingOn", "()Z", "GetDebugLoggingOnHandler")]
		public virtual bool DebugLoggingOn ()
		{
			// Resolved on class_ref once and shared by all instances afterwards.
			if (id_debugLoggingOn == IntPtr.Zero)
				id_debugLoggingOn = JNIEnv.GetMethodID (class_ref, "debugLoggingOn", "()Z");
			try {

				// Plain instances call virtually; subclasses call the base Java method
				// nonvirtually, so an override that calls base does not recurse through its own
				// callback.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_debugLoggingOn);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "debugLoggingOn", "()Z"));
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the debugMode callback.
		/// </summary>
		static Delegate cb_debugMode;
#pragma warning disable 0169
		static Delegate GetDebugModeHandler ()
		{
			if (cb_debugMode == null)
				cb_debugMode = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_DebugMode);
			return cb_debugMode;
		}

		/// <summary>
		/// Java-to-C# entry for debugMode; returns the result of the virtual DebugMode on the peer.
		/// </summary>
		static bool n_DebugMode (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DebugMode ();
		}

		/// <summary>
		/// Cached ID for Java debugMode, descriptor "()Z".
		/// </summary>
		static IntPtr id_debugMode;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='debugMode' and count(parameter)=0]"
		[Register ("debugMode", "()Z", "GetDebugModeHandler")]
		public virtual bool DebugMode ()
		{
			if (id_debugMode == IntPtr.Zero)
				id_debugMode = JNIEnv.GetMethodID (class_ref, "debugMode", "()Z");
			try {

				// Same dispatch rule as the other boolean queries; the Java boolean comes back as
				// a managed bool.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_debugMode);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "debugMode", "()Z"));
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the echoAnalytics callback.
		/// </summary>
		static Delegate cb_echoAnalytics;
#pragma warning disable 0169
		static Delegate GetEchoAnalyticsHandler ()
		{
			if (cb_echoAnalytics == null)
				cb_echoAnalytics = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_EchoAnalytics);
			return cb_echoAnalytics;
		}

		/// <summary>
		/// Java-to-C# entry for echoAnalytics; forwards to the virtual EchoAnalytics.
		/// </summary>
		static bool n_EchoAnalytics (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EchoAnalytics ();
		}

		/// <summary>
		/// Cached ID for Java echoAnalytics.
		/// </summary>
		static IntPtr id_echoAnalytics;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='echoAnalytics' and count(parameter)=0]"
		[Register ("echoAnalytics", "()Z", "GetEchoAnalyticsHandler")]
		public virtual bool EchoAnalytics ()
		{
			if (id_echoAnalytics == IntPtr.Zero)
				id_echoAnalytics = JNIEnv.GetMethodID (class_ref, "echoAnalytics", "()Z");
			try {

				// Virtual call for plain instances, nonvirtual base call for subclasses.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_echoAnalytics);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "echoAnalytics", "()Z"));
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the echoConfigurations callback.
		/// </summary>
		static Delegate cb_echoConfigurations;
#pragma warning disable 0169
		static Delegate GetEchoConfigurationsHandler ()
		{
			if (cb_echoConfigurations == null)
				cb_echoConfigurations = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_EchoConfigurations);
			return cb_echoConfigurations;
		}

		/// <summary>
		/// Java-to-C# entry for echoConfigurations; forwards to the virtual EchoConfigurations.
		/// </summary>
		static bool n_EchoConfigurations (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EchoConfigurations ();
		}

		/// <summary>
		/// Cached ID for Java echoConfigurations.
		/// </summary>
		static IntPtr id_echoConfigurations;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='echoConfigurations' and count(parameter)=0]"
		[Register ("echoConfigurations", "()Z", "GetEchoConfigurationsHandler")]
		public virtual bool EchoConfigurations ()
		{
			if (id_echoConfigurations == IntPtr.Zero)
				id_echoConfigurations = JNIEnv.GetMethodID (class_ref, "echoConfigurations", "()Z");
			try {

				// Dispatch by runtime type, as in the other flag queries.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_echoConfigurations);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "echoConfigurations", "()Z"));
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the echoFiveline callback.
		/// </summary>
		static Delegate cb_echoFiveline;
#pragma warning disable 0169
		static Delegate GetEchoFivelineHandler ()
		{
			if (cb_echoFiveline == null)
				cb_echoFiveline = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_EchoFiveline);
			return cb_echoFiveline;
		}

		/// <summary>
		/// Java-to-C# entry for echoFiveline; forwards to the virtual EchoFiveline.
		/// </summary>
		static bool n_EchoFiveline (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EchoFiveline ();
		}

		/// <summary>
		/// Cached ID for Java echoFiveline.
		/// </summary>
		static IntPtr id_echoFiveline;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='echoFiveline' and count(parameter)=0]"
		[Register ("echoFiveline", "()Z", "GetEchoFivelineHandler")]
		public virtual bool EchoFiveline ()
		{
			if (id_echoFiveline == IntPtr.Zero)
				id_echoFiveline = JNIEnv.GetMethodID (class_ref, "echoFiveline", "()Z");
			try {

				// Dispatch by runtime type; returns the Java boolean.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_echoFiveline);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "echoFiveline", "()Z"));
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the echoPlaylists callback.
		/// </summary>
		static Delegate cb_echoPlaylists;
#pragma warning disable 0169
		static Delegate GetEchoPlaylistsHandler ()
		{
			if (cb_echoPlaylists == null)
				cb_echoPlaylists = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_EchoPlaylists);
			return cb_echoPlaylists;
		}

		/// <summary>
		/// Java-to-C# entry for echoPlaylists; forwards to the virtual EchoPlaylists.
		/// </summary>
		static bool n_EchoPlaylists (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EchoPlaylists ();
		}

		/// <summary>
		/// Cached ID for Java echoPlaylists.
		/// </summary>
		static IntPtr id_echoPlaylists;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='echoPlaylists' and count(parameter)=0]"
		[Register ("echoPlaylists", "()Z", "GetEchoPlaylistsHandler")]
		public virtual bool EchoPlaylists ()
		{
			if (id_echoPlaylists == IntPtr.Zero)
				id_echoPlaylists = JNIEnv.GetMethodID (class_ref, "echoPlaylists", "()Z");
			try {

				// Dispatch by runtime type; returns the Java boolean.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_echoPlaylists);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "echoPlaylists", "()Z"));
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the echoPushes callback.
		/// </summary>
		static Delegate cb_echoPushes;
#pragma warning disable 0169
		static Delegate GetEchoPushesHandler ()
		{
			if (cb_echoPushes == null)
				cb_echoPushes = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_EchoPushes);
			return cb_echoPushes;
		}

		/// <summary>
		/// Java-to-C# entry for echoPushes; forwards to the virtual EchoPushes.
		/// </summary>
		static bool n_EchoPushes (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EchoPushes ();
		}

		/// <summary>
		/// Cached ID for Java echoPushes.
		/// </summary>
		static IntPtr id_echoPushes;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='echoPushes' and count(parameter)=0]"
		[Register ("echoPushes", "()Z", "GetEchoPushesHandler")]
		public virtual bool EchoPushes ()
		{
			if (id_echoPushes == IntPtr.Zero)
				id_echoPushes = JNIEnv.GetMethodID (class_ref, "echoPushes", "()Z");
			try {

				// Dispatch by runtime type; returns the Java boolean.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_echoPushes);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "echoPushes", "()Z"));
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the setDebugLoggingOn(boolean) callback, shaped (env, this, bool) to
		/// match "(Z)V".
		/// </summary>
		static Delegate cb_setDebugLoggingOn_Z;
		static Delegate GetSetDebugLoggingOn_ZHandler ()
		{
			if (cb_setDebugLoggingOn_Z == null)
				cb_setDebugLoggingOn_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetDebugLoggingOn_Z);
			return cb_setDebugLoggingOn_Z;
		}

		/// <summary>
		/// Java-to-C# entry for setDebugLoggingOn; finds the managed peer and passes the flag to
		/// its SetDebugLoggingOn.
		/// </summary>
		static void n_SetDebugLoggingOn_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetDebugLoggingOn (p0);
		}

		static IntPtr id_setDebugLoggingOn_Z;

		/// <summary>
		/// Cached delegate for the setDebugMode(boolean) callback.
		/// </summary>
		static Delegate cb_setDebugMode_Z;
		static Delegate GetSetDebugMode_ZHandler ()
		{
			if (cb_setDebugMode_Z == null)
				cb_setDebugMode_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetDebugMode_Z);
			return cb_setDebugMode_Z;
		}

		/// <summary>
		/// Java-to-C# entry for setDebugMode; forwards the flag to the peer's SetDebugMode.
		/// </summary>
		static void n_SetDebugMode_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetDebugMode (p0);
		}

		static IntPtr id_setDebugMode_Z;

		/// <summary>
		/// Cached delegate for the setDefaultConfiguration callback, which takes no arguments
		/// beyond env and this.
		/// </summary>
		static Delegate cb_setDefaultConfiguration;
#pragma warning disable 0169
		static Delegate GetSetDefaultConfigurationHandler ()
		{
			// The delegate shape (env, this) with no result matches the Java "()V" descriptor.
			if (cb_setDefaultConfiguration == null)
				cb_setDefaultConfiguration = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SetDefaultConfiguration);
			return cb_setDefaultConfiguration;
		}

		/// <summary>
		/// Java-to-C# entry for setDefaultConfiguration; runs the virtual SetDefaultConfiguration
		/// on the peer.
		/// </summary>
		static void n_SetDefaultConfiguration (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetDefaultConfiguration ();
		}

		/// <summary>
		/// Cached ID for Java setDefaultConfiguration.
		/// </summary>
		static IntPtr id_setDefaultConfiguration;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='setDefaultConfiguration' and count(parameter)=0]"
		[Register ("setDefaultConfiguration", "()V", "GetSetDefaultConfigurationHandler")]
		public virtual void SetDefaultConfiguration ()
		{
			if (id_setDefaultConfiguration == IntPtr.Zero)
				id_setDefaultConfiguration = JNIEnv.GetMethodID (class_ref, "setDefaultConfiguration", "()V");
			try {

				// Void call with no arguments, so no JValue array is built; a subclass calling
				// base reaches Java through the nonvirtual branch.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_setDefaultConfiguration);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setDefaultConfiguration", "()V"));
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the setEchoAnalytics(boolean) callback.
		/// </summary>
		static Delegate cb_setEchoAnalytics_Z;
		static Delegate GetSetEchoAnalytics_ZHandler ()
		{
			if (cb_setEchoAnalytics_Z == null)
				cb_setEchoAnalytics_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetEchoAnalytics_Z);
			return cb_setEchoAnalytics_Z;
		}

		/// <summary>
		/// Java-to-C# entry for setEchoAnalytics; forwards the flag to the peer's SetEchoAnalytics.
		/// </summary>
		static void n_SetEchoAnalytics_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetEchoAnalytics (p0);
		}

		static IntPtr id_setEchoAnalytics_Z;

		/// <summary>
		/// Cached delegate for the setEchoConfigurations(boolean) callback.
		/// </summary>
		static Delegate cb_setEchoConfigurations_Z;
		static Delegate GetSetEchoConfigurations_ZHandler ()
		{
			if (cb_setEchoConfigurations_Z == null)
				cb_setEchoConfigurations_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetEchoConfigurations_Z);
			return cb_setEchoConfigurations_Z;
		}

		/// <summary>
		/// Java-to-C# entry for setEchoConfigurations; forwards the flag to the peer's
		/// SetEchoConfigurations.
		/// </summary>
		static void n_SetEchoConfigurations_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetEchoConfigurations (p0);
		}

		static IntPtr id_setEchoConfigurations_Z;

		/// <summary>
		/// Cached delegate for the setEchoFiveline(boolean) callback.
		/// </summary>
		static Delegate cb_setEchoFiveline_Z;
		static Delegate GetSetEchoFiveline_ZHandler ()
		{
			if (cb_setEchoFiveline_Z == null)
				cb_setEchoFiveline_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetEchoFiveline_Z);
			return cb_setEchoFiveline_Z;
		}

		/// <summary>
		/// Java-to-C# entry for setEchoFiveline; forwards the flag to the peer's SetEchoFiveline.
		/// </summary>
		static void n_SetEchoFiveline_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetEchoFiveline (p0);
		}

		static IntPtr id_setEchoFiveline_Z;

		/// <summary>
		/// Cached delegate for the setEchoPlaylists(boolean) callback.
		/// </summary>
		static Delegate cb_setEchoPlaylists_Z;
		static Delegate GetSetEchoPlaylists_ZHandler ()
		{
			if (cb_setEchoPlaylists_Z == null)
				cb_setEchoPlaylists_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetEchoPlaylists_Z);
			return cb_setEchoPlaylists_Z;
		}

		/// <summary>
		/// Java-to-C# entry for setEchoPlaylists; forwards the flag to the peer's SetEchoPlaylists.
		/// </summary>
		static void n_SetEchoPlaylists_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetEchoPlaylists (p0);
		}

		static IntPtr id_setEchoPlaylists_Z;

		/// <summary>
		/// Cached delegate for the setEchoPushes(boolean) callback.
		/// </summary>
		static Delegate cb_setEchoPushes_Z;
		static Delegate GetSetEchoPushes_ZHandler ()
		{
			if (cb_setEchoPushes_Z == null)
				cb_setEchoPushes_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetEchoPushes_Z);
			return cb_setEchoPushes_Z;
		}

		/// <summary>
		/// Java-to-C# entry for setEchoPushes; forwards the flag to the peer's SetEchoPushes.
		/// </summary>
		static void n_SetEchoPushes_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetEchoPushes (p0);
		}

		static IntPtr id_setEchoPushes_Z;

		/// <summary>
		/// Cached delegate for the setShouldAutoCollectDeviceLocation(boolean) callback.
		/// </summary>
		static Delegate cb_setShouldAutoCollectDeviceLocation_Z;
		static Delegate GetSetShouldAutoCollectDeviceLocation_ZHandler ()
		{
			if (cb_setShouldAutoCollectDeviceLocation_Z == null)
				cb_setShouldAutoCollectDeviceLocation_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetShouldAutoCollectDeviceLocation_Z);
			return cb_setShouldAutoCollectDeviceLocation_Z;
		}

		/// <summary>
		/// Java-to-C# entry for setShouldAutoCollectDeviceLocation; forwards the flag to the peer's
		/// method of the same name.
		/// </summary>
		static void n_SetShouldAutoCollectDeviceLocation_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetShouldAutoCollectDeviceLocation (p0);
		}

		static IntPtr id_setShouldAutoCollectDeviceLocation_Z;

		/// <summary>
		/// Cached delegate for the setShouldSendScreenViews(boolean) callback.
		/// </summary>
		static Delegate cb_setShouldSendScreenViews_Z;
		static Delegate GetSetShouldSendScreenViews_ZHandler ()
		{
			if (cb_setShouldSendScreenViews_Z == null)
				cb_setShouldSendScreenViews_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetShouldSendScreenViews_Z);
			return cb_setShouldSendScreenViews_Z;
		}

		/// <summary>
		/// Java-to-C# entry for setShouldSendScreenViews; forwards the flag to the peer's
		/// SetShouldSendScreenViews.
		/// </summary>
		static void n_SetShouldSendScreenViews_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetShouldSendScreenViews (p0);
		}

		static IntPtr id_setShouldSendScreenViews_Z;

		/// <summary>
		/// Cached delegate for the setUseConfigurationPlayer(boolean) callback.
		/// </summary>
		static Delegate cb_setUseConfigurationPlayer_Z;
		static Delegate GetSetUseConfigurationPlayer_ZHandler ()
		{
			if (cb_setUseConfigurationPlayer_Z == null)
				cb_setUseConfigurationPlayer_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetUseConfigurationPlayer_Z);
			return cb_setUseConfigurationPlayer_Z;
		}

		/// <summary>
		/// Java-to-C# entry for setUseConfigurationPlayer; forwards the flag to the peer's
		/// SetUseConfigurationPlayer.
		/// </summary>
		static void n_SetUseConfigurationPlayer_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetUseConfigurationPlayer (p0);
		}

		static IntPtr id_setUseConfigurationPlayer_Z;

		/// <summary>
		/// Cached delegate for the setUsePlaylistPlayer(boolean) callback.
		/// </summary>
		static Delegate cb_setUsePlaylistPlayer_Z;
		static Delegate GetSetUsePlaylistPlayer_ZHandler ()
		{
			if (cb_setUsePlaylistPlayer_Z == null)
				cb_setUsePlaylistPlayer_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetUsePlaylistPlayer_Z);
			return cb_setUsePlaylistPlayer_Z;
		}

		/// <summary>
		/// Java-to-C# entry for setUsePlaylistPlayer; forwards the flag to the peer's
		/// SetUsePlaylistPlayer.
		/// </summary>
		static void n_SetUsePlaylistPlayer_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetUsePlaylistPlayer (p0);
		}

		static IntPtr id_setUsePlaylistPlayer_Z;

		/// <summary>
		/// Cached delegate for the shouldAutoCollectDeviceLocation callback.
		/// </summary>
		static Delegate cb_shouldAutoCollectDeviceLocation;
#pragma warning disable 0169
		static Delegate GetShouldAutoCollectDeviceLocationHandler ()
		{
			if (cb_shouldAutoCollectDeviceLocation == null)
				cb_shouldAutoCollectDeviceLocation = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_ShouldAutoCollectDeviceLocation);
			return cb_shouldAutoCollectDeviceLocation;
		}

		/// <summary>
		/// Java-to-C# entry for shouldAutoCollectDeviceLocation; returns the virtual method's
		/// result to Java.
		/// </summary>
		static bool n_ShouldAutoCollectDeviceLocation (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ShouldAutoCollectDeviceLocation ();
		}

		/// <summary>
		/// Cached ID for Java shouldAutoCollectDeviceLocation.
		/// </summary>
		static IntPtr id_shouldAutoCollectDeviceLocation;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='shouldAutoCollectDeviceLocation' and count(parameter)=0]"
		[Register ("shouldAutoCollectDeviceLocation", "()Z", "GetShouldAutoCollectDeviceLocationHandler")]
		public virtual bool ShouldAutoCollectDeviceLocation ()
		{
			if (id_shouldAutoCollectDeviceLocation == IntPtr.Zero)
				id_shouldAutoCollectDeviceLocation = JNIEnv.GetMethodID (class_ref, "shouldAutoCollectDeviceLocation", "()Z");
			try {

				// Dispatch by runtime type; the nonvirtual branch keeps a base call from an
				// override out of its own callback.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_shouldAutoCollectDeviceLocation);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "shouldAutoCollectDeviceLocation", "()Z"));
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the shouldSendScreenViews callback.
		/// </summary>
		static Delegate cb_shouldSendScreenViews;
#pragma warning disable 0169
		static Delegate GetShouldSendScreenViewsHandler ()
		{
			if (cb_shouldSendScreenViews == null)
				cb_shouldSendScreenViews = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_ShouldSendScreenViews);
			return cb_shouldSendScreenViews;
		}

		/// <summary>
		/// Java-to-C# entry for shouldSendScreenViews; returns the virtual method's result.
		/// </summary>
		static bool n_ShouldSendScreenViews (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ShouldSendScreenViews ();
		}

		/// <summary>
		/// Cached ID for Java shouldSendScreenViews.
		/// </summary>
		static IntPtr id_shouldSendScreenViews;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='shouldSendScreenViews' and count(parameter)=0]"
		[Register ("shouldSendScreenViews", "()Z", "GetShouldSendScreenViewsHandler")]
		public virtual bool ShouldSendScreenViews ()
		{
			if (id_shouldSendScreenViews == IntPtr.Zero)
				id_shouldSendScreenViews = JNIEnv.GetMethodID (class_ref, "shouldSendScreenViews", "()Z");
			try {

				// Dispatch by runtime type; returns the Java boolean.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_shouldSendScreenViews);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "shouldSendScreenViews", "()Z"));
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the useConfigurationPlayer callback.
		/// </summary>
		static Delegate cb_useConfigurationPlayer;
#pragma warning disable 0169
		static Delegate GetUseConfigurationPlayerHandler ()
		{
			if (cb_useConfigurationPlayer == null)
				cb_useConfigurationPlayer = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_UseConfigurationPlayer);
			return cb_useConfigurationPlayer;
		}

		/// <summary>
		/// Java-to-C# entry for useConfigurationPlayer; forwards to the virtual
		/// UseConfigurationPlayer.
		/// </summary>
		static bool n_UseConfigurationPlayer (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.UseConfigurationPlayer ();
		}

		/// <summary>
		/// Cached ID for Java useConfigurationPlayer.
		/// </summary>
		static IntPtr id_useConfigurationPlayer;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='useConfigurationPlayer' and count(parameter)=0]"
		[Register ("useConfigurationPlayer", "()Z", "GetUseConfigurationPlayerHandler")]
		public virtual bool UseConfigurationPlayer ()
		{
			if (id_useConfigurationPlayer == IntPtr.Zero)
				id_useConfigurationPlayer = JNIEnv.GetMethodID (class_ref, "useConfigurationPlayer", "()Z");
			try {

				// Dispatch by runtime type; returns the Java boolean.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_useConfigurationPlayer);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "useConfigurationPlayer", "()Z"));
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the usePlaylistPlayer callback.
		/// </summary>
		static Delegate cb_usePlaylistPlayer;
#pragma warning disable 0169
		static Delegate GetUsePlaylistPlayerHandler ()
		{
			if (cb_usePlaylistPlayer == null)
				cb_usePlaylistPlayer = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_UsePlaylistPlayer);
			return cb_usePlaylistPlayer;
		}

		/// <summary>
		/// Java-to-C# entry for usePlaylistPlayer; forwards to the virtual UsePlaylistPlayer.
		/// </summary>
		static bool n_UsePlaylistPlayer (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Tune.MA.Configuration.TuneConfiguration __this = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Configuration.TuneConfiguration> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.UsePlaylistPlayer ();
		}

		/// <summary>
		/// Cached ID for Java usePlaylistPlayer.
		/// </summary>
		static IntPtr id_usePlaylistPlayer;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.configuration']/class[@name='TuneConfiguration']/method[@name='usePlaylistPlayer' and count(parameter)=0]"
		[Register ("usePlaylistPlayer", "()Z", "GetUsePlaylistPlayerHandler")]
		public virtual bool UsePlaylistPlayer ()
		{
			// Resolved on class_ref on first call, then reused by every instance.
			if (id_usePlaylistPlayer == IntPtr.Zero)
				id_usePlaylistPlayer = JNIEnv.GetMethodID (class_ref, "usePlaylistPlayer", "()Z");
			try {

				// Virtual call when no subclass is involved, otherwise a nonvirtual call to the
				// base Java method, looked up on ThresholdClass on each such call.
				if (GetType () == ThresholdType)
					return JNIEnv.CallBooleanMethod (Handle, id_usePlaylistPlayer);
				else
					return JNIEnv.CallNonvirtualBooleanMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "usePlaylistPlayer", "()Z"));
			} finally {
			}
		}

	}
}
