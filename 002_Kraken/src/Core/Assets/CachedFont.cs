/*
 * Builds a per-character texture table for a font pack by looking up one already-loaded texture
 * for each mapped character code from 0 to 255, warning when some are missing and throwing when
 * none are found.
 */
using System;
using Kraken.Core.ErrorManagement;

namespace Kraken.Core.Assets
{
    internal class CachedFont : Object
    {
        internal string FontPackName;
        internal Texture[] Textures;

        internal CachedFont(string fontPackName)
        {
            bool skipped = false;
            int nonNullResult = 0;

            Textures = new Texture[256];

            for (int i = 0; i < 256; i++)
            {
                string tex = Settings.Graphics.TextPrinterCharToString((char)i);
                if (tex.Length <= 0) continue;

                // The lookup key is the pack name, a slash, the mapped string and ".png"; only
                // successful lookups count toward nonNullResult, so callers must expect null gaps.
                if (!TextureManager.TryGetTexture(fontPackName + "/" + tex + ".png", out Textures[i]))
                {
                    skipped = true;
                }
                else
                    nonNullResult++;
            }

            if (skipped)
                Logger.Log(Logger.LogType.WARNING, "Not all characters were found when preparing font " + fontPackName);

            // Throwing here means GetCachedFont never adds a font with no usable glyphs to its
            // cache.
            if (nonNullResult == 0)
                throw new Exception("Cannot parse any data from font package " + fontPackName);
        }

        public override void Dispose()
        {
            _Disposed = true;
            for (int i = 0; i < this.Textures.Length; i++)
                this.Textures[i] = null;
        }
    }
}
