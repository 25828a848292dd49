/*
 * A dragon sprite that flies horizontally across a region and disposes itself once it is well past
 * the far edge. One constructor places it in screen space relative to the window's canvas offset.
 * The other attaches it to a layout anchor and moves it by offset within the given bounds. Update
 * picks the mode by whether ParentAnchor is set and advances the dragon by speed times elapsed
 * seconds. Each dragon randomly starts either on the left moving right or on the right moving
 * left, and the sign of ScaleX is always opposite to the sign of the speed.
 */
using System;
using Kraken.Core;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;
using Random = System.Random;

namespace CS.Core.GameClasses.Objects.Areas
{
    internal sealed class Dragon : GameObject
    {
        #region .ctors

        internal Dragon(bool aboveReel)
            : base(true)
        {
            var window = GraphicsManager.GetWindow(0);

            _ScreenOffset = window.GetCanvasOffset();

            // Above-reel dragons get a scale of 1 to 2; below-reel dragons get 1.5 to 2 and use a
            // different sprite set.
            if (aboveReel)
            {
                var scale = 1f + (float) _Rng.NextDouble();
                _Dragon = new AnimSprite("Graphics/GameWide/AmbientEffects/Dragon", 42, "Dragon_{0:0000}", 1)
                          {
                              ScaleX = -scale,
                              ScaleY = scale,
                              Z = LayoutOrders.GetZValue("AboveReelAmbients")
                          };
            }
            else
            {
                var scale = 1.5f + (float) (_Rng.NextDouble()*0.5);
                _Dragon = new AnimSprite("Graphics/MapDragons/Dragon", 42, "Dragon_{0:0000}", 1)
                          {
                              ScaleX = -scale,
                              ScaleY = scale,
                              Z = LayoutOrders.GetZValue("BelowReelAmbients")
                          };
            }


            // Starts 600 units left of the canvas, at a random height of 300–599 units.
            _Dragon.Position = new Vector2(-600, _Rng.Next(300, 600)) + _ScreenOffset;

            // Speed grows with scale: a roll of 350 at scale 1.5 gives 525 units per second.
            _MovementSpeed = _Rng.Next(300, 400) * _Dragon.ScaleY;

            if (_Rng.NextDouble() > 0.5)
            {
                // The right-side start sits one sprite width beyond the window's right edge.
                _Dragon.X = _ScreenOffset.X + window.GetWidth() + _Dragon.Width;
                _MovementSpeed = -_MovementSpeed;
                _Dragon.ScaleX = -_Dragon.ScaleX;
            }

            _Dragon.EndBehaviour = AnimSprite.EndAnimBehaviour.LOOP_AT_END;
            _Dragon.Playing = true;
            _Dragon.Fps = 30;
            _Dragon.Visible = true;
            _Dragon.ScaleOriginPercent = new Vector2(0.5f, 0.5f);
            _Dragon.ClipperState = true;
            _Dragon.ClipperBounds = new Vector4(_ScreenOffset.X, _ScreenOffset.Y, window.GetWidth(), window.GetHeight());
            AddSprite(_Dragon);
        }

        internal Dragon(Anchor parentAnchor, Rect bounds)
            : base(true)
        {
            var scale = 0.5f + (float) _Rng.NextDouble();
            // Offset X starts 400 units left of the bounds. Y is random in [bounds.Y, bounds.Y +
            // bounds.Height − 400), so Random.Next throws if bounds.Height is below 400.
            var dragon = new AnimSprite("Graphics/GameWide/AmbientEffects/Dragon", 42, "Dragon_{0:0000}", 1)
                         {
                             ScaleX = -scale,
                             ScaleY = scale,
                             Z = LayoutOrders.GetZValue("WorldMapAmbient"),
                             ParentAnchor = parentAnchor,
                             Offset = new Vector2(bounds.X - 400, _Rng.Next((int) bounds.Y, (int) (bounds.Y + bounds.Height - 400))),
                             ScaleOriginPercent = new Vector2(0.5f, 0.5f),
                             EndBehaviour = AnimSprite.EndAnimBehaviour.LOOP_AT_END,
                             Playing = true,
                             Fps = 30
                         };
            dragon.Visible = true;
            dragon.ClipperState = true;
            // The clip rectangle is the size of the bounds, centred horizontally on the anchor and
            // extending Height from it (anchor.Y − Height). LayoutPositionUpdate recomputes it the
            // same way when the anchor moves.
            dragon.ClipperBounds = new Vector4(parentAnchor.X - bounds.Width/2,
                                               parentAnchor.Y - bounds.Height,
                                               bounds.Width,
                                               bounds.Height);
            _Dragon = dragon;
            AddSprite(_Dragon);

            _MovementSpeed = _Rng.Next(300, 500) * _Dragon.ScaleY;

            if (_Rng.NextDouble() > 0.5)
            {
                // The right-side start is 400 units plus one sprite width beyond the bounds' right
                // edge.
                _Dragon.XOffset = bounds.TopRight().X + 400 + _Dragon.Width;
                _MovementSpeed = -_MovementSpeed;
                _Dragon.ScaleX = -_Dragon.ScaleX;
            }

            _Bounds = bounds;

            ParentAnchor = parentAnchor;
        }

        #endregion

        #region fields

        private static readonly Random _Rng = new Random();
        private readonly AnimSprite _Dragon;
        private readonly Rect _Bounds;
        private readonly Vector2 _ScreenOffset;
        private float _MovementSpeed;

        #endregion

        public override void LayoutPositionUpdate(Anchor anchor)
        {
            base.LayoutPositionUpdate(anchor);

            if (anchor == null || _Dragon == null)
                return;

            // Rebuilds the clip rectangle from the new anchor position so that clipping follows
            // the anchor.
            _Dragon.ClipperBounds = new Vector4(anchor.X - _Bounds.Width/2,
                                                anchor.Y - _Bounds.Height,
                                                _Bounds.Width,
                                                _Bounds.Height);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (ParentAnchor != null)
            {
                // In anchored mode, a dragon moving right disposes once XOffset passes
                // bounds.Width; one moving left disposes once its right edge is 500 units past
                // bounds.X.
                _Dragon.XOffset += (float) (_MovementSpeed*timeSinceLastUpdate.TotalSeconds);
                if ((_MovementSpeed > 0 && _Dragon.XOffset > _Bounds.Width)
                    || (_MovementSpeed < 0 && _Dragon.XOffset + _Dragon.Width + 500 < _Bounds.X))
                    Dispose();
            }
            else
            {
                _Dragon.X += (float) (_MovementSpeed*timeSinceLastUpdate.TotalSeconds);
                // Screen mode uses a fixed cut-off 2000 units right of the canvas offset, or 500
                // units past its left edge. At 525 units/s and 1/60 s per update, X moves about
                // 8.75 units per frame.
                if ((_MovementSpeed > 0 && _Dragon.X > 2000 + _ScreenOffset.X)
                    || (_MovementSpeed < 0 && _Dragon.X + _Dragon.Width + 500 < _ScreenOffset.X))
                    Dispose();
            }
        }
    }
}
