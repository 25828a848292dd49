using System;
using System.Collections.Generic;
using System.Linq;

#if !DOTNETCF
using Kraken.Core.Graphics;
#endif

using Kraken.Core.ErrorManagement;

namespace Kraken.Core.Assets
{
    internal abstract class AssetLoader : Object
    {
        protected readonly Dictionary<string, CachedFont> _CachedFonts = new Dictionary<string, CachedFont>();
        protected readonly object _LockingObject = new object();
        protected readonly Dictionary<int, TextureManager.SourceTexture> _TextureDataStore = new Dictionary<int, TextureManager.SourceTexture>();

        protected readonly Dictionary<string, Texture> _TextureNameStore = new Dictionary<string, Texture>();

        protected int _NextTextureID;

        internal abstract void Init();
        internal abstract Texture LoadTexture(string name);
        internal abstract bool LoadTextureTest(string name);
        internal abstract Texture LoadTexture(string name, byte[] byteArray, int width, int height, bool dxtCompressed);
        internal abstract void SaveSourceTexture(TextureManager.SourceTexture source, string fileName);

        public override void Dispose()
        {
            _Disposed = true;
            lock (_LockingObject)
            {
                _TextureNameStore.Clear();
                _TextureDataStore.Clear();
                _NextTextureID = 0;
            }
        }

        internal void UnloadTexture(string name)
        {
            if (name == null) throw new ArgumentNullException("name");

            lock (_LockingObject)
            {
                if (!_TextureNameStore.ContainsKey(name)) return;

                _TextureNameStore.Remove(name);
            }
        }

        internal int GetCurrentTextureCount()
        {
            lock (_LockingObject)
            {
                return _TextureNameStore.Count;
            }
        }

        internal int GetCurrentRawFileCount()
        {
            lock (_LockingObject)
            {
                return _TextureDataStore.Count;
            }
        }

        internal bool IsTextureLoaded(string name)
        {
            lock (_LockingObject)
            {
                return _TextureNameStore.ContainsKey(name);
            }
        }

        internal void AddTextureToInternalStore(string name, Texture texture)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (texture == null) throw new ArgumentNullException("texture");

            lock (_LockingObject)
            {
                _TextureNameStore.Add(name, texture);
            }
        }

        internal Texture GetTexture(string name, bool tryLoadIfNotfound = true)
        {
            if (name == null) throw new ArgumentNullException("name");

            lock (_LockingObject)
            {
                if (_TextureNameStore.ContainsKey(name)) return _TextureNameStore[name];

                if (tryLoadIfNotfound)
                    return LoadTexture(name);

                return null;
            }
        }

        internal bool TryGetTexture(string name, out Texture foundTexture)
        {
            if (name == null) throw new ArgumentNullException("name");

            lock (_LockingObject)
            {
                if (_TextureNameStore.ContainsKey(name))
                {
                    foundTexture = _TextureNameStore[name];
                    return true;
                }

                foundTexture = null;
                return false;
            }
        }

        internal TextureManager.SourceTexture GetSourceTexture(int id)
        {
            lock (_LockingObject)
            {
                if (_TextureDataStore.ContainsKey(id)) return _TextureDataStore[id];

                return null;
            }
        }

        public void GcSourceTextures()
        {
            List<TextureManager.SourceTexture> unusedSourceTextures =
                _TextureDataStore.Values.Where(a => a.UsageCount == 0).ToList();

            foreach (TextureManager.SourceTexture s in unusedSourceTextures)
            {
                GraphicsManager.UnloadSourceTexture(s.ID);
            }

            foreach (KeyValuePair<int, TextureManager.SourceTexture> kvp in
                _TextureDataStore.Where(kvp => unusedSourceTextures.Contains(kvp.Value)).ToList())
            {
                _TextureDataStore.Remove(kvp.Key);
                kvp.Value.Dispose();
            }

            int fontsCleared = 0;
            foreach (KeyValuePair<string, CachedFont> kvp in _CachedFonts.ToList())
            {
                if (kvp.Value.Textures.Any(a => a != null && a.SourceTextureID == -1))
                {
                    _CachedFonts.Remove(kvp.Key);
                    fontsCleared++;
                }
            }

            Logger.LogDebug(string.Format("Unloaded : {0} Source textures & {1} Fonts ", unusedSourceTextures.Count,
                                          fontsCleared));

            unusedSourceTextures.Clear();
        }

        internal string[] GetLoadedTexturesNameArray()
        {
            lock (_LockingObject)
            {
                return _TextureNameStore.Keys.ToArray();
            }
        }

        internal virtual byte[] ProcessPackDatTexture(byte[] data)
        {
            return data;
        }

        internal Texture[] GetCachedFont(string fontPack)
        {
            if (_CachedFonts.ContainsKey(fontPack)) return _CachedFonts[fontPack].Textures;

            CachedFont cachedFont = new CachedFont(fontPack);

            _CachedFonts.Add(fontPack, cachedFont);

            return cachedFont.Textures;
        }
    }
}
