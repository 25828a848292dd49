/*
 * Drives the forest's ambient bees, which fly across the screen in flocks with a wavy path and a
 * two-frame wing animation. Update counts elapsed time and, at most once per call, creates a flock
 * of Bee objects. A flock shares one direction and one layer choice. Each bee moves, animates and
 * disposes itself after leaving the screen on its far side. The controller only drops disposed
 * bees from its list. Bee draws its random values from the controller's static _RNG.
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
    internal class ForestController : AmbientController
    {
        /// <summary>
        /// Each bee is made of two sprites that switch visibility every 60 ms to flap its wings.
        /// Both sprites always share one position.
        /// </summary>
        internal class Bee : GameObject
        {
            private readonly TimeSpan _FameChangeInterval = TimeSpan.FromMilliseconds(60);

            private const float TARGET_SPEED = 400;
            private readonly float _SpeedModifier;
            private readonly float _StartingY;
            private readonly bool _UsesSin;
            private readonly float _YVariance;

            private Vector2 _Position;
            private Vector2 _ScreenOffset;
            private Sprite _Sprite1;
            private Sprite _Sprite2;
            private float _YStep;
            private float _MovementSpeed;
            private bool _ShowingFrameOne = true;
            private TimeSpan _TimeSinceLastFrameChange = TimeSpan.Zero;

            public Bee(bool movesLeft, bool lockBelow = false) : base(true)
            {
                WindowInstance window = GraphicsManager.GetWindow(0);
                _ScreenOffset = GraphicsManager.GetWindow(0).GetCanvasOffset();
                // Bees moving right start 250 to 400 units left of the canvas. Their vertical base
                // lies between 100 and 699.
                _Position = new Vector2(_RNG.Next(-400, -250), _RNG.Next(100, 700)) + _ScreenOffset;
                _StartingY = _Position.Y;
                _SpeedModifier = 0.9f + (float)_RNG.NextDouble() * 0.2f;
                // This amplitude is not scaled by sprite size, unlike the tumbleweed's.
                _YVariance = _RNG.Next(10, 50);
                _UsesSin = _RNG.NextDouble() >= 0.5f;

                float actualScale;

                // With lockBelow false, a bee goes above the reel about half the time. With
                // lockBelow true, it always uses the smaller below-reel art and layer.
                if (_RNG.NextDouble() >= 0.5f && !lockBelow)
                {
                    _Sprite1 = new Sprite("Graphics/GameWide/AmbientEffects/BG_Bee_1.png", _Position.X, _Position.Y, false);
                    _Sprite2 = new Sprite("Graphics/GameWide/AmbientEffects/BG_Bee_2.png", _Position.X, _Position.Y, true);
                    _Sprite1.Z = LayoutOrders.GetZValue("AboveReelAmbients");
                    _Sprite2.Z = LayoutOrders.GetZValue("AboveReelAmbients");
                    actualScale = 0.6f + (float)_RNG.NextDouble() * 0.4f;
                }
                else
                {
                    _Sprite1 = new Sprite("Graphics/MapForest/BG_Bee_B1.png", _Position.X, _Position.Y, false);
                    _Sprite2 = new Sprite("Graphics/MapForest/BG_Bee_B2.png", _Position.X, _Position.Y, true);
                    _Sprite1.Z = LayoutOrders.GetZValue("BelowReelAmbients");
                    _Sprite2.Z = LayoutOrders.GetZValue("BelowReelAmbients");
                    actualScale = 0.4f + (float)_RNG.NextDouble() * 0.3f;
                }

                _Sprite1.Scale = actualScale;
                _Sprite2.Scale = actualScale;

                // Both frames are clipped to the window rectangle starting at the canvas offset,
                // so bees entering or leaving stay hidden outside the canvas.
                _Sprite1.SetClipperBounds((int)_ScreenOffset.X, (int)_ScreenOffset.Y, (int)window.GetWidth(), (int)window.GetHeight());
                _Sprite1.SetClipperState(true);

                _Sprite2.SetClipperBounds((int)_ScreenOffset.X, (int)_ScreenOffset.Y, (int)window.GetWidth(), (int)window.GetHeight());
                _Sprite2.SetClipperState(true);

                _MovementSpeed = TARGET_SPEED;
                // A mirrored sprite, negative speed and a start 2000 to 2299 units right of the
                // canvas together make the bee cross from right to left.
                if (movesLeft)
                {
                    _Sprite1.ScaleX = -_Sprite1.ScaleX;
                    _Sprite2.ScaleX = -_Sprite2.ScaleX;

                    _MovementSpeed = -_MovementSpeed;
                    _Position.X = _RNG.Next(2000, 2300) + _ScreenOffset.X;
                }
            }

            public override void Dispose()
            {
                UsefulThings.DisposeIfNotNull(_Sprite1);
                UsefulThings.DisposeIfNotNull(_Sprite2);
                _Sprite1 = null;
                _Sprite2 = null;

                base.Dispose();
            }

            public override void Update(TimeSpan timeSinceLastUpdate)
            {
                // The phase gains π × dt × a random value from 0 to 1, which is about π/2 radians
                // per second on average. The wobble is therefore irregular.
                _YStep += (float)(Math.PI * timeSinceLastUpdate.TotalSeconds * _RNG.NextDouble());

                _Position.X += _MovementSpeed * (float)timeSinceLastUpdate.TotalSeconds * _SpeedModifier;
                // The bee moves between _StartingY - _YVariance and _StartingY + _YVariance, with
                // no floor clamp.
                _Position.Y = _StartingY + (float)(_UsesSin ? Math.Sin(_YStep) * _YVariance : Math.Cos(_YStep) * _YVariance);

                _Sprite1.Position = _Position;
                _Sprite2.Position = _Position;

                _TimeSinceLastFrameChange += timeSinceLastUpdate;
                // Subtracting the interval instead of resetting to zero keeps the flap rate steady
                // when frame times vary.
                if (_TimeSinceLastFrameChange > _FameChangeInterval)
                {
                    _TimeSinceLastFrameChange -= _FameChangeInterval;
                    _ShowingFrameOne = !_ShowingFrameOne;

                    _Sprite1.Visible = _ShowingFrameOne;
                    _Sprite2.Visible = !_ShowingFrameOne;
                }

                // A bee is removed after going 2000 units right, or, when moving left, after its
                // right edge plus a 100-unit margin passes the canvas's left edge.
                if ((_MovementSpeed > 0 && _Position.X > 2000 + _ScreenOffset.X) ||
                    (_MovementSpeed < 0 && _Position.X + _Sprite1.Width + 100 < _ScreenOffset.X))
                {
                    Dispose();
                }
            }
        }

        private static readonly Random _RNG = new Random();
        private readonly List<Bee> _ActiveBees = new List<Bee>();
        /// <summary>
        /// Starts at 5 seconds, so the first flock appears about 5 seconds after enabling. Later
        /// gaps are 15–29 seconds.
        /// </summary>
        private TimeSpan _BeesInterval = TimeSpan.FromSeconds(5);
        private TimeSpan _LastBees = TimeSpan.Zero;

        public override void Dispose()
        {
            foreach (Bee b in _ActiveBees)
            {
                b.Dispose();
            }
            _ActiveBees.Clear();
            base.Dispose();
        }

        public override void Init()
        {
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (Game.TurboActive || !Enabled)
            {
                _ActiveBees.RemoveAll(b => b.IsDisposed());
                return;
            }

            _LastBees += timeSinceLastUpdate;
            // An if, not a while, so a long frame spawns at most one flock. Leftover time carries
            // over to the next interval.
            if (_LastBees > _BeesInterval)
            {
                _LastBees -= _BeesInterval;

                _BeesInterval = TimeSpan.FromSeconds(_RNG.Next(15, 30));

                // One draw per flock, so all bees in a flock share a layer and a direction.
                bool lockBelow = _RNG.NextDouble() >= 0.5f;
                bool movesLeft = _RNG.NextDouble() > 0.5;

                // The loop bound is drawn again on every condition check, so the flock size is not
                // a single uniform draw. It ends at the first i that is at least the freshly drawn
                // bound. Below-reel flocks draw from 15–29 and mixed flocks from 5–24.
                for (int i = 0; i < (lockBelow ? _RNG.Next(15, 30) : _RNG.Next(5, 25)); ++i)
                {
                    _ActiveBees.Add(new Bee(movesLeft, lockBelow));
                }
            }

            _ActiveBees.RemoveAll(b => b.IsDisposed());
        }
    }
}
