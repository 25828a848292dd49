// Stand-in for Android.Content (Context, Intent, receivers, assets, a package manager that finds the apps the host installed) of Xamarin's Mono.Android.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string AlarmService = "alarm";
		public const string NotificationService = "notification";
		public const string SensorService = "sensor";

		readonly Dictionary<string, Java.Lang.Object> _Services = new Dictionary<string, Java.Lang.Object>();

		public virtual Res.AssetManager Assets { get; } = new Res.AssetManager(Res.AssetManager.RootDirectory);

		public virtual Context ApplicationContext => this;

		public virtual string PackageName { get; set; } = "com.example.app";

		public virtual PM.PackageManager PackageManager { get; } = new PM.PackageManager();

		public string GetString(int resId)
		{
			return Res.Resources.Strings.TryGetValue(resId, out var value) ? value : null;
		}

		/// <summary>One service object per name and context, as the system hands out.</summary>
		public virtual Java.Lang.Object GetSystemService(string name)
		{
			lock (_Services)
			{
				if (!_Services.TryGetValue(name, out var service))
				{
					switch (name)
					{
						case AlarmService: service = new App.AlarmManager(this); break;
						case NotificationService: service = new App.NotificationManager(); break;
						case SensorService: service = new Hardware.SensorManager(); break;
						default: return null;
					}
					_Services.Add(name, service);
				}
				return service;
			}
		}

		/// <summary>There is no other app here: an intent that names a package or a chooser finds nothing.</summary>
		public virtual void StartActivity(Intent intent)
		{
			throw new ActivityNotFoundException("No activity found to handle " + intent);
		}

		public virtual void SendBroadcast(Intent intent)
		{
			if (intent.ReceiverType == null) return;
			var receiver = (BroadcastReceiver)Activator.CreateInstance(intent.ReceiverType);
			receiver.OnReceive(this, intent);
		}
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public bool Enabled { get; set; }
		public bool Exported { get; set; }
	}

	public class ActivityNotFoundException : Exception
	{
		public ActivityNotFoundException() { }

		public ActivityNotFoundException(string message) : base(message) { }
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }

		public int Which { get; }
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionSendto = "android.intent.action.SENDTO";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";

		readonly Dictionary<string, object> _Extras = new Dictionary<string, object>();

		public Intent() { }

		public Intent(string action) { Action = action; }

		public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }

		public Intent(Context packageContext, Type type) { ReceiverType = type; }

		public Intent(Context packageContext, Java.Lang.Class type) { ReceiverType = type.Type; }

		public string Action { get; private set; }

		public Net.Uri Data { get; private set; }

		public string Type { get; private set; }

		public string Package { get; private set; }

		/// <summary>The component the intent names, if any.</summary>
		public Type ReceiverType { get; }

		public Intent SetAction(string action) { Action = action; return this; }

		public Intent SetData(Net.Uri data) { Data = data; return this; }

		public Intent SetType(string type) { Type = type; return this; }

		public Intent SetPackage(string packageName) { Package = packageName; return this; }

		public Intent PutExtra(string name, string value) { _Extras[name] = value; return this; }

		public Intent PutExtra(string name, int value) { _Extras[name] = value; return this; }

		public string GetStringExtra(string name) { return _Extras.TryGetValue(name, out var v) ? v as string : null; }

		public int GetIntExtra(string name, int defaultValue) { return _Extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue; }

		public bool Filter(Intent other)
		{
			return other != null && other.Action == Action && other.ReceiverType == ReceiverType && other.Type == Type && other.Package == Package && Equals(other.Data?.ToString(), Data?.ToString());
		}

		public override string ToString() { return "Intent { act=" + Action + " pkg=" + Package + " }"; }
	}
}

namespace Android.Content.Res
{
	/// <summary>Reads the app's assets from a folder on disk.</summary>
	public class AssetManager : Java.Lang.Object
	{
		/// <summary>The folder that holds the assets; the host may point it elsewhere before the activity starts.</summary>
		public static string RootDirectory = Path.Combine(AppContext.BaseDirectory, "assets");

		readonly string _Root;

		public AssetManager(string root) { _Root = root; }

		string Full(string path) { return Path.Combine(_Root, (path ?? "").Replace('\\', '/').TrimStart('/')); }

		/// <summary>The names of the files and folders directly in the folder; empty when it doesn't exist.</summary>
		public string[] List(string path)
		{
			var dir = Full(path);
			if (!Directory.Exists(dir)) return new string[0];
			return Directory.EnumerateFileSystemEntries(dir).Select(Path.GetFileName).ToArray();
		}

		public Stream Open(string fileName)
		{
			return File.OpenRead(Full(fileName));
		}
	}

	/// <summary>The app's resources: its string values by id, filled by the host from res/values.</summary>
	public class Resources : Java.Lang.Object
	{
		public static readonly Dictionary<int, string> Strings = new Dictionary<int, string>();
	}

	public class Configuration : Java.Lang.Object
	{
	}
}

namespace Android.Content.PM
{
	public enum Permission
	{
		Denied = -1,
		Granted = 0
	}

	[Flags]
	public enum PackageInfoFlags
	{
		Activities = 1
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName;
	}

	/// <summary>No other package is installed next to the app until the host installs one.</summary>
	public class PackageManager : Java.Lang.Object
	{
		/// <summary>Host side: the packages installed next to the app.</summary>
		public static readonly HashSet<string> Installed = new HashSet<string>();

		public class NameNotFoundException : Exception
		{
			public NameNotFoundException(string name) : base(name) { }
		}

		public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
		{
			if (!Installed.Contains(packageName)) throw new NameNotFoundException(packageName);
			return new PackageInfo { PackageName = packageName };
		}
	}
}
