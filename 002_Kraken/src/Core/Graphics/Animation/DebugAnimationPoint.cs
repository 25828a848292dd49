namespace Kraken.Core.Graphics.Animation
{
    using Kraken.Core.Assets;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Graphics.Sprites.Primitives;
    using Kraken.Core.Interfaces;
    using OpenTK;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Provides a helpful visualisation on how an animation will look, including all values
    /// </summary>
    public class DebugAnimationPoint : GameObject, IRotatable, IScalable, IAlphable, IColourable
    {
        #region Constants

        /// <summary>
        /// The outline is drawn this many pixels thick, and its side edges sit half this width
        /// outside the main rectangle so that they do not cover it.
        /// </summary>
        private const float
            OUTLINE_WIDTH = 6f,
            LINE_HEIGHT = 20f,
            SPACING_HEIGHT = -6f;

        #endregion

        #region ReadOnly Fields

        /// <summary>
        /// A white pixel stretched to the given size and tinted. Its layer is one below the
        /// outline's, so the outline draws on the same sprite list just above it.
        /// </summary>
        private readonly Sprite _Main;
        private readonly BatchLine _Outline;
        /// <summary>
        /// This is fixed at construction from the alignments. Changing the alignment or the size of
        /// _Main later would leave the outline out of place.
        /// </summary>
        private readonly Vector2 _OutlinePositionOffset;

        #endregion

        #region Fields

        /// <summary>
        /// The current alpha value of this debug view. Same as <see cref="Alpha"/>
        /// </summary>
        public float CurrentAlpha;
        /// <summary>
        /// The current colour value of this debug view. Same as <see cref="Colour"/>
        /// </summary>
        public Colour CurrentColour;
        /// <summary>
        /// The current position value of this debug view. Same as <see cref="GameObject.Position"/>
        /// </summary>
        public Vector2 CurrentPosition;
        /// <summary>
        /// The current rotation value of this debug view. Same as <see cref="Rotation"/>
        /// </summary>
        public float CurrentRotation;
        /// <summary>
        /// The current scale value of this debug view. Same as <see cref="Scale"/>
        /// </summary>
        public Vector2 CurrentScale;
        /// <summary>
        /// The current rotation origin value of this debug view. Same as RotationOrigin of this view
        /// </summary>
        public Vector2 RotationOrigin;
        /// <summary>
        /// The current scale origin value of this debug view. Same as ScaleOrigin of this view
        /// </summary>
        public Vector2 ScaleOrigin;

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new DebugAnimationPoint object
        /// </summary>
        /// <param name="position">The position of the main rectangle</param>
        /// <param name="width">The width of the main rectangle in pixels</param>
        /// <param name="height">The height of the main rectangle in pixels</param>
        /// <param name="rotationOrigin">The rotation origin of the main rectangle</param>
        /// <param name="scaleOrigin">The scale origin of the main rectangle</param>
        /// <param name="colour">Tints the main rectangle with the given colour</param>
        /// <param name="alpha">The alpha of the main rectangle</param>
        /// <param name="horizontalAlign">The horizontal alignment. Defaults to LEFT, which is the standard 0 position for animation</param>
        /// <param name="verticalAlign">The vertical alignment. Defaults to TOP, which is the standard 0 position for animation</param>
        /// <param name="scale">Initial scale of the main rectangle. Defaults to 1 for the standard 1:1 scale.</param>
        /// <param name="rotation">Initial rotation of the debug object in radians</param>
        public DebugAnimationPoint(Vector2 position,
                                   float width, float height,
                                   Vector2 rotationOrigin, Vector2 scaleOrigin,
                                   Colour colour, float alpha,
                                   Sprite.HorizontalAlignment horizontalAlign = Sprite.HorizontalAlignment.LEFT,
                                   Sprite.VerticalAlignment verticalAlign = Sprite.VerticalAlignment.TOP,
                                   float scale = 1f, float rotation = 0f)
            : base(true)
        {
            //Main rectangle
            _Main = new Sprite(int.MaxValue - 1, TextureManager.GetWhitePixel())
            {
                Width = width, Height = height,
                RotationOrigin = rotationOrigin, ScaleOrigin = scaleOrigin,
                HorizontalAlign = horizontalAlign, VerticalAlign = verticalAlign,
                Scale = scale,
                Rotation = rotation
            };
            // Position, colour and alpha are set after the initializer, so the sprite already has
            // its width, height and alignment when they are applied.
            _Main.Position = position;
            _Main.Colour = colour;
            _Main.Alpha = alpha;
            AddSprite(_Main);

            //Outline
            var line = new List<Vector2>
            {
                position + new Vector2(width / 2f, SPACING_HEIGHT),
                position + new Vector2(width + OUTLINE_WIDTH / 2f, SPACING_HEIGHT),
                position + new Vector2(width + OUTLINE_WIDTH / 2f, height),
                position + new Vector2(-OUTLINE_WIDTH / 2f, height),
                position + new Vector2(-OUTLINE_WIDTH / 2f, SPACING_HEIGHT),
                position + new Vector2(width / 2f, SPACING_HEIGHT),
                position + new Vector2(width / 2f, -LINE_HEIGHT)
            };

            // The outline uses layer int.MaxValue, one above the main rectangle. It gets the same
            // scale and rotation, so both shapes transform together.
            _Outline = new BatchLine(int.MaxValue, line, Colour.Black, OUTLINE_WIDTH)
            {
                Scale = scale,
                Rotation = rotation
            };

            //Offset position
            _OutlinePositionOffset = Vector2.Zero;

            // This shifts the outline by the same amount the sprite alignment shifts the
            // rectangle. For example, with width 100 and CENTER the offset X is -50, and with
            // RIGHT it is -100. An alignment with no case here keeps an offset of 0.
            switch (horizontalAlign)
            {
                case Sprite.HorizontalAlignment.LEFT:
                    _OutlinePositionOffset.X = 0;
                    break;
                case Sprite.HorizontalAlignment.CENTER:
                    _OutlinePositionOffset.X = -_Main.Width / 2f;
                    break;
                case Sprite.HorizontalAlignment.RIGHT:
                    _OutlinePositionOffset.X = -_Main.Width;
                    break;
            }

            // This works the same way as the horizontal offset but uses the height. For example,
            // with height 40 and BOTTOM the offset Y is -40.
            switch (verticalAlign)
            {
                case Sprite.VerticalAlignment.TOP:
                    _OutlinePositionOffset.Y = 0;
                    break;
                case Sprite.VerticalAlignment.CENTER:
                    _OutlinePositionOffset.Y = -_Main.Height / 2f;
                    break;
                case Sprite.VerticalAlignment.BOTTOM:
                    _OutlinePositionOffset.Y = -_Main.Height;
                    break;
            }

            //Offset the rotation/scale origin
            Vector2 originOffset = new Vector2(width / 2f, SPACING_HEIGHT) + _OutlinePositionOffset;


            // The outline's position is its first point, the top middle at (width/2,
            // SPACING_HEIGHT), plus the offset. Its origins are therefore re-expressed relative to
            // that point. For example, with width 100, LEFT/TOP and rotation origin (50,20), the
            // outline's origin is (50,20)-(50,-6) = (0,26).
            _Outline.Position = line.First() + _OutlinePositionOffset;
            _Outline.ScaleOrigin = scaleOrigin - originOffset;
            _Outline.RotationOrigin = rotationOrigin - originOffset;
            AddSprite(_Outline);

            //Debug
            RotationOrigin = rotationOrigin;
            // These fields mirror the values that were passed in. They are kept separately from
            // the sprites so they can be read without querying the sprites.
            ScaleOrigin = scaleOrigin;
            CurrentPosition = position;
            // The constructor takes a single uniform scale, so both axes start equal.
            CurrentScale = new Vector2(scale, scale);
            CurrentRotation = rotation;
            CurrentColour = colour;
            CurrentAlpha = alpha;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Sets the alpha of this DebugAnimation object. Updates <see cref="CurrentAlpha"/> too
        /// </summary>
        public float Alpha
        {
            // Reads come from the main rectangle only. The outline always stays black and opaque.
            get { return _Main.Alpha; }
            set
            {
                _Main.Alpha = value;
                CurrentAlpha = value;
            }
        }

        /// <summary>
        /// Sets the colour of this DebugAnimation object. Updates <see cref="CurrentColour"/> too
        /// </summary>
        public Colour Colour
        {
            // The colour applies only to the main rectangle. The outline stays Colour.Black.
            get { return _Main.Colour; }
            set
            {
                _Main.Colour = value;
                CurrentColour = value;
            }
        }

        /// <summary>
        /// Sets the rotation of this DebugAnimation object. Updates <see cref="CurrentRotation"/> too
        /// </summary>
        public float Rotation
        {
            get { return _Main.Rotation; }
            set
            {
                // Both shapes are rotated, each about its own origin. The constructor aligned
                // those origins to the same point.
                _Main.Rotation = value;
                _Outline.Rotation = value;
                CurrentRotation = value;
            }
        }

        /// <summary>
        /// Sets the scale of this DebugAnimation object. Updates <see cref="CurrentScale"/> too
        /// </summary>
        public virtual float Scale
        {
            // Setting the scale also resets any per-axis scale previously set through ScaleX or
            // ScaleY.
            set
            {
                _Main.Scale = value;
                _Outline.Scale = value;
                CurrentScale = new Vector2(value, value);
            }
        }

        /// <summary>
        /// The scale in x
        /// </summary>
        public float ScaleX
        {
            // Reads come from the mirrored field rather than the sprite, so the value returned is
            // the last value assigned through this object.
            get { return CurrentScale.X; }
            set
            {
                _Main.ScaleX = value;
                _Outline.ScaleX = value;
                CurrentScale.X = value;
            }
        }

        /// <summary>
        /// The scale in y
        /// </summary>
        public float ScaleY
        {
            get { return CurrentScale.Y; }
            set
            {
                _Main.ScaleY = value;
                _Outline.ScaleY = value;
                CurrentScale.Y = value;
            }
        }

        /// <summary>
        /// Sets the Position on the GameObject, which sets the position of the sprite
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public override Vector2 Position
        {
            // The outline is positioned from the main rectangle's width, the SPACING_HEIGHT lift
            // and the alignment offset. This matches the calculation in the constructor, so moving
            // the object keeps the outline around the rectangle.
            get { return _Main.Position; }
            set
            {
                base.Position = value;
                _Main.Position = value;
                // If Width changes after construction, this uses the new width while
                // _OutlinePositionOffset still reflects the old one.
                var calc = value + new Vector2(_Main.Width / 2f, SPACING_HEIGHT);
                _Outline.Position = calc + _OutlinePositionOffset;
                CurrentPosition = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Values only change through the property setters, so there is no per-frame state to
        /// advance.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Nothing to update
        }

        public void Rotate(float rotation)
        {
        }
        #endregion
    }
}
