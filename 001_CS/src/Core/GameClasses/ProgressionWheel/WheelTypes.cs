/*
 * Defines the ring and segment kinds used by WheelRing and the fixed segment layout of each ring.
 * A segment is a (SegmentType, int) tuple. Fruit entries are checked against UnlockedFruitManager
 * each time a layout is requested, so a fruit that is already unlocked shows as an arrow.
 * WheelRing builds its segments from GetSegments and calls it again in UpdateSegments to pick up
 * newly unlocked fruit.
 */
using System.Collections.Generic;
using CS.Core.GameClasses.Objects.Map;
using CS.Core.GameClasses.Controller;

namespace CS.Core.GameClasses.ProgressionWheel
{
    public class WheelTypes
    {
        #region inner types

        /// <summary>
        /// Order matters, because WheelRing builds sound names from the enum value plus one.
        /// NUM_TYPES is a count marker, not a ring, and GetSegments throws for it.
        /// </summary>
        public enum RingType
        {
            OUTER_WHEEL,
            MIDDLE_WHEEL,
            INNER_WHEEL,
            NUM_TYPES
        }

        /// <summary>
        /// The tuple's int is the amount for CREDIT and MORE_XP (shown in the asset name), the
        /// Map.SymbolType value for UNLOCK_FRUIT, and 0 for ARROW. NUM_TYPES is a count marker.
        /// </summary>
        public enum SegmentType
        {
            ARROW,
            CREDIT,
            UNLOCK_FRUIT,
            MORE_XP,

            NUM_TYPES
        }

        #endregion

        /// <summary>
        /// Returns a new list on each call. Index i becomes segment i, placed i/N of a turn around
        /// the ring, so the order here is the order on screen. Each ring lists 14 entries with one
        /// fixed arrow (outer at index 8, middle at 6, inner at 7). More arrows appear where fruits
        /// are already unlocked.
        /// </summary>
        public static List<System.Tuple<SegmentType, int>> GetSegments(RingType loc)
        {
            switch (loc)
            {
                case RingType.OUTER_WHEEL:
                    return new List<System.Tuple<SegmentType, int>>
                           {
                               WheelTypes.GetFruitSegment(Map.SymbolType.LEMON),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 1),
                               WheelTypes.GetFruitSegment(Map.SymbolType.CHERRY),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 1),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 2),
                               WheelTypes.GetFruitSegment(Map.SymbolType.LEMON),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.CREDIT, 1),
                               WheelTypes.GetFruitSegment(Map.SymbolType.CHERRY),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.ARROW, 0),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 1),
                               WheelTypes.GetFruitSegment(Map.SymbolType.ORANGE),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.CREDIT, 1),
                               WheelTypes.GetFruitSegment(Map.SymbolType.ORANGE),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 1)
                           };
                case RingType.MIDDLE_WHEEL:
                    return new List<System.Tuple<SegmentType, int>>
                           {
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 2),
                               WheelTypes.GetFruitSegment(Map.SymbolType.PLUM),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.CREDIT, 3),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 2),
                               WheelTypes.GetFruitSegment(Map.SymbolType.PLUM),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.CREDIT, 2),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.ARROW, 0),

                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 2),
                               WheelTypes.GetFruitSegment(Map.SymbolType.STRAWBERRY),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.CREDIT, 2),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 2),
                               WheelTypes.GetFruitSegment(Map.SymbolType.STRAWBERRY),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.CREDIT, 2),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 1)
                           };
                case RingType.INNER_WHEEL:
                    return new List<System.Tuple<SegmentType, int>>
                           {
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.CREDIT, 3),
                               WheelTypes.GetFruitSegment(Map.SymbolType.MELON),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 3),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 4),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.CREDIT, 2),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 3),
                               WheelTypes.GetFruitSegment(Map.SymbolType.STAR),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.ARROW, 0),

                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.CREDIT, 3),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 3),
                               WheelTypes.GetFruitSegment(Map.SymbolType.SEVEN),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 3),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.CREDIT, 4),
                               new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.MORE_XP, 4)
                           };
                default:
                    // Reached for NUM_TYPES or any value outside the enum.
                    throw new System.Exception("Unknown ring type selected!");
            }
        }

        public static System.Tuple<SegmentType, int> GetFruitSegment(Map.SymbolType fruit)
        {
            // Unlock state is read at call time: a locked CHERRY gives (UNLOCK_FRUIT, (int)CHERRY)
            // and an unlocked one gives (ARROW, 0). Several arrows can then share one ring, and
            // WheelRing.StartSpin aiming at (ARROW, 0) picks the first of them.
            return UnlockedFruitManager.IsFruitUnlocked(fruit)
                       ? new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.ARROW, 0)
                       : new System.Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.UNLOCK_FRUIT, (int)fruit);
        }
    }
}
