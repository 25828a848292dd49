/*
 * Builds a static help page whose sprites and buttons are created once in the constructor and
 * handed to the scene with AddObjectToScene. It borrows the main scene's map background texture
 * and scale and shows its current displayed credit, so Game.MainSceneInstance must already exist
 * when this scene is constructed. The exit, previous and next buttons are read-only fields, and
 * Update does no per-frame work.
 */
using System;

using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;

using OpenTK;

namespace CS.Core.GameClasses.Scenes
{
	/// <summary>
	/// Help Scene
	/// </summary>
	public class HelpScreen : Scene
	{
#region Constants

		private const string ASSET_ROOT = "Graphics/HelpScreen/";
		/// <summary>
		/// Flash period for the page buttons in milliseconds, converted to a TimeSpan when it is
		/// assigned to each button.
		/// </summary>
		private const double FLASH_INTERVAL = 75.0;

#endregion Constants

		/// <summary>
		/// Initializes a new instance of the HelpScreen class.
		/// </summary>
		public HelpScreen()
			: base("HelpScreen")
		{
			// Copies the main map background's texture and both scale factors so this page matches
			// it, shifted up 180 units from the help root anchor.
			Sprite background = new Sprite()
			{
				Texture = Game.MainSceneInstance.MapBackground.Texture,
				Z = LayoutOrders.GetZValue("HelpScreenBg"),
				ParentAnchor = Anchor.GetAnchorByName("HelpRoot"),
				YOffset = -180.0f,
				ScaleX = Game.MainSceneInstance.MapBackground.ScaleX,
				ScaleY = Game.MainSceneInstance.MapBackground.ScaleY,
				Visible = true
			};
			AddObjectToScene(background);

			TextPrinter _credits = new TextPrinter(LayoutOrders.GetZValue("HelpBtn"), "Graphics/Fonts/OutlinedFont")
				{
					HorizontalAlign = Sprite.HorizontalAlignment.LEFT,
					VerticalAlign = Sprite.VerticalAlignment.CENTER,
					TextContainer = Container.GetContainerByName("HelpCreditContainer"),
					HorizontalSpacing = -4.0f,
					Visible = true
				};
			// The n0 format adds group separators and drops decimals, so 1234567 shows as
			// 1,234,567 in a culture that groups with commas. The value is read once here and is
			// not refreshed later.
			_credits.Text = string.Format("{0:n0}", Game.MainSceneInstance.CashBox.GetShownCredit());
			AddObjectToScene(_credits);


			Sprite ExitOn = new Sprite("Graphics/GameWide/Options/BackBtn.png");
			Sprite ExitOff = new Sprite("Graphics/GameWide/Options/BackBtn_Off.png");

			// The exit button gets its on and off sprites plus a Copy() of each, so no sprite
			// object is passed in twice.
			ExitBtn = new Button(LayoutOrders.GetZValue("HelpBtn"), ExitOn, (Sprite)ExitOn.Copy(), ExitOff, (Sprite)ExitOff.Copy(), null)
			{
				ParentAnchor = Anchor.GetAnchorByName("HelpExitBtnAnchor"),
				Visible = true
			};
			AddObjectToScene(ExitBtn);

			ExitOn = new Sprite(ASSET_ROOT + "PrevPageBtn.png");

			BackBtn = new Button(LayoutOrders.GetZValue("HelpBtn"), ExitOn)
			{
				ParentAnchor = Anchor.GetAnchorByName("HelpBackBtnAnchor"),
				Visible = true,
			};
			BackBtn.FlashInterval = TimeSpan.FromMilliseconds(FLASH_INTERVAL);

			AddObjectToScene(BackBtn);

			// The next button reuses the previous-page image. Setting ScaleOrigin to the sprite's
			// centre before ScaleX = -1 mirrors it in place, so it points the other way without
			// shifting off its anchor.
			ExitOn = new Sprite(ASSET_ROOT + "PrevPageBtn.png");
			ExitOn.ScaleOrigin = new Vector2(ExitOn.Width / 2.0f, ExitOn.Height / 2.0f);
			ExitOn.ScaleX = -1.0f;

			NextBtn = new Button(LayoutOrders.GetZValue("HelpBtn"), ExitOn)
			{
				ParentAnchor = Anchor.GetAnchorByName("HelpNextBtnAnchor"),
				Visible = true,
			};
			NextBtn.FlashInterval = TimeSpan.FromMilliseconds(FLASH_INTERVAL);
			
			AddObjectToScene(NextBtn);
		}

		/// <summary>
		/// Updates all objects in this scene.
		/// </summary>
		/// <param name="timeSinceLastUpdate">The time since the last update frame.</param>
		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		/// <summary>
		/// Previous page button.
		/// </summary>
		public readonly Button BackBtn;
		/// <summary>
		/// Exit button.
		/// </summary>
		public readonly Button ExitBtn;
		/// <summary>
		/// Next page button.
		/// </summary>
		public readonly Button NextBtn;

	}
}
