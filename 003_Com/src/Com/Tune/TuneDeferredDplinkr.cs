// Binding of com/tune/TuneDeferredDplinkr in the generated style, missing here: the class as Com.Tune.Http.IUrlRequester names it, with no members of its own.
using System;
using Android.Runtime;

namespace Com.Tune
{
    [global::Android.Runtime.Register ("com/tune/TuneDeferredDplinkr", DoNotGenerateAcw=true)]
    public partial class TuneDeferredDplinkr : global::Java.Lang.Object {
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/tune/TuneDeferredDplinkr", ref java_class_handle);
            }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (TuneDeferredDplinkr); }
        }

        protected TuneDeferredDplinkr (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
    }
}
