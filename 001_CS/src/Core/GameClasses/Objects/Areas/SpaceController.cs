namespace CS.Core.GameClasses.Objects.Areas
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CS.Core.GameClasses.Objects.WorldMap;

    using Kraken.Core;
    using Kraken.Core.Assets;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Graphics;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Layout;

    using OpenTK;

    /// <summary>
    /// The space controller.
    /// </summary>
    internal class SpaceController : AmbientController
    {
        /// <summary>
        /// The random instance used to spawn UFOs.
        /// </summary>
        private static readonly Random _RNG = new Random();

        /// <summary>
        /// The bees ufo list.
        /// </summary>
        private readonly List<Ufo> _ActiveUfo = new List<Ufo>();

        /// <summary>
        /// The bees ufo.
        /// </summary>
        private TimeSpan _BeesUfo = TimeSpan.FromSeconds(5);

        /// <summary>
        /// The last ufo.
        /// </summary>
        private TimeSpan _LastUfo = TimeSpan.Zero;

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            _ActiveUfo.ForEach(b => b.Dispose());
            _ActiveUfo.Clear();
            base.Dispose();
        }

        /// <summary>
        /// The initializing function for space.
        /// </summary>
        public override void Init()
        {
        }

        /// <summary>
        /// The update function for space.
        /// </summary>
        /// <param name="timeSinceLastUpdate">
        /// The time since last update.
        /// </param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (Game.TurboActive || !Enabled)
            {
                _ActiveUfo.RemoveAll(b => b.IsDisposed());
                return;
            }

            _LastUfo += timeSinceLastUpdate;

            // Only one UFO can spawn per update, and any leftover time carries over. The first UFO
            // appears after 5 s, and each later gap is a whole 2 to 7 seconds.
            if (_LastUfo > _BeesUfo)
            {
                _LastUfo -= _BeesUfo;
                _BeesUfo = TimeSpan.FromSeconds(_RNG.Next(2, 8));


                // The local name is misleading: this value is passed as lockBelow, so it is true
                // about 80% of the time and those UFOs go below the reels.
                var aboveReel = (float)_RNG.NextDouble() >= .2;
                _ActiveUfo.Add(new Ufo(_RNG.NextDouble() > 0.5, aboveReel));
            }

            _ActiveUfo.RemoveAll(b => b.IsDisposed());
        }

        /// <summary>
        /// Defines a game object that represents UFOs containing a laser beam.
        /// </summary>
        internal class Ufo : GameObject
        {
            /// <summary>
            /// Defines the number of animation frames.
            /// </summary>
            private const int FRAME_COUNT = 6;

            /// <summary>
            /// Defines the movement speed of a UFO.
            /// </summary>
            private const float TARGET_SPEED = 400f;

            /// <summary>
            /// Defines the default format string for combining a file name.
            /// </summary>
            private const string TEXTURE_STRING = "Graphics/GameWide/AmbientEffects/BG_UFO_{0}.png";

            /// <summary>
            /// Defines the default format string for combining a file name.
            /// </summary>
            private const string TEXTURE_STRING2 = "Graphics/MapSpace/BG_UFO_{0}B.png";

            /// <summary>
            /// Defines the global <see cref="Random"/> instance.
            /// </summary>
            private static readonly Random _RNG = new Random();

            /// <summary>
            /// Defines whether or not the UFO is above the reel.
            /// </summary>
            private readonly bool _AboveReel = true;

            /// <summary>
            /// Defines the scaling of the UFO.
            /// </summary>
            private readonly float _Scale;

            /// <summary>
            /// Defines the interval between frame changes.
            /// </summary>
            private readonly TimeSpan _FameChangeInterval = TimeSpan.FromMilliseconds(60.0);

            /// <summary>
            /// Defines the laser offset.
            /// </summary>
            private readonly Vector2 _LaserOffset = new Vector2(110, 49);

            /// <summary>
            /// Defines the list of active lasers.
            /// </summary>
            private readonly List<SpaceNodeController.Laser> _Lasers = new List<SpaceNodeController.Laser>();

            /// <summary>
            /// Defines the speed modifier of the UFO.
            /// </summary>
            private readonly float _SpeedModifier;

            /// <summary>
            /// Defines the starting y-position.
            /// </summary>
            private readonly float _StartingY;

            /// <summary>
            /// Defines whether the movement pattern should be a sinus curve or a cosinus curve.
            /// </summary>
            private readonly bool _UsesSin;

            /// <summary>
            /// Defines the variance in y-position during the movement.
            /// </summary>
            private readonly float _YVariance;

            /// <summary>
            /// Defines the current animation frame index.
            /// </summary>
            private int _Frame;

            /// <summary>
            /// Defines the time remaining until the next <see cref="SpaceNodeController.Laser"/> is shot.
            /// </summary>
            private double _LaserTime;

            /// <summary>
            /// Defines the current position of the UFO.
            /// </summary>
            private Vector2 _Position;

            /// <summary>
            /// Defines the actual screen position and measures.
            /// </summary>
            private Vector2 _ScreenOffset;

            /// <summary>
            /// Defines the <see cref="Sprite"/> representing the UFO.
            /// </summary>
            private Sprite _Sprite;

            /// <summary>
            /// Defines the y-movement step to apply for the visual "swinging" movement.
            /// </summary>
            private float _YStep;

            /// <summary>
            /// Defines the movement speed.
            /// </summary>
            private float _MovementSpeed;

            /// <summary>
            /// Defines the span of time between salvoes of <see cref="SpaceNodeController.Laser"/>.
            /// </summary>
            private TimeSpan _TimeSinceLaser = TimeSpan.Zero;

            /// <summary>
            /// Defines the time sinc the last frame change.
            /// </summary>
            private TimeSpan _TimeSinceLastFrameChange = TimeSpan.Zero;

            /// <summary>
            /// Initializes a new instance of the <see cref="Ufo"/> class.
            /// </summary>
            /// <param name="movesLeft">
            /// Indicates whether it moves left.
            /// </param>
            /// <param name="lockBelow">
            /// Indicates whether the background is locked below the ambient effect.
            /// </param>
            public Ufo(bool movesLeft, bool lockBelow = false)
                : base(true)
            {
                var window = GraphicsManager.GetWindow(0);
                _ScreenOffset = GraphicsManager.GetWindow(0).GetCanvasOffset();
                // UFOs spawn 250 to 400 units left of the canvas. UFOs moving left are moved to X
                // 2000 to 2299 further down.
                _Position = new Vector2(_RNG.Next(-400, -250), _RNG.Next(100, 700)) + _ScreenOffset;
                _StartingY = _Position.Y;

                _SpeedModifier = 0.9f + ((float)_RNG.NextDouble() * 0.2f);
                _YVariance = _RNG.Next(10, 50);
                _UsesSin = (float)_RNG.NextDouble() >= 0.5f;

                // Both the texture set and the frame-cycling path in Update depend on this flag.
                _AboveReel = !lockBelow;

                if (_AboveReel)
                {
                    _Sprite = new Sprite(string.Format(TEXTURE_STRING, 1), _Position.X, _Position.Y, false) { Z = LayoutOrders.GetZValue("AboveReelAmbients") };
                    _Scale = 0.8f + ((float)_RNG.NextDouble() * 0.2f);
                    // This overwrites the speed factor set above. Above-reel UFOs use [0.8, 1.0)
                    // and below-reel UFOs use [0.9, 1.3).
                    _SpeedModifier = 0.8f + ((float)_RNG.NextDouble() * 0.2f);
                }
                else
                {
                    _Sprite = new Sprite(string.Format(TEXTURE_STRING2, 1), _Position.X, _Position.Y, false) { Z = LayoutOrders.GetZValue("BelowReelAmbients") };
                    _Scale = 0.4f + ((float)_RNG.NextDouble() * 0.3f);
                    _SpeedModifier = 0.9f + ((float)_RNG.NextDouble() * 0.4f);
                }

                _Sprite.Scale = _Scale;
                _Sprite.SetClipperBounds((int)_ScreenOffset.X, (int)_ScreenOffset.Y, (int)window.GetWidth(), (int)window.GetHeight());
                _Sprite.SetClipperState(true);

                // The first shot comes after 2 to 8 seconds. Every later shot comes after 1 to 5
                // seconds.
                _LaserTime = (_RNG.NextDouble() * 6) + 2;

                _MovementSpeed = TARGET_SPEED;

                if (movesLeft)
                {
                    _MovementSpeed = -_MovementSpeed;
                    _Position.X = _ScreenOffset.X + _RNG.Next(2000, 2300);
                    _Sprite.X = _Position.X;
                }
            }

            /// <summary>
            /// Gets or sets a two-component vector that represents the position of the UFO.
            /// </summary>
            public Vector2 Position
            {
                get
                {
                    return _Position;
                }

                set
                {
                    _Position = value;
                }
            }

            /// <summary>
            /// Releases unmanaged and - optionally - managed resources.
            /// </summary>
            public override void Dispose()
            {
                // Only lasers not yet disposed are disposed. ToList copies the filtered lasers
                // before Dispose runs, and then the list is cleared.
                _Lasers.Where(s => !s.IsDisposed()).ToList().ForEach(s => s.Dispose());
                _Lasers.Clear();

                // Dispose sets _Sprite to null, so Update must not run after disposal or it will
                // dereference null.
                _Sprite.DisposeIfNotNull();
                _Sprite = null;

                base.Dispose();
            }

            /// <summary>
            /// Updates the UFO.
            /// </summary>
            /// <param name="timeSinceLastUpdate">
            /// The time since last update.
            /// </param>
            public override void Update(TimeSpan timeSinceLastUpdate)
            {
                _YStep += (float)(Math.PI * timeSinceLastUpdate.TotalSeconds * _RNG.NextDouble());

                _Position.X += _MovementSpeed * (float)timeSinceLastUpdate.TotalSeconds * _SpeedModifier;
                _Position.Y = _StartingY + (float)(_UsesSin ? Math.Sin(_YStep) * _YVariance : Math.Cos(_YStep) * _YVariance);

                _Sprite.Position = _Position;

                _TimeSinceLastFrameChange += timeSinceLastUpdate;
                _TimeSinceLaser += timeSinceLastUpdate;

                if (_TimeSinceLastFrameChange > _FameChangeInterval)
                {
                    _TimeSinceLastFrameChange -= _FameChangeInterval;
                    // The frame index cycles from 0 to 5, and texture files are numbered from 1,
                    // giving frames 1 to 6 in a 60 ms loop.
                    _Frame = (_Frame + 1) % FRAME_COUNT;
                    _Sprite.Texture = TextureManager.GetTexture(string.Format(_AboveReel ? TEXTURE_STRING : TEXTURE_STRING2, _Frame + 1));
                }

                if (_TimeSinceLaser.TotalSeconds > _LaserTime)
                {
                    var randomX = _RNG.Next(-100, 100) / 100f;
                    // The laser starts at a fixed point on the UFO, scaled by neither _Scale nor
                    // sprite alignment. Its direction has a random X in [-1, 0.99] and a Y of 1.
                    _Lasers.Add(new SpaceNodeController.Laser(_Sprite.Z, _Position + _LaserOffset, Anchor.GetAnchorByName("C_MainScreenTL"), new Vector2(randomX, 1), 0.7f));
                    _TimeSinceLaser = TimeSpan.Zero;
                    _LaserTime = (_RNG.NextDouble() * 4) + 1;
                }

                // && binds tighter than ||, so each direction checks its own exit: right-movers
                // past canvas X 2000, left-movers once their right edge is left of the canvas.
                if (_MovementSpeed > 0 && _Position.X > 2000f + _ScreenOffset.X || _MovementSpeed < 0 && _Position.X + _Sprite.Width < _ScreenOffset.X)
                {
                    Dispose();
                }
            }
        }
    }
}
