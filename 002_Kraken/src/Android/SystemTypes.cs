/*
 * Registers the Android implementation type for each core engine slot in Kraken.Core.SystemTypes,
 * covering assets, graphics, input, analytics, social, audio, platform layer, GL, IO, purchases,
 * rating and shaders. Only Type objects are stored here. The static constructor runs once, when
 * the runtime first initializes this class.
 */
using Kraken.Android.Assets;
using Kraken.Android.Audio;
using Kraken.Android.Graphics;
using Kraken.Android.Input;
using Kraken.Android.Platform.Analytics;
using Kraken.Android.Platform.IAP;
using Kraken.Android.Platform.Rating;
using Kraken.Android.Social;
using Kraken.Android.Sys;
using GLFunctions = Kraken.Android.Graphics.GLFunctions;

namespace Kraken.Android
{
	public static class SystemTypes
	{
		static SystemTypes()
		{
			Kraken.Core.SystemTypes.AssetsAssetLoader = typeof(AssetLoader);
			Kraken.Core.SystemTypes.GraphicsWindowInstance = typeof(WindowInstance);
			Kraken.Core.SystemTypes.InputInputHandler = typeof(InputHandler);
			Kraken.Core.SystemTypes.AnalyticsHandler = typeof(AnalyticsHandler);
			Kraken.Core.SystemTypes.SocialHandler = typeof(SocialHandler);
			Kraken.Core.SystemTypes.RenderEngine = typeof(RenderEngine);
			Kraken.Core.SystemTypes.AudioHandler = typeof(AudioManager);
			Kraken.Core.SystemTypes.AudioPlayer = typeof(AudioPlayer);
			Kraken.Core.SystemTypes.Pal = typeof(Platform.Pals.Android);
			Kraken.Core.SystemTypes.GLFunctions = typeof(GLFunctions);
			Kraken.Core.SystemTypes.IO = typeof(Io);
			Kraken.Core.SystemTypes.PurchaseHandler = typeof(PurchaseHandler);
			Kraken.Core.SystemTypes.RatingHandler = typeof(RatingHandler);
			// The shader handler is the shared GL type from Kraken.Core rather than an
			// Android-specific type.
			Kraken.Core.SystemTypes.ShaderHandler = typeof(Kraken.Core.Graphics.Shaders.GLShaderHandler);
		}
	}

}
