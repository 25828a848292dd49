/*
 * Binds the Java enum com.tune.ma.analytics.model.TuneVariableType for C# code through JNI. Its
 * six static properties (Boolean, Datetime, Float, Geolocation, String, Version) each return the
 * Java constant of the same name in upper case, and Values() returns all constants as a managed
 * array. Every access goes through class_ref to get the Java class, then looks up a field or
 * method ID once and caches it in a static IntPtr. It then calls into JNI and hands the resulting
 * local reference to the binding runtime, which wraps it and releases the reference. Reading, say,
 * Version twice performs two JNI field reads but only one ID lookup.
 */
using System;
using Android.Runtime;

namespace Com.Tune.MA.Analytics.Model
{
    [global::Android.Runtime.Register("com/tune/ma/analytics/model/TuneVariableType", DoNotGenerateAcw = true)]
    public sealed class TuneVariableType : global::Java.Lang.Enum
    {
        /// <summary>
        /// This holds the cached JNI field ID for BOOLEAN, and zero means it has not been looked up
        /// yet. Each ID field below pairs with one property in the same way.
        /// </summary>
        static IntPtr BOOLEAN_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.tune.ma.analytics.model']/class[@name='TuneVariableType']/field[@name='BOOLEAN']"
        [global::Android.Runtime.Register("BOOLEAN")]
        public static global::Com.Tune.MA.Analytics.Model.TuneVariableType Boolean
        {
            get
            {
                // The ID cache has no lock, so concurrent first reads may each call
                // GetStaticFieldID. For a loaded class, JNI returns the same field ID, so each
                // thread stores an equal value.
                if (BOOLEAN_jfieldId == IntPtr.Zero)
                    BOOLEAN_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "BOOLEAN", "Lcom/tune/ma/analytics/model/TuneVariableType;");
                // GetStaticObjectField returns a fresh local reference on each call, and the
                // getter does not keep it.
                IntPtr __ret = JNIEnv.GetStaticObjectField(class_ref, BOOLEAN_jfieldId);
                // GetObject turns the raw handle into a managed TuneVariableType. TransferLocalRef
                // makes GetObject responsible for deleting the local reference.
                return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Analytics.Model.TuneVariableType>(__ret, JniHandleOwnership.TransferLocalRef);
            }
        }

        static IntPtr DATETIME_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.tune.ma.analytics.model']/class[@name='TuneVariableType']/field[@name='DATETIME']"
        [global::Android.Runtime.Register("DATETIME")]
        public static global::Com.Tune.MA.Analytics.Model.TuneVariableType Datetime
        {
            get
            {
                // The descriptor must name this same enum class. A typo in either the field name
                // or the signature makes the JNI lookup fail when the property is first read, not
                // at compile time.
                if (DATETIME_jfieldId == IntPtr.Zero)
                    DATETIME_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "DATETIME", "Lcom/tune/ma/analytics/model/TuneVariableType;");
                IntPtr __ret = JNIEnv.GetStaticObjectField(class_ref, DATETIME_jfieldId);
                return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Analytics.Model.TuneVariableType>(__ret, JniHandleOwnership.TransferLocalRef);
            }
        }

        static IntPtr FLOAT_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.tune.ma.analytics.model']/class[@name='TuneVariableType']/field[@name='FLOAT']"
        [global::Android.Runtime.Register("FLOAT")]
        public static global::Com.Tune.MA.Analytics.Model.TuneVariableType Float
        {
            get
            {
                if (FLOAT_jfieldId == IntPtr.Zero)
                    FLOAT_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "FLOAT", "Lcom/tune/ma/analytics/model/TuneVariableType;");
                IntPtr __ret = JNIEnv.GetStaticObjectField(class_ref, FLOAT_jfieldId);
                return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Analytics.Model.TuneVariableType>(__ret, JniHandleOwnership.TransferLocalRef);
            }
        }

        static IntPtr GEOLOCATION_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.tune.ma.analytics.model']/class[@name='TuneVariableType']/field[@name='GEOLOCATION']"
        [global::Android.Runtime.Register("GEOLOCATION")]
        public static global::Com.Tune.MA.Analytics.Model.TuneVariableType Geolocation
        {
            get
            {
                // The Java constant name GEOLOCATION is passed exactly as declared in Java. Only
                // the managed property name is recased.
                if (GEOLOCATION_jfieldId == IntPtr.Zero)
                    GEOLOCATION_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "GEOLOCATION", "Lcom/tune/ma/analytics/model/TuneVariableType;");
                IntPtr __ret = JNIEnv.GetStaticObjectField(class_ref, GEOLOCATION_jfieldId);
                return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Analytics.Model.TuneVariableType>(__ret, JniHandleOwnership.TransferLocalRef);
            }
        }

        static IntPtr STRING_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.tune.ma.analytics.model']/class[@name='TuneVariableType']/field[@name='STRING']"
        [global::Android.Runtime.Register("STRING")]
        public static global::Com.Tune.MA.Analytics.Model.TuneVariableType String
        {
            get
            {
                // Lookup is by the Java field name STRING, so the C# property name String has no
                // effect on which field is read.
                if (STRING_jfieldId == IntPtr.Zero)
                    STRING_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "STRING", "Lcom/tune/ma/analytics/model/TuneVariableType;");
                IntPtr __ret = JNIEnv.GetStaticObjectField(class_ref, STRING_jfieldId);
                return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Analytics.Model.TuneVariableType>(__ret, JniHandleOwnership.TransferLocalRef);
            }
        }

        static IntPtr VERSION_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='com.tune.ma.analytics.model']/class[@name='TuneVariableType']/field[@name='VERSION']"
        [global::Android.Runtime.Register("VERSION")]
        public static global::Com.Tune.MA.Analytics.Model.TuneVariableType Version
        {
            get
            {
                // The pattern is the same as for the other constants: the ID is resolved once, and
                // then the value is read at 202 and wrapped at 203.
                if (VERSION_jfieldId == IntPtr.Zero)
                    VERSION_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "VERSION", "Lcom/tune/ma/analytics/model/TuneVariableType;");
                IntPtr __ret = JNIEnv.GetStaticObjectField(class_ref, VERSION_jfieldId);
                return global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Analytics.Model.TuneVariableType>(__ret, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// This caches the global class handle that JNIEnv.FindClass resolves on first access to
        /// class_ref. Every field, method and threshold lookup in this class starts from that
        /// handle.
        /// </summary>
        internal new static IntPtr java_class_handle;
        internal new static IntPtr class_ref
        {
            get { return JNIEnv.FindClass("com/tune/ma/analytics/model/TuneVariableType", ref java_class_handle); }
        }

        /// <summary>
        /// These overrides report this enum's Java class and managed type to the Java.Lang.Object
        /// base class.
        /// </summary>
        protected sealed override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected sealed override Type ThresholdType
        {
            get { return typeof(TuneVariableType); }
        }

        /// <summary>
        /// The runtime calls this constructor to wrap Java instances of this enum. The transfer
        /// argument states whether the new wrapper takes over javaReference.
        /// </summary>
        internal TuneVariableType(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        static IntPtr id_valueOf_Ljava_lang_String_;

        static IntPtr id_values;
        // Metadata.xml XPath method reference: path="/api/package[@name='com.tune.ma.analytics.model']/class[@name='TuneVariableType']/method[@name='values' and count(parameter)=0]"
        [global::Android.Runtime.Register("values", "()[Lcom/tune/ma/analytics/model/TuneVariableType;", "")]
        public static unsafe global::Com.Tune.MA.Analytics.Model.TuneVariableType[] Values()
        {
            // The signature ()[Lcom/tune/ma/analytics/model/TuneVariableType; reads as a method
            // with no arguments that returns an array of this enum, which matches Java's generated
            // values().
            if (id_values == IntPtr.Zero)
                id_values = JNIEnv.GetStaticMethodID(class_ref, "values", "()[Lcom/tune/ma/analytics/model/TuneVariableType;");
            try
            {
                // The call returns a local reference to a Java array of the six constants.
                // GetArray copies it into a new TuneVariableType[] in Java's declaration order and
                // releases the local reference, so changing the returned array does not affect the
                // Java enum.
                return (global::Com.Tune.MA.Analytics.Model.TuneVariableType[])JNIEnv.GetArray(JNIEnv.CallStaticObjectMethod(class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof(global::Com.Tune.MA.Analytics.Model.TuneVariableType));
            }
            finally
            {
            }
        }

    }
}
