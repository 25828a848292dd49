/*
 * Builds a side-scrolling map of the player's maps and lets the player drag across it and pick
 * one. The constructor adds one node per map entry, unlocks the nodes the player's level allows
 * and jumps the view to a point between the current and next node based on level progress. The
 * mouse handlers only record a target X; Update eases the shared BaseAnchor toward it with a clamp
 * and glide, moving nodes and clouds by the same step, and also runs the fruit sprite's bounce.
 * Every map track plays at once, and UpdateAudio sets each one's volume from how close its node is
 * to X 900. Order in the constructor matters: _ScrollDifference, _WorldNodes and _StartXOffset
 * must be set before SetScreenOffset, because it and UpdateAudio read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CS.Core.GameClasses.Controller;
using CS.Core.GameClasses.Objects.Map;
using CS.Core.GameClasses.Objects.WorldMap;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Numbers;
using OpenTK;

namespace CS.Core.GameClasses.Scenes
{
    public class WorldMap : Scene
    {
        private const float BASE_BG_HEIGHT = 600f;
        /// <summary>
        /// Added to _CurrentBounceVelocity every second in Update, so a launch at START_VELOCITY
        /// (-1300) stops rising after 1300 / 7000, about 0.19 s, and then falls.
        /// </summary>
        private const float DECEL_RATE = 7000f;
        /// <summary>
        /// Horizontal distance a press must travel before it counts as a drag; once it does,
        /// OnNodeRelease ignores the release.
        /// </summary>
        private const float MOUSE_MOVE_MARGIN = 10f;
        /// <summary>
        /// Fraction of the gap between _PreviousMousePosition.X and _TargetMousePosition.X closed
        /// on each Update call. The rate is per call and is not scaled by elapsed time.
        /// </summary>
        private const float MOVEMENT_SPEED = 0.4f;
        private const int NUM_CLOUDS = 3;
        /// <summary>
        /// ScaleX grows by this much per second while the fruit is squashed on landing, and shrinks
        /// back by the same rate afterwards.
        /// </summary>
        private const float SCALE_X_FACTOR = 5f;
        /// <summary>
        /// ScaleY falls by this much per second on landing. Going from 1 to 0.5 therefore takes
        /// about 0.0625 s before the fruit is relaunched.
        /// </summary>
        private const float SCALE_Y_FACTOR = 8f;
        /// <summary>
        /// Negative values move the fruit up, because a smaller YOffset is higher here.
        /// </summary>
        private const float START_VELOCITY = -1300f;

        /// <summary>
        /// Scroll limit. Update clamps BaseAnchor.XOffset to the range from -_BottomMap to
        /// -_ScrollDifference.
        /// </summary>
        private readonly float _BottomMap;
        private readonly Sprite _ChosenSprite;
        private readonly List<Sprite> _Clouds;
        /// <summary>
        /// X of the first map anchor. SetScreenOffset subtracts it so that offsets are measured
        /// from the first node.
        /// </summary>
        private readonly float _StartXOffset;
        private readonly List<WorldMapNode> _WorldNodes;

        public readonly Button BackBtn;
        public readonly Anchor BaseAnchor;
        public readonly WorldMapNode CurrentNode;
        public readonly Anchor FirstMapAnchor;
        public readonly WorldMapNode NextNode;
        public readonly TextPrinter UsersCredit;

        /// <summary>
        /// Vertical speed of the fruit in pixels per second; positive means falling.
        /// </summary>
        private float _CurrentBounceVelocity;
        /// <summary>
        /// Set while the squash phase runs, so the squash branch keeps running even when the floor
        /// test alone would fail.
        /// </summary>
        private bool _IsBouncing;
        private bool _IsMouseDown;
        /// <summary>
        /// Becomes true once a press has moved past MOUSE_MOVE_MARGIN, and is cleared on each new
        /// press.
        /// </summary>
        private bool _MouseMoved;
        /// <summary>
        /// Width taken up by the two scroll sprites. It is added to every computed view offset and
        /// is also the near end of the scroll clamp.
        /// </summary>
        private float _ScrollDifference;
        /// <summary>
        /// Floor Y for the bouncing fruit. SetScreenOffset recomputes it from the progress
        /// fraction.
        /// </summary>
        private float _MaxY = -70f;
        /// <summary>
        /// Current eased scroll position. Update moves it toward _TargetMousePosition; only the gap
        /// between the two drives scrolling.
        /// </summary>
        private Vector2 _PreviousMousePosition;
        private Vector2 _TargetMousePosition;
        public WorldMapNode ChosenNode;

        /// <summary>
        /// Once OnNodeRelease sets this, further node clicks are ignored.
        /// </summary>
        public bool HasChosen = false;
        /// <summary>
        /// While true, drag input and Update's scrolling are skipped, and SetScreenOffset moves
        /// nodes and clouds by a delta instead of setting them.
        /// </summary>
        public bool IsAnimating = false;

        /// <summary>
        /// With levelAnimation, the previous level is used instead of the current one. The view
        /// then starts at the older position, and the node just reached is locked again.
        /// </summary>
        public WorldMap(bool levelAnimation = false) : base("WorldMap")
        {
            BaseAnchor = Anchor.GetAnchorByName("WorldMapMovingRoot");
            HasChosen = false;

            // The fruit image name comes from GetFruitName. The starting YOffset of -70 matches
            // the initial _MaxY, so the fruit begins resting on its floor.
            _ChosenSprite = new Sprite(LayoutOrders.GetZValue("WorldMapFruit"),
                "Graphics/GameWide/Symbols/BigSymbols/" + GetFruitName() + ".png", 0, 0)
            {
                ParentAnchor = Anchor.GetAnchorByName("WorldMapFgAnchor0"),
                YOffset = -70f,
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.BOTTOM,
                Visible = true
            };
            AddObjectToScene(_ChosenSprite);

            // The "n0" format prints the shown credit with group separators and no decimals; for
            // example, 1234567 becomes "1,234,567" under an English culture.
            UsersCredit = new TextPrinter(LayoutOrders.GetZValue("WorldCredit"),
                "Graphics/Fonts/OutlinedFont", null)
            {
                HorizontalAlign = Sprite.HorizontalAlignment.LEFT,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                Text = Game.MainSceneInstance.CashBox.GetShownCredit().ToString("n0"),
                HorizontalSpacing = -4,
                TextContainer = Container.GetContainerByName("WorldCreditContainer"),
                Visible = true
            };
            AddObjectToScene(UsersCredit);

            BackBtn = new Button(LayoutOrders.GetZValue("WorldMapBackBtn"),
                new Sprite("Graphics/GameWide/Options/BackBtn.png", 0, 0))
            {
                ParentAnchor = Anchor.GetAnchorByName("WorldMapBackBtnContainerTL"),
                Visible = true
            };
            AddObjectToScene(BackBtn);

            // Example: a left scroll XOffset of 20, a right scroll width of 100 and a right scroll
            // XOffset of 30 give 150.
            _ScrollDifference = GetSpriteFromScene("WorldMap_LeftScroll").XOffset +
                                GetSpriteFromScene("WorldMap_RightScroll").Width +
                                GetSpriteFromScene("WorldMap_RightScroll").XOffset;

            _Clouds = new List<Sprite>();
            var rand = new Random();
            // The first cloud sits at X 300. Each later cloud is 650 to 849 further right, and
            // Random.Next's upper bound is exclusive, so the second cloud lands between 950 and
            // 1149. Y varies from -50 to 49.
            var currentCloudOffset = 300;
            for (var i = 0; i < NUM_CLOUDS; i++)
            {
                var cloud = new Sprite(
                    LayoutOrders.GetZValue("WorldMapClouds"),
                    "Graphics/WorldMap/LOBBY_CLOUD_001.png", 0, 0)
                {
                    ParentAnchor = BaseAnchor,
                    YOffset = rand.Next(-50, 50),
                    XOffset = currentCloudOffset,
                    Visible = true
                };
                AddObjectToScene(cloud);
                _Clouds.Add(cloud);
                currentCloudOffset += rand.Next(650, 850);
            }

            IsAnimating = false;
            _IsBouncing = false;

            _WorldNodes = new List<WorldMapNode>();
            FirstMapAnchor = Anchor.GetAnchorByName("WorldMapAnchor0");

            // Entry i uses WorldMapAnchor{i}, WorldMapNodeContainer{i} and WorldMapFgAnchor{i}, so
            // the layout needs one set of these per map.
            var maps = UnlockedMapManager.GetMapList();
            for (var i = 0; i < maps.Count; i++)
                SetMapNode(maps[i], i);

            // Read only after the nodes exist, because SetMapNode builds the nodes on these
            // anchors.
            _StartXOffset = FirstMapAnchor.X;
            var hiLevel = Game.MainSceneInstance.XpBar.GetCurrentLevel();

            if (levelAnimation)
                hiLevel = Game.MainSceneInstance.XpBar.PreviousLevel;

            // Nodes unlock in list order and stop at the first one whose Level exceeds hiLevel.
            // Any later node stays locked even if its level is lower, so the list order sets what
            // is unlocked.
            for (var i = 0; i < _WorldNodes.Count; i++)
            {
                if (hiLevel < _WorldNodes[i].Level) break;
                _WorldNodes[i].Unlock();
            }

            // At level 0, the view is placed at the first anchor plus the scroll width, with a
            // full proportion of 1 s.
            if (hiLevel == 0)
            {
                OriginalOffset = _StartXOffset + _ScrollDifference;
                SetScreenOffset(OriginalOffset, TimeSpan.FromSeconds(1));
            }
            else
            {
                // Looks for the adjacent pair where the current node's level is below hiLevel and
                // the next node's level is at or above it.
                for (var i = 0; i < _WorldNodes.Count; i++)
                {
                    if (i + 1 < _WorldNodes.Count)
                    {
                        var found = false;
                        if (!levelAnimation)
                        {
                            if (_WorldNodes[i].Level < hiLevel && _WorldNodes[i + 1].Level >= hiLevel)
                                found = true;
                        }
                        else
                        {
                            // In animation mode, the pair is matched against hiLevel - 1. hiLevel
                            // is then lowered, and the next node is locked so it can be shown
                            // unlocking later.
                            if (_WorldNodes[i].Level < hiLevel - 1 && _WorldNodes[i + 1].Level >= hiLevel - 1)
                            {
                                hiLevel--;
                                found = true;
                                _WorldNodes[i + 1].Lock();
                            }
                        }

                        if (!found) continue;
                        CurrentNode = _WorldNodes[i];
                        NextNode = _WorldNodes[i + 1];

                        // Interpolates by level. Example: the current node is at X 400 with level
                        // 5 and the next is at X 1200 with level 15; at hiLevel 10 the fraction is
                        // 0.5, so the offset is OriginalX + 400 + _ScrollDifference and the
                        // proportion is 0.5 s.
                        var diff = NextNode.GetCurrentX() - CurrentNode.GetCurrentX();
                        float levelDiff = NextNode.Level - CurrentNode.Level;
                        float offsetFromNextLevel = hiLevel - CurrentNode.Level;
                        var offset = CurrentNode.OriginalX + diff * (offsetFromNextLevel / levelDiff) + _ScrollDifference;
                        OriginalOffset = offset;
                        SetScreenOffset(offset, TimeSpan.FromSeconds(offsetFromNextLevel / levelDiff));
                        break;
                    }
                    // Reached only on the last index, when no pair broke the loop earlier; with a
                    // single node it is reached at once. The view then goes to the last node.
                    OriginalOffset = _WorldNodes.Last().OriginalX + _ScrollDifference;
                    SetScreenOffset(OriginalOffset, TimeSpan.FromSeconds(1));
                }
            }

            // The scroll width plus the widths of every node except the last. Example: a scroll
            // width of 150 and three nodes 1000 wide give 2150.
            _BottomMap = _ScrollDifference;
            foreach (var worldNode in _WorldNodes)
                _BottomMap += worldNode.Width;
            _BottomMap -= _WorldNodes.Last().Width;

            // Sky band from Y -180 down to 600 (-180 + 780). It is wide enough to cover the whole
            // scroll range plus 1920.
            var bg = new Sprite(LayoutOrders.GetZValue("WorldMapBg"),
                TextureManager.GetWhitePixel(), 0, 0)
            {
                ParentAnchor = Anchor.GetAnchorByName("WorldMapScreenRoot"),
                YOffset = -180,
                Width = _BottomMap + 1920f,
                Height = 780f,
                Colour = new Colour(89f / 255f, 185f / 255f, 1f, 1f),
                Visible = true
            };
            AddObjectToScene(bg);
            // bgBot is 600 here. It is where the ground band below starts, so its height is 1440 -
            // 600 = 840.
            var bgBot = bg.YOffset + bg.Height;

            bg = new Sprite(LayoutOrders.GetZValue("WorldMapBg"),
                TextureManager.GetWhitePixel(), 0, 0)
            {
                ParentAnchor = Anchor.GetAnchorByName("WorldMapScreenRoot"),
                YOffset = bgBot,
                Width = _BottomMap + 1920f,
                Height = 1440 - bgBot,
                Colour = new Colour(58f / 255f, 153f / 255f, 73f / 255f, 1f),
                Visible = true
            };
            AddObjectToScene(bg);

            // Preselects the first node whose Type matches the current map instance's type; if
            // there is none, ChosenNode stays null.
            foreach (var node in _WorldNodes.Where(node => node.Type == Game.MainSceneInstance.MapInstance.Type))
            {
                ChosenNode = node;
                ChosenNode.Select();
                break;
            }

            // Unhooked in Dispose.
            EventsService.HookEvent(Defined.Input.MousePressed, OnMousePressed);
            EventsService.HookEvent(Defined.Input.MouseMoved, OnMouseMoved);
            EventsService.HookEvent(Defined.Input.MouseReleased, OnMouseReleased);
            Visible = true;

            // All nine tracks start together; UpdateAudio below then sets each one's volume from
            // node positions.
            AudioManager.PlayAudio("Music", -1, 0f, 1f, true);
            AudioManager.PlayAudio("forest-Music", -1, 0f, 1f, true);
            AudioManager.PlayAudio("space-Music", -1, 0f, 1f, true);
            AudioManager.PlayAudio("water-Music", -1, 0f, 1f, true);
            AudioManager.PlayAudio("caveman-Music", -1, 0f, 1f, true);
            AudioManager.PlayAudio("asian-Music", -1, 0f, 1f, true);
            AudioManager.PlayAudio("irish-Music", -1, 0f, 1f, true);
            AudioManager.PlayAudio("desert-Music", -1, 0f, 1f, true);
            AudioManager.PlayAudio("snow-Music", -1, 0f, 1f, true);
            UpdateAudio();
        }

        /// <summary>
        /// Absolute view offset that the constructor computed for the starting position.
        /// </summary>
        public float OriginalOffset { get; private set; }

        /// <summary>
        /// Matches the constructor exactly: the same three mouse hooks and the same nine tracks.
        /// </summary>
        public override void Dispose()
        {
            EventsService.UnHookEvent(Defined.Input.MousePressed, OnMousePressed);
            EventsService.UnHookEvent(Defined.Input.MouseMoved, OnMouseMoved);
            EventsService.UnHookEvent(Defined.Input.MouseReleased, OnMouseReleased);
            AudioManager.StopAudio("Music");
            AudioManager.StopAudio("forest-Music");
            AudioManager.StopAudio("space-Music");
            AudioManager.StopAudio("water-Music");
            AudioManager.StopAudio("caveman-Music");
            AudioManager.StopAudio("asian-Music");
            AudioManager.StopAudio("irish-Music");
            AudioManager.StopAudio("desert-Music");
            AudioManager.StopAudio("snow-Music");
            base.Dispose();
        }

        /// <summary>
        /// Maps Game.FruitType to a big-symbol image name; any unlisted value falls back to
        /// BigLemon.
        /// </summary>
        public string GetFruitName()
        {
            switch (Game.FruitType)
            {
                case Map.SymbolType.BELL:
                    return "BigBell";
                case Map.SymbolType.CHERRY:
                    return "BigCherry";
                case Map.SymbolType.LEMON:
                    return "BigLemon";
                case Map.SymbolType.MELON:
                    return "BigMelon";
                case Map.SymbolType.ORANGE:
                    return "BigOrange";
                case Map.SymbolType.PLUM:
                    return "BigPlum";
                case Map.SymbolType.SEVEN:
                    return "BigSeven";
                case Map.SymbolType.STAR:
                    return "BigStar";
                case Map.SymbolType.STRAWBERRY:
                    return "BigStrawberry";
                default:
                    return "BigLemon";
            }
        }

        /// <summary>
        /// Returns the token used in the LOBBY_{name}_SIGN.png and LOBBY_{name}_FG.png paths;
        /// unlisted types fall back to STANDARD.
        /// </summary>
        public string GetMapName(Map.MapType type)
        {
            switch (type)
            {
                case Map.MapType.ORIGINAL:
                    return "STANDARD";
                case Map.MapType.FOREST:
                    return "FOREST";
                case Map.MapType.SNOW:
                    return "SNOW";
                case Map.MapType.DESERT:
                    return "WILD_WEST";
                case Map.MapType.WATER:
                    return "OCEAN";
                case Map.MapType.CAVEMAN:
                    return "CCM";
                case Map.MapType.IRISH:
                    return "RR";
                case Map.MapType.ASIAN:
                    return "DWF";
                case Map.MapType.SPACE:
                    return "SPACE";
                default:
                    return "STANDARD";
            }
        }

        /// <summary>
        /// Matches the first node whose Level equals the XP bar's previous level; with no match, or
        /// an unlisted type, the default string is returned.
        /// </summary>
        public string GetUnlockedLevelName()
        {
            var match = _WorldNodes.FirstOrDefault(s => s.Level == Game.MainSceneInstance.XpBar.PreviousLevel);

            if (match == null)
                return LanguageManager.GetString("UnlockedWorldDefault");
            switch (match.Type)
            {
                case Map.MapType.FOREST:
                    return LanguageManager.GetString("UnlockedWorldForest");
                case Map.MapType.DESERT:
                    return LanguageManager.GetString("UnlockedWorldDesert");
                case Map.MapType.SNOW:
                    return LanguageManager.GetString("UnlockedWorldSnow");
                case Map.MapType.WATER:
                    return LanguageManager.GetString("UnlockedWorldWater");
                case Map.MapType.CAVEMAN:
                    return LanguageManager.GetString("UnlockedWorldCaveman");
                case Map.MapType.IRISH:
                    return LanguageManager.GetString("UnlockedWorldIrish");
                case Map.MapType.ASIAN:
                    return LanguageManager.GetString("UnlockedWorldEast");
                case Map.MapType.SPACE:
                    return LanguageManager.GetString("UnlockedWorldSpace");
                default:
                    return LanguageManager.GetString("UnlockedWorldDefault");
            }
        }

        /// <summary>
        /// The data argument is an object array holding X and Y as floats. The drag test compares
        /// against _PreviousMousePosition, which still equals the press point until a drag starts.
        /// Example: after pressing at 500, moving to 508 does nothing, while 511 starts the drag.
        /// </summary>
        public void OnMouseMoved(object data)
        {
            if (IsAnimating)
                return;

            if (_IsMouseDown)
            {
                var x = (float) ((object[]) data)[0];
                var y = (float) ((object[]) data)[1];

                var diff = x - _PreviousMousePosition.X;

                if (!_MouseMoved)
                {
                    if (diff > MOUSE_MOVE_MARGIN || diff < -MOUSE_MOVE_MARGIN)
                        _MouseMoved = true;
                }

                if (_MouseMoved)
                    _TargetMousePosition = new Vector2(x, y);
            }
        }

        /// <summary>
        /// Sets both positions to the press point, so Update sees no gap and nothing scrolls until
        /// a drag begins.
        /// </summary>
        public void OnMousePressed(object data)
        {
            var x = (float) ((object[]) data)[0];
            var y = (float) ((object[]) data)[1];

            _IsMouseDown = true;
            _MouseMoved = false;
            _PreviousMousePosition = _TargetMousePosition = new Vector2(x, y);
        }

        /// <summary>
        /// Only clears the flag. Update then adds glide to the target instead of stopping at once.
        /// </summary>
        public void OnMouseReleased(object data)
        {
            _IsMouseDown = false;
        }

        /// <summary>
        /// Releases are ignored after a drag, during animation, or once a node has been chosen.
        /// Only unlocked nodes are matched against the button. HasChosen is set even when the world
        /// map state is not active and no fade starts.
        /// </summary>
        public void OnNodeRelease(Button btn)
        {
            if (_MouseMoved || IsAnimating || HasChosen)
                return;

            foreach (var node in _WorldNodes.Where(a => !a.IsLocked))
            {
                if (!node.CheckButton(btn)) continue;
                if (ChosenNode != null)
                    ChosenNode.DeSelect();
                ChosenNode = node;
                ChosenNode.Select();
                if (GameStateService.IsGameStateActive(Game.GsWorldMap))
                {
                    Game.GsWorldMap.StartFade();
                }
                HasChosen = true;
                break;
            }
        }

        /// <summary>
        /// Builds one map entry: a sign sprite, an invisible button the size of the sign, a
        /// foreground and a map background, all wrapped in a WorldMapNode.
        /// </summary>
        public void SetMapNode(MapObject mapObj, int index)
        {
            var anchor = Anchor.GetAnchorByName("WorldMapAnchor" + index);
            var container = Container.GetContainerByName(string.Format("WorldMapNodeContainer{0}", index));

            var topSprite = new Sprite(
                LayoutOrders.GetZValue("WorldMapNode"),
                "Graphics/WorldMap/LOBBY_" + GetMapName(mapObj.Type) + "_SIGN.png", 0, 0)
            {
                ParentAnchor = anchor,
                Colour = new Colour(0.5f, 0.5f, 0.5f, 1f)
            };
            // Moves the sign left by half its width and up by its full height, so it sits centred
            // above the anchor point.
            topSprite.Offset = new Vector2(-topSprite.Width/2, -topSprite.Height);
            topSprite.Visible = true;

            // A transparent pixel stretched to the sign's size makes the clickable area match the
            // sign.
            var buttonSprite = new Sprite(TextureManager.GetTransparentPixel(), 0, 0)
            {
                Width = topSprite.Width,
                Height = topSprite.Height
            };
            var node = new Button(LayoutOrders.GetZValue("WorldMapNode"),
                buttonSprite) {ParentAnchor = anchor};
            node.XOffset = -topSprite.Width/2;
            node.YOffset = -topSprite.Height;
            node.State = Button.ButtonState.INACTIVE;
            node.OnRelease += OnNodeRelease;
            node.Visible = true;

            Texture foregroundTexture;
            TextureManager.TryGetTexture("Graphics/WorldMap/LOBBY_" + GetMapName(mapObj.Type) + "_FG.png",
                out foregroundTexture);
            // A missing foreground texture falls back to the white pixel, so the node still
            // builds.
            if (foregroundTexture == null)
                foregroundTexture = TextureManager.GetWhitePixel();

            var foreground = new Sprite(LayoutOrders.GetZValue("WorldMapForeground"),
                foregroundTexture, 0, 0)
            {
                ParentAnchor = Anchor.GetAnchorByName("WorldMapFgAnchor" + index),
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
            };
            foreground.XOffset = -foreground.Width/2;
            foreground.Visible = true;

            var currentX = container.CenterAnchor.X;

            var mapBackground = new Sprite(LayoutOrders.GetZValue("WorldMapMap"),
                "Graphics/WorldMap/MainBackExport.png", 0, 0)
            {
                ParentAnchor = container.TopLeftAnchor,
                YOffset = 58,
                Visible = true
            };
            var mapNode = new WorldMapNode(mapObj.Type, mapObj.Level, topSprite, mapBackground, foreground, node, currentX)
            {Visible = true};
            AddObjectToScene(mapNode);
            _WorldNodes.Add(mapNode);
        }

        /// <summary>
        /// Turns an absolute offset into one relative to the first anchor. When not animating, each
        /// node gets the new offset directly. When animating, each node instead gets the difference
        /// from BaseAnchor's current XOffset.
        /// </summary>
        public void SetScreenOffset(float offset, TimeSpan proportion)
        {
            offset -= _StartXOffset;
            var xOffsetDiff = -offset - BaseAnchor.XOffset;
            foreach (var node in _WorldNodes)
            {
                if (IsAnimating == false)
                    node.UpdateOffset(-offset);
                else
                    node.UpdateOffset(xOffsetDiff);
            }

            // The predicate ignores the cloud, so either every cloud moves (when animating) or
            // none does. Clouds move at 0.9 of the node delta.
            foreach (var cloud in _Clouds.Where(cloud => IsAnimating))
                cloud.XOffset -= xOffsetDiff*0.9f;

            BaseAnchor.XOffset = -offset;
            _ChosenSprite.XOffset = offset;
            // Making the target equal the previous position leaves no gap, so Update does not
            // drift the view afterwards.
            _TargetMousePosition.X = _PreviousMousePosition.X = -offset;
            // The fruit's floor comes from the progress fraction through
            // Equations.CalculateCosinePosition, shifted by -25.
            _MaxY = -25f - Equations.CalculateCosinePosition(45, 1, proportion);
            UpdateAudio();
        }

        /// <summary>
        /// Runs scroll easing first, then the fruit bounce. The bounce branches return early and
        /// skip the rest of the frame's bounce work.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (IsAnimating == false)
            {
                if (Math.Abs(_TargetMousePosition.X - _PreviousMousePosition.X) > 0.1)
                {
                    // Example: with previous at 500 and target at 600, diff is -40, previous
                    // becomes 540 and the anchor moves 40 right within the clamp. Nodes and clouds
                    // get the clamped delta, so they stop at the limits too.
                    var diff = _PreviousMousePosition.X - _TargetMousePosition.X;
                    diff *= MOVEMENT_SPEED;
                    _PreviousMousePosition.X -= diff;
                    var xDiff = BaseAnchor.XOffset - diff;
                    xDiff = MathHelper.Clamp(xDiff, -_BottomMap, -_ScrollDifference);
                    foreach (var node in _WorldNodes)
                        node.UpdateOffset(xDiff - BaseAnchor.XOffset);
                    foreach (var cloud in _Clouds)
                        cloud.XOffset -= (xDiff - BaseAnchor.XOffset)*0.9f;
                    BaseAnchor.XOffset = xDiff;
                    UpdateAudio();
                    // After release, the target also moves 0.7 of the step. The gap then shrinks
                    // to 0.88 of itself per call instead of 0.6, which gives a glide; scrolling
                    // stops once the gap is 0.1 or less.
                    if (_IsMouseDown == false)
                        _TargetMousePosition.X -= diff*0.7f;
                }
                else
                    _PreviousMousePosition.X = _TargetMousePosition.X;
            }
            // The squash branch runs when this frame's step would reach the floor, or while a
            // squash is in progress. It acts only when falling; a rising fruit falls through to
            // normal motion.
            if ((_ChosenSprite.YOffset + _CurrentBounceVelocity*(float) timeSinceLastUpdate.TotalSeconds >= _MaxY) ||
                _IsBouncing)
            {
                if (_CurrentBounceVelocity > 0)
                {
                    // The fruit stays pinned to the floor, squashing until ScaleY drops to 0.5,
                    // and is then relaunched upward at START_VELOCITY.
                    if (_ChosenSprite.ScaleY > 0.5f)
                    {
                        _ChosenSprite.ScaleY -= (float) timeSinceLastUpdate.TotalSeconds*SCALE_Y_FACTOR;
                        _ChosenSprite.ScaleX += (float) timeSinceLastUpdate.TotalSeconds*SCALE_X_FACTOR;
                        _ChosenSprite.YOffset = _MaxY;
                        _IsBouncing = true;
                        return;
                    }
                    _CurrentBounceVelocity = START_VELOCITY;
                    _ChosenSprite.YOffset = _MaxY;
                    return;
                }
            }
            // Un-squash phase. ScaleY is clamped so it does not rise above 1, and ScaleX is clamped
            // so it does not fall below 1.
            if (_ChosenSprite.ScaleY < 1)
            {
                _ChosenSprite.ScaleY += (float) timeSinceLastUpdate.TotalSeconds*SCALE_Y_FACTOR;
                _ChosenSprite.ScaleY = Math.Min(_ChosenSprite.ScaleY, 1);
                _ChosenSprite.ScaleX = Math.Max(_ChosenSprite.ScaleX - (float) timeSinceLastUpdate.TotalSeconds*SCALE_X_FACTOR, 1);
                _ChosenSprite.YOffset = _MaxY;
                // Clearing the flag ends the squash branch, so motion resumes on the next frame.
                _IsBouncing = false;
                return;
            }
            // Gravity step, with the position capped at _MaxY. At about 60 updates per second,
            // velocity grows by about 117 each frame.
            _CurrentBounceVelocity += (float) (DECEL_RATE*timeSinceLastUpdate.TotalSeconds);
            _ChosenSprite.YOffset = Math.Min(_ChosenSprite.YOffset +
                                             _CurrentBounceVelocity*(float) timeSinceLastUpdate.TotalSeconds,
                _MaxY);
        }

        /// <summary>
        /// Each volume is 20 / |X - 900| for that map's node. It is muted below 0.08 (more than 250
        /// px away) and capped at 0.5 (within 40 px). Example: X 1000 gives 0.2. At exactly 900,
        /// the float division gives infinity, which the cap turns into 0.5.
        /// </summary>
        private void UpdateAudio()
        {
            // Each lookup expects a node of that type to be in _WorldNodes, since GetCurrentX is
            // called on the result directly.
            var forestAudio = 1f/(Math.Abs(_WorldNodes.FirstOrDefault(a => a.Type == Map.MapType.FOREST)
                                               .GetCurrentX() - 900f)/20);
            if (forestAudio < .08f)
                forestAudio = 0;
            forestAudio = Math.Min(forestAudio, 0.5f);
            AudioManager.SetSoundVolume("forest-Music", forestAudio);

            // The plain "Music" track follows the ORIGINAL map's node.
            var originalAudio = 1f/(Math.Abs(_WorldNodes.FirstOrDefault(a => a.Type == Map.MapType.ORIGINAL)
                                                 .GetCurrentX() - 900f)/20);
            if (originalAudio < .08f)
                originalAudio = 0;
            originalAudio = Math.Min(originalAudio, 0.5f);
            AudioManager.SetSoundVolume("Music", originalAudio);

            var desertAudio = 1f/(Math.Abs(_WorldNodes.FirstOrDefault(a => a.Type == Map.MapType.DESERT).GetCurrentX() -
                                           900f)/20);
            if (desertAudio < .08f)
                desertAudio = 0;
            desertAudio = Math.Min(desertAudio, 0.5f);
            AudioManager.SetSoundVolume("desert-Music", desertAudio);

            var snowAudio =
                1f/(Math.Abs(_WorldNodes.FirstOrDefault(a => a.Type == Map.MapType.SNOW).GetCurrentX() - 900f)/
                    20);
            if (snowAudio < .08f)
                snowAudio = 0;
            snowAudio = Math.Min(snowAudio, 0.5f);
            AudioManager.SetSoundVolume("snow-Music", snowAudio);

            var spaceAudio = 1f/(Math.Abs(_WorldNodes.FirstOrDefault(a => a.Type == Map.MapType.SPACE)
                                              .GetCurrentX() - 900f)/20);
            if (spaceAudio < .08f)
                spaceAudio = 0;
            spaceAudio = Math.Min(spaceAudio, 0.5f);
            AudioManager.SetSoundVolume("space-Music", spaceAudio);

            var waterAudio =
                1f/(Math.Abs(_WorldNodes.FirstOrDefault(a => a.Type == Map.MapType.WATER).GetCurrentX() - 900f)/
                    20);
            if (waterAudio < .08f)
                waterAudio = 0;
            waterAudio = Math.Min(waterAudio, 0.5f);
            AudioManager.SetSoundVolume("water-Music", waterAudio);

            var cavemanAudio =
                1f/(Math.Abs(_WorldNodes.FirstOrDefault(a => a.Type == Map.MapType.CAVEMAN).GetCurrentX() -
                             900f)/20);
            if (cavemanAudio < .08f)
                cavemanAudio = 0;
            cavemanAudio = Math.Min(cavemanAudio, 0.5f);
            AudioManager.SetSoundVolume("caveman-Music", cavemanAudio);

            var irishAudio =
                1f/(Math.Abs(_WorldNodes.FirstOrDefault(a => a.Type == Map.MapType.IRISH).GetCurrentX() -
                             900f)/20);
            if (irishAudio < .08f)
                irishAudio = 0;
            irishAudio = Math.Min(irishAudio, 0.5f);
            AudioManager.SetSoundVolume("irish-Music", irishAudio);

            var asianAudio =
                1f/(Math.Abs(_WorldNodes.FirstOrDefault(a => a.Type == Map.MapType.ASIAN).GetCurrentX() -
                             900f)/20);
            if (asianAudio < .08f)
                asianAudio = 0;
            asianAudio = Math.Min(asianAudio, 0.5f);
            AudioManager.SetSoundVolume("asian-Music", asianAudio);
        }
    }
}
