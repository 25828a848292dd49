/*
 * A map marker made of three children that share one parent anchor and base offset. The children
 * are the target sprite, a stake-times-multiplier text offset −92 on Y, and a yellow score text
 * offset +86. The multiplier text is rebuilt whenever the OnStakeChange game event fires; the
 * handler is hooked in the constructor and unhooked in Dispose. The setters for XOffset, clipping
 * and uniform scale fan out to all three children, while Scale, ScaleX and ScaleY act on the
 * target sprite alone.
 */
using System;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using CS.Core.Global;

namespace CS.Core.GameClasses.Objects.Map
{
    public class TargetSprite : GameObject, IScalable
    {
        #region constants

        private const float MULTIPLIER_Y_OFFSET = -92f;
        private const float SCORE_Y_OFFSET = 86;
        private const float TEXT_SCALE = 0.7f;

        #endregion

        #region fields

        public Sprite Target { get; }

        private readonly int _Multiplier;
        private readonly TextPrinter _MultiplierTextPrinter;
        /// <summary>
        /// The scale factor for the multiplier text; the score text always uses TEXT_SCALE.
        /// </summary>
        private readonly float _ScoreScale;
        private readonly TextPrinter _ScoreTextPrinter;

        #endregion

        #region .ctors

        public TargetSprite(int z,
                            string textureName,
                            int score,
                            int multiplier,
                            Anchor parentAnchor,
                            Vector2 targetOffset,
                            float targetAlpha = 1f,
                            float scoreScale = TEXT_SCALE,
                            float multOffset = MULTIPLIER_Y_OFFSET)
            : base(true)
        {
            _ScoreScale = scoreScale;
            _Multiplier = multiplier;

            Target = new Sprite(z, TextureManager.GetTexture(textureName))
                     {
                         ParentAnchor = parentAnchor,
                         HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                         VerticalAlign = Sprite.VerticalAlignment.CENTER,
                         Offset = targetOffset
                     };
            // Clipping is switched on here, but the bounds only arrive through SetClipperBounds.
            Target.Visible = true;
            Target.ClipperState = true;
            AddSprite(Target);

            // The text shows current stake times multiplier, so stake 2 with multiplier 5 shows
            // "10". targetAlpha applies to both texts but not to the target sprite.
            _MultiplierTextPrinter = new TextPrinter(z, "Graphics/Fonts/OutlinedFont", null)
                                     {
                                         ParentAnchor = parentAnchor,
                                         HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                                         VerticalAlign = Sprite.VerticalAlignment.CENTER,
                                         Offset = targetOffset + new Vector2(0, multOffset),
                                         Text = string.Format("{0}", Game.GameModel.GetCurrentStake()*multiplier),
                                         Scale = _ScoreScale,
                                         Alpha = targetAlpha
                                     };
            _MultiplierTextPrinter.Visible = true;
            _MultiplierTextPrinter.ClipperState = true;
            // The pivot is the text's centre shifted by the negated Y offset, which points back to
            // the target's centre so the text scales about the marker. It uses the constant, so a
            // non-default multOffset moves the pivot off that point.
            _MultiplierTextPrinter.ScaleOrigin = new Vector2(_MultiplierTextPrinter.Width/2,
                                                             _MultiplierTextPrinter.Height/2 - MULTIPLIER_Y_OFFSET);
            AddSprite(_MultiplierTextPrinter);

            _ScoreTextPrinter = new TextPrinter(z, "Graphics/Fonts/OutlinedFont", null)
                                {
                                    ParentAnchor = parentAnchor,
                                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                                    Offset = targetOffset + new Vector2(0, SCORE_Y_OFFSET),
                                    Text = score.ToString(),
                                    Scale = TEXT_SCALE,
                                    Colour = Colour.Yellow,
                                    Alpha = targetAlpha
                                };
            _ScoreTextPrinter.Visible = true;
            _ScoreTextPrinter.ClipperState = true;
            // The same pivot rule, using SCORE_Y_OFFSET.
            _ScoreTextPrinter.ScaleOrigin = new Vector2(_ScoreTextPrinter.Width/2,
                                                        _ScoreTextPrinter.Height/2 - SCORE_Y_OFFSET);
            AddSprite(_ScoreTextPrinter);

            // This must be matched by the UnHookEvent in Dispose, or the event would keep calling
            // into a disposed object.
            EventsService.HookEvent(GameEvents.OnStakeChange, OnStakeChange);
        }

        #endregion

        #region properties

        /// <summary>
        /// Write-only and affects only the target sprite; use SetUniformScale to resize the texts
        /// as well.
        /// </summary>
        public float Scale
        {
            set { Target.Scale = value; }
        }

        public float ScaleX
        {
            get { return Target.ScaleX; }
            set { Target.ScaleX = value; }
        }

        public float ScaleY
        {
            get { return Target.ScaleY; }
            set { Target.ScaleY = value; }
        }

        /// <summary>
        /// The getter reads the target sprite's offset. The setter writes the same value to the
        /// base object and all three children, leaving their Y offsets untouched.
        /// </summary>
        public override float XOffset
        {
            get { return Target.XOffset; }
            set
            {
                base.XOffset = value;
                Target.XOffset = value;
                _MultiplierTextPrinter.XOffset = value;
                _ScoreTextPrinter.XOffset = value;
            }
        }

        #endregion

        public override void Dispose()
        {
            base.Dispose();

            EventsService.UnHookEvent(GameEvents.OnStakeChange, OnStakeChange);
        }

        /// <summary>
        /// The texts keep their base ratios: scale 1.3 gives the multiplier text 1.3 × scoreScale
        /// (0.91 at the default 0.7) and the score text 0.91.
        /// </summary>
        public void SetUniformScale(float scale)
        {
            Target.Scale = scale;
            _MultiplierTextPrinter.Scale = scale*_ScoreScale;
            _ScoreTextPrinter.Scale = scale*TEXT_SCALE;
        }

        #region functions

        /// <summary>
        ///     Updates the multiplied score value when stake changes
        /// </summary>
        /// <param name="obj"></param>
        public void OnStakeChange(object obj)
        {
            // Reads the stake at call time, so the text always matches the latest stake.
            _MultiplierTextPrinter.Text = string.Format("{0}", Game.GameModel.GetCurrentStake()*_Multiplier);
        }

        /// <summary>
        /// One rectangle is applied to all three children so that they clip together.
        /// </summary>
        public void SetClipperBounds(int x, int y, int width, int height)
        {
            Target.SetClipperBounds(x, y, width, height);
            _MultiplierTextPrinter.SetClipperBounds(x, y, width, height);
            _ScoreTextPrinter.SetClipperBounds(x, y, width, height);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        #endregion
    }
}
