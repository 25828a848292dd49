using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Sys;
using Sbatman.Serialize;

#if !WINDOWS_PHONE
using System;
#endif

namespace Kraken.Core.Assets
{
    public class AssetPack : Object
    {
        private static readonly Dictionary<string, AssetPack> _LoadedAssetPacks = new Dictionary<string, AssetPack>();

        public const string EXTENSION = "ASSPACK";

        /// <summary>
        /// Where the preloaded packs are stored until they can be moved to the _LoadedAssetPacks list
        /// </summary>
        private static readonly List<String> _PreloadingPacks = new List<string>();

        /// <summary>
        /// Locking object for the static asset packs
        /// </summary>
        private static readonly object _StaticLock = new object();

        private static AssetPack InternalLoadAssetPack(string filename, string category)
        {
            lock (_StaticLock)
            {
                if (_LoadedAssetPacks.ContainsKey(category)) return null;
            }

            Logger.LogDebug(string.Format("Loading Pack {0}", filename));
            AssetPack ret = new AssetPack();

            byte[] da = Io.ReadAllBytes(filename);
            if (da == null)
            {
                Logger.Log(Logger.LogType.WARNING, string.Format("Internal load asset pack failing as data null for {0}", filename));
            }

            object[] p = null;

            try
            {
                using (Packet pa = Packet.FromByteArray(ref da))
                {
                    if (pa == null)
                    {
                        Logger.Log(Logger.LogType.WARNING, string.Format("Internal load asset pack failing as p null for {0}", filename));
                    }

                    ret.Compressed = (pa.Type == DXTPACKETID);

                    p = pa.GetObjects();
                }
            }
            catch (Exception e)
            {
                Logger.LogDebug(e);
            }

            //Packing
            int pos = 0;
            int gpl = (int)p[pos++];
            int ppl = (int)p[pos++];
            int rnl = (int)p[pos++];
            int i = 0;

            //Graphic packs
            for (int j = 0; j < gpl; j++)
            {
                List<Texture> lt =
                    GraphicsPack.LoadPackIntoTextureManager((byte[])p[pos], category + i + "." + EXTENSION,
                                                            ret.Compressed);

                ret._LoadedTextures.AddRange(lt);
                p[pos++] = null;
                i++;
            }
            for (int k = 0; k < ppl; k++)
            {
                ParsedPackage pa = new ParsedPackage((Packet)p[pos]);
                p[pos++] = null;
                switch (pa.Type)
                {
                    case "Container":
                        new Container(pa);
                        break;
                    case "Anchor":
                        new Anchor(pa);
                        break;
                    case "Scene":
                        LayoutIo.RegisterLoadedPackage(
                            (string)(from b in pa.Values
                             where b.Item1.Equals("N")
                             select b).FirstOrDefault().Item2, pa);
                        break;
                    case "Language":
                        LanguageManager.LoadLanguage(pa);
                        break;
                }
            }
            for (int l = 0; l < rnl; l++)
            {
                string name = (string)p[pos];
                p[pos] = null;
                pos++;
                string xml = (string)p[pos];
                p[pos] = null;
                pos++;

                LayoutIo.RegisterLoadedNode(name, XElement.Parse(xml));
            }

            ret._GraphicsPacks.Clear();

            lock (_StaticLock)
            {
                _LoadedAssetPacks.Add(category, ret);
            }

            return ret;
        }

        private static AssetPack InternalLoadAssetPack(byte[] data, string category)
        {
            AssetPack ret = new AssetPack();
            if (data == null)
            {
                Logger.Log(Logger.LogType.WARNING, string.Format("Internal load asset pack failing as data null for {0}", category));
            }

            object[] p = null;

            try
            {
                using (Packet pa = Packet.FromByteArray(ref data))
                {
                    if (pa == null)
                    {
                        Logger.Log(Logger.LogType.WARNING, string.Format("Internal load asset pack failing as p null for {0}", category));
                    }

                    ret.Compressed = (pa.Type == DXTPACKETID);

                    p = pa.GetObjects();
                }
            }
            catch (Exception e)
            {
                Logger.LogDebug(e);
            }

            //Packing
            int pos = 0;
            int gpl = (int)p[pos++];
            int ppl = (int)p[pos++];
            int rnl = (int)p[pos++];
            int i = 0;

            //Graphic packs
            for (int j = 0; j < gpl; j++)
            {
                List<Texture> lt =
                    GraphicsPack.LoadPackIntoTextureManager((byte[])p[pos], category + i + "." + EXTENSION,
                                                            ret.Compressed);
                ret._LoadedTextures.AddRange(lt);
                p[pos++] = null;
                i++;
            }
            for (int k = 0; k < ppl; k++)
            {
                ParsedPackage pa = new ParsedPackage((Packet)p[pos]);
                p[pos++] = null;
                switch (pa.Type)
                {
                    case "Container":
                        new Container(pa);
                        break;
                    case "Anchor":
                        new Anchor(pa);
                        break;
                    case "Scene":
                        LayoutIo.RegisterLoadedPackage(
                            (string)(from b in pa.Values
                             where b.Item1.Equals("N")
                             select b).FirstOrDefault().Item2, pa);
                        break;
                    case "Language":
                        LanguageManager.LoadLanguage(pa);
                        break;
                }
            }
            for (int l = 0; l < rnl; l++)
            {
                string name = (string)p[pos];
                p[pos] = null;
                pos++;
                string xml = (string)p[pos];
                p[pos] = null;
                pos++;

                LayoutIo.RegisterLoadedNode(name, XElement.Parse(xml));
            }

            ret._GraphicsPacks.Clear();
            lock (_StaticLock)
            {
                _LoadedAssetPacks.Add(category, ret);
            }
            return ret;
        }

        public static void PreLoadAssetPack(string filename, string referenceName)
        {
            lock (_StaticLock)
            {
                if (_LoadedAssetPacks.ContainsKey(referenceName)) return;
            }

            lock (_StaticLock)
            {
                if (_PreloadingPacks.Contains(referenceName))
                    return;
            }

            lock (_StaticLock)
            {
                _PreloadingPacks.Add(referenceName);
            }
            Task.Run(() =>
                {
                    try
                    {
                        InternalLoadAssetPack(filename, referenceName);
                    }
                    finally
                    {
                        lock (_StaticLock)
                        {
                            _PreloadingPacks.Remove(referenceName);
                        }
                    }
                });
        }

        public static AssetPack LoadAssetPack(string filename, string referenceName)
        {
            while (true)
            {
                lock (_StaticLock)
                    if (_PreloadingPacks.Contains(referenceName))
#if WindowsCE
                        Thread.Sleep(0);
#else
						Thread.Sleep(TimeSpan.Zero);
#endif
                    else break;
            }
            if (!_LoadedAssetPacks.ContainsKey(referenceName))
                return InternalLoadAssetPack(filename, referenceName);
            return null;
        }

        public static bool IsAssetPackLoaded(string referenceName)
        {
            lock (_StaticLock)
            {
                return _LoadedAssetPacks.ContainsKey(referenceName);
            }
        }

        public static AssetPack LoadAssetPack(byte[] data, string referenceName)
        {
            while (true)
            {
                lock (_StaticLock)
                    if (_PreloadingPacks.Contains(referenceName))
#if WindowsCE
                        Thread.Sleep(0);
#else
						Thread.Sleep(TimeSpan.Zero);
#endif
                    else break;
            }
            if (!_LoadedAssetPacks.ContainsKey(referenceName))
                return InternalLoadAssetPack(data, referenceName);
            return null;
        }

        public static void UnloadAssetPack(string referenceName)
        {
            if (GameCore.CurrentGameMode == GameCore.GameMode.VIDEOBET || GameCore.CurrentGameMode == GameCore.GameMode.VIDEOBET_MATRIX) return;

            lock (_StaticLock)
            {
                if (!_LoadedAssetPacks.ContainsKey(referenceName)) return;
                AssetPack backgroundPack = _LoadedAssetPacks[referenceName];
                _LoadedAssetPacks.Remove(referenceName);
                backgroundPack.Dispose();
                TextureManager.GcSourceTextures();
            }
        }

        public const ushort PACKETID = 1454;
        public const ushort DXTPACKETID = 1455;

        public bool Compressed { get; set; }

        #region RefrencedNode

        private class RefrencedNode
        {
            private string _Name;
            private string _Xml;

            public string Name
            {
                get { return _Name; }
                set { _Name = value; }
            }

            public string Xml
            {
                get { return _Xml; }
                set { _Xml = value; }
            }
        }

        #endregion
        #region Local

        private readonly List<GraphicsPack.Pack> _GraphicsPacks = new List<GraphicsPack.Pack>();
        private readonly List<Texture> _LoadedTextures = new List<Texture>();
        private readonly List<ParsedPackage> _ParsedPackages = new List<ParsedPackage>();
        private readonly List<RefrencedNode> _RefrencedNodes = new List<RefrencedNode>();

        public List<ParsedPackage> ParsedPackages
        {
            get { return _ParsedPackages; }
        }

        public void AddParsedPackage(ParsedPackage pp)
        {
            _ParsedPackages.Add(pp);
        }

        public void AddRefrencedNode(string name, string node)
        {
            _RefrencedNodes.Add(new RefrencedNode() { Name = name, Xml = node });
        }

        public void Save(string fileName, bool compressed = true)
        {
            Packet packet = new Packet(Compressed ? DXTPACKETID : PACKETID);

            packet.Add(_GraphicsPacks.Count);
            packet.Add(_ParsedPackages.Count);
            packet.Add(_RefrencedNodes.Count);

            foreach (Packet graphicsPack in _GraphicsPacks.Select(gPack => gPack.ToPacket(false)))
            {
                packet.Add(graphicsPack.ToByteArray(), compressed);
                graphicsPack.Dispose();
            }

            foreach (Packet p in _ParsedPackages.Select(package => package.ToPacket()))
            {
                packet.Add(p);
            }

            foreach (RefrencedNode rn in _RefrencedNodes)
            {
                packet.Add(rn.Name);
                packet.Add(rn.Xml);
            }

            using (Stream s = File.Create(fileName))
            {
                byte[] data = packet.ToByteArray();
                s.Write(data, 0, data.Length);
            }

            packet.Dispose();
        }

        public void AddGraphicsPack(GraphicsPack.Pack pack)
        {
            _GraphicsPacks.Add(pack);
        }

        public void AddGraphicsPack(byte[] data)
        {
            Packet packet = Packet.FromByteArray(ref data);
            _GraphicsPacks.Add(new GraphicsPack.Pack(packet));
            packet.Dispose();
        }

        public override void Dispose()
        {
            _Disposed = true;
            foreach (Texture texture in _LoadedTextures)
            {
                texture.Dispose();
            }
            _LoadedTextures.Clear();
            _GraphicsPacks.Clear();
            _ParsedPackages.Clear();
            _RefrencedNodes.Clear();
        }

        #endregion
    }
}
