namespace Kraken.Core.GameLogic.Reels.WinLines
{
    using System;

    using Kraken.Core.GameLogic.Reels.Pips;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Layout;

    /// <summary>
    /// Container class which keeps track of (and updates) a collection of win lines.
    /// </summary>
    public partial class WinLineContainer : GameObject
    {
        /// <summary>
        /// Disposes of resources used.
        /// </summary>
        public override void Dispose()
        {
            // Each line is disposed before the list is cleared, and base is disposed last, while
            // the lock is held.
            lock (this)
            {
                foreach (var line in this._Winlines)
                {
                    line.Dispose();
                }
                this._Winlines.Clear();

                this._WinlinePipAssociations.Clear();
                this._LeftPipBars.Clear();
                this._RightPipBars.Clear();

                base.Dispose();
            }
        }

        /// <summary>
        /// Updates the positions of all winlines
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        public override void SetPosition(float x, float y)
        {
            // Lines are updated before the base position changes, so they use the container's old
            // position this call.
            foreach (var winline in this._Winlines)
            {
                winline.UpdatePositions();
            }

            base.SetPosition(x, y);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
