/*
 * Binds an Android OpenTK surface to the engine's first window instance, creating or re-attaching
 * that window's render engine when the frame buffer is built and recomputing its target resolution
 * and view rectangle whenever the surface is resized. CreateFrameBuffer holds the game core lock
 * and pauses rendering, waits for core init, fetches window 0, builds an OpenGL ES 3 buffer and
 * then calls SetupRender. OnSizeChanged re-reads the resolution settings on each call, turns the
 * screen size into a clamped target resolution, and picks either a centred letterboxed view or a
 * full-screen view. The instance and the static Singleton are shared between these paths.
 */
namespace Kraken.Android.Graphics
{
    using Core.ErrorManagement;
    using Core.GameLogic;
    using Core.Graphics;
    using System;
    using System.Threading;
    using global::Android.Content;
    using global::Android.Graphics;
    using global::Android.Util;
    using OpenTK;
    using OpenTK.Graphics;

    [Kraken.Core.UsefulThings.Preserve(AllMembers = true)]
    public class AndroidGameView : OpenTK.Platform.Android.AndroidGameView
    {
        /// <summary>
        /// Holds the most recently constructed view; each constructor call overwrites it.
        /// </summary>
        internal static AndroidGameView Singleton;

        /// <summary>
        /// The current window instance for this window
        /// </summary>
        private Core.Graphics.WindowInstance _CurrentInstance;

        /// <summary>
        /// Resolution settings loaded by GetTargetDataFromINI, refreshed on every size change.
        /// </summary>
        private float _TargetResolutionX;
        private float _MaximumTargetResolutionY;
        private float _MinimumTargetResolutionY;
        private float _MaxPercentOverTargetRatio;
        public AndroidGameView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Singleton = this;
            this.SetZOrderOnTop(true);

            // Requests 8 bits per RGBA channel, a 16-bit depth buffer, no stencil, no
            // multisampling, two buffers and no stereo; the surface holder is set to RGBA8888 to
            // match.
            GraphicsMode = new OpenTK.Platform.Android.AndroidGraphicsMode(new ColorFormat(8, 8, 8, 8), 16, 0, 0, 2, false);
            Holder.SetFormat(Format.Rgba8888);
        }

        public void SetWindowInstance(Core.Graphics.WindowInstance currentInstance)
        {
            _CurrentInstance = currentInstance;
        }

        /// <summary>
        /// Each setting that is missing or not a number falls back to its default: width 1920,
        /// height range 1080 to 1440, ratio tolerance 10 percent.
        /// </summary>
        private void GetTargetDataFromINI()
        {
            if (!float.TryParse(DataManager.GetINIValue("TargetResolutionX") + "", out _TargetResolutionX))
            {
                _TargetResolutionX = 1920;
            }

            if (!float.TryParse(DataManager.GetINIValue("MaximumResolutionY") + "", out _MaximumTargetResolutionY))
            {
                _MaximumTargetResolutionY = 1440;
            }

            if (!float.TryParse(DataManager.GetINIValue("MinimumResolutionY") + "", out _MinimumTargetResolutionY))
            {
                _MinimumTargetResolutionY = 1080;
            }

            if (!float.TryParse(DataManager.GetINIValue("MaxPercentOverTargetRatio") + "", out _MaxPercentOverTargetRatio))
            {
                _MaxPercentOverTargetRatio = 10;
            }
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            // If no instance is set yet, this blocks until the engine has created window 0.
            if (_CurrentInstance == null)
            {
                UpdateCurrentInstance();
            }

            if (_CurrentInstance != null)
            {
                float currentWidth = w;
                float currentHeight = h;

                GetTargetDataFromINI();

                (_CurrentInstance as WindowInstance).SetWindowSize(new Core.Rect(0, 0, currentWidth, currentHeight));

                // Target height keeps the screen's aspect at the target width; for a 2400x1080
                // screen, 1920 / 2.222 gives 864.
                Vector2 TargetResolution = new Vector2(_TargetResolutionX, _TargetResolutionX / (currentWidth / currentHeight));


                // Clamping into the height range changes the target aspect; the 864 above becomes
                // 1080, so the ideal ratio is 1920 / 1080 = 1.778.
                TargetResolution.Y = (float)Math.Max(TargetResolution.Y, _MinimumTargetResolutionY);
                TargetResolution.Y = (float)Math.Min(TargetResolution.Y, _MaximumTargetResolutionY);

                float idealRatio = TargetResolution.X / TargetResolution.Y;
                float currentRatio = (float)(currentWidth / currentHeight);

                // Percentage gap between screen and ideal ratio, relative to their mean; (2.222 -
                // 1.778) / 2.0 * 100 truncates to 22.
                int difference = (int)(((currentRatio - idealRatio) / ((currentRatio + idealRatio) / 2)) * 100);

                // Only a screen wider than the ideal ratio gives a positive gap, so with the
                // default tolerance of 10 narrower screens never lock; 22 does lock.
                if (difference >= (int)Math.Round(_MaxPercentOverTargetRatio))
                {
                    (_CurrentInstance as WindowInstance).SetContentAspectRatioLock(true);
                }
                else
                {
                    (_CurrentInstance as WindowInstance).SetContentAspectRatioLock(false);
                }

                if ((_CurrentInstance as WindowInstance).GetContentAspectRatioLock())
                {
                    // Fits the ideal ratio inside the screen, adding .5 before the int cast to
                    // round; 2400 wide needs 1350 high, which exceeds 1080, so height becomes 1080
                    // and width 1920.
                    float x = currentWidth;
                    float y = (int)((currentWidth / idealRatio) + .5f);

                    if (y > h)
                    {
                        y = h;
                        x = (int)((y * idealRatio) + .5f);
                    }

                    // Centres the fitted view; for 1920x1080 inside 2400x1080 this gives dx 240
                    // and dy 0.
                    float dx = (float)(currentWidth / 2.0) - (float)(x / 2.0);
                    float dy = (float)(currentHeight / 2.0) - (float)(y / 2.0);

                    (_CurrentInstance as WindowInstance).SetTargetSize(new Core.Rect(0, 0, (float)Math.Round(TargetResolution.X), (float)Math.Round(TargetResolution.Y)));

                    (_CurrentInstance as WindowInstance).SetView(new Core.Rect(dx, dy, (float)Math.Round(x), (float)Math.Round(y)));
                    (_CurrentInstance as WindowInstance).UpdateCanvasScaling();
                }
                else
                {
                    (_CurrentInstance as WindowInstance).SetTargetSize(new Core.Rect(0, 0, (float)Math.Round(TargetResolution.X), (float)Math.Round(TargetResolution.Y)));
                    (_CurrentInstance as WindowInstance).SetView(new Core.Rect(0, 0, (float)Math.Round(currentWidth), (float)Math.Round(currentHeight)));
                    (_CurrentInstance as WindowInstance).UpdateCanvasScaling();
                }
                
                // Flags the viewport so the renderer picks up the new view; skipped while no
                // render engine exists.
                _CurrentInstance.GetRenderEngine()?.SetViewportDirty();
            }
        }

        /// <summary>
        /// Spins, yielding the thread, until window 0 exists; it does not return while the window
        /// is missing.
        /// </summary>
        private void UpdateCurrentInstance()
        {
            while (_CurrentInstance == null)
            {
                Thread.Sleep(0);
                _CurrentInstance = GraphicsManager.GetWindow(0);
            }
        }

        protected override void CreateFrameBuffer()
        {
            // The lock and render pause cover the whole rebuild; clearing the instance forces
            // window 0 to be fetched again.
            GameCore.Lock();
            GraphicsManager.PauseRendering(true);
            ContextRenderingApi = GLVersion.ES3;
            _CurrentInstance = null;

            while (!GameCore.HasInit)
            {
                Thread.Sleep(0);
            }

            UpdateCurrentInstance();

            // The base call creates the GL context that SetupRender hands to the render engine, so
            // it must come first.
            base.CreateFrameBuffer();

            SetupRender();

            GraphicsManager.PauseRendering(false);
            GameCore.UnLock();
        }

        private void SetupRender()
        {
            try
            {
                // Releases the new GL context from the calling thread before it is given to the
                // render engine.
                MakeNotCurrent();

                // An existing engine is kept and only re-linked to this view and the new context.
                if (_CurrentInstance.GetRenderEngine() != null)
                {
                    (_CurrentInstance as WindowInstance).SetInternalWindow(this);

                    if (GraphicsContext != null)
                    {
                        (_CurrentInstance.GetRenderEngine() as RenderEngine).SetGraphicsContext(_CurrentInstance, GraphicsContext);
                    }
                }
                else
                {
                    // Otherwise the engine type is built through its non-public instance
                    // constructor taking the window instance and the GL context.
                    object o = Activator.CreateInstance(Core.SystemTypes.RenderEngine, System.Reflection.BindingFlags.NonPublic |
                                                        System.Reflection.BindingFlags.Instance, null, new object[] { _CurrentInstance, GraphicsContext }, null);
                    (_CurrentInstance as WindowInstance).SetRenderEngine((RenderEngine)o);
                }

                // Both paths apply the camera offset from the window's initial request.
                _CurrentInstance.GetRenderEngine().SetOffset(_CurrentInstance.GetInitialWindowRequest().CameraOffsetX, _CurrentInstance.GetInitialWindowRequest().CameraOffsetY);
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, so CreateFrameBuffer still resumes
                // rendering and releases the lock.
                Logger.Log(Logger.LogType.CRITICAL, $"Render Engine Creation Exceptioned : {e}");
            }
        }
    }
}
