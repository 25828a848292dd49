/*
 * Adapts the shared library reel for the streak feature by sizing its clip from named layout
 * containers and playing a stop sound. The width is fixed at 320, the height comes from this
 * reel's own container and the top from the common base container, and every symbol sprite
 * receives those bounds.
 */
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Reels;
using Kraken.Core.Layout;

namespace CS.Core.GameClasses.Objects
{
    public class StreakReel : Kraken.Core.GameLogic.Reels.Reel
    {
        private readonly int _ClipHeight;
        private readonly Container _ReelsContainer;
        private bool _AudioPlayed;

        public StreakReel(int reelPositionId) : base("StreakReelSet-" + reelPositionId)
        {
            UpdateClipperBounds(false);
            // Containers are numbered from 1, so reel position 0 reads StreakReelsReel1.
            _ClipHeight = (int) Container.GetContainerByName("StreakReelsReel" + (reelPositionId + 1)).Height;
            _ReelsContainer = Container.GetContainerByName("StreakReelsBase");
            SetStateChangeAction(StateChange);
        }

        /// <summary>
        ///     Update the clipper bounds based on it's current positions.
        /// </summary>
        public override void UpdateClipperBounds(bool overriding = false)
        {
            _ClipRectX = (int) X;
            // The null check covers the call from the constructor, which runs before
            // _ReelsContainer is assigned and so uses the reel's own Y.
            _ClipRectY = _ReelsContainer == null ? (int) Y : (int) _ReelsContainer.Y;
            _ClipRectWidth = 320;
            _ClipRectHeight = _ClipHeight;
            if (_Symbols == null) return;

            foreach (Kraken.Core.GameLogic.Reels.Symbol sym in _Symbols)
            {
                if (sym == null) continue;

                sym.GetSprite().SetClipperBounds(_ClipRectX, _ClipRectY, _ClipRectWidth, _ClipRectHeight);
                sym.GetSprite().SetClipperState(true);
            }
        }

        /// <summary>
        /// The stop sound plays once per spin: the flag resets on SPIN and blocks repeat
        /// STOPPED events.
        /// </summary>
        private void StateChange(SpinState state)
        {
            if (state == SpinState.SPIN)
            {
                _AudioPlayed = false;
            }

            if (state == SpinState.STOPPED)
            {
                if (_AudioPlayed) return;
                Map.Map.PlayAreaSpecificSound("ReelStop", 0.1f, 0.7f, true);
                _AudioPlayed = true;
            }
        }
    }
}
