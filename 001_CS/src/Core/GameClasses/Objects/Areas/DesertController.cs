/*
 * Drives the desert's ambient tumbleweeds, which roll left to right along a reel line and bounce
 * on it. The controller's Update counts elapsed time and creates batches of TumbleWeed objects.
 * Each weed then moves itself every frame and disposes itself once it passes the right edge. The
 * controller only drops disposed weeds from its list. Turbo mode or a disabled controller stops
 * spawning but still clears finished weeds.
 */
using System;
using System.Collections.Generic;
using Kraken;
using Kraken.Core;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Kraken.Core.GameLogic;
using OpenTK;

namespace CS.Core.GameClasses.Objects.Areas
{
    internal class DesertController : AmbientController
    {
        /// <summary>
        /// Each weed picks its size, layer, bounce shape and speed once, at construction. After
        /// that, Update moves and rotates it and disposes it off-screen.
        /// </summary>
        internal class TumbleWeed : GameObject
        {
            private static readonly Random _RNG = new Random();

            /// <summary>
            /// Y of the line the weeds roll on, measured from the main screen anchor's top.
            /// _StartingY and the clamp in Update both use it.
            /// </summary>
            private const float REEL_TOP = 912;
            private const float TARGET_SPEED = 400;
            private const float SPEED_FLUCTUATIONS_RANGE = 0.7f;

            private readonly float _Height;
            private readonly float _Scale;
            private readonly float _SpeedModifier;
            private readonly float _StartingY;
            private readonly bool _UsesSin;
            private readonly float _YVariance;

            private Vector2 _Position;
            private Vector2 _ScreenOffset;
            private Sprite _Sprite1;
            private float _YStep;

            /// <summary>
            /// The initializer value is always replaced in the constructor, which sets it from a
            /// coin flip unless lockBelow is true.
            /// </summary>
            private readonly bool _AboveReel = true;
            private float _SpeedFluctuations = 1;

            public TumbleWeed(bool lockBelow = false) : base(true)
            {
                WindowInstance window = GraphicsManager.GetWindow(0);
                _ScreenOffset = Anchor.GetAnchorByName("C_MainScreenTL").GetAbsolutePosition();
                // The weed starts 250 to 400 units to the left of the anchor. The Y chosen here is
                // replaced on the first Update by the bounce formula.
                _Position = new Vector2(_RNG.Next(-400, -250), _RNG.Next(750, 900)) + _ScreenOffset;
                _SpeedModifier = 0.9f + (float) _RNG.NextDouble()*0.2f;

                _UsesSin = _RNG.NextDouble() >= 0.5f;
                _AboveReel = _RNG.NextDouble() >= 0.5f && !lockBelow;

                if (_AboveReel)
                {
                    _Sprite1 = new Sprite("Graphics/GameWide/AmbientEffects/BG_Tumbleweed.png", _Position.X, _Position.Y, false)
                    {
                        Z = LayoutOrders.GetZValue("AboveReelAmbients")
                    };
                    _Scale = 0.6f + (float)_RNG.NextDouble() * 0.4f;
                    // Above-reel weeds use the full scaled sprite height. Below-reel weeds
                    // subtract 10 before scaling, so they sit slightly lower on the line.
                    _Height = _Sprite1.GetSize().Y*_Scale;
                }
                else
                {
                    _Sprite1 = new Sprite("Graphics/MapDesert/BG_TumbleweedB.png", _Position.X, _Position.Y, false)
                    {
                        Z = LayoutOrders.GetZValue("BelowReelAmbients")
                    };
                    _Scale = 0.6f + (float)_RNG.NextDouble() * 0.3f;
                    _Height = (_Sprite1.GetSize().Y-10) * _Scale;
                }
                // Bounce amplitude scales with size. For example, Next gives 50 and a scale of 0.8
                // gives 40.
                _YVariance = _RNG.Next(10, 100)*_Scale;
                _Sprite1.Scale = _Scale;
                // Rotation pivots on the centre of the scaled sprite, so the weed spins in place
                // instead of orbiting a corner.
                _Sprite1.RotationOrigin = _Sprite1.GetSize()*_Scale*0.5f;
                _Sprite1.SetClipperBounds((int)window.GetCanvasOffset().X, (int)_ScreenOffset.Y, (int)window.GetWidth(), (int)window.GetHeight());
                _Sprite1.SetClipperState(true);

                // This is the Y at which the weed's bottom edge touches the reel line. Update
                // offsets from it.
                _StartingY = REEL_TOP + _ScreenOffset.Y - _Height;
            }

            public Vector2 Position
            {
                get { return _Position; }
                set { _Position = value; }
            }

            public override void Dispose()
            {
                UsefulThings.DisposeIfNotNull(_Sprite1);
                _Sprite1 = null;

                base.Dispose();
            }

            public override void Update(TimeSpan timeSinceLastUpdate)
            {
                // The phase advances faster for smaller weeds, because of the (1.5 - scale)
                // factor, and it is jittered by a random factor between 1 and 2. At scale 0.6 with
                // both modifiers at 1, that is 0.9π to 1.8π radians per second.
                _YStep += (float) ((1.5f - _Scale)*Math.PI*timeSinceLastUpdate.TotalSeconds)*(float)(1 + _RNG.NextDouble())*_SpeedModifier*_SpeedFluctuations;

                _Position.X += TARGET_SPEED*(float) timeSinceLastUpdate.TotalSeconds*_SpeedModifier*_SpeedFluctuations;
                // The offset (wave + 0.3) * _YVariance runs from -0.7 to +1.3 times the variance.
                // Positive values would push the weed below the reel line, so the next check
                // flattens them. The result is short hops separated by time resting on the line.
                _Position.Y = _StartingY + (float) (_UsesSin
                    ? (Math.Sin(_YStep) + 0.3f)*_YVariance
                    : (Math.Cos(_YStep) + 0.3f)*_YVariance);
                // This clamp keeps the bottom edge from going below the reel line. It turns the
                // lower part of the wave into ground contact.
                if (_Position.Y + _Height > REEL_TOP + _ScreenOffset.Y)
                {
                    _Position.Y = REEL_TOP + _ScreenOffset.Y - _Height;
                }

                // The test uses >= so that it catches weeds just clamped onto the line. Only weeds
                // touching the ground change their speed.
                if (_Position.Y + _Height >= REEL_TOP + _ScreenOffset.Y)
                {
                    // This is a random walk of up to ±0.05 per grounded frame. With a range of
                    // 0.7, it is clamped to [0.3, 1.7] times the base speed.
                    _SpeedFluctuations += ((float) _RNG.NextDouble() - 0.5f)*0.1f;
                    _SpeedFluctuations = UsefulThings.Clamp(_SpeedFluctuations, 1f - SPEED_FLUCTUATIONS_RANGE, 1f + SPEED_FLUCTUATIONS_RANGE);
                }
                // Rotation is tied to distance travelled and scale, so the spin matches horizontal
                // movement and smaller weeds turn less per unit moved.
                _Sprite1.Rotation = (_Position.X*_Scale)/60;

                _Sprite1.Position = _Position;
                // Once the weed is 2000 units right of the anchor it disposes itself. The
                // controller removes it on its next Update.
                if (_Position.X > 2000 + _ScreenOffset.X)
                {
                    Dispose();
                }
            }
        }

        private static readonly Random _RNG = new Random();
        private readonly List<TumbleWeed> _ActiveWeed = new List<TumbleWeed>();
        /// <summary>
        /// Time collected toward the next batch. It only grows while the controller is enabled and
        /// turbo is off.
        /// </summary>
        private TimeSpan _LastWeed = TimeSpan.Zero;
        private TimeSpan _WeedInterval = TimeSpan.FromSeconds(5);

        public override void Dispose()
        {
            foreach (TumbleWeed w in _ActiveWeed)
            {
                w.Dispose();
            }
            _ActiveWeed.Clear();
            base.Dispose();
        }

        public override void Init()
        {
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (Game.TurboActive || !Enabled)
            {
                // While paused, weeds already on screen keep updating through their own Update, so
                // finished ones still have to be dropped here.
                _ActiveWeed.RemoveAll(w => w.IsDisposed());
                return;
            }

            _LastWeed += timeSinceLastUpdate;

            // Using while instead of if lets one long frame spawn several batches to catch up.
            // Each pass subtracts the interval that was due before a new 5–9 second interval is
            // drawn.
            while (_LastWeed > _WeedInterval)
            {
                _LastWeed -= _WeedInterval;

                _WeedInterval = TimeSpan.FromSeconds(_RNG.Next(5, 10));

                // This is true about 40% of the time. It forces the whole batch onto the
                // below-reel layer.
                bool lockBelow = _RNG.NextDouble() >= 0.6f;

                // The upper bound of Random.Next is exclusive, so both branches give 2 and each
                // batch adds two weeds.
                for (int i = 0; i < (lockBelow ? _RNG.Next(2, 3) : _RNG.Next(2, 3)); ++i)
                {
                    _ActiveWeed.Add(new TumbleWeed(lockBelow));
                }
            }

            _ActiveWeed.RemoveAll(w => w.IsDisposed());
        }
    }
}
