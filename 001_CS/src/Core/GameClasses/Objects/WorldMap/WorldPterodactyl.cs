/*
 * Animates a flying sprite that crosses a band near the top of the given bounds and turns around
 * at each side. Update is a three-state machine. IDLE flaps and drifts sideways. At each turn
 * there is a chance of switching to GLIDING, which descends on a fixed texture. Reaching the far
 * side in GLIDING switches to RISING, which climbs back to the band and then returns to IDLE.
 * UpdateSprite supplies the wing-flap frames for IDLE and RISING.
 */
using System;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Graphics;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace CS.Core.GameClasses.Objects.WorldMap
{
    /// <summary>
    /// Flying dinosaur object.
    /// </summary>
    internal sealed class WorldPterodactyl : GameObject
    {
        /// <summary>
        /// Total number of flying frames.
        /// </summary>
        private const int NUM_FRAMES = 4;

        /// <summary>
        /// Texture string base.
        /// </summary>
        private const string TEXTURE_NAME = "Graphics/GameWide/AmbientEffects/BG_Terrodactyl_{0}.png";

        /// <summary>
        /// Interval between frames.
        /// </summary>
        private readonly TimeSpan _FrameChangeInterval = TimeSpan.FromMilliseconds(80);

        /// <summary>
        /// Random number generator.
        /// </summary>
        private static readonly Random _Rng = new Random();

        /// <summary>
        /// Bounds of the sprite.
        /// </summary>
        private readonly Rect _Bounds;

        /// <summary>
        /// Pteranodon sprite.
        /// </summary>
        private readonly Sprite _Sprite;

        /// <summary>
        /// Frame we are rendering.
        /// </summary>
        private int _CurrentFrame;

        /// <summary>
        /// Top corner of sign.
        /// </summary>
        private readonly Vector2 _SignOffset = new Vector2(50, 50);

        /// <summary>
        /// Wings up?
        /// </summary>
        private bool _WingsUp;

        /// <summary>
        /// Time since last frame update.
        /// </summary>
        private TimeSpan _TimeSinceFrameChange;

        /// <summary>
        /// Top left point of destination board.
        /// </summary>
        private Vector2 _TopLeft;

        /// <summary>
        /// Top right point of destination board.
        /// </summary>
        private Vector2 _TopRight;

        /// <summary>
        /// Flight phases stepped by Update; IDLE is both the starting and the resting state.
        /// </summary>
        private enum AnimState
        {
            IDLE,
            GLIDING,
            RISING
        }

        private AnimState _CurrentState;

        /// <summary>
        /// Constructor.
        /// </summary>
        public WorldPterodactyl(Anchor parentAnchor, Rect bounds)
            : base(true, false)
        {
            ParentAnchor = parentAnchor;
            _Bounds = bounds;

            // Both turn points share the Y value -Height + 50. For bounds 800x600 the left point
            // is (-350, -550) and the right point is (350, -550).
            _TopLeft = new Vector2(-_Bounds.Width / 2f, -_Bounds.Height) + _SignOffset;
            _TopRight = new Vector2(_Bounds.Width / 2 - _SignOffset.X, -_Bounds.Height + _SignOffset.Y);

            // Frame numbers are embedded in the texture name, so frames 1 to 4 and the glide frame
            // 5 each map to a separate file.
            _CurrentFrame = 1;
            _Sprite = new Sprite(LayoutOrders.GetZValue("WorldMapAmbient"),
                TextureManager.GetTexture(string.Format(TEXTURE_NAME, _CurrentFrame)))
            {
                Visible = true,
                ParentAnchor = parentAnchor,
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                Offset = _TopLeft,
                ScaleX = -0.7f,
                ScaleY = 0.7f
            };
            AddSprite(_Sprite);

            _CurrentState = AnimState.IDLE;
        }

        /// <summary>
        /// Called when enough time has passed since the last update.
        /// Called before Draw.
        /// </summary>
        /// <param name="timeSinceLastUpdate">Time since last update.</param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            switch (_CurrentState)
            {
                case AnimState.IDLE:
                    UpdateSprite(timeSinceLastUpdate);
                    // The horizontal speed of 200 per second is scaled by frame time, so the
                    // distance covered does not depend on the frame rate.
                    _Sprite.XOffset += ((_Sprite.ScaleX < 0) ? 200 : -200) * (float)timeSinceLastUpdate.TotalSeconds;
                    // Flapping makes the sprite bob: YOffset falls while the wings are up and
                    // rises while they are down.
                    _Sprite.YOffset += (_WingsUp ? -100 : 100) * (float)timeSinceLastUpdate.TotalSeconds;

                    if (_Sprite.XOffset > _TopRight.X || _Sprite.XOffset < _TopLeft.X)
                    {
                        // Clamping to the edge the sprite was heading for before flipping ScaleX
                        // keeps it inside the span and reverses its course.
                        _Sprite.XOffset = (_Sprite.ScaleX < 0) ? _TopRight.X : _TopLeft.X;
                        _Sprite.ScaleX = -_Sprite.ScaleX;
                        // The generator is static and shared by all instances; roughly one turn in
                        // four starts a glide.
                        if (_Rng.NextDouble() > 0.75)
                        {
                            _CurrentState = AnimState.GLIDING;
                            _Sprite.Texture = TextureManager.GetTexture(string.Format(TEXTURE_NAME, 5));
                        }
                    }
                    break;
                case AnimState.GLIDING:
                    // The glide is faster sideways than IDLE and only ever increases YOffset, so
                    // it loses height until the next edge is reached.
                    _Sprite.XOffset += ((_Sprite.ScaleX < 0) ? 300 : -300) * (float)timeSinceLastUpdate.TotalSeconds;
                    _Sprite.YOffset += 250 * (float)timeSinceLastUpdate.TotalSeconds;
                    if (_Sprite.XOffset > _TopRight.X || _Sprite.XOffset < _TopLeft.X)
                    {
                        _Sprite.XOffset = (_Sprite.ScaleX < 0) ? _TopRight.X : _TopLeft.X;
                        _Sprite.ScaleX = -_Sprite.ScaleX;
                        // Starting RISING on frame 4 with the wings up makes the next UpdateSprite
                        // step show frame 3, continuing the down-count.
                        _CurrentFrame = 4;
                        _TimeSinceFrameChange = TimeSpan.Zero;
                        _WingsUp = true;
                        _Sprite.Texture = TextureManager.GetTexture(string.Format(TEXTURE_NAME, _CurrentFrame));
                        _CurrentState = AnimState.RISING;
                    }
                    break;
                case AnimState.RISING:
                    UpdateSprite(timeSinceLastUpdate);
                    // Climbing continues only while YOffset is still past the band line shared by
                    // both turn points.
                    if (_Sprite.YOffset > -_Bounds.Height + _SignOffset.Y)
                    {
                        _Sprite.YOffset += (_WingsUp ? -300 : 100) * (float)timeSinceLastUpdate.TotalSeconds;
                        // The clamp stops the climb from overshooting the band. On the next update
                        // the test above then fails, so the state returns to IDLE.
                        if (_Sprite.YOffset < _TopRight.Y)
                        {
                            _Sprite.YOffset = _TopRight.Y;
                        }
                    }
                    else
                    {
                        _CurrentState = AnimState.IDLE;
                    }
                    break;
            }
        }

        /// <summary>
        /// Frame any frame updates that need to take place.
        /// </summary>
        /// <param name="timeSinceLastUpdate">Time since last update.</param>
        private void UpdateSprite(TimeSpan timeSinceLastUpdate)
        {
            _TimeSinceFrameChange += timeSinceLastUpdate;
            // At most one frame advances per call, even if several intervals have built up. The
            // remainder is kept rather than reset, so the timing does not drift.
            if (_TimeSinceFrameChange > _FrameChangeInterval)
            {
                _TimeSinceFrameChange -= _FrameChangeInterval;
                if (_WingsUp)
                {
                    // Frames ping-pong between 1 and 4. Starting from frame 1 with the wings down
                    // the sequence is 2, 3, 4, 3, 2, 1, 2, and so on. Going past either end
                    // bounces to the neighbouring frame and flips _WingsUp.
                    _CurrentFrame--;
                    if (_CurrentFrame < 1)
                    {
                        _CurrentFrame = 2;
                        _WingsUp = false;
                    }
                }
                else
                {
                    _CurrentFrame++;
                    if (_CurrentFrame > NUM_FRAMES)
                    {
                        _CurrentFrame = NUM_FRAMES - 1;
                        _WingsUp = true;
                    }
                }

                // The texture is reloaded only when the frame has changed, not on every update.
                _Sprite.Texture = TextureManager.GetTexture(string.Format(TEXTURE_NAME, _CurrentFrame));
            }
        }
    }
}
