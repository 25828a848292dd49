namespace CS.Core.GameClasses.Objects.Areas
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Kraken.Core;
    using Kraken.Core.Assets;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Graphics;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Layout;

    using OpenTK;

    /// <summary>
    /// The snow controller.
    /// </summary>
    internal class SnowController : AmbientController
    {
        /// <summary>
        /// Defines the currently needed amount of flakes that shall be generated every second.
        /// </summary>
        private const float CURRENT_FLAKES_PER_SECOND = 10f;

        /// <summary>
        /// Defines the minimum necessary amout of flakes that shall be generated every second.
        /// </summary>
        private const int MIN_FLAKES_PER_SECOND = 10;

        /// <summary>
        /// Defines the collection of <see cref="Snow"/> currently managed by this instance.
        /// </summary>
        private readonly List<Snow> _CreatedSnow = new List<Snow>();

        /// <summary>
        /// Defines the span of time that must pass until another <see cref="Snow"/> instance is created.
        /// </summary>
        private TimeSpan _FlakeInterval = TimeSpan.FromSeconds(1f / CURRENT_FLAKES_PER_SECOND);

        /// <summary>
        /// Defines the span of time accrued since the last new <see cref="Snow"/> instance was created.
        /// </summary>
        private TimeSpan _TimeSinceLastFlake = TimeSpan.Zero;

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            _CreatedSnow.ForEach(s => s.Dispose());
            _CreatedSnow.Clear();
            base.Dispose();
        }

        /// <summary>
        /// The initializing function for snow.
        /// </summary>
        public override void Init()
        {
        }

        /// <summary>
        /// The snow update function, decided if new "Snow" should be created.
        /// </summary>
        /// <param name="timeSinceLastUpdate">
        /// The time since last update.
        /// </param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // While turbo is on or the effect is disabled, no new flakes spawn. Existing flakes
            // keep updating through their own Update until they leave the screen, and only
            // disposed flakes are pruned here.
            if (Game.TurboActive || !Enabled)
            {
                _CreatedSnow.RemoveAll(s => s.IsDisposed());
                return;
            }

            _TimeSinceLastFlake += timeSinceLastUpdate;
            // This loop spawns one flake for every whole interval that has passed, so a long frame
            // catches up. At 10 per second, a 0.35 s frame spawns 3 flakes and carries 0.05 s into
            // the next frame.
            while (_TimeSinceLastFlake > _FlakeInterval)
            {
                _TimeSinceLastFlake -= _FlakeInterval;
                _CreatedSnow.Add(new Snow());
            }

            // The interval is rebuilt every frame from the constant, so the rate stays at 10 per
            // second.
            _FlakeInterval = TimeSpan.FromSeconds(1f / CURRENT_FLAKES_PER_SECOND);

            _CreatedSnow.RemoveAll(s => s.IsDisposed());
        }

        /// <summary>
        /// Defines a game object to represent the visual construct named "snow" that is falling from the sky.
        /// </summary>
        internal class Snow : GameObject
        {
            /// <summary>
            /// Defines the falling speed of a <see cref="Snow"/> instance.
            /// </summary>
            private const float Y_SPEED = 150f;

            /// <summary>
            /// Defines the default radnom instance used by all <see cref="Snow"/> instances.
            /// </summary>
            private static readonly Random _RNG = new Random();

            /// <summary>
            /// Defines the fictional x-position at which a new <see cref="Snow"/> instance starts.
            /// </summary>
            private readonly float _StartingX;

            /// <summary>
            /// Defines whether or not the new <see cref="Snow"/> instance shall be "swinging" in form of a sinus curve (if possible) or a cosinus curve (otherwise).
            /// </summary>
            private readonly bool _UsesSin;

            /// <summary>
            /// Defines the variance in x-position independent of the shape the <see cref="Snow"/> instance moves in.
            /// </summary>
            private readonly float _XVariance;

            /// <summary>
            /// Defines the two-component offset value to apply to the <see cref="Sprite"/> it is associated with.
            /// </summary>
            private Vector2 _Position;

            /// <summary>
            /// Defines the actual screen position and measures.
            /// </summary>
            private Vector2 _ScreenOffset;

            /// <summary>
            /// Defines the <see cref="Sprite"/> representing the <see cref="Snow"/> instance itself.
            /// </summary>
            private Sprite _Sprite;

            /// <summary>
            /// Defines the x-movement step to apply for the visual "swinging" movement.
            /// </summary>
            private float _XStep;

            /// <summary>
            /// Initializes a new instance of the <see cref="Snow"/> class.
            /// </summary>
            public Snow()
                : base(true)
            {
                var window = GraphicsManager.GetWindow(0);
                _ScreenOffset = GraphicsManager.GetWindow(0).GetCanvasOffset();
                // Flakes spawn across X from -100 to 2019 and from 350 to 100 units above the
                // canvas, so they fall into view instead of appearing on screen.
                _Position.X = _RNG.Next(-100, 2020) + _ScreenOffset.X;
                _Position.Y = _RNG.Next(-350, -100) + _ScreenOffset.Y;
                _StartingX = _Position.X;

                // About 10% of flakes are drawn above the reels, at a larger scale and with a
                // texture from a different folder. Both branches choose one of seven variants,
                // numbered 1 to 7.
                var aboveReel = (float)_RNG.NextDouble() >= 0.9f;
                _UsesSin = (float)_RNG.NextDouble() >= 0.5f;

                float scale;
                if (aboveReel)
                {
                    _Sprite = new Sprite(string.Format("Graphics/GameWide/AmbientEffects/BG_Snowflake_{0}.png", _RNG.Next(1, 8)), _Position.X, _Position.Y, false) { Z = LayoutOrders.GetZValue("AboveReelAmbients") };
                    scale = 0.6f + ((float)_RNG.NextDouble() * 0.4f);
                }
                else
                {
                    _Sprite = new Sprite(string.Format("Graphics/MapSnow/BG_Snowflake_{0}B.png", _RNG.Next(1, 8)), _Position.X, _Position.Y, false) { Z = LayoutOrders.GetZValue("BelowReelAmbients") };
                    scale = 0.4f + ((float)_RNG.NextDouble() * 0.3f);
                }

                _Sprite.Scale = scale;
                _Sprite.SetClipperBounds((int)_ScreenOffset.X, (int)_ScreenOffset.Y, (int)window.GetWidth(), (int)window.GetHeight());
                _Sprite.SetClipperState(true);

                // The sway width is a random 10 to 19 multiplied by the scale.
                // MIN_FLAKES_PER_SECOND is used here only as the value 10.
                _XVariance = _RNG.Next(MIN_FLAKES_PER_SECOND, 20) * scale;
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
            /// Update the position and destroys the game product once the game product is outside the end of the flake area.
            /// </summary>
            /// <param name="timeSinceLastUpdate">
            /// The time since last update.
            /// </param>
            public override void Update(TimeSpan timeSinceLastUpdate)
            {
                // After disposal _Sprite is null. Calling Dispose again here ends a flake whose
                // Update is still being called.
                if (_Sprite == null)
                {
                    Dispose();
                    return;
                }

                _XStep += (float)(Math.PI * timeSinceLastUpdate.TotalSeconds * _RNG.NextDouble());

                _Position.Y += Y_SPEED * (float)timeSinceLastUpdate.TotalSeconds;
                _Position.X = _StartingX + (float)((_UsesSin ? Math.Sin(_XStep) * _XVariance : Math.Cos(_XStep) * _XVariance));

                _Sprite.Position = _Position;

                // Flakes are removed once they pass canvas Y 1200, a fixed limit that does not
                // depend on the window height.
                if (_Position.Y > 1200f + _ScreenOffset.Y)
                {
                    Dispose();
                }
            }
        }
    }
}
