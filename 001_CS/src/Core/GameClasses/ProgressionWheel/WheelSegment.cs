/*
 * A sprite for one wheel segment that holds the (segment type, value) pair it shows, with the
 * inner-ring arrow texture until a caller assigns another.
 */
using Kraken.Core.Assets;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;

namespace CS.Core.GameClasses.ProgressionWheel
{
    public class WheelSegment : Sprite
    {
        private const string DEFAULT_ROOT = "Graphics/LevelWheel/Segments/";

        public WheelSegment(int zValue, System.Tuple<WheelTypes.SegmentType, int> segType, Anchor topLeft) : base(zValue, DEFAULT_ROOT + "SegArrowInner.png", 0, 0)
        {
            SegmentType = segType;
            ParentAnchor = topLeft;
        }

        public System.Tuple<WheelTypes.SegmentType, int> SegmentType { get; set; }
    }
}
