// Stand-in for OpenTK.Platform.Android.AndroidGameView of Xamarin's OpenTK: a view whose GL context is a real OpenGL ES context from Mesa's EGL on an offscreen pbuffer, with the last frame savable as a PNG.
using System;
using System.ComponentModel;
using System.Threading;
using Android.Content;
using Android.Util;
using Android.Views;
using OpenTK.Graphics;
using ES20 = OpenTK.Graphics.ES20;

namespace OpenTK.Graphics
{
	public enum GLVersion
	{
		ES1 = 1,
		ES2 = 2,
		ES3 = 3
	}
}

namespace OpenTK.Platform.Android
{
	public class AndroidGraphicsMode
	{
		public AndroidGraphicsMode(ColorFormat color, int depth, int stencil, int samples, int buffers, bool stereo)
		{
			ColorFormat = color;
			Depth = depth;
			Stencil = stencil;
			Samples = samples;
			Buffers = buffers;
			Stereo = stereo;
		}

		public ColorFormat ColorFormat { get; }
		public int Depth { get; }
		public int Stencil { get; }
		public int Samples { get; }
		public int Buffers { get; }
		public bool Stereo { get; }
	}

	public class AndroidGameView : SurfaceView
	{
		readonly object _Lock = new object();
		IntPtr _Config, _Context, _Surface;
		int _SurfaceWidth, _SurfaceHeight;
		bool _Closed;

		// A screenshot asked for by the host, taken at the next SwapBuffers on the rendering thread.
		string _ShotPath;
		ManualResetEventSlim _ShotDone;

		public AndroidGameView(Context context, IAttributeSet attrs) : base(context)
		{
		}

		public AndroidGraphicsMode GraphicsMode { get; set; }

		public GLVersion ContextRenderingApi { get; set; } = GLVersion.ES2;

		public IGraphicsContext GraphicsContext { get; private set; }

		public IWindowInfo WindowInfo { get; } = new WindowInfoImpl();

		public event EventHandler<CancelEventArgs> Closing;

		#region Surface (called by the host in the system's place)

		public void SurfaceCreated(ISurfaceHolder holder)
		{
			CreateFrameBuffer();
		}

		public void SurfaceChanged(ISurfaceHolder holder, global::Android.Graphics.Format format, int width, int height)
		{
			Layout(0, 0, width, height);
		}

		public void SurfaceDestroyed(ISurfaceHolder holder)
		{
			DestroyFrameBuffer();
		}

		#endregion

		/// <summary>Creates the context and its surface, current on the calling thread afterwards.</summary>
		protected virtual void CreateFrameBuffer()
		{
			lock (_Lock)
			{
				var dpy = Egl.Display;
				Egl.Check(Egl.BindAPI(Egl.OPENGL_ES_API), "eglBindAPI");
				var mode = GraphicsMode;
				var color = mode?.ColorFormat ?? new ColorFormat(8, 8, 8, 8);
				int[] attribs =
				{
					Egl.SURFACE_TYPE, Egl.PBUFFER_BIT,
					Egl.RENDERABLE_TYPE, Egl.OPENGL_ES2_BIT,
					Egl.RED_SIZE, color.Red, Egl.GREEN_SIZE, color.Green, Egl.BLUE_SIZE, color.Blue, Egl.ALPHA_SIZE, color.Alpha,
					Egl.DEPTH_SIZE, mode?.Depth ?? 16, Egl.STENCIL_SIZE, mode?.Stencil ?? 0,
					Egl.NONE
				};
				var configs = new IntPtr[1];
				Egl.Check(Egl.ChooseConfig(dpy, attribs, configs, 1, out int count) && count > 0, "eglChooseConfig");
				_Config = configs[0];
				int version = ContextRenderingApi == GLVersion.ES3 ? 3 : 2;
				_Context = Egl.CreateContext(dpy, _Config, IntPtr.Zero, new[] { Egl.CONTEXT_CLIENT_VERSION, version, Egl.NONE });
				Egl.Check(_Context != IntPtr.Zero, "eglCreateContext");
				CreateSurface();
				Egl.Check(Egl.MakeCurrent(dpy, _Surface, _Surface, _Context), "eglMakeCurrent");

				var gc = new GraphicsContext(new ContextHandle(_Context), Egl.GetProcAddress, () => new ContextHandle(Egl.GetCurrentContext()));
				gc.MakeCurrent(WindowInfo);
				((IGraphicsContextInternal)gc).LoadAll();
				GraphicsContext = gc;
			}
		}

		void CreateSurface()
		{
			_SurfaceWidth = Math.Max(1, Width);
			_SurfaceHeight = Math.Max(1, Height);
			_Surface = Egl.CreatePbufferSurface(Egl.Display, _Config, new[] { Egl.WIDTH, _SurfaceWidth, Egl.HEIGHT, _SurfaceHeight, Egl.NONE });
			Egl.Check(_Surface != IntPtr.Zero, "eglCreatePbufferSurface");
		}

		protected virtual void DestroyFrameBuffer()
		{
			lock (_Lock)
			{
				if (_Context == IntPtr.Zero) return;
				GraphicsContext?.Dispose();
				GraphicsContext = null;
				Egl.DestroySurface(Egl.Display, _Surface);
				Egl.DestroyContext(Egl.Display, _Context);
				_Surface = _Context = IntPtr.Zero;
			}
		}

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			// The pbuffer follows the view's size; the old one goes once no thread holds it.
			lock (_Lock)
			{
				if (_Context != IntPtr.Zero && (Math.Max(1, w) != _SurfaceWidth || Math.Max(1, h) != _SurfaceHeight))
				{
					var old = _Surface;
					CreateSurface();
					Egl.DestroySurface(Egl.Display, old);
				}
			}
		}

		/// <summary>Makes the context current on the calling thread.</summary>
		public void MakeCurrent()
		{
			lock (_Lock)
			{
				if (_Context == IntPtr.Zero) return;
				Egl.Check(Egl.MakeCurrent(Egl.Display, _Surface, _Surface, _Context), "eglMakeCurrent");
				GraphicsContext.MakeCurrent(WindowInfo);
			}
		}

		/// <summary>Releases the context from the calling thread.</summary>
		public void MakeNotCurrent()
		{
			lock (_Lock)
			{
				if (_Context == IntPtr.Zero) return;
				if (GraphicsContext.IsCurrent) GraphicsContext.MakeCurrent(null);
				Egl.MakeCurrent(Egl.Display, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			}
		}

		/// <summary>Presents the frame; a screenshot the host asked for is taken from it here.</summary>
		public void SwapBuffers()
		{
			string shot;
			lock (_Lock)
			{
				if (_Context == IntPtr.Zero) return;
				shot = _ShotPath;
				_ShotPath = null;
				if (shot != null)
				{
					var pixels = new byte[_SurfaceWidth * _SurfaceHeight * 4];
					ES20.GL.ReadPixels(0, 0, _SurfaceWidth, _SurfaceHeight, ES20.PixelFormat.Rgba, ES20.PixelType.UnsignedByte, pixels);
					Png.Write(shot, pixels, _SurfaceWidth, _SurfaceHeight);
				}
				Egl.SwapBuffers(Egl.Display, _Surface);
			}
			if (shot != null) _ShotDone.Set();
		}

		/// <summary>
		/// Host side: saves the next frame the game presents as a PNG. False when no frame came
		/// within the timeout (rendering paused or not started).
		/// </summary>
		public bool SaveFrame(string path, int timeoutMs = 5000)
		{
			var done = new ManualResetEventSlim();
			lock (_Lock)
			{
				_ShotDone = done;
				_ShotPath = path;
			}
			if (done.Wait(timeoutMs)) return true;
			lock (_Lock)
			{
				if (_ShotPath == path) _ShotPath = null;
			}
			return done.IsSet;
		}

		public void Close()
		{
			if (_Closed) return;
			var e = new CancelEventArgs();
			Closing?.Invoke(this, e);
			if (!e.Cancel) _Closed = true;
		}

		protected override void Dispose(bool disposing)
		{
			DestroyFrameBuffer();
		}

		class WindowInfoImpl : IWindowInfo
		{
			public IntPtr Handle => IntPtr.Zero;

			public void Dispose() { }
		}
	}
}
