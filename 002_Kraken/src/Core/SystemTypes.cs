using System;

namespace Kraken.Core
{
    /// <summary>
    /// The platform's implementation types, set once by the platform layer before the engine starts
    /// and created by reflection where the engine needs them.
    /// </summary>
    public static class SystemTypes
    {
        public static Type AssetsAssetLoader;
        public static Type GraphicsWindowInstance;
        public static Type InputInputHandler;
        public static Type AnalyticsHandler;
        public static Type SocialHandler;
        public static Type RenderEngine;
        public static Type ShaderHandler;
        public static Type AudioHandler;
        public static Type AudioPlayer;
        public static Type Pal;
        public static Type GLFunctions;
        public static Type IO;
        public static Type PurchaseHandler;
        public static Type RatingHandler;
    }
}
