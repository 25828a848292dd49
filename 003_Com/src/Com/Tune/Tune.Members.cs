// The members of the com/tune/Tune binding that Tune.cs and Tune.Methods.cs call and neither holds, in the same generated style.
using System;
using Android.Runtime;

namespace Com.Tune
{
    public partial class Tune {
        /// <summary>
        /// JNI reference to the Java class com/tune/Tune. FindClass fills java_class_handle on the
        /// first call and returns the cached handle after that, so every method ID below is looked
        /// up against the same class reference.
        /// </summary>
        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/tune/Tune", ref java_class_handle);
            }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType mark where this binding's own dispatch stops. Each
        /// method compares the object's runtime type with ThresholdType. For a managed subclass, it
        /// calls the Java method on ThresholdClass non-virtually instead of dispatching through the
        /// Java peer.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (Tune); }
        }

        /// <summary>
        /// Wraps a Java object that already exists. GetObject uses this constructor when it meets a
        /// com.tune.Tune instance with no managed peer yet. The transfer value tells the base class
        /// whether to release the incoming reference after taking its own.
        /// </summary>
        protected Tune (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        // Metadata.xml XPath method reference: path="/api/package[@name='com.tune']/class[@name='Tune']/method[@name='getInstance' and count(parameter)=0]"
        public static unsafe global::Com.Tune.Tune Instance {
            // The connector string is empty because this is a static Java accessor. A static
            // method cannot be overridden from a managed subclass, so no callback handler is
            // needed.
            [Register ("getInstance", "()Lcom/tune/Tune;", "")]
            get {
                // The static method ID is looked up once and kept for later calls. The descriptor
                // ()Lcom/tune/Tune; means no arguments and a com.tune.Tune result.
                if (id_getInstance == IntPtr.Zero)
                    id_getInstance = JNIEnv.GetStaticMethodID (class_ref, "getInstance", "()Lcom/tune/Tune;");
                try {
                    // TransferLocalRef hands the local reference returned by the call to
                    // GetObject. GetObject reuses the managed peer registered for that Java
                    // object, or builds one through the protected constructor, and then releases
                    // the local reference, so repeated reads of Instance do not use up local
                    // reference slots.
                    return global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (JNIEnv.CallStaticObjectMethod (class_ref, id_getInstance), JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
        }

#pragma warning disable 0169
        /// <summary>
        /// Native entry point with the JNI shape (environment, receiver, arguments) for the Java
        /// side of registerCustomProfileGeolocation(String, TuneLocation). Nothing in managed code
        /// calls it by name, which is why the unused-member warning is switched off around it.
        /// </summary>
        static void n_RegisterCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            // The receiver and both arguments use DoNotTransfer because the JVM owns these
            // references for the length of the callback. The wrappers made here must not delete
            // them.
            global::Com.Tune.Tune __this = global::Java.Lang.Object.GetObject<global::Com.Tune.Tune> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Com.Tune.TuneLocation p1 = global::Java.Lang.Object.GetObject<global::Com.Tune.TuneLocation> (native_p1, JniHandleOwnership.DoNotTransfer);
            // Calling the virtual method lets a managed override run. The base implementation
            // sends the call back to Java non-virtually, so this entry point is not reached again
            // for the same call.
            __this.RegisterCustomProfileGeolocation (p0, p1);
        }
#pragma warning restore 0169

        /// <summary>
        /// Java descriptor (String, String, JSONObject, boolean) returning void. The method is
        /// protected, so only Tune and its subclasses can call or override it from managed code.
        /// </summary>
        [Register ("addEventToQueue", "(Ljava/lang/String;Ljava/lang/String;Lorg/json/JSONObject;Z)V", "GetAddEventToQueue_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_ZHandler")]
        protected virtual unsafe void AddEventToQueue (string p0, string p1, global::Org.Json.JSONObject p2, bool p3)
        {
            // The method ID is cached in a static field on first use. The cached ID is used only
            // on the virtual path; the non-virtual path below looks its ID up on each call.
            if (id_addEventToQueue_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_Z == IntPtr.Zero)
                id_addEventToQueue_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_Z = JNIEnv.GetMethodID (class_ref, "addEventToQueue", "(Ljava/lang/String;Ljava/lang/String;Lorg/json/JSONObject;Z)V");
            // Each managed string becomes a new Java string local reference, and the finally block
            // deletes it. A thread's local reference table has limited room, so leaving these out
            // would leak two slots per call.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                // Four stack-allocated JValue slots, one per Java parameter in descriptor order.
                // They disappear with the stack frame and need no freeing.
                JValue* __args = stackalloc JValue [4];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (native_p1);
                // The JSONObject goes across as its Java handle. Its wrapper keeps ownership, so
                // no reference is deleted for it in the finally block.
                __args [2] = new JValue (p2);
                // The bool is stored as a jboolean, matching the trailing Z in the descriptor.
                __args [3] = new JValue (p3);

                // When the object is exactly a Tune wrapper, a normal virtual call lets Java
                // dispatch to whatever the Java object overrides. When it is a managed subclass,
                // its Java peer would route the call back into the managed override and loop. So
                // the call goes non-virtually to com.tune.Tune's own implementation, looking the
                // method ID up against ThresholdClass each time.
                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_addEventToQueue_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_Z, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "addEventToQueue", "(Ljava/lang/String;Ljava/lang/String;Lorg/json/JSONObject;Z)V"), __args);
            } finally {
                // These deletes run whether the Java call returns or throws, so both argument
                // strings are released in every case.
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
            }
        }

        /// <summary>
        /// Only the listener's Java handle crosses to Java, so the object passed must have a Java
        /// peer. With no string argument, nothing is created for the call and the finally block has
        /// nothing to release.
        /// </summary>
        [Register ("checkForDeferredDeeplink", "(Lcom/tune/TuneDeeplinkListener;)V", "GetCheckForDeferredDeeplink_Lcom_tune_TuneDeeplinkListener_Handler")]
        public virtual unsafe void CheckForDeferredDeeplink (global::Com.Tune.ITuneDeeplinkListener p0)
        {
            if (id_checkForDeferredDeeplink_Lcom_tune_TuneDeeplinkListener_ == IntPtr.Zero)
                id_checkForDeferredDeeplink_Lcom_tune_TuneDeeplinkListener_ = JNIEnv.GetMethodID (class_ref, "checkForDeferredDeeplink", "(Lcom/tune/TuneDeeplinkListener;)V");
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (p0);

                // Same virtual or non-virtual choice as in AddEventToQueue. A plain Tune wrapper
                // uses the cached ID, and a managed subclass goes non-virtually through
                // ThresholdClass.
                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_checkForDeferredDeeplink_Lcom_tune_TuneDeeplinkListener_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "checkForDeferredDeeplink", "(Lcom/tune/TuneDeeplinkListener;)V"), __args);
            } finally {
            }
        }

        /// <summary>
        /// One String argument and a void result. The argument follows the usual create, pass,
        /// delete cycle around the Java call.
        /// </summary>
        [Register ("clearCustomProfileVariable", "(Ljava/lang/String;)V", "GetClearCustomProfileVariable_Ljava_lang_String_Handler")]
        public virtual unsafe void ClearCustomProfileVariable (string p0)
        {
            if (id_clearCustomProfileVariable_Ljava_lang_String_ == IntPtr.Zero)
                id_clearCustomProfileVariable_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "clearCustomProfileVariable", "(Ljava/lang/String;)V");
            // The Java string is created before the try so the finally block always has a
            // reference to delete, even if the call throws.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_clearCustomProfileVariable_Ljava_lang_String_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearCustomProfileVariable", "(Ljava/lang/String;)V"), __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        /// <summary>
        /// Returns a java.util.Date wrapper rather than a managed DateTime. Any conversion is left
        /// to the caller.
        /// </summary>
        [Register ("getCustomProfileDate", "(Ljava/lang/String;)Ljava/util/Date;", "GetGetCustomProfileDate_Ljava_lang_String_Handler")]
        public virtual unsafe global::Java.Util.Date GetCustomProfileDate (string p0)
        {
            if (id_getCustomProfileDate_Ljava_lang_String_ == IntPtr.Zero)
                id_getCustomProfileDate_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getCustomProfileDate", "(Ljava/lang/String;)Ljava/util/Date;");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);

                // Both branches return from inside the try. The finally block still runs after the
                // result has been wrapped, so the argument string is deleted only once GetObject
                // has taken its own hold on the returned object.
                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    return global::Java.Lang.Object.GetObject<global::Java.Util.Date> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getCustomProfileDate_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
                else
                    return global::Java.Lang.Object.GetObject<global::Java.Util.Date> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCustomProfileDate", "(Ljava/lang/String;)Ljava/util/Date;"), __args), JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        /// <summary>
        /// The result is a TuneLocation wrapper that GetObject builds, or reuses, from the local
        /// reference the Java call returned. TransferLocalRef then releases that local reference.
        /// </summary>
        [Register ("getCustomProfileGeolocation", "(Ljava/lang/String;)Lcom/tune/TuneLocation;", "GetGetCustomProfileGeolocation_Ljava_lang_String_Handler")]
        public virtual unsafe global::Com.Tune.TuneLocation GetCustomProfileGeolocation (string p0)
        {
            if (id_getCustomProfileGeolocation_Ljava_lang_String_ == IntPtr.Zero)
                id_getCustomProfileGeolocation_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getCustomProfileGeolocation", "(Ljava/lang/String;)Lcom/tune/TuneLocation;");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    return global::Java.Lang.Object.GetObject<global::Com.Tune.TuneLocation> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getCustomProfileGeolocation_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
                else
                    return global::Java.Lang.Object.GetObject<global::Com.Tune.TuneLocation> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCustomProfileGeolocation", "(Ljava/lang/String;)Lcom/tune/TuneLocation;"), __args), JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        /// <summary>
        /// The Java result type is java.lang.Number, so the caller gets a Number wrapper. The
        /// caller picks the numeric form itself, for example through IntValue or DoubleValue.
        /// </summary>
        [Register ("getCustomProfileNumber", "(Ljava/lang/String;)Ljava/lang/Number;", "GetGetCustomProfileNumber_Ljava_lang_String_Handler")]
        public virtual unsafe global::Java.Lang.Number GetCustomProfileNumber (string p0)
        {
            if (id_getCustomProfileNumber_Ljava_lang_String_ == IntPtr.Zero)
                id_getCustomProfileNumber_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getCustomProfileNumber", "(Ljava/lang/String;)Ljava/lang/Number;");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    return global::Java.Lang.Object.GetObject<global::Java.Lang.Number> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getCustomProfileNumber_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
                else
                    return global::Java.Lang.Object.GetObject<global::Java.Lang.Number> (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCustomProfileNumber", "(Ljava/lang/String;)Ljava/lang/Number;"), __args), JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        /// <summary>
        /// JNIEnv.GetString copies the Java string result into a managed string. With
        /// TransferLocalRef it then deletes the returned local reference, so only the argument
        /// string is left for the finally block.
        /// </summary>
        [Register ("getCustomProfileString", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetCustomProfileString_Ljava_lang_String_Handler")]
        public virtual unsafe string GetCustomProfileString (string p0)
        {
            if (id_getCustomProfileString_Ljava_lang_String_ == IntPtr.Zero)
                id_getCustomProfileString_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getCustomProfileString", "(Ljava/lang/String;)Ljava/lang/String;");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getCustomProfileString_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
                else
                    return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getCustomProfileString", "(Ljava/lang/String;)Ljava/lang/String;"), __args), JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        /// <summary>
        /// Same String-in, String-out pattern as GetCustomProfileString, with its own cached method
        /// ID and descriptor.
        /// </summary>
        [Register ("getValueForHookById", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetValueForHookById_Ljava_lang_String_Handler")]
        public virtual unsafe string GetValueForHookById (string p0)
        {
            if (id_getValueForHookById_Ljava_lang_String_ == IntPtr.Zero)
                id_getValueForHookById_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getValueForHookById", "(Ljava/lang/String;)Ljava/lang/String;");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    return JNIEnv.GetString (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getValueForHookById_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
                else
                    return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "getValueForHookById", "(Ljava/lang/String;)Ljava/lang/String;"), __args), JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        /// <summary>
        /// Protected, like AddEventToQueue and MakeRequest. Its two String arguments are each
        /// created before the try and deleted after it.
        /// </summary>
        [Register ("initAll", "(Ljava/lang/String;Ljava/lang/String;)V", "GetInitAll_Ljava_lang_String_Ljava_lang_String_Handler")]
        protected virtual unsafe void InitAll (string p0, string p1)
        {
            if (id_initAll_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_initAll_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "initAll", "(Ljava/lang/String;Ljava/lang/String;)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                // Two slots, matching the two String parameters in the descriptor.
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (native_p1);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_initAll_Ljava_lang_String_Ljava_lang_String_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "initAll", "(Ljava/lang/String;Ljava/lang/String;)V"), __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
            }
        }

        /// <summary>
        /// The descriptor ends in Z, so the Java method returns a boolean. CallBooleanMethod hands
        /// it back as a managed bool directly, with no reference to release.
        /// </summary>
        [Register ("makeRequest", "(Ljava/lang/String;Ljava/lang/String;Lorg/json/JSONObject;)Z", "GetMakeRequest_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_Handler")]
        protected virtual unsafe bool MakeRequest (string p0, string p1, global::Org.Json.JSONObject p2)
        {
            if (id_makeRequest_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_ == IntPtr.Zero)
                id_makeRequest_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_ = JNIEnv.GetMethodID (class_ref, "makeRequest", "(Ljava/lang/String;Ljava/lang/String;Lorg/json/JSONObject;)Z");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                JValue* __args = stackalloc JValue [3];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (native_p1);
                // The JSONObject is passed by handle and stays owned by its wrapper. Only the two
                // strings are deleted afterwards.
                __args [2] = new JValue (p2);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_makeRequest_Ljava_lang_String_Ljava_lang_String_Lorg_json_JSONObject_, __args);
                else
                    return JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "makeRequest", "(Ljava/lang/String;Ljava/lang/String;Lorg/json/JSONObject;)Z"), __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
            }
        }

        /// <summary>
        /// measureEvent has three Java overloads: a TuneEvent object, an int (I) and a String. Each
        /// has its own descriptor and its own cached method ID, because JNI identifies a method by
        /// name and descriptor together. C# overload resolution on the argument type picks the
        /// matching wrapper.
        /// </summary>
        [Register ("measureEvent", "(Lcom/tune/TuneEvent;)V", "GetMeasureEvent_Lcom_tune_TuneEvent_Handler")]
        public virtual unsafe void MeasureEvent (global::Com.Tune.TuneEvent p0)
        {
            if (id_measureEvent_Lcom_tune_TuneEvent_ == IntPtr.Zero)
                id_measureEvent_Lcom_tune_TuneEvent_ = JNIEnv.GetMethodID (class_ref, "measureEvent", "(Lcom/tune/TuneEvent;)V");
            try {
                JValue* __args = stackalloc JValue [1];
                // The TuneEvent goes across by its Java handle, so nothing is created here and
                // nothing needs deleting afterwards.
                __args [0] = new JValue (p0);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_measureEvent_Lcom_tune_TuneEvent_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measureEvent", "(Lcom/tune/TuneEvent;)V"), __args);
            } finally {
            }
        }

        /// <summary>
        /// The int travels by value inside the JValue, so this overload creates and releases
        /// nothing.
        /// </summary>
        [Register ("measureEvent", "(I)V", "GetMeasureEvent_IHandler")]
        public virtual unsafe void MeasureEvent (int p0)
        {
            if (id_measureEvent_I == IntPtr.Zero)
                id_measureEvent_I = JNIEnv.GetMethodID (class_ref, "measureEvent", "(I)V");
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (p0);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_measureEvent_I, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measureEvent", "(I)V"), __args);
            } finally {
            }
        }

        /// <summary>
        /// Of the three overloads, only the String one allocates a Java object for its argument, so
        /// it is the only one with work in its finally block.
        /// </summary>
        [Register ("measureEvent", "(Ljava/lang/String;)V", "GetMeasureEvent_Ljava_lang_String_Handler")]
        public virtual unsafe void MeasureEvent (string p0)
        {
            if (id_measureEvent_Ljava_lang_String_ == IntPtr.Zero)
                id_measureEvent_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "measureEvent", "(Ljava/lang/String;)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_measureEvent_Ljava_lang_String_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "measureEvent", "(Ljava/lang/String;)V"), __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        /// <summary>
        /// Takes a callback interface whose Java handle is passed. The object given must therefore
        /// have a Java peer for Java to call it later.
        /// </summary>
        [Register ("onFirstPlaylistDownloaded", "(Lcom/tune/ma/model/TuneCallback;)V", "GetOnFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_Handler")]
        public virtual unsafe void OnFirstPlaylistDownloaded (global::Com.Tune.MA.Model.ITuneCallback p0)
        {
            if (id_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_ == IntPtr.Zero)
                id_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_ = JNIEnv.GetMethodID (class_ref, "onFirstPlaylistDownloaded", "(Lcom/tune/ma/model/TuneCallback;)V");
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (p0);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onFirstPlaylistDownloaded", "(Lcom/tune/ma/model/TuneCallback;)V"), __args);
            } finally {
            }
        }

        /// <summary>
        /// Adds a long parameter, written J in the descriptor and carried as a jlong. Its method ID
        /// field is kept separate from the one-argument overload's.
        /// </summary>
        [Register ("onFirstPlaylistDownloaded", "(Lcom/tune/ma/model/TuneCallback;J)V", "GetOnFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_JHandler")]
        public virtual unsafe void OnFirstPlaylistDownloaded (global::Com.Tune.MA.Model.ITuneCallback p0, long p1)
        {
            if (id_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_J == IntPtr.Zero)
                id_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_J = JNIEnv.GetMethodID (class_ref, "onFirstPlaylistDownloaded", "(Lcom/tune/ma/model/TuneCallback;J)V");
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (p0);
                __args [1] = new JValue (p1);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onFirstPlaylistDownloaded_Lcom_tune_ma_model_TuneCallback_J, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onFirstPlaylistDownloaded", "(Lcom/tune/ma/model/TuneCallback;J)V"), __args);
            } finally {
            }
        }

        /// <summary>
        /// Same callback-by-handle shape as OnFirstPlaylistDownloaded: one object argument, void
        /// result, nothing to release.
        /// </summary>
        [Register ("onPowerHooksChanged", "(Lcom/tune/ma/model/TuneCallback;)V", "GetOnPowerHooksChanged_Lcom_tune_ma_model_TuneCallback_Handler")]
        public virtual unsafe void OnPowerHooksChanged (global::Com.Tune.MA.Model.ITuneCallback p0)
        {
            if (id_onPowerHooksChanged_Lcom_tune_ma_model_TuneCallback_ == IntPtr.Zero)
                id_onPowerHooksChanged_Lcom_tune_ma_model_TuneCallback_ = JNIEnv.GetMethodID (class_ref, "onPowerHooksChanged", "(Lcom/tune/ma/model/TuneCallback;)V");
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (p0);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onPowerHooksChanged_Lcom_tune_ma_model_TuneCallback_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onPowerHooksChanged", "(Lcom/tune/ma/model/TuneCallback;)V"), __args);
            } finally {
            }
        }

        /// <summary>
        /// First of the RegisterCustomProfileDate overloads. It takes only a String, which is
        /// created as a Java string and deleted after the call.
        /// </summary>
        [Register ("registerCustomProfileDate", "(Ljava/lang/String;)V", "GetRegisterCustomProfileDate_Ljava_lang_String_Handler")]
        public virtual unsafe void RegisterCustomProfileDate (string p0)
        {
            if (id_registerCustomProfileDate_Ljava_lang_String_ == IntPtr.Zero)
                id_registerCustomProfileDate_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "registerCustomProfileDate", "(Ljava/lang/String;)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_registerCustomProfileDate_Ljava_lang_String_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "registerCustomProfileDate", "(Ljava/lang/String;)V"), __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        /// <summary>
        /// Adds a java.util.Date passed by handle. Only the String is released afterwards, since
        /// the Date stays with the caller's wrapper.
        /// </summary>
        [Register ("registerCustomProfileDate", "(Ljava/lang/String;Ljava/util/Date;)V", "GetRegisterCustomProfileDate_Ljava_lang_String_Ljava_util_Date_Handler")]
        public virtual unsafe void RegisterCustomProfileDate (string p0, global::Java.Util.Date p1)
        {
            if (id_registerCustomProfileDate_Ljava_lang_String_Ljava_util_Date_ == IntPtr.Zero)
                id_registerCustomProfileDate_Ljava_lang_String_Ljava_util_Date_ = JNIEnv.GetMethodID (class_ref, "registerCustomProfileDate", "(Ljava/lang/String;Ljava/util/Date;)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (p1);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_registerCustomProfileDate_Ljava_lang_String_Ljava_util_Date_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "registerCustomProfileDate", "(Ljava/lang/String;Ljava/util/Date;)V"), __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        /// <summary>
        /// Single-String overload of registerCustomProfileGeolocation. It has its own descriptor
        /// and cached ID, separate from the two-argument form that the native entry point earlier
        /// in this class serves.
        /// </summary>
        [Register ("registerCustomProfileGeolocation", "(Ljava/lang/String;)V", "GetRegisterCustomProfileGeolocation_Ljava_lang_String_Handler")]
        public virtual unsafe void RegisterCustomProfileGeolocation (string p0)
        {
            if (id_registerCustomProfileGeolocation_Ljava_lang_String_ == IntPtr.Zero)
                id_registerCustomProfileGeolocation_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "registerCustomProfileGeolocation", "(Ljava/lang/String;)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [1];
                __args [0] = new JValue (native_p0);

                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_registerCustomProfileGeolocation_Ljava_lang_String_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "registerCustomProfileGeolocation", "(Ljava/lang/String;)V"), __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        /// <summary>
        /// The two-argument overload is the one the native entry point earlier in this class
        /// forwards to. Java calls on a managed subclass's peer therefore arrive here, or at an
        /// override of this method.
        /// </summary>
        [Register ("registerCustomProfileGeolocation", "(Ljava/lang/String;Lcom/tune/TuneLocation;)V", "GetRegisterCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_Handler")]
        public virtual unsafe void RegisterCustomProfileGeolocation (string p0, global::Com.Tune.TuneLocation p1)
        {
            if (id_registerCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_ == IntPtr.Zero)
                id_registerCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_ = JNIEnv.GetMethodID (class_ref, "registerCustomProfileGeolocation", "(Ljava/lang/String;Lcom/tune/TuneLocation;)V");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            try {
                JValue* __args = stackalloc JValue [2];
                __args [0] = new JValue (native_p0);
                __args [1] = new JValue (p1);

                // For a managed subclass, this non-virtual path runs com.tune.Tune's Java
                // implementation directly. It does not dispatch back through the Java peer into
                // the native entry point, which would otherwise call this method again without
                // end.
                if (((global::Java.Lang.Object) this).GetType () == ThresholdType)
                    JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_registerCustomProfileGeolocation_Ljava_lang_String_Lcom_tune_TuneLocation_, __args);
                else
                    JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "registerCustomProfileGeolocation", "(Ljava/lang/String;Lcom/tune/TuneLocation;)V"), __args);
            } finally {
                // Only the name string is deleted. The TuneLocation argument stays owned by its
                // wrapper.
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }
    }
}
