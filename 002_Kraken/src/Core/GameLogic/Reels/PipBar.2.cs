/*
 * Keeps a vertical column of pips in step with the bar. Alpha and visibility are pushed down to
 * every pip. A layout change moves the bar, takes its height from the layout container when there
 * is one, and then spreads the pips evenly from top to bottom. Both LayoutPositionUpdate and
 * AutoPositionPips hold the instance lock while they run.
 */
namespace Kraken.Core.GameLogic.Reels
{
    using System;
    using System.Linq;

    using Kraken.Core.GameLogic.Reels.Pips;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Interfaces;
    using Kraken.Core.Layout;
    using Kraken.Helpers;

    public partial class PipBar : GameObject, IAlphable
    {
        /// <summary>
        /// Write-only: the value is passed to each pip and the bar keeps no alpha of its own.
        /// </summary>
        public virtual float Alpha
        {
            set
            {
                foreach (var pip in this._Pips.Values)
                {
                    pip.Alpha = value;
                }
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void LayoutPositionUpdate(Anchor anchor)
        {
            lock (this)
            {
                base.LayoutPositionUpdate(anchor);

                if (this._LayoutContainer != null)
                {
                    this.SetPosition(anchor.X, anchor.Y);
                    // The container's height becomes the span that AutoPositionPips spreads the
                    // pips across.
                    this._Height = this._LayoutContainer.Height;
                }

                this.AutoPositionPips();
            }
        }

        /// <summary>
        /// Re aranges all the pips to fit accourding to the pipbars size.
        /// </summary>
        public virtual void AutoPositionPips()
        {
            lock (this)
            {
                // Fraction of the free span per step. With 5 pips it is 0.25, so pip i sits at i ×
                // 0.25 × (height − pip height) below Y and the last pip's top is one pip height
                // above the bottom. With one pip or none it is 0, so any pip sits at Y.
                var index = this._Pips.Count > 1 ? 1F / (this._Pips.Count - 1) : 0F;
                var pips = this._Pips.Values.ToArray();

                for (var i = 0; i < this._Pips.Count; i++)
                {
                    pips[i].SetPosition(X, Y + ((this._Height - this._PipHeight) * (i * index)));
                }
            }
        }

        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // The pips are set first, then the bar's own flag, so the getter reflects only the
                // bar.
                foreach (var pip in this._Pips.Values)
                {
                    pip.Visible = value;
                }
                base.Visible = value;
            }
        }
    }
}
