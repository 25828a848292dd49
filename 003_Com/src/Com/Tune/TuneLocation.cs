// Binding of com/tune/TuneLocation in the generated style, missing here: the class as Tune's custom profile geolocation calls names it, with no members of its own.
using System;
using Android.Runtime;

namespace Com.Tune
{
    [global::Android.Runtime.Register ("com/tune/TuneLocation", DoNotGenerateAcw=true)]
    public partial class TuneLocation : global::Java.Lang.Object {
        internal static IntPtr java_class_handle;
        internal static IntPtr class_ref {
            get {
                return JNIEnv.FindClass ("com/tune/TuneLocation", ref java_class_handle);
            }
        }

        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType {
            get { return typeof (TuneLocation); }
        }

        protected TuneLocation (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
    }
}
