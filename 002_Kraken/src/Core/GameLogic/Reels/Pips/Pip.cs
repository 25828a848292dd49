/*
 * A reel pip backed by one sprite. Its PipBox follows the sprite's position and size, dimming
 * tints the sprite to 40% grey, undimming restores _Colour, and Alpha passes through to the
 * sprite. The name-only constructor leaves the sprite and the box unset, for subclasses that draw
 * through other objects.
 */
using System;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;

namespace Kraken.Core.GameLogic.Reels.Pips
{

	public class Pip : GameObject, IAlphable
	{
		protected Sprite _Graphic;
		protected Rect _PipBox;

		public virtual float Alpha
		{
			// With no sprite, the alpha reads as 0 and any value written is dropped.
			get { return _Graphic != null?_Graphic.Alpha:0; }
			set
			{
				if (_Graphic != null) _Graphic.Alpha = value;
			}
		}

	    protected Graphics.Colour _Colour = Graphics.Colour.White;

	    public Pip(string name=null) : base(name)
		{
		}

		public Pip(Sprite graphic, string name = null) : base(name)
		{
			lock (this)
			{
				_Graphic = graphic;
				_PipBox = new Rect(graphic.X, graphic.Y, graphic.Width, graphic.Height);
				AddSprite(graphic);
			}
		}

		public Rect PipBox
		{
			get { return _PipBox; }
		}

		public virtual void HighlightStart()
		{
		}

		public virtual void HighlightStop()
		{
		}

		public virtual void DimStart()
		{
			lock (this)
			{
				_Graphic.Colour = new Graphics.Colour(0.4f, 0.4f, 0.4f, 1.0f);
			}
		}

		public virtual void DimStop()
		{
			lock (this) 
			{
				_Graphic.Colour = _Colour;
			}
		}
			
	

	   
	    /// <summary>
	    /// Moves the sprite to the object's new X and Y, then rebuilds PipBox from the moved
	    /// sprite.
	    /// </summary>
	    protected override void PositionHasChanged()
		{
			lock (this)
				{
			        _Graphic.X = X;
			        _Graphic.Y = Y;
			        _PipBox = new Rect(_Graphic.X, _Graphic.Y, _Graphic.Width, _Graphic.Height);
				}

		}

		public virtual Sprite GetPipGraphic()
		{
			lock (this)
				{
				return _Graphic;
				}
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}
	}
	}
