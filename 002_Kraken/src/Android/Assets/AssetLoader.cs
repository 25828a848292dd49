/*
 * Android asset loader that keeps texture bytes in memory and does no file loading of its own.
 * Init loads the "System" asset pack and registers three 1x1 RGBA textures. The byte-array
 * LoadTexture stores each SourceTexture under a new ID and a Texture under its name. The name-only
 * overloads return null or false, and SaveSourceTexture does nothing.
 */
using Kraken.Core;
using Kraken.Core.Assets;
using static Kraken.Core.Assets.TextureManager;
using Kraken.Core.ErrorManagement;
using static Kraken.Core.UsefulThings;

namespace Kraken.Android.Assets
{
    [Preserve(AllMembers = true)]
    internal class AssetLoader : Core.Assets.AssetLoader
    {
        internal override void Init()
        {
            AssetPack.LoadAssetPack(Resources.System,"System");
            // Each pixel is four bytes, so a 1x1 texture needs exactly four; the transparent pixel
            // uses new byte[4], all zero including alpha.
            LoadTexture("System/WhitePixel", new byte[] { 255, 255, 255, 255 }, 1,1,false);
            LoadTexture("System/BlackPixel", new byte[] { 000, 000, 000, 255 }, 1,1, false);
            LoadTexture("System/TransparentPixel", new byte[4], 1, 1, false);
        }

        internal override Texture LoadTexture(string name)
        {
            return null;
        }

        internal override bool LoadTextureTest(string name)
        {
            return false;
        }

        internal override Texture LoadTexture(string name, byte[] byteArray, int width, int height, bool dxtCompressed)
        {
            // Getting the ID and adding to both stores happen under one lock so a Texture never
            // names a source ID that is missing from the data store.
            lock (_LockingObject)
            {
                TextureManager.SourceTexture source = new TextureManager.SourceTexture(TextureManager.SourceTexture.GetNextID())
                {
                    Width = width,
                    Height = height,
                    Data = byteArray,
                    Compressed = dxtCompressed
                };
                _TextureDataStore.Add(source.ID, source);

                Texture texture = new Texture
                {
                    Name = name,
                    SourceTextureID = source.ID,
                    Height = source.Height,
                    Width = source.Width
                };
                _TextureNameStore.Add(name, texture);
                return texture;
            }
        }

        internal override void SaveSourceTexture(TextureManager.SourceTexture source, string fileName)
        {
        }
    }
}
