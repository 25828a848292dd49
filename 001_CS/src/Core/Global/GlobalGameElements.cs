/*
 * Shared static reel constants and reel objects assigned outside this class; GameModel indexes
 * Reelsets by reel set ID and sizes its per-reelset arrays with NUM_OF_REELSETS.
 */
using CS.Core.GameClasses.Objects;
using Kraken.Core;


namespace CS.Core.Global
{
    public class GlobalGameElements
    {

        public const int NUM_OF_REELSETS = 4;
        public const int REEL_APP_SPACING = 11;
        public const int REEL_BAND_LENGTH = 3;
        public const int REELS_IN_SET = 3;

        public static readonly Rect NextSlotClipperRect = new Rect(177, 65, 149, 369);
        public static NextReel NextReel;
        public static ReelSet[] Reelsets;

    }
}
