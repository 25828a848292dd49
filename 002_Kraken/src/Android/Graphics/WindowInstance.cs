/*
 * Android window wrapper for the engine. An embedded request adopts the request's AndroidGameView
 * as its internal window; other modes leave it null. ThreadedRender is the per-frame entry point:
 * it draws the current sprites through the attached render engine unless rendering is paused,
 * records frame timings in debug mode, and tears the window down once the loop is inactive or the
 * instance is disposed. Dispose only sets flags, so the actual teardown happens on the next
 * ThreadedRender call.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Android.Views;
using Kraken.Core;
using Kraken.Core.Debugging;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using static Kraken.Core.UsefulThings;
using Debug = System.Diagnostics.Debug;

namespace Kraken.Android.Graphics
{
    [Preserve(AllMembers = true)]
    public partial class WindowInstance : Kraken.Core.Graphics.WindowInstance
    {
		private AndroidGameView _InternalWindow = null;

		public WindowInstance(GraphicsManager.WindowRequest request)
        {
            // The display device is used only for the debug log below.
            var device = OpenTK.DisplayDevice.GetDisplay((OpenTK.DisplayIndex)request.DeviceID);
			// Rendering starts paused; ThreadedRender draws nothing until _PauseRenderer becomes
			// false.
			_PauseRenderer = true;
			Logger.LogDebug("Creating Window Instance");
			_InitialWindowRequest = request;
			_RenderLoopActive = true;
			var r = _InitialWindowRequest;
			_WindowID = _NextWindowID++;

			// Width divided by itself, so the scale is 1 for any nonzero width; the same holds for
			// the height below.
			_CanvasScaleX = (float) r.Width / (float) r.Width;
			_CanvasScaleY = (float) r.Height / (float) r.Height;

			_ViewRect = new Rect(r.CameraOffsetX, r.CameraOffsetY, r.Width, r.Height);

			_WindowRect = new Rect(r.CameraOffsetX, r.CameraOffsetY, r.Width, r.Height);


			// Only embedded mode links a view; the view gets a back-reference to this instance.
			if (r.WindowMode == WindowMode.EMBEDDED)
			{
				SetTargetSize(new Rect(0, 0, r.Width, r.Height));
				_InternalWindow = (AndroidGameView)_InitialWindowRequest.FormsControl;
				_InternalWindow.SetWindowInstance(this);
			}
			
			
			

			if (GameCore.Debug)
			{
				Logger.LogDebug(r.Width + "x" + r.Height + " " + device.RefreshRate + "htz at " + device.Bounds.X + "x" +
				                device.Bounds.Y);
				Logger.LogDebug("Building context");
				Logger.LogDebug("Render Thread Ready");
			}

			_FrameTimer = Stopwatch.StartNew();
			_LastRender = 0;

            // Sixty one-second buckets, each a digit character counting frames, all starting at
            // '0'.
            for (int i = 0; i < 60; i++) {
                _FpsHistory[i] = '0';
            }

            if (_InternalWindow != null)
            {
                _InternalWindow.Closing += WindowClosingCatch;
            }
        }

		internal AndroidGameView GetInternalWindow()
		{
			return _InternalWindow;
		}

		internal void SetRenderEngine(RenderEngine re)
		{
			this._RenderEngine = re;
		}

        public override void Dispose() {
            _IsDisposed = true;
			_RenderLoopActive = false;
        }

        /// <summary>
        /// Only a close raised by this window's own view disposes it; a close from any other sender
        /// is cancelled.
        /// </summary>
        private void WindowClosingCatch(object o, CancelEventArgs closeEvent)
        {
            if (o == this._InternalWindow)
            {
                Dispose();
            }
            else
            {
                closeEvent.Cancel = true;
            }
        }
        
		internal void SetInternalWindow(AndroidGameView iw)
		{
			this._InternalWindow = iw;
		}
        public override void ProcessEvents() {
            
        }

		/// <summary>
		/// Returns false only once the loop has gone inactive; any other pass, including one that
		/// logged an exception, returns true. The finally block also runs after the early false
		/// return, so that call is the one that tears down the view and render engine and removes
		/// the window.
		/// </summary>
		public override bool ThreadedRender()
		{
            try
            {
	            SystemMonitor.PreRender(_WindowID);

                if (!_RenderLoopActive)
                {
                    return false;
                }

                if (_PauseRenderer == false) {
	                _RenderEngine?.Render(GraphicsManager.GetSpritesToRender());
                }

                if (GameCore.Debug)
                {
                    UpdateFpsData(ref _LastUpdate);
                }
                SystemMonitor.PostRender(_WindowID);
				return true;
			}
			catch (Exception ex)
			{
				Logger.Log(Logger.LogType.CRITICAL, "Rendering Thread Exceptioned with :" + Describe.DescribeException(ex));
            }
            finally {
                if (!_RenderLoopActive || _IsDisposed)
                {
                    try
                    {
                        _RenderLoopActive = false;
						if (_InternalWindow != null)
						{
							_InternalWindow.Close();
							_InternalWindow.Dispose();
							_InternalWindow = null;
						}

						if (_RenderEngine != null)
						{
							_RenderEngine.Dispose();
							_RenderEngine = null;
						}
						GraphicsManager.DestroyWindow(this);
                    }
                    catch (Exception) {
                        Logger.LogDebug("Window takedown exceptioned");
                    }
                }
            }
			return true;
		}


        private void UpdateFpsData(ref int lastUpdate) {
            var fpsData = new StringBuilder();
            //Record FPS in an array and incremeant it when we get there
            var timeSampleIndex = (int)((_FrameTimer.Elapsed.Ticks / 10000.0 % 1000 / 1000.0) * 60);


            for (var i = 0; i < 60; i++) {
                if (timeSampleIndex != i) {
                    continue;
                }
                // Buckets skipped since the last call are reset to '0', so stale counts from a
                // full second ago drop out.
                while (lastUpdate != timeSampleIndex) {
                    lastUpdate = (lastUpdate + 1) % 60;
                    _FpsHistory[lastUpdate] = '0';
                }

                // Each bucket counts at most 9 frames, since it is stored as a single digit.
                if (_FpsHistory[i] < '9') {
                    _FpsHistory[i]++;
                }
            }

            int tot = 0;

            for (int i = 0; i < 60; i++) {
                // The current bucket shows as '.' and is left out, so the total counts frames in
                // the other 59 buckets, about the last second.
                if (i == lastUpdate) {
                    fpsData.Append(".");
                }
                else {
                    fpsData.Append(_FpsHistory[i]);
                    tot += (_FpsHistory[i] - '0');
                }
            }

            fpsData.Append(" fps: " + tot);

            _LastFpsDebugString = fpsData.ToString();
        }

		public OpenTK.Platform.IWindowInfo GetWindowInfo()
		{
			return this._InternalWindow?.WindowInfo;
		}

        public override void MoveWindow(OpenTK.Vector2 newPosition)
        {

        }
    }
}
