/*
 * Checks that the content packs built into 001_CS/Assets can be read back, by copying chosen files
 * from disk into MemoryIo's static asset map and running the engine's loaders over them. The
 * constructor empties that map and points SystemTypes.IO at MemoryIo, so Serve must be called for
 * every file a loader opens before that loader runs. The XML test checks Z orders, anchors,
 * containers, scene packages and strings from one pack. The graphics test unpacks the pack bytes
 * itself with Packet and GraphicsPack, without going through a loader.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Sys;
using Sbatman.Serialize;
using Tests.Engine;
using Xunit;

namespace Tests.Content
{
    /// <summary>
    /// Reads the packs that the content builder wrote to 001_CS/Assets (built with the solution)
    /// back through the engine's own loaders.
    /// </summary>
    public class ContentPackTests : IDisposable
    {
        /// <summary>
        /// Resolved once for the class, on first use, and shared by both tests.
        /// </summary>
        private static readonly string _Assets = FindAssets();

        public ContentPackTests()
        {
            // The asset map is static, so it is emptied here; otherwise files served by one test
            // would still be present in the next.
            Io.Dispose();
            MemoryIo.Assets.Clear();
            SystemTypes.IO = typeof(MemoryIo);
        }

        public void Dispose()
        {
            Io.Dispose();
        }

        private static string FindAssets()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "001_CS", "Assets");
        }

        private static void Serve(string name)
        {
            // The key is the relative path that loaders ask Io for, for example
            // "Content/XML/XML.pack", so both must match exactly.
            MemoryIo.Assets[name] = File.ReadAllBytes(Path.Combine(_Assets, name));
        }

        [Fact]
        public void XmlPackRegistersLayersLayoutScenesAndStrings()
        {
            Serve("Content/XML/Z_Orders.xml");
            Serve("Content/XML/XML.pack");
            // The culture is fixed before StaticInit, and the string asserted below is the English
            // text.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            LanguageManager.StaticInit();

            LayoutOrders.Init("Content/XML/", "Z_Orders", 5);
            AssetPack.LoadAssetPack("Content/XML/XML.pack", "XML");

            Assert.True(LayoutOrders.GetZValue("StartButton") > LayoutOrders.GetZValue("MapBackground"));
            Assert.Equal(1080f, Anchor.GetAnchorByName("PlayBtnContainerTL").X);
            // A child anchor follows its parent: the scroll's right side hangs off the scroll container.
            Assert.Equal(1808f, Anchor.GetAnchorByName("RightScrollTL").X);
            Assert.Equal(1330f, Container.GetContainerByName("MapAreaContainer").Width);
            Assert.Equal("Scene", LayoutIo.GetLoadedPackage("MainScene").Type);
            Assert.Equal("Choose your first fruit!", LanguageManager.GetString("CharacterSelect_Choose_your_first_fruit"));
        }

        private static System.Collections.Generic.List<GraphicsPack.PackEntry> Entries(string pack)
        {
            byte[] data = File.ReadAllBytes(Path.Combine(_Assets, pack));
            // The outer packet's first object is a count of sub-packs, and the sub-packs start at
            // index 3. For a count of 2, objects 3 and 4 are each parsed as a GraphicsPack.Pack
            // and their entries are flattened into one list.
            object[] objects = Packet.FromByteArray(ref data).GetObjects();
            return objects.Skip(3).Take((int)objects[0]).SelectMany(b =>
            {
                byte[] bytes = (byte[])b;
                return new GraphicsPack.Pack(Packet.FromByteArray(ref bytes)).PackEntries;
            }).ToList();
        }

        [Fact]
        public void GraphicsPacksHoldNamedPlaceholdersAndFontGlyphs()
        {
            GraphicsPack.PackEntry play = Entries("Content/Graphics/GameWide.pack").Single(e => e.Name == "Graphics/GameWide/BottomBar/PlayBtn.png");
            Assert.Equal(320, play.Width);
            Assert.Equal(145, play.Height);
            // The entry's rectangle must lie inside its parent pack's bounds.
            Assert.True(play.X + play.Width <= play.ParentPack.Width && play.Y + play.Height <= play.ParentPack.Height);

            Assert.Contains(Entries("Content/Graphics/Fonts.pack"), e => e.Name == "Graphics/Fonts/OutlinedFont/uA.png");
        }
    }
}
