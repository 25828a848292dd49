// Stand-in for Java.Lang.Class and Java.Lang.ICloneable of Xamarin's Mono.Android.
using System;

namespace Java.Lang
{
	public sealed class Class : Object
	{
		public Class(Type type) { Type = type; }

		/// <summary>The managed type the class stands for.</summary>
		public Type Type { get; }

		public string Name => Type.FullName;
	}

	public interface ICloneable : Android.Runtime.IJavaObject
	{
	}
}
