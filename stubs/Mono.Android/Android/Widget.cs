// Stand-in for Android.Widget.Toast of Xamarin's Mono.Android: a shown toast goes to the host as a line of text.
using System;
using Android.Content;

namespace Android.Widget
{
	public enum ToastLength
	{
		Short = 0,
		Long = 1
	}

	public class Toast : Java.Lang.Object
	{
		readonly string _Text;

		Toast(string text) { _Text = text; }

		public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast(text); }

		public void Show() { App.Activity.Show("toast: " + _Text); }
	}
}
