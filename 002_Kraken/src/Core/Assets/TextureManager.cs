/*
 * Static front for texture loading: every call forwards to one AssetLoader created by reflection
 * from the configured SystemTypes.AssetsAssetLoader type. StaticInit must run before any other
 * member, and StaticDispose ends use, because the loader is null outside that span.
 * CreateSubTexture is the one method that computes values itself. It builds a texture that shares
 * its base texture's source and maps a pixel rectangle to UVs, then registers it by name.
 * SourceTexture holds raw pixel data together with the usage count that Texture maintains.
 */
using System;
using System.Threading.Tasks;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.Interfaces;
using Newtonsoft.Json;
using OpenTK;

namespace Kraken.Core.Assets
{
    public static class TextureManager
    {
        /// <summary>
        /// Null before StaticInit and after StaticDispose.
        /// </summary>
        private static AssetLoader _AssetLoader = null;

        public static void StaticInit()
        {
            _AssetLoader = (AssetLoader)Activator.CreateInstance( SystemTypes.AssetsAssetLoader );
        }

        internal static void InitialiseSystemTextures()
        {
            // Requires StaticInit to have created the loader.
            _AssetLoader.Init();
        }

        public static Texture GetWhitePixel()
        {
            return GetTexture( "System/WhitePixel" );
        }

        public static Texture GetBlackPixel()
        {
            return GetTexture( "System/BlackPixel" );
        }

        public static Texture GetTransparentPixel()
        {
            return GetTexture("System/TransparentPixel");
        }

        public static string GetDebugFontAddress()
        {
            return "Graphics/Fonts/DebugFont";
        }

        public static string GetAltDebugFontAddress()
        {
            return "Graphics/Fonts/AltDebugFont";
        }

        public static Texture LoadTexture( string name )
        {
            return _AssetLoader.LoadTexture( name );
        }

        public static bool LoadTextureTest( string name )
        {
            return _AssetLoader.LoadTextureTest( name );
        }

        /// <summary>
        /// Will Load a texture, and if it is already loaded, it will replace it
        /// </summary>
        /// <param name="name">The texture to replace</param>
        public static void ReplaceTexture( string name )
        {
            _AssetLoader.UnloadTexture( name );
            _AssetLoader.LoadTexture( name );
        }

        public static void UnloadTexture( string name )
        {
            _AssetLoader.UnloadTexture( name );
        }

        /// <summary>
        /// Builds a texture from raw bytes of the given size; dxtCompressed tells the loader the
        /// bytes are DXT data.
        /// </summary>
        public static Texture LoadTexture( string name, byte[] byteArray, int width, int height, bool dxtCompressed = false )
        {
            return _AssetLoader.LoadTexture( name, byteArray, width, height, dxtCompressed );
        }

        public static Texture CreateSubTexture( Texture baseTexture, int startX, int endX, int startY, int endY, string name)
        {
            if ( name == null )
                throw new ArgumentNullException( "name" );
            if ( baseTexture == null )
                throw new ArgumentNullException( "baseTexture" );
            // Only the sizes are checked; the start and end coordinates are used as given.
            if ( endX - startX <= 0 || endY - startY <= 0 )
                throw new ArgumentException( "neither the width or the height can be <= 0" );
            // Copying the source ID through the property adds one to the shared source's usage
            // count.
            Texture t = new Texture
            {
                Name = name,
                SourceTextureID = baseTexture.SourceTextureID,
                Width = endX - startX,
                Height = endY - startY
            };
            float oldUvWidth = (baseTexture.SourceTrUvX - baseTexture.SourceTlUvX);
            float oldUvHeight = (baseTexture.SourceBlUvY - baseTexture.SourceTlUvY);
            // This is the UV span of one pixel. For a base 256 pixels wide covering UV 0 to 1, it
            // is 1/256, so startX 64 and endX 128 give a left edge of 0.25, a right edge of 0.5
            // and a width of 64.
            float oneUvWidthPixel = oldUvWidth/baseTexture.Width;
            float oneUvHeightPixel = oldUvHeight/ baseTexture.Height;
            float newTlUvX = ((baseTexture.SourceTlUvX) + ((oneUvWidthPixel) * startX));
            float newTlUvY = ((baseTexture.SourceTlUvY) + ((oneUvHeightPixel) * startY));
            // Both edges are measured from the base texture's top-left corner, so the rectangle is
            // in the base texture's own pixel coordinates.
            float newBrUvX = ((baseTexture.SourceTlUvX) + ((oneUvWidthPixel) * endX));
            float newBrUvY = ((baseTexture.SourceTlUvY) + ((oneUvHeightPixel) * endY));
            t.SourceTlUvX = newTlUvX;
            t.SourceTlUvY = newTlUvY;
            // The corners form an axis-aligned rectangle: the top edge shares newTlUvY, the right
            // edge shares newBrUvX, and so on.
            t.SourceTrUvX = newBrUvX;
            t.SourceTrUvY = newTlUvY;
            t.SourceBlUvX = newTlUvX;
            t.SourceBlUvY = newBrUvY;
            t.SourceBrUvX = newBrUvX;
            t.SourceBrUvY = newBrUvY;
            AddTextureToInternalStore(name, t);
            return t;
        }

        public static void LoadTexturePack( string name, bool failSilently = false)
        {
            GraphicsPack.LoadPackIntoTextureManager( name, failSilently );
        }

        /// <summary>
        /// Runs on the thread pool and returns at once. The task is not returned, so callers cannot
        /// await completion or see its exceptions.
        /// </summary>
        public static void LoadTexturePackAsync( string name, bool failSilently = false)
        {
            Task.Run( () => LoadTexturePack(name, failSilently));
        }

        public static int GetCurrentTextureCount()
        {
           return _AssetLoader.GetCurrentTextureCount();
        }

        public static int GetCurrentRawFileCount()
        {
            return _AssetLoader.GetCurrentRawFileCount();
        }

        public static bool IsTextureLoaded( string name )
        {
            return _AssetLoader.IsTextureLoaded( name );
        }

        internal static void AddTextureToInternalStore( string name, Texture texture )
        {
            _AssetLoader.AddTextureToInternalStore( name, texture );
        }

        internal static byte[] ProcessPackDatTexture( byte[] data )
        {
            return _AssetLoader.ProcessPackDatTexture( data );
        }

        public static Texture GetTexture( string name, bool tryLoadIfNotfound = true )
        {
            return _AssetLoader.GetTexture( name, tryLoadIfNotfound );
        }

        public static bool TryGetTexture( string name, out Texture foundTexture )
        {
            return _AssetLoader.TryGetTexture( name, out foundTexture );
        }

        public static SourceTexture GetSourceTexture( int id )
        {
            return _AssetLoader.GetSourceTexture( id );
        }

        internal static void StaticDispose()
        {
            _AssetLoader.Dispose();
            _AssetLoader = null;
        }

        public class SourceTexture : Object
        {
            /// <summary>
            /// A counter shared by all source textures; the first GetNextID call returns 0.
            /// </summary>
            private static int _NextID;
            private byte[] _Data;
            public bool Compressed = false;
            public int Height = 0;
            public int ID;
            public int UsageCount = 0;
            public int Width = 0;

            public byte[] Data
            {
                get { return _Data; }
                set { _Data = value; }
            }


            public SourceTexture(int id)
            {
                ID = id;
            }

            /// <summary>
            /// The post-increment returns the current value and then advances the counter.
            /// </summary>
            public static int GetNextID()
            {
                return _NextID++;
            }

            /// <summary>
            /// Save Texture to disk to find out if it's any good.
            /// </summary>
            /// <param name="fileName">FilePath</param>
            public void Save(string fileName)
            {
                _AssetLoader.SaveSourceTexture( this, fileName );
            }

            public override void Dispose()
            {
                _Disposed = true;
                // Drops the reference to the pixel data.
                Data = null;
            }
        }

        public static string[] GetLoadedTexturesNameArray()
        {
            return _AssetLoader.GetLoadedTexturesNameArray();
        }

        /// <summary>
        /// Returns the same figure as GetCurrentTextureCount.
        /// </summary>
        public static int GetLoadedTextureCount()
        {
            return _AssetLoader.GetCurrentTextureCount();
        }

        public static int GetLoadedRawTextureCount()
        {
            return _AssetLoader.GetCurrentRawFileCount();
        }

        public static Texture[] GetCachedFont( string fontPack )
        {
            return _AssetLoader.GetCachedFont( fontPack );
        }

        public static void GcSourceTextures()
        {
            _AssetLoader.GcSourceTextures();
        }
    }
}
