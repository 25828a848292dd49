/*
 * A pip that is drawn and driven by a Button built from a single sprite, which is passed in for
 * both of the button's sprite arguments. The button's presses and releases are raised again as
 * OnPress and OnRelease, carrying this pip. Alpha, visibility, position and dimming are forwarded
 * to the button. Because it calls the name-only Pip constructor, the base sprite stays null and
 * the button's LIT sprite serves as the pip graphic.
 */
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;

namespace Kraken.Core.GameLogic.Reels.Pips
{
	public class PipWithButton : Pip
	{
		protected Button _PipButton;

		public override float Alpha 
		{ 
			get
			{
				return base.Alpha;
			}
			set
			{
				base.Alpha = value;
				if (_PipButton != null) _PipButton.Alpha = value;
			} 
		}

		public PipWithButton(Sprite graphic) : base()
		{
			lock (this)
			{
				_PipButton = new Button(graphic.Z, graphic, graphic);
				_PipButton.OnPress += Pressed;
				_PipButton.OnRelease += Released;
				_PipButton.Visible = true;
			}
		}

		public event PipAction OnPress;

		public event PipAction OnRelease;

		/// <summary>
		/// Only the LIT and LIT_PRESSED sprites are tinted, and DimStop restores those same two to
		/// _Colour.
		/// </summary>
		public override void DimStart()
		{
			lock (this)
				{
					_PipButton.GetSprite(Button.ButtonSprites.LIT).Colour = new Graphics.Colour(0.4f, 0.4f, 0.4f, 1.0f);
					_PipButton.GetSprite(Button.ButtonSprites.LIT_PRESSED).Colour = new Graphics.Colour(0.4f, 0.4f, 0.4f, 1.0f);
				}
		}

		public override void DimStop()
		{
			lock (this)
				{
					_PipButton.GetSprite(Button.ButtonSprites.LIT).Colour = _Colour;
					_PipButton.GetSprite(Button.ButtonSprites.LIT_PRESSED).Colour = _Colour;
				}
		}

	    private void Pressed(Button b)
		{
			lock (this)
				{
					if (OnPress != null) OnPress(this);
				}
		}

		private void Released(Button b)
		{
			lock (this)
				{
					if (OnRelease != null) OnRelease(this);
				}
		}

		/// <summary>
		/// This does not call the base version, which would write to the base sprite, and that
		/// sprite is null here.
		/// </summary>
		protected override void PositionHasChanged()
		{
			lock (this)
				{
					_PipButton.SetPosition(X, Y);
				}
		}

		public override void SetPosition(float x, float y)
		{
			lock (this)
				{
					_PipButton.SetPosition(x, y);
					base.SetPosition(x, y);
				}
		}

		public override Sprite GetPipGraphic()
		{
			lock (this)
				{
					return _PipButton.GetSprite(Button.ButtonSprites.LIT);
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
				_PipButton.Visible = value;
				base.Visible = value;
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			if (_PipButton != null) _PipButton.Dispose();
			// Cleared so that the null check in the Alpha setter skips the disposed button.
			_PipButton = null;
		}

		public delegate void PipAction(Pip thepip);
	}
}
