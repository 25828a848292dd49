using System.Diagnostics;
using OpenTK;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.ErrorManagement;
using static Kraken.Core.UsefulThings;

namespace Kraken.Core.Graphics
{
    /// <summary>
    /// A window instance (for each screen) that requires OpenGL to function, it can have more than one.
    /// </summary>
    public abstract class WindowInstance : Object
    {
        #region Entities

        #region Serialized

        /// <summary>
        /// The last scale applied between the apparant window size and the canvas size (width)
        /// </summary>
        protected float _CanvasScaleX = 1f;

        /// <summary>
        /// The last scale applied between the apparant window size and the canvas size (height)
        /// </summary>
        protected float _CanvasScaleY = 1f;

        /// <summary>
        /// Holds one character per frame for the last FRAMES_TO_LOG frames of the debug string.
        /// </summary>
        protected char[] _FpsHistory = new char[FRAMES_TO_LOG];

        /// <summary>
        /// Starts as 60 '0' characters so the debug string is full length before any frame is
        /// logged.
        /// </summary>
        protected string _LastFpsDebugString = new string('0', FRAMES_TO_LOG);

        protected int _LastUpdate = -1;

        #endregion

        #endregion

        #region Simple Vars

        public enum WindowMode
        {
            WINDOWED = 0,
            WINDOWED_FULL_SCREEN,
            FULLSCREEN,
            EMBEDDED
        }

        #endregion

        #region Constants

        protected const int FRAMES_TO_LOG = 60;

        /// <summary>
        /// Used to calcuate fps
        /// </summary>
        protected const double TICKS_PER_MS = 10000000 / 1000;

        #endregion

        #region Static Variables

        protected static int _NextWindowID = 0;

        #endregion

        #region Instance Variables

        #region Serialized values

        protected Stopwatch _FrameTimer;

        protected GraphicsManager.WindowRequest _InitialWindowRequest;

        protected bool _IsDisposed;

        protected long _LastRender;

        /// <summary>
        /// True if the renderer should be paused
        /// </summary>
        protected bool _PauseRenderer;

        /// <summary>
        /// The render engine for this window.
        /// </summary>
        protected RenderEngine _RenderEngine;

        protected bool _RenderLoopActive;

        protected bool _ScreenAspectLocked;

        protected Vector4 _ScreenBounds;

        protected long _StartTicks;

        protected int _WindowID;

        #endregion

        #endregion

        #region Mostly logic

        public abstract void ProcessEvents();

        public abstract void MoveWindow(Vector2 newPosition);

        public abstract bool ThreadedRender();

        public override void Dispose()
        {
            // Sets _Disposed and _IsDisposed; IsDisposed reads _IsDisposed.
            _Disposed = true;
            _IsDisposed = true;

            // The engine is disposed and the reference cleared, so GetRenderEngine returns null
            // afterwards.
            _RenderEngine.DisposeIfNotNull();
            _RenderEngine = null;
        }

        #endregion

        #region Fire and forget

        /// <summary>
        /// When in locked mode, the logical window to be rendered on will be determined through the aspect ratio of the canvas.
        /// </summary>
        /// <param name="active"></param>
        public virtual void SetContentAspectRatioLock(bool active)
        {
            _ScreenAspectLocked = active;
        }

        /// <summary>
        ///     Debug FPS calculation method
        /// </summary>
        public virtual string GetLast60Frames()
        {
            return _LastFpsDebugString;
        }

        /// <summary>
        ///     Returns the bounds of the window as the renderer sees it
        /// </summary>
        public virtual Vector4 GetScreenBounds()
        {
            return _ScreenBounds;
        }

        /// <summary>
        ///     Pause or unpause rendering
        /// </summary>
        /// <param name="state"></param>
        public virtual void RendererPaused(bool state)
        {
            _PauseRenderer = state;
        }

        public virtual float GetHeight()
        {
            return _ScreenBounds.W;
        }

        public virtual float GetWidth()
        {
            return _ScreenBounds.Z;
        }

        /// <summary>
        /// Return the real height of the canvas, taking into account aspect locking
        /// </summary>
        /// <returns></returns>
        public virtual float GetCanvasHeight()
        {
            if (_ScreenAspectLocked)
            {
                // Under the aspect lock both sides use the smaller scale; with scales 2 and 1.5, a
                // 100x100 screen gives a 150x150 canvas.
                return _ScreenBounds.W * ((_CanvasScaleY < _CanvasScaleX) ? _CanvasScaleY : _CanvasScaleX);
            }

            return _ScreenBounds.W * _CanvasScaleY;
        }

        public virtual float GetCanvasWidth()
        {
            if (_ScreenAspectLocked)
            {
                return _ScreenBounds.Z * ((_CanvasScaleY < _CanvasScaleX) ? _CanvasScaleY : _CanvasScaleX);
            }

            return _ScreenBounds.Z * _CanvasScaleX;
        }

        /// <summary>
        /// The X scale factor of the window.
        /// </summary>
        /// <returns></returns>
        public virtual float GetWindowScaleX()
        {
            return _CanvasScaleX;
        }

        /// <summary>
        /// The Y scale factor of the window.
        /// </summary>
        /// <returns></returns>
        public virtual float GetWindowScaleY()
        {
            return _CanvasScaleY;
        }

        /// <summary>
        /// The canvas offset is kept in the X and Y parts of the screen bounds, the same values
        /// that shift the culling rectangle in BuildArrays.
        /// </summary>
        public Vector2 GetCanvasOffset()
        {
            return _ScreenBounds.Xy;
        }

        public virtual void SetCanvasOffset(float x, float y)
        {
            _ScreenBounds.X = x;
            _ScreenBounds.Y = y;
            // The engine can be missing before it is created or after Dispose; the bounds and the
            // event are still updated then.
            _RenderEngine?.SetOffset(x, y);
            EventsService.TriggerEvent(Defined.Graphics.WindowCanvasOffsetChanged, this);
        }

        public virtual void SetCanvasOffset(Vector2 vec)
        {
            SetCanvasOffset(vec.X, vec.Y);
        }

        public override bool IsDisposed()
        {
            return _IsDisposed;
        }

        public virtual int GetID()
        {
            return _WindowID;
        }

        public virtual RenderEngine GetRenderEngine()
        {
            return _RenderEngine;
        }

        public virtual GraphicsManager.WindowRequest GetInitialWindowRequest()
        {
            return _InitialWindowRequest;
        }

        public bool IsPaused()
        {
            return _PauseRenderer;
        }

        /// <summary>
        /// The window's own rectangle in pixels, and the part of it (the view) that shows the canvas.
        /// </summary>
        protected Rect _WindowRect = new Rect(0, 0, 0, 0);

        protected Rect _ViewRect = new Rect(0, 0, 0, 0);

        /// <summary>
        /// The canvas in game units: its offset and size, as the screen bounds hold them.
        /// </summary>
        public virtual Rect GetTargetSize()
        {
            return new Rect(_ScreenBounds);
        }

        public virtual Rect GetView()
        {
            return _ViewRect;
        }

        public virtual Vector2 GetViewOffset()
        {
            return _ViewRect.TopLeft();
        }

        public virtual float GetViewWidth()
        {
            return _ViewRect.Width;
        }

        public virtual float GetViewHeight()
        {
            return _ViewRect.Height;
        }

        public virtual Rect GetWindowSize()
        {
            return _WindowRect;
        }

        public bool GetContentAspectRatioLock()
        {
            return _ScreenAspectLocked;
        }

        #endregion
    }
}
