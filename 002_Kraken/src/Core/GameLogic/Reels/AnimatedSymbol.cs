/*
 * Wraps an AnimSprite as a reel symbol whose animation runs only while highlighted. Construction
 * and HighlightStop park it stopped on frame 0, HighlightStart restarts it, and Copy builds a new
 * symbol around a copy of the sprite that carries over the colour, highlight and dim flags.
 */
using Kraken.Core.Graphics.Sprites;
using OpenTK;

namespace Kraken.Core.GameLogic.Reels
{
    public class AnimatedSymbol : Symbol
    {
        protected readonly AnimSprite _Animation;

        public AnimatedSymbol(AnimSprite sprite, char statsChar, Reel parentReel = null)
            : base(sprite, statsChar)
        {
            _Animation = sprite;
            _Animation.CurrentFrame = 0;
            _Animation.Playing = false;
            _ParentReel = parentReel;
        }

        public override void HighlightStart()
        {
            base.HighlightStart();
            ((AnimSprite)GetSprite()).Restart();
        }

        public override void HighlightStop()
        {
            base.HighlightStop();
            _Animation.Playing = false;
            _Animation.CurrentFrame = 0;
        }

        public override Symbol Copy(Reel parentReel = null)
        {
            // The constructor parks the new sprite stopped on frame 0, so copying a highlighted
            // symbol does not start its animation.
            var val = new AnimatedSymbol((AnimSprite)_Animation.Copy(), _StatsSymbol, parentReel)
            {
                _GraphicColour = _GraphicColour,
                _Highlighted = _Highlighted,
                _Dimmed = _Dimmed
            };
            return val;
        }
    }
}
