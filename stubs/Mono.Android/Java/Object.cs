// Stand-in for Java.Lang.Object of Xamarin's Mono.Android: a managed peer with a handle, no JVM behind it.
using System;
using Android.Runtime;

namespace Java.Lang
{
	// Its JNI members (GetObject, SetHandle, Class) are in ../Jni/Object.Jni.cs.
	public partial class Object : IJavaObject, IDisposable
	{
		static long _NextHandle;

		public Object()
		{
			Handle = new IntPtr(System.Threading.Interlocked.Increment(ref _NextHandle));
		}

		protected Object(IntPtr javaReference, JniHandleOwnership transfer)
		{
			Handle = javaReference;
		}

		public IntPtr Handle { get; protected set; }

		protected virtual IntPtr ThresholdClass => IntPtr.Zero;

		protected virtual Type ThresholdType => GetType();

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases nothing and leaves Handle set; Xamarin's Object frees its JNI reference and
		/// clears Handle.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}
	}
}

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
		DoNotRegister = 16
	}

	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
		public string Name { get; }
		public string Signature { get; set; }
		public string Connector { get; set; }
		public bool DoNotGenerateAcw { get; set; }
		public int ApiSince { get; set; }
	}
}
