/*
 * Shows an ambient UFO for a world-map area. The controller creates one Ufo within the given
 * bounds and disposes it along with itself; its own Update is empty. The Ufo cycles six texture
 * frames, picks a new random target every three seconds and eases toward it. When it sits at its
 * target and its random laser timer has run out, it fires a Laser toward larger Y with a random
 * sideways tilt. Each Laser flies in a straight line, fades out after its lifetime and then
 * disposes itself. The Ufo keeps the lasers it fired, prunes disposed ones each update and
 * disposes the live ones along with itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CS.Core.GameClasses.Objects.Areas;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using Math = System.Math;

namespace CS.Core.GameClasses.Objects.WorldMap
{
    internal class SpaceNodeController : AmbientController
    {
        internal class Laser : GameObject
        {
            /// <summary>
            /// Speed in units per second along the normalized direction.
            /// </summary>
            private const float VELOCITY = 900f;

            private readonly Vector2 _Direction;
            private readonly float _LifeTime;

            private bool _IsFading;
            private TimeSpan _LifeDuration;
            private Sprite _Sprite;

            public Laser(int z, Vector2 defaultPosition, Anchor parentAnchor, Vector2 direction, float lifetime = 0.7f) : base(true)
            {
                _LifeTime = lifetime;
                ParentAnchor = parentAnchor;
                _Direction = direction;
                // Normalizing makes the speed independent of the length of the vector passed in;
                // for example, (0.5, 1) becomes about (0.447, 0.894).
                _Direction.Normalize ();
                _IsFading = false;

                // Rotation is the angle between the direction and +X, found as Acos of their dot
                // product, so it lies in [0, π]. For (0, 1) the dot product is 0 and the rotation
                // is π/2.
                float dot;
                var comp = new Vector2 (1, 0);
                Vector2.Dot(ref _Direction, ref comp, out dot);

                _Sprite = new Sprite(z, $"Graphics/GameWide/AmbientEffects/Laser.png")
                {
                    ParentAnchor = parentAnchor,
                    Visible = true,
                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                    XOffset = defaultPosition.X,
                    YOffset = defaultPosition.Y,
                    Rotation = (float)Math.Acos(dot),
                };

                _LifeDuration = TimeSpan.Zero;
            }

            public override void Dispose()
            {
                _Sprite?.Dispose();
                _Sprite = null;
                base.Dispose();
            }

            public void OnFadeout()
            {
                Dispose ();
            }

            public override void Update(TimeSpan timeSinceLastUpdate)
            {
                _LifeDuration += timeSinceLastUpdate;
                // The sprite offset is the laser's only position state, so each update moves the
                // sprite directly.
                _Sprite.SetOffset (_Sprite.Offset + _Direction * VELOCITY * (float)timeSinceLastUpdate.TotalSeconds);
                // _IsFading makes sure the 0.3 s fade-out starts only once. OnFadeout disposes the
                // laser when the fade ends, so a laser lives for about its lifetime plus 0.3 s.
                if (_LifeDuration.TotalSeconds > _LifeTime && !_IsFading)
                {
                    AnimationController.AddAlphaAction (_Sprite, 1, 0f, 0.3f, TAction.AnimType.LINEAR, OnFadeout);
                    _IsFading = true;
                }
                return;
            }
        }

        internal class Ufo : GameObject
        {
            private static readonly Random _RNG = new Random ();
            private const int FRAME_COUNT = 6;
            private const float POSITION_CHANGE_DURATION = 3f;

            private readonly Rect _Bounds;
            /// <summary>
            /// Exclusive upper bound for the random Y of start and target positions; with the
            /// default 0, Y is drawn from [-Height, 0). It must not be below -Height, because
            /// Random.Next throws when the upper bound is less than the lower.
            /// </summary>
            private readonly int _MaxYOffset;

            private int _Frame = 0;
            private readonly System.TimeSpan _FrameChangeInterval = System.TimeSpan.FromMilliseconds (60);

            private readonly List<Laser> _Lasers = new List<Laser> ();
            private double _LaserTime;
            private System.TimeSpan _TimeSinceLaser = System.TimeSpan.Zero;
            private System.TimeSpan _TimeSinceLastFrameChange = System.TimeSpan.Zero;
            private System.TimeSpan _TimeSincePositionChange = System.TimeSpan.Zero;
            private Sprite _Sprite;
            private Vector2 _TargetPosition;
            private const string TEXTURE_STRING = "Graphics/GameWide/AmbientEffects/BG_UFO_{0}.png";

            public Ufo(Anchor parentAnchor, Rect bounds, int maxYOffset = 0) : base(true)
            {
                ParentAnchor = parentAnchor;
                _Bounds = bounds;
                _MaxYOffset = maxYOffset;

                Offset = new Vector2(_RNG.Next((int)(-bounds.Width / 2f), (int)(bounds.Width / 2f)), _RNG.Next((int)(-bounds.Height), maxYOffset));
                _TargetPosition = Offset;

                _Sprite = new Sprite(string.Format(TEXTURE_STRING, 1))
                {
                    Visible = true,
                    ParentAnchor = parentAnchor,
                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                    Offset = Offset,
                    Z = LayoutOrders.GetZValue ("WorldMapAmbient")
                };

                // The first laser waits 2 to 8 seconds. After each shot the wait is reset to 1 to
                // 5 seconds.
                _LaserTime = (_RNG.NextDouble() * 6) + 2;
            }

            public override void Dispose()
            {
                // Lasers already disposed by their fade are skipped. The rest are disposed before
                // the list is cleared.
                foreach (var l in _Lasers.Where(s => !s.IsDisposed()))
                    l.Dispose();

                _Lasers.Clear();
                _Sprite.Dispose();
                _Sprite = null;
                base.Dispose();
            }

            public override void Update(System.TimeSpan timeSinceLastUpdate)
            {
                _TimeSinceLastFrameChange += timeSinceLastUpdate;
                _TimeSinceLaser += timeSinceLastUpdate;
                _TimeSincePositionChange += timeSinceLastUpdate;

                if (_TimeSinceLastFrameChange > _FrameChangeInterval)
                {
                    _TimeSinceLastFrameChange -= _FrameChangeInterval;

                    // _Frame cycles from 0 to 5 and maps to texture numbers 1 to 6, wrapping from
                    // texture 6 back to 1. Each swap fetches the texture by name.
                    _Frame = (_Frame + 1) % FRAME_COUNT;
                    _Sprite.Texture = TextureManager.GetTexture(string.Format(TEXTURE_STRING, _Frame + 1));
                }

                //Received time limitation, change position
                if (_TimeSincePositionChange.TotalSeconds > POSITION_CHANGE_DURATION) 
                {
                    _TargetPosition = new Vector2( _RNG.Next((int)(-_Bounds.Width / 2f), (int)(_Bounds.Width / 2f)), _RNG.Next((int)(-_Bounds.Height), _MaxYOffset));
                    _TimeSincePositionChange = TimeSpan.Zero;
                }

                if (Offset != _TargetPosition)
                {
                    Vector2 step = _TargetPosition - Offset;
                    // Moves 10% of the remaining distance per update, so motion slows near the
                    // target: from 100 units away the steps are 10, 9, 8.1 and so on. The snap
                    // below is what lets the Offset != _TargetPosition test become false.
                    Offset = Offset + step * 0.1f;
                    float xDist = _TargetPosition.X - Offset.X;
                    float yDist = _TargetPosition.Y - Offset.Y;
                    if (Math.Abs(xDist) < 0.1f && Math.Abs(yDist) < 0.1f) //Snap into target if distance becomes too small
                        Offset = _TargetPosition;

                    _Sprite.SetOffset (Offset);
                }
                else if(_TimeSinceLaser.TotalSeconds > _LaserTime)
                {
                    //Target position reached
                    var xVel = _RNG.Next(-100, 100) / 100f;
                    // The laser starts at the sprite's current offset under the same parent. xVel
                    // runs from -1.00 to 0.99 and tilts the shot sideways, while the Y component
                    // of 1 keeps it moving toward larger Y.
                    _Lasers.Add(new Laser (LayoutOrders.GetZValue("WorldMapAmbient"), _Sprite.Offset, _Sprite.ParentAnchor, new Vector2(xVel, 1f), 0.7f));

                    // _TimeSinceLaser keeps growing while the UFO moves, so an overdue shot fires
                    // on the first update after it reaches the target.
                    _TimeSinceLaser = TimeSpan.Zero;
                    _LaserTime = _RNG.NextDouble() * 4 + 1;
                }

                // Removes lasers that disposed themselves at the end of their fade.
                _Lasers.RemoveAll(s => s.IsDisposed());
            }
        }

        private readonly List<Ufo> _ActiveUfo = new List<Ufo>();

        public SpaceNodeController(Rect bounds, Anchor parentAnchor, int maxYOffset = 0)
        {
            ParentAnchor = parentAnchor;
            // The controller creates a single Ufo and passes its bounds and maxYOffset through
            // unchanged.
            _ActiveUfo.Add (new Ufo (ParentAnchor, bounds, maxYOffset));
        }

        public override void Dispose()
        {
            foreach (var ufo in _ActiveUfo)
                ufo.Dispose();
            _ActiveUfo.Clear();
            base.Dispose();
        }

        public override void Init()
        {

        }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
