namespace CS.Core.GameClasses.Objects.Areas
{
    using System;

    using Kraken;
    using Kraken.Core;
    using Kraken.Core.Assets;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Graphics;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Layout;

    using OpenTK;

    /// <summary>
    /// A clover for ambient effect swirls
    /// </summary>
    internal sealed class Clover : GameObject
    {
        /// <summary>
        ///     The clover sprite
        /// </summary>
        private readonly Sprite _Sprite;

        /// <summary>
        ///     A bounds offset of the clover
        /// </summary>
        private readonly float _BoundsOffset;

        /// <summary>
        ///     The time before the clover starts a swirl
        /// </summary>
        private readonly TimeSpan _CircleInterval;

        /// <summary>
        ///     The rotation speed of a swirl
        /// </summary>
        private readonly double _RotationSpeed;

        /// <summary>
        ///     The screen speed modifier of the clover
        /// </summary>
        private readonly float _SpeedModifier;

        /// <summary>
        ///     The starting Y position of the clover
        /// </summary>
        private readonly float _StartingY;

        /// <summary>
        ///     Whether the clover uses a sin method
        /// </summary>
        private readonly bool _UsesSin;

        /// <summary>
        ///     The Y variance of the clover
        /// </summary>
        private readonly float _YVariance;

        /// <summary>
        ///     The global random instance
        /// </summary>
        private static readonly Random _Rng = new Random();

        /// <summary>
        ///     How fast will the clover move
        /// </summary>
        private readonly float _MovementSpeed;

        /// <summary>
        ///     The radius of a swirl
        /// </summary>
        private readonly float _Radius;

        /// <summary>
        ///     Whether the clover should still start a swirl
        /// </summary>
        private bool _ShouldCircle;

        /// <summary>
        ///     The screen bounds of the map
        /// </summary>
        private readonly Rect _Bounds;

        /// <summary>
        ///     The screen offset of the clover
        /// </summary>
        private Vector2 _ScreenOffset;

        /// <summary>
        ///     The current swirl angle
        /// </summary>
        private double _Angle;

        /// <summary>
        ///     A value indicating whether the clover is circling
        /// </summary>
        private bool _IsCircling;

        /// <summary>
        /// The position of where a swirl starts
        /// </summary>
        private Vector2 _CirclingOrigin;

        /// <summary>
        ///     The Y movement step
        /// </summary>
        private float _YStep;

        /// <summary>
        ///     The time til the next circle
        /// </summary>
        private TimeSpan _TimeTilCircle;

        /// <summary>
        /// Initializes a new instance of the <see cref="Clover"/> class.
        /// </summary>
        /// <param name="parentAnchor">
        /// The parent anchor.
        /// </param>
        /// <param name="bounds">
        /// The bounds of the clover.
        /// </param>
        internal Clover(Anchor parentAnchor, Rect bounds)
            : base(true)
        {
            ParentAnchor = parentAnchor;

            // Each clover picks its own speed factor in [0.9, 1.1) so a group spawned together
            // spreads out instead of moving in lockstep.
            _SpeedModifier = 0.9f + ((float)_Rng.NextDouble() * 0.2f);
            _YVariance = _Rng.Next(10, 50);
            _UsesSin = (float)_Rng.NextDouble() >= 0.5f;
            // The clip rectangle is centred horizontally on the anchor and extends one full bounds
            // height upward from it, so anything below the anchor is clipped.
            _Sprite = new Sprite(LayoutOrders.GetZValue("WorldMapAmbient"), TextureManager.GetTexture("Graphics/GameWide/AmbientEffects/BG_Shamrock.png"), 0, 0)
                          {
                              Scale = 0.3f + (float)(_Rng.NextDouble() * 0.2f),
                              Visible = true,
                              ClipperState = true,
                              ClipperBounds = new Vector4(parentAnchor.X - (bounds.Width / 2), parentAnchor.Y - bounds.Height, bounds.Width, bounds.Height),
                              ParentAnchor = parentAnchor,
                              HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                              VerticalAlign = Sprite.VerticalAlignment.CENTER
                          };
            AddSprite(_Sprite);


            // Roughly half the clovers never swirl; for those the swirl radius, interval and
            // rotation speed stay zero and are never read.
            _ShouldCircle = _Rng.NextDouble() > 0.5;
            if (_ShouldCircle)
            {
                _Radius = _Rng.Next(40, 80);
                _CircleInterval = TimeSpan.FromMilliseconds(_Rng.Next(800, 1000));
                _TimeTilCircle = TimeSpan.Zero;
                // Rotation speed lies in [2π, 3π) radians per second, so a full swirl takes
                // roughly 0.67 to 1 second.
                _RotationSpeed = (Math.PI * 2) + (_Rng.NextDouble() * Math.PI);
            }

            _MovementSpeed = _Rng.Next(450, 550);
            _Bounds = bounds;
            // The clover starts one sprite width left of the bounds, so it enters fully hidden.
            // The Y range stops 200 short of the bottom, so the bounds height must exceed 200 or
            // Random.Next throws on an upper limit below the lower one.
            Offset = new Vector2(bounds.X - _Sprite.Width, _Rng.Next((int)bounds.Y, (int)(bounds.Y + bounds.Height - 200)));
            _StartingY = Offset.Y;

            _Sprite.Offset = Offset;
            // The clover is removed only after its offset passes the right edge by a sprite width,
            // so it leaves the view completely before disappearing.
            _BoundsOffset = bounds.TopRight().X + _Sprite.Width;
        }

        public override void LayoutPositionUpdate(Anchor anchor)
        {
            base.LayoutPositionUpdate(anchor);

            if (anchor == null || _Sprite == null)
            {
                return;
            }

            // This recomputes the clip rectangle from the new anchor with the same formula the
            // constructor uses, so clipping follows the anchor when the layout moves.
            _Sprite.ClipperBounds = new Vector4(anchor.X - (_Bounds.Width / 2), anchor.Y - _Bounds.Height, _Bounds.Width, _Bounds.Height);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Clover"/> class.
        /// </summary>
        /// <param name="lockBelow">
        /// The lock Below.
        /// </param>
        internal Clover(bool lockBelow)
            : base(true)
        {
            var window = GraphicsManager.GetWindow(0);
            _ScreenOffset = window.GetCanvasOffset();
            // Clovers spawn between 250 and 1000 units left of the canvas, so they appear in a
            // staggered order rather than all at once.
            Position = new Vector2(_Rng.Next(-1000, -250), _Rng.Next(50, 800)) + _ScreenOffset;
            _StartingY = Position.Y;

            _SpeedModifier = 0.9f + ((float)_Rng.NextDouble() * 0.2f);
            _YVariance = _Rng.Next(10, 50);
            _UsesSin = (float)_Rng.NextDouble() >= 0.5f;

            // About half go above the reels, and those are drawn larger. When lockBelow is set,
            // every clover is drawn below the reels.
            if ((float)_Rng.NextDouble() >= 0.5f && !lockBelow)
            {
                _Sprite = new Sprite(LayoutOrders.GetZValue("AboveReelAmbients"), TextureManager.GetTexture("Graphics/GameWide/AmbientEffects/BG_Shamrock.png"), 0, 0);
                _Sprite.Scale = 0.4f + (float)(_Rng.NextDouble() * 0.2f);
            }
            else
            {
                _Sprite = new Sprite(LayoutOrders.GetZValue("BelowReelAmbients"), TextureManager.GetTexture("Graphics/GameWide/AmbientEffects/BG_Shamrock.png"), 0, 0);
                _Sprite.Scale = 0.3f + (float)(_Rng.NextDouble() * 0.2f);
            }

            _Sprite.Visible = true;
            _Sprite.ClipperState = true;
            _Sprite.HorizontalAlign = Sprite.HorizontalAlignment.CENTER;
            _Sprite.VerticalAlign = Sprite.VerticalAlignment.CENTER;
            _Sprite.Position = Position;
            _Sprite.SetClipperBounds((int)_ScreenOffset.X, (int)_ScreenOffset.Y, (int)window.GetWidth(), (int)window.GetHeight());
            AddSprite(_Sprite);

            _ShouldCircle = _Rng.NextDouble() > 0.5;
            if (_ShouldCircle)
            {
                _Radius = _Rng.Next(80, 150);
                _CircleInterval = TimeSpan.FromMilliseconds(_Rng.Next(1500, 4000));
                _TimeTilCircle = TimeSpan.Zero;
                // This swirl spins faster than the anchored one, in [2π, 3.5π) radians per second.
                _RotationSpeed = (Math.PI * 2) + (_Rng.NextDouble() * (Math.PI + (Math.PI / 2)));
            }

            _MovementSpeed = _Rng.Next(850, 950);
            // This clover is removed once it is past canvas X 2000, a fixed limit that does not
            // depend on the window width.
            _BoundsOffset = 2000 + _ScreenOffset.X;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (_IsCircling)
            {
                _Angle += _RotationSpeed * timeSinceLastUpdate.TotalSeconds;
                SetCirclePosition((float)(_CirclingOrigin.X + (Math.Sin(_Angle) * _Radius)), (float)(_CirclingOrigin.Y + (Math.Cos(_Angle) * _Radius)));

                // The angle starts at zero and is never reset, so each clover swirls at most once.
                // Clearing _ShouldCircle stops the timer from starting another swirl.
                if (_Angle > (Math.PI * 2))
                {
                    _IsCircling = false;
                    _ShouldCircle = false;
                }
            }
            else
            {
                // The wobble phase moves forward by a random fraction of 2π per second on every
                // frame, so the drift is irregular instead of a clean sine wave.
                _YStep += (float)((Math.PI * 2) * timeSinceLastUpdate.TotalSeconds * _Rng.NextDouble());

                if (ParentAnchor != null)
                {
                    XOffset += (_MovementSpeed * (float)timeSinceLastUpdate.TotalSeconds) * _SpeedModifier;
                    YOffset = _StartingY + (float)(_UsesSin ? Math.Sin(_YStep) * _YVariance : Math.Cos(_YStep) * _YVariance);

                    _Sprite.Offset = Offset;
                }
                else
                {
                    X += (_MovementSpeed * (float) timeSinceLastUpdate.TotalSeconds) * _SpeedModifier;
                    Y = _StartingY + (float)(_UsesSin ? Math.Sin(_YStep) * _YVariance : Math.Cos(_YStep) * _YVariance);

                    _Sprite.Position = Position;
                }

                if (_ShouldCircle)
                {
                    _TimeTilCircle += timeSinceLastUpdate;
                    if (_TimeTilCircle > _CircleInterval)
                    {
                        _IsCircling = true;

                        if (ParentAnchor != null)
                        {
                            // The centre sits one radius above the current point. At angle 0, sin
                            // gives 0 and cos gives 1, so the first circle position equals the
                            // current position and the clover does not jump.
                            _CirclingOrigin = Offset - new Vector2(0, _Radius);
                        }
                        else
                        {
                            _CirclingOrigin = Position - new Vector2(0, _Radius);
                        }

                        SetCirclePosition((float)(_CirclingOrigin.X + (Math.Sin(_Angle) * _Radius)), (float)(_CirclingOrigin.Y + (Math.Cos(_Angle) * _Radius)));
                    }
                }
            }

            // Each clover spins at π/2 radians per second, whether it is swirling or drifting.
            _Sprite.Rotation += (float)((Math.PI / 2) * timeSinceLastUpdate.TotalSeconds);

            // Anchored clovers are measured in offset space and unanchored ones in canvas space,
            // so _BoundsOffset must use the same space the constructor chose.
            if (ParentAnchor != null ? Offset.X > _BoundsOffset : Position.X > _BoundsOffset)
            {
                Dispose();
            }
        }

        private void SetCirclePosition(float x, float y)
        {
            if (ParentAnchor != null)
            {
                Offset = new Vector2(x, y);
                _Sprite.Offset = Offset;
            }
            else
            {
                Position = new Vector2(x, y);
                _Sprite.Position = Position;
            }
        }
    }
}
