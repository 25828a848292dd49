// Stand-in for Android.Net.Uri of Xamarin's Mono.Android.
namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string _Text;

		Uri(string text) { _Text = text; }

		public static Uri Parse(string uriString) { return new Uri(uriString); }

		public override string ToString() { return _Text; }
	}
}
