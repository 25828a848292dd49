/*
 * Stores and restores texture atlases: a Pack holds one bitmap of four bytes per pixel plus named
 * PackEntry rectangles, and is turned into and back from Packet objects with a fixed field order.
 * Loading decodes a Pack, registers the whole bitmap as one texture named after the pack, then
 * creates one sub-texture per entry under the pack's folder. Pack and PackEntry read their fields
 * back by position, so ToPacket and the Packet constructors must change together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kraken.Core.Language;
using Sbatman.Serialize;

namespace Kraken.Core.Assets
{
    public class GraphicsPack : Object
    {
        internal const ushort PACKETID_NORMAL = 1235;

        internal const ushort PACKETID_COMPRESSED = 1236;

        /// <summary>
        /// Reads name plus ".PackDat" through ContentManager's directory search; with failSilently,
        /// a missing file returns quietly.
        /// </summary>
        public static void LoadPackIntoTextureManager(string name, bool failSilently)
        {
            if (name == null) throw new ArgumentNullException("name");
            byte[] data = ContentManager.GetAllData(name + ".PackDat");
            if (data == null && failSilently) return;
            LoadPackIntoTextureManager(data, name, false);
        }

        /// <summary>
        /// The returned list holds the full atlas texture first, then one sub-texture per entry in
        /// entry order.
        /// </summary>
        public static List<Texture> LoadPackIntoTextureManager(byte[] data, string name, bool dxtCompressed = false)
        {
            if (name == null) throw new ArgumentNullException("name");
            Pack p;
            using (Packet pa = Packet.FromByteArray(ref data))
            {
                p = new Pack(pa);
            }
            List<Texture> ret = new List<Texture>();

            // Entries are named relative to the pack's folder: for name "ui/icons", loadLocation
            // is "ui" and entry "ok" becomes "ui/ok"; with no slash they keep their bare names.
            string loadLocation = name.Contains("/")
                                      ? name.Substring(0, name.LastIndexOf("/", StringComparison.Ordinal))
                                      : "";

            // DXT data is passed through untouched; other bitmaps first go through
            // ProcessPackDatTexture, whose base loader version returns them unchanged.
            byte[] texData = dxtCompressed ? p.GetInternalBitmap() : TextureManager.ProcessPackDatTexture(p.GetInternalBitmap());

            Texture packTexture = TextureManager.LoadTexture(name + ".png", texData, p.Width, p.Height, dxtCompressed);

            ret.Add(packTexture);

            // Passes X, X+Width, Y and Y+Height, so an entry at X 10 with Width 20 spans 10 to 30
            // horizontally.
            ret.AddRange(p.PackEntries.Select(pe => new { pe, loc = loadLocation.Length == 0 ? pe.Name : loadLocation + "/" + pe.Name }).Select(a => TextureManager.CreateSubTexture(packTexture, a.pe.X, a.pe.X + a.pe.Width, a.pe.Y, a.pe.Y + a.pe.Height, a.loc)));
            // AddRange has already enumerated the entries, so clearing them here does not affect
            // the returned textures.
            p.Dispose();
            return ret;
        }

        public static List<Texture> LoadPackIntoTextureManager(Pack deserializedPack, string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            List<Texture> ret = new List<Texture>();

            // Unlike the byte overload, name must contain a slash; otherwise LastIndexOf gives -1
            // and Substring throws.
            string loadLocation = name.Substring(0, name.LastIndexOf("/", StringComparison.Ordinal));

            byte[] texData = TextureManager.ProcessPackDatTexture(deserializedPack.GetInternalBitmap());

            Texture packTexture = TextureManager.LoadTexture(name + ".png", texData,
                                                             deserializedPack.Width, deserializedPack.Height, false);

            ret.Add(packTexture);

            ret.AddRange(
                deserializedPack.PackEntries.Select(
                    pe =>
                    TextureManager.CreateSubTexture(packTexture, pe.X, pe.X + pe.Width, pe.Y, pe.Y + pe.Height,
                                                    loadLocation + "/" + pe.Name)));
            return ret;
        }

        /// <summary>
        /// File.Create overwrites any existing file with the pack's serialised bytes.
        /// </summary>
        public static void SavePack(string name, Pack p, bool compressed = false)
        {
            using (Stream f = File.Create(name))
            {
                Packet pa = p.ToPacket(compressed);
                byte[] data = pa.ToByteArray();
                f.Write(data, 0, data.Length);
                pa.Dispose();
            }
        }

        public override void Dispose()
        {
            _Disposed = true;
        }

        public class Pack : Object
        {
            private readonly int _Height;
            private readonly int _ImageCount;
            private readonly List<PackEntry> _PackEntries;
            private readonly int _Width;
            private byte[] _BitmapData;
            private int _FreePixels;
            private int _UsedPixels;

            /// <summary>
            /// A 512 by 512 pack allocates 1,048,576 bitmap bytes and starts with 262,144 free
            /// pixels.
            /// </summary>
            public Pack(int width, int height)
            {
                _PackEntries = new List<PackEntry>();
                _Width = width;
                _Height = height;
                _FreePixels = _Width * _Height;
                _BitmapData = new byte[width * height * 4];
            }

            /// <summary>
            /// Reads fields in the exact order ToPacket writes them; each entry arrives as its own
            /// nested packet byte array.
            /// </summary>
            public Pack(Packet p)
            {
                object[] o = p.GetObjects();
                int i = 0;
                _ImageCount = (int)o[i++];
                _FreePixels = (int)o[i++];
                _UsedPixels = (int)o[i++];
                _Width = (int)o[i++];
                _Height = (int)o[i++];
                _BitmapData = (byte[])o[i++];
                int l = (int)o[i++];
                _PackEntries = new List<PackEntry>();
                for (int j = 0; j < l; j++)
                {
                    byte[] da = (byte[])o[i++];
                    Packet pe = Packet.FromByteArray(ref da);
                    _PackEntries.Add(new PackEntry(pe, this));
                    pe.Dispose();
                }
            }

            public int Height
            {
                get { return _Height; }
            }

            public int Width
            {
                get { return _Width; }
            }

            public int FreePixels
            {
                get { return _FreePixels; }
            }

            public List<PackEntry> PackEntries
            {
                get { return _PackEntries; }
            }

            /// <summary>
            /// After this, GetInternalBitmap returns null and PackEntries is empty.
            /// </summary>
            public override void Dispose()
            {
                _PackEntries.Clear();
                _BitmapData = null;
                return;
            }

            public Packet ToPacket(bool compressed)
            {
                Packet p = new Packet(compressed ? PACKETID_NORMAL : PACKETID_COMPRESSED);
                p.Add(_ImageCount);
                p.Add(_FreePixels);
                p.Add(_UsedPixels);
                p.Add(_Width);
                p.Add(_Height);
                p.Add(_BitmapData, compressed);
                // This count tells the reading constructor how many entry blobs follow.
                p.Add(_PackEntries.Count);
                foreach (Packet pa in _PackEntries.Select(t => t.ToPacket()))
                {
                    p.Add(pa.ToByteArray(), false);
                    pa.Dispose();
                }
                return p;
            }

            /// <summary>
            /// Only bookkeeping: a 32 by 32 entry moves 1,024 pixels from free to used, and the
            /// bitmap itself is not written.
            /// </summary>
            public void AddPackEntry(PackEntry p)
            {
                _FreePixels -= p.Width * p.Height;
                _UsedPixels += p.Width * p.Height;
                _PackEntries.Add(p);
            }

            /// <summary>
            /// Returns the live array rather than a copy, so edits to it change the pack.
            /// </summary>
            public byte[] GetInternalBitmap()
            {
                return _BitmapData;
            }

            /// <summary>
            /// Replaces the array reference; no size check against Width and Height is made.
            /// </summary>
            public void SetInternalBitmap(byte[] data)
            {
                _BitmapData = data;
            }
        }

        public class PackEntry : Object
        {
            public readonly int Height;
            public readonly string Name;
            public readonly Pack ParentPack;
            public readonly int Width;
            public readonly int X;
            public readonly int Y;

            public PackEntry(string name, Pack parentPack, int x, int y, int width, int height)
            {
                Name = name;
                ParentPack = parentPack;
                X = x;
                Y = y;
                Width = width;
                Height = height;
            }

            /// <summary>
            /// Indices 0 to 4 must match the order ToPacket adds X, Y, Width, Height and Name.
            /// </summary>
            public PackEntry(Packet packet, Pack parentPack)
            {
                ParentPack = parentPack;
                object[] o = packet.GetObjects();
                X = (int)o[(0)];
                Y = (int)o[(1)];
                Width = (int)o[(2)];
                Height = (int)o[(3)];
                Name = (string)o[(4)];
            }

            public Packet ToPacket()
            {
                Packet ret = new Packet(1234);
                ret.Add(X);
                ret.Add(Y);
                ret.Add(Width);
                ret.Add(Height);
                ret.Add(Name);
                return ret;
            }

            public override void Dispose()
            {
                _Disposed = true;
            }
        }
    }
}
