using System;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Kraken.Core.GameLogic.Reels
{
	/// <summary>
	/// The Symbol class represents symbols in the reelsets 2dimentional window
	/// </summary>
	public class Symbol : ParsedObject, IAlphable, IRotatable, IScalable, IVisible
    {
        #region Protected_Variables
        protected Vector2 _AlignmentOffset = new Vector2();
        protected Colour _GraphicColour = Colour.White;
        protected Sprite _CurrentSprite;
        protected bool _Dimmed;
        protected bool _Highlighted;
        protected Reel _ParentReel;
        protected char _StatsSymbol;
        #endregion
        #region Constructors

        /// <summary>
        ///     This Constructor is required for Serialization, do not use
        /// </summary>
        [UsefulThings.Preserve]
        public Symbol() : base("")
        {
        }


        /// <summary>
        ///     Create a symbol from Xml
        /// </summary>
        /// <param name="node">The XML node that contains the symbol data</param>
        /// <param name="parentReel">The reel to attach to</param>
        // ReSharper disable once CyclomaticComplexity
        public Symbol(XElement node, Reel parentReel) : base(node)
        {
	        // Holds the lock for the whole parse so that other locked members cannot read a
	        // half-built symbol.
	        lock (this)
	        {
		        _ParentReel = parentReel;
		        foreach (var child in node.Elements())
		        {
			        switch (child.Name.ToString().ToLowerInvariant())
			        {
				        case "statssymbol":
					        // Only the first character of the value is used, so "AB" gives 'A'; an
					        // empty value throws IndexOutOfRangeException.
					        _StatsSymbol = child.Value.ToCharArray()[0];
					        break;
				        case "sprite":
					        _CurrentSprite = new Sprite(child);
					        break;
				        default:
					        // Symbol nodes are strict: any child other than statssymbol or sprite
					        // fails the whole layout.
					        throw new BadLayoutXML("Unrecognised node in Symbol Definition");
			        }
		        }
	        }
        }

        /// <summary>
        ///     Create a symbol by texture name
        /// </summary>
        /// <param name="textureName">The name of the texture containing the graphic</param>
        /// <param name="statsSymbol">The character represented by the graphic, used by stats sheets</param>
        public Symbol(string textureName, char statsSymbol = '-') : base("")
        {
			lock (this)
			{
				_StatsSymbol = statsSymbol;
	            _CurrentSprite = new Sprite(1000, textureName, 0f, 0f, true);
			}
        }


        /// <summary>
        /// Make a symbol from a pre-made sprite
        /// </summary>
        /// <param name="sprite">the sprite to split to the reel</param>
        /// <param name="statsSymbol">the related stats symbol for this symbol</param>
        public Symbol(Sprite sprite, char statsSymbol = '-') : base("")
        {
			lock (this)
			{
				_CurrentSprite = sprite;
				_StatsSymbol = statsSymbol;
				// The sprite starts hidden; the symbol appears only when its reel shows it.
				_CurrentSprite.Visible = false;
			}
        }

        /// <summary>
        /// Make a symbol from a ParentReel.
        /// </summary>
        /// <param name="sprite">The sprite to use for this symbol if null the symbol will use transparent</param>
        /// <param name="parentReel">The reel to attach this symbol to</param>
        /// <param name="statsSymbol">The related stats symbol</param>
        public Symbol(Sprite sprite, Reel parentReel, char statsSymbol = '-') : base("")
        {
            lock (this)
            {
                _StatsSymbol = statsSymbol;
                _CurrentSprite = sprite;
                // A null sprite throws here.
                _CurrentSprite.Visible = false;
                SetParentReel(parentReel);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        ///     Dispose of this symbol, releasing the graphics linked to it
        /// </summary>
        public override void Dispose()
        {
			lock (this)
			{
				// The flag is set before the sprite is released, so code that checks it does not
				// touch the released sprite.
				_Disposed = true;
				_ParentReel = null;
	            // Must not be called twice; the second call finds a null sprite and throws.
	            _CurrentSprite.Dispose();
	            _CurrentSprite = null;
			}
		}

		/// <summary>
		///     Gets or sets the Alpha Value of this symbol
		/// </summary>
		public virtual float Alpha
		{
			get { return _CurrentSprite.Alpha; }
			set { _CurrentSprite.Alpha = value; }
		}

		/// <summary>
		///     Gets or sets the rotation of the symbol
		/// </summary>
		public virtual float Rotation
		{
			get { return _CurrentSprite.Rotation; }
			set { _CurrentSprite.Rotation = value; }
		}

		/// <summary>
		///     Rotate the symbol by the value provided
		/// </summary>
		/// <param name="rotation"></param>
		public virtual void Rotate(float rotation)
		{
			_CurrentSprite.Rotate(rotation);
		}

		/// <summary>
		/// Sets the scale.
		/// </summary>
		/// <value>The scale.</value>
		public virtual float Scale
		{
			set { _CurrentSprite.Scale = value; }
		}

		/// <summary>
		/// Gets or sets the scale on the x axis.
		/// </summary>
		/// <value>The scale X.</value>
		public virtual float ScaleX
		{
			get { return _CurrentSprite.ScaleX; }
			set { _CurrentSprite.ScaleX = value; }
		}

		/// <summary>
		/// Gets or sets the scale on the y axis.
		/// </summary>
		/// <value>The scale Y.</value>
		public virtual float ScaleY
		{
			get { return _CurrentSprite.ScaleY; }
			set { _CurrentSprite.ScaleY = value; }
		}

		/// <summary>
		///     Copy this symbol
		/// </summary>
		/// <returns></returns>
		public virtual Symbol Copy(Reel parentReel = null)
		{
			lock (this)
			{
				// The copy shares the event subscribers and keeps the highlight and dim state, but
				// starts with a zero alignment offset.
				var output = new Symbol
				{
					_CurrentSprite = (Sprite) _CurrentSprite.Copy(),
					_ParentReel = parentReel,
	                LandedOnReel = LandedOnReel,
					_StatsSymbol = _StatsSymbol,
                    _GraphicColour = _GraphicColour,
                    _Highlighted = _Highlighted,
                    _Dimmed = _Dimmed
				};
				// Recomputes the alignment offset against the new parent reel; with no parent the
				// offset stays zero.
				output.SetHorizontalAlignment(_CurrentSprite.HorizontalAlign);
				return output;
			}
		}

		/// <summary>
		/// Update the position of this symbol
		/// </summary>
		/// <param name="position">The new position of the symbol</param>
		/// <param name="z">The Z index to set the symbol to</param>
		public virtual void UpdatePosition(Vector2 position, int z)
    	{
			// The alignment offset is added to every position update, so a centered symbol on a
			// 200-wide reel container is drawn 100 units to the right of the given position.
			_CurrentSprite.Position = position + _AlignmentOffset;
			SetZ(z);
		}

		/// <summary>
		/// Set the Z index of the symbols sprite
		/// </summary>
		/// <param name="z">The new Z index</param>
		public virtual void SetZ(int z)
		{
			_CurrentSprite.Z = z;
		}

		/// <summary>
		/// Update the clipper bounds to clip the sprite(if its visible) to the set bounds
		/// </summary>
		/// <param name="x">the start x</param>
		/// <param name="y">the start y</param>
		/// <param name="width">the new width</param>
		/// <param name="height">the new height</param>
		public virtual void UpdateClipperBounds(int x, int y, int width, int height)
		{
			_CurrentSprite.SetClipperState(true);
			_CurrentSprite.SetClipperBounds(x, y, width, height);
		}

		/// <summary>
		///     Clone a target symbol into this one
		/// </summary>
		/// <param name="symbolToCloneFrom">The symbol to clone</param>
		public virtual void Clone(Symbol symbolToCloneFrom)
		{
			// The source is locked before this symbol, so two threads cloning into each other in
			// opposite directions can deadlock.
			lock (symbolToCloneFrom)
			{
				lock (this)
				{
					// A symbol that has no sprite gets its own copy; otherwise the existing sprite
					// object is reused and only its state is overwritten.
					if (_CurrentSprite == null)
					{
						_CurrentSprite = (Sprite) symbolToCloneFrom._CurrentSprite.Copy();
					}
					else
					{
						_CurrentSprite.Clone(symbolToCloneFrom._CurrentSprite);
					}

					// Colour, highlight and dim state are not cloned; this symbol keeps its own.
					_ParentReel = symbolToCloneFrom._ParentReel;
                    LandedOnReel = symbolToCloneFrom.LandedOnReel;
                    _StatsSymbol = symbolToCloneFrom._StatsSymbol;
					SetHorizontalAlignment(symbolToCloneFrom._CurrentSprite.HorizontalAlign);
				}
			}
		}

		/// <summary>
		///     Set the parent reel for this symbol
		/// </summary>
		/// <param name="parentReel">The new parentReel</param>
		public virtual void SetParentReel(Reel parentReel)
		{
			lock (this)
			{
				_ParentReel = parentReel;
			}
		}

		/// <summary>
		///     Get this symbols sprite
		/// </summary>
		/// <returns>The Sprite this symbol handles</returns>
		public virtual Sprite GetSprite()
		{
			lock (this)
			{
				return _CurrentSprite;
			}
		}

		/// <summary>
		/// Delegate signature for when a symbol lands on a reel after a spin
		/// </summary>
		/// <param name="r">The reel the symbol has landed on</param>
		/// <param name="s">A reference to ithe symbol itself</param>
		public delegate void LandedOnReelDelegate(Reel r, Symbol s);

		/// <summary>
		/// Fires when the symbol lands on a reel after a spin
		/// </summary>
		public event LandedOnReelDelegate LandedOnReel;

		internal virtual void FireLandedOnReel(Reel r)
		{
			if (LandedOnReel != null)
			{
				LandedOnReel(r, this);
			}
		}

		/// <summary>
		/// Pivot centered calculates the position of the center of a symbol regardless of its alignment
		/// </summary>
		/// <returns>Thecentered pivot position</returns>
		public virtual Vector2 GetCenterPosition()
		{
			// Whatever the alignment, the result is the sprite's center. For example, a
			// LEFT-aligned sprite at X 100 with width 80 gives a center X of 140.
			var positionX = 0f;
			var positionY = 0f;
			// An alignment other than the three listed leaves that coordinate at 0.
			switch (GetSprite().HorizontalAlign)
			{
				case Sprite.HorizontalAlignment.LEFT:
					positionX = GetSprite().X + (GetSprite().Width/2f);
					break;
				case Sprite.HorizontalAlignment.CENTER:
					positionX = GetSprite().X;
					break;
				case Sprite.HorizontalAlignment.RIGHT:
					positionX = GetSprite().X - (GetSprite().Width/2f);
					break;
			}
			switch (GetSprite().VerticalAlign)
			{
				// A BOTTOM-aligned sprite at Y 300 with height 60 gives a center Y of 270.
				case Sprite.VerticalAlignment.BOTTOM:
					positionY = GetSprite().Y - (GetSprite().Height/2f);
					break;
				case Sprite.VerticalAlignment.CENTER:
					positionY = GetSprite().Y;
					break;
				case Sprite.VerticalAlignment.TOP:
					positionY = GetSprite().Y + (GetSprite().Height/2f);
					break;
			}

			return new Vector2(positionX, positionY);
		}

		#region Highlighting
		/// <summary>
		/// Start sprite update highlighting, avareness of highlights is aquired by 
		/// calling IsHighlighted
		/// </summary>
		public virtual void HighlightStart()
		{
			lock (this)
			{
				_Highlighted = true;
			}
		}

		/// <summary>
		/// Stop highlighting for this symbol
		/// </summary>
		public virtual void HighlightStop()
		{
			lock (this)
			{
				_Highlighted = false;
			}
		}

		/// <summary>
		/// Dim this symbol
		/// </summary>
		/// <param name="dimPercentage">The percentage to dim the symbol from 0-1</param>
		public virtual void DimStart(float dimPercentage = 0.4f)
		{
		    // Values outside [0, 1) are ignored without error: 1 or more, or a negative value,
		    // leaves the symbol as it is.
		    if (dimPercentage >= 1.0f || dimPercentage < 0) return;
            lock (this)
			{
				_Dimmed = true;
				// The colour channels are scaled by the factor, so a white symbol dimmed by 0.4
				// becomes (0.4, 0.4, 0.4) and keeps its current alpha.
				_CurrentSprite.Colour = new Colour(_GraphicColour.R*dimPercentage, _GraphicColour.G*dimPercentage,
					_GraphicColour.B*dimPercentage, Alpha);
			}
		}

		/// <summary>
		/// Stop dimming the symbol
		/// </summary>
		public virtual void DimStop()
		{
			lock (this)
			{
				_Dimmed = false;
				// Restores the tint stored by Tint; alpha is not restored, and comes from the
				// stored colour.
				_CurrentSprite.Colour = _GraphicColour;
			}
		}

		/// <summary>
		/// Set the horizontal alignment for the sprite
		/// </summary>
		/// <param name="align">One of LEFT, CENTER, RIGHT</param>
		public virtual void SetHorizontalAlignment(Sprite.HorizontalAlignment align)
		{
			// The offset is reset first, so a symbol without a parent reel, or one aligned LEFT,
			// ends up with no offset.
			_AlignmentOffset = new Vector2();
			GetSprite().HorizontalAlign = align;

			if (_ParentReel == null) return;

			switch (align)
			{
				case Sprite.HorizontalAlignment.CENTER:
					_AlignmentOffset.X = _ParentReel.ReelContainer.Width/2f;
					break;
				case Sprite.HorizontalAlignment.RIGHT:
					_AlignmentOffset.X = _ParentReel.ReelContainer.Width;
					break;
			}
		}

		/// <summary>
		/// Tint the graphic to a certain color, allowed use of non enumerated colors and storing of dimmed values
		/// </summary>
		/// <param name="colour">The colour to tint the sprite to</param>
		public virtual void Tint(Colour colour)
		{
			lock (this)
			{
				// Only stores the colour; the sprite takes it on the next DimStart or DimStop.
				_GraphicColour = colour;
			}
		}

		/// <summary>
		/// Get wether this symbol is currently being higlighted
		/// </summary>
		/// <returns></returns>
		public virtual bool IsHighlighted()
		{
			lock (this)
			{
				return _Highlighted;
			}
		}

		/// <summary>
		/// Get wether this symbol is currently being dimmed
		/// </summary>
		/// <returns>If the symbol is currently being dimmed</returns>
		public virtual bool IsDimmed()
		{
			lock (this)
			{
				return _Dimmed;
			}
		}

		#endregion

		/// <summary>
		/// Get the stats symbol of this symbol
		/// </summary>
		/// <returns>Char representing the stats symbol</returns>
		public virtual char GetStatsSymbol()
		{
			return _StatsSymbol;
		}

		/// <summary>
		/// Set the stats symbol for this symbol
		/// </summary>
		/// <param name="symbol">A char representing the symbol as it is in the stats sheet(and all other symbol representations)</param>
		public virtual void SetStatsSymbol(char symbol)
		{
			_StatsSymbol = symbol;
		}


        /// <summary>
        /// Show the sprite for this symbol
        /// </summary>
        public virtual void Show()
        {
            _CurrentSprite.Visible = true;
        }


        /// <summary>
        /// Hide the sprite for this symbol
        /// </summary>
        public virtual void Hide()
        {
            _CurrentSprite.Visible = false;
        }

        /// <summary>
		///     Gets or Sets the Visibility of the symbol
		/// </summary>
        public virtual bool Visible
        {
            get{ return _CurrentSprite.Visible; }
            set
            {
                if (value)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }
    }
    #endregion
}
