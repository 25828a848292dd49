/*
 * Connects the managed Tune class to its Java counterpart through JNI, in both directions.
 * Outgoing calls cache a JNI method ID on first use, marshal their arguments and invoke the Java
 * method. They call virtually when the object is exactly the bound type, and nonvirtually on
 * ThresholdClass when it is a managed subclass. Incoming calls go through the Get...Handler
 * methods, which lazily wrap the static n_ callbacks in delegates; the [Register] attributes name
 * these handlers. Each n_ callback turns raw JNI handles back into managed objects and strings,
 * then calls the virtual managed member so that a subclass override runs.
 */
using System;
using System.Text;

using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Java.Util;
using Org.Json;
using Com.Tune.MA.Model;


namespace Com.Tune
{
    public partial class Tune : global::Java.Lang.Object {
#pragma warning disable 0169
        /// <summary>
        /// Handler named in the setter's [Register] attribute for setUserName. It supplies the
        /// delegate the runtime uses when Java code calls that method on an object backed by a
        /// managed subclass.
        /// </summary>
        static Delegate GetSetUserName_Ljava_lang_String_Handler ()
        {
            // The delegate is created once and stored in the static field, so later lookups return
            // the same instance. It wraps n_SetUserName_Ljava_lang_String_ with the three-pointer
            // shape JNI uses: environment, receiver and one object argument.
            if (cb_setUserName_Ljava_lang_String_ == null)
                cb_setUserName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetUserName_Ljava_lang_String_);
            return cb_setUserName_Ljava_lang_String_;
        }

        /// <summary>
        /// Native entry point for setUserName(String). jnienv and native__this arrive from the Java
        /// side, and native_p0 is the raw handle of the Java string argument.
        /// </summary>
        static void n_SetUserName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            // Resolves the Java receiver to its managed peer. DoNotTransfer leaves the incoming
            // local reference owned by the JNI caller, so this callback must not delete it.
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Copies the Java string into a managed string without taking ownership of the handle,
            // for the same reason as the receiver lookup above.
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // Assigning through the virtual property means a managed override of UserName receives
            // the value instead of the Java implementation being called directly.
            __this.UserName = p0;
        }
#pragma warning restore 0169

        // Metadata.xml XPath property reference: path="/api/package[@name='com.tune']/class[@name='Tune']/method[@name='getUserName' and count(parameter)=0]"
        public virtual unsafe string UserName {
            // Binds the getter to Java getUserName, whose JNI signature ()Ljava/lang/String; means
            // no parameters and a String result.
            [Register ("getUserName", "()Ljava/lang/String;", "GetGetUserNameHandler")]
            get {
                // A method ID looked up on class_ref stays valid for the class, so it is fetched
                // only while the cached field is still IntPtr.Zero and then reused on every later
                // call.
                if (id_getUserName == IntPtr.Zero)
                    id_getUserName = JNIEnv.GetMethodID (class_ref, "getUserName", "()Ljava/lang/String;");
                try {

                    // Chooses between a normal virtual call and a nonvirtual call. If the runtime
                    // type is exactly ThresholdType, no managed override exists, so virtual
                    // dispatch on the Java object is correct. For a managed subclass, a virtual
                    // call could reach the Java-side override, which forwards back into managed
                    // code and would loop, so the base implementation on ThresholdClass is invoked
                    // instead. TransferLocalRef lets GetString release the returned string
                    // reference after copying it.
                    if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                        return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getUserName), JniHandleOwnership.TransferLocalRef);
                    else
                        return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getUserName", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
            // Binds the setter to Java setUserName with signature (Ljava/lang/String;)V, one
            // String argument and no result. GetSetUserName_Ljava_lang_String_Handler serves the
            // reverse direction.
            [Register ("setUserName", "(Ljava/lang/String;)V", "GetSetUserName_Ljava_lang_String_Handler")]
            set {
                // The setter keeps its own cached method ID, separate from the getter's, because
                // the two Java methods have different names and signatures.
                if (id_setUserName_Ljava_lang_String_ == IntPtr.Zero)
                    id_setUserName_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setUserName", "(Ljava/lang/String;)V");
                // Creates a Java string from the managed value as a local reference. The finally
                // block below is responsible for deleting it.
                IntPtr native_value = JNIEnv.NewString (value);
                try {
                    // JNI call helpers take a pointer to an array of JValue. A single
                    // stack-allocated slot holds the one string argument and needs no heap
                    // allocation or pinning.
                    JValue* __args = stackalloc JValue [1];
                    __args [0] = new JValue (native_value);

                    // Uses the same ThresholdType test as the getter. A managed subclass gets the
                    // nonvirtual call so that its own override, if it calls base, does not recurse
                    // through Java.
                    if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                        JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setUserName_Ljava_lang_String_, __args);
                    else
                        JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "setUserName", "(Ljava/lang/String;)V"), __args);
                } finally {
                    // Releases the local string reference whether or not the Java call throws.
                    // Without this, repeated calls on a long-lived thread would keep filling the
                    // JNI local reference table.
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }

#pragma warning disable 0169
        /// <summary>
        /// Handler for addEventToQueue. The suffix mirrors the Java parameters (String, String,
        /// JSONObject, boolean), and the delegate shape adds the environment and receiver pointers
        /// in front, giving IntPtr four times then bool.
        /// </summary>
        static Delegate GetAddEventToQueue_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_ZHandler ()
        {
            if (cb_addEventToQueue_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_Z == null)
                cb_addEventToQueue_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_AddEventToQueue_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_Z);
            return cb_addEventToQueue_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_Z;
        }

        /// <summary>
        /// The boolean parameter p3 arrives as a plain value and needs no conversion. The two
        /// strings and the JSONObject arrive as handles that are unwrapped below.
        /// </summary>
        static void n_AddEventToQueue_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, bool p3)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            // Wraps the Java JSONObject in its managed binding type. The overload without jnienv
            // is used here, the same way it is for every non-receiver object argument in this
            // class.
            global::Org.Json.JSONObject p2 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p2, JniHandleOwnership.DoNotTransfer);
            __this.AddEventToQueue (p0, p1, p2, p3);
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for checkForDeferredDeeplink, whose one argument is a listener object typed by
        /// an interface rather than a class.
        /// </summary>
        static Delegate GetCheckForDeferredDeeplink_Lcom_tune_TuneDeeplinkListener_Handler ()
        {
            if (cb_checkForDeferredDeeplink_Lcom_tune_TuneDeeplinkListener_ == null)
                cb_checkForDeferredDeeplink_Lcom_tune_TuneDeeplinkListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_CheckForDeferredDeeplink_Lcom_tune_TuneDeeplinkListener_);
            return cb_checkForDeferredDeeplink_Lcom_tune_TuneDeeplinkListener_;
        }

        /// <summary>
        /// Native callback for checkForDeferredDeeplink. It forwards the listener to the managed
        /// virtual method.
        /// </summary>
        static void n_CheckForDeferredDeeplink_Lcom_tune_TuneDeeplinkListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // GetObject with the interface type produces a managed view of the Java listener
            // object, so the managed method can call the listener's members.
            global::Com.Tune.ITuneDeeplinkListener p0 = global::Java.Lang.Object.GetObject<global::Com.Tune.ITuneDeeplinkListener> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.CheckForDeferredDeeplink (p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/class[@name='Tune']/method[@name='clear' and count(parameter)=0]"
        [Register ("clear", "()V", "")]
        public static unsafe void Clear ()
        {
            // Clear is static, so its ID comes from GetStaticMethodID on class_ref rather than
            // GetMethodID.
            if (id_clear == IntPtr.Zero)
                id_clear = JNIEnv.GetStaticMethodID (class_ref, "clear", "()V");
            try {
                // Static methods cannot be overridden, so there is no ThresholdType branch. The
                // call always targets class_ref directly.
                JNIEnv.CallStaticVoidMethod  (class_ref, id_clear);
            } finally {
            }
        }

#pragma warning disable 0169
        /// <summary>
        /// Handler for clearAllCustomProfileVariables. The method has no Java arguments, so the
        /// delegate takes only the environment and receiver pointers.
        /// </summary>
        static Delegate GetClearAllCustomProfileVariablesHandler ()
        {
            if (cb_clearAllCustomProfileVariables == null)
                cb_clearAllCustomProfileVariables = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ClearAllCustomProfileVariables);
            return cb_clearAllCustomProfileVariables;
        }

        /// <summary>
        /// Native callback that simply routes the Java call to the managed virtual method on the
        /// resolved peer.
        /// </summary>
        static void n_ClearAllCustomProfileVariables (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.ClearAllCustomProfileVariables ();
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/class[@name='Tune']/method[@name='clearAllCustomProfileVariables' and count(parameter)=0]"
        [Register ("clearAllCustomProfileVariables", "()V", "GetClearAllCustomProfileVariablesHandler")]
        public virtual unsafe void ClearAllCustomProfileVariables ()
        {
            // The method ID is cached on first use. ()V means no parameters and a void result.
            if (id_clearAllCustomProfileVariables == IntPtr.Zero)
                id_clearAllCustomProfileVariables = JNIEnv.GetMethodID (class_ref, "clearAllCustomProfileVariables", "()V");
            try {

                // The nonvirtual branch re-runs GetMethodID on ThresholdClass on every call,
                // because that lookup is not stored in a field.
                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_clearAllCustomProfileVariables);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearAllCustomProfileVariables", "()V"));
            } finally {
            }
        }

#pragma warning disable 0169
        /// <summary>
        /// Handler for clearCustomProfileVariable, which takes one String argument.
        /// </summary>
        static Delegate GetClearCustomProfileVariable_Ljava_lang_String_Handler ()
        {
            if (cb_clearCustomProfileVariable_Ljava_lang_String_ == null)
                cb_clearCustomProfileVariable_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ClearCustomProfileVariable_Ljava_lang_String_);
            return cb_clearCustomProfileVariable_Ljava_lang_String_;
        }

        /// <summary>
        /// Converts the incoming string handle and passes it to the managed
        /// ClearCustomProfileVariable.
        /// </summary>
        static void n_ClearCustomProfileVariable_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.ClearCustomProfileVariable (p0);
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for didUserManuallyDisablePush. The Func shape ends in bool because this Java
        /// method returns a boolean that must flow back to the caller.
        /// </summary>
        static Delegate GetDidUserManuallyDisablePushHandler ()
        {
            if (cb_didUserManuallyDisablePush == null)
                cb_didUserManuallyDisablePush = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_DidUserManuallyDisablePush);
            return cb_didUserManuallyDisablePush;
        }

        /// <summary>
        /// The managed bool result is returned directly as the JNI boolean. No reference management
        /// is involved.
        /// </summary>
        static bool n_DidUserManuallyDisablePush (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.DidUserManuallyDisablePush ();
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/class[@name='Tune']/method[@name='didUserManuallyDisablePush' and count(parameter)=0]"
        [Register ("didUserManuallyDisablePush", "()Z", "GetDidUserManuallyDisablePushHandler")]
        public virtual unsafe bool DidUserManuallyDisablePush ()
        {
            // ()Z is the JNI signature for no parameters and a boolean result.
            if (id_didUserManuallyDisablePush == IntPtr.Zero)
                id_didUserManuallyDisablePush = JNIEnv.GetMethodID (class_ref, "didUserManuallyDisablePush", "()Z");
            try {

                // CallBooleanMethod and CallNonvirtualBooleanMethod return the Java boolean
                // already converted to a C# bool. Both branches return it unchanged.
                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_didUserManuallyDisablePush);
                else
                    return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "didUserManuallyDisablePush", "()Z"));
            } finally {
            }
        }

#pragma warning disable 0169
        /// <summary>
        /// Handler for dumpQueue, used when a Java call reaches an object backed by a managed
        /// subclass.
        /// </summary>
        static Delegate GetDumpQueueHandler ()
        {
            if (cb_dumpQueue == null)
                cb_dumpQueue = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_DumpQueue);
            return cb_dumpQueue;
        }

        /// <summary>
        /// Forwards to DumpQueue. That member is protected, and this nested static callback can
        /// still call it because it belongs to the same class.
        /// </summary>
        static void n_DumpQueue (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.DumpQueue ();
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/class[@name='Tune']/method[@name='dumpQueue' and count(parameter)=0]"
        [Register ("dumpQueue", "()V", "GetDumpQueueHandler")]
        protected virtual unsafe void DumpQueue ()
        {
            // DumpQueue is protected and virtual, so only subclasses see it. It still follows the
            // same cached-ID and ThresholdType pattern as the public methods.
            if (id_dumpQueue == IntPtr.Zero)
                id_dumpQueue = JNIEnv.GetMethodID (class_ref, "dumpQueue", "()V");
            try {

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_dumpQueue);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "dumpQueue", "()V"));
            } finally {
            }
        }

#pragma warning disable 0169
        /// <summary>
        /// Handler for getCustomProfileDate. The Func returns IntPtr because the Java method
        /// returns an object that must go back to Java as a handle.
        /// </summary>
        static Delegate GetGetCustomProfileDate_Ljava_lang_String_Handler ()
        {
            if (cb_getCustomProfileDate_Ljava_lang_String_ == null)
                cb_getCustomProfileDate_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetCustomProfileDate_Ljava_lang_String_);
            return cb_getCustomProfileDate_Ljava_lang_String_;
        }

        /// <summary>
        /// Native callback for getCustomProfileDate. It receives the variable name as a string
        /// handle and returns a Java object handle.
        /// </summary>
        static IntPtr n_GetCustomProfileDate_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // ToLocalJniHandle turns the managed wrapper's result into a new local reference. The
            // Java caller receives that reference as the method's return value.
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GetCustomProfileDate (p0));
            return __ret;
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for getCustomProfileGeolocation, which follows the same object-returning shape
        /// as the date getter.
        /// </summary>
        static Delegate GetGetCustomProfileGeolocation_Ljava_lang_String_Handler ()
        {
            if (cb_getCustomProfileGeolocation_Ljava_lang_String_ == null)
                cb_getCustomProfileGeolocation_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetCustomProfileGeolocation_Ljava_lang_String_);
            return cb_getCustomProfileGeolocation_Ljava_lang_String_;
        }

        /// <summary>
        /// Native callback that converts the name argument and calls the managed
        /// GetCustomProfileGeolocation.
        /// </summary>
        static IntPtr n_GetCustomProfileGeolocation_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // Like the date case, the returned managed wrapper is handed back to Java as a fresh
            // local reference.
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GetCustomProfileGeolocation (p0));
            return __ret;
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for getCustomProfileNumber, which has the same IntPtr-returning delegate shape.
        /// </summary>
        static Delegate GetGetCustomProfileNumber_Ljava_lang_String_Handler ()
        {
            if (cb_getCustomProfileNumber_Ljava_lang_String_ == null)
                cb_getCustomProfileNumber_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetCustomProfileNumber_Ljava_lang_String_);
            return cb_getCustomProfileNumber_Ljava_lang_String_;
        }

        /// <summary>
        /// Native callback for getCustomProfileNumber.
        /// </summary>
        static IntPtr n_GetCustomProfileNumber_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // The number result is an object wrapper rather than a primitive, so it goes back
            // through ToLocalJniHandle instead of being returned by value.
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.GetCustomProfileNumber (p0));
            return __ret;
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for getCustomProfileString. Its managed result is a C# string, which must be
        /// turned into a Java string before it is returned.
        /// </summary>
        static Delegate GetGetCustomProfileString_Ljava_lang_String_Handler ()
        {
            if (cb_getCustomProfileString_Ljava_lang_String_ == null)
                cb_getCustomProfileString_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetCustomProfileString_Ljava_lang_String_);
            return cb_getCustomProfileString_Ljava_lang_String_;
        }

        /// <summary>
        /// Native callback for getCustomProfileString.
        /// </summary>
        static IntPtr n_GetCustomProfileString_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // NewString builds a new Java string from the managed result and returns its local
            // reference to the Java caller. Compare this with the object-returning getters, which
            // use ToLocalJniHandle.
            IntPtr __ret = JNIEnv.NewString (__this.GetCustomProfileString (p0));
            return __ret;
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for getValueForHookById, which takes a String id and returns a String.
        /// </summary>
        static Delegate GetGetValueForHookById_Ljava_lang_String_Handler ()
        {
            if (cb_getValueForHookById_Ljava_lang_String_ == null)
                cb_getValueForHookById_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetValueForHookById_Ljava_lang_String_);
            return cb_getValueForHookById_Ljava_lang_String_;
        }

        /// <summary>
        /// Native callback for getValueForHookById.
        /// </summary>
        static IntPtr n_GetValueForHookById_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // The managed string result is copied into a new Java string, the same way as in the
            // getCustomProfileString callback.
            IntPtr __ret = JNIEnv.NewString (__this.GetValueForHookById (p0));
            return __ret;
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for initAll, which takes two String arguments and returns void, hence four
        /// IntPtr parameters in the Action.
        /// </summary>
        static Delegate GetInitAll_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_initAll_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_initAll_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_InitAll_Ljava_lang_String_Ljava_lang_String_);
            return cb_initAll_Ljava_lang_String_Ljava_lang_String_;
        }

        /// <summary>
        /// Native callback for initAll. Both string handles are converted without taking ownership.
        /// </summary>
        static void n_InitAll_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            // The arguments keep their Java order, p0 then p1, when passed to the managed InitAll.
            __this.InitAll (p0, p1);
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for makeRequest with parameters (String, String, JSONObject) and a boolean
        /// result, so the Func has five IntPtr inputs and a bool output.
        /// </summary>
        static Delegate GetMakeRequest_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_Handler ()
        {
            if (cb_makeRequest_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_ == null)
                cb_makeRequest_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_MakeRequest_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_);
            return cb_makeRequest_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_;
        }

        /// <summary>
        /// Native callback for makeRequest. It unwraps two strings and a JSONObject, then returns
        /// the managed boolean to Java.
        /// </summary>
        static bool n_MakeRequest_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            global::Org.Json.JSONObject p2 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (native_p2, JniHandleOwnership.DoNotTransfer);
            // The result is kept in __ret and returned unchanged. A bool needs no JNI reference
            // handling.
            bool __ret = __this.MakeRequest (p0, p1, p2);
            return __ret;
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for the measureEvent overload that takes a TuneEvent object. Three overloads
        /// share the Java name measureEvent, and each has its own handler and cache field keyed by
        /// its signature suffix.
        /// </summary>
        static Delegate GetMeasureEvent_Lcom_tune_TuneEvent_Handler ()
        {
            if (cb_measureEvent_Lcom_tune_TuneEvent_ == null)
                cb_measureEvent_Lcom_tune_TuneEvent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_MeasureEvent_Lcom_tune_TuneEvent_);
            return cb_measureEvent_Lcom_tune_TuneEvent_;
        }

        /// <summary>
        /// Native callback for measureEvent(TuneEvent).
        /// </summary>
        static void n_MeasureEvent_Lcom_tune_TuneEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Wraps the Java event object in its managed TuneEvent binding before dispatching to
            // the managed overload.
            global::Com.Tune.TuneEvent p0 = global::Java.Lang.Object.GetObject<global::Com.Tune.TuneEvent> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.MeasureEvent (p0);
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for measureEvent(int). The _I suffix is the JNI code for int, so the delegate's
        /// third parameter is a plain int rather than a handle.
        /// </summary>
        static Delegate GetMeasureEvent_IHandler ()
        {
            if (cb_measureEvent_I == null)
                cb_measureEvent_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_MeasureEvent_I);
            return cb_measureEvent_I;
        }

        /// <summary>
        /// The int argument is passed straight through, and C# overload resolution selects
        /// MeasureEvent(int).
        /// </summary>
        static void n_MeasureEvent_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.MeasureEvent (p0);
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for the measureEvent(String) overload.
        /// </summary>
        static Delegate GetMeasureEvent_Ljava_lang_String_Handler ()
        {
            if (cb_measureEvent_Ljava_lang_String_ == null)
                cb_measureEvent_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_MeasureEvent_Ljava_lang_String_);
            return cb_measureEvent_Ljava_lang_String_;
        }

        /// <summary>
        /// Native callback for measureEvent(String). It converts the string and calls
        /// MeasureEvent(string).
        /// </summary>
        static void n_MeasureEvent_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.MeasureEvent (p0);
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for measureSession, which has no arguments.
        /// </summary>
        static Delegate GetMeasureSessionHandler ()
        {
            if (cb_measureSession == null)
                cb_measureSession = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_MeasureSession);
            return cb_measureSession;
        }

        /// <summary>
        /// Native callback that forwards measureSession to the managed virtual method.
        /// </summary>
        static void n_MeasureSession (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Calling the virtual MeasureSession here lets a managed override run. The override's
            // own base call then takes the nonvirtual path below.
            __this.MeasureSession ();
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/class[@name='Tune']/method[@name='measureSession' and count(parameter)=0]"
        [Register ("measureSession", "()V", "GetMeasureSessionHandler")]
        public virtual unsafe void MeasureSession ()
        {
            // ()V means the cached ID refers to the no-argument, void-returning measureSession.
            if (id_measureSession == IntPtr.Zero)
                id_measureSession = JNIEnv.GetMethodID (class_ref, "measureSession", "()V");
            try {

                // The ThresholdType test prevents a managed override that calls base from bouncing
                // back through Java into itself.
                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_measureSession);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measureSession", "()V"));
            } finally {
            }
        }

#pragma warning disable 0169
        /// <summary>
        /// Handler for onFirstPlaylistDownloaded with only a TuneCallback argument. A second
        /// overload below adds a long.
        /// </summary>
        static Delegate GetOnFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_Handler ()
        {
            if (cb_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_ == null)
                cb_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_);
            return cb_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_;
        }

        /// <summary>
        /// Native callback for the one-argument onFirstPlaylistDownloaded.
        /// </summary>
        static void n_OnFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The callback object is wrapped through the ITuneCallback interface binding, so
            // managed code can call it.
            global::Com.Tune.MA.Model.ITuneCallback p0 = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Model.ITuneCallback> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnFirstPlaylistDownloaded (p0);
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for onFirstPlaylistDownloaded(TuneCallback, long). The trailing J in the suffix
        /// is the JNI code for long, which appears as a long parameter in the delegate.
        /// </summary>
        static Delegate GetOnFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_JHandler ()
        {
            if (cb_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_J == null)
                cb_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, long>) n_OnFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_J);
            return cb_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_J;
        }

        /// <summary>
        /// The long argument p1 arrives by value alongside the callback handle.
        /// </summary>
        static void n_OnFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_J (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, long p1)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Tune.MA.Model.ITuneCallback p0 = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Model.ITuneCallback> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnFirstPlaylistDownloaded (p0, p1);
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for onPowerHooksChanged, which takes one TuneCallback argument.
        /// </summary>
        static Delegate GetOnPowerHooksChanged_Lcom_tune_ma_model_TuneCallback_Handler ()
        {
            if (cb_onPowerHooksChanged_Lcom_tune_ma_model_TuneCallback_ == null)
                cb_onPowerHooksChanged_Lcom_tune_ma_model_TuneCallback_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnPowerHooksChanged_Lcom_tune_ma_model_TuneCallback_);
            return cb_onPowerHooksChanged_Lcom_tune_ma_model_TuneCallback_;
        }

        /// <summary>
        /// Native callback for onPowerHooksChanged. It wraps the callback and passes it to the
        /// managed method.
        /// </summary>
        static void n_OnPowerHooksChanged_Lcom_tune_ma_model_TuneCallback_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Tune.MA.Model.ITuneCallback p0 = global::Java.Lang.Object.GetObject<global::Com.Tune.MA.Model.ITuneCallback> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnPowerHooksChanged (p0);
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for the registerCustomProfileDate overload that takes only a name.
        /// </summary>
        static Delegate GetRegisterCustomProfileDate_Ljava_lang_String_Handler ()
        {
            if (cb_registerCustomProfileDate_Ljava_lang_String_ == null)
                cb_registerCustomProfileDate_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegisterCustomProfileDate_Ljava_lang_String_);
            return cb_registerCustomProfileDate_Ljava_lang_String_;
        }

        /// <summary>
        /// Native callback for registerCustomProfileDate(String).
        /// </summary>
        static void n_RegisterCustomProfileDate_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.RegisterCustomProfileDate (p0);
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for registerCustomProfileDate(String, Date), the two-argument overload, with
        /// four IntPtr parameters.
        /// </summary>
        static Delegate GetRegisterCustomProfileDate_Ljava_lang_String_Ljava_util_Date_Handler ()
        {
            if (cb_registerCustomProfileDate_Ljava_lang_String_Ljava_util_Date_ == null)
                cb_registerCustomProfileDate_Ljava_lang_String_Ljava_util_Date_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_RegisterCustomProfileDate_Ljava_lang_String_Ljava_util_Date_);
            return cb_registerCustomProfileDate_Ljava_lang_String_Ljava_util_Date_;
        }

        /// <summary>
        /// Native callback for the two-argument registerCustomProfileDate.
        /// </summary>
        static void n_RegisterCustomProfileDate_Ljava_lang_String_Ljava_util_Date_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // The Java Date argument is wrapped as Java.Util.Date, not converted to a .NET
            // DateTime, so the managed overload receives the Java type.
            global::Java.Util.Date p1 = global::Java.Lang.Object.GetObject<global::Java.Util.Date> (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.RegisterCustomProfileDate (p0, p1);
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for registerCustomProfileGeolocation with only a name argument.
        /// </summary>
        static Delegate GetRegisterCustomProfileGeolocation_Ljava_lang_String_Handler ()
        {
            if (cb_registerCustomProfileGeolocation_Ljava_lang_String_ == null)
                cb_registerCustomProfileGeolocation_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegisterCustomProfileGeolocation_Ljava_lang_String_);
            return cb_registerCustomProfileGeolocation_Ljava_lang_String_;
        }

        /// <summary>
        /// Native callback for registerCustomProfileGeolocation(String).
        /// </summary>
        static void n_RegisterCustomProfileGeolocation_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.RegisterCustomProfileGeolocation (p0);
        }
#pragma warning restore 0169

#pragma warning disable 0169
        /// <summary>
        /// Handler for registerCustomProfileGeolocation(String, TuneLocation), the overload that
        /// adds a location object.
        /// </summary>
        static Delegate GetRegisterCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_Handler ()
        {
            // Caches the delegate for
            // n_RegisterCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_. The
            // Action shape is environment, receiver, then two argument handles.
            if (cb_registerCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_ == null)
                cb_registerCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_RegisterCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_);
            // Returns the cached delegate. Repeated lookups reuse the same instance once it is
            // created.
            return cb_registerCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_;
        }
#pragma warning restore 0169

    }
}
