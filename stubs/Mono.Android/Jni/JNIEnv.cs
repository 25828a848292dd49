// Stand-in for the JNI runtime of Xamarin's Mono.Android (JNIEnv, JValue, JNINativeWrapper, TypeManager, JavaDictionary): handles and ids, no JVM behind them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
	public struct JValue
	{
		[System.Runtime.InteropServices.FieldOffset(0)] bool z;
		[System.Runtime.InteropServices.FieldOffset(0)] int i;
		[System.Runtime.InteropServices.FieldOffset(0)] long j;
		[System.Runtime.InteropServices.FieldOffset(0)] IntPtr l;

		public JValue(bool value) : this() { z = value; }
		public JValue(int value) : this() { i = value; }
		public JValue(long value) : this() { j = value; }
		public JValue(IntPtr value) : this() { l = value; }
		public JValue(IJavaObject value) : this() { l = value == null ? IntPtr.Zero : value.Handle; }
	}

	/// <summary>
	/// The JNI calls of the binding without a JVM: classes, objects and strings are entries in a
	/// handle table, method and field ids are numbers kept per class, name and signature. A call
	/// returns its type's default; a call that returns an object (other than a string) returns a
	/// new handle of the class its signature names, and a static object field keeps one object.
	/// </summary>
	public static class JNIEnv
	{
		internal sealed class Entry
		{
			public string Class;
			public object Value;
			public WeakReference<Java.Lang.Object> Peer;
		}

		sealed class Member
		{
			public string Signature;
			public Entry Field;
		}

		static readonly object _Lock = new object();
		// Starts far above the counter of Java.Lang.Object's own constructor, so the two never meet.
		static long _NextHandle = 1L << 40;
		static readonly Dictionary<IntPtr, Entry> _Handles = new Dictionary<IntPtr, Entry>();
		static readonly Dictionary<string, IntPtr> _Classes = new Dictionary<string, IntPtr>();
		static readonly Dictionary<string, IntPtr> _MemberIds = new Dictionary<string, IntPtr>();
		static readonly Dictionary<IntPtr, Member> _Members = new Dictionary<IntPtr, Member>();

		static IntPtr NewHandle(Entry entry)
		{
			lock (_Lock)
			{
				IntPtr handle = new IntPtr(++_NextHandle);
				_Handles[handle] = entry;
				return handle;
			}
		}

		internal static Entry EntryOf(IntPtr handle)
		{
			lock (_Lock)
			{
				_Handles.TryGetValue(handle, out Entry entry);
				return entry;
			}
		}

		internal static IntPtr NewObject(string jniClassName, object value = null)
		{
			return NewHandle(new Entry { Class = jniClassName, Value = value });
		}

		internal static void RegisterPeer(Java.Lang.Object peer)
		{
			Entry entry = EntryOf(peer.Handle);
			if (entry != null)
				entry.Peer = new WeakReference<Java.Lang.Object>(peer);
		}

		internal static Java.Lang.Object PeerOf(IntPtr handle)
		{
			Entry entry = EntryOf(handle);
			return entry != null && entry.Peer != null && entry.Peer.TryGetTarget(out Java.Lang.Object peer) ? peer : null;
		}

		internal static string JniNameOf(Type type)
		{
			RegisterAttribute register = type.GetCustomAttribute<RegisterAttribute>(false);
			return register != null ? register.Name : type.FullName.Replace('.', '/');
		}

		// Classes

		public static IntPtr FindClass(string classname)
		{
			lock (_Lock)
			{
				if (!_Classes.TryGetValue(classname, out IntPtr handle))
					_Classes[classname] = handle = NewHandle(new Entry { Class = "java/lang/Class", Value = classname });
				return handle;
			}
		}

		public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle)
		{
			if (cachedJniClassHandle == IntPtr.Zero)
				cachedJniClassHandle = FindClass(classname);
			return cachedJniClassHandle;
		}

		public static IntPtr GetObjectClass(IntPtr jobject)
		{
			Entry entry = EntryOf(jobject);
			return NewGlobalRef(FindClass(entry != null ? entry.Class : "java/lang/Object"));
		}

		public static string GetClassNameFromInstance(IntPtr jobject)
		{
			Entry entry = EntryOf(jobject);
			return (entry != null ? entry.Class : "java/lang/Object").Replace('/', '.');
		}

		/// <summary>
		/// The stand-in knows no class hierarchy, so every object counts as an instance of any
		/// class.
		/// </summary>
		public static bool IsInstanceOf(IntPtr obj, IntPtr clazz)
		{
			return obj != IntPtr.Zero && clazz != IntPtr.Zero;
		}

		// References

		public static IntPtr NewGlobalRef(IntPtr jobject)
		{
			Entry entry = EntryOf(jobject);
			return entry == null ? jobject : NewHandle(entry);
		}

		public static void DeleteLocalRef(IntPtr jobject)
		{
			DeleteRef(jobject);
		}

		public static void DeleteGlobalRef(IntPtr jobject)
		{
			DeleteRef(jobject);
		}

		static void DeleteRef(IntPtr jobject)
		{
			lock (_Lock)
			{
				// A class keeps the handle that FindClass gave out.
				if (_Handles.TryGetValue(jobject, out Entry entry) && !(entry.Class == "java/lang/Class" && _Classes.ContainsValue(jobject)))
					_Handles.Remove(jobject);
			}
		}

		public static IntPtr ToLocalJniHandle(IJavaObject value)
		{
			return value == null ? IntPtr.Zero : NewGlobalRef(value.Handle);
		}

		// Strings and arrays

		public static IntPtr NewString(string text)
		{
			return text == null ? IntPtr.Zero : NewObject("java/lang/String", text);
		}

		public static string GetString(IntPtr value, JniHandleOwnership transfer)
		{
			Entry entry = EntryOf(value);
			if (transfer != JniHandleOwnership.DoNotTransfer)
				DeleteRef(value);
			return entry == null ? null : entry.Value as string;
		}

		public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
		{
			if (array_ptr == IntPtr.Zero)
				return null;
			Entry entry = EntryOf(array_ptr);
			if (transfer != JniHandleOwnership.DoNotTransfer)
				DeleteRef(array_ptr);
			return entry != null && entry.Value is Array values ? values : Array.CreateInstance(element_type, 0);
		}

		// Method and field ids

		static IntPtr MemberId(IntPtr jclass, string name, string sig, bool isStatic)
		{
			Entry entry = EntryOf(jclass);
			string className = entry != null ? entry.Value as string : null;
			string key = (isStatic ? "static " : "") + className + "." + name + sig;
			lock (_Lock)
			{
				if (!_MemberIds.TryGetValue(key, out IntPtr id))
				{
					_MemberIds[key] = id = new IntPtr(++_NextHandle);
					_Members[id] = new Member { Signature = sig };
				}
				return id;
			}
		}

		public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
		{
			return MemberId(kls, name, signature, false);
		}

		public static IntPtr GetStaticMethodID(IntPtr jclass, string name, string sig)
		{
			return MemberId(jclass, name, sig, true);
		}

		public static IntPtr GetStaticFieldID(IntPtr jclass, string name, string sig)
		{
			return MemberId(jclass, name, sig, true);
		}

		static Member MemberOf(IntPtr id)
		{
			lock (_Lock)
			{
				_Members.TryGetValue(id, out Member member);
				return member;
			}
		}

		/// <summary>
		/// The object a call returns: none for a string (its default is null), else a new handle
		/// of the class or array type after the signature's ')'.
		/// </summary>
		static IntPtr ReturnObject(IntPtr jmethod)
		{
			Member member = MemberOf(jmethod);
			if (member == null)
				return IntPtr.Zero;
			string type = member.Signature.Substring(member.Signature.IndexOf(')') + 1);
			if (type == "Ljava/lang/String;")
				return IntPtr.Zero;
			return NewObject(type.StartsWith("L") ? type.Substring(1, type.Length - 2) : type);
		}

		public static IntPtr GetStaticObjectField(IntPtr jclass, IntPtr jfieldID)
		{
			Member member = MemberOf(jfieldID);
			if (member == null)
				return IntPtr.Zero;
			lock (_Lock)
			{
				if (member.Field == null)
					member.Field = new Entry { Class = member.Signature.Substring(1, member.Signature.Length - 2) };
			}
			return NewHandle(member.Field);
		}

		// Calls

		public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) { }
		public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { }
		public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { }
		public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { }
		public static unsafe void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { }
		public static void CallStaticVoidMethod(IntPtr jclass, IntPtr jmethod) { }

		public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod) { return false; }
		public static unsafe bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return false; }
		public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return false; }
		public static unsafe bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { return false; }

		public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) { return ReturnObject(jmethod); }
		public static unsafe IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { return ReturnObject(jmethod); }
		public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) { return ReturnObject(jmethod); }
		public static unsafe IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { return ReturnObject(jmethod); }
		public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod) { return ReturnObject(jmethod); }
		public static unsafe IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) { return ReturnObject(jmethod); }

		// Instances

		public static IntPtr StartCreateInstance(string jniClassName, string signature, params JValue[] constructorParameters)
		{
			return NewObject(jniClassName);
		}

		public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, params JValue[] constructorParameters)
		{
			return NewObject(JniNameOf(type));
		}

		public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters)
		{
			Entry entry = EntryOf(jclass);
			return NewObject(entry != null ? entry.Value as string : "java/lang/Object");
		}

		/// <summary>
		/// The second step runs the Java constructor; with no JVM there is none to run.
		/// </summary>
		public static void FinishCreateInstance(IntPtr instance, string signature, params JValue[] constructorParameters) { }
		public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) { }
	}

	public static class JNINativeWrapper
	{
		/// <summary>
		/// With no JVM to call back, the delegate is handed back as it is.
		/// </summary>
		public static Delegate CreateDelegate(Delegate dlg)
		{
			return dlg;
		}
	}

	public static class TypeManager
	{
		static readonly Dictionary<string, Converter<string, Type>> _Packages = new Dictionary<string, Converter<string, Type>>();

		public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
		{
			lock (_Packages)
			{
				for (int i = 0; i < packages.Length; i++)
					_Packages[packages[i]] = lookups[i];
			}
		}

		/// <summary>
		/// Finds the "java/name:Managed.Name" entry of a Java name; a '/' in the managed part
		/// marks a nested type.
		/// </summary>
		public static string LookupTypeMapping(string[] mappings, string javaType)
		{
			string prefix = javaType + ":";
			string mapping = mappings.FirstOrDefault(m => m.StartsWith(prefix, StringComparison.Ordinal));
			return mapping == null ? null : mapping.Substring(prefix.Length).Replace('/', '+');
		}
	}

	/// <summary>
	/// A java.util.Map as the binding hands it across: a handle whose value is a copy of the
	/// managed dictionary.
	/// </summary>
	public static class JavaDictionary<K, V>
	{
		public static IDictionary<K, V> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle == IntPtr.Zero)
				return null;
			JNIEnv.Entry entry = JNIEnv.EntryOf(handle);
			if (transfer != JniHandleOwnership.DoNotTransfer)
				JNIEnv.DeleteLocalRef(handle);
			return entry != null && entry.Value is IDictionary<K, V> map ? map : new Dictionary<K, V>();
		}

		public static IntPtr ToLocalJniHandle(IDictionary<K, V> dictionary)
		{
			return dictionary == null ? IntPtr.Zero : JNIEnv.NewObject("java/util/HashMap", new Dictionary<K, V>(dictionary));
		}
	}
}
