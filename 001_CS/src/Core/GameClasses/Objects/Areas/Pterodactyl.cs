/*
 * A pterodactyl that flies across the screen on a flap-and-glide cycle and disposes itself once it
 * is past the far edge. Flapping runs frames 1 to NUM_FRAMES and back every 80 ms. The bird sinks
 * while the frame number rises and climbs while it falls. A glide uses frame 5 and a steady sink.
 * Glides start after a random flap time or when the bird goes above the canvas top. They end after
 * a random time or below Y 700, then flapping resumes wings-up so the bird climbs again.
 */
using System;
using Kraken.Core.Assets;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Kraken.Core.GameLogic;
using OpenTK;

namespace CS.Core.GameClasses.Objects.Areas
{
    internal sealed class Pterodactyl : GameObject
    {
        private static readonly Random _Rng = new Random();

        /// <summary>
        /// The {0} placeholder takes the frame number: 1 to NUM_FRAMES while flapping, and 5 while
        /// gliding.
        /// </summary>
        private const string ABOVE_TEXTURE = "Graphics/GameWide/AmbientEffects/BG_Terrodactyl_{0}.png";
        private const string BELOW_TEXTURE = "Graphics/MapCaveman/BG_Terrodactyl_{0}.png";
        private const int NUM_FRAMES = 4;

        private readonly TimeSpan _FrameChangeInterval = TimeSpan.FromMilliseconds(80);
        private TimeSpan _StartGlideInterval = TimeSpan.FromSeconds(3);
        private TimeSpan _EndGlideInterval = TimeSpan.FromSeconds(2);

        private Vector2 _ScreenOffset;

        private readonly Sprite _Sprite;
        private int _CurrentSprite;
        private readonly bool _IsBelow;
        private bool _WingsUp;
        private TimeSpan _TimeSinceFrameChange;
        private TimeSpan _TimeTilGlide;
        private TimeSpan _GlideTime;
        private bool _IsGliding;
        private float _MovementSpeed;

        public Pterodactyl(bool isBelow) : base(true)
        {
            var window = GraphicsManager.GetWindow(0);
            _ScreenOffset = GraphicsManager.GetWindow(0).GetCanvasOffset();
            // The bird starts just off the canvas's left edge at a height of 300–599. The later
            // coin flip may move it to the right.
            Position = new Vector2(-100, _Rng.Next(300, 600)) + _ScreenOffset;
            _CurrentSprite = 1;
            _WingsUp = false;
            _IsGliding = false;

            _IsBelow = isBelow;
            _TimeTilGlide = TimeSpan.Zero;
            _GlideTime = TimeSpan.Zero;

            if (_IsBelow)
            {
                _Sprite = new Sprite(LayoutOrders.GetZValue("BelowReelAmbients"),
                    TextureManager.GetTexture(string.Format(BELOW_TEXTURE, _CurrentSprite))) {Scale = 0.4f + (float) _Rng.NextDouble()*0.3f};
            }
            else
            {
                _Sprite = new Sprite(LayoutOrders.GetZValue("AboveReelAmbients"),
                    TextureManager.GetTexture(string.Format(ABOVE_TEXTURE, _CurrentSprite))) {Scale = 0.7f + (float) _Rng.NextDouble()*0.3f};
            }

            _StartGlideInterval = TimeSpan.FromMilliseconds(_Rng.Next(4000, 7000));
            // The sprite is mirrored once for the default left-to-right flight, and mirrored back
            // below if the bird flies the other way.
            _Sprite.ScaleX = -_Sprite.ScaleX;
            _Sprite.ClipperState = true;
            _Sprite.Position = Position;
            _Sprite.Visible = true;
            _Sprite.ClipperBounds = new Vector4((int) _ScreenOffset.X, (int) _ScreenOffset.Y, (int) window.GetWidth(), (int) window.GetHeight());
            AddSprite(_Sprite);

            // Speed is 300–449 units per second, made negative half the time.
            _MovementSpeed = _Rng.Next(300, 450);
            if (_Rng.NextDouble() > 0.5)
            {
                _MovementSpeed = -_MovementSpeed;
                _Sprite.ScaleX = -_Sprite.ScaleX;

                // A bird flying left starts one sprite width past the window's right edge, so it
                // enters fully hidden.
                X = _ScreenOffset.X + window.GetWidth() + _Sprite.Width;
                _Sprite.X = X;
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            X += _MovementSpeed * (float) timeSinceLastUpdate.TotalSeconds;
            // Wings-up frames climb at 350 per second and the others sink at 100. A full 1→4→1
            // cycle of about 480 ms nets about 60 units upward, since 0.24 × 100 - 0.24 × 350 =
            // -60.
            if (!_IsGliding) Y += (_WingsUp ? -350 : +100)*(float) timeSinceLastUpdate.TotalSeconds;
            else Y += 150*(float) timeSinceLastUpdate.TotalSeconds;
            _Sprite.Position = Position;

            if (_IsGliding)
            {
                _GlideTime += timeSinceLastUpdate;
                
                // The glide ends when the bird drops below 700 or its 2000–2999 ms glide time runs
                // out, whichever comes first.
                if (Y > 700 + _ScreenOffset.Y || _GlideTime > _EndGlideInterval)
                {
                    _IsGliding = false;
                    _TimeTilGlide = TimeSpan.Zero;
                    
                    _StartGlideInterval = TimeSpan.FromMilliseconds(_Rng.Next(4000, 7000));
                    // Flapping resumes at the top frame with wings up, so the first frames after a
                    // glide climb and win back lost height.
                    _CurrentSprite = NUM_FRAMES;
                    _TimeSinceFrameChange = TimeSpan.Zero;
                    _WingsUp = true;
                    _Sprite.Texture = TextureManager.GetTexture(string.Format((_IsBelow ? BELOW_TEXTURE : ABOVE_TEXTURE), _CurrentSprite));
                }
            }
            else
            {
                _TimeSinceFrameChange += timeSinceLastUpdate;
                // The surplus over 80 ms is carried over, which keeps the animation rate steady on
                // uneven frames.
                if (_TimeSinceFrameChange > _FrameChangeInterval)
                {
                    _TimeSinceFrameChange -= _FrameChangeInterval;
                    if (_WingsUp)
                    {
                        _CurrentSprite--;
                        // The frame index turns around at either end, so it bounces between 1 and
                        // NUM_FRAMES and never goes out of range.
                        if (_CurrentSprite <= 1)
                        {
                            _CurrentSprite = 1;
                            _WingsUp = false;
                        }
                    }
                    else
                    {
                        _CurrentSprite++;
                        if (_CurrentSprite >= NUM_FRAMES)
                        {
                            _CurrentSprite = NUM_FRAMES;
                            _WingsUp = true;
                        }
                    }
                    
                    _Sprite.Texture = TextureManager.GetTexture(string.Format((_IsBelow ? BELOW_TEXTURE : ABOVE_TEXTURE), _CurrentSprite));
                }

                _TimeTilGlide += timeSinceLastUpdate;
                // Besides the timer, going above the canvas top forces a glide, and the glide's
                // constant sink brings the bird back down.
                if (Y < 0 + _ScreenOffset.Y || _TimeTilGlide > _StartGlideInterval)
                {
                    _IsGliding = true;
                    _GlideTime = TimeSpan.Zero;
                    _Sprite.Texture = TextureManager.GetTexture(string.Format((_IsBelow ? BELOW_TEXTURE : ABOVE_TEXTURE), 5));
                    _EndGlideInterval = TimeSpan.FromMilliseconds(_Rng.Next(2000, 3000));
                }
            }

            // Disposal happens 2500 units past the left edge when flying right, or once the bird's
            // right edge leaves the canvas on the left.
            if ((_MovementSpeed > 0 && X > 2500 + _ScreenOffset.X) ||
                (_MovementSpeed < 0 && X + _Sprite.Width < _ScreenOffset.X))
            {
                Dispose();
            }
        }
    }
}
