/*
 * A white line for help pages that shifts every position it is given by its own start point.
 */
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites.Primitives;
using OpenTK;

namespace CS.Core.GameClasses.Objects.HelpPages
{
    public class HelpPointer : Line
    {
        private readonly Vector2 _LineOffset;

        public HelpPointer(int z, Vector2 lineStart, Vector2 lineEnd, float lineThickness)
            : base(z, lineStart, lineEnd, Colour.White, lineThickness)
        {
            _LineOffset = lineStart;
        }

        public override void SetPosition(float x, float y)
        {
            // A page at (100, 50) with start (10, 20) places the line at (110, 70).
            base.SetPosition(x + _LineOffset.X, y + _LineOffset.Y);
        }
    }
}
