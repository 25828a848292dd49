using CS.Core.GameClasses.Objects.Areas;
using CS.Core.GameClasses.Objects.Map;
using Kraken.Core;
using Kraken.Core.Graphics;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using System;

namespace CS.Core.GameClasses.Objects.WorldMap
{
    /// <summary>
    /// Single node on the world map.
    /// </summary>
    public class WorldMapNode : GameObject
    {
        /// <summary>
        /// Sprite that sits over the map graphic when drawn.
        /// </summary>
        private readonly Sprite _ForegroundSprite;

        /// <summary>
        /// Background sprite of the map.
        /// </summary>
        private readonly Sprite _BackgroundSprite;
        
        /// <summary>
        /// Level number printed to lock.
        /// </summary>
        private readonly TextPrinter _LevelText;

        /// <summary>
        /// Lock graphic.
        /// </summary>
        private readonly Sprite _Lock;

        /// <summary>
        /// Button to touch to select this map.
        /// </summary>
        private readonly Button _MapBtn;

        /// <summary>
        /// Colourful Graphic of the map.
        /// </summary>
        private readonly Sprite _WorldMap;

        /// <summary>
        /// Offset location of graphics when centred on screen.
        /// </summary>
        public readonly float OriginalX;

        /// <summary>
        /// Class to control the ambient effects in this particular world.
        /// </summary>
        private AmbientController _Controller;

        /// <summary>
        /// Width of the Node on screen.
        /// </summary>
        public float Width => _BackgroundSprite?.Width ?? 0f;

        /// <summary>
        /// Constructor.
        /// </summary>
        public WorldMapNode(Map.Map.MapType type, int level, Sprite worldMap, Sprite backgroundSprite, Sprite foregroundSprite, Button mapBtn, float originalX)
            : base(true, false)
        {
            _BackgroundSprite = backgroundSprite;
            AddSprite(backgroundSprite);

            _ForegroundSprite = foregroundSprite;
            AddSprite(_ForegroundSprite);

            _WorldMap = worldMap;
            AddSprite(_WorldMap);

            Type = type;
            Level = level;

            OriginalX = originalX;
            
            // The padlock sits 132 units below the artwork's vertical offset and inherits its
            // anchor, so it moves with the map.
            _Lock = new Sprite(LayoutOrders.GetZValue("WorldMapLock"), "Graphics/WorldMap/LOBBY_LOCK.png", 0f, 0f, true)
            {
                ParentAnchor = worldMap.ParentAnchor,
                YOffset = 132 + worldMap.YOffset,
                Visible = true
            };
            // Centre the padlock horizontally over the map artwork, then shift by the artwork's
            // own offset so both share the same anchor space.
            _Lock.XOffset = _WorldMap.Width / 2f - (_Lock.Width / 2) + worldMap.XOffset;
            AddSprite(_Lock);

            // The level number is placed 130 units below the padlock top and centred on the
            // padlock's midpoint, so it reads as printed on the lock.
            _LevelText = new TextPrinter(LayoutOrders.GetZValue("WorldMapLockText"), "Graphics/Fonts/OutlinedFont", null)
            {
                ParentAnchor = worldMap.ParentAnchor,
                YOffset = _Lock.YOffset + 130,
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                XOffset = _Lock.XOffset + (_Lock.Width / 2f),
                Scale = 1.3f,
                Text = level.ToString(),
                Visible = true
            };

            AddSprite(_LevelText);

            _MapBtn = mapBtn;

            // Every node starts locked; the caller must call Unlock for it to become selectable or
            // get an ambient effect.
            IsLocked = true;
        }

        /// <summary>
        /// Lock status of this map.
        /// </summary>
        public bool IsLocked { get; private set; }

        /// <summary>
        /// Level needed to unlock this map.
        /// </summary>
        public int Level { get; private set; }

        /// <summary>
        /// Type of tileset this map is.
        /// </summary>
        public Map.Map.MapType Type { get; }

        /// <summary>
        /// Check existing visibility.
        /// </summary>
        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;

                // Only showing re-evaluates the padlock, so an unlocked node never reveals its
                // lock when made visible; hiding leaves the padlock's flag untouched.
                if (value)
                {
                    _Lock.Visible = IsLocked;
                }
            }
        }

        /// <summary>
        /// Check button object to see if it matches the one used here.
        /// </summary>
        /// <param name="btn">Button instance to check against.</param>
        /// <returns>True if the buttons share the same names.</returns>
        public bool CheckButton(Button btn)
        {
            // Buttons are matched by name rather than by reference, so two distinct buttons
            // sharing a name both match.
            return btn.Name == _MapBtn.Name;
        }

        /// <summary>
        /// Deselect this button and map.
        /// </summary>
        public void DeSelect()
        {
            // Locked nodes ignore selection changes, keeping their current colour and button
            // state.
            if (IsLocked)
            {
                return;
            }
            // Deselected maps are drawn at half brightness; Select restores full white.
            _WorldMap.Colour = new Colour(0.5f, 0.5f, 0.5f);
            _MapBtn.State = Button.ButtonState.OFF;
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        public override void Dispose()
        {
            // The button passed in is disposed here, so this node owns it after construction.
            base.Dispose();
            _MapBtn.Dispose();
            _Controller?.Dispose();
            _Controller = null;
        }

        /// <summary>
        /// Get the X parameter of the world map graphic including any applied offset.
        /// </summary>
        /// <returns>X offset for setting pan extremeties.</returns>
        public float GetCurrentX()
        {
            // Returns the horizontal centre of the artwork, e.g. X 100 with width 400 gives 300.
            return _WorldMap.X + _WorldMap.Width/2f;
        }

        /// <summary>
        /// Lock this map from being selected by the user.
        /// </summary>
        public void Lock()
        {
            IsLocked = true;
            _Lock.Visible = true;
            _LevelText.Visible = true;
            // Locking tears down the ambient effect; a later Unlock builds a new one.
            _Controller?.Dispose();
            _Controller = null;
        }

        /// <summary>
        /// Select this Node.
        /// </summary>
        public void Select()
        {
            if (IsLocked)
            {
                return;
            }

            _WorldMap.Colour = Colour.White;
            _MapBtn.State = Button.ButtonState.ON;
        }

        /// <summary>
        /// Unlock this map to allow the used to select it.
        /// </summary>
        public void Unlock()
        {
            IsLocked = false;
            _Lock.Visible = false;
            _LevelText.Visible = false;

            // A controller already exists, so repeated Unlock calls do not create duplicate
            // ambient effects.
            if (_Controller != null)
            {
                return;
            }

            switch (Type)
            {
                case Map.Map.MapType.WATER:
                    _Controller = new WaterNodeController(new Rect(_WorldMap.X, _WorldMap.Y, _WorldMap.Width, _WorldMap.Height))
                    {
                        ParentAnchor = _WorldMap.ParentAnchor
                    };
                    break;

                case Map.Map.MapType.SNOW:
                    _Controller = new SnowNodeController(new Rect(_WorldMap.X, _WorldMap.Y, _WorldMap.Width, _WorldMap.Height),
                                                                _WorldMap.ParentAnchor);
                    break;

                case Map.Map.MapType.SPACE:
                    _Controller = new SpaceNodeController(new Rect(_WorldMap.X, _WorldMap.Y, _WorldMap.Width, _WorldMap.Height),
                                                                    _WorldMap.ParentAnchor, -200);
                    break;

                case Map.Map.MapType.DESERT:
                    _Controller = new DesertNodeController(new Rect(_WorldMap.X, _WorldMap.Y, _WorldMap.Width, _WorldMap.Height),
                                                                _WorldMap.ParentAnchor);
                    break;

                case Map.Map.MapType.FOREST:
                    _Controller = new ForestNodeController(_WorldMap.ParentAnchor);
                    break;

                case Map.Map.MapType.CAVEMAN:
                    _Controller = new CavemanNodeController(new Rect(_WorldMap.X, _WorldMap.Y, _WorldMap.Width, _WorldMap.Height),
                                                                    _WorldMap.ParentAnchor);
                    break;

                case Map.Map.MapType.IRISH:
                    // Irish and Asian controllers take a rectangle relative to the anchor,
                    // spanning half the width either side and the full height above it, instead of
                    // the artwork's absolute position.
                    _Controller = new IrishNodeController(new Rect(-_WorldMap.Width / 2f, -_WorldMap.Height, _WorldMap.Width, _WorldMap.Height),
                        _WorldMap.ParentAnchor);
                    break;

                case Map.Map.MapType.ASIAN:
                    _Controller = new AsianNodeController(new Rect(-_WorldMap.Width / 2f, -_WorldMap.Height, _WorldMap.Width, _WorldMap.Height),
                        _WorldMap.ParentAnchor);
                    break;

                // These types have no ambient effect, so the controller stays null.
                case Map.Map.MapType.ORIGINAL:
                case Map.Map.MapType.NUM_TYPES:
                    break;

                // Any map type not listed above is rejected rather than silently left without an
                // effect.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Update this node
        /// </summary>
        /// <param name="timeSinceLastUpdate">Time since last update.</param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        /// <summary>
        /// Update x pos of the foreground sprite.
        /// </summary>
        /// <param name="newOffset">Amount to move the node by.</param>
        public void UpdateOffset(float newOffset)
        {
            // The foreground moves at a fifth of the pan amount, e.g. a pan of 50 shifts it by 10,
            // giving a parallax depth.
            _ForegroundSprite.XOffset += (newOffset * 0.2f);
        }
    }
}
