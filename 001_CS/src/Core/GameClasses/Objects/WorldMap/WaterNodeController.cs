/*
 * Produces rising bubbles for a world-map area. Once per second the controller spawns a group of
 * two to five Bubble objects that share one random X. Each bubble starts at a random offset around
 * that X, fades in, and moves toward smaller Y at a fixed speed while swaying sideways. Once Y
 * drops below -Height of the bounds, it fades out and disposes itself. The controller prunes
 * disposed bubbles each update and disposes the remaining ones along with itself.
 */
using System.Collections.Generic;
using CS.Core.GameClasses.Objects.Areas;
using Kraken.Core;
using Kraken.Core.Layout;
using System;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using OpenTK;

namespace CS.Core.GameClasses.Objects.WorldMap
{
    internal class WaterNodeController : AmbientController
    {
        private static readonly Random _RNG = new Random();
        private const int MAX_BUBBLES_PER_GROUP = 5;
        private const int MIN_BUBBLES_PER_GROUP = 2;
        private const int MIN_BUBBLES_PER_SECOND = 1;

        internal class Bubble : GameObject
        {
            private const float FADE_DURATION = 0.4f;
            private const float Y_SPEED = 150f;

            private readonly Rect _Bounds;

            private readonly float _StartingX;
            private readonly bool _UsesSin;
            private readonly float _XVariance;
            private TAction _FadeAction;
            private Vector2 _Position;
            private Sprite _Sprite;

            private float _XStep;

            public Bubble(int x, Rect bounds, Anchor parentAnchor) : base(true)
            {
                _Bounds = bounds;
                this.ParentAnchor = parentAnchor;

                // Each bubble lands -50 to 49 units from the group's shared X. Y starts between
                // 100 and 199.
                _Position.X = x + _RNG.Next(-50, 50);
                _Position.Y = _RNG.Next(100, 200);
                _StartingX = _Position.X;

                _UsesSin = _RNG.NextDouble() >= 0.5f;

                // Scale ranges from 0.4 to just under 1.0. It multiplies the sway amplitude below,
                // which is 10 to 19 units at full scale.
                var bubbleScale = FADE_DURATION + (float)_RNG.NextDouble() * 0.6f;

                _Sprite = new Sprite("Graphics/GameWide/AmbientEffects/BG_Bubble.png")
                {
                    ParentAnchor = parentAnchor,
                    XOffset = _Position.X,
                    YOffset = _Position.Y,
                    Visible = true,
                    Z = LayoutOrders.GetZValue("WorldMapAmbient"),
                    Scale = bubbleScale,
                    Alpha = 0,
                };

                _FadeAction = AnimationController.AddAlphaAction(_Sprite, 0, 1.0f, durationInSecs: FADE_DURATION);

                _XVariance = _RNG.Next(10, 20) * bubbleScale;
            }

            public override void Dispose()
            {
                if (_FadeAction != null && !_FadeAction.IsComplete)
                    _FadeAction.Cancel ();

                _Sprite?.Dispose();
                _Sprite = null;
                base.Dispose();
            }

            public void OnFadeOut()
            {
                Dispose();
            }

            public override void Update(System.TimeSpan timeSinceLastUpdate)
            {
                // Once Dispose has nulled _Sprite, a later Update only disposes again and returns.
                if (_Sprite == null)
                {
                    Dispose();
                    return;
                }

                // The phase grows by a random fraction of π radians per second, redrawn each
                // update. Choosing sin or cos only shifts where the sway starts.
                _XStep += (float)(Math.PI * timeSinceLastUpdate.TotalSeconds * _RNG.NextDouble());

                _Position.Y -= Y_SPEED * (float)timeSinceLastUpdate.TotalSeconds;
                _Position.X = _StartingX + (float)(_UsesSin ? Math.Sin(_XStep) * _XVariance : Math.Cos(_XStep) * _XVariance);
                _Sprite.SetOffset(_Position);

                // Example: with Height 600 and a start Y of 150, Y must drop 750 units before the
                // fade begins, which takes 5 s at 150 units/s. The IsComplete check waits out the
                // fade-in and stops later updates from stacking fades; OnFadeOut then disposes the
                // bubble.
                if (_Position.Y < -_Bounds.Height)
                {
                    if (_FadeAction == null || _FadeAction.IsComplete)
                        _FadeAction = AnimationController.AddAlphaAction(_Sprite, 1f, 0f, FADE_DURATION, TAction.AnimType.LINEAR, OnFadeOut);
                }
            }
        }

        private readonly List<Bubble> _CreatedBubbles = new List<Bubble>();

        private TimeSpan _BubbleInterval = TimeSpan.FromSeconds(1);
        private TimeSpan _TimeSinceLastBubble = TimeSpan.Zero;
        private readonly Rect _BubbleBounds;
        private readonly float _CurrentBubblesPerSecond = 1;

        public WaterNodeController(Rect bounds)
        {
            _BubbleBounds = bounds;
        }

        public override void Dispose()
        {
            // Disposes every remaining bubble, which cancels any running fade and releases its
            // sprite.
            foreach (var bubble in _CreatedBubbles)
                bubble.Dispose();
            _CreatedBubbles.Clear();
            base.Dispose();
        }

        public override void Init()
        {
        }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
            _TimeSinceLastBubble += timeSinceLastUpdate;
            // The while loop catches up after long updates. With 2.5 s accumulated it creates two
            // groups and carries 0.5 s over.
            while (_TimeSinceLastBubble > _BubbleInterval)
            {
                _TimeSinceLastBubble -= _BubbleInterval;

                // Next(2, 6) gives 2 to 5 bubbles per group.
                var bubbleCount = _RNG.Next(2, 6);
                // One X is drawn per group, so the group's bubbles rise side by side.
                var spawnX = _RNG.Next(-(int)(_BubbleBounds.Width / 2f), (int)(_BubbleBounds.Width / 2f));
                for (var i = 0; i < bubbleCount; i++)
                {
                    _CreatedBubbles.Add(new Bubble (spawnX, _BubbleBounds, ParentAnchor));
                }
            }

            // The interval stays at 1 s while _CurrentBubblesPerSecond is fixed at 1.
            _BubbleInterval = TimeSpan.FromSeconds (1f / _CurrentBubblesPerSecond);

            // Drops bubbles that disposed themselves after fading out.
            _CreatedBubbles.RemoveAll(s => s.IsDisposed());
        }
    }
}
