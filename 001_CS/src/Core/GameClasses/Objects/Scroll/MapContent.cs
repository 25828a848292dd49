/*
 * Shows the scroll's map page, built from four parts. A tinted arrow marks a score along a per-map
 * path of waypoints. Target sprites sit at fixed points, one per score threshold. Two buttons
 * either switch the scroll to fruit selection or fade to the world map. The constructor builds
 * every sprite, places the targets from the game model's thresholds, positions the arrow through
 * UpdateArrow and subscribes OnNewState to state-begin events; Dispose releases all of them and
 * removes that subscription. Update then bobs the arrow around the point UpdateArrow chose, and
 * SetClipper forwards the scroll's clip rectangle to the owned sprites. OnMousePress and
 * OnKeyPress record, draw, undo and export clicked points as anchor-relative text in the same form
 * as the waypoint tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using GameState = Kraken.Core.Events.Defined.GameLogic.GameState;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.GameLogic.States.BuiltIn;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Primitives;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using OpenTK;
using CS.Core.GameClasses.Objects.Map;

namespace CS.Core.GameClasses.Objects.Scroll
{
    /// <summary>
    /// Owns its arrow, both buttons, the target sprites and any debug lines, and disposes all of
    /// them in Dispose; the arrow and button fields are null afterwards.
    /// </summary>
    public class MapContent : ScrollContent
    {
        #region Constants and Fields

        /// <summary>
        /// Velocity, in offset units per second, that Update gives the arrow each time a step would
        /// carry it to or past its rest Y while moving in the positive direction; the negative sign
        /// sends it back the other way.
        /// </summary>
        private const float ARROW_MAX_VELOCITY = -200.0f;

        /// <summary>
        /// Added to the arrow's velocity per second of elapsed time. From a kick of -200 the
        /// velocity reaches zero after 200 / 290 ≈ 0.69 s, having travelled 200² / (2 × 290) ≈ 69
        /// units, and it returns over about the same time, so one bob lasts roughly 1.4 s.
        /// </summary>
        private const float DECEL_RATE = 290.0f;

        /// <summary>
        /// Folder prefix for the three fruit button images; the map button images are given as full
        /// paths instead.
        /// </summary>
        private const string OPTIONS_ROOT = "Graphics/GameWide/Options/";

        /// <summary>
        /// Shared by all instances and used only to pick the random colours of debug lines.
        /// </summary>
        private static readonly Random _Rng = new Random();

        /// <summary>
        /// Marker drawn at the score's point on the path; tinted per map type in the constructor,
        /// placed by UpdateArrow and moved each frame by Update.
        /// </summary>
        private Sprite _Arrow;

        /// <summary>
        /// Rest point chosen by UpdateArrow, relative to the ScrollBgContainerTL anchor; Update
        /// compares the arrow's Y offset with its Y to decide when to kick the arrow back.
        /// </summary>
        private Vector2 _ArrowPosition;

        /// <summary>
        /// Starts at 0, so the first Update frames only let the arrow drift by DECEL_RATE before
        /// the first kick; after that it cycles from ARROW_MAX_VELOCITY up through zero to small
        /// positive values.
        /// </summary>
        private float _CurrentArrowVelocity;

        private Button _CustomFruitBtn;

        private Button _CustomMapBtn;

        /// <summary>
        /// Score most recently passed to the constructor or UpdateArrow.
        /// </summary>
        private int _Score;

        /// <summary>
        /// Absolute mouse coordinates clicked with S held, in click order; each consecutive pair
        /// has one Line in _DebugLines.
        /// </summary>
        private readonly List<Vector2> _DebugPositions = new List<Vector2>();

        /// <summary>
        /// Lines drawn between consecutive debug points, always one fewer than _DebugPositions
        /// while any point exists.
        /// </summary>
        private readonly List<Line> _DebugLines = new List<Line>();

        /// <summary>
        /// One target sprite per score threshold, in threshold order, so index i matches threshold
        /// i and target point i.
        /// </summary>
        private readonly List<TargetSprite> _TargetSprites = new List<TargetSprite>();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The type must be one GetTargetPositions knows, or construction stops with its
        /// ArgumentException. The score is placed on the path of Game.MapType, not of this
        /// argument.
        /// </summary>
        public MapContent(string bgName, Map.Map.MapType type, int score)
            : base(bgName, LanguageManager.GetString("ScrollMapTitle"))
        {
            // Stored before UpdateArrow runs; UpdateArrow stores the same value again.
            _Score = score;

            // Anchored to the same top-left container anchor that the waypoint tables are measured
            // from, so the offsets that UpdateArrow reads from GetMapPositions can be applied as
            // they are; clipping lets SetClipper hide it outside the scroll area.
            _Arrow = new Sprite(LayoutOrders.GetZValue("ScrollLogo"), TextureManager.GetTexture("Graphics/GameWide/Scroll/Scroll_Arrow_Grey.png"))
            {
                ParentAnchor = Anchor.GetAnchorByName("ScrollBgContainerTL"),
                VerticalAlign = Sprite.VerticalAlignment.BOTTOM,
                HorizontalAlign = Sprite.HorizontalAlignment.LEFT,
                ClipperState = true,
                Visible = true
            };

            // Tint as RGBA components from 0 to 1, some given as 0–255 values divided by 255.
            // ORIGINAL, FOREST and CAVEMAN share one tint, and a type not listed keeps the
            // sprite's default colour.
            switch (type)
            {
                case Map.Map.MapType.ORIGINAL:
                    _Arrow.Colour = new Colour(1f, 1f, 0f, 1f);
                    break;
                case Map.Map.MapType.FOREST:
                    _Arrow.Colour = new Colour(1f, 1f, 0f, 1f);
                    break;
                case Map.Map.MapType.DESERT:
                    _Arrow.Colour = new Colour(199f / 255f, 51f / 255f, 0f / 255f, 1f);
                    break;
                case Map.Map.MapType.SNOW:
                    _Arrow.Colour = new Colour(0f, 115f / 255f, 1f, 1f);
                    break;
                case Map.Map.MapType.WATER:
                    _Arrow.Colour = new Colour(0f, 42f / 255f, 1f, 1f);
                    break;
                case Map.Map.MapType.CAVEMAN:
                    _Arrow.Colour = new Colour(1f, 1f, 0f, 1f);
                    break;
                case Map.Map.MapType.IRISH:
                    _Arrow.Colour = new Colour(1f, 0.85f, 0f, 1f);
                    break;
                case Map.Map.MapType.ASIAN:
                    _Arrow.Colour = new Colour(0.9f, 0f, 0f, 1f);
                    break;
                case Map.Map.MapType.SPACE:
                    _Arrow.Colour = new Colour(236f / 255f, 27f / 255f, 1f, 1f);
                    break;
            }

            // Copied into a list so the thresholds can be indexed. Item1 and Item2 become the
            // first two data arguments of each TargetSprite, and UpdateArrow treats Item1 of the
            // last entry as the highest score to show.
            var targetPositions = new List<Tuple<int, int>>();
            foreach (Tuple<int, int> t in Game.GameModel.GetScoreThresholds())
            {
                targetPositions.Add(t);
            }

            // Each known type returns nine points, so this loop needs no more than nine
            // thresholds; threshold i is paired with point i.
            List<Vector2> targetPos = GetTargetPositions(type);
            for (int i = 0; i < targetPositions.Count; i++)
            {
                // Every target uses the same cross image and the container anchor, with its point
                // from the type's table as the offset.
                var spr = new TargetSprite(LayoutOrders.GetZValue("ScrollMapTarget"), "Graphics/GameWide/MapTargets/CROSS.png",
                                           targetPositions[i].Item1, targetPositions[i].Item2,
                                           Anchor.GetAnchorByName("ScrollBgContainerTL"),
                                           targetPos[i], 1.0f, 0.56f, -97f) { Visible = true };
                spr.SetUniformScale(0.85f);
                _TargetSprites.Add(spr);
            }

            // Places the arrow now so the first Update already has a rest point. UpdateArrow reads
            // Game.MapType for the path, while the targets above use the type argument.
            UpdateArrow(_Score);

            // setup character select button
            var onBtn = new Sprite(OPTIONS_ROOT + "FruitBtn.png");
            var offBtn = new Sprite(OPTIONS_ROOT + "FruitBtn_Off.png");
            var inactiveBtn = new Sprite(OPTIONS_ROOT + "FruitBtn_Inactive.png");

            // The on and off images are each passed twice, the second time as a Copy of the first,
            // followed by the inactive image.
            _CustomFruitBtn = new Button(LayoutOrders.GetZValue("ScrollButton"), onBtn, (Sprite)onBtn.Copy(), offBtn, (Sprite)offBtn.Copy(), inactiveBtn)
            {
                ParentAnchor = Anchor.GetAnchorByName("CustomFruitMapBtnTL"),
                ClipperState = true,
                Visible = true
            };
            // The handler receives the button itself and checks its State before acting.
            _CustomFruitBtn.OnRelease += OnCustomFruitRelease;

            // setup Map button
            var onMapBtn = new Sprite("Graphics/GameWide/Scroll/Button_Map_Map_ON.png");
            var offMapBtn = new Sprite("Graphics/GameWide/Scroll/Button_Map_Map_GREY.png");
            var inactiveMapBtn = new Sprite("Graphics/GameWide/Scroll/Button_Map_Map_INACTIVE.png");


            // Built like the fruit button but anchored to CustomMapBtnTL and using the map images.
            _CustomMapBtn = new Button(LayoutOrders.GetZValue("ScrollButton"), onMapBtn, (Sprite)onMapBtn.Copy(), offMapBtn, (Sprite)offMapBtn.Copy(), inactiveMapBtn)
            {
                ParentAnchor = Anchor.GetAnchorByName("CustomMapBtnTL"),
                ClipperState = true
            };
            _CustomMapBtn.OnRelease += OnCustomMapRelease;
            _CustomMapBtn.Visible = true;

            // While idle the buttons are INACTIVE. Any other state gives OFF, which the
            // release handlers ignore. OnNewState turns them back to INACTIVE when the idle state
            // begins later.
            if (GameStateService.IsGameStateActive(Game.GsIdle))
            {
                _CustomMapBtn.State = Button.ButtonState.INACTIVE;
                _CustomFruitBtn.State = Button.ButtonState.INACTIVE;
            }
            else
            {
                _CustomMapBtn.State = Button.ButtonState.OFF;
                _CustomFruitBtn.State = Button.ButtonState.OFF;
            }

            // Keeps the buttons in step with later state changes. Dispose removes this hook, and
            // must, because it nulls the button fields that OnNewState writes to.
            EventsService.HookEvent(GameState.StateBegin, OnNewState);
        }

        /// <summary>
        /// Debug helper: with S held, records the clicked point and links it to the previous one,
        /// so a path can be traced over the background. The data must be an object[] whose first
        /// two items are boxed floats x and y; any other shape throws on the casts.
        /// </summary>
        private void OnMousePress(object data)
        {
            if (Keyboard.IsKeyDown(Keyboard.Key.S))
            {
                var dat = (object[])data;
                var mouseCoord = new Vector2((float)dat[0], (float)dat[1]);
                _DebugPositions.Add(mouseCoord);

                // A line needs two points, so the first click only records. Each later click draws
                // from the previous click to this one in a random opaque colour.
                if (_DebugPositions.Count >= 2)
                {
                    var l = new Line(999, _DebugPositions.Last(), _DebugPositions[_DebugPositions.Count - 2], new Colour((float)_Rng.NextDouble(), (float)_Rng.NextDouble(), (float)_Rng.NextDouble(), 1.0f), 5) { Visible = true };
                    _DebugLines.Add(l);
                }
            }
        }
        /// <summary>
        /// The data is the pressed key. E writes the recorded points to a text file, G undoes the
        /// last click, and every other key is ignored.
        /// </summary>
        private void OnKeyPress(object data)
        {
            if ((Keyboard.Key)data == Keyboard.Key.E)
            {
                // Needs at least two points, the same minimum that produces a line; with fewer
                // nothing is written.
                if (_DebugPositions.Count < 2)
                {
                    return;
                }

                // The file is created in the working directory and named from the current time; hh
                // is the 12-hour hour field. File.CreateText replaces an existing file of that
                // name, so two exports within the same second keep only the last.
                using (StreamWriter sw = File.CreateText(@"MapPositions - " + DateTime.Now.ToString("dd-MM-yy hh-mm-ss") + ".txt"))
                {
                    // Each point is written relative to this anchor and truncated to int, so the
                    // output uses the same origin as the tables in GetMapPositions. Example: a
                    // click at (700, 500) with the anchor at (100, 80) is written as new
                    // Vector2(600,420).
                    Vector2 anchorPos = Anchor.GetAnchorByName("ScrollBgContainerTL").GetAbsolutePosition();
                    // The output is C# source for a list literal in the same form as the tables
                    // returned by GetMapPositions, with every score slot written as 0.
                    sw.WriteLine("return new List<Tuple<Int32, Vector2>>");
                    sw.WriteLine("{");
                    foreach (Vector2 coord in _DebugPositions)
                    {
                        sw.WriteLine(String.Format("new Tuple<Int32, Vector2>(0, new Vector2({0},{1})),", ((int)(coord.X - anchorPos.X)), (int)(coord.Y - anchorPos.Y)));
                    }

                    sw.WriteLine("};");
                }
            }
            else if ((Keyboard.Key)data == Keyboard.Key.G)
            {
                // Removes the newest line and the newest point together, which keeps one line
                // fewer than points; with a single point left only that point goes, and with none
                // nothing happens.
                if (_DebugLines.Count > 0)
                {
                    _DebugLines.Last().Dispose();
                    _DebugLines.Remove(_DebugLines.Last());
                }
                if (_DebugPositions.Count > 0)
                {
                    _DebugPositions.Remove(_DebugPositions.Last());
                }
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The base content is released first. The owned fields are then disposed and set to null,
        /// so no method that uses the arrow or buttons may run afterwards, and a second Dispose
        /// call would throw on the null arrow.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _Arrow.Dispose();
            _Arrow = null;
            _CustomFruitBtn.Dispose();
            _CustomFruitBtn = null;
            _CustomMapBtn.Dispose();
            _CustomMapBtn = null;
            // Target sprites and debug lines are disposed before their lists are cleared, so no
            // sprite stays alive after Dispose.
            foreach (TargetSprite t in _TargetSprites)
            {
                t.Dispose();
            }

            _TargetSprites.Clear();

            foreach (Line l in _DebugLines)
            {
                l.Dispose();
            }

            _DebugLines.Clear();
            _DebugPositions.Clear();

            // Removes the handler added in the constructor, so a later state-begin event no longer
            // reaches this disposed object.
            EventsService.UnHookEvent(GameState.StateBegin, OnNewState);
        }

        /// <summary>
        /// Returns a new list on each call of (score, point) waypoints that trace the arrow's path
        /// for the given type. Each table starts at score 0 with rising scores, and its points are
        /// relative to the ScrollBgContainerTL anchor. UpdateArrow's bracket search depends on that
        /// order. A type with no table returns null.
        /// </summary>
        public List<Tuple<int, Vector2>> GetMapPositions(Map.Map.MapType type)
        {
            switch (type)
            {
                // Between two waypoints the arrow moves linearly with score. Here a score of 50
                // lies halfway from the 40 waypoint (228,495) to the 60 waypoint (252,520), at
                // (240,507.5).
                case Map.Map.MapType.ORIGINAL:
                    return new List<Tuple<Int32, Vector2>>
                    {
                        new Tuple<Int32, Vector2>(0, new Vector2(219,427)),
                        new Tuple<Int32, Vector2>(40, new Vector2(228,495)),
                        new Tuple<Int32, Vector2>(60, new Vector2(252,520)),
                        new Tuple<Int32, Vector2>(80, new Vector2(283,524)),
                        new Tuple<Int32, Vector2>(100, new Vector2(328,522)),
                        new Tuple<Int32, Vector2>(120, new Vector2(428,484)),
                        new Tuple<Int32, Vector2>(140, new Vector2(402,372)),
                        new Tuple<Int32, Vector2>(150, new Vector2(477,364)),
                        new Tuple<Int32, Vector2>(160, new Vector2(561,376)),
                        new Tuple<Int32, Vector2>(180, new Vector2(484,524)),
                        new Tuple<Int32, Vector2>(200, new Vector2(601,595)),
                        new Tuple<Int32, Vector2>(210, new Vector2(706,581)),
                        new Tuple<Int32, Vector2>(220, new Vector2(715,497)),
                        new Tuple<Int32, Vector2>(240, new Vector2(658,346)),
                        new Tuple<Int32, Vector2>(250, new Vector2(744,324)),
                        new Tuple<Int32, Vector2>(260, new Vector2(829,356)),
                        new Tuple<Int32, Vector2>(270, new Vector2(852,420)),
                        new Tuple<Int32, Vector2>(280, new Vector2(809,526)),
                        new Tuple<Int32, Vector2>(300, new Vector2(909,595)),
                        new Tuple<Int32, Vector2>(320, new Vector2(1004,566)),
                        new Tuple<Int32, Vector2>(330, new Vector2(1020,513)),
                        new Tuple<Int32, Vector2>(340, new Vector2(997,475)),
                        new Tuple<Int32, Vector2>(360, new Vector2(939,423)),
                        new Tuple<Int32, Vector2>(380, new Vector2(936,363)),
                        new Tuple<Int32, Vector2>(390, new Vector2(975,346)),
                        new Tuple<Int32, Vector2>(400, new Vector2(1034,346)),
                        new Tuple<Int32, Vector2>(420, new Vector2(1131,359)),
                        new Tuple<Int32, Vector2>(440, new Vector2(1153,448)),
                        new Tuple<Int32, Vector2>(460, new Vector2(1107,536)),
                        new Tuple<Int32, Vector2>(480, new Vector2(1149,610)),
                        new Tuple<Int32, Vector2>(500, new Vector2(1257,587)),
                        new Tuple<Int32, Vector2>(540, new Vector2(1412,600)),
                        new Tuple<Int32, Vector2>(560, new Vector2(1447,544)),
                        new Tuple<Int32, Vector2>(580, new Vector2(1422,486)),
                        new Tuple<Int32, Vector2>(600, new Vector2(1387,442)),
                        new Tuple<Int32, Vector2>(640, new Vector2(1310,375)),
                        new Tuple<Int32, Vector2>(660, new Vector2(1321,317)),
                        new Tuple<Int32, Vector2>(680, new Vector2(1377,299)),
                        new Tuple<Int32, Vector2>(700, new Vector2(1448,293)),
                        new Tuple<Int32, Vector2>(760, new Vector2(1591,342)),
                        new Tuple<Int32, Vector2>(790, new Vector2(1619,391)),
                        new Tuple<Int32, Vector2>(800, new Vector2(1606,413)),
                        new Tuple<Int32, Vector2>(900, new Vector2(1531,517)),
                        new Tuple<Int32, Vector2>(940, new Vector2(1504,572)),
                        new Tuple<Int32, Vector2>(960, new Vector2(1516,600)),
                        new Tuple<Int32, Vector2>(1000, new Vector2(1629,605)),
                    };
                // The last waypoint score here is 1050, the highest of all the tables, so this
                // path can show scores up to 1050 before the arrow stops moving.
                case Map.Map.MapType.FOREST:
                    return new List<Tuple<Int32, Vector2>>
                    {
                        new Tuple<Int32, Vector2>(0, new Vector2(249,413)),
                        new Tuple<Int32, Vector2>(40, new Vector2(310,400)),
                        new Tuple<Int32, Vector2>(110, new Vector2(380,340)),
                        new Tuple<Int32, Vector2>(115, new Vector2(414,333)),
                        new Tuple<Int32, Vector2>(120, new Vector2(473,363)),
                        new Tuple<Int32, Vector2>(130, new Vector2(515,440)),
                        new Tuple<Int32, Vector2>(135, new Vector2(562,468)),
                        new Tuple<Int32, Vector2>(145, new Vector2(633,450)),
                        new Tuple<Int32, Vector2>(160, new Vector2(672,353)),
                        new Tuple<Int32, Vector2>(170, new Vector2(708,323)),
                        new Tuple<Int32, Vector2>(185, new Vector2(775,324)),
                        new Tuple<Int32, Vector2>(200, new Vector2(819,360)),
                        new Tuple<Int32, Vector2>(210, new Vector2(840,403)),
                        new Tuple<Int32, Vector2>(220, new Vector2(840,441)),
                        new Tuple<Int32, Vector2>(240, new Vector2(832,545)),
                        new Tuple<Int32, Vector2>(255, new Vector2(819,605)),
                        new Tuple<Int32, Vector2>(265, new Vector2(831,641)),
                        new Tuple<Int32, Vector2>(280, new Vector2(905,636)),
                        new Tuple<Int32, Vector2>(305, new Vector2(965,615)),
                        new Tuple<Int32, Vector2>(325, new Vector2(976,571)),
                        new Tuple<Int32, Vector2>(380, new Vector2(944,439)),
                        new Tuple<Int32, Vector2>(400, new Vector2(980,405)),
                        new Tuple<Int32, Vector2>(420, new Vector2(1028,398)),
                        new Tuple<Int32, Vector2>(430, new Vector2(1088,413)),
                        new Tuple<Int32, Vector2>(460, new Vector2(1140,547)),
                        new Tuple<Int32, Vector2>(470, new Vector2(1191,540)),
                        new Tuple<Int32, Vector2>(485, new Vector2(1227,461)),
                        new Tuple<Int32, Vector2>(515, new Vector2(1172,307)),
                        new Tuple<Int32, Vector2>(525, new Vector2(1196,269)),
                        new Tuple<Int32, Vector2>(540, new Vector2(1273,266)),
                        new Tuple<Int32, Vector2>(570, new Vector2(1340,289)),
                        new Tuple<Int32, Vector2>(590, new Vector2(1368,336)),
                        new Tuple<Int32, Vector2>(660, new Vector2(1295,488)),
                        new Tuple<Int32, Vector2>(670, new Vector2(1295,513)),
                        new Tuple<Int32, Vector2>(700, new Vector2(1364,539)),
                        new Tuple<Int32, Vector2>(720, new Vector2(1422,533)),
                        new Tuple<Int32, Vector2>(830, new Vector2(1524,498)),
                        new Tuple<Int32, Vector2>(915, new Vector2(1538,416)),
                        new Tuple<Int32, Vector2>(970, new Vector2(1580,395)),
                        new Tuple<Int32, Vector2>(1050, new Vector2(1628,402)),
                    };
                // Waypoints at 210 and 215 are five points apart yet about 64 units apart on
                // screen, from (560,453) to (616,485), so the arrow moves fast through that
                // stretch.
                case Map.Map.MapType.DESERT:
                    return new List<Tuple<Int32, Vector2>>
                    {
                        new Tuple<Int32, Vector2>(0, new Vector2(248,406)),
                        new Tuple<Int32, Vector2>(60, new Vector2(306,422)),
                        new Tuple<Int32, Vector2>(100, new Vector2(334,458)),
                        new Tuple<Int32, Vector2>(125, new Vector2(344,522)),
                        new Tuple<Int32, Vector2>(135, new Vector2(391,545)),
                        new Tuple<Int32, Vector2>(160, new Vector2(439,535)),
                        new Tuple<Int32, Vector2>(170, new Vector2(487,516)),
                        new Tuple<Int32, Vector2>(190, new Vector2(512,472)),
                        new Tuple<Int32, Vector2>(210, new Vector2(560,453)),
                        new Tuple<Int32, Vector2>(215, new Vector2(616,485)),
                        new Tuple<Int32, Vector2>(235, new Vector2(647,549)),
                        new Tuple<Int32, Vector2>(245, new Vector2(688,564)),
                        new Tuple<Int32, Vector2>(250, new Vector2(743,567)),
                        new Tuple<Int32, Vector2>(260, new Vector2(827,537)),
                        new Tuple<Int32, Vector2>(270, new Vector2(847,494)),
                        new Tuple<Int32, Vector2>(285, new Vector2(801,404)),
                        new Tuple<Int32, Vector2>(295, new Vector2(841,377)),
                        new Tuple<Int32, Vector2>(300, new Vector2(906,376)),
                        new Tuple<Int32, Vector2>(330, new Vector2(986,395)),
                        new Tuple<Int32, Vector2>(340, new Vector2(997,431)),
                        new Tuple<Int32, Vector2>(360, new Vector2(927,566)),
                        new Tuple<Int32, Vector2>(370, new Vector2(956,585)),
                        new Tuple<Int32, Vector2>(380, new Vector2(1029,578)),
                        new Tuple<Int32, Vector2>(395, new Vector2(1148,570)),
                        new Tuple<Int32, Vector2>(405, new Vector2(1199,538)),
                        new Tuple<Int32, Vector2>(415, new Vector2(1215,461)),
                        new Tuple<Int32, Vector2>(435, new Vector2(1174,298)),
                        new Tuple<Int32, Vector2>(440, new Vector2(1204,258)),
                        new Tuple<Int32, Vector2>(450, new Vector2(1274,267)),
                        new Tuple<Int32, Vector2>(480, new Vector2(1354,307)),
                        new Tuple<Int32, Vector2>(490, new Vector2(1368,351)),
                        new Tuple<Int32, Vector2>(580, new Vector2(1289,495)),
                        new Tuple<Int32, Vector2>(590, new Vector2(1309,530)),
                        new Tuple<Int32, Vector2>(600, new Vector2(1329,528)),
                        new Tuple<Int32, Vector2>(620, new Vector2(1366,533)),
                        new Tuple<Int32, Vector2>(650, new Vector2(1421,529)),
                        new Tuple<Int32, Vector2>(700, new Vector2(1472,512)),
                        new Tuple<Int32, Vector2>(750, new Vector2(1530,485)),
                        new Tuple<Int32, Vector2>(850, new Vector2(1537,412)),
                        new Tuple<Int32, Vector2>(950, new Vector2(1629,396)),
                    };
                // This path starts higher up the background than the others, at (242,266), and
                // reaches its last waypoint at 1000.
                case Map.Map.MapType.SNOW:
                    return new List<Tuple<Int32, Vector2>>
                    {
                        new Tuple<Int32, Vector2>(0, new Vector2(242,266)),
                        new Tuple<Int32, Vector2>(60, new Vector2(328,276)),
                        new Tuple<Int32, Vector2>(100, new Vector2(351,332)),
                        new Tuple<Int32, Vector2>(120, new Vector2(263,454)),
                        new Tuple<Int32, Vector2>(140, new Vector2(351,481)),
                        new Tuple<Int32, Vector2>(150, new Vector2(422,477)),
                        new Tuple<Int32, Vector2>(160, new Vector2(473,492)),
                        new Tuple<Int32, Vector2>(170, new Vector2(489,583)),
                        new Tuple<Int32, Vector2>(190, new Vector2(605,595)),
                        new Tuple<Int32, Vector2>(200, new Vector2(712,583)),
                        new Tuple<Int32, Vector2>(210, new Vector2(730,459)),
                        new Tuple<Int32, Vector2>(220, new Vector2(662,385)),
                        new Tuple<Int32, Vector2>(230, new Vector2(745,319)),
                        new Tuple<Int32, Vector2>(240, new Vector2(827,363)),
                        new Tuple<Int32, Vector2>(250, new Vector2(842,449)),
                        new Tuple<Int32, Vector2>(260, new Vector2(808,541)),
                        new Tuple<Int32, Vector2>(270, new Vector2(828,596)),
                        new Tuple<Int32, Vector2>(280, new Vector2(907,592)),
                        new Tuple<Int32, Vector2>(300, new Vector2(1014,553)),
                        new Tuple<Int32, Vector2>(320, new Vector2(1020,487)),
                        new Tuple<Int32, Vector2>(330, new Vector2(982,445)),
                        new Tuple<Int32, Vector2>(360, new Vector2(928,381)),
                        new Tuple<Int32, Vector2>(380, new Vector2(1033,341)),
                        new Tuple<Int32, Vector2>(400, new Vector2(1114,359)),
                        new Tuple<Int32, Vector2>(420, new Vector2(1148,396)),
                        new Tuple<Int32, Vector2>(450, new Vector2(1134,470)),
                        new Tuple<Int32, Vector2>(480, new Vector2(1091,543)),
                        new Tuple<Int32, Vector2>(500, new Vector2(1125,604)),
                        new Tuple<Int32, Vector2>(520, new Vector2(1185,602)),
                        new Tuple<Int32, Vector2>(540, new Vector2(1257,580)),
                        new Tuple<Int32, Vector2>(580, new Vector2(1395,605)),
                        new Tuple<Int32, Vector2>(600, new Vector2(1444,553)),
                        new Tuple<Int32, Vector2>(620, new Vector2(1425,479)),
                        new Tuple<Int32, Vector2>(680, new Vector2(1304,343)),
                        new Tuple<Int32, Vector2>(700, new Vector2(1344,303)),
                        new Tuple<Int32, Vector2>(720, new Vector2(1450,288)),
                        new Tuple<Int32, Vector2>(770, new Vector2(1543,316)),
                        new Tuple<Int32, Vector2>(805, new Vector2(1613,371)),
                        new Tuple<Int32, Vector2>(830, new Vector2(1612,425)),
                        new Tuple<Int32, Vector2>(920, new Vector2(1499,560)),
                        new Tuple<Int32, Vector2>(940, new Vector2(1511,606)),
                        new Tuple<Int32, Vector2>(965, new Vector2(1563,609)),
                        new Tuple<Int32, Vector2>(1000, new Vector2(1628,598)),
                    };
                // The last waypoint score is 900, so in this table any score of 900 or more lands
                // on (1628,506).
                case Map.Map.MapType.WATER:
                    return new List<Tuple<Int32, Vector2>>
                    {
                        new Tuple<Int32, Vector2>(0, new Vector2(250,497)),
                        new Tuple<Int32, Vector2>(30, new Vector2(290,500)),
                        new Tuple<Int32, Vector2>(100, new Vector2(380,572)),
                        new Tuple<Int32, Vector2>(120, new Vector2(402,566)),
                        new Tuple<Int32, Vector2>(140, new Vector2(506,481)),
                        new Tuple<Int32, Vector2>(150, new Vector2(561,439)),
                        new Tuple<Int32, Vector2>(160, new Vector2(615,453)),
                        new Tuple<Int32, Vector2>(180, new Vector2(644,481)),
                        new Tuple<Int32, Vector2>(200, new Vector2(665,553)),
                        new Tuple<Int32, Vector2>(210, new Vector2(692,576)),
                        new Tuple<Int32, Vector2>(220, new Vector2(743,581)),
                        new Tuple<Int32, Vector2>(240, new Vector2(817,546)),
                        new Tuple<Int32, Vector2>(260, new Vector2(838,498)),
                        new Tuple<Int32, Vector2>(270, new Vector2(842,442)),
                        new Tuple<Int32, Vector2>(280, new Vector2(830,359)),
                        new Tuple<Int32, Vector2>(300, new Vector2(907,266)),
                        new Tuple<Int32, Vector2>(320, new Vector2(974,350)),
                        new Tuple<Int32, Vector2>(340, new Vector2(947,474)),
                        new Tuple<Int32, Vector2>(350, new Vector2(1029,508)),
                        new Tuple<Int32, Vector2>(360, new Vector2(1108,432)),
                        new Tuple<Int32, Vector2>(380, new Vector2(1215,486)),
                        new Tuple<Int32, Vector2>(390, new Vector2(1175,606)),
                        new Tuple<Int32, Vector2>(400, new Vector2(1273,642)),
                        new Tuple<Int32, Vector2>(430, new Vector2(1338,621)),
                        new Tuple<Int32, Vector2>(460, new Vector2(1368,571)),
                        new Tuple<Int32, Vector2>(470, new Vector2(1356,541)),
                        new Tuple<Int32, Vector2>(520, new Vector2(1293,419)),
                        new Tuple<Int32, Vector2>(540, new Vector2(1321,382)),
                        new Tuple<Int32, Vector2>(580, new Vector2(1373,373)),
                        new Tuple<Int32, Vector2>(600, new Vector2(1423,374)),
                        new Tuple<Int32, Vector2>(700, new Vector2(1522,412)),
                        new Tuple<Int32, Vector2>(780, new Vector2(1538,494)),
                        new Tuple<Int32, Vector2>(830, new Vector2(1576,513)),
                        new Tuple<Int32, Vector2>(900, new Vector2(1628,506)),
                    };
                // The last waypoint score is 900, and the 510 to 640 gap is the widest here,
                // moving the arrow from (1270,472) to (1276,363).
                case Map.Map.MapType.CAVEMAN:
                    return new List<Tuple<Int32, Vector2>>
                    {
                        new Tuple<Int32, Vector2>(0, new Vector2(253,413)),
                        new Tuple<Int32, Vector2>(60, new Vector2(306,430)),
                        new Tuple<Int32, Vector2>(90, new Vector2(373,420)),
                        new Tuple<Int32, Vector2>(120, new Vector2(407,474)),
                        new Tuple<Int32, Vector2>(140, new Vector2(447,511)),
                        new Tuple<Int32, Vector2>(170, new Vector2(534,488)),
                        new Tuple<Int32, Vector2>(190, new Vector2(566,427)),
                        new Tuple<Int32, Vector2>(220, new Vector2(541,346)),
                        new Tuple<Int32, Vector2>(230, new Vector2(555,315)),
                        new Tuple<Int32, Vector2>(240, new Vector2(624,311)),
                        new Tuple<Int32, Vector2>(260, new Vector2(651,379)),
                        new Tuple<Int32, Vector2>(270, new Vector2(676,428)),
                        new Tuple<Int32, Vector2>(290, new Vector2(733,441)),
                        new Tuple<Int32, Vector2>(300, new Vector2(789,465)),
                        new Tuple<Int32, Vector2>(310, new Vector2(799,512)),
                        new Tuple<Int32, Vector2>(320, new Vector2(814,543)),
                        new Tuple<Int32, Vector2>(330, new Vector2(838,576)),
                        new Tuple<Int32, Vector2>(340, new Vector2(883,581)),
                        new Tuple<Int32, Vector2>(360, new Vector2(951,590)),
                        new Tuple<Int32, Vector2>(380, new Vector2(1009,569)),
                        new Tuple<Int32, Vector2>(400, new Vector2(1049,521)),
                        new Tuple<Int32, Vector2>(420, new Vector2(1070,470)),
                        new Tuple<Int32, Vector2>(430, new Vector2(1129,535)),
                        new Tuple<Int32, Vector2>(440, new Vector2(1195,560)),
                        new Tuple<Int32, Vector2>(450, new Vector2(1250,524)),
                        new Tuple<Int32, Vector2>(510, new Vector2(1270,472)),
                        new Tuple<Int32, Vector2>(640, new Vector2(1276,363)),
                        new Tuple<Int32, Vector2>(700, new Vector2(1320,327)),
                        new Tuple<Int32, Vector2>(750, new Vector2(1391,314)),
                        new Tuple<Int32, Vector2>(800, new Vector2(1461,345)),
                        new Tuple<Int32, Vector2>(850, new Vector2(1534,364)),
                        new Tuple<Int32, Vector2>(900, new Vector2(1619,382)),

                    };
                // The waypoints at 130, 132, 134, 137 and 140 are close in score but far apart on
                // screen, so a few points move the arrow a long way: 130 to 132 goes from
                // (404,509) to (438,545).
                case Map.Map.MapType.IRISH:
                    return new List<Tuple<Int32, Vector2>>
                    {
                        new Tuple<Int32, Vector2>(0, new Vector2(233,409)),
                        new Tuple<Int32, Vector2>(60, new Vector2(313,411)),
                        new Tuple<Int32, Vector2>(90, new Vector2(343,391)),
                        new Tuple<Int32, Vector2>(120, new Vector2(377,380)),
                        new Tuple<Int32, Vector2>(125, new Vector2(412,408)),
                        new Tuple<Int32, Vector2>(130, new Vector2(404,509)),
                        new Tuple<Int32, Vector2>(132, new Vector2(438,545)),
                        new Tuple<Int32, Vector2>(134, new Vector2(491,548)),
                        new Tuple<Int32, Vector2>(137, new Vector2(521,519)),
                        new Tuple<Int32, Vector2>(140, new Vector2(534,489)),
                        new Tuple<Int32, Vector2>(152, new Vector2(533,366)),
                        new Tuple<Int32, Vector2>(157, new Vector2(568,319)),
                        new Tuple<Int32, Vector2>(160, new Vector2(604,315)),
                        new Tuple<Int32, Vector2>(168, new Vector2(648,333)),
                        new Tuple<Int32, Vector2>(177, new Vector2(668,375)),
                        new Tuple<Int32, Vector2>(185, new Vector2(654,439)),
                        new Tuple<Int32, Vector2>(200, new Vector2(611,531)),
                        new Tuple<Int32, Vector2>(208, new Vector2(624,578)),
                        new Tuple<Int32, Vector2>(217, new Vector2(676,591)),
                        new Tuple<Int32, Vector2>(226, new Vector2(737,574)),
                        new Tuple<Int32, Vector2>(235, new Vector2(767,521)),
                        new Tuple<Int32, Vector2>(250, new Vector2(763,411)),
                        new Tuple<Int32, Vector2>(270, new Vector2(787,373)),
                        new Tuple<Int32, Vector2>(300, new Vector2(851,348)),
                        new Tuple<Int32, Vector2>(330, new Vector2(912,371)),
                        new Tuple<Int32, Vector2>(360, new Vector2(954,405)),
                        new Tuple<Int32, Vector2>(400, new Vector2(1051,361)),
                        new Tuple<Int32, Vector2>(420, new Vector2(1109,391)),
                        new Tuple<Int32, Vector2>(445, new Vector2(1123,449)),
                        new Tuple<Int32, Vector2>(460, new Vector2(1108,486)),
                        new Tuple<Int32, Vector2>(478, new Vector2(1069,535)),
                        new Tuple<Int32, Vector2>(495, new Vector2(1078,584)),
                        new Tuple<Int32, Vector2>(510, new Vector2(1123,609)),
                        new Tuple<Int32, Vector2>(550, new Vector2(1186,581)),
                        new Tuple<Int32, Vector2>(580, new Vector2(1243,511)),
                        new Tuple<Int32, Vector2>(640, new Vector2(1328,485)),
                        new Tuple<Int32, Vector2>(700, new Vector2(1404,510)),
                        new Tuple<Int32, Vector2>(730, new Vector2(1444,510)),
                        new Tuple<Int32, Vector2>(750, new Vector2(1466,496)),
                        new Tuple<Int32, Vector2>(830, new Vector2(1511,430)),
                        new Tuple<Int32, Vector2>(880, new Vector2(1536,383)),
                        new Tuple<Int32, Vector2>(920, new Vector2(1567,371)),
                        new Tuple<Int32, Vector2>(1000, new Vector2(1617,376)),
                    };
                // Ends at 950, so any score of 950 or more lands on the final point (1614,389).
                case Map.Map.MapType.ASIAN:
                    return new List<Tuple<Int32, Vector2>>
                    {
                        new Tuple<Int32, Vector2>(0, new Vector2(236,411)),
                        new Tuple<Int32, Vector2>(40, new Vector2(309,421)),
                        new Tuple<Int32, Vector2>(80, new Vector2(364,460)),
                        new Tuple<Int32, Vector2>(100, new Vector2(409,464)),
                        new Tuple<Int32, Vector2>(115, new Vector2(484,415)),
                        new Tuple<Int32, Vector2>(125, new Vector2(512,348)),
                        new Tuple<Int32, Vector2>(130, new Vector2(556,328)),
                        new Tuple<Int32, Vector2>(140, new Vector2(593,346)),
                        new Tuple<Int32, Vector2>(150, new Vector2(608,384)),
                        new Tuple<Int32, Vector2>(210, new Vector2(567,489)),
                        new Tuple<Int32, Vector2>(220, new Vector2(571,520)),
                        new Tuple<Int32, Vector2>(225, new Vector2(598,553)),
                        new Tuple<Int32, Vector2>(230, new Vector2(669,541)),
                        new Tuple<Int32, Vector2>(235, new Vector2(696,509)),
                        new Tuple<Int32, Vector2>(245, new Vector2(667,408)),
                        new Tuple<Int32, Vector2>(250, new Vector2(694,355)),
                        new Tuple<Int32, Vector2>(253, new Vector2(739,348)),
                        new Tuple<Int32, Vector2>(260, new Vector2(787,394)),
                        new Tuple<Int32, Vector2>(265, new Vector2(836,380)),
                        new Tuple<Int32, Vector2>(272, new Vector2(873,326)),
                        new Tuple<Int32, Vector2>(276, new Vector2(907,309)),
                        new Tuple<Int32, Vector2>(280, new Vector2(941,330)),
                        new Tuple<Int32, Vector2>(315, new Vector2(971,420)),
                        new Tuple<Int32, Vector2>(330, new Vector2(1012,438)),
                        new Tuple<Int32, Vector2>(350, new Vector2(1054,423)),
                        new Tuple<Int32, Vector2>(395, new Vector2(1133,389)),
                        new Tuple<Int32, Vector2>(415, new Vector2(1179,406)),
                        new Tuple<Int32, Vector2>(435, new Vector2(1203,434)),
                        new Tuple<Int32, Vector2>(460, new Vector2(1207,473)),
                        new Tuple<Int32, Vector2>(530, new Vector2(1224,543)),
                        new Tuple<Int32, Vector2>(590, new Vector2(1287,539)),
                        new Tuple<Int32, Vector2>(640, new Vector2(1293,441)),
                        new Tuple<Int32, Vector2>(680, new Vector2(1328,409)),
                        new Tuple<Int32, Vector2>(720, new Vector2(1369,406)),
                        new Tuple<Int32, Vector2>(760, new Vector2(1391,425)),
                        new Tuple<Int32, Vector2>(790, new Vector2(1412,456)),
                        new Tuple<Int32, Vector2>(805, new Vector2(1431,525)),
                        new Tuple<Int32, Vector2>(820, new Vector2(1463,543)),
                        new Tuple<Int32, Vector2>(850, new Vector2(1518,508)),
                        new Tuple<Int32, Vector2>(920, new Vector2(1569,406)),
                        new Tuple<Int32, Vector2>(950, new Vector2(1614,389)),
                    };

                // Ends at 1000, with steps as small as 3 to 8 points in its middle section.
                case Map.Map.MapType.SPACE:
                    return new List<Tuple<Int32, Vector2>>
                    {
                        new Tuple<Int32, Vector2>(0, new Vector2(222,405)),
                        new Tuple<Int32, Vector2>(35, new Vector2(286,398)),
                        new Tuple<Int32, Vector2>(55, new Vector2(329,421)),
                        new Tuple<Int32, Vector2>(90, new Vector2(353,493)),
                        new Tuple<Int32, Vector2>(110, new Vector2(399,521)),
                        new Tuple<Int32, Vector2>(130, new Vector2(496,538)),
                        new Tuple<Int32, Vector2>(140, new Vector2(539,535)),
                        new Tuple<Int32, Vector2>(160, new Vector2(564,502)),
                        new Tuple<Int32, Vector2>(165, new Vector2(554,449)),
                        new Tuple<Int32, Vector2>(185, new Vector2(497,328)),
                        new Tuple<Int32, Vector2>(200, new Vector2(595,265)),
                        new Tuple<Int32, Vector2>(207, new Vector2(668,268)),
                        new Tuple<Int32, Vector2>(210, new Vector2(688,297)),
                        new Tuple<Int32, Vector2>(217, new Vector2(676,365)),
                        new Tuple<Int32, Vector2>(226, new Vector2(644,445)),
                        new Tuple<Int32, Vector2>(233, new Vector2(657,520)),
                        new Tuple<Int32, Vector2>(240, new Vector2(703,554)),
                        new Tuple<Int32, Vector2>(246, new Vector2(746,503)),
                        new Tuple<Int32, Vector2>(255, new Vector2(775,410)),
                        new Tuple<Int32, Vector2>(260, new Vector2(838,398)),
                        new Tuple<Int32, Vector2>(272, new Vector2(903,417)),
                        new Tuple<Int32, Vector2>(280, new Vector2(920,450)),
                        new Tuple<Int32, Vector2>(305, new Vector2(888,570)),
                        new Tuple<Int32, Vector2>(315, new Vector2(911,625)),
                        new Tuple<Int32, Vector2>(320, new Vector2(957,644)),
                        new Tuple<Int32, Vector2>(332, new Vector2(1036,638)),
                        new Tuple<Int32, Vector2>(339, new Vector2(1045,588)),
                        new Tuple<Int32, Vector2>(351, new Vector2(1029,521)),
                        new Tuple<Int32, Vector2>(369, new Vector2(1026,402)),
                        new Tuple<Int32, Vector2>(382, new Vector2(1073,330)),
                        new Tuple<Int32, Vector2>(390, new Vector2(1123,319)),
                        new Tuple<Int32, Vector2>(422, new Vector2(1183,337)),
                        new Tuple<Int32, Vector2>(487, new Vector2(1238,454)),
                        new Tuple<Int32, Vector2>(520, new Vector2(1302,461)),
                        new Tuple<Int32, Vector2>(580, new Vector2(1356,440)),
                        new Tuple<Int32, Vector2>(690, new Vector2(1389,365)),
                        new Tuple<Int32, Vector2>(750, new Vector2(1461,334)),
                        new Tuple<Int32, Vector2>(820, new Vector2(1513,357)),
                        new Tuple<Int32, Vector2>(930, new Vector2(1564,408)),
                        new Tuple<Int32, Vector2>(1000, new Vector2(1614,408)),
                    };
            }
            // Reached only for a type with no table. UpdateArrow needs a non-null list from this
            // method.
            return null;
        }

        /// <summary>
        /// Returns nine points for each known type, relative to the same anchor as the waypoint
        /// tables; the constructor places target i at point i. The points sit near waypoints of the
        /// same type's path, for example ORIGINAL's (328,517) beside the score-100 waypoint
        /// (328,522). Unlike GetMapPositions, an unknown type throws instead of returning null.
        /// </summary>
        public List<Vector2> GetTargetPositions(Map.Map.MapType type)
        {
            switch (type)
            {
                case Map.Map.MapType.ORIGINAL:
                    return new List<Vector2>
                    {
                        new Vector2(328,517),
                        new Vector2(479,362),
                        new Vector2(602,589),
                        new Vector2(746,318),
                        new Vector2(907,588),
                        new Vector2(1035,339),
                        new Vector2(1256,580),
                        new Vector2(1447,285),
                        new Vector2(1629,599),
                    };
                case Map.Map.MapType.FOREST:
                    return new List<Vector2>
                    {
                        new Vector2(379,341),
                        new Vector2(513,442),
                        new Vector2(670,354),
                        new Vector2(841,439),
                        new Vector2(907,642),
                        new Vector2(1026,401),
                        new Vector2(1269,267),
                        new Vector2(1422,529),
                        new Vector2(1627,402),
                    };
                case Map.Map.MapType.SNOW:
                    return new List<Vector2>
                    {
                        new Vector2(351,334),
                        new Vector2(420,482),
                        new Vector2(603,591),
                        new Vector2(741,319),
                        new Vector2(904,591),
                        new Vector2(1036,346),
                        new Vector2(1252,584),
                        new Vector2(1449,287),
                        new Vector2(1628,596),
                    };
                case Map.Map.MapType.SPACE:
                    return new List<Vector2>
                    {
                        new Vector2(353,492),
                        new Vector2(563,500),
                        new Vector2(593,265),
                        new Vector2(838,398),
                        new Vector2(958,637),
                        new Vector2(1123,320),
                        new Vector2(1301,461),
                        new Vector2(1462,334),
                        new Vector2(1614,406),
                    };
                case Map.Map.MapType.WATER:
                    return new List<Vector2>
                    {
                        new Vector2(402,566),
                        new Vector2(563,438),
                        new Vector2(743,580),
                        new Vector2(842,443),
                        new Vector2(906,266),
                        new Vector2(1027,508),
                        new Vector2(1273,642),
                        new Vector2(1422,375),
                        new Vector2(1629,508),
                    };
                case Map.Map.MapType.CAVEMAN:
                    return new List<Vector2>
                    {
                        new Vector2(373,420),
                        new Vector2(534,483),
                        new Vector2(624,311),
                        new Vector2(733,441),
                        new Vector2(883,581),
                        new Vector2(1070,470),
                        new Vector2(1250,524),
                        new Vector2(1320,327),
                        new Vector2(1619,382),
                    };
                case Map.Map.MapType.IRISH:
                    return new List<Vector2>
                    {
                        new Vector2(377,390),
                        new Vector2(534,485),
                        new Vector2(607,320),
                        new Vector2(771,418),
                        new Vector2(954,395),
                        new Vector2(1105,488),
                        new Vector2(1247,521),
                        new Vector2(1466,496),
                        new Vector2(1617,376),
                    };
                case Map.Map.MapType.ASIAN:
                    return new List<Vector2>
                    {
                        new Vector2(409,464),
                        new Vector2(556,335),
                        new Vector2(571,520),
                        new Vector2(694,365),
                        new Vector2(936,335),
                        new Vector2(1054,424),
                        new Vector2(1203,470),
                        new Vector2(1388,430),
                        new Vector2(1614,394),
                    };
                case Map.Map.MapType.DESERT:
                    return new List<Vector2>
                    {
                        new Vector2(333,460),
                        new Vector2(440,536),
                        new Vector2(560,454),
                        new Vector2(744,569),
                        new Vector2(905,375),
                        new Vector2(1028,578),
                        new Vector2(1273,262),
                        new Vector2(1422,527),
                        new Vector2(1629,396),
                    };
                // Any type missing above ends here, and so does the constructor, which calls this
                // method for its targets.
                default:
                    throw new ArgumentException(@"MapType given for getting the target positions is incorrect!");
            }
        }

        /// <summary>
        /// Replaces the scroll's content with a new FruitSelectContent of the FRUIT_SELECT type,
        /// titled from the language table, after playing the button sound.
        /// </summary>
        public void OnCustomFruitRelease(Button btn)
        {
            // Both handlers act only when the button is not OFF and the scroll reports it is
            // holding, so a press during a transition does nothing.
            if (btn.State != Button.ButtonState.OFF && Game.ScrollInstance.IsHolding())
            {
                AudioManager.PlayAudio("Button-Other");
                // The current content is handed over to the scroll here; this object does not
                // dispose itself.
                Game.ScrollInstance.InitialiseInstance(Scroll.ScrollType.FRUIT_SELECT, new FruitSelectContent(LanguageManager.GetString("CharacterTitle"), false));
            }
        }

        /// <summary>
        /// Starts a 500 ms Fader into the world map state, then turns off the scroll's buttons and
        /// the gyro while that fade runs.
        /// </summary>
        public void OnCustomMapRelease(Button btn)
        {
            if (btn.State != Button.ButtonState.OFF && Game.ScrollInstance.IsHolding())
            {
                AudioManager.PlayAudio("Button-Other");
                // GameStateService.StartState receives the Fader as the new state, with
                // Game.GsWorldMap as the state it leads to.
                GameStateService.StartState(new Fader(null, Game.GsWorldMap, TimeSpan.FromMilliseconds(500.0f)));
                Game.ScrollInstance.EnableButtons(false);
                Game.GyroEnabled = false;
            }
        }

        /// <summary>
        /// Only the change into the idle state is handled here. Leaving idle does not set the
        /// buttons back to OFF.
        /// </summary>
        public void OnNewState(object data)
        {
            // The event data is cast to the state class, not to the GameState alias at the top of
            // the file, which names the event set. States are matched by StateName, so any state
            // object that shares the idle name counts.
            if (Game.GsIdle.StateName == ((Kraken.Core.GameLogic.States.GameState)data).StateName)
            {
                _CustomMapBtn.State = Button.ButtonState.INACTIVE;
                _CustomFruitBtn.State = Button.ButtonState.INACTIVE;
            }
        }

        /// <summary>
        /// Forwards one clip rectangle to the arrow, both buttons and every target; the buttons
        /// take it as a Vector4 packed as (x, y, width, height). Debug lines are not clipped.
        /// </summary>
        public override void SetClipper(int x, int y, int width, int height)
        {
            base.SetClipper(x, y, width, height);
            _Arrow.SetClipperBounds(x, y, width, height);
            _CustomFruitBtn.ClipperBounds = new Vector4(x, y, width, height);
            _CustomMapBtn.ClipperBounds = new Vector4(x, y, width, height);

            foreach (TargetSprite t in _TargetSprites)
            {
                t.SetClipperBounds(x, y, width, height);
            }
        }

        /// <summary>
        /// Bobs the arrow. Velocity grows by DECEL_RATE per second and the Y offset moves by
        /// velocity times elapsed time. When the next step would reach _ArrowPosition.Y while
        /// moving positively, the velocity is reset to ARROW_MAX_VELOCITY and the arrow does not
        /// move that frame, so it turns back just short of the rest line.
        /// </summary>
        public override void Update(TimeSpan timeSinceUpdate)
        {
            base.Update(timeSinceUpdate);

            // At 60 frames per second, dt ≈ 0.0167 s. After a kick the arrow moves about -3.3
            // units on the next frame and the velocity rises by about 4.8 each frame, so it stops
            // after about 41 frames roughly 69 units out and returns over a similar count.
            if (_Arrow.YOffset + _CurrentArrowVelocity * (float)timeSinceUpdate.TotalSeconds >= _ArrowPosition.Y
                && _CurrentArrowVelocity > 0)
            {
                // The kick replaces the velocity outright, however long the frame was.
                _CurrentArrowVelocity = ARROW_MAX_VELOCITY;
            }
            else
            {
                _CurrentArrowVelocity += (float)(DECEL_RATE * timeSinceUpdate.TotalSeconds);
                _Arrow.YOffset += _CurrentArrowVelocity * (float)timeSinceUpdate.TotalSeconds;
            }
        }

        /// <summary>
        /// Maps a score to a point on the Game.MapType path by linear interpolation between the two
        /// waypoints whose scores bracket it. That point becomes both the arrow's offset and the
        /// rest position Update bobs around.
        /// </summary>
        public void UpdateArrow(int score)
        {
            List<Tuple<Int32, Vector2>> positions = GetMapPositions(Game.MapType);
            var scoreTresholds = new List<Tuple<int, int>>();
            foreach (Tuple<int, int> t in Game.GameModel.GetScoreThresholds())
            {
                scoreTresholds.Add(t);
            }

            // Clamps to the last threshold's Item1, so any higher score shows the arrow at that
            // threshold's point. An empty threshold list throws on this index.
            var actualScore = Math.Min(score, scoreTresholds[scoreTresholds.Count - 1].Item1);

            int startIndex = 0;
            int endIndex = 0;
            // Looks for i where positions[i].Item1 ≤ actualScore < positions[i + 1].Item1. If none
            // matches before the last entry, the final pass sets both indices to the last
            // waypoint, so scores at or above the last waypoint score, and also scores below 0,
            // land on the last point.
            for (int i = 0; i < positions.Count; i++)
            {
                if ((i + 1) < positions.Count)
                {
                    if (actualScore >= positions[i].Item1 && actualScore < positions[i + 1].Item1)
                    {
                        startIndex = i;
                        endIndex = i + 1;
                        break;
                    }
                }
                else
                {
                    startIndex = i;
                    endIndex = i;
                    break;
                }
            }

            // Example on ORIGINAL with score 110: the bracket is 100 at (328,522) and 120 at
            // (428,484), so the interval is 20, the fraction is 10 / 20 = 0.5, and the point is
            // (328,522) + 0.5 × (100,-38) = (378,503).
            Vector2 lerpNormal = (positions[endIndex].Item2 - positions[startIndex].Item2);
            // Held as a double so the division below is not integer division.
            double scoreInterval = positions[endIndex].Item1 - positions[startIndex].Item1;
            var scoreDiff = (float)((actualScore - positions[startIndex].Item1) / scoreInterval);
            // When both indices are the last waypoint and the score equals its score, the division
            // is 0 / 0. The resulting NaN is replaced with 0 so the arrow sits exactly on that
            // waypoint.
            if (float.IsNaN(scoreDiff))
            {
                scoreDiff = 0;
            }
            // SetOffset moves the arrow at once. The velocity is not reset, so Update carries on
            // its current bob around the new Y.
            _ArrowPosition = positions[startIndex].Item2 + scoreDiff * lerpNormal;
            _Arrow.SetOffset(_ArrowPosition);
            _Score = score;
        }

        #endregion
    }
}
