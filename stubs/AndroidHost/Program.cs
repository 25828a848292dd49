// Stand-in for the Android device: starts the app through the host and reads commands from standard
// input, one a line: tap X Y, drag X1 Y1 X2 Y2, back, wait MS, shot FILE.png, pause, resume, quit,
// dialog positive|negative|neutral, install PACKAGE, result ok|canceled. What the phone shows outside the
// game view (dialogs, toasts, notifications, other apps' screens) is printed a line each.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using Android.App;

namespace AndroidHost
{
	public static class Program
	{
		/// <summary>How long quit goes on running posted UI work before the runner returns.</summary>
		const int QuitWaitMs = 10000;

		public static int Main(string[] args)
		{
			var lines = new BlockingCollection<string>();
			new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null) lines.Add(line);
				lines.CompleteAdding();
			}) { IsBackground = true }.Start();

			Activity.Shown += Console.WriteLine;
			var host = Host.Start();
			Console.WriteLine("started");
			while (true)
			{
				if (!lines.TryTake(out var line, 10))
				{
					if (lines.IsCompleted) line = "quit";
					else
					{
						host.Wait(0);
						continue;
					}
				}
				var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0) continue;
				float F(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
				switch (words[0])
				{
					case "tap": host.Tap(F(1), F(2)); break;
					case "drag": host.Drag(F(1), F(2), F(3), F(4)); break;
					case "hold": host.Hold(F(1), F(2), int.Parse(words[3], CultureInfo.InvariantCulture)); break;
					case "tilt": host.Tilt(F(1), F(2), F(3)); break;
					case "back": host.Back(); break;
					case "wait": host.Wait(int.Parse(words[1], CultureInfo.InvariantCulture)); break;
					case "shot": Console.WriteLine(host.Shot(words[1]) ? "saved " + words[1] : "no frame"); break;
					case "dialog":
						var dialog = AlertDialog.Current;
						Console.WriteLine(dialog == null ? "no dialog" : dialog.Title);
						dialog?.Click(words[1] == "positive" ? AlertDialog.ButtonPositive : words[1] == "negative" ? AlertDialog.ButtonNegative : AlertDialog.ButtonNeutral);
						break;
					case "install": Android.Content.PM.PackageManager.Installed.Add(words[1]); break;
					case "result":
						if (!host.Activity.SetResult(words[1] == "ok" ? Result.Ok : Result.Canceled)) Console.WriteLine("no app open");
						break;
					case "pause": host.Pause(); break;
					case "resume": host.Resume(); break;
					case "quit":
						host.Quit();
						// Android's UI thread goes on running posted work after OnDestroy, and so does the
						// runner, so the exit that the game thread posts once the game has ended runs.
						host.Wait(QuitWaitMs);
						return 0;
					default: Console.WriteLine("unknown command: " + line); break;
				}
				Console.WriteLine("ok " + line);
			}
		}
	}
}
