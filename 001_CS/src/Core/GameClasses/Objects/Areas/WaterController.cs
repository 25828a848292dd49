namespace CS.Core.GameClasses.Objects.Areas
{
    using System;
    using System.Collections.Generic;

    using Kraken.Core;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Graphics;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Layout;

    using OpenTK;

    /// <summary>
    /// The water controller.
    /// </summary>
    internal class WaterController : AmbientController
    {
        /// <summary>
        /// The max bubbles one bubble node can create.
        /// </summary>
        private const int MAX_BUBBLES_PER_GROUP = 10;

        /// <summary>
        /// The max bubbles per second that can be maintained.
        /// </summary>
        private const int MAX_BUBBLES_PER_SECOND = 3;

        /// <summary>
        /// The min bubbles one bubble node can create.
        /// </summary>
        private const int MIN_BUBBLES_PER_GROUP = 5;

        /// <summary>
        /// The min bubbles per second that must be maintained.
        /// </summary>
        private const int MIN_BUBBLES_PER_SECOND = 1;

        /// <summary>
        /// The created bubbles list.
        /// </summary>
        private readonly List<Bubble> _CreatedBubbles = new List<Bubble>();

        /// <summary>
        /// The current bubbles per second.
        /// </summary>
        private readonly float _CurrentBubblesPerSecond = 1.0f;

        /// <summary>
        /// The bubble interval.
        /// </summary>
        private TimeSpan _BubbleInterval = TimeSpan.FromSeconds(1);

        /// <summary>
        /// The time since last bubble.
        /// </summary>
        private TimeSpan _TimeSinceLastBubble = TimeSpan.Zero;

        /// <summary>
        /// The random instance used to spawn bubble groups.
        /// </summary>
        private static readonly Random _RNG = new Random();

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            _CreatedBubbles.ForEach(b => b.Dispose());
            _CreatedBubbles.Clear();
            base.Dispose();
        }

        /// <summary>
        /// The init.
        /// </summary>
        public override void Init()
        {
        }

        /// <summary>
        /// The update.
        /// </summary>
        /// <param name="timeSinceLastUpdate">
        /// The time since last update.
        /// </param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (Game.TurboActive || !Enabled)
            {
                _CreatedBubbles.RemoveAll(s => s.IsDisposed());
                return;
            }

            _TimeSinceLastBubble += timeSinceLastUpdate;

            // Each passed interval spawns a group of 5 to 10 bubbles. Every bubble in a group
            // shares one column X in [0, 1919].
            while (_TimeSinceLastBubble > _BubbleInterval)
            {
                _TimeSinceLastBubble -= _BubbleInterval;
                var ran = _RNG.Next(MIN_BUBBLES_PER_GROUP, MAX_BUBBLES_PER_GROUP + 1);
                var x = _RNG.Next(0, 1920);

                // The local name is misleading: it is passed as the Bubble's "above" argument, so
                // about 30% of groups are drawn above the reels.
                var belowReel = (float)_RNG.NextDouble() >= 0.7f;
                for (var i = 0; i < ran; i++)
                {
                    _CreatedBubbles.Add(new Bubble(x, belowReel));
                }
            }

            // _CurrentBubblesPerSecond is readonly at 1, so one group spawns each second. The
            // per-second min and max constants are not used here.
            _BubbleInterval = TimeSpan.FromSeconds(1f / _CurrentBubblesPerSecond);

            _CreatedBubbles.RemoveAll(s => s.IsDisposed());
        }

        /// <summary>
        /// The bubble object.
        /// </summary>
        internal class Bubble : GameObject
        {
            /// <summary>
            /// The Y velocity.
            /// </summary>
            private const float Y_SPEED = 150f;

            /// <summary>
            /// The Random speed instance.
            /// </summary>
            private static readonly Random random = new Random();

            /// <summary>
            /// The scale of the bubble.
            /// </summary>
            private readonly float _Scale;

            /// <summary>
            /// The starting X of the bubble.
            /// </summary>
            private readonly float _StartingX;

            /// <summary>
            /// A value indicating whether sin is used or cos.
            /// </summary>
            private readonly bool _UsesSin;

            /// <summary>
            /// The X variance of the bubble.
            /// </summary>
            private readonly float _XVariance;

            /// <summary>
            /// The bubble position.
            /// </summary>
            private Vector2 _Position;

            /// <summary>
            /// The actual screen position and measures.
            /// </summary>
            private Vector2 _ScreenOffset;

            /// <summary>
            /// The bubble sprite.
            /// </summary>
            private Sprite _Sprite;

            /// <summary>
            /// The X position movement step.
            /// </summary>
            private float _XStep;

            /// <summary>
            /// A value indicating whether the movement is above the reel.
            /// </summary>
            private readonly bool _AboveReel = true;

            /// <summary>
            /// Initializes a new instance of the <see cref="Bubble"/> class.
            /// </summary>
            /// <param name="x">
            /// The x.
            /// </param>
            /// <param name="above">
            /// The above Reel.
            /// </param>
            public Bubble(int x, bool above)
                : base(true)
            {
                var window = GraphicsManager.GetWindow(0);
                _ScreenOffset = window.GetCanvasOffset();
                // Each bubble lies within -25 to +24 of the group column, so one group spreads
                // into a loose cluster.
                _Position.X = x + random.Next(-25, 25) + _ScreenOffset.X;
                // Bubbles start between canvas Y 1200 and 1399, below the view, and rise into it.
                _Position.Y = random.Next(1200, 1400) + _ScreenOffset.Y;
                _StartingX = _Position.X;
                _AboveReel = above;
                _UsesSin = (float)random.NextDouble() >= 0.5f;

                if (_AboveReel)
                {
                    _Sprite = new Sprite("Graphics/GameWide/AmbientEffects/BG_Bubble.png", _Position.X, _Position.Y, false) { Z = LayoutOrders.GetZValue("AboveReelAmbients") };
                    _Scale = 0.4f + ((float)random.NextDouble() * 0.6f);
                }
                else
                {
                    _Sprite = new Sprite("Graphics/MapWater/BG_BubbleB.png", _Position.X, _Position.Y, false) { Z = LayoutOrders.GetZValue("BelowReelAmbients") };
                    _Scale = 0.2f + ((float)random.NextDouble() * 0.5f);
                }

                _Sprite.SetClipperBounds((int)window.GetCanvasOffset().X, (int)_ScreenOffset.Y, (int)window.GetWidth(), (int)window.GetHeight());
                _Sprite.SetClipperState(true);
                _Sprite.Scale = _Scale;
                // The sway width is a random 10 to 19 multiplied by the scale.
                // MAX_BUBBLES_PER_GROUP is used here only as the value 10.
                _XVariance = random.Next(MAX_BUBBLES_PER_GROUP, 20) * _Scale;
            }

            /// <summary>
            /// Releases unmanaged and - optionally - managed resources.
            /// </summary>
            public override void Dispose()
            {
                if (_Sprite != null)
                {
                    _Sprite.Dispose();
                }

                _Sprite = null;

                base.Dispose();
            }

            /// <summary>
            /// The update function.
            /// </summary>
            /// <param name="timeSinceLastUpdate">
            /// Time since the last update.
            /// </param>
            public override void Update(TimeSpan timeSinceLastUpdate)
            {
                if (_Sprite == null)
                {
                    Dispose();
                    return;
                }

                _XStep += (float)(Math.PI * timeSinceLastUpdate.TotalSeconds * random.NextDouble());

                _Position.Y -= Y_SPEED * (float)timeSinceLastUpdate.TotalSeconds;
                _Position.X = _StartingX + (float)((_UsesSin ? Math.Sin(_XStep) * _XVariance : Math.Cos(_XStep) * _XVariance));

                _Sprite.Position = _Position;
                // Bubbles are removed 100 units above the top of the canvas, once fully out of
                // view.
                if (_Position.Y < -100 + _ScreenOffset.Y)
                {
                    Dispose();
                }
            }
        }
    }
}
