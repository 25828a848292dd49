using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Text;
using Kraken.Android;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Rating;
using Kraken.Core.Sys;
using Xunit;
using AssetManager = Android.Content.Res.AssetManager;

namespace Tests.AndroidPlatform
{
    /// <summary>
    /// The Android platform layer as the program joins it: Kraken.Android.SystemTypes' slots, the
    /// Android Pal and Io over the assets folder and isolated user storage.
    /// </summary>
    public class AndroidPlatformTests : IDisposable
    {
        private readonly Guid _AppGuid = Guid.NewGuid();
        private readonly string _Assets = Directory.CreateTempSubdirectory("assets").FullName;
        private readonly string _AssetRoot = AssetManager.RootDirectory;

        /// <summary>
        /// Test helper: a game with no content, on the test's thread, so engine events fire at once.
        /// </summary>
        private class TestGame : GameCore
        {
            public TestGame(Guid appId) : base(appId)
            {
                GameCoreThreadID = Environment.CurrentManagedThreadId;
            }

            protected override bool Init() => true;
            protected override bool LoadContent() => true;
            protected override bool PostLoadContent() => true;
        }

        public AndroidPlatformTests()
        {
            Io.Dispose();
            // Other tests point the slots elsewhere, so the Android bindings are applied again.
            typeof(Kraken.Android.SystemTypes).TypeInitializer.Invoke(null, null);
            AssetManager.RootDirectory = _Assets;
            // KrakenActivity.OnCreate keeps the activity's asset manager for Io.
            typeof(KrakenActivity).GetField("_AssetManager", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new AssetManager(AssetManager.RootDirectory));
            Start();
        }

        /// <summary>
        /// The start-up order of GameCore.Run: the Pal is set, saved data loaded, the Pal initialised.
        /// </summary>
        private void Start()
        {
            new TestGame(_AppGuid);
            PalGateway.SetPal();
            DataManager.StaticInit();
            PalGateway.ActivePal.Initialise();
        }

        /// <summary>
        /// The parts of GameCore.Dispose that a game which never ran needs: saved data written, the
        /// Pal uninitialised, events, Io and the rating counter released, the singleton cleared.
        /// </summary>
        private void Stop()
        {
            DataManager.StaticDispose();
            PalGateway.ActivePal.Uninitialise();
            EventsService.StaticDispose();
            Io.Dispose();
            typeof(RatingManager).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(GameCore).GetField("_Singleton", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public void Dispose()
        {
            Stop();
            using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                string folder = _AppGuid.ToString();
                foreach (string file in store.GetFileNames(folder + "/*")) store.DeleteFile(folder + "/" + file);
                if (store.DirectoryExists(folder)) store.DeleteDirectory(folder);
            }
            AssetManager.RootDirectory = _AssetRoot;
            Directory.Delete(_Assets, true);
        }

        [Fact]
        public void StakeIsTakenAtOnceAndWinsReachCreditAtEndGame()
        {
            var pal = PalGateway.ActivePal;
            Assert.Equal(1500L, (long)pal.GetCreditBank());

            pal.StartGame();
            Assert.True(pal.NormalBankStake(100));
            pal.NormalBankWin(250);
            Assert.Equal(1400L, (long)pal.GetCreditBank());
            Assert.Equal(1400L, DataManager.GetEngineValue("Credit"));

            pal.EndGame(null);
            Assert.Equal(1650L, (long)pal.GetCreditBank());
            Assert.Equal(1650L, DataManager.GetEngineValue("Credit"));

            // A win left from an unfinished game is dropped by the next StartGame.
            pal.NormalBankWin(500);
            pal.StartGame();
            pal.EndGame(null);
            Assert.Equal(1650L, (long)pal.GetCreditBank());
        }

        [Fact]
        public void SavedSettingsReadBackAfterARestart()
        {
            PalGateway.ActivePal.SetSavedSetting("Volume", 2);
            PalGateway.ActivePal.SetSavedSetting("Turbo", true);
            PalGateway.ActivePal.SetSavedSetting("Volume", 3);

            Stop();
            Start();

            Assert.Equal(3, PalGateway.ActivePal.GetSavedSetting("Volume"));
            Assert.Equal(true, PalGateway.ActivePal.GetSavedSetting("Turbo"));
            Assert.Null(PalGateway.ActivePal.GetSavedSetting("Gamble"));
        }

        [Fact]
        public void UserStorageIsAFileInTheAppGuidFolder()
        {
            Io.SaveToUserStorage("Board", new byte[] { 1, 2, 3, 4 }, 0);
            Io.SaveToUserStorage("Board", new byte[] { 9 }, 2);

            using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                Assert.Contains("Board", store.GetFileNames(_AppGuid + "/*"));
                Assert.DoesNotContain(store.GetFileNames(), name => name.Contains(_AppGuid.ToString()));
            }
            Assert.Equal(new byte[] { 2, 9, 4 }, Io.ReadFromUserStorage("Board", 1, 3));
        }

        [Fact]
        public void AssetsAreReadFromTheAssetsFolder()
        {
            Directory.CreateDirectory(Path.Combine(_Assets, "Content", "XML"));
            File.WriteAllText(Path.Combine(_Assets, "Content", "XML", "Z_Orders.xml"), "<Layers />");
            File.WriteAllText(Path.Combine(_Assets, "Engine.ini"), "Volume=0.5\n");

            Assert.True(Io.Exists("Content/XML/Z_Orders.xml"));
            Assert.False(Io.Exists("Content/XML/Missing.xml"));
            using (var reader = new StreamReader(Io.Open("Content/XML/Z_Orders.xml"))) Assert.Equal("<Layers />", reader.ReadToEnd());
            Assert.Equal(Encoding.UTF8.GetBytes("<Layers />"), Io.ReadAllBytes("Content/XML/Z_Orders.xml"));
            Assert.Equal("Volume=0.5\n", Io.ReadAllText("Engine.ini"));
            Assert.True(Io.Exists("Engine.ini"));
            Assert.Throws<ArgumentException>(() => Io.Open("Content/XML/Missing.xml"));
        }
    }
}
