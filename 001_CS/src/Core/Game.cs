/*
 * Sets up and tears down a game built on GameCore, keeping its scenes, game states, controllers,
 * model and settings in static fields that the rest of the game reads. The lifecycle overrides
 * work in stages: Init starts analytics and calls the subclass's GenerateWindows, LoadContent
 * loads asset packs and registers the audio keys, and PostLoadContent builds the model, physics
 * world, scenes and states before restoring saved settings. PostLoadContent ends by either
 * resuming a saved round through HandleInprogressGame or fading into the idle state. Gyro readings
 * arrive through an event handler and are read back under a shared lock. Dispose releases the
 * scenes, physics world, hooks and event definitions that setup created.
 */
#region

using System;
using System.Linq;
using CS.Core.GameClasses.Controller;
using CS.Core.GameClasses.Objects;
using CS.Core.GameClasses.Objects.Map;
using CS.Core.GameClasses.Objects.Scroll;
using CS.Core.GameClasses.Scenes;
using CS.Core.GameClasses.States;
using CS.Core.Global;
using CS.Core.Stats;
using FarseerPhysics;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined.Input.Mobile;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Misc;
using static Kraken.Core.GameLogic.Misc.VolumeControl;
using Kraken.Core.GameLogic.Physics;
using Kraken.Core.GameLogic.States;
using Kraken.Core.GameLogic.States.BuiltIn;
using Kraken.Core.Graphics;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using Kraken.Core.Social;
using OpenTK;

#endregion

namespace CS.Core
{
    public abstract class Game : GameCore
    {
        /// <summary>
        /// Added to every offset passed to SetGlobalOffset, so callers give offsets relative to
        /// this root rather than to the window origin.
        /// </summary>
        public static Vector2 RootScreenOffset = new Vector2(0f, 0f);
        /// <summary>
        /// Set to false in LoadContent, then replaced by the saved "Gamble" setting, or false, in
        /// LoadSettings.
        /// </summary>
        public static bool GambleActive;
        /// <summary>
        /// Disposed and set to null in Dispose. Dispose uses DisposeIfNotNull, so a null value here
        /// is allowed at teardown.
        /// </summary>
        public static PieGamble GambleScene;

        #region Constructors

        /// <summary>
        /// The static _Guid is passed as the first base argument. The two game events are defined
        /// here, before any load step, so HandleInprogressGame can trigger OnGameStart later.
        /// </summary>
        protected Game() : base(_Guid, false, false)
        {
            EventsService.DefineEvent(OnGameStart, EventsService.EventType.GAME);
            EventsService.DefineEvent(OnGameEnd, EventsService.EventType.GAME);
        }

        #endregion

        #region Delegates

        #endregion

        #region Members that should be accessible to all games

        /// <summary>
        /// Created by CreateGlobals during PostLoadContent. Stake selection, round resume and
        /// app-rate rewards all read it, so none of them may run before that call.
        /// </summary>
        public static GameModel GameModel;
        /// <summary>
        /// The Gs fields hold one instance of each game state, all created in PostLoadContent.
        /// Fader transitions use the same instances as their targets, for example GsIdle,
        /// GsPlacingReel and GsRoundEnd.
        /// </summary>
        public static AchievementListState GsAchievement;
        public static FinalWins GsFinalWins;
        public static GambleState GsGamble;
        public static HandlingWins GsHandlingWins;
        public static HelpState GsHelp;
        public static Idle GsIdle;
        public static InGame GsInGame;
        public static LeaderboardState GsLeaderboard;
        public static PlacingReel GsPlacingReel;
        public static RoundEnd GsRoundEnd;
        public static StoreState GsStore;
        public static StreakFeature GsStreakFeature;
        public static WorldMapState GsWorldMap;
        public static ForcerController MainGGameForcerController;
        public static WinAnimationController MainGWinAnimationController;
        public static MainScene MainSceneInstance;
        public static Map.MapType MapType;
        public static AchievementPopupController PopupController;
        public static CS.Core.GameClasses.Objects.Scroll.Scroll ScrollInstance;
        public static StatsTracker Tracker;
        /// <summary>
        /// Set to true in LoadContent, then replaced by the saved "Turbo" setting, or false, in
        /// LoadSettings.
        /// </summary>
        public static bool TurboActive;
        public static PhysicsSystem PhysicsWorld;

        #region Control

        /// <summary>
        /// When false, GetCurrentScreenOrientation returns zero, whatever gyro readings have been
        /// stored.
        /// </summary>
        public static bool GyroEnabled { get; set; } = true;

        #endregion

        #region Volume

        /// <summary>
        /// Filled in PostLoadContent and then by LoadSettings, which falls back to OFF when no
        /// volume is saved.
        /// </summary>
        public static VolumeLevel VolLevel;

        #endregion

        #endregion

        #region Fruit

        private static Map.SymbolType _FruitType;

        /// <summary>
        /// The setter returns early when the value is unchanged, so OnFruitChange fires only on a
        /// real change. It also fires only while that event is defined, which is from
        /// PostLoadContent until Dispose undefines it. Before that, the field changes without any
        /// notification.
        /// </summary>
        public static Map.SymbolType FruitType
        {
            get { return _FruitType; }

            set
            {
                if (_FruitType == value)
                {
                    return;
                }

                _FruitType = value;

                if (EventsService.IsEventRegistered(GameEvents.OnFruitChange))
                {
                    EventsService.TriggerEvent(GameEvents.OnFruitChange);
                }
            }
        }

        #endregion

        #region Abstracted to subclasses

        protected abstract void GenerateWindows();

        #endregion

        #region Helper Methods

        #region Input

        /// <summary>
        /// Guards the three components of _CurrentGyroInput. This means a reader never sees X, Y
        /// and Z taken from two different sensor updates.
        /// </summary>
        private static readonly object _InputLock = new object();

        private static Vector3 _CurrentGyroInput = new Vector3(0, 0, 0);

        /// <summary>
        /// The copy is made inside the lock, so the caller gets one consistent reading that later
        /// sensor events cannot change. With GyroEnabled false, the result is Vector3.Zero, even if
        /// readings keep arriving.
        /// </summary>
        public static Vector3 GetCurrentScreenOrientation()
        {
            lock (_InputLock)
            {
                return GyroEnabled ? new Vector3(_CurrentGyroInput) : Vector3.Zero;
            }
        }

        #endregion

        #region Save

        #endregion

        #region Events

        /// <summary>
        /// Expects an object array with the Achievement at index 0 and a boxed double at index 1.
        /// Any other shape throws on the casts. The handler is hooked only after PopupController
        /// has been created in PostLoadContent.
        /// </summary>
        public static void HandleAchievementAward(object data)
        {
            var params_ = (object[]) data;

            PopupController.AddAchievementToAnimate((Achievement) params_[0], (double) params_[1]);
        }

        /// <summary>
        /// Expects a float array of at least three entries, taken as X, Y, Z in that order. All
        /// three are written under the same lock that GetCurrentScreenOrientation reads with.
        /// </summary>
        public static void HandleOrientationInput(object data)
        {
            var params_ = (float[]) data;

            lock (_InputLock)
            {
                _CurrentGyroInput.X = params_[0];
                _CurrentGyroInput.Y = params_[1];
                _CurrentGyroInput.Z = params_[2];
            }
        }

        /// <summary>
        /// Only window 0 receives the offset. For example, a root of (0, 20) and an offset of (5,
        /// 0) give a canvas offset of (5, 20).
        /// </summary>
        public static void SetGlobalOffset(Vector2 offset)
        {
            GraphicsManager.GetWindow(0).SetCanvasOffset(offset + RootScreenOffset);
        }

        #endregion

        #endregion

        #region Overriden functions

        /// <summary>
        /// GameModel is created here, so this call must come before any code in PostLoadContent
        /// that reads GameModel, starting with stake selection.
        /// </summary>
        public static void CreateGlobals()
        {
            GameModel = new GameModel();
            var globals = new GlobalGameElements();
        }

        /// <summary>
        /// The IsDisposed check makes a second call return at once. Each static is set to null
        /// after disposal, so later code sees the object as gone rather than using a disposed
        /// instance. base.Dispose runs last, after the game's own resources are released.
        /// </summary>
        public override void Dispose()
        {
            if (IsDisposed())
            {
                return;
            }

            MainSceneInstance.DisposeIfNotNull();

            MainSceneInstance = null;

            GambleScene.DisposeIfNotNull();

            GambleScene = null;

            ScrollInstance.DisposeIfNotNull();

            ScrollInstance = null;

            if (PhysicsWorld != null)
            {
                PhysicsWorld.Dispose();

                PhysicsWorld = null;
            }

            // The unhook and undefine steps mirror PostLoadContent, which hooked the gravity
            // sensor and defined the stake and fruit events. Each step is guarded, because the
            // gravity event may never have been registered.
            if (EventsService.IsEventRegistered(GravitySensorChange))
            {
                EventsService.UnHookEvent(GravitySensorChange, HandleOrientationInput);
            }

            if (EventsService.IsEventRegistered(GameEvents.OnStakeChange))
            {
                EventsService.UnDefineEvent(GameEvents.OnStakeChange);
            }

            if (EventsService.IsEventRegistered(GameEvents.OnFruitChange))
            {
                EventsService.UnDefineEvent(GameEvents.OnFruitChange);
            }

            GlobalSprites.Dispose();

            base.Dispose();
        }

        #region Load

        /// <summary>
        /// Analytics starts first, then the abstract GenerateWindows lets the subclass create its
        /// windows. The method always reports success.
        /// </summary>
        protected override bool Init()
        {
            AnalyticsManager.StartSession("YOUR_ANALYTICS_TRACKING_ID");

            GenerateWindows();

            return (true);
        }

        protected override bool LoadContent()
        {
            // Fonts and GameWide are preloaded before the audio and layout setup and fully loaded
            // afterwards. The XML pack is only loaded.
            AssetPack.PreLoadAssetPack("Content/Graphics/Fonts.pack", "Fonts");
            AssetPack.PreLoadAssetPack("Content/Graphics/GameWide.pack", "GameWide");

            LoadAudio();

            // Sets up the layout z-order table. PostLoadContent later reads a value from it
            // through GetZValue for the options button.
            LayoutOrders.Init("Content/XML/", "Z_Orders", 5);

            AssetPack.LoadAssetPack("Content/XML/XML.pack", "XML");
            AssetPack.LoadAssetPack("Content/Graphics/Fonts.pack", "Fonts");
            AssetPack.LoadAssetPack("Content/Graphics/GameWide.pack", "GameWide");

            GambleActive = false;
            TurboActive = true;

            return (true);
        }

        /// <summary>
        /// Each saved setting is cast through a nullable type, so a missing setting becomes null
        /// and takes the default after ??. The volume is unboxed as an int before it is converted
        /// to VolumeLevel, so it must be stored as an int. It is then applied through
        /// VolumeControl.
        /// </summary>
        protected static void LoadSettings()
        {
            TurboActive = (bool?) PalGateway.ActivePal.GetSavedSetting("Turbo") ?? false;
            VolLevel = (VolumeLevel?) (int?) PalGateway.ActivePal.GetSavedSetting("Volume") ?? VolumeLevel.OFF;
            GambleActive = (bool?) PalGateway.ActivePal.GetSavedSetting("Gamble") ?? false;

            VolumeControl.SetVolumeLevel((int) VolLevel);
        }

        /// <summary>
        /// The sound plays only when the "OnVolChange" key has been registered, so a missing key is
        /// skipped instead of played.
        /// </summary>
        protected void OnVolChange()
        {
            if (AudioManager.IsAudioFileRegistered("OnVolChange"))
            {
                AudioManager.PlayAudio("OnVolChange", -1, 1);
            }
        }

        /// <summary>
        /// Coins equal to the current maximum stake are created. The same amount is banked as a win
        /// between StartGame and EndGame, so the credit is recorded inside a game of its own.
        /// </summary>
        private void OnAppRate(object data)
        {
            AnalyticsManager.LogEvent("AppRateAccepted");

            CashBox.CreateCoins(GameModel.GetCurrentMaxStake());

            PalGateway.ActivePal.StartGame();
            PalGateway.ActivePal.NormalBankWin(GameModel.GetCurrentMaxStake());
            PalGateway.ActivePal.EndGame();
        }

        /// <summary>
        /// Resumes a round from saved data. The "LastStake" value must be a boxed int, or the cast
        /// throws. OnGameStart fires and the PAL game starts before the model replays the round.
        /// The start and stake buttons are then hidden and the stake text is dimmed to half alpha,
        /// so the stake cannot change mid-round.
        /// </summary>
        private static void HandleInprogressGame()
        {
            var lastUncompletedStakeIndex = DataManager.GetGameValue("LastStake");

            EventsService.TriggerEvent(OnGameStart);

            PalGateway.ActivePal.StartGame();

            GameModel.CurrentStakeIndex = (int) lastUncompletedStakeIndex;

            MainSceneInstance.StakeTextPrinter.Text = GameModel.GetCurrentStake().ToString();

            GameModel.StartPreviousRound();

            MainSceneInstance.SetMainReelSetsGraphics(true);
            MainSceneInstance.StartBtn.Visible = false;
            MainSceneInstance.StakeMinusBtn.Visible = false;
            MainSceneInstance.StakePlusBtn.Visible = false;
            MainSceneInstance.StakeTextPrinter.Alpha = 0.5f;

            // If any reelset is not full, the round goes on in placing mode, and the score is
            // added without the multiplier. All returns true on an empty set, so with no reelsets
            // the round-end branch runs.
            if (!GlobalGameElements.Reelsets.All(a => a.Full))
            {
                MainSceneInstance.MapInstance.IncreaseScore(GameModel.GetTotalWins(), true, true);

                MainSceneInstance.SetNextReelGraphics(true);

                MainSceneInstance.IncreasePoints(GameModel.GetTotalWins());
                MainSceneInstance.UpdateTextBoxScore(false);

                GameStateService.StartState(new Fader(null, GsPlacingReel, TimeSpan.FromSeconds(0.3f), null, new[]
                {
                    MainSceneInstance
                }));
            }
            else
            {
                // With every reelset full, wins are scaled and truncated to int before they are
                // added. For example, wins of 45 with a multiplier of 1.5 give 67.5, and the score
                // rises by 67. The winnings are then banked and the game fades to round end.
                MainSceneInstance.MapInstance.IncreaseScore(
                    (int) (GameModel.GetTotalWins()*GameModel.ReelsetMultiplier()), true, true);

                MainSceneInstance.IncreasePoints((int) (GameModel.GetTotalWins()*GameModel.ReelsetMultiplier()));
                MainSceneInstance.UpdateTextBoxScore(true);

                GameModel.BankWinnings();

                GameStateService.StartState(new Fader(null, GsRoundEnd, TimeSpan.FromSeconds(0.3f), null, new[]
                {
                    MainSceneInstance
                }));
            }

            // Runs in both branches, after the new state has been started.
            MainGWinAnimationController.ClearPending();

            MainSceneInstance.UpdateReelsetScoreGraphics();
        }

        /// <summary>
        /// Registers audio keys against file paths, and some keys differ from their file names,
        /// such as "FirstPrizePass" for Winner.wav. Area sounds use keys of the form "area-Name".
        /// The set differs by area: forest and irish register no ReelStop, and water registers no
        /// Place.
        /// </summary>
        private void LoadAudio()
        {
            AudioManager.RegisterAudioFile("Achievement", "Content/Audio/Achievement.wav");
            AudioManager.RegisterAudioFile("BigWin", "Content/Audio/BigWin.wav");
            AudioManager.RegisterAudioFile("Button-Start-Zero", "Content/Audio/Buttons/Start_NoCredit.wav");
            AudioManager.RegisterAudioFile("Laugh1", "Content/Audio/Laugh1.wav");
            AudioManager.RegisterAudioFile("Laugh2", "Content/Audio/Laugh2.wav");
            AudioManager.RegisterAudioFile("Laugh3", "Content/Audio/Laugh3.wav");
            AudioManager.RegisterAudioFile("Laugh4", "Content/Audio/Laugh4.wav");
            AudioManager.RegisterAudioFile("Laugh5", "Content/Audio/Laugh5.wav");
            AudioManager.RegisterAudioFile("Laugh6", "Content/Audio/Laugh6.wav");
            AudioManager.RegisterAudioFile("Pay", "Content/Audio/Pay.wav");
            AudioManager.RegisterAudioFile("CoinIn", "Content/Audio/CoinIn.wav");

            AudioManager.RegisterAudioFile("Button-StakeUp", "Content/Audio/Buttons/StakeUp.wav");
            AudioManager.RegisterAudioFile("Button-Other", "Content/Audio/Buttons/Other.wav");
            AudioManager.RegisterAudioFile("Button-Scroll", "Content/Audio/Buttons/Scroll.wav");
            AudioManager.RegisterAudioFile("Button-StakeDown", "Content/Audio/Buttons/StakeDown.wav");

            AudioManager.RegisterAudioFile("GenericMusic", "Content/Audio/GenericMusic.wav");

            AudioManager.RegisterAudioFile("OnGambleCollect", "Content/Audio/OnGambleCollect.wav");
            AudioManager.RegisterAudioFile("OnGambleLose", "Content/Audio/OnGambleLose.wav");
            AudioManager.RegisterAudioFile("OnGambleLowerGamble", "Content/Audio/OnGambleLowerGamble.wav");
            AudioManager.RegisterAudioFile("OnGambleRaiseGamble", "Content/Audio/OnGambleRaiseGamble.wav");
            AudioManager.RegisterAudioFile("OnGambleSwap", "Content/Audio/OnGambleSwap.wav");
            AudioManager.RegisterAudioFile("OnGambleWin", "Content/Audio/OnGambleWin.wav");
            AudioManager.RegisterAudioFile("Firework", "Content/Audio/Firework.wav");
            AudioManager.RegisterAudioFile("Firework1", "Content/Audio/Firework1.wav");
            AudioManager.RegisterAudioFile("OnNextWheel", "Content/Audio/OnNextWheel.wav");
            AudioManager.RegisterAudioFile("OnSpinStart", "Content/Audio/OnSpinStart.wav");
            AudioManager.RegisterAudioFile("ProgWheel1Loop", "Content/Audio/ProgWheel1Loop.wav");
            AudioManager.RegisterAudioFile("ProgWheel2Loop", "Content/Audio/ProgWheel2Loop.wav");
            AudioManager.RegisterAudioFile("ProgWheel3Loop", "Content/Audio/ProgWheel3Loop.wav");
            AudioManager.RegisterAudioFile("ProgWheelArrow", "Content/Audio/ProgWheelArrow.wav");
            AudioManager.RegisterAudioFile("ProgWheel1End", "Content/Audio/ProgWheel1End.wav");
            AudioManager.RegisterAudioFile("ProgWheel2End", "Content/Audio/ProgWheel2End.wav");
            AudioManager.RegisterAudioFile("ProgWheel3End", "Content/Audio/ProgWheel3End.wav");
            AudioManager.RegisterAudioFile("PrizePass", "Content/Audio/PrizePass.wav");
            AudioManager.RegisterAudioFile("FirstPrizePass", "Content/Audio/Winner.wav");
            AudioManager.RegisterAudioFile("StakeMaxIncrease", "Content/Audio/StakeMaxIncrease.wav");
            AudioManager.RegisterAudioFile("Start", "Content/Audio/Buttons/Start.wav");
            AudioManager.RegisterAudioFile("ReelStop", "Content/Audio/SymStop.wav");
            AudioManager.RegisterAudioFile("WinSound", "Content/Audio/Win.wav");
            AudioManager.RegisterAudioFile("Music", "Content/Audio/Streak/BGM.wav");
            AudioManager.RegisterAudioFile("Place", "Content/Audio/ReelSelect.wav");

            // forest area
            AudioManager.RegisterAudioFile("forest-Music", "Content/Audio/Areas/Forest/Music.wav");
            AudioManager.RegisterAudioFile("forest-WinSound", "Content/Audio/Areas/Forest/WinSound.wav");
            AudioManager.RegisterAudioFile("forest-Place", "Content/Audio/Areas/Forest/Place.wav");
            AudioManager.RegisterAudioFile("forest-Start", "Content/Audio/Areas/Forest/Start.wav");
            // desert area
            AudioManager.RegisterAudioFile("desert-Start", "Content/Audio/Areas/Desert/Start.wav");
            AudioManager.RegisterAudioFile("desert-ReelStop", "Content/Audio/Areas/Desert/ReelStop.wav");
            AudioManager.RegisterAudioFile("desert-Music", "Content/Audio/Areas/Desert/Music.wav");
            AudioManager.RegisterAudioFile("desert-WinSound", "Content/Audio/Areas/Desert/WinSound.wav");
            AudioManager.RegisterAudioFile("desert-Place", "Content/Audio/Areas/Desert/Place.wav");
            // water area
            AudioManager.RegisterAudioFile("water-Start", "Content/Audio/Areas/Water/Start.wav");
            AudioManager.RegisterAudioFile("water-ReelStop", "Content/Audio/Areas/Water/ReelStop.wav");
            AudioManager.RegisterAudioFile("water-WinSound", "Content/Audio/Areas/Water/WinSound.wav");
            AudioManager.RegisterAudioFile("water-Music", "Content/Audio/Areas/Water/Music.wav");
            // caveman area
            AudioManager.RegisterAudioFile("caveman-Start", "Content/Audio/Areas/Caveman/Start.wav");
            AudioManager.RegisterAudioFile("caveman-ReelStop", "Content/Audio/Areas/Caveman/ReelStop.wav");
            AudioManager.RegisterAudioFile("caveman-Place", "Content/Audio/Areas/Caveman/Place.wav");
            AudioManager.RegisterAudioFile("caveman-WinSound", "Content/Audio/Areas/Caveman/WinSound.wav");
            AudioManager.RegisterAudioFile("caveman-Music", "Content/Audio/Areas/Caveman/Music.wav");
            // Asian area
            AudioManager.RegisterAudioFile("asian-Start", "Content/Audio/Areas/Asian/Start.wav");
            AudioManager.RegisterAudioFile("asian-ReelStop", "Content/Audio/Areas/Asian/ReelStop.wav");
            AudioManager.RegisterAudioFile("asian-WinSound", "Content/Audio/Areas/Asian/WinSound.wav");
            AudioManager.RegisterAudioFile("asian-Music", "Content/Audio/Areas/Asian/Music.wav");
            AudioManager.RegisterAudioFile("asian-Place", "Content/Audio/Areas/Asian/Place.wav");
            // Irish area
            AudioManager.RegisterAudioFile("irish-Start", "Content/Audio/Areas/Irish/Start.wav");

            AudioManager.RegisterAudioFile("irish-WinSound", "Content/Audio/Areas/Irish/WinSound.wav");
            AudioManager.RegisterAudioFile("irish-Music", "Content/Audio/Areas/Irish/Music.wav");
            AudioManager.RegisterAudioFile("irish-Place", "Content/Audio/Areas/Irish/Place.wav");
            // Space area
            AudioManager.RegisterAudioFile("space-Start", "Content/Audio/Areas/Space/Start.wav");
            AudioManager.RegisterAudioFile("space-ReelStop", "Content/Audio/Areas/Space/ReelStop.wav");
            AudioManager.RegisterAudioFile("space-WinSound", "Content/Audio/Areas/Space/WinSound.wav");
            AudioManager.RegisterAudioFile("space-Music", "Content/Audio/Areas/Space/Music.wav");
            AudioManager.RegisterAudioFile("space-Place", "Content/Audio/Areas/Space/Place.wav");
            // snow area
            AudioManager.RegisterAudioFile("snow-Start", "Content/Audio/Areas/Snow/Start.wav");
            AudioManager.RegisterAudioFile("snow-ReelStop", "Content/Audio/Areas/Snow/ReelStop.wav");
            AudioManager.RegisterAudioFile("snow-Music", "Content/Audio/Areas/Snow/Music.wav");
            AudioManager.RegisterAudioFile("snow-Place", "Content/Audio/Areas/Snow/Place.wav");
            AudioManager.RegisterAudioFile("snow-WinSound", "Content/Audio/Areas/Snow/WinSound.wav");
            // Streak feature
            AudioManager.RegisterAudioFile("Streak-Start", "Content/Audio/Streak/Start.wav");
            AudioManager.RegisterAudioFile("Streak-Splat", "Content/Audio/Streak/Splat.wav");
            AudioManager.RegisterAudioFile("Streak-Twang", "Content/Audio/Streak/Twang.wav");
            AudioManager.RegisterAudioFile("Streak-Match", "Content/Audio/Streak/Match.wav");
            AudioManager.RegisterAudioFile("Streak-Strawberry", "Content/Audio/Streak/Strawberry.wav");
            AudioManager.RegisterAudioFile("Streak-Win", "Content/Audio/Streak/Win.wav");
            AudioManager.RegisterAudioFile("Streak-SpinStart", "Content/Audio/Streak/SpinStart.wav");
            AudioManager.RegisterAudioFile("Streak-SpinEnd", "Content/Audio/Streak/SpinEnd.wav");
            // Multipler stuff
            AudioManager.RegisterAudioFile("Multiplier-Highlight", "Content/Audio/Multiplier/Highlight.wav");
            AudioManager.RegisterAudioFile("Multiplier-End", "Content/Audio/Multiplier/End.wav");

            //UI
            AudioManager.RegisterAudioFile("Pop", "Content/Audio/Pop.wav");
        }

        #endregion Load

        /// <summary>
        /// Builds the running game in dependency order. Events are defined before anything can set
        /// FruitType. GameModel exists before the stake is chosen. States and controllers exist
        /// before MainScene.Init and before any Fader starts. Saved settings are read before the
        /// fruit choice and before a saved round is resumed.
        /// </summary>
        protected override bool PostLoadContent()
        {
            AudioManager.SetMasterVolume(0);

            GlobalSprites.GenerateSprites();

            EventsService.DefineEvent(GameEvents.OnStakeChange, EventsService.EventType.GAME);
            EventsService.DefineEvent(GameEvents.OnFruitChange, EventsService.EventType.GAME);

            CreateGlobals();

            PhysicsWorld = new PhysicsSystem();
            ConvertUnits.SetDisplayUnitToSimUnitRatio(324f);
            // The gravity vector is built as an OpenTK vector and converted to the Xna type that
            // the Farseer world uses. It is 9.81 in ANDROID mode and 1.62 in every other mode. The
            // unit ratio is set first, so later conversions between display and simulation units
            // use 324.
            PhysicsWorld.GetWorld().Gravity = (Microsoft.Xna.Framework.Vector2) new Vector2(0f,
                (CurrentGameMode == GameMode.ANDROID) ? 9.81f : 1.62f);

            // Created hidden. Its Init call waits until the states, controllers and MapType are in
            // place.
            MainSceneInstance = new MainScene {Visible = false};

            ScrollInstance = new CS.Core.GameClasses.Objects.Scroll.Scroll();

            VolLevel = VolumeLevel.FULL;

            PopupController = new AchievementPopupController();

            // Starts from the highest stake the model allows and steps down until half the current
            // credit covers the stake.
            GameModel.CurrentStakeIndex = GameModel.CurrentMaxStakeIndex;

            // Every index down to 0 is tested. If no stake passes, the index stays at
            // CurrentMaxStakeIndex, because the assignment above has already run.
            for (var a = GameModel.CurrentStakeIndex; a >= 0; a--)
            {
                // The credit is cast to long and then to int before it is halved. For example,
                // with a credit of 250 and stakes of 10, 20, 50, 100, 200 at a maximum index of 4,
                // half the credit is 125. That is below 200, so index 3, a stake of 100, is
                // chosen.
                if ((int) (long) GameModel.GetCurrentCredit()*0.5f >= GameModel.StakeArray[a])
                {
                    GameModel.CurrentStakeIndex = a;

                    break;
                }
            }

            // Clamps a negative maximum index, for which the loop never runs, up to 0.
            GameModel.CurrentStakeIndex = Math.Max(0, GameModel.CurrentStakeIndex);

            GsIdle = new Idle();

            GsInGame = new InGame();

            GsPlacingReel = new PlacingReel();

            GsHandlingWins = new HandlingWins();

            GsGamble = new GambleState();

            GsRoundEnd = new RoundEnd();

            GsStreakFeature = new StreakFeature();

            GsFinalWins = new FinalWins();

            GsStore = new StoreState();

            GsWorldMap = new WorldMapState();

            GsAchievement = new AchievementListState();

            GsLeaderboard = new LeaderboardState();

            GsHelp = new HelpState();

            DragController.Init();

            MainGGameForcerController = new ForcerController();

            MainGWinAnimationController = new WinAnimationController();

            // On first launch, ORIGINAL is saved as an int, so later launches read the same map
            // back through the int cast below.
            if (PalGateway.ActivePal.GetSavedSetting("PlayerMap") == null)
            {
                MapType = Map.MapType.ORIGINAL;

                PalGateway.ActivePal.SetSavedSetting("PlayerMap", (int) MapType);
            }
            else
            {
                MapType = (Map.MapType) (int) PalGateway.ActivePal.GetSavedSetting("PlayerMap");
            }

            MainSceneInstance.Init();

            // Hooked only when the platform has registered the sensor event. Dispose checks the
            // same condition before unhooking.
            if (EventsService.IsEventRegistered(GravitySensorChange))
            {
                EventsService.HookEvent(GravitySensorChange, HandleOrientationInput);
            }

            if (EventsService.IsEventRegistered(Kraken.Core.Events.Defined.Social.AchievementAwarded))
            {
                EventsService.HookEvent(Kraken.Core.Events.Defined.Social.AchievementAwarded, HandleAchievementAward);
            }

            // Achievements and the fruit list are set up before LoadSettings and
            // UnlockedFruitManager.Load restore saved values.
            Achievements.DefineAchievements();

            UnlockedFruitManager.InitialiseFruit();

            LoadSettings();

            UnlockedFruitManager.Load();

            // With no saved character, the fruit-select scroll opens. The options button loses
            // input and is raised to the StakeButton z-order. Otherwise the saved fruit is
            // restored through the FruitType setter, which can fire OnFruitChange now that the
            // event is defined.
            if (PalGateway.ActivePal.GetSavedSetting("PlayerCharacter") == null)
            {
                ScrollInstance.InitialiseInstance(CS.Core.GameClasses.Objects.Scroll.Scroll.ScrollType.FRUIT_SELECT,
                    new FruitSelectContent(LanguageManager.GetString("CharacterSelect_Choose_your_first_fruit"), true));

                MainSceneInstance.OptionsBtn.InputEnabled = false;

                MainSceneInstance.OptionsBtn.Z = LayoutOrders.GetZValue("StakeButton");
            }
            else
            {
                FruitType = (Map.SymbolType) (int) PalGateway.ActivePal.GetSavedSetting("PlayerCharacter");

                MainSceneInstance.MapInstance.SetPlayerFruit(FruitType);

                MainSceneInstance.SetAndroidBackEvent(true);
            }

            MainSceneInstance.SetTextboxToDefaultContents(true);

            Tracker = new StatsTracker();

            // A null or false "GameInProgress" value leads to the idle state after a 0.3 second
            // fade. A true value must be a boxed bool, and it resumes the saved round.
            var savedGame = DataManager.GetGameValue("GameInProgress");

            if ((savedGame != null) && (bool) savedGame)
            {
                HandleInprogressGame();
            }
            else
            {
                GameStateService.StartState(new Fader(null, GsIdle, TimeSpan.FromSeconds(0.3f), null, new[]
                {
                    MainSceneInstance
                }));
            }

            // Preloads the transition pack under the name "StreakTransition".
            AssetPack.PreLoadAssetPack("Content/Graphics/Transition.pack", "StreakTransition");

            // Hooked only when the platform defines the app-rate event. Each accepted rating then
            // runs OnAppRate.
            if (EventsService.IsEventRegistered(Kraken.Core.Events.Defined.Pal.OnAppRate))
            {
                EventsService.HookEvent(Kraken.Core.Events.Defined.Pal.OnAppRate, OnAppRate);
            }

            return (true);
        }

        #endregion Overriden functions

        #region Helper functions

        #endregion Helper functions

        #region Vars

        /// <summary>
        /// Passed as the first argument to the GameCore base constructor.
        /// </summary>
        private static readonly Guid _Guid = new Guid("5347AA60-D057-4D9C-B6B7-39FE02EA5BDB");

        #endregion

        #region Events

        /// <summary>
        /// Defined in the constructor. OnGameStart is triggered when a saved round is resumed.
        /// </summary>
        public static EventHandle OnGameStart = new EventHandle("Game-OnStart");

        public static EventHandle OnGameEnd = new EventHandle("Game-OnEnd");

        #endregion Events
    }
}
