using Android.App;
using Android.Content.PM;
using Kraken.Android;

namespace CS.Android
{
	/// <summary>
	/// The launcher activity: starts the game and answers the engine's questions from the app's
	/// Android resources.
	/// </summary>
	[Activity(Label = "@string/app_name", MainLauncher = true, Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.SensorLandscape)]
	public class MainActivity : KrakenActivity
	{
		public MainActivity() : base(typeof(Game), true)
		{
		}

		public override int GetMainContentView() => Resource.Layout.Main;
		public override int GetMainContentViewId() => Resource.Id.MainContent;
		public override int GetGameContentView() => Resource.Layout.Main;
		public override int GetGameSplash() => Resource.Id.Splash;
		public override int GetGameIcon() => Resource.Drawable.icon;
		public override int GetNotificationIcon() => Resource.Drawable.notification_icon;
		public override string GetActivityStartAction() => GetString(Resource.String.start_action);

		/// <summary>
		/// The licence key is left empty, so no purchase passes the key check.
		/// </summary>
		public override string[] GetLicenseParts() => new string[0];
		public override int[] GetLicenseOrder() => new int[0];

		protected override string GetPermissionTitle(string permission) => GetString(Resource.String.permission_accounts_title);
		protected override string GetPermissionDescription(string permission) => GetString(Resource.String.permission_accounts_description);
	}
}
