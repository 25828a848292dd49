using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Debugging;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined;
using Kraken.Core.GameLogic.Misc;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using static Kraken.Core.Platform.Currency;
using Kraken.Core.Platform.IAP;
using Kraken.Core.Social;
using Kraken.Core.Sys;
using GameCoreDefinedEvents = Kraken.Core.Events.Defined.GameCore;

// ReSharper disable PrivateFieldCanBeConvertedToLocalVariable
namespace Kraken.Core.GameLogic
{
    /// <summary>
    /// The total game's main governer, Should be implemented first when starting a new Kraken project.
    /// </summary>
    public abstract class GameCore : IDisposable
    {
        /// <summary>
        /// Basic modes that define what Kraken a developer should have auto loaded,
        /// </summary>
        public enum GameMode
        {
            /// <summary>
            /// Desktop Kraken based project
            /// </summary>
            DESKTOP,
            /// <summary>
            /// Videobet Kraken based project
            /// </summary>
            VIDEOBET,
            /// <summary>
            /// Android Kraken based project
            /// </summary>
            ANDROID,
            /// <summary>
            /// IOS Kraken based project
            /// </summary>
            IOS,
            /// <summary>
            /// Videobet matrix Kraken based project
            /// </summary>
            VIDEOBET_MATRIX,
            /// <summary>
            /// Slotmaker Kraken based project
            /// </summary>
            SLOTMAKER,
            /// <summary>
            /// Elnolix Kraken based project
            /// </summary>
            ELNOLIX
        }

        private static readonly Dictionary<string, GameObject> _RegisteredGameObjects = new Dictionary<string, GameObject>();
        protected static SupportedRegion _ActiveCurrencyType = SupportedRegion.CREDITS;
        private static bool _Debug;
        private static bool _RaiseExceptions;
        private static GameCore _Singleton;
        private static GameMode _CurrentGameMode = GameMode.DESKTOP;
        private static bool _HasInit;
        private static bool _HasLoaded;

        /// <summary>
        /// The interval of <see cref="UpdateService"/> in milliseconds.
        /// </summary>
        public const float MAIN_LOOP_MS = 1000.0f / 60.0f;
        private static readonly ReaderWriterLockSlim _ClassLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// A multiplier to engine sped overall, once a frame is processed, all timespans will be multiplied by this amount.
        /// Setting this value to 0.5 will slow all deltaTimes in the engine by half.
        /// </summary>
        public float EngineSpeedMultiplier { get; set; } = 1.0f;
        private static Stopwatch _FrameTimer;
        private bool _FirstLaunch;

        private Stopwatch _InternalLoopTimer;

        private bool _IsDisposed;
        private bool _IsRunning;
        internal int GameCoreThreadID;

        /// <summary>
        /// Called once the core services are running, before content is loaded.
        /// </summary>
        /// <returns>False if initialisation failed</returns>
        protected abstract bool Init();

        /// <summary>
        /// Called to load the project's content.
        /// </summary>
        /// <returns>False if loading failed</returns>
        protected abstract bool LoadContent();

        /// <summary>
        /// Called once all content has been loaded.
        /// </summary>
        /// <returns>False if post loading failed</returns>
        protected abstract bool PostLoadContent();

        /// <summary>
        /// GameCore constructor,
        /// Control over the rest of Kraken begins here.
        /// A project must pass a Guid AppGuid into the constructor, that GUID must be unique for each project.
        /// A project should only ever extend upon GameCore once.
        /// </summary>
        /// <param name="appID">A unique guid which identifies this project</param>
        /// <param name="debugMode">Whether debug functionality and additional logging will be enabled</param>
        /// <param name="raiseExceptions">Whether exceptions will be handled by kraken or passed up</param>
        protected GameCore(Guid appID, bool debugMode = false, bool raiseExceptions = false)
        {
            if (appID == Guid.Empty)
            {
                throw new ArgumentException("A Guid must be specified for the application", nameof(appID));
            }

            AppGuid = appID;
            // The write lock covers the singleton check and event setup; if the singleton check
            // throws, the lock is never released, and the recursive policy only lets this same
            // thread enter it again.
            _ClassLock.EnterWriteLock();

            Logger.LogDebug("GameCore instance created");
            _Debug = debugMode;
            _RaiseExceptions = raiseExceptions;
            // Only the first instance becomes the singleton; a second constructor call throws even
            // if the first has been disposed, unless Dispose cleared the singleton first.
            if (_Singleton == null)
            {
                _Singleton = this;
                _IsDisposed = false;
            }
            else
            {
                throw new LoggedException("Only one instance of GameCore can exist per project");
            }
            EventsService.DefineEvent(GameCoreDefinedEvents.PreFirstFrameDraw, EventsService.EventType.ENGINE);
            // OnExit is defined only once, since Dispose undefines it; PreFirstFrameDraw is
            // defined every time because CheckFirstFrame undefines it after the first frame.
            if (!EventsService.IsEventRegistered(GameCoreDefinedEvents.OnExit))
            {
                EventsService.DefineEvent(GameCoreDefinedEvents.OnExit, EventsService.EventType.ENGINE);
            }
            _ClassLock.ExitWriteLock();
            
        }



        /// <summary>
        /// The unique Guid which identifies this project.
        /// </summary>
        public Guid AppGuid
        {
            get;
        }

        /// <summary>
        /// Whether the current launch of the game is the first time a player has opened this project.
        /// </summary>
        public bool FirstLaunch
        {
            get
            {
                if (CurrentGameMode == GameMode.VIDEOBET)
                {
                    throw new NotSupportedException("Whether this is a first launch or not should not be of any use to a videobet game");
                }
                return _FirstLaunch;
            }
            
        }

        /// <summary>
        /// The current gamemode that will be used for this project.
        /// </summary>
        public static GameMode CurrentGameMode
        {
            get
            {
                return _CurrentGameMode;
            }
            set
            {
                if (_HasInit)
                {
                    throw new InvalidOperationException("Gamemode cannot be changed after it has been started");
                }
                _CurrentGameMode = value;
            }
        }

        /// <summary>
        /// How many ticks elapse in each iteration of the main loop.
        /// </summary>
        public static long TicksElapsed
        {
            get;
            private set;

        }

        /// <summary>
        /// Whether the core is debugging or not
        /// </summary>
        public static bool Debug => _Debug;

        /// <summary>
        /// Whether all init methods have completed.
        /// </summary>
        public static bool HasLoaded => _HasLoaded;

        /// <summary>
        /// Whether <see cref="GameCore.LoadContent"/> has completed.
        /// </summary>
        public static bool HasInit => _HasInit;

        /// <summary>
        /// Necessary for generic interfacing with <see cref="IDisposable"/> and for Garbage Collection.
        /// Sets GameCore to NULL, Disposes of all managed Kraken classes timers and graphics.
        /// Does not dispose of any files open, this is a job for the developer.
        /// Dispose is called after the main gameloop flag is set to false
        /// </summary>
        public virtual void Dispose()
        {
            Logger.Log(Logger.LogType.WARNING, "Engine Disposing");
            // Every early return must release the write lock taken here, or the lock stays held by
            // this thread.
            _ClassLock?.EnterWriteLock();
            if (_Singleton == null)
            {
                _ClassLock?.ExitWriteLock();
                return;
            }
            if (_IsDisposed)
            {
                _ClassLock?.ExitWriteLock();
                return;
            }
            // The flags are set before the services are torn down so the main loop stops on its
            // next check and a second Dispose returns early.
            _IsDisposed = true;
            _IsRunning = false;
            _HasInit = false;
            // OnExit fires while the other services still exist, so handlers can still use them;
            // it is then undefined so the next GameCore can define it again.
            EventsService.TriggerEvent(GameCoreDefinedEvents.OnExit);
            EventsService.UnDefineEvent(GameCoreDefinedEvents.OnExit);

            ShaderManager.StaticDispose();
            GraphicsManager.StaticDispose();

            DataManager.StaticDispose();
            // A short pause after DataManager is disposed, before the pal is uninitialised.
            Thread.Sleep(30);

            PalGateway.ActivePal?.Uninitialise();

            LayoutIo.StaticDispose();
            _RegisteredGameObjects.Clear();
            _InternalLoopTimer = null;
            // The debug-only services are disposed only when debug mode is on, matching the
            // debug-only Init calls in Run.
            if (_Debug)
            {
                ConsoleService.StaticDispose();
            }
            if (_Debug)
            {
                DebugController.StaticDispose();
            }
            if (_Debug)
            {
                SystemMonitor.StaticDispose();
            }
            if (_Debug)
            {
                LayoutAdjuster.StaticDispose();
            }
            PurchaseManager.StaticDispose();
            SocialManager.StaticDispose();
            TextureManager.StaticDispose();
            AudioManager.StaticDispose();
            VolumeControl.StaticDispose();
            UpdateService.StaticDispose();

            AnimationController.StaticDispose();
            ButtonPanelAnimationController.StaticDispose();
            GameStateService.StaticDispose();
            InputManager.StaticDispose();
            // EventsService is disposed last among the services, since the ones above may still
            // raise events while disposing.
            EventsService.StaticDispose();
            Logger.Log(Logger.LogType.WARNING, "Engine Disposed");
            DeInitaliseSystemIncludes();

            // Clearing the singleton last lets a new GameCore be constructed afterwards.
            _Singleton = null;
            _ClassLock.ExitWriteLock();
        }

        /// <summary>
        /// Whether kraken/the game has been disposed.
        /// </summary>
        public virtual bool IsDisposed()
        {
            return _IsDisposed;
        }

        /// <summary>
        /// Whether kraken/the game is running.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsRunning()
        {
            return _IsRunning;
        }

        /// <summary>
        /// INTERNAL USE ONLY
        /// Registers a <see cref="GameObject"/> with Kraken.
        /// </summary>
        /// <param name="gameObject">The <see cref="GameObject"/> to register.</param>
        internal static void RegisterGameObject(GameObject gameObject)
        {
            if (_RegisteredGameObjects == null)
            {
                Logger.Log(Logger.LogType.WARNING, "Update Service instructed to register a game object, however Update service not ready");
                return;
            }
            // Names are unique keys; registering a second object with an existing name throws from
            // Dictionary.Add.
            _RegisteredGameObjects.Add(gameObject.Name, gameObject);
            // Only objects whose update is not paused are handed to UpdateService; the same check
            // on removal keeps both lists in step, as long as the paused state has not changed in
            // between.
            if (!gameObject.IsUpdatePaused())
            {
                UpdateService.RegisterUpdateableObject(gameObject);
            }
            
        }

        /// <summary>
        /// Whether a <see cref="GameObject"/> of that name has been registered with Kraken/
        /// </summary>
        /// <param name="name">The name of the <see cref="GameObject"/> to test for.</param>
        /// <returns>True if that name has been registered with Kraken</returns>
        public static bool IsGameObjectRegistered(string name)
        {
            return _RegisteredGameObjects.ContainsKey(name);
        }

        /// <summary>
        /// Whether a <see cref="GameObject"/> of that name has been registered with Kraken/
        /// </summary>
        /// <param name="gObject">The <see cref="GameObject"/> to test for.</param>
        /// <returns>True if that name has been registered with Kraken</returns>
        public static bool IsGameObjectRegistered(GameObject gObject)
        {
            return _RegisteredGameObjects.ContainsKey(gObject.Name);
        }

        /// <summary>
        /// Gets a <see cref="GameObject"/> by name
        /// </summary>
        /// <param name="name">The name of the <see cref="GameObject"/> to get.</param>
        /// <returns>A <see cref="GameObject"/> found by the specified name</returns>
        public static GameObject GetGameObject(string name)
        {
            if (!_RegisteredGameObjects.ContainsKey(name))
            {
                return null;
            }
            return _RegisteredGameObjects[name];
        }

        /// <summary>
        /// Gets all <see cref="GameObject"/> by type
        /// </summary>
        /// <param name="type">The type that the <see cref="GameObject"/> must be.</param>
        /// <returns>All <see cref="GameObject"/> of that type found.</returns>
        public static IEnumerable<GameObject> GetGameObjects(Type type)
        {
            // The type must match exactly; objects of a derived type are not returned.
            return _RegisteredGameObjects.Values.Where(a => a.GetType() == type);
        }

        /// <summary>
        /// Gets all <see cref="GameObject"/> within Kraken
        /// </summary>
        /// <returns>All <see cref="GameObject"/> of found within Kraken.</returns>
        public static IEnumerable<GameObject> GetGameObjects()
        {
            // A copy is returned so callers can register or remove objects while iterating it.
            return new List<GameObject>(_RegisteredGameObjects.Values);
        }

        /// <summary>
        /// INTERNAL USE ONLY
        /// Removes a <see cref="GameObject"/> from kraken.
        /// </summary>
        /// <param name="gameObject">The <see cref="GameObject"/> to remove</param>
        internal static void UnRegisterGameObject(GameObject gameObject)
        {
            if (_RegisteredGameObjects == null)
            {
                Logger.Log(Logger.LogType.WARNING, "Update Service instructed to unregister a game object, however Update service not ready");
                return;
            }
            _RegisteredGameObjects.Remove(gameObject.Name);
            if (!gameObject.IsUpdatePaused())
            {
                UpdateService.UnRegisterUpdateableObject(gameObject);
            }
            
        }

        /// <summary>
        /// Discover and return the active instance of GameCore
        /// </summary>
        /// <returns>The active instance of kraken</returns>
        public static GameCore GetInstance()
        {

            return _Singleton;
        }

        /// <summary>
        /// Kraken requires certain bootstrap classes to be initialised,
        /// most notably <see cref="Texture"/>
        /// </summary>
        public static void InitaliseSystemIncludes()
        {
            // The platform bootstrap types are looked up by assembly-qualified name; any present
            // have their static constructors run, and if none are found the project cannot run.
            var pal_Video = Type.GetType("Kraken.Video.SystemTypes,Kraken.Video");
            var pal_Android = Type.GetType("Kraken.Android.SystemTypes,Kraken.Android");
            var pal_iOs = Type.GetType("Kraken.IOS.SystemTypes,Kraken.IOS");
            if (pal_Video == null && pal_Android == null && pal_iOs == null)
            {
                throw new Exception("Malformed Project");
            }
            if (pal_Video != null)
            {
                RuntimeHelpers.RunClassConstructor(pal_Video.TypeHandle);
            }
            if (pal_Android != null)
            {
                RuntimeHelpers.RunClassConstructor(pal_Android.TypeHandle);
            }
            if (pal_iOs != null)
            {
                RuntimeHelpers.RunClassConstructor(pal_iOs.TypeHandle);
            }
            TextureManager.StaticInit();
        }
        /// <summary>
        /// Kraken requires you to dispose of bootstrap classes after initialisation/during disposal
        /// </summary>
        public static void DeInitaliseSystemIncludes()
        {
            // Called from Dispose after all services have been torn down.
            Sys.Core.Dispose();
            Io.Dispose();
        }

        /// <summary>
        /// Main execution thread.
        /// </summary>
        public void Run()
        {
            // Run is meant to be the game thread; this thread holds the class lock through startup
            // and records its ID as the GameCore thread.
            _ClassLock.EnterWriteLock();

            InitaliseSystemIncludes();
            GraphicsManager.PreInit();

            GameCoreThreadID = Thread.CurrentThread.ManagedThreadId;

            Sys.Core.EngineInitialise();
            PrintVersionToLog();
            if (Debug)
            {
                Logger.LogDebug("Setting Pal");
            }
            // The pal is set under a monitor on the singleton instance, separate from the class
            // lock.
            lock (_Singleton)
            {
                PalGateway.SetPal();
            }
            if (Debug)
            {
                Logger.LogDebug($"Pal Set as {PalGateway.ActivePal}");
            }
            // A Dispose during startup stops Run here, before any services start.
            if (_IsDisposed)
            {
                throw new IsDisposedException();
            }
            _IsRunning = true;
            StartupInitialiseFirstServices();
            ProcessEngineINISettings();

            // A missing or false engine value marks a first launch; the value is saved at once, so
            // only this launch reports true.
            var firstLaunch = DataManager.GetEngineValue("HasFirstLaunched");
            if (firstLaunch == null || !(bool)firstLaunch)
            {
                DataManager.SetEngineValue("HasFirstLaunched", true);
                _FirstLaunch = true;
            }

            if (Debug)
            {
                Logger.LogDebug("Doing Init");
            }
            if (_Debug)
            {
                SystemMonitor.PreInit();
            }
            // Init runs after the first services and before graphics and content, so it may start
            // GraphicsManager itself; StartupGraphics starts it otherwise.
            if (!Init())
            {
                throw new LoggedException("Game Core Init returned false");
            }
            if (_Debug)
            {
                SystemMonitor.PostInit();
            }

            StartupGraphics();
            StartupLoadContent();
            // HasInit is set after content loads, so CurrentGameMode can be changed until then.
            _HasInit = true;

            if (Debug)
            {
                Logger.LogDebug("Console Service Init");
                ConsoleService.Init();
                ConsoleService.SetVisiblity(false);
                DebugController.Init();
                Logger.LogDebug("Console Service Init Complete");
                Logger.LogDebug("Layout Adjuster Init");
                LayoutAdjuster.Init();
                Logger.LogDebug("Layout Adjuster Init Complete");
            }
            if (Debug)
            {
                Logger.LogDebug("ButtonPanel Animation Controller Init");
            }
            ButtonPanelAnimationController.StaticInit();
            if (Debug)
            {
                Logger.LogDebug("ButtonPanel Animation Controller Init Complete");
            }
            Logger.SetThreadInfoLogging(false);
            if (Debug)
            {
                Logger.LogDebug("PalGateway.ActivePal.GameLoadComplete");
            }
            PalGateway.ActivePal.GameLoadComplete();
            if (Debug)
            {
                Logger.LogDebug("PalGateway.ActivePal.GameLoadCompletePost");
            }

            // The logger is started only after the pal reports load complete, since it takes the
            // log directory from the pal.
            Logger.Init(PalGateway.ActivePal.GetLoggingDirectory() + "log");

            StartupPostLoadContent();

            _InternalLoopTimer = new Stopwatch();
            _InternalLoopTimer.Start();
            _FrameTimer = Stopwatch.StartNew();
            var lastTick = _FrameTimer.Elapsed.Ticks;
            // The write lock taken at the top of Run is held through all startup; it is released
            // here so other threads calling Lock can run while the pal is blocked and between
            // frames.
            UnLock();
            // The game loop waits until the pal unblocks, updating graphics in the meantime.
            while (PalGateway.ActivePal.IsBlocked())
            {
                if (Debug)
                {
                    Logger.LogDebug("Waiting for pal unblock");
                }
                GraphicsManager.BlockedUpdate();
            }
            StartupSocial();

            if (CurrentGameMode != GameMode.VIDEOBET)
            {
                GraphicsManager.PauseRendering(false);
            }

            // In videobet mode the pal is blocked for about 5 ms and then released before the loop
            // starts.
            if (CurrentGameMode == GameMode.VIDEOBET)
            {
                PalGateway.ActivePal.SetBlocked(true);
                Thread.Sleep(5);
                PalGateway.ActivePal.SetBlocked(false);
            }
            bool firstFrameComplete = false;
            if (Debug)
            {
                Logger.LogDebug("Game Loop Starting");
            }
            try
            {
                while (_IsRunning)
                {
                    // While the pal is blocked, events still run with a zero delta and the screen
                    // still renders, but no game time passes and the class lock is not taken.
                    if (PalGateway.ActivePal.IsBlocked())
                    {
                        EventsService.Update(TimeSpan.Zero);
                        Thread.Sleep(5);
                        GraphicsManager.ManualRender();
                        GraphicsManager.BlockedUpdate();
                        continue;
                    }
                    // The write lock is held for one whole update and render and released before
                    // the 1 ms sleep, which is the only window other threads get between frames.
                    Lock();

                    // The step is a fixed 1/60 s, 166,666 ticks, whatever the real time, so game
                    // time only advances by whole frames.
                    TicksElapsed = TimeSpan.TicksPerSecond / 60;
                    lastTick += TicksElapsed;

                    // If real time runs more than 1/30 s, 333,333 ticks, ahead of the scheduled
                    // tick, the schedule jumps to now, so a long stall loses that time instead of
                    // being replayed.
                    if (_FrameTimer.Elapsed.Ticks - lastTick > TimeSpan.TicksPerSecond / 30)
                    {
                        lastTick = _FrameTimer.Elapsed.Ticks;
                    }
                    // A Dispose from another thread may have run while this thread waited for the
                    // lock; return then leaves the loop and skips EngineDeInitialise and the
                    // Dispose below.
                    if (_IsDisposed)
                    {
                        UnLock();
                        Logger.Deinit();
                        return;
                    }
                    if (!_IsRunning)
                    {
                        break;
                    }

                    CheckEngineSpeedModificationKeys();
                    if (Debug)
                    {
                        DebugInternalUpdate();
                    }
                    else
                    {
                        InternalUpdate();
                    }

                    // The first pass through the loop fires PreFirstFrameDraw before rendering;
                    // later passes do nothing.
                    firstFrameComplete = CheckFirstFrame(firstFrameComplete);
                    GraphicsManager.ManualRender();
                    UnLock();
                    Thread.Sleep(1);
                }
                Sys.Core.EngineDeInitialise();
            }
            catch (Exception ex)
            {
                while (_ClassLock.IsWriteLockHeld)
                {
                    UnLock();
                }
                // In debug mode the exception is logged and rethrown, so the Dispose and
                // Logger.Deinit below are skipped.
                if (Debug)
                {
                    Logger.Log(Logger.LogType.ERROR, "Main Loop Exception");
                    Logger.Log(Logger.LogType.ERROR, ex);
                    throw;
                }
                Logger.Log(Logger.LogType.ERROR, "Main Loop Exception");
                Logger.Log(Logger.LogType.ERROR, ex);
            }
            // Dispose runs only if nothing has disposed the engine yet.
            if (_Singleton != null)
            {
                _IsRunning = false;
                Dispose();
            }
            Logger.Deinit();
        }

        private static void PrintVersionToLog()
        {
            AssemblyName assemName = new AssemblyName(typeof(GameCore).GetTypeInfo().Assembly.FullName);
            Logger.Log(Logger.LogType.WARNING, $"Fear the Mighty Kraken V{assemName.Version.Major}.{assemName.Version.Minor}.{assemName.Version.Build}.{assemName.Version.Revision}");

        }

        private void ProcessEngineINISettings()
        {
            var speed = DataManager.GetINIValue("EngineSpeedMultiplier");
            // The multiplier is taken from the INI only when it is stored as a float; any other
            // type leaves the current value.
            if (speed is float)
            {
                EngineSpeedMultiplier = (float)speed;
            }
        }

        private static bool CheckFirstFrame(bool firstFrameComplete)
        {
            if (firstFrameComplete)
            {
                return true;
            }
            firstFrameComplete = true;
            EventsService.TriggerEvent(GameCoreDefinedEvents.PreFirstFrameDraw);
            EventsService.UnDefineEvent(GameCoreDefinedEvents.PreFirstFrameDraw);
            return firstFrameComplete;
        }

        private void CheckEngineSpeedModificationKeys()
        {
            // Only one key is handled per frame; page up and page down change speed by 10%, end
            // stops game time, home restores normal speed.
            if (Keyboard.IsKeyReleased(Keyboard.Key.PAGE_UP))
            {
                EngineSpeedMultiplier *= 1.1f;
                return;
            }
            if (Keyboard.IsKeyReleased(Keyboard.Key.PAGE_DOWN))
            {
                EngineSpeedMultiplier *= 0.9f;
                return;
            }
            if (Keyboard.IsKeyReleased(Keyboard.Key.END))
            {
                EngineSpeedMultiplier = 0;
                return;
            }
            if (Keyboard.IsKeyReleased(Keyboard.Key.HOME))
            {
                EngineSpeedMultiplier = 1;
            }
        }

        private void StartupSocial()
        {
            Logger.LogDebug("Loading Achievements");
            SocialManager.LoadAchievements();
            AnalyticsManager.LogEvent(_FirstLaunch ? "FirstLaunch" : "Launch");
        }

        private static void StartupGraphics()
        {
            Logger.LogDebug("Shader Manager Init");
            ShaderManager.StaticInit();
            Logger.LogDebug("Shader Manager Init Complete");

            if (!GraphicsManager.HasInit())
            {
                GraphicsManager.StaticInit();
                Logger.Log(Logger.LogType.WARNING, "Graphics manager not init by developer during GameCore.init");
            }
            if (CurrentGameMode == GameMode.VIDEOBET)
            {
                // In videobet mode every window renders ten empty frames before the renderers are
                // unpaused.
                for (int i = 0; i < 10; i++)
                {
                    foreach (WindowInstance wind in GraphicsManager.GetWindows())
                    {
                        wind.GetRenderEngine().Render(new LinkedList<Graphics.Sprites.Sprite>());
                    }
                }
            }
            GraphicsManager.BlockedUpdate();
            Logger.LogDebug("Renderers no longer paused");
            if (CurrentGameMode == GameMode.VIDEOBET)
            {
                GraphicsManager.PauseRendering(false);
            }
        }

        private static void StartupInitialiseFirstServices()
        {
            if (Debug)
            {
                Logger.LogDebug("DataManager Init");
            }
            DataManager.StaticInit();
            if (Debug)
            {
                Logger.LogDebug("DataManager Init Complete");
            }
            if (Debug)
            {
                Logger.LogDebug("InputManager Init");
            }
            InputManager.StaticInit();
            if (Debug)
            {
                Logger.LogDebug("InputManager Init Complete");
            }
            if (Debug)
            {
                Logger.LogDebug($"Pal Class: {PalGateway.ActivePal?.ToString() ?? "null"}");
            }
            PalGateway.ActivePal.Initialise();
            // The thread is named only if it has no name yet, since a thread's name can be set
            // once.
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
            {
                Thread.CurrentThread.Name = "MainThread";
            }
            if (Debug)
            {
                Logger.LogDebug("LanguageManager Init");
            }
            LanguageManager.StaticInit();
            if (Debug)
            {
                Logger.LogDebug("LanguageManager Init Complete");
            }
            if (Debug)
            {
                Logger.LogDebug("GameStateService Init");
            }
            GameStateService.StaticInit();
            if (Debug)
            {
                Logger.LogDebug("GameStateService Init complete");
            }
            if (Debug)
            {
                Logger.LogDebug("Create system textures");
            }
            TextureManager.InitialiseSystemTextures();
            if (Debug)
            {
                Logger.LogDebug("Create system textures complete");
            }
            if (Debug)
            {
                Logger.LogDebug("Audio Manager Init");
            }
            AudioManager.StaticInit();
            if (Debug)
            {
                Logger.LogDebug("Audio Manager Init Complete");
            }
            if (Debug)
            {
                Logger.LogDebug("VolumeControl Init");
            }
            VolumeControl.StaticInit();
            if (Debug)
            {
                Logger.LogDebug("VolumeControl Init Complete");
            }
            if (Debug)
            {
                Logger.LogDebug("LayoutIO Init");
            }
            LayoutIo.StaticInit();
            if (Debug)
            {
                Logger.LogDebug("LayoutIO Init Complete");
            }
            if (Debug)
            {
                Logger.LogDebug("PurchaseManager Init");
            }
            PurchaseManager.StaticInit();
            if (Debug)
            {
                Logger.LogDebug("PurchaseManager Init Complete");
            }
            if (Debug)
            {
                Logger.LogDebug("Achievement Manager Init");
            }
            SocialManager.StaticInit();
            if (Debug)
            {
                Logger.LogDebug("Achievement Manager Init Complete");
            }
            if (Debug)
            {
                Logger.LogDebug("Animation Controller Init");
            }
            AnimationController.StaticInit();
            if (Debug)
            {
                Logger.LogDebug("Animation Controller Init Complete");
            }
            // Analytics is not started in videobet mode, matching the skipped first-launch
            // tracking there.
            if (CurrentGameMode != GameMode.VIDEOBET)
            {
                if (Debug)
                {
                    Logger.LogDebug("Analytics Manager Init");
                }
                AnalyticsManager.StaticInit();
                if (Debug)
                {
                    Logger.LogDebug("Analytics Manager Init Complete");
                }
            }
        }

        private void StartupPostLoadContent()
        {
            Logger.LogDebug("Start Post Load Content");
            try
            {
                if (!PostLoadContent())
                {
                    throw new LoggedException("GameCore PostLoadContent returned false");
                }
            }
            catch (Exception ex)
            {
                if (_RaiseExceptions)
                {
                    throw;
                }
                Logger.Log(Logger.LogType.ERROR, "Post Load Content exception");
                Logger.Log(Logger.LogType.ERROR, ex);
                _IsRunning = false;
            }
            Logger.LogDebug("End Post Load Content");
            _HasLoaded = true;
        }

        private void StartupLoadContent()
        {
            Logger.LogDebug("Start Load Content");
            try
            {
                SystemMonitor.PreLoadContent();
                if (!LoadContent())
                {
                    throw new LoggedException("GameCore LoadContent returned Failed");
                }
                // Layout XML loads in the background; waiting more than 20 seconds for it is
                // treated as a failure.
                var loadingTimer = DateTime.Now;
                while (LayoutIo.IsLoadingXML())
                {
                    Thread.Sleep(0);
                    if (DateTime.Now - loadingTimer > TimeSpan.FromSeconds(20)) // 20 Seconds in, still not done
                    {
                        throw new Exception("Loading of content has waited for 20 seconds, suggesting content is missing");
                    }
                }
                SystemMonitor.PostLoadContent();
            }
            catch (Exception ex)
            {
                if (_RaiseExceptions)
                {
                    throw;
                }
                Logger.Log(Logger.LogType.ERROR, "Load Content exception");
                Logger.Log(Logger.LogType.ERROR, ex);
                _IsRunning = false;
            }
            Logger.LogDebug("End Load Content");
        }

        private void InternalUpdate()
        {
            // Scaled game time: at a multiplier of 0.5 each frame advances 83,333 ticks instead of
            // 166,666; the pal always gets the unscaled step.
            var ticksAsTimespan = TimeSpan.FromTicks((long)(TicksElapsed * EngineSpeedMultiplier));

            PalGateway.ActivePal.Update(TimeSpan.FromTicks(TicksElapsed));
            SystemMonitor.PreUpdate();
            // Events are updated both before and after the other services, so events raised during
            // the frame are handled in that same frame.
            EventsService.Update(ticksAsTimespan);
            GraphicsManager.Update();
            UpdateService.Update(ticksAsTimespan);
            AnimationController.Update(ticksAsTimespan);
            ButtonPanelAnimationController.Update(ticksAsTimespan);
            InputManager.Update();
            AudioManager.Update(ticksAsTimespan);
            GameStateService.Update();
            PurchaseManager.Update();
            SystemMonitor.PostUpdate();
            EventsService.Update(ticksAsTimespan);
            if (Keyboard.IsKeyDown(Keyboard.Key.ESCAPE))
            {
                Exit();
            }
        }

        private void DebugInternalUpdate()
        {
            Stopwatch sw = Stopwatch.StartNew();
            var start = sw.Elapsed.TotalMilliseconds;
            var ticksAsTimespan = TimeSpan.FromTicks((long)(TicksElapsed * EngineSpeedMultiplier));

            PalGateway.ActivePal.Update(TimeSpan.FromTicks(TicksElapsed));
            SystemMonitor.PreUpdate();
            EventsService.Update(ticksAsTimespan);
            var eventsService = sw.Elapsed.TotalMilliseconds;
            GraphicsManager.Update();
            var graphicsManager = sw.Elapsed.TotalMilliseconds;
            if (Keyboard.IsKeyDown(Keyboard.Key.ESCAPE))
            {
                Exit();
            }

            UpdateService.Update(ticksAsTimespan);
            var updateService = sw.Elapsed.TotalMilliseconds;
            AnimationController.Update(ticksAsTimespan);
            var animationController = sw.Elapsed.TotalMilliseconds;
            ButtonPanelAnimationController.Update(ticksAsTimespan);
            var buttonAnim = sw.Elapsed.TotalMilliseconds;
            InputManager.Update();
            var inputManager = sw.Elapsed.TotalMilliseconds;
            AudioManager.Update(ticksAsTimespan);
            var audioManager = sw.Elapsed.TotalMilliseconds;
            GameStateService.Update();
            var gameState = sw.Elapsed.TotalMilliseconds;
            ConsoleService.Update(ticksAsTimespan);
            LayoutAdjuster.Update(ticksAsTimespan);
            PurchaseManager.Update();
            // Timings are logged only when the frame's update took longer than one frame, about
            // 16.67 ms.
            if (gameState - start > MAIN_LOOP_MS)
            {
                Logger.LogDebug("-------------------");
                Logger.LogDebug("SysMonitor : " + (eventsService - start));
                Logger.LogDebug("GraphicsManager : " + (graphicsManager - eventsService));
                Logger.LogDebug("UpdateService : " + (updateService - graphicsManager));
                Logger.LogDebug("AnimationController: " + (animationController - updateService));
                Logger.LogDebug("ButtonPanelAnimationController: " + (buttonAnim - animationController));
                Logger.LogDebug("InputManager : " + (inputManager - buttonAnim));
                Logger.LogDebug("AudioManager : " + (audioManager - inputManager));
                Logger.LogDebug("GameStateService : " + (gameState - audioManager));
                Logger.LogDebug("----Update Overrun :" + (gameState - start));
            }

            EventsService.Update(ticksAsTimespan);
            SystemMonitor.PostUpdate();
        }

        /// <summary>
        /// Gets the game's timespan since the game was started.
        /// </summary>
        /// <returns>Timespan since game was started</returns>
        public static TimeSpan GetGameTime(bool highPrecision = false)
        {
            // The default result is the wall clock time, not time since start; only high precision
            // gives time since the game loop began, and it needs Run to have started the frame
            // timer.
            return highPrecision ? new TimeSpan(_FrameTimer.Elapsed.Ticks) : new TimeSpan(DateTime.Now.Ticks);
        }

        /// <summary>
        /// Triggers Dispose, but alerts the main thread of a request to exit.
        /// </summary>
        public void Exit()
        {
            if (_Singleton == null)
            {
                return;
            }
            // Only the loop flag is cleared; the loop then leaves and calls Dispose on the game
            // thread.
            _IsRunning = false;
        }

        /// <summary>
        /// Getter for <see cref="GameCore.HasInit"/>
        /// </summary>
        /// <returns></returns>
        public static bool IsInit()
        {
            return _HasInit;
        }

        /// <summary>
        /// Getter for <see cref="GameCore.HasLoaded"/>
        /// </summary>
        /// <returns></returns>
        public static bool IsLoaded()
        {
            return _HasLoaded;
        }

        /// <summary>
        /// Sets the active currency type for kraken's prefixes and formatting
        /// </summary>
        /// <param name="type">The type of currency to use from <see cref="SupportedRegion"/> You may use <see cref="SupportedRegion.CREDITS"/>, which don't have any currency prefixes.</param>
        public static void SetActiveCurrencyType(SupportedRegion type)
        {
            _ActiveCurrencyType = type;
        }

        /// <summary>
        /// Gets what currency type is currently active.
        /// </summary>
        /// <returns>The active currency type <see cref="SupportedRegion"/> You may use <see cref="SupportedRegion.CREDITS"/>, which don't have any currency prefixes.</returns>
        public static SupportedRegion GetActiveCurrencyType()
        {
            return _ActiveCurrencyType;
        }

        /// <summary>
        /// Locks the main update thread.
        /// Use this whenever you are modifying a <see cref="GameObject"/> from a thread other than
        /// the main render thread.
        /// </summary>
        public static void Lock()
        {
            // The lock supports recursion, so the game thread can take it again; each Lock must be
            // matched by UnLock on the same thread.
            _ClassLock.EnterWriteLock();
        }

        /// <summary>
        /// Unlocks the main update thread.
        /// </summary>
        public static void UnLock()
        {
            _ClassLock.ExitWriteLock();
        }
    }
}
