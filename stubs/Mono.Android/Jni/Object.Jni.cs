// Stand-in for the JNI side of Java.Lang.Object (peer lookup, SetHandle) and the Java.Lang types the code names (Class, Enum, Number), no JVM behind them.
using System;
using System.Reflection;
using Android.Runtime;

namespace Java.Lang
{
	public partial class Object
	{
		/// <summary>
		/// The managed peer of a handle: the one already bound to it, else a new wrapper of T (for
		/// an interface, of the invoker that its Register attribute names).
		/// </summary>
		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			if (handle == IntPtr.Zero)
				return null;
			if (JNIEnv.PeerOf(handle) is T peer)
				return peer;
			Type type = typeof(T);
			if (type.IsInterface || type.IsAbstract)
			{
				RegisterAttribute register = type.GetCustomAttribute<RegisterAttribute>(false);
				string invoker = register != null && !string.IsNullOrEmpty(register.Connector) ? register.Connector : type.FullName + "Invoker";
				type = type.Assembly.GetType(invoker.Split(',')[0].Trim(), true);
			}
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
			if (ctor == null)
				throw new NotSupportedException("No (IntPtr, JniHandleOwnership) constructor on " + type.FullName);
			T value = (T)ctor.Invoke(new object[] { handle, transfer });
			JNIEnv.RegisterPeer((Object)(object)value);
			return value;
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return GetObject<T>(handle, transfer);
		}

		protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
		{
			Handle = value;
			JNIEnv.RegisterPeer(this);
		}

		public Class Class => Class.FromType(GetType());
	}

	/// <summary>
	/// A java.lang.Class: the class handle of a managed type, by its Register name.
	/// </summary>
	[Register("java/lang/Class", DoNotGenerateAcw = true)]
	public sealed class Class : Object
	{
		Class(Type type) : base(JNIEnv.FindClass(JNIEnv.JniNameOf(type)), JniHandleOwnership.DoNotTransfer)
		{
			Type = type;
		}

		public static Class FromType(Type type)
		{
			return new Class(type);
		}

		public Type Type { get; }
	}

	[Register("java/lang/Enum", DoNotGenerateAcw = true)]
	public abstract class Enum : Object
	{
		protected Enum(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}

	[Register("java/lang/Number", DoNotGenerateAcw = true)]
	public abstract class Number : Object
	{
		protected Number(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}

	[Register("java/lang/Number", DoNotGenerateAcw = true)]
	internal sealed class NumberInvoker : Number
	{
		public NumberInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}
	}
}
