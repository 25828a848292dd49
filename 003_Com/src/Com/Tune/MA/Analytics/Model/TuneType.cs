/*
 * Exposes the Java enum com.tune.ma.analytics.model.TuneHashType to C# through JNI, with one
 * static property for each of its four constants (Md5, None, Sha1, Sha256) and a Values() call.
 * Every accessor first resolves the Java class through class_ref, then lazily caches a field or
 * method ID in a static field, and then reads through JNI and wraps the returned local reference
 * as a managed TuneHashType. Only the IDs and the class handle are cached, so each property read
 * fetches the Java object again.
 */
using System;
using Android.Runtime;

namespace Com.Tune.MA.Analytics.Model
{
    [global::Android.Runtime.Register("com/tune/ma/analytics/model/TuneHashType", DoNotGenerateAcw = true)]
    public sealed class TuneHashType : global::Java.Lang.Enum
    {
        /// <summary>
        /// JNI field ID for the Java MD5 constant. It stays IntPtr.Zero until the first Md5 read
        /// looks it up, and later reads reuse it.
        /// </summary>
        static IntPtr MD5_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.tune.ma.analytics.model']/class[@name='TuneHashType']/field[@name='MD5']"
        [global::Android.Runtime.Register("MD5")]
        public static global::Com.Tune.MA.Analytics.Model.TuneHashType Md5
        {
            get
            {
                // The lookup runs only while the cached ID is still zero. The descriptor passed
                // after the name is the JNI type signature, where L<class path>; means an object
                // of this enum class, and it must match the Java field for the lookup to succeed.
                if (MD5_jfieldId == IntPtr.Zero)
                    MD5_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "MD5", "Lcom/tune/ma/analytics/model/TuneHashType;");
                // The static field is read again on every call, and the result is a JNI local
                // reference.
                IntPtr __ret = JNIEnv.GetStaticObjectField(class_ref, MD5_jfieldId);
                // TransferLocalRef passes the local reference to GetObject, which releases it once
                // the managed wrapper exists, so callers never delete it themselves.
                return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Analytics.Model.TuneHashType>(__ret, JniHandleOwnership.TransferLocalRef);
            }
        }

        static IntPtr NONE_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.tune.ma.analytics.model']/class[@name='TuneHashType']/field[@name='NONE']"
        [global::Android.Runtime.Register("NONE")]
        public static global::Com.Tune.MA.Analytics.Model.TuneHashType None
        {
            get
            {
                if (NONE_jfieldId == IntPtr.Zero)
                    NONE_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "NONE", "Lcom/tune/ma/analytics/model/TuneHashType;");
                IntPtr __ret = JNIEnv.GetStaticObjectField(class_ref, NONE_jfieldId);
                return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Analytics.Model.TuneHashType>(__ret, JniHandleOwnership.TransferLocalRef);
            }
        }

        static IntPtr SHA1_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.tune.ma.analytics.model']/class[@name='TuneHashType']/field[@name='SHA1']"
        [global::Android.Runtime.Register("SHA1")]
        public static global::Com.Tune.MA.Analytics.Model.TuneHashType Sha1
        {
            get
            {
                if (SHA1_jfieldId == IntPtr.Zero)
                    SHA1_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "SHA1", "Lcom/tune/ma/analytics/model/TuneHashType;");
                IntPtr __ret = JNIEnv.GetStaticObjectField(class_ref, SHA1_jfieldId);
                return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Analytics.Model.TuneHashType>(__ret, JniHandleOwnership.TransferLocalRef);
            }
        }

        static IntPtr SHA256_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.tune.ma.analytics.model']/class[@name='TuneHashType']/field[@name='SHA256']"
        [global::Android.Runtime.Register("SHA256")]
        public static global::Com.Tune.MA.Analytics.Model.TuneHashType Sha256
        {
            get
            {
                if (SHA256_jfieldId == IntPtr.Zero)
                    SHA256_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "SHA256", "Lcom/tune/ma/analytics/model/TuneHashType;");
                IntPtr __ret = JNIEnv.GetStaticObjectField(class_ref, SHA256_jfieldId);
                return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Analytics.Model.TuneHashType>(__ret, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// JNIEnv.FindClass fills this handle through its ref parameter on first use and returns it
        /// afterwards. The new modifier hides the base member of the same name, so this binding
        /// resolves its own Java class.
        /// </summary>
        internal new static IntPtr java_class_handle;
        internal new static IntPtr class_ref
        {
            get { return JNIEnv.FindClass("com/tune/ma/analytics/model/TuneHashType", ref java_class_handle); }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType give the Java.Lang.Object base the Java class and the
        /// managed type that this binding stands for.
        /// </summary>
        protected sealed override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected sealed override Type ThresholdType
        {
            get { return typeof(TuneHashType); }
        }

        /// <summary>
        /// This is the activation constructor the binding runtime uses to wrap an existing Java
        /// reference, for example from GetObject or GetArray. The transfer argument decides who
        /// releases javaReference.
        /// </summary>
        internal TuneHashType(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        static IntPtr id_valueOf_Ljava_lang_String_;

        static IntPtr id_values;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.analytics.model']/class[@name='TuneHashType']/method[@name='values' and count(parameter)=0]"
        [global::Android.Runtime.Register("values", "()[Lcom/tune/ma/analytics/model/TuneHashType;", "")]
        public static unsafe global::Com.Tune.MA.Analytics.Model.TuneHashType[] Values()
        {
            // The method ID is cached the same way as the field IDs. The signature ()[L...; reads
            // as no parameters, returning an array of this enum.
            if (id_values == IntPtr.Zero)
                id_values = JNIEnv.GetStaticMethodID(class_ref, "values", "()[Lcom/tune/ma/analytics/model/TuneHashType;");
            try
            {
                // CallStaticObjectMethod yields a local reference to a Java array. GetArray builds
                // a new managed array of wrappers in the same order as the Java values() result
                // and, through TransferLocalRef, releases that reference.
                return (global::Com.Tune.MA.Analytics.Model.TuneHashType[])JNIEnv.GetArray(JNIEnv.CallStaticObjectMethod(class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof(global::Com.Tune.MA.Analytics.Model.TuneHashType));
            }
            finally
            {
            }
        }

    }
}
