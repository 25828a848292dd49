using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Threading;
using AndroidHost;
using CS.Core.GameClasses.Objects.Scroll;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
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

        private readonly GameClock _Clock = new GameClock();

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

        /// <summary>
        /// The open options scroll's page, which the game keeps to its OptionsScreen.
        /// </summary>
        public static OptionsContent Options => (OptionsContent)Field(CS.Core.Game.MainSceneInstance.OptionsScreenInstance, "_OptionsContent");

        /// <summary>
        /// A call into the game's objects from the test's thread, made as the engine asks of other
        /// threads: under GameCore's lock, between two frames.
        /// </summary>
        public static void Locked(Action call)
        {
            GameCore.Lock();
            try
            {
                call();
            }
            finally
            {
                GameCore.UnLock();
            }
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
            UpdateService.RegisterUpdateableObject(_Clock);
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
        /// Taps as the host does, then waits until the game has handled the touch. A button refuses
        /// a press within a tenth of a second of game time from its last release or its making, so
        /// the tap waits that long first, as a player's taps come no closer.
        /// </summary>
        public void Tap(float x, float y)
        {
            long from = _Clock.Ticks;
            WaitFor(() => _Clock.Ticks - from >= TimeSpan.TicksPerSecond / 10);
            Host.Tap(x, y);
            Settle();
        }

        /// <summary>
        /// Drags as the host does, then waits until the game has handled the touch.
        /// </summary>
        public void Drag(float x1, float y1, float x2, float y2)
        {
            Host.Drag(x1, y1, x2, y2);
            Settle();
        }

        /// <summary>
        /// Waits until the game's input queue has drained and the frame that took the last touch
        /// has ended (the game thread holds GameCore's lock for a whole frame).
        /// </summary>
        private void Settle()
        {
            WaitFor(() => InputManager.DelayedEvents.IsEmpty);
            GameCore.Lock();
            GameCore.UnLock();
        }

        /// <summary>
        /// Taps the scroll's back button until the scroll lets go, then waits for it to roll away.
        /// </summary>
        public void CloseScroll(float backX, float backY)
        {
            WaitFor(() =>
            {
                Tap(backX, backY);
                return !CS.Core.Game.ScrollInstance.IsHolding();
            }, 40000);
            WaitFor(() => CS.Core.Game.ScrollInstance.IsIdle());
        }

        /// <summary>
        /// Taps the bottom bar's Options until the scroll starts to open (a popup or the end of a
        /// round may take the touch), then waits until the scroll is open and its buttons take
        /// input, which OptionsScreen switches on once the scroll holds, and no achievement popup
        /// is left to take the next touch.
        /// </summary>
        public void OpenOptions()
        {
            var scroll = CS.Core.Game.ScrollInstance;
            WaitFor(() =>
            {
                if (scroll.IsIdle() && !InputManager.GetInputLock()) Tap(120, 995);
                return !scroll.IsIdle();
            }, 30000);
            WaitFor(() => scroll.IsHolding() && Options.TurboBtn.InputEnabled
                && NoPopup(), 30000);
        }

        /// <summary>
        /// No achievement popup shows or waits to be shown, to take the next touch.
        /// </summary>
        public static bool NoPopup()
        {
            var popups = CS.Core.Game.PopupController;
            return Field(popups, "_CurrentPopup") == null && popups.AchievementsToAnimate.Count == 0;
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

        /// <summary>
        /// The game's time: the steps its updates are given, which fall behind the clock when
        /// frames are slow.
        /// </summary>
        private sealed class GameClock : Kraken.Core.Interfaces.IUpdateable
        {
            public long Ticks;

            public bool CanUpdate()
            {
                return true;
            }

            public void Update(TimeSpan timeSinceLastUpdate)
            {
                Ticks += timeSinceLastUpdate.Ticks;
            }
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
