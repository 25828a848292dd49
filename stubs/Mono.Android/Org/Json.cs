// Stand-in for Org.Json.JSONObject of Xamarin's Mono.Android: a peer that the analytics binding passes along.
using System;
using Android.Runtime;

namespace Org.Json
{
	public class JSONObject : Java.Lang.Object
	{
		public JSONObject() { }

		protected JSONObject(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}
}
