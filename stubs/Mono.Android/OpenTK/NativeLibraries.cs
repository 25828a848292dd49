// Stand-in for the native library map a device's OpenTK ships with (OpenTK.dll.config's dllmap, which .NET ignores): OpenAL is Debian's libopenal.so.1 and the display comes from Debian's SDL2.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace OpenTK.Platform.Android
{
	internal static class NativeLibraries
	{
		[DllImport("libc", EntryPoint = "setenv")] static extern int SetEnv(string name, string value, int overwrite);

		[ModuleInitializer]
		internal static void Map()
		{
			// There is no sound card or screen: EGL uses Mesa's surfaceless platform, OpenAL plays to
			// its null output and SDL2 has its dummy display, unless the environment says otherwise.
			SetEnv("EGL_PLATFORM", "surfaceless", 0);
			SetEnv("ALSOFT_DRIVERS", "null", 0);
			SetEnv("SDL_VIDEODRIVER", "dummy", 0);
			try
			{
				NativeLibrary.SetDllImportResolver(typeof(OpenTK.Audio.AudioContext).Assembly, Resolve);
			}
			catch (InvalidOperationException)
			{
				// Someone else maps OpenTK's libraries already.
			}
		}

		static IntPtr Resolve(string name, Assembly assembly, DllImportSearchPath? path)
		{
			if (name == "openal32.dll" && NativeLibrary.TryLoad("libopenal.so.1", out var handle)) return handle;
			// The display OpenTK reports comes from SDL2, with its dummy video driver when there is no screen.
			if (name == "SDL2.dll" && NativeLibrary.TryLoad("libSDL2-2.0.so.0", out handle)) return handle;
			return IntPtr.Zero;
		}
	}
}
