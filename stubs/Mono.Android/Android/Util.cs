// Stand-in for Android.Util of Xamarin's Mono.Android: the log writes to standard error.
using System;

namespace Android.Util
{
	public static class Log
	{
		static int Write(string level, string tag, string msg)
		{
			Console.Error.WriteLine(level + "/" + tag + ": " + msg);
			// Always returns 0, where Android returns the number of bytes written.
			return 0;
		}

		public static int Error(string tag, string msg) { return Write("E", tag, msg); }

		public static int Warn(string tag, string msg) { return Write("W", tag, msg); }

		public static int Info(string tag, string msg) { return Write("I", tag, msg); }
	}

	public interface IAttributeSet
	{
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels;
		public int HeightPixels;
	}
}
