// Binding of com/tune/TuneEvent in the generated style, missing here: the constructor and the With* calls that CS.Android's TuneLogger makes.
using System;
using Android.Runtime;

namespace Com.Tune
{
    [global::Android.Runtime.Register ("com/tune/TuneEvent", DoNotGenerateAcw=true)]
    public partial class TuneEvent : global::Java.Lang.Object {
        /// <summary>
        /// Cached JNI reference to the Java class; FindClass fills it on the first read of
        /// class_ref, and later reads reuse it.
        /// </summary>
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/tune/TuneEvent", ref java_class_handle);
            }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType tell Java.Lang.Object which Java class and managed type
        /// this binding stands for, so calls made for managed subclasses can be told apart from
        /// calls on TuneEvent itself.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (TuneEvent); }
        }

        /// <summary>
        /// Wraps a Java object that already exists, as when GetObject turns a returned reference
        /// into a TuneEvent.
        /// </summary>
        protected TuneEvent (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        static IntPtr id_ctor_Ljava_lang_String_;
        [Register (".ctor", "(Ljava/lang/String;)V", "")]
        public TuneEvent (string p0)
            : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero handle means the Java object already exists, for example when the managed
            // peer is being activated from Java, so a second object must not be created.
            if (Handle != IntPtr.Zero)
                return;

            // The Java string is a local reference, and the finally block deletes it whether
            // construction succeeds or throws.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue[] __args = new JValue [1];
                __args [0] = new JValue (native_p0);
                // A managed subclass has its own Java type, so the object is created from that
                // type with the same signature rather than from com/tune/TuneEvent.
                if (GetType () != typeof (TuneEvent)) {
                    SetHandle (global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Ljava/lang/String;)V", __args), JniHandleOwnership.TransferLocalRef);
                    global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Ljava/lang/String;)V", __args);
                    return;
                }

                // Zero means the constructor's method ID has not been looked up yet, and after the
                // first lookup it stays cached in the static field.
                if (id_ctor_Ljava_lang_String_ == IntPtr.Zero)
                    id_ctor_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Ljava/lang/String;)V");
                // TransferLocalRef gives this wrapper ownership of the new local reference.
                SetHandle (global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Ljava_lang_String_, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        static IntPtr id_withAttribute1_Ljava_lang_String_;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/class[@name='TuneEvent']/method[@name='withAttribute1' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("withAttribute1", "(Ljava/lang/String;)Lcom/tune/TuneEvent;", "")]
        public unsafe global::Com.Tune.TuneEvent WithAttribute1 (string p0)
        {
            // The method ID is looked up and cached the same way as in the constructor, so later
            // calls skip GetMethodID.
            if (id_withAttribute1_Ljava_lang_String_ == IntPtr.Zero)
                id_withAttribute1_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "withAttribute1", "(Ljava/lang/String;)Lcom/tune/TuneEvent;");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                // The argument slot only has to live until CallObjectMethod returns, so stack
                // memory is enough.
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                // The returned reference is wrapped as a TuneEvent, which lets callers chain
                // further With* calls, and the wrapper takes over the local reference.
                return global::Java.Lang.Object.GetObject<global::Com.Tune.TuneEvent> (JNIEnv.CallObjectMethod (Handle, id_withAttribute1_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        static IntPtr id_withCurrencyCode_Ljava_lang_String_;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/class[@name='TuneEvent']/method[@name='withCurrencyCode' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("withCurrencyCode", "(Ljava/lang/String;)Lcom/tune/TuneEvent;", "")]
        public unsafe global::Com.Tune.TuneEvent WithCurrencyCode (string p0)
        {
            // Works like WithAttribute1 and differs only in the Java method it calls.
            if (id_withCurrencyCode_Ljava_lang_String_ == IntPtr.Zero)
                id_withCurrencyCode_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "withCurrencyCode", "(Ljava/lang/String;)Lcom/tune/TuneEvent;");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);
                return global::Java.Lang.Object.GetObject<global::Com.Tune.TuneEvent> (JNIEnv.CallObjectMethod (Handle, id_withCurrencyCode_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }
    }
}
