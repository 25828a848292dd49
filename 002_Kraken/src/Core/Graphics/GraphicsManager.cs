/*
 * Keeps the engine's open windows and a Z-ordered list of sprites to render, all as process-wide
 * static state. RequestWindow queues a WindowRequest and hands back its ID at once. StaticInit
 * needs at least one queued request and runs once until StaticDispose resets it; it builds a
 * window for each request through Activator, using the type in SystemTypes.GraphicsWindowInstance,
 * and raises WindowCreated. Update builds windows requested after that. Once init has happened,
 * losing the last window, whether through DestroyWindow or a window disposing itself, tells the
 * game to exit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kraken.Core.Debugging;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;

namespace Kraken.Core.Graphics
{
    public static class GraphicsManager
    {
        /// <summary>
        /// Live windows keyed by the ID RequestWindow assigned. Entries leave through
        /// DestroyWindow, through Update when a window reports itself disposed, or all at once in
        /// StaticDispose.
        /// </summary>
        private static readonly Dictionary<int, WindowInstance> _CurrentWindows = new Dictionary<int, WindowInstance>();
        /// <summary>
        /// Requests waiting to become windows. StaticInit drains them as one batch; Update takes
        /// them one at a time.
        /// </summary>
        private static readonly Queue<WindowRequest> _PendingWindowRequests = new Queue<WindowRequest>();

        /// <summary>
        /// Kept in ascending Z order by RegisterSprite, so walking first to last visits lower Z
        /// before higher. GetSpritesToRender returns this live list itself, not a copy.
        /// </summary>
        private static readonly LinkedList<Sprite> _SpritesToRender = new LinkedList<Sprite>();
        /// <summary>
        /// Sprites marked through AddDirtySprite, held without duplicates until the debug S-key
        /// dump writes them out and empties the list.
        /// </summary>
        private static readonly List<Sprite> _DirtySprites = new List<Sprite>();

        public static LinkedList<Sprite> GetSpritesToRender()
        {
            return _SpritesToRender;
        }

        /// <summary>
        /// Set only after StaticInit has built every pending window. It gates the
        /// exit-when-no-windows checks, so an empty window set before init does not end the game.
        /// </summary>
        private static bool _GmHasInit;

        /// <summary>
        /// IDs come from a counter that starts at 0 and rises by one per call, so the first three
        /// requests get 0, 1 and 2. The ID is written into the request before it is queued, because
        /// the struct is copied into the queue. The window itself is built later, by StaticInit or
        /// Update.
        /// </summary>
        public static int RequestWindow(WindowRequest request)
        {
            Logger.LogDebug("Registering Window Request");
            request.WindowID = _LastNewWindowID;
            _PendingWindowRequests.Enqueue(request);
            _LastNewWindowID++;
            return _LastNewWindowID - 1;
        }

        public static void DestroyWindow(WindowInstance instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");
            // The key is read back from the request the window was built from, so the entry is
            // removed under the same ID that RequestWindow returned.
            _CurrentWindows.Remove(instance.GetInitialWindowRequest().WindowID);
            instance.Dispose();
            // Closing the last window after init ends the game; before init an empty set is normal
            // and ignored.
            if (HasInit() && _CurrentWindows.Count <= 0)
                GameCore.GetInstance().Exit();
        }

        /// <summary>
        /// Returns the manager to its pre-init state. The ID counter restarts at 0, windows are
        /// disposed and dropped, queued requests and render sprites are cleared, and the three
        /// graphics events are undefined so PreInit can define them again.
        /// </summary>
        internal static void StaticDispose()
        {
            _LastNewWindowID = 0;
            _GmHasInit = false;
            // Iterates a snapshot copy of the values, so disposing a window cannot alter the
            // collection being enumerated.
            foreach (var window in _CurrentWindows.Values.ToList())
            {
                window.Dispose();
            }
            _CurrentWindows.Clear();
            _PendingWindowRequests.Clear();
            _SpritesToRender.Clear();
            EventsService.UnDefineEvent(Defined.Graphics.WindowCreated);
            EventsService.UnDefineEvent(Defined.Graphics.WindowCanvasOffsetChanged);
            EventsService.UnDefineEvent(Defined.Graphics.ViewPortChanged);
            // Mirrors the hook made in StaticInit, under the same debug and registration
            // conditions.
            if (GameCore.Debug && EventsService.IsEventRegistered(Defined.Input.KeyReleased))
            {
                EventsService.UnHookEvent(Defined.Input.KeyReleased, OnKeyRelease);
            }
        }

        /// <summary>
        /// Defines the graphics events as engine events. StaticInit and Update trigger
        /// WindowCreated, so this is meant to run before them.
        /// </summary>
        public static void PreInit()
        {
            EventsService.DefineEvent(Defined.Graphics.WindowCreated, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Defined.Graphics.WindowCanvasOffsetChanged, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Defined.Graphics.ViewPortChanged, EventsService.EventType.ENGINE);
        }

        /// <summary>
        /// Returns false, with nothing changed, if init already happened or no window was
        /// requested. Otherwise it builds windows in queue order, files each under its ID and
        /// raises WindowCreated with the window as data. If a creation throws, the exception is
        /// logged, false is returned, and both the queue and _GmHasInit are left as they were.
        /// </summary>
        public static bool StaticInit()
        {
            Logger.LogDebug("Beginning Graphics Manager Init");
            if (_GmHasInit)
            {
                Logger.Log(Logger.LogType.ERROR, "Attempting Graphics Mananger Init but it has already been init");
                return false;
            }
            if (_PendingWindowRequests.Count == 0)
            {
                Logger.Log(Logger.LogType.ERROR, "Attempting Graphics Mananger Init with no requested windows");
                return false;
            }
            Logger.LogDebug("Generating Windows");
            try
            {
                foreach (var request in _PendingWindowRequests)
                {
                    Logger.LogDebug("Attempting Window Creation");
                    // The concrete window type is picked at runtime from SystemTypes, and the
                    // request is passed to its constructor.
                    WindowInstance window = (WindowInstance) Activator.CreateInstance(SystemTypes.GraphicsWindowInstance, request);
                    _CurrentWindows.Add(request.WindowID, window);
                    EventsService.TriggerEvent(Defined.Graphics.WindowCreated, window);
                    Logger.LogDebug("Completed Window Creation");
                }
            }
            catch (Exception e)
            {
                Logger.LogDebug("Window generation failed, Reason : " + Describe.DescribeException(e));
                return false;
            }
            // The loop above enumerates the queue without dequeuing, so it is emptied only after
            // every window was built.
            _PendingWindowRequests.Clear();
            _GmHasInit = true;
            // The sprite-dump key handler is wired up only in debug runs where KeyReleased already
            // exists.
            if (GameCore.Debug && EventsService.IsEventRegistered(Defined.Input.KeyReleased))
            {
                EventsService.HookEvent(Defined.Input.KeyReleased, OnKeyRelease);
            }
            return true;
        }

        /// <summary>
        /// Contains is a linear scan, so a sprite added twice is kept once, at a cost that grows
        /// with the dirty list.
        /// </summary>
        internal static void AddDirtySprite(Sprite sprite)
        {
            if (_DirtySprites.Contains(sprite))
                return;

            _DirtySprites.Add(sprite);
        }

        /// <summary>
        /// Debug helper. When S is released, it writes one line per dirty sprite to NewSprites.txt,
        /// replacing any earlier file, then clears the dirty list. Anchored sprites write their
        /// offsets; others write their X and Y. Any other key, or an empty list, does nothing.
        /// </summary>
        private static void OnKeyRelease(object data)
        {
            if (!GameCore.Debug)
                return;
            if (_DirtySprites.Count == 0)
                return;
            // The event data is cast straight to Keyboard.Key, so KeyReleased has to carry a key
            // value.
            if ((Keyboard.Key) data == Keyboard.Key.S)
            {
                using (var streamWriter = File.CreateText("NewSprites.txt"))
                {
                    foreach (var dirtySprite in _DirtySprites)
                    {
                        var posstr = (dirtySprite.ParentAnchor==null)?$"Position: X={dirtySprite.X}, Y={dirtySprite.Y}":$"Offset: X={dirtySprite.XOffset} Y={dirtySprite.YOffset}";
                        streamWriter.WriteLine($"Sprite: {dirtySprite.Name}, {posstr}, Scale: X={dirtySprite.ScaleX} Y={dirtySprite.ScaleY} ");
                    }
                }
                _DirtySprites.Clear();
            }
        }

        /// <summary>
        /// Calls ThreadedRender on every non-null, non-disposed window, working over an array copy.
        /// The results are combined with a non-short-circuit |, so every window renders and the
        /// result is true when at least one window returned true.
        /// </summary>
        internal static bool ManualRender()
        {
            return _CurrentWindows?.Values.ToArray().Where(g => g != null)
                .Where(a => !a.IsDisposed())
                .Aggregate(false, (current, w) => current | w.ThreadedRender()) ?? false;
        }

        /// <summary>
        /// Lets each live window process its pending events; null or disposed windows are skipped.
        /// </summary>
        internal static void BlockedUpdate()
        {
            if(_CurrentWindows==null)
                return;
            foreach (var window in _CurrentWindows.Values.Where(a => a!=null).Where(a=> !a.IsDisposed()))
            {
                window.ProcessEvents();
            }
        }

        /// <summary>
        /// Passes the texture ID to every window that has a render engine, so each renderer
        /// releases its own copy.
        /// </summary>
        internal static void UnloadSourceTexture(int id)
        {
            if(_CurrentWindows==null)
                return;
            foreach (var window in _CurrentWindows.Values.Where(w => w.GetRenderEngine() != null))
            {
                window.GetRenderEngine().UnloadSourceTexture(id);
            }
        }

        /// <summary>
        /// Per-frame step. It builds windows requested since init, handles the F4 and F9 debug
        /// toggles, drops windows that have disposed themselves, and exits the game when none
        /// remain after init.
        /// </summary>
        internal static void Update()
        {
            // Unlike StaticInit, each request is dequeued before its window is built, so if a
            // creation throws, that request has already left the queue.
            while (_PendingWindowRequests.Count > 0)
            {
                var request = _PendingWindowRequests.Dequeue();
                Logger.LogDebug("Attempting Window Creation");
                WindowInstance window = (WindowInstance)Activator.CreateInstance(SystemTypes.GraphicsWindowInstance, request);
                _CurrentWindows.Add(request.WindowID, window);
                EventsService.TriggerEvent(Defined.Graphics.WindowCreated, window);
                Logger.LogDebug("Completed Window Creation");
            }
            if (_PendingWindowRequests.Count > 0)
                _PendingWindowRequests.Clear();
            if (GameCore.Debug)
            {
                if (Keyboard.IsKeyPressed(Keyboard.Key.F4))
                    SystemMonitor.SystemTextEnabled = !SystemMonitor.SystemTextEnabled;
                if (Keyboard.IsKeyPressed(Keyboard.Key.F9))
                    SystemMonitor.AudioDebugEnabled = !SystemMonitor.AudioDebugEnabled;
            }
            // The keys are copied to a list first, because removing from a dictionary while
            // enumerating it throws.
            foreach (var window in _CurrentWindows.Where(a=>a.Value.IsDisposed()).Select(a=>a.Key).ToList())
            {
                _CurrentWindows.Remove(window);
            }
            if (HasInit() && _CurrentWindows.Count <= 0)
                GameCore.GetInstance().Exit();
        }

        /// <summary>
        /// Returns null for any ID without a live window, including IDs still pending or already
        /// destroyed.
        /// </summary>
        public static WindowInstance GetWindow(int id)
        {
            return _CurrentWindows.ContainsKey(id) ? _CurrentWindows[id] : null;
        }

        public static List<WindowInstance> GetWindows()
        {
            // Returns a new list, so callers can change it without affecting the dictionary.
            return new List<WindowInstance>(_CurrentWindows.Values);
        }

        public static int GetActiveWindowCount()
        {
            return _CurrentWindows.Count;
        }

        public static void PauseRendering(bool state)
        {
            foreach (var window in _CurrentWindows.Values)
            {
                window.RendererPaused(state);
            }
        }

        /// <summary>
        /// Inserts the sprite before the first sprite whose Z is greater than or equal to its own,
        /// or at the end if there is none. With Z values 1, 3, 3, 5, a new Z 3 sprite goes between
        /// the 1 and the first 3, so among equal Z values the newest comes first. In debug runs a
        /// duplicate only logs a warning; the sprite is still inserted again.
        /// </summary>
        internal static void RegisterSprite(Sprite s)
        {
            if (GameCore.Debug && _SpritesToRender.Contains(s))
                Logger.Log(Logger.LogType.WARNING,
                    "GraphicsManager:RegisterSprite Sprite Registered Twice : " + s.GetType());
            if (s == null) throw new ArgumentNullException(nameof(s));
            var nextSprite = _SpritesToRender.FirstOrDefault(a => a.Z >= s.Z);
            if (nextSprite != null)
            {
                // Find turns the matched sprite back into its list node, which AddBefore needs.
                var currentNextSprite = _SpritesToRender.Find(nextSprite);
                if (currentNextSprite!=null)
                    _SpritesToRender.AddBefore(currentNextSprite, s);
            }
            else
            {
                _SpritesToRender.AddLast(s);
            }
        }

        internal static void UnRegisterSprite(Sprite s)
        {
            if (s == null) throw new ArgumentNullException(nameof(s));
            // LinkedList.Remove drops only the first occurrence, so a sprite registered twice
            // remains listed once.
            _SpritesToRender?.Remove(s);
        }

        public static bool HasInit()
        {
            return _GmHasInit;
        }

        /// <summary>
        /// Next ID RequestWindow hands out; StaticDispose resets it to 0.
        /// </summary>
        private static int _LastNewWindowID = 0;

        /// <summary>
        /// Describes a window to build: position, size, title, device, camera offset, mode, scale
        /// and vsync, plus a host control for embedded windows. WindowID is internal and set by
        /// RequestWindow; X and Y remain writable.
        /// </summary>
        public struct WindowRequest
        {
            public readonly int CameraOffsetX;
            public readonly int CameraOffsetY;
            public readonly int DeviceID;
            public readonly object FormsControl;
            public readonly int Height;
            public readonly float ScaleX;
            public readonly float ScaleY;
            public readonly string Title;
            public readonly int Width;
            public readonly WindowInstance.WindowMode WindowMode;
            public int X;
            public int Y;
            internal bool VSync;
            internal int WindowID;

            /// <summary>
            /// Constructor for a standalone window: FormsControl is null, and WindowID is 0 until
            /// RequestWindow sets it.
            /// </summary>
            public WindowRequest(int deviceID, int x, int y, int width, int height, string title, int cameraOffsetX,
                int cameraOffsetY, WindowInstance.WindowMode windowMode = WindowInstance.WindowMode.WINDOWED,
                float windowScaleX = 1f, float windowScaleY = 1f,
                bool vSync = true)
            {
                X = x;
                Y = y;
                Width = width;
                Height = height;
                Title = title;
                DeviceID = deviceID;
                CameraOffsetX = cameraOffsetX;
                CameraOffsetY = cameraOffsetY;
                WindowMode = windowMode;
                ScaleX = windowScaleX;
                ScaleY = windowScaleY;
                FormsControl = null;
                WindowID = 0;
                VSync = vSync;
            }

            /// <summary>
            /// Constructor for an embedded window: forces EMBEDDED mode with the given control as
            /// host, position 0,0, an empty title, device 0 and scale 1.
            /// </summary>
            public WindowRequest(object control,
                int targetWidth, int targetHeight, int cameraOffsetX = 0, int cameraOffsetY = 0, bool vSync = true)
            {
                X = 0;
                Y = 0;
                Width = targetWidth;
                Height = targetHeight;
                Title = "";
                DeviceID = 0;
                CameraOffsetX = cameraOffsetX;
                CameraOffsetY = cameraOffsetY;
                WindowMode = WindowInstance.WindowMode.EMBEDDED;
                ScaleX = 1.0f;
                ScaleY = 1.0f;
                FormsControl = control;
                WindowID = 0;
                VSync = vSync;
            }
        }

        public delegate void WindowEvent(int id);
    }
}
