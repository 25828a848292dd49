// Content builder: turns the plain sources in 001_CS/Content into the packs the game loads, using the engine's own pack writers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Layout;

namespace CS.ContentBuilder
{
    /// <summary>
    /// Usage: ContentBuilder CONTENT_DIR ASSETS_DIR SYSTEM_RESOURCES_FILE
    /// - Graphics/NAME.txt becomes Assets/Content/Graphics/NAME.pack: blank placeholder textures, one
    ///   "WIDTH HEIGHT PATH" a line, or "font WIDTH HEIGHT PATH" for a font's whole glyph set.
    /// - XML/Layout/*.xml and XML/Language/*.xml become Assets/Content/XML/XML.pack.
    /// - XML/Z_Orders.xml and Engine.ini are copied; Audio/Sounds.txt lists silent sounds to write.
    /// - System.txt becomes the System pack, written as the "System" entry of a .resources file.
    /// Lines may use {a,b}, {1..3} and {01..12} to list names that share a prefix.
    /// </summary>
    public static class Program
    {
        private const int MAX_ATLAS_SIZE = 4096;

        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Usage: ContentBuilder CONTENT_DIR ASSETS_DIR SYSTEM_RESOURCES_FILE");
                return 1;
            }
            string content = args[0], assets = args[1], systemFile = args[2];
            string graphicsOut = Path.Combine(assets, "Content", "Graphics");
            string xmlOut = Path.Combine(assets, "Content", "XML");
            Directory.CreateDirectory(graphicsOut);
            Directory.CreateDirectory(xmlOut);

            foreach (string list in Directory.GetFiles(Path.Combine(content, "Graphics"), "*.txt"))
            {
                BuildGraphicsPack(list, Path.Combine(graphicsOut, Path.GetFileNameWithoutExtension(list) + ".pack"));
            }

            BuildXmlPack(Path.Combine(content, "XML"), Path.Combine(xmlOut, "XML.pack"));
            File.Copy(Path.Combine(content, "XML", "Z_Orders.xml"), Path.Combine(xmlOut, "Z_Orders.xml"), true);
            File.Copy(Path.Combine(content, "Engine.ini"), Path.Combine(assets, "Engine.ini"), true);

            foreach (string sound in ReadList(Path.Combine(content, "Audio", "Sounds.txt")))
            {
                string file = Path.Combine(assets, sound);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, SilentWav());
            }

            string systemPack = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(systemFile)), "System.pack");
            Directory.CreateDirectory(Path.GetDirectoryName(systemPack));
            BuildGraphicsPack(Path.Combine(content, "System.txt"), systemPack);
            using (ResourceWriter writer = new ResourceWriter(systemFile))
            {
                writer.AddResource("System", File.ReadAllBytes(systemPack));
            }
            return 0;
        }

        #region Lists

        /// <summary>
        /// The list's lines with comments (#) and blank lines left out and each {..} expanded.
        /// </summary>
        public static IEnumerable<string> ReadList(string file)
        {
            return File.ReadAllLines(file)
                       .Select(l => l.Split('#')[0].Trim())
                       .Where(l => l.Length > 0)
                       .SelectMany(Expand);
        }

        public static IEnumerable<string> Expand(string line)
        {
            Match m = Regex.Match(line, @"\{([^{}]*)\}");
            if (!m.Success)
            {
                return new[] {line};
            }
            string[] options = m.Groups[1].Value.Split(',');
            Match range = Regex.Match(m.Groups[1].Value, @"^(\d+)\.\.(\d+)$");
            if (range.Success)
            {
                // A leading zero pads every number to the width of the first: {01..12}.
                int from = int.Parse(range.Groups[1].Value), to = int.Parse(range.Groups[2].Value);
                string format = range.Groups[1].Value.StartsWith("0") ? new string('0', range.Groups[1].Value.Length) : "0";
                options = Enumerable.Range(from, to - from + 1).Select(i => i.ToString(format)).ToArray();
            }
            return options.SelectMany(o => Expand(line.Substring(0, m.Index) + o + line.Substring(m.Index + m.Length)));
        }

        #endregion

        #region Graphics

        private class Placeholder
        {
            public string Name;
            public int Width;
            public int Height;
            public bool Glyph;
        }

        private static List<Placeholder> ReadPlaceholders(string list)
        {
            List<Placeholder> result = new List<Placeholder>();
            foreach (string line in ReadList(list))
            {
                string[] parts = line.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
                if (parts[0] == "font")
                {
                    int w = int.Parse(parts[1]), h = int.Parse(parts[2]);
                    for (int c = 0; c < 256; c++)
                    {
                        string glyph = Settings.Graphics.TextPrinterCharToString((char) c);
                        if (glyph.Length == 0 || result.Any(p => p.Name == parts[3] + "/" + glyph + ".png")) continue;
                        result.Add(new Placeholder {Name = parts[3] + "/" + glyph + ".png", Width = w, Height = h, Glyph = glyph != "space"});
                    }
                    continue;
                }
                result.Add(new Placeholder {Width = int.Parse(parts[0]), Height = int.Parse(parts[1]), Name = parts[2]});
            }
            return result;
        }

        /// <summary>
        /// Packs the placeholders, tallest first, in rows on atlases of up to 4096x4096, and saves
        /// them as an asset pack holding one graphics pack per atlas.
        /// </summary>
        private static void BuildGraphicsPack(string list, string output)
        {
            List<Placeholder> remaining = ReadPlaceholders(list).OrderByDescending(p => p.Height).ThenBy(p => p.Name).ToList();
            AssetPack assetPack = new AssetPack();
            while (remaining.Count > 0)
            {
                int width = NextPowerOfTwo(Math.Max(remaining.Max(p => p.Width), Math.Min(MAX_ATLAS_SIZE, (int) Math.Sqrt(remaining.Sum(p => (long) p.Width * p.Height)) + 1)));
                List<Tuple<Placeholder, int, int>> placed = new List<Tuple<Placeholder, int, int>>();
                int x = 0, y = 0, rowHeight = 0;
                foreach (Placeholder p in remaining)
                {
                    if (x + p.Width > width)
                    {
                        x = 0;
                        y += rowHeight;
                        rowHeight = 0;
                    }
                    if (y + p.Height > MAX_ATLAS_SIZE) break;
                    placed.Add(Tuple.Create(p, x, y));
                    x += p.Width;
                    rowHeight = Math.Max(rowHeight, p.Height);
                }
                int height = NextPowerOfTwo(placed.Max(t => t.Item3 + t.Item1.Height));
                GraphicsPack.Pack pack = new GraphicsPack.Pack(width, height);
                byte[] bitmap = pack.GetInternalBitmap();
                foreach (Tuple<Placeholder, int, int> t in placed)
                {
                    Draw(bitmap, width, t.Item1, t.Item2, t.Item3);
                    pack.AddPackEntry(new GraphicsPack.PackEntry(t.Item1.Name, pack, t.Item2, t.Item3, t.Item1.Width, t.Item1.Height));
                }
                assetPack.AddGraphicsPack(pack);
                remaining = remaining.Skip(placed.Count).ToList();
            }
            assetPack.Save(output);
        }

        private static int NextPowerOfTwo(int value)
        {
            int result = 1;
            while (result < value) result <<= 1;
            return result;
        }

        /// <summary>
        /// A glyph is a white block inside a one pixel margin; any other texture is a see-through
        /// tint of a colour taken from its name, with an opaque three pixel frame.
        /// </summary>
        private static void Draw(byte[] bitmap, int atlasWidth, Placeholder p, int left, int top)
        {
            int hash = p.Name.Aggregate(17, (h, c) => h * 31 + c);
            byte r = (byte) (64 + (hash & 0x7F)), g = (byte) (64 + ((hash >> 8) & 0x7F)), b = (byte) (64 + ((hash >> 16) & 0x7F));
            for (int y = 0; y < p.Height; y++)
            {
                for (int x = 0; x < p.Width; x++)
                {
                    int i = ((top + y) * atlasWidth + left + x) * 4;
                    int edge = Math.Min(Math.Min(x, y), Math.Min(p.Width - 1 - x, p.Height - 1 - y));
                    if (p.Glyph)
                    {
                        byte v = (byte) (edge >= 1 ? 255 : 0);
                        bitmap[i] = bitmap[i + 1] = bitmap[i + 2] = bitmap[i + 3] = v;
                    }
                    else if (p.Name.Contains("/Fonts/"))
                    {
                        // a space: left see-through
                    }
                    else
                    {
                        bool frame = edge < 3;
                        bitmap[i] = frame ? (byte) (r / 2) : r;
                        bitmap[i + 1] = frame ? (byte) (g / 2) : g;
                        bitmap[i + 2] = frame ? (byte) (b / 2) : b;
                        bitmap[i + 3] = frame ? (byte) 255 : (byte) 96;
                    }
                }
            }
        }

        #endregion

        #region Xml

        /// <summary>
        /// Every top element of the layout and language files, in file name order: anchors,
        /// containers, scenes and languages become parsed packages, the rest (reel sets, ordered
        /// lists, actions) are kept as named XML nodes.
        /// </summary>
        private static void BuildXmlPack(string xmlDir, string output)
        {
            AssetPack pack = new AssetPack();
            IEnumerable<string> files = Directory.GetFiles(Path.Combine(xmlDir, "Layout"), "*.xml").OrderBy(f => f, StringComparer.Ordinal)
                .Concat(Directory.GetFiles(Path.Combine(xmlDir, "Language"), "*.xml").OrderBy(f => f, StringComparer.Ordinal));
            foreach (string file in files)
            {
                foreach (XElement node in XDocument.Load(file).Root.Elements())
                {
                    switch (node.Name.LocalName.ToLowerInvariant())
                    {
                        case "anchor":
                            pack.AddParsedPackage(Anchor.XMLToParsedPackage(node));
                            break;
                        case "container":
                            pack.AddParsedPackage(Container.XMLToParsedPackage(node));
                            break;
                        case "scene":
                            pack.AddParsedPackage(Scene.XMLToParsedPackage(node));
                            break;
                        case "language":
                            pack.AddParsedPackage(Kraken.Core.Language.Language.XMLToParsedPackage(node));
                            break;
                        default:
                            pack.AddRefrencedNode(node.Attribute("ReferenceName").Value, node.ToString(SaveOptions.DisableFormatting));
                            break;
                    }
                }
            }
            pack.Save(output);
        }

        #endregion

        #region Audio

        /// <summary>
        /// A tenth of a second of silence: 16 bit mono PCM at 22050 Hz in a RIFF/WAVE file.
        /// </summary>
        public static byte[] SilentWav()
        {
            const int rate = 22050, samples = rate / 10;
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF"));
                w.Write(36 + samples * 2);
                w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16);
                w.Write((short) 1);
                w.Write((short) 1);
                w.Write(rate);
                w.Write(rate * 2);
                w.Write((short) 2);
                w.Write((short) 16);
                w.Write(Encoding.ASCII.GetBytes("data"));
                w.Write(samples * 2);
                w.Write(new byte[samples * 2]);
                w.Flush();
                return ms.ToArray();
            }
        }

        #endregion
    }
}
