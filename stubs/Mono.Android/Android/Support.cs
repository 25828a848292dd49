// Stand-in for Android.Support.V4 (ActivityCompat, ContextCompat) of Xamarin's support library: every permission the app asks for is granted.
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Android.Support.V4.App
{
	public class ActivityCompat : Java.Lang.Object
	{
		public interface IOnRequestPermissionsResultCallback : Runtime.IJavaObject
		{
			void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults);
		}

		public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) { return false; }

		/// <summary>The user grants at once; the answer arrives on the UI thread.</summary>
		public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
		{
			var results = new Permission[permissions.Length];
			activity.RunOnUiThread(() => activity.OnRequestPermissionsResult(requestCode, permissions, results));
		}
	}
}

namespace Android.Support.V4.Content
{
	public class ContextCompat : Java.Lang.Object
	{
		public static Permission CheckSelfPermission(Context context, string permission) { return Permission.Granted; }
	}
}
