// Stand-in for Android.OS of Xamarin's Mono.Android: a Bundle as a plain key/value map and the system clock.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> _Values = new Dictionary<string, object>();

		public void PutString(string key, string value) { _Values[key] = value; }

		public void PutDouble(string key, double value) { _Values[key] = value; }

		public string GetString(string key) { return _Values.TryGetValue(key, out var v) ? v as string : null; }

		public void PutStringArrayList(string key, IList<string> value) { _Values[key] = value == null ? null : new List<string>(value); }

		public IList<string> GetStringArrayList(string key) { return _Values.TryGetValue(key, out var v) ? v as IList<string> : null; }

		public ICollection<string> KeySet() { return _Values.Keys; }
	}

	public static class SystemClock
	{
		static readonly Stopwatch _SinceStart = Stopwatch.StartNew();

		/// <summary>Milliseconds since this process started (the stand-in's boot).</summary>
		public static long ElapsedRealtime() { return _SinceStart.ElapsedMilliseconds; }
	}
}
