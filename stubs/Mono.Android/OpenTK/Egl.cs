// Stand-in for the EGL surface of a device: Mesa's EGL (libEGL.so.1) gives a real OpenGL ES context on an offscreen pbuffer.
using System;
using System.Runtime.InteropServices;

namespace OpenTK.Platform.Android
{
	internal static class Egl
	{
		const string Lib = "libEGL.so.1";

		public const int NONE = 0x3038;
		public const int ALPHA_SIZE = 0x3021, BLUE_SIZE = 0x3022, GREEN_SIZE = 0x3023, RED_SIZE = 0x3024;
		public const int DEPTH_SIZE = 0x3025, STENCIL_SIZE = 0x3026, SURFACE_TYPE = 0x3033, RENDERABLE_TYPE = 0x3040;
		public const int HEIGHT = 0x3056, WIDTH = 0x3057, CONTEXT_CLIENT_VERSION = 0x3098;
		public const int PBUFFER_BIT = 0x0001, OPENGL_ES2_BIT = 0x0004;
		public const uint OPENGL_ES_API = 0x30A0;

		[DllImport(Lib, EntryPoint = "eglGetDisplay")] public static extern IntPtr GetDisplay(IntPtr nativeDisplay);
		[DllImport(Lib, EntryPoint = "eglInitialize")] public static extern bool Initialize(IntPtr dpy, out int major, out int minor);
		[DllImport(Lib, EntryPoint = "eglBindAPI")] public static extern bool BindAPI(uint api);
		[DllImport(Lib, EntryPoint = "eglChooseConfig")] public static extern bool ChooseConfig(IntPtr dpy, int[] attribs, IntPtr[] configs, int size, out int count);
		[DllImport(Lib, EntryPoint = "eglCreateContext")] public static extern IntPtr CreateContext(IntPtr dpy, IntPtr config, IntPtr share, int[] attribs);
		[DllImport(Lib, EntryPoint = "eglCreatePbufferSurface")] public static extern IntPtr CreatePbufferSurface(IntPtr dpy, IntPtr config, int[] attribs);
		[DllImport(Lib, EntryPoint = "eglMakeCurrent")] public static extern bool MakeCurrent(IntPtr dpy, IntPtr draw, IntPtr read, IntPtr ctx);
		[DllImport(Lib, EntryPoint = "eglSwapBuffers")] public static extern bool SwapBuffers(IntPtr dpy, IntPtr surface);
		[DllImport(Lib, EntryPoint = "eglDestroySurface")] public static extern bool DestroySurface(IntPtr dpy, IntPtr surface);
		[DllImport(Lib, EntryPoint = "eglDestroyContext")] public static extern bool DestroyContext(IntPtr dpy, IntPtr ctx);
		[DllImport(Lib, EntryPoint = "eglGetCurrentContext")] public static extern IntPtr GetCurrentContext();
		[DllImport(Lib, EntryPoint = "eglGetProcAddress")] public static extern IntPtr GetProcAddress(string name);
		[DllImport(Lib, EntryPoint = "eglGetError")] public static extern int GetError();

		static IntPtr _Display;

		/// <summary>The one display of the process, on Mesa's surfaceless platform unless EGL_PLATFORM says otherwise.</summary>
		public static IntPtr Display
		{
			get
			{
				if (_Display != IntPtr.Zero) return _Display;
				var dpy = GetDisplay(IntPtr.Zero);
				if (dpy == IntPtr.Zero || !Initialize(dpy, out _, out _))
					throw new InvalidOperationException("EGL display not available (0x" + GetError().ToString("x") + ")");
				return _Display = dpy;
			}
		}

		public static void Check(bool ok, string what)
		{
			if (!ok) throw new InvalidOperationException(what + " failed (EGL 0x" + GetError().ToString("x") + ")");
		}
	}
}
