using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Threading;
using AndroidHost;
using Kraken.Core.GameLogic;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Test helper: runs the program as the host runner does. Each run is a new launch of the app,
    /// as a new process of it would be: its code is loaded afresh, so no static state carries over,
    /// while the save on disk does.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        private const string SAVE_FOLDER = "5347aa60-d057-4d9c-b6b7-39fe02ea5bdb";

        public Host Host { get; }

        /// <summary>
        /// Runs the named static method of the test class in a new launch of the app.
        /// </summary>
        public static void Launch(Type testClass, string method)
        {
            var context = new AppLoadContext(AppContext.BaseDirectory);
            var type = context.LoadFromAssemblyPath(typeof(GameRun).Assembly.Location).GetType(testClass.FullName);
            try
            {
                type.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>
        /// A private field of the game's, for the state a test checks that the game keeps to itself.
        /// </summary>
        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void ClearSave()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (!store.DirectoryExists(SAVE_FOLDER)) return;
                foreach (var file in store.GetFileNames(SAVE_FOLDER + "/*")) store.DeleteFile(SAVE_FOLDER + "/" + file);
            }
        }

        /// <summary>
        /// Starts the app; call inside a launch.
        /// </summary>
        public GameRun()
        {
            Host = Host.Start();
            Host.Wait(500);
        }

        /// <summary>
        /// Waits, running posted UI work, until the condition holds; fails after the timeout.
        /// </summary>
        public void WaitFor(Func<bool> condition, int timeoutMs = 20000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out waiting");
                Host.Wait(20);
            }
        }

        /// <summary>
        /// Taps the scroll's back button until the scroll lets go, then waits for it to roll away.
        /// </summary>
        public void CloseScroll(float backX, float backY)
        {
            WaitFor(() =>
            {
                Host.Tap(backX, backY);
                Host.Wait(200);
                return !CS.Core.Game.ScrollInstance.IsHolding();
            }, 40000);
            WaitFor(() => CS.Core.Game.ScrollInstance.IsIdle());
        }

        /// <summary>
        /// Stops the app as Android does. The process exit it then posts to the UI thread is left
        /// unrun, so the tests go on.
        /// </summary>
        public void Dispose()
        {
            Host.Quit();
            var end = DateTime.UtcNow.AddSeconds(10);
            while (GameCore.GetInstance() != null && DateTime.UtcNow < end) Thread.Sleep(20);
        }

        private sealed class AppLoadContext : AssemblyLoadContext
        {
            private readonly string _Directory;

            public AppLoadContext(string directory)
            {
                _Directory = directory;
            }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(_Directory, name.Name + ".dll");
                return name.Name.StartsWith("xunit") || !File.Exists(path) ? null : LoadFromAssemblyPath(path);
            }
        }
    }
}
