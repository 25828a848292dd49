// Stand-in for the Android system's part in running the app: reads the manifest, creates the launcher
// activity, calls its lifecycle, gives its game view a surface and size, runs posted UI work and
// delivers touches and the Back key through the activity's own handlers.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Views;
using Kraken.Core.GameLogic;
using OpenTK.Platform.Android;

namespace AndroidHost
{
	public class Host
	{
		static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

		public Activity Activity { get; private set; }

		public AndroidGameView GameView { get; private set; }

		/// <summary>
		/// Starts the app found in the folder (the host's own by default) as Android would.
		/// </summary>
		public static Host Start(string appDirectory = null, int width = 1920, int height = 1080)
		{
			appDirectory = appDirectory ?? AppContext.BaseDirectory;
			// The device's locale.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = new CultureInfo("en-US");
			var manifest = XDocument.Load(Path.Combine(appDirectory, "AndroidManifest.xml")).Root;
			var launcher = manifest.Descendants("activity").First(a => a.Descendants("intent-filter").Any(f =>
				f.Elements("action").Any(e => (string)e.Attribute(AndroidNs + "name") == "android.intent.action.MAIN") &&
				f.Elements("category").Any(e => (string)e.Attribute(AndroidNs + "name") == "android.intent.category.LAUNCHER")));
			Type activityType = FindType(appDirectory, (string)launcher.Attribute(AndroidNs + "name"));

			Android.Content.Res.AssetManager.RootDirectory = Environment.GetEnvironmentVariable("KRAKEN_ASSETS") ?? Path.Combine(appDirectory, "Assets");
			LoadStrings(appDirectory, activityType.Assembly);

			var host = new Host { Activity = (Activity)Activator.CreateInstance(activityType) };
			host.Activity.PackageName = (string)manifest.Attribute("package");
			host.Activity.PerformCreate(null);
			host.Activity.PerformResume();

			host.GameView = host.Activity.Views.OfType<ViewGroup>().SelectMany(g => g.Children).OfType<AndroidGameView>().First();
			// Android makes the surface once the window is laid out, well after the game thread has
			// started; here it waits for the game to finish starting, running UI work meanwhile.
			while (!GameCore.HasInit) host.Wait(10);
			host.GameView.SurfaceCreated(host.GameView.Holder);
			host.GameView.Layout(0, 0, width, height);
			host.Wait(0);
			return host;
		}

		/// <summary>
		/// Finds the activity a manifest names in the app's assembly whose name begins its own.
		/// </summary>
		static Type FindType(string appDirectory, string javaName)
		{
			var context = AssemblyLoadContext.GetLoadContext(typeof(Host).Assembly);
			foreach (var file in Directory.GetFiles(appDirectory, "*.dll"))
			{
				string name = Path.GetFileNameWithoutExtension(file);
				if (!javaName.StartsWith(name + ".", StringComparison.OrdinalIgnoreCase)) continue;
				var type = context.LoadFromAssemblyName(new AssemblyName(name)).GetTypes()
					.FirstOrDefault(t => string.Equals(t.FullName, javaName, StringComparison.OrdinalIgnoreCase) && typeof(Activity).IsAssignableFrom(t));
				if (type != null) return type;
			}
			throw new TypeLoadException("The launcher activity " + javaName + " is not in " + appDirectory);
		}

		/// <summary>
		/// The app's string values by the ids its Resource class gives them, as aapt pairs them.
		/// </summary>
		static void LoadStrings(string appDirectory, Assembly app)
		{
			var file = Path.Combine(appDirectory, "res", "values", "Strings.xml");
			var ids = app.GetTypes().FirstOrDefault(t => t.Name == "String" && t.DeclaringType?.Name == "Resource");
			if (!File.Exists(file) || ids == null) return;
			foreach (var s in XDocument.Load(file).Root.Elements("string"))
			{
				var field = ids.GetField((string)s.Attribute("name"));
				if (field != null) Android.Content.Res.Resources.Strings[(int)field.GetValue(null)] = s.Value;
			}
		}

		/// <summary>
		/// Waits, running the UI work that is posted meanwhile.
		/// </summary>
		public void Wait(int milliseconds)
		{
			var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
			do
			{
				Activity.RunUiQueue(Math.Max(0, Math.Min(10, (int)(end - DateTime.UtcNow).TotalMilliseconds)));
			} while (DateTime.UtcNow < end);
		}

		public void Touch(MotionEventActions action, float x, float y)
		{
			long now = Environment.TickCount64;
			Activity.DispatchTouchEvent(MotionEvent.Obtain(now, now, action, x, y, 0));
		}

		public void Tap(float x, float y)
		{
			Touch(MotionEventActions.Down, x, y);
			Wait(50);
			Touch(MotionEventActions.Up, x, y);
			Wait(50);
		}

		public void Drag(float x1, float y1, float x2, float y2)
		{
			const int steps = 10;
			Touch(MotionEventActions.Down, x1, y1);
			Wait(30);
			for (int i = 1; i <= steps; i++)
			{
				Touch(MotionEventActions.Move, x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
				Wait(20);
			}
			Touch(MotionEventActions.Up, x2, y2);
			Wait(50);
		}

		/// <summary>
		/// A touch held still at X,Y for the time given, then lifted.
		/// </summary>
		public void Hold(float x, float y, int milliseconds)
		{
			Touch(MotionEventActions.Down, x, y);
			Wait(milliseconds);
			Touch(MotionEventActions.Up, x, y);
			Wait(50);
		}

		/// <summary>
		/// A reading of the accelerometer (the phone's tilt), as the sensor would deliver it.
		/// </summary>
		public void Tilt(float x, float y, float z)
		{
			((Android.Hardware.SensorManager)Activity.ApplicationContext.GetSystemService(Android.Content.Context.SensorService)).Push(Android.Hardware.SensorType.Accelerometer, x, y, z);
		}

		public void Back()
		{
			Activity.OnBackPressed();
		}

		public bool Shot(string pngPath)
		{
			return GameView.SaveFrame(pngPath);
		}

		public void Pause()
		{
			Activity.PerformPause();
		}

		public void Resume()
		{
			Activity.PerformResume();
		}

		public void Quit()
		{
			Activity.PerformPause();
			Activity.PerformDestroy();
		}
	}
}
