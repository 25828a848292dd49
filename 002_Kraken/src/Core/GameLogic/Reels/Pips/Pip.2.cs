/*
 * Makes the pip's sprite follow the pip. A position change moves the sprite and rebuilds the pip's
 * rectangle from the sprite's size. Alpha is passed to the sprite only when one exists.
 */
namespace Kraken.Core.GameLogic.Reels.Pips
{
    using System;

    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Interfaces;
    using Kraken.Core.Layout;
    using Kraken.Helpers;

    public partial class Pip : GameObject, IAlphable
    {

        /// <summary>
        /// Write-only. With no graphic the value is dropped, not stored.
        /// </summary>
        public virtual float Alpha { 
            set 
            {
                if (_Graphic != null)
                {
                    _Graphic.Alpha = value;
                }
            } 
        }

        /// <summary>
        /// This function is called when there is a change in position (from super)
        /// </summary>
        protected override void PositionHasChanged()
        {
            lock (this)
            {
                this._Graphic.X = this.X;
                this._Graphic.Y = this.Y;
                // The box is rebuilt after the sprite moves, so it covers the sprite's current
                // place and size.
                this._PipBox = new Rect(this._Graphic.X, this._Graphic.Y, this._Graphic.Width, this._Graphic.Height);
            }
        }

        public virtual Sprite GetPipGraphic()
        {
            lock (this)
            {
                return this._Graphic;
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
