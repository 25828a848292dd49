/*
 * Represents one segment of a wheel ring as a single sprite set segmentDistance away from the
 * ring's centre. Offsets written to the segment are passed to the sprite with _CenterOffset added.
 * Rotation reads and writes the sprite's rotation directly, and WheelRing sets it on every update.
 * StartAnimating, AnimComplete and StopAnimating are the hooks the ring calls on the winning
 * segment; by default they do nothing and report the animation finished at once.
 */
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using System;

namespace Kraken.Core.GameLogic.Wheel
{
    public class WheelSegment : GameObject, IRotatable, IAlphable, IScalable, IColourable
    {
        protected readonly Sprite _Sprite;
        /// <summary>
        /// Holds (0, -segmentDistance), which is added to every offset passed to the sprite.
        /// </summary>
        protected Vector2 _CenterOffset;

        /// <summary>
        /// _Sprite is set before ParentAnchor and Offset so those setters reach it. _CenterOffset
        /// is set before Offset, so with segmentDistance 120 the sprite starts at (0, -120).
        /// </summary>
        public WheelSegment(Sprite sprite, Anchor parentAnchor, float segmentDistance)
            : base(true)
        {
            _Sprite = sprite;
            AddSprite(_Sprite);
            ParentAnchor = parentAnchor;
            _CenterOffset = new Vector2(0, -segmentDistance);
            Offset = Vector2.Zero;
        }

        #region Virtual Methods
        
        /// <summary>
        /// Does nothing; the segment moves only through the rotation and offsets its ring assigns.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            
        }

        public virtual void StartAnimating()
        {
            
        }

        public virtual bool AnimComplete()
        {
            // Returning true lets WheelRing leave PRECOMPLETE on the first update after the ring
            // stops. An override can return false to hold the ring until an animation ends.
            return true;
        }

        public virtual void StopAnimating()
        {
            
        }

        public virtual void Rotate(float rotation)
        {
            _Sprite.Rotate(rotation);
        }

        public virtual float Rotation
        {
            get { return _Sprite.Rotation; }
            set { _Sprite.Rotation = value; }
        }

        #endregion

        #region Implementation
        
        #region Screen Position/ParentObj

        public override Anchor ParentAnchor
        {
            get
            {
                return base.ParentAnchor;
            }
            set
            {
                base.ParentAnchor = value;
                if (_Sprite == null)
                    return;
                _Sprite.ParentAnchor = value;
            }
        }

        public override Vector2 Offset
        {
            get
            {
                return base.Offset;
            }
            set
            {
                base.Offset = value;
                if (_Sprite == null)
                    return;

                // Example: with segmentDistance 120, Offset (10, 5) places the sprite at (10,
                // -115), while Offset still reads back as (10, 5).
                _Sprite.Offset = (value + _CenterOffset);
            }
        }

        public override float XOffset
        {
            // Like Offset's getter, these getters exclude _CenterOffset, so reading XOffset and
            // writing it straight back leaves the sprite where it is.
            get { return base.XOffset; }
            set
            {
                base.XOffset = value;
                if (_Sprite == null)
                    return;

                _Sprite.XOffset = (value + _CenterOffset.X);
            }
        }

        public override float YOffset
        {
            get { return base.YOffset; }
            set
            {
                base.YOffset = value;
                if (_Sprite == null)
                    return;

                _Sprite.YOffset = (value + _CenterOffset.Y);
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// These fields back the getters; the setters also copy each value to the sprite when it
        /// exists.
        /// </summary>
        protected Vector2 _Scale = Vector2.One;
        protected float _Alpha = 1.0f;
        protected Colour _Colour = Colour.White;

        public virtual float Alpha
        {
            get { return _Alpha; }
            set
            {
                _Alpha = value;
                if (_Sprite == null)
                    return;
                _Sprite.Alpha = value;
            }
        }

        public virtual float Scale
        {
            set
            {
                ScaleX = value;
                ScaleY = value;
            }
        }

        public virtual float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                _Scale.X = value;
                if (_Sprite == null)
                    return;

                _Sprite.ScaleX = value; 
            }
        }

        public virtual float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale.Y = value;
                if (_Sprite == null)
                    return;
                _Sprite.ScaleY = value;
            }
        }

        public virtual Colour Colour
        {
            get { return _Colour; }
            set
            {
                _Colour = value;
                if (_Sprite == null)
                    return;
                _Sprite.Colour = value;
            }
        }

        #endregion

        #region Sub Sprite Access

        public virtual void SetClipper(Vector4 clipperBounds)
        {
            // Only the bounds are set here; turning clipping on is left to the sprite's own
            // clipper state.
            _Sprite.ClipperBounds = clipperBounds;
        }

        #endregion

        #endregion
    }
}
