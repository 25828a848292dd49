/*
 * Builds and runs the main play screen: a winplan of ten symbols, four reel sets with a next-reel
 * column, stake, start and options buttons, credit and points text, and static physics boundaries.
 * Init must run once before the scene is used, because it creates the objects that Update, the Set
 * and Update methods and Dispose later read. Symbol graphics follow Game.GameModel:
 * SetMainReelSetsGraphics and SetNextReelGraphics create Symbol objects that start above their
 * targets and drop in unless forced. UpdateReelsetScoreGraphics, UpdateButtonStates and
 * UpdateTextBoxScore copy model totals onto the screen. Each Update refreshes the stake text and
 * moves the shown points toward TargetPoints. Dispose releases the scene's objects, removes its
 * fixtures from Game.PhysicsWorld and disposes every active XpFruit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CS.Core.GameClasses.Objects;
using CS.Core.GameClasses.Objects.Map;
using CS.Core.Global;
using CS.Stats;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using JetBrains.Annotations;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined.Input;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.GameLogic.States.BuiltIn;
using OpenTK;
using Math = System.Math;

namespace CS.Core.GameClasses.Scenes
{
    /// <summary>
    /// Scene registered under the name "MainScene". Several members reach back through
    /// Game.MainSceneInstance rather than this, so they act on whichever instance the game has
    /// stored there.
    /// </summary>
    public class MainScene : Scene
    {
        //------CONST MEMBERS------//

        private const string BOTTOM_BAR_ROOT = "Graphics/GameWide/BottomBar/";
        /// <summary>
        /// Folder prefix for the ten winplan symbol images loaded in Init; each file name is
        /// appended directly, so the trailing slash is required.
        /// </summary>
        private const string GFX_ROOT_WINPLAN_SYMBOLS = "Graphics/GameWide/Symbols/Winplan/";


        /// <summary>
        /// Pixel size and centre of the left bottom-bar collision box; CreateBoundary converts both
        /// to simulation units.
        /// </summary>
        private readonly Vector2 _BottomBarLeftSize = new Vector2(2527, 167);
        private readonly Vector2 _BottomBarLeftPos = new Vector2(421, 996);

        /// <summary>
        /// Pixel size and centre of the right bottom-bar collision box, which overlaps the left one
        /// horizontally.
        /// </summary>
        private readonly Vector2 _BottomBarRightSize = new Vector2(616, 167);
        private readonly Vector2 _BottomBarRightPos = new Vector2(2112, 996);

        /// <summary>
        /// Thin vertical wall centred 5 pixels left of x = 0, so its 10-pixel width spans x = -10
        /// to 0 and sits just outside the left edge.
        /// </summary>
        private readonly Vector2 _LeftWallSize = new Vector2(10, 4320 * 1);
        private readonly Vector2 _LeftWallPos = new Vector2(-5, 0);

        /// <summary>
        /// Mirror of the left wall: centred at 1925, its 10-pixel width spans 1920 to 1930.
        /// </summary>
        private readonly Vector2 _RightWallSize = new Vector2(10, 4320 * 1);
        private readonly Vector2 _RightWallPos = new Vector2(1920 + 5, 0);

        /// <summary>
        /// The ceiling is 100 pixels tall and centred at y = -50, so its lower face lies on y = 0.
        /// Unlike the walls, both ceiling positions get Game.RootScreenOffset added in Init.
        /// </summary>
        private readonly Vector2 _CeilingSize = new Vector2(1920, 100);
        private Vector2 _CeilingPos = new Vector2(960, -50);

        /// <summary>
        /// Second ceiling with the same size as the first but centred at y = -1080; it has no
        /// collision handler attached, so it blocks every contact it gets.
        /// </summary>
        private Vector2 _OffscreenCeilingPos = new Vector2(960, -1080);



        /// <summary>
        /// Debug controls: a transparent 100x100 button in the top-right corner and two hidden
        /// printers showing RTP and compensator level, refreshed by UpdateCompensatorText.
        /// </summary>
        private Button _CompensatorButton;
        private TextPrinter _CompensatorLevelPrinter;
        private TextPrinter _CurrentRtpPrinter;

        /// <summary>
        /// Cleared by SetNextReelGraphics and set again by Update once the next-reel symbols stop
        /// moving.
        /// </summary>
        private bool _NextReelSoundPlayed;

        /// <summary>
        /// Lock image and unlock-level text drawn over the stake value; the Visible override and
        /// SetStakeLock toggle the two together.
        /// </summary>
        private Sprite _StakeLock;

        private TextPrinter _StakeUnlockLevel;

        /// <summary>
        /// Static Farseer fixtures made by CreateBoundary in Init; Dispose removes all six from
        /// Game.PhysicsWorld.
        /// </summary>
        private Fixture _BottomBarLeft;
        private Fixture _BottomBarRight;

        private Fixture _LeftWall;
        private Fixture _RightWall;
        private Fixture _Ceiling;
        private Fixture _OffscreenCeiling;

        /// <summary>
        /// Tracks whether OnAndroidBack is currently hooked, so SetAndroidBackEvent neither hooks
        /// it twice nor unhooks it when it was never hooked.
        /// </summary>
        private bool _EventSet;

        //------PUBLIC MEMBERS------//

        [UsedImplicitly] public CashBox CashBox; //NOTE: Needs to be null-checked on use

        /// <summary>
        /// Displayed score, a double so small per-frame increments in Update can build up between
        /// whole points; it trails TargetPoints.
        /// </summary>
        public double CurrentPoints;

        [UsedImplicitly] public TextButton ForcerBtn;

        public Sprite MapBackground;

        public Map MapInstance; //NOTE: Needs to be null-checked on use

        public SoundInstance MapMusic;

        public Sprite MapOverlay;

        [UsedImplicitly] public Button OptionsBtn;

        public OptionsScreen OptionsScreenInstance; //NOTE: Needs to be null-checked on use

        [UsedImplicitly] public TextPrinter PointsPrinter;

        /// <summary>
        /// True while Update is still counting CurrentPoints toward TargetPoints.
        /// </summary>
        public bool ScoreCountingUp;

        [UsedImplicitly] public TextButton SlotFourBtn;

        [UsedImplicitly] public TextButton SlotOneBtn;

        [UsedImplicitly] public TextButton SlotThreeBtn;

        [UsedImplicitly] public TextButton SlotTwoBtn;

        [UsedImplicitly] public Button StakeMinusBtn;

        [UsedImplicitly] public Button StakePlusBtn;

        [UsedImplicitly] public TextPrinter StakeTextPrinter;

        [UsedImplicitly] public Button StartBtn;

        /// <summary>
        /// Score the display is heading for; IncreasePoints adds to it and ResetPointsText zeroes
        /// it.
        /// </summary>
        public int TargetPoints;

        public TextBox TextBox;

        public TextPrinter UsersCredit;

        /// <summary>
        /// Winplan symbols built in Init, each tied to its Symbols value and placed at a named
        /// anchor offset.
        /// </summary>
        public Symbol WinplanBell;

        public Symbol WinplanCherries;
        public Symbol WinplanFeature;

        public Symbol WinplanLemon;

        public Symbol WinplanMelon;

        public Symbol WinplanOrange;

        public Symbol WinplanPlum;
        public Symbol WinplanSeven;

        public Symbol WinplanStar;

        public Symbol WinplanStrawberry;

        public XpBar XpBar;

        public Button XpBarBtn;

        /// <summary>
        /// Only sets the Android-back flag; all visual and physics objects are made later in Init.
        /// </summary>
        public MainScene() : base("MainScene")
        {
            _EventSet = false;
        }

        /// <summary>
        /// Builds a rectangle from pixel size and centre via ConvertUnits, then makes it static so
        /// it never moves, and places it in Category.Cat1 for collision filtering.
        /// </summary>
        private Fixture CreateBoundary(Vector2 size, Vector2 pos)
        {
            Fixture boundary = Game.PhysicsWorld.CreateRectangle(ConvertUnits.ToSimUnits(size), ConvertUnits.ToSimUnits(pos));

            boundary.Body.BodyType = BodyType.Static;
            boundary.Body.CollisionCategories = Category.Cat1;

            return boundary;
        }

        /// <summary>
        /// Showing the scene also re-checks the stake lock, so it matches the model every time the
        /// scene appears.
        /// </summary>
        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;

                // Hiding only forwards to the base property; the lock state is recomputed only
                // when the scene is shown.
                if (!value) return;

                // The lock sprites exist only after Init, and Init itself sets Visible, so this
                // guard covers any Visible change made before they are created.
                if(_StakeLock == null || _StakeUnlockLevel == null)  return;

                // Lock shows only when the stake index is past the maximum, for example max 2 and
                // index 3 shows it while index 2 hides it. Compare SetTextboxToDefaultContents,
                // which uses a strict less-than on the same pair.
                _StakeLock.Visible = Game.GameModel.CurrentStakeIndex >= Game.GameModel.CurrentMaxStakeIndex + 1;
                _StakeUnlockLevel.Visible = Game.GameModel.CurrentStakeIndex >= Game.GameModel.CurrentMaxStakeIndex + 1;
            }
        }

        /// <summary>
        /// Maps a symbol value from 1 to 10 to its small or large texture, picked by isLargeSym.
        /// For example 7 with isLargeSym true gives LargeSymRedStar. Any other value, including 0,
        /// falls through and returns null.
        /// </summary>
        public static Texture GetsymbolTexture(int symVal, bool isLargeSym = false)
        {
            switch (symVal)
            {
                case 10:
                    return isLargeSym
                               ? GlobalSprites.LargeSymFeature.Texture
                               : GlobalSprites.SymFeature.Texture;
                case 9:
                    return isLargeSym
                               ? GlobalSprites.LargeSymBell.Texture
                               : GlobalSprites.SymBell.Texture;
                case 8:
                    return isLargeSym
                               ? GlobalSprites.LargeSymBlueSeven.Texture
                               : GlobalSprites.SymBlueSeven.Texture;
                case 7:
                    return isLargeSym
                               ? GlobalSprites.LargeSymRedStar.Texture
                               : GlobalSprites.SymRedStar.Texture;
                case 6:
                    return isLargeSym
                               ? GlobalSprites.LargeSymMelon.Texture
                               : GlobalSprites.SymMelon.Texture;
                case 5:
                    return isLargeSym
                               ? GlobalSprites.LargeSymStrawberry.Texture
                               : GlobalSprites.SymStrawberry.Texture;
                case 4:
                    return isLargeSym
                               ? GlobalSprites.LargeSymPlum.Texture
                               : GlobalSprites.SymPlum.Texture;
                case 3:
                    return isLargeSym
                               ? GlobalSprites.LargeSymLemon.Texture
                               : GlobalSprites.SymLemon.Texture;
                case 2:
                    return isLargeSym
                               ? GlobalSprites.LargeSymOrange.Texture
                               : GlobalSprites.SymOrange.Texture;
                case 1:
                    return isLargeSym
                               ? GlobalSprites.LargeSymCherry.Texture
                               : GlobalSprites.SymCherry.Texture;
            }

            // Reached only by values outside 1..10; callers pass the result straight into a
            // Sprite.
            return null;
        }

        public void ClearNextReel()
        {
            // Empties the shared next-reel column held in GlobalGameElements, not an object owned
            // by this scene.
            GlobalGameElements.NextReel.Clear();
        }

        public void ClearSlotButtonPresses()
        {
        }

        /// <summary>
        /// Releases the objects Init created, then the physics fixtures, then any active XpFruit,
        /// and only then calls the base Dispose.
        /// </summary>
        public override void Dispose()
        {
            MapBackground.DisposeIfNotNull();
            // Only MapBackground is nulled here; the other fields keep references to their
            // disposed objects.
            MapBackground = null;
            CashBox.DisposeIfNotNull();
            MapInstance.DisposeIfNotNull();
            ForcerBtn.DisposeIfNotNull();
            StakePlusBtn.DisposeIfNotNull();
            StakeMinusBtn.DisposeIfNotNull();
            SlotFourBtn.DisposeIfNotNull();
            SlotOneBtn.DisposeIfNotNull();
            SlotThreeBtn.DisposeIfNotNull();
            SlotTwoBtn.DisposeIfNotNull();
            StartBtn.DisposeIfNotNull();
            StakeTextPrinter.DisposeIfNotNull();
            UsersCredit.DisposeIfNotNull();
            OptionsBtn.DisposeIfNotNull();
            XpBar.DisposeIfNotNull();

            // The fixtures were added to the shared Game.PhysicsWorld, so they have to be removed
            // explicitly or the walls and ceilings would stay in the world after the scene is
            // gone.
            Game.PhysicsWorld.RemoveFixture(_BottomBarLeft);
            Game.PhysicsWorld.RemoveFixture(_BottomBarRight);
            Game.PhysicsWorld.RemoveFixture(_LeftWall);
            Game.PhysicsWorld.RemoveFixture(_RightWall);
            Game.PhysicsWorld.RemoveFixture(_Ceiling);
            Game.PhysicsWorld.RemoveFixture(_OffscreenCeiling);

            // ToList copies ActiveFruit first, so the loop walks a fixed snapshot while each fruit
            // is disposed.
            foreach (XpFruit fruit in XpFruit.ActiveFruit.ToList())
            {
                fruit.Dispose();
            }

            base.Dispose();
        }

        /// <summary>
        /// Raises only the target; Update then animates CurrentPoints up to it, so the printed
        /// score climbs over the following frames.
        /// </summary>
        public void IncreasePoints(int points)
        {
            TargetPoints += points;
        }

        /// <summary>
        /// One-time setup. Order matters: Reelsets must exist before the slot buttons, which size
        /// and place themselves from each reel set's clipper, and the boundaries are made last from
        /// the fixed rectangles above.
        /// </summary>
        public void Init()
        {
            //Init winplan
            Anchor container = Anchor.GetAnchorByName("C_MainScreenTL");
            // All ten winplan sprites share this z value and the top-left main-screen anchor as
            // their parent.
            int zOrder = LayoutOrders.GetZValue("WinplanSprite");

            //Feature Symbol
            var winplanFeature = new Sprite(zOrder,
                                                   GFX_ROOT_WINPLAN_SYMBOLS + "WinplanFeature.png",
                                                   0,
                                                   0,
                                                   true) {ParentAnchor = container};

            // The Symbol has no owning reel (null) and uses the same offset for current and target
            // location, so it appears in place without dropping in; EnableTickle uses the
            // "SymbolButton" setting.
            WinplanFeature = new Symbol(null, winplanFeature, Symbols.FEATURE);
            WinplanFeature.CurrentLocation = WinplanFeature.TargetLocation = Anchor.GetAnchorByName("WinplanFeatureOffset").Offset;
            WinplanFeature.EnableTickle("SymbolButton");
            AddObjectToScene(WinplanFeature);

            //Bell Symbol
            var winplanBell = new Sprite(zOrder,
                                                GFX_ROOT_WINPLAN_SYMBOLS + "WinplanBell.png",
                                                0,
                                                0,
                                                true) {ParentAnchor = container};

            WinplanBell = new Symbol(null, winplanBell, Symbols.BELL);
            WinplanBell.CurrentLocation = WinplanBell.TargetLocation = Anchor.GetAnchorByName("WinplanBellOffset").Offset;
            WinplanBell.EnableTickle("SymbolButton");
            AddObjectToScene(WinplanBell);

            //Seven Symbol
            var winplanSeven = new Sprite(zOrder,
                                                 GFX_ROOT_WINPLAN_SYMBOLS + "WinplanSeven.png",
                                                 0,
                                                 0,
                                                 true) {ParentAnchor = container};

            WinplanSeven = new Symbol(null, winplanSeven, Symbols.BLUE_SEVEN);
            WinplanSeven.CurrentLocation = WinplanSeven.TargetLocation = Anchor.GetAnchorByName("WinplanSevenOffset").Offset;
            WinplanSeven.EnableTickle("SymbolButton");
            AddObjectToScene(WinplanSeven);

            //Star Symbol
            var winplanStar = new Sprite(zOrder,
                                                GFX_ROOT_WINPLAN_SYMBOLS + "WinplanStar.png",
                                                0,
                                                0,
                                                true) {ParentAnchor = container};

            WinplanStar = new Symbol(null, winplanStar, Symbols.RED_STAR);
            WinplanStar.CurrentLocation = WinplanStar.TargetLocation = Anchor.GetAnchorByName("WinplanStarOffset").Offset;
            WinplanStar.EnableTickle("SymbolButton");
            AddObjectToScene(WinplanStar);

            //Melon Symbol
            var winplanMelon = new Sprite(zOrder,
                                                 GFX_ROOT_WINPLAN_SYMBOLS + "WinplanMelon.png",
                                                 0,
                                                 0,
                                                 true) {ParentAnchor = container};

            WinplanMelon = new Symbol(null, winplanMelon, Symbols.MELON);
            WinplanMelon.CurrentLocation = WinplanMelon.TargetLocation = Anchor.GetAnchorByName("WinplanMelonOffset").Offset;
            WinplanMelon.EnableTickle("SymbolButton");
            AddObjectToScene(WinplanMelon);

            //Strawberry Symbol
            var winplanStrawberry = new Sprite(zOrder,
                                                      GFX_ROOT_WINPLAN_SYMBOLS + "WinplanStrawberry.png",
                                                      0,
                                                      0,
                                                      true) {ParentAnchor = container};

            WinplanStrawberry = new Symbol(null, winplanStrawberry, Symbols.STRAWBERRY);
            WinplanStrawberry.CurrentLocation = WinplanStrawberry.TargetLocation = Anchor.GetAnchorByName("WinplanStrawberryOffset").Offset;
            WinplanStrawberry.EnableTickle("SymbolButton");
            AddObjectToScene(WinplanStrawberry);

            //Plum Symbol
            var winplanPlum = new Sprite(zOrder,
                                                GFX_ROOT_WINPLAN_SYMBOLS + "WinplanPlum.png",
                                                0,
                                                0,
                                                true) {ParentAnchor = container};

            WinplanPlum = new Symbol(null, winplanPlum, Symbols.PLUM);
            WinplanPlum.CurrentLocation = WinplanPlum.TargetLocation = Anchor.GetAnchorByName("WinplanPlumOffset").Offset;
            WinplanPlum.EnableTickle("SymbolButton");
            AddObjectToScene(WinplanPlum);

            //Lemon Symbol
            var winplanLemon = new Sprite(zOrder,
                                                 GFX_ROOT_WINPLAN_SYMBOLS + "WinplanLemon.png",
                                                 0,
                                                 0,
                                                 true) {ParentAnchor = container};

            WinplanLemon = new Symbol(null, winplanLemon, Symbols.LEMON);
            WinplanLemon.CurrentLocation = WinplanLemon.TargetLocation = Anchor.GetAnchorByName("WinplanLemonOffset").Offset;
            WinplanLemon.EnableTickle("SymbolButton");
            AddObjectToScene(WinplanLemon);

            //Orange Symbol
            var winplanOrange = new Sprite(zOrder,
                                                  GFX_ROOT_WINPLAN_SYMBOLS + "WinplanOrange.png",
                                                  0,
                                                  0,
                                                  true) {ParentAnchor = container};

            WinplanOrange = new Symbol(null, winplanOrange, Symbols.ORANGE);
            WinplanOrange.CurrentLocation = WinplanOrange.TargetLocation = Anchor.GetAnchorByName("WinplanOrangeOffset").Offset;
            WinplanOrange.EnableTickle("SymbolButton");
            AddObjectToScene(WinplanOrange);

            //Cherry Symbol
            var winplanCherries = new Sprite(zOrder,
                                                    GFX_ROOT_WINPLAN_SYMBOLS + "WinplanCherries.png",
                                                    0,
                                                    0,
                                                    true) {ParentAnchor = container};

            WinplanCherries = new Symbol(null, winplanCherries, Symbols.CHERRIES);
            WinplanCherries.CurrentLocation = WinplanCherries.TargetLocation = Anchor.GetAnchorByName("WinplanCherriesOffset").Offset;
            WinplanCherries.EnableTickle("SymbolButton");
            AddObjectToScene(WinplanCherries);

            //Initialise Map
            MapBackground = new Sprite
                                {
                                    Z = LayoutOrders.GetZValue("MapBackground"),
                                    Position = Vector2.UnitY * -180,
                                };

            CashBox = new CashBox();
            XpBar = new XpBar();
            MapInstance = new Map(Game.MapType);

            // Stretches the background to exactly 1920 by 1440. For example a 960-pixel-wide
            // texture gets ScaleX = 2.
            MapBackground.ScaleX = (1920f / MapBackground.Texture.Width);
            MapBackground.ScaleY = (1440f / MapBackground.Texture.Height);

            MapBackground.Visible = true;

            //X Buttons------------------------------------------------------------------------------
            GlobalGameElements.NextReel = new NextReel(0);
            // Next-reel symbols are clipped to NextSlotClipperRect, the same rectangle
            // SetNextReelGraphics uses for their y positions.
            GlobalGameElements.NextReel.SetClipper(GlobalGameElements.NextSlotClipperRect);

            // Exactly four reel sets with ids 0 to 3. The slot buttons, UpdateButtonStates and the
            // model's main reel sets all index this range.
            GlobalGameElements.Reelsets = new ReelSet[4];
            for (var i = 0; i < 4; i++)
            {
                // Each reel set is also added to the scene, so the scene draws and updates it.
                GlobalGameElements.Reelsets[i] = new ReelSet(i);
                AddObjectToScene(GlobalGameElements.Reelsets[i]);
            }
            
            //XForcer Button
            Sprite forcerBackground = (Sprite) GlobalSprites.ForcerBackgroundSprite.Copy();
            // The forcer button uses one shared copy of the background for all four states, sized
            // 150x150. It is placed at the origin with Alpha 0, so it cannot be seen but is still
            // set to Visible.
            forcerBackground.Height = 150;
            forcerBackground.Width = 150;

            ForcerBtn = new TextButton(LayoutOrders.GetZValue("ForcerButton"),
                                      "Graphics/Fonts/OutlinedFont",
                                      forcerBackground,
                                      forcerBackground,
                                      forcerBackground,
                                      forcerBackground)
            {
                X = 0,
                Y = 0,
                Alpha = 0,
                Visible = true
            };
            // ForceInput returns without doing anything beyond its null check.
            ForcerBtn.OnRelease += ForceInput;
            AddObjectToScene(ForcerBtn);

            StakePlusBtn = new Button(LayoutOrders.GetZValue("StakeButton"),
                           new Sprite(BOTTOM_BAR_ROOT + "PlusBtn.png", 0, 0, true),
                           new Sprite(BOTTOM_BAR_ROOT + "PlusBtn_Pressed.png", 0, 0, true),
                           new Sprite(BOTTOM_BAR_ROOT + "PlusBtn_Pressed.png", 0, 0, true),
                           new Sprite(BOTTOM_BAR_ROOT + "PlusBtn_Pressed.png", 0, 0, true))
            {
                ParentAnchor = Anchor.GetAnchorByName("PlusBtnContainerTL"),
                Visible = true,
            };
            AddObjectToScene(StakePlusBtn);

            // Built like the plus button from the minus images, with one pressed image used for
            // all three non-idle states.
            StakeMinusBtn = new Button(LayoutOrders.GetZValue("StakeButton"),
                                       new Sprite(BOTTOM_BAR_ROOT + "MinusBtn.png", 0, 0, true),
                                       new Sprite(BOTTOM_BAR_ROOT + "MinusBtn_Pressed.png", 0, 0, true),
                                       new Sprite(BOTTOM_BAR_ROOT + "MinusBtn_Pressed.png", 0, 0, true),
                                       new Sprite(BOTTOM_BAR_ROOT + "MinusBtn_Pressed.png", 0, 0, true))
            {
                ParentAnchor = Anchor.GetAnchorByName("MinusBtnContainerTL"),
                Visible = true,
            };
            AddObjectToScene(StakeMinusBtn);

            // Placeholder text only; UpdateGameDisplays replaces it with the model's current stake
            // on every Update.
            string currentStakeString = "50";
            StakeTextPrinter = new TextPrinter(LayoutOrders.GetZValue("StakeText"),
                                               "Graphics/Fonts/OutlinedFont")
                                   {
                                       HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                                       VerticalAlign = Sprite.VerticalAlignment.CENTER,
                                       ParentAnchor = Anchor.GetAnchorByName("StakeTextContainerC"),
                                       Visible = true,
                                       Text = currentStakeString,
                                       Scale = 0.80f
                                   };
            AddObjectToScene(StakeTextPrinter);

            StartBtn = new Button(LayoutOrders.GetZValue("StartButton"),
                                  new Sprite(BOTTOM_BAR_ROOT + "PlayBtn.png", 0, 0, true),
                                  new Sprite(BOTTOM_BAR_ROOT + "PlayBtn_Pressed.png", 0, 0, true),
                                  new Sprite(BOTTOM_BAR_ROOT + "PlayBtn_Pressed.png", 0, 0, true),
                                  new Sprite(BOTTOM_BAR_ROOT + "PlayBtn_Pressed.png", 0, 0, true))
            {
                Visible = true,
                ParentAnchor = Anchor.GetAnchorByName("PlayBtnContainerTL"),
            };
            AddObjectToScene(StartBtn);

            OptionsBtn = new Button(LayoutOrders.GetZValue("OptionsBtn"),
                                    new Sprite(BOTTOM_BAR_ROOT + "OptionsBtn.png", 0, 0, true),
                                    new Sprite(BOTTOM_BAR_ROOT + "OptionsBtn_Pressed.png", 0, 0, true),
                                    new Sprite(BOTTOM_BAR_ROOT + "OptionsBtn_Pressed.png", 0, 0, true),
                                    new Sprite(BOTTOM_BAR_ROOT + "OptionsBtn_Pressed.png", 0, 0, true))
            {
                Visible = true,
                ParentAnchor = Anchor.GetAnchorByName("OptionsBtnContainerTL"),
            };
            // The options button toggles the options screen through OnOptionsPress.
            OptionsBtn.OnRelease += OnOptionsPress;
            AddObjectToScene(OptionsBtn);

            // Each slot button is a white-pixel sprite the width of its reel set's clipper and 150
            // pixels taller, placed at the clipper's top-left corner. It starts hidden, and
            // UpdateButtonStates sets its state from the model.
            SlotOneBtn = new TextButton(LayoutOrders.GetZValue("SlotButton"),
                                        "Graphics/Fonts/OutlinedFont",
                                        new Sprite(0,
                                                   TextureManager.GetWhitePixel(),
                                                   0,
                                                   0,
                                                   true)
                                        {
                                            Width = GlobalGameElements.Reelsets[0].GetClipper().Width,
                                            Height = GlobalGameElements.Reelsets[0].GetClipper().Height + 150
                                        })
            {
                Visible = false,
                Position = GlobalGameElements.Reelsets[0].GetClipper().TopLeft(),
                Text = "Slot 1"
            };
            AddObjectToScene(SlotOneBtn);

            SlotTwoBtn = new TextButton(LayoutOrders.GetZValue("SlotButton"),
                                        "Graphics/Fonts/OutlinedFont",
                                        new Sprite(0,
                                                   TextureManager.GetWhitePixel(),
                                                   0,
                                                   0,
                                                   true)
                                        {
                                            Width = GlobalGameElements.Reelsets[1].GetClipper().Width,
                                            Height = GlobalGameElements.Reelsets[1].GetClipper().Height + 150
                                        })
            {
                Visible = false,
                Position = GlobalGameElements.Reelsets[1].GetClipper().TopLeft(),
                Text = "Slot 2"
            };
            AddObjectToScene(SlotTwoBtn);

            SlotThreeBtn = new TextButton(LayoutOrders.GetZValue("SlotButton"),
                                          "Graphics/Fonts/OutlinedFont",
                                          new Sprite(0,
                                                     TextureManager.GetWhitePixel(),
                                                     0,
                                                     0,
                                                     true)
                                          {
                                              Width = GlobalGameElements.Reelsets[2].GetClipper().Width,
                                              Height = GlobalGameElements.Reelsets[2].GetClipper().Height + 150
                                          })
            {
                Visible = false,
                Position = GlobalGameElements.Reelsets[2].GetClipper().TopLeft(),
                Text = "Slot 3"
            };
            AddObjectToScene(SlotThreeBtn);

            SlotFourBtn = new TextButton(LayoutOrders.GetZValue("SlotButton"),
                                         "Graphics/Fonts/OutlinedFont",
                                         new Sprite(0,
                                                    TextureManager.GetWhitePixel(),
                                                    0,
                                                    0,
                                                    true)
                                         {
                                             Width = GlobalGameElements.Reelsets[3].GetClipper().Width,
                                             Height = GlobalGameElements.Reelsets[3].GetClipper().Height + 150
                                         })
            {
                Visible = false,
                Position = GlobalGameElements.Reelsets[3].GetClipper().TopLeft(),
                Text = "Slot 4"
            };
            AddObjectToScene(SlotFourBtn);

            //Text---------------------------------------------------------------------------
            UsersCredit = new TextPrinter(LayoutOrders.GetZValue("CreditText"),
                                    "Graphics/Fonts/OutlinedFont")
                {
                    HorizontalAlign = Sprite.HorizontalAlignment.LEFT,
                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                    Visible = true,
                    Text = string.Format("{0:n0}", (int)PalGateway.ActivePal.GetCreditBank(true)),
                    HorizontalSpacing = -4,
                    TextContainer = Container.GetContainerByName("CreditContainer")
                };
            AddObjectToScene(UsersCredit);

            PointsPrinter = new TextPrinter(LayoutOrders.GetZValue("CreditText"),
                                            "Graphics/Fonts/OutlinedFont")
            {
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                Text = "0",
                Scale = 0.7f,
                Colour = new Colour(1, 1, 0, 1),
                ParentAnchor = Anchor.GetAnchorByName("ScoreTextBoxText"),
                Visible = true
            };
            AddObjectToScene(PointsPrinter);

            //TextBox
            TextBox = new TextBox();

            // Debug readouts are right-aligned at x = 1920, one at y = 0 and one at y = 20, and
            // stay hidden unless something else shows them.
            _CurrentRtpPrinter = new TextPrinter(99, TextureManager.GetDebugFontAddress())
                                {
                                    Text = "Current RTP: " + Game.GameModel.GetRtp(),
                                    HorizontalAlign = Sprite.HorizontalAlignment.RIGHT,
                                    Position = new Vector2(1920, 0),
                                    Visible = false
                                };
            AddObjectToScene(_CurrentRtpPrinter);

            _CompensatorLevelPrinter = new TextPrinter(99, TextureManager.GetDebugFontAddress())
                                       {
                                           Text = "Current Compensator Level: " + Game.GameModel.GetCompensatorLevel(),
                                           HorizontalAlign = Sprite.HorizontalAlignment.RIGHT,
                                           Position = new Vector2(1920, 20),
                                           Visible = false
                                       };
            AddObjectToScene(_CompensatorLevelPrinter);

            _CompensatorButton = new Button(99,
                                            new Sprite(TextureManager.GetTransparentPixel()) { Width = 100, Height = 100 })
                                 {
                                     // Placed so its 100-pixel width ends at x = 1920; the handler
                                     // attached below has an empty body.
                                     Position = new Vector2(1920 - 100, 0),
                                     Visible = true
                                 };
            _CompensatorButton.OnRelease += (Button button) =>
                                            {
                                            };
            AddObjectToScene(_CompensatorButton);

            // Shares the stake text's centre anchor so the lock covers the stake value;
            // SetStakeLock also dims that text while the lock shows.
            _StakeLock = new Sprite(LayoutOrders.GetZValue("StakeLock"),
            "Graphics/GameWide/BottomBar/STAKE_LOCK.png")
            {
                ParentAnchor = Anchor.GetAnchorByName("StakeTextContainerC"),
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
            };
            AddObjectToScene(_StakeLock);

            _StakeUnlockLevel = new TextPrinter(LayoutOrders.GetZValue("StakeLockText"),
                                                "Graphics/Fonts/OutlinedFont")
            {
                ParentAnchor = Anchor.GetAnchorByName("StakeTextContainerC"),
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                Text = Game.GameModel.NextLevelUnlockStake + "",
                Scale = 0.675f,
                YOffset = 20f,
            };
            AddObjectToScene(_StakeUnlockLevel);

            //Xp bar press area
            Container xpCon = Container.GetContainerByName("XpBar");
            // Invisible button covering the whole "XpBar" container, anchored at its top-left
            // corner; a release leads to OnXpBarRelease.
            XpBarBtn = new Button(LayoutOrders.GetZValue("StakeButton"),
                                  new Sprite(TextureManager.GetTransparentPixel()) { Width = xpCon.Width, Height = xpCon.Height })
            {
                ParentAnchor = xpCon.TopLeftAnchor
            };
            XpBarBtn.OnRelease += OnXpBarRelease;
            AddObjectToScene(XpBarBtn);

            // Takes an existing sprite named "MapOverlay" from the scene rather than creating one.
            MapOverlay = GetSpriteFromScene("MapOverlay");

            //Boundaries
            _BottomBarLeft = CreateBoundary(_BottomBarLeftSize, _BottomBarLeftPos);
            _BottomBarRight = CreateBoundary(_BottomBarRightSize, _BottomBarRightPos);

            _LeftWall = CreateBoundary(_LeftWallSize, _LeftWallPos);
            _RightWall = CreateBoundary(_RightWallSize, _RightWallPos);

            // Only the ceilings add Game.RootScreenOffset. The visible ceiling filters its
            // contacts through OnCeilingCollision, while the offscreen one keeps every contact.
            _Ceiling = CreateBoundary(_CeilingSize, _CeilingPos + Game.RootScreenOffset);
            _Ceiling.OnCollision += OnCeilingCollision;

            _OffscreenCeiling = CreateBoundary(_CeilingSize, _OffscreenCeilingPos + Game.RootScreenOffset);

            // Starts hidden. Going through the Visible override with false skips the stake-lock
            // check.
            Visible = false;
        }

        /// <summary>
        /// Farseer handler: returning false cancels the contact. The ceiling blocks a body only
        /// while it moves up (negative Y velocity) and its Y is still greater than the window's
        /// canvas offset in sim units; otherwise the body passes through.
        /// </summary>
        public bool OnCeilingCollision(Fixture f1, Fixture f2, Contact contact)
        {
            return f2.Body.LinearVelocity.Y < 0 && f2.Body.Position.Y > ConvertUnits.ToSimUnits(GraphicsManager.GetWindow(0).GetCanvasOffset().Y);
        }

        public bool IsMapMusicActive()
        {
            // True from StartMapMusic until StopMapMusic, which is what stops StartMapMusic from
            // starting a second track.
            return MapMusic != null;
        }

        [UsedImplicitly]
        public bool IsOptionsShowing()
        {
            // A disposed options screen counts as closed, even though the field still refers to
            // it.
            return OptionsScreenInstance != null && !OptionsScreenInstance.IsDisposed();
        }

        /// <summary>
        /// Toggles the options screen. It opens a new one only when none exists or the last one is
        /// disposed, and only while the scroll is enabled and idle or holding. Otherwise, if the
        /// open screen is holding, it starts closing it.
        /// </summary>
        public void OnOptionsPress(Button btn)
        {
            AudioManager.PlayAudio("Button-Other");

            //If it is not showing, open it
            if (OptionsScreenInstance == null || OptionsScreenInstance.IsDisposed())
            {
                if (Game.ScrollInstance.IsEnabled()
                 && (Game.ScrollInstance.IsIdle() || Game.ScrollInstance.IsHolding()))
                {
                    OptionsScreenInstance = new OptionsScreen();
                    // Returning here keeps the new screen from reaching the close branch below in
                    // the same press.
                    return;
                }
            }

            //Else close it
            if (OptionsScreenInstance != null && OptionsScreenInstance.IsHolding()) OptionsScreenInstance.StartClosing();
        }

        public void OnXpBarRelease(Button btn)
        {
            // Unlit presses are ignored silently, with no sound and no state change.
            if (!btn.Lit) return;
            AudioManager.PlayAudio("Button-Other");
            // Fades over 500 ms into the world-map game state, then disables the scene's buttons
            // so no more input comes in during the transition.
            GameStateService.StartState(new Fader(null,
                                                  Game.GsWorldMap,
                                                  TimeSpan.FromMilliseconds(500)));
            EnableButtons(false);
        }

        public void ResetPointsText()
        {
            // Zeroing both values makes their difference zero, so Update stops counting and shows
            // "0" instead of counting toward an old target.
            CurrentPoints = TargetPoints = 0;
            PointsPrinter.Text = CurrentPoints.ToString();
        }

        /// <summary>
        /// Adds missing symbols only: for each reel slot, it creates a symbol when the model's main
        /// reel set has a nonzero value there and the slot is still empty. Slots that already hold
        /// a symbol are left unchanged, even if the model differs.
        /// </summary>
        public void SetMainReelSetsGraphics(bool force = false)
        {
            foreach (var reelSet in GlobalGameElements.Reelsets)
            {
                foreach (Reel reel in reelSet.Reels)
                {
                    for (var i = 0; i < reel.Symbols.Length; ++i)
                    {
                        // The model is looked up by reelSet.Id and reel.ID, so the scene's reel
                        // sets and reels must line up with the model's indices.
                        if (Game.GameModel.GetMainReelSets()[reelSet.Id].GetSymbol(reel.ID, i) != 0 && reel.Symbols[i] == null)
                        {
                            SetSymbolAndDropin(reelSet,
                                               reel,
                                               i,
                                               Game.GameModel.GetMainReelSets()[reelSet.Id].GetSymbol(reel.ID, i),
                                               force);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the three-symbol next-reel column from the model's next reel band, using large
        /// textures at x = 177.
        /// </summary>
        public void SetNextReelGraphics(bool force = false)
        {
            GlobalGameElements.NextReel.Clear();

            for(int i = 0; i < 3; i++)
            {
                GlobalGameElements.NextReel.Symbols[i] = new Symbol(
                    GlobalGameElements.NextReel,
                    new Sprite(LayoutOrders.GetZValue("SymbolSprite"),
                               GetsymbolTexture(Game.GameModel.GetNextReelBand()[i], true),
                               0,
                               0,
                               true),
                    (Symbols)Game.GameModel.GetNextReelBand()[i])
                {
                    // Each symbol starts four LargeSymBell heights above its target, so it drops
                    // in. For example, with a height of 100, slot 0 starts at clipper Y - 400 and
                    // goes to clipper Y.
                    CurrentLocation = new Vector2(
                        177,
                        GlobalGameElements.NextSlotClipperRect.Y + ((GlobalSprites.LargeSymBell.Height * (i - 4)))),
                    TargetLocation = new Vector2(
                        177,
                        GlobalGameElements.NextSlotClipperRect.Y + ((GlobalSprites.LargeSymBell.Height * (i))))
                };
                // With force, the symbol is placed at its target at once and does not animate.
                if (force) GlobalGameElements.NextReel.Symbols[i].CurrentLocation = GlobalGameElements.NextReel.Symbols[i].TargetLocation;
                GlobalGameElements.NextReel.Symbols[i].GetSprite().Scale = 0.95f;

                GlobalGameElements.NextReel.Symbols[i].GetSprite().Visible = true;
            }

            // Reset so Update can flag the moment this new set of symbols stops moving.
            _NextReelSoundPlayed = false;

            // Lets the model know the next-reel graphics now show its current band.
            Game.GameModel.NextReelUpdated();
        }

        /// <summary>
        /// Shows or hides the lock and its level text together, refreshes the unlock stake shown,
        /// and sets the stake value to half opacity while locked.
        /// </summary>
        public void SetStakeLock(bool toVisible)
        {
            _StakeLock.Visible = toVisible;
            _StakeUnlockLevel.Visible = toVisible;
            _StakeUnlockLevel.Text = Game.GameModel.NextLevelUnlockStake + "";
            StakeTextPrinter.Alpha = toVisible ? 0.50f : 1.0f;
        }

        /// <summary>
        /// Places symbol value symbol at slot position of the given reel. Any symbol already in
        /// that slot is disposed first, so it is never simply dropped.
        /// </summary>
        public void SetSymbolAndDropin(ReelSet reelSet, Reel reel, int position, int symbol, bool force = false)
        {
            if (reel.Symbols[position] != null) reel.Symbols[position].Dispose();

            reel.Symbols[position] = new Symbol(reel,
                                      new Sprite(LayoutOrders.GetZValue("SymbolSprite"),
                                                 GetsymbolTexture(symbol, false),
                                                 0,
                                                 0,
                                                 true),
                                      (Symbols) symbol)
                {
                    // X steps by the small symbol width plus an 11-pixel gap for each reel. For
                    // example, with width 100, reel 2 sits at reelSet.X + 222. Y starts four
                    // symbol heights above the target row, so the symbol drops into place.
                    CurrentLocation =
                        new Vector2(reelSet.Position.X + ((GlobalSprites.SymBell.Width + 11) * reel.ID),
                                    reelSet.Position.Y +
                                    ((GlobalSprites.SymBell.Height) * (position - 4))),
                    TargetLocation =
                        new Vector2(reelSet.Position.X + ((GlobalSprites.SymBell.Width + 11) * reel.ID),
                                    reelSet.Position.Y +
                                    ((GlobalSprites.SymBell.Height) * position))
                };

            // With force, the symbol is snapped to its target so the reel shows up already filled.
            if(force) reel.Symbols[position].CurrentLocation = reel.Symbols[position].TargetLocation;
            reel.Symbols[position].GetSprite().Visible = true;
        }

        public void StartMapMusic()
        {
            // Already playing: a second call keeps the current track instead of starting another
            // one.
            if (MapMusic != null) return;

            switch (MapInstance.Type)
            {
                case Map.MapType.ORIGINAL:
                    // The ORIGINAL track passes 0f where the other themes pass 0.7f; every theme
                    // is started with the same other arguments.
                    MapMusic = AudioManager.PlayAudio("Music", -1, 0f, 1f, true);
                    break;

                case Map.MapType.FOREST:
                    MapMusic = AudioManager.PlayAudio("forest-Music", -1, 0.7f, 1f, true);
                    break;

                case Map.MapType.DESERT:
                    MapMusic = AudioManager.PlayAudio("desert-Music", -1, 0.7f, 1f, true);
                    break;

                case Map.MapType.SNOW:
                    MapMusic = AudioManager.PlayAudio("snow-Music", -1, 0.7f, 1f, true);
                    break;

                case Map.MapType.WATER:
                    MapMusic = AudioManager.PlayAudio("water-Music", -1, 0.7f, 1f, true);
                    break;

                case Map.MapType.CAVEMAN:
                    MapMusic = AudioManager.PlayAudio("caveman-Music", -1, 0.7f, 1f, true);
                    break;

                case Map.MapType.IRISH:
                    MapMusic = AudioManager.PlayAudio("irish-Music", -1, 0.7f, 1f, true);
                    break;

                case Map.MapType.ASIAN:
                    MapMusic = AudioManager.PlayAudio("asian-Music", -1, 0.7f, 1f, true);
                    break;

                case Map.MapType.SPACE:
                    MapMusic = AudioManager.PlayAudio("space-Music", -1, 0.7f, 1f, true);
                    break;

                default:
                    // A MapType with no case here throws, so a new map type needs its own track
                    // added.
                    throw new ArgumentOutOfRangeException();
            }

            // Fades the chosen track in over six seconds toward a target volume of 0.6.
            AudioManager.SetFade(MapMusic.SoundRefName, AudioManager.FadeState.FADING_IN, TimeSpan.FromSeconds(6));
            MapMusic.TargetVolume = 0.6f;
        }

        public void StopMapMusic()
        {
            if (MapMusic != null) MapMusic.Stop();
            // Cleared even when no music was playing, so IsMapMusicActive reports false and a
            // later StartMapMusic can start a track again.
            MapMusic = null;
        }

        public void SetAndroidBackEvent(bool toSet)
        {
            // Does nothing when the requested state is already set or the platform has not
            // registered the Android back event, and in that case _EventSet stays unchanged.
            if (_EventSet == toSet || !EventsService.IsEventRegistered(Mobile.AndroidBackPressed)) return;

            _EventSet = toSet;

            if (_EventSet) EventsService.HookEvent(Mobile.AndroidBackPressed, OnAndroidBack);
            else EventsService.UnHookEvent(Mobile.AndroidBackPressed, OnAndroidBack);
        }

        private void OnAndroidBack(object data)
        {
            // Back exits the app only while the idle game state is active; in any other state it
            // is ignored.
            if(GameStateService.IsGameStateActive(Game.GsIdle)) GameCore.GetInstance().Exit();
        }

        /// <summary>
        /// Every frame refreshes the stake text, notes when the next-reel drop-in finishes, and
        /// steps the displayed score.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            UpdateGameDisplays();

            if (!_NextReelSoundPlayed && !GlobalGameElements.NextReel.IsSymbolsInMotion())
            {
                _NextReelSoundPlayed = true;
            }

            // Counts up at twice the target per second, then clamps to it. For example, with
            // target 100 and 0.1 s frames, CurrentPoints goes 20, 40, 60, 80, 100, so reaching the
            // target from 0 always takes about half a second.
            if (Math.Abs(CurrentPoints - TargetPoints) >= 0.001f)
            {
                CurrentPoints += (TargetPoints * 2) * timeSinceLastUpdate.TotalSeconds;
                // Math.Min only stops overshoot going up. When TargetPoints is below
                // CurrentPoints, this line sets CurrentPoints straight to the target.
                CurrentPoints = Math.Min(CurrentPoints, TargetPoints);
                PointsPrinter.Text = ((int) CurrentPoints).ToString();
                ScoreCountingUp = true;
            }

            else
            {
                ScoreCountingUp = false;
                // Shows the exact whole target once the gap is under 0.001, so a rounding
                // remainder never shows on screen.
                PointsPrinter.Text = TargetPoints.ToString();
            }
        }

        /// <summary>
        /// A slot button is ON only when the model's main reel set with the same index is full,
        /// otherwise INACTIVE. It writes through Game.MainSceneInstance, not this.
        /// </summary>
        public void UpdateButtonStates()
        {
            Game.MainSceneInstance.SlotOneBtn.State = Game.GameModel.GetMainReelSets()[0].IsFull()
                                                          ? Button.ButtonState.ON
                                                          : Button.ButtonState.INACTIVE;
            Game.MainSceneInstance.SlotTwoBtn.State = Game.GameModel.GetMainReelSets()[1].IsFull()
                                                          ? Button.ButtonState.ON
                                                          : Button.ButtonState.INACTIVE;
            Game.MainSceneInstance.SlotThreeBtn.State = Game.GameModel.GetMainReelSets()[2].IsFull()
                                                            ? Button.ButtonState.ON
                                                            : Button.ButtonState.INACTIVE;
            Game.MainSceneInstance.SlotFourBtn.State = Game.GameModel.GetMainReelSets()[3].IsFull()
                                                           ? Button.ButtonState.ON
                                                           : Button.ButtonState.INACTIVE;
        }

        public void UpdateCompensatorText()
        {
            // RTP is rounded to three decimals, for example 0.95437 shows as 0.954.
            _CurrentRtpPrinter.Text = "Current RTP: " + Math.Round(Game.GameModel.GetRtp(), 3);
            // Both debug lines turn green only when at least six reels have been placed and the
            // compensator is active; any other case shows red.
            _CurrentRtpPrinter.Colour = Game.GameModel.CurrentReelsPlaced >= 6 &&
                                        Game.GameModel.IsCompensatorActive()
                                            ? Colour.Green
                                            : Colour.Red;

            _CompensatorLevelPrinter.Text = "Current Compensator Level: " + Game.GameModel.GetCompensatorLevel();
            _CompensatorLevelPrinter.Colour = Game.GameModel.CurrentReelsPlaced >= 6 &&
                                              Game.GameModel.IsCompensatorActive()
                                                  ? Colour.Green
                                                  : Colour.Red;
        }

        /// <summary>
        /// Always shows the welcome and press-to-start lines, then adds the free-credit hint if one
        /// is available and the raise-stake hint while the stake index is below the maximum. The
        /// list goes to Game.MainSceneInstance's text box.
        /// </summary>
        public void SetTextboxToDefaultContents(bool updateInstantly = true)
        {
            //Default text box text
            var list = new List<string> { LanguageManager.GetString("TextBox_Welcome"),
                                          LanguageManager.GetString("TextBox_Press_Below_To_Start")};

            if(FreeCreditButton.IsFreeCreditAvailable()) list.Add(LanguageManager.GetString("TextBox_FreeCreditOnMenu"));
            if(Game.GameModel.CurrentStakeIndex < Game.GameModel.CurrentMaxStakeIndex) list.Add(LanguageManager.GetString("TextBox_Increase_Stake_More_Xp"));
            Game.MainSceneInstance.TextBox.SetText(list, Colour.White, false, updateInstantly);
        }

        public void UpdateReelsetScoreGraphics()
        {
            foreach (ReelSet reelSet in GlobalGameElements.Reelsets)
            {
                // Full reel sets make all their symbols tickle-enabled and fade their score in.
                // The fade starts only when alpha is exactly 0, so a fade already running is not
                // restarted.
                if (reelSet.Full)
                {
                    foreach (Symbol symbol in reelSet.Reels.SelectMany(reel => reel.Symbols))
                    {
                        symbol.EnableTickle("SymbolButton");
                    }

                    if (reelSet.ScoreText.Alpha == 0) reelSet.FadeInScore();
                }

                else if (reelSet.ScoreText.Alpha > 0)
                {
                    reelSet.FadeOutScore();
                }

                // The score text is refreshed from the model for every set, full or not, using the
                // model's win list indexed by reelSet.Id.
                reelSet.ScoreText.Text = Game.GameModel.GetReelSetsWins()[reelSet.Id] + "";
            }
        }

        public void UpdateScene()
        {
            // Adds any main-reel symbols that are missing, using the default drop-in animation.
            SetMainReelSetsGraphics();
        }

        /// <summary>
        /// Writes a total-points line only when total wins are positive; otherwise the text box
        /// keeps what it had. The multiplier is used only on request, for example 200 wins with a
        /// 1.5 multiplier shows 300.
        /// </summary>
        public void UpdateTextBoxScore(bool includeMultiplier = false)
        {
            float multiplier = includeMultiplier ? Game.GameModel.ReelsetMultiplier() : 1f;
            if (Game.GameModel.GetTotalWins() > 0)
            {
                TextBox.SetText(new List<string>
                                    {
                                        string.Format(LanguageManager.GetString("TextBox_Total_points"),
                                                      Game.GameModel.GetTotalWins()*multiplier)
                                    },
                                Colour.White);
            }
        }

        private static void ForceInput(Button button)
        {
            // Returns early when no main scene instance is set; the method has no other
            // statements.
            if (Game.MainSceneInstance == null) return;
        }

        /// <summary>
        /// Static, so it writes the model's current stake into Game.MainSceneInstance's stake
        /// printer, not this instance's. The double is converted to decimal before it is turned
        /// into text.
        /// </summary>
        private static void UpdateGameDisplays()
        {
            decimal val = (decimal)Game.GameModel.GetCurrentStake();
            Game.MainSceneInstance.StakeTextPrinter.Text =
                val.ToString();
        }
    }
}
