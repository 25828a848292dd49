/*
 * Produces continuous snowfall for a world-map area. The controller accumulates elapsed time and
 * creates a Snow flake every third of a second. Each flake starts beyond -Height, fades in, moves
 * toward larger Y at a fixed speed while swaying sideways, and starts fading out once Y passes 0.
 * Its fade callback then disposes it. The controller prunes disposed flakes each update and
 * disposes the remaining ones along with itself.
 */
using System;
using System.Collections.Generic;
using CS.Core.GameClasses.Objects.Areas;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;
using Math = System.Math;

namespace CS.Core.GameClasses.Objects.WorldMap
{
    internal class SnowNodeController : AmbientController
    {
        private const int MIN_FLAKES_PER_SECOND = 3;

        internal class Snow : GameObject
        {
            private static readonly Random _RNG = new Random ();
            private const float FADE_DURATION = 0.4f;
            private const float Y_SPEED = 150f;

            private readonly float _StartingX;
            private readonly bool _UsesSin;
            private readonly float _XVariance;
            private TAction _FadeAction;
            private Vector2 _Position;
            private Sprite _Sprite;
            private float _XStep;

            public Snow(Anchor parentAnchor, Rect bounds) : base(true)
            {
                this.ParentAnchor = parentAnchor;

                // X is a whole number in [-Width/2, Width/2) and Y is in [-Height-100,
                // -Height-50). For Height 600, a flake starts with Y between -700 and -651.
                _Position.X = _RNG.Next((int)(-bounds.Width / 2f), (int)(bounds.Width / 2f));
                _Position.Y = _RNG.Next((int)(-bounds.Height) - 100, (int)(-bounds.Height) - 50);
                _StartingX = _Position.X;

                _UsesSin = _RNG.NextDouble() >= 0.5f;

                // Scale ranges from 0.6 to just under 1.0. It also scales the sway amplitude
                // below, so smaller flakes sway less.
                var snowFlakeScale = 0.6f + (float)_RNG.NextDouble() * FADE_DURATION;

                _Sprite = new Sprite ($"Graphics/GameWide/AmbientEffects/BG_Snowflake_{_RNG.Next(1, 8)}.png")
                {
                    Z = LayoutOrders.GetZValue("WorldMapAmbient"),
                    Scale = snowFlakeScale,
                    ParentAnchor = parentAnchor,
                    XOffset = _Position.X,
                    YOffset = _Position.Y,
                    Alpha = 0,
                    Visible = true,
                };

                _FadeAction = AnimationController.AddAlphaAction (_Sprite, 0, 1f, durationInSecs: FADE_DURATION);

                // Next(10, 20) gives 10 to 19, so at scale 0.8 the flake sways 8 to 15.2 units
                // either side of _StartingX.
                _XVariance = _RNG.Next(10, 20) * snowFlakeScale;
            }

            public override void Dispose()
            {
                if (_FadeAction != null && !_FadeAction.IsComplete)
                    _FadeAction.Cancel();

                _Sprite?.Dispose();
                _Sprite = null;
                base.Dispose();
            }

            public void OnFadeOut()
            {
                Dispose ();
            }

            public override void Update(System.TimeSpan timeSinceLastUpdate)
            {
                // Once Dispose has nulled _Sprite, a later Update only disposes again and returns,
                // so the null sprite is never used.
                if (null == _Sprite)
                {
                    Dispose ();
                    return;
                }

                // The phase advances by a random fraction of π radians per second, redrawn each
                // update, so sway speed varies. Choosing sin or cos only shifts where the sway
                // starts.
                _XStep += (float)(Math.PI * timeSinceLastUpdate.TotalSeconds * _RNG.NextDouble ());

                _Position.Y += Y_SPEED * (float)timeSinceLastUpdate.TotalSeconds;
                _Position.X = _StartingX + (float)(_UsesSin ? Math.Sin(_XStep) * _XVariance : Math.Cos(_XStep) * _XVariance);
                _Sprite.SetOffset (_Position);

                // A fade-out starts only when no fade is running. A flake that crosses 0 during
                // its 0.4 s fade-in waits for that fade to finish, and later updates do not stack
                // extra fades. OnFadeOut then disposes the flake.
                if (_Position.Y > 0)
                {
                    if (_FadeAction == null || _FadeAction.IsComplete)
                        _FadeAction = AnimationController.AddAlphaAction(_Sprite, 1f, 0f, FADE_DURATION, TAction.AnimType.LINEAR, OnFadeOut);
                }
            }
        }

        private readonly List<Snow> _CreatedSnow = new List<Snow> ();

        private TimeSpan _FlakeInterval = TimeSpan.FromSeconds (1.0 / 3.0);
        private TimeSpan _TimeSinceLastFlake = TimeSpan.Zero;
        private readonly Rect _SnowBounds;
        private readonly float _CurrentFlakesPerSecond = 3;

        public SnowNodeController(Rect bounds, Anchor parentAnchor)
        {
            _SnowBounds = bounds;
            ParentAnchor = parentAnchor;
        }

        public override void Dispose()
        {
            foreach (var flake in _CreatedSnow)
                flake.Dispose();
            _CreatedSnow.Clear ();
            base.Dispose();
        }

        public override void Init()
        {
        }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
            _TimeSinceLastFlake += timeSinceLastUpdate;
            // The while loop catches up after long updates. With 0.75 s accumulated and a 1/3 s
            // interval, it creates two flakes and carries about 0.083 s over.
            while (_TimeSinceLastFlake > _FlakeInterval)
            {
                _TimeSinceLastFlake -= _FlakeInterval;
                _CreatedSnow.Add (new Snow (ParentAnchor, _SnowBounds));
            }

            // The interval is recomputed from _CurrentFlakesPerSecond every update. With that
            // value fixed at 3, it stays one third of a second.
            _FlakeInterval = TimeSpan.FromSeconds (1f / _CurrentFlakesPerSecond);

            // Drops flakes that disposed themselves after fading out, so the list holds only live
            // ones.
            _CreatedSnow.RemoveAll (s => s.IsDisposed ());
        }
    }
}
