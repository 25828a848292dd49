/*
 * Configures the pie gamble for this game by answering the PieGambleScene base overrides. They
 * supply button sprites and flash rates, win/lose textures, z-orders from LayoutOrders, layout
 * container names, the font, the pie radius and the maximum win. The constructor places the
 * base-provided background at the gamble background depth and calls SwapColours. Init positions
 * the pie under the "GambleRoot" anchor, and the background built here hangs from the same anchor.
 */
using System;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic.Gambles;
using Kraken.Core.GameLogic.States;
using Kraken.Core.GameLogic.States.BuiltIn;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Button = Kraken.Core.Input.Button;

namespace CS.Core.GameClasses.Scenes
{
    public sealed class PieGamble : PieGambleScene
    {
		/// <summary>
		/// Path prefixes joined with file names when building the button sprites and result
		/// textures below.
		/// </summary>
		private const string BUTTON_ROOT = "Graphics/Gamble/Buttons/";
		private const string GAMBLE_ROOT = "Graphics/Gamble/";

		/// <summary>
		/// Flash periods in milliseconds. Collect and Save flash every 90 ms and Gamble every 250
		/// ms; Minus, Plus and Swap set no interval.
		/// </summary>
		private const int BUTTON_FLASH_INTERVAL = 90;

		private const int GAMBLE_FLASH_INTERVAL = 250;

		public PieGamble() : base("GambleScreen")
		{
		    // _Background comes from the base class; its depth is set after base construction.
		    _Background.SetZ(LayoutOrders.GetZValue("GambleBackground"));

			SwapColours();
		}

	    /// <summary>
	    /// Cap of 1,000,000,000, converted implicitly from int to Currency.
	    /// </summary>
	    public override Currency GetMaxWin()
	    {
            return 1000000000;
	    }
        
        /// <summary>
        /// Copies the main scene's MapBackground texture and scale, so the gamble backdrop matches
        /// the main view. It is offset by −180 on Y from "GambleRoot" and added to the scene before
        /// it is returned.
        /// </summary>
        protected override Sprite GetBackgroundGraphic()
        {
            var bg = new Sprite
            {
                Texture = Game.MainSceneInstance.MapBackground.Texture,
                ParentAnchor = Anchor.GetAnchorByName("GambleRoot"),
                ScaleX = Game.MainSceneInstance.MapBackground.ScaleX,
                ScaleY = Game.MainSceneInstance.MapBackground.ScaleY,
                Visible = true,
                YOffset = -180
            };

            AddObjectToScene(bg);

            return bg;
        }

        /// <summary>
        /// The "_Off" sprite is passed for both the third and fourth images. The button flashes at
        /// BUTTON_FLASH_INTERVAL.
        /// </summary>
        protected override Button CreateCollectButton()
        {
		    return new Button(LayoutOrders.GetZValue("GambleButton"),
                new Sprite(BUTTON_ROOT + "Collect_On.png"),
                new Sprite(BUTTON_ROOT + "Collect_Pressed.png"),
                new Sprite(BUTTON_ROOT + "Collect_Off.png"),
                new Sprite(BUTTON_ROOT + "Collect_Off.png"),
                null,
                Container.GetContainerByName("Container_GambleButton_Collect"),
                "GambleButton_Collect") { FlashInterval = TimeSpan.FromMilliseconds(BUTTON_FLASH_INTERVAL)};
        }

        /// <summary>
        /// Built like the collect button but flashes at the slower GAMBLE_FLASH_INTERVAL of 250 ms.
        /// </summary>
        protected override Button CreateGambleButton()
        {
            return new Button(LayoutOrders.GetZValue("GambleButton"),
                new Sprite(BUTTON_ROOT + "Gamble_On.png"),
                new Sprite(BUTTON_ROOT + "Gamble_Pressed.png"),
                new Sprite(BUTTON_ROOT + "Gamble_Off.png"),
                new Sprite(BUTTON_ROOT + "Gamble_Off.png"),
                null,
			    Container.GetContainerByName("Container_GambleButton_Gamble"),
			    "GambleButton_Gamble"){ FlashInterval = TimeSpan.FromMilliseconds(GAMBLE_FLASH_INTERVAL) };
        }

        protected override int CreateGambleOverlayZ()
        {
            return LayoutOrders.GetZValue("GambleOverlay");
        }
        
        protected override int CreateGamblePieZ()
        {
            return LayoutOrders.GetZValue("GambleSpinnerBackground");
        }
        
        protected override int CreateGambleSpinnerZ()
        {
            return LayoutOrders.GetZValue("GambleSpinner");
        }

        /// <summary>
        /// The minus and plus buttons set no FlashInterval, so they keep the Button default.
        /// </summary>
        protected override Button CreateNegativeButton()
        {
            return new Button(LayoutOrders.GetZValue("GambleButton"),
                new Sprite(BUTTON_ROOT + "Minus_On.png"),
                new Sprite(BUTTON_ROOT + "Minus_Pressed.png"),
                new Sprite(BUTTON_ROOT + "Minus_Off.png"),
                new Sprite(BUTTON_ROOT + "Minus_Off.png"),
                null,
                Container.GetContainerByName("Container_GambleButton_Minus"),
                "GambleButton_Minus");
        }

        protected override Button CreatePlusButton()
        {
            return new Button(LayoutOrders.GetZValue("GambleButton"),
                new Sprite(BUTTON_ROOT + "Plus_On.png"),
                new Sprite(BUTTON_ROOT + "Plus_Pressed.png"),
                new Sprite(BUTTON_ROOT + "Plus_Off.png"),
                new Sprite(BUTTON_ROOT + "Plus_Off.png"),
                null,
			    Container.GetContainerByName("Container_GambleButton_Plus"),
			    "GambleButton_Plus");
        }

        protected override Button CreateSaveButton()
        {
            return new Button(LayoutOrders.GetZValue("GambleButton"),
                new Sprite(BUTTON_ROOT + "Save_On.png"),
                new Sprite(BUTTON_ROOT + "Save_Pressed.png"),
                new Sprite(BUTTON_ROOT + "Save_Off.png"),
                new Sprite(BUTTON_ROOT + "Save_Off.png"),
                null,
			    Container.GetContainerByName("Container_GambleButton_Save"),
			    "GambleButton_Save") { FlashInterval = TimeSpan.FromMilliseconds(BUTTON_FLASH_INTERVAL) };
        }

        /// <summary>
        /// Unlike the other buttons, the image slots hold red and black art, with "Swap_Pressed"
        /// used twice.
        /// </summary>
        protected override Button CreateSwapButton()
        {
            return new Button(LayoutOrders.GetZValue("GambleButton"),
                new Sprite(BUTTON_ROOT + "Swap_Red.png"),
                new Sprite(BUTTON_ROOT + "Swap_Pressed.png"),
                new Sprite(BUTTON_ROOT + "Swap_Black.png"),
                new Sprite(BUTTON_ROOT + "Swap_Pressed.png"),
                null,
			    Container.GetContainerByName("Container_GambleButton_Swap"),
			    "GambleButton_Swap");
        }

        /// <summary>
        /// One texture per colour and outcome, four in all, loaded through TextureManager from
        /// GAMBLE_ROOT.
        /// </summary>
        protected override Texture CreateTextureBlackLose()
        {
            return TextureManager.GetTexture(GAMBLE_ROOT + "Black_Lose.png");
        }

        protected override Texture CreateTextureBlackWin()
        {
            return TextureManager.GetTexture(GAMBLE_ROOT + "Black_Win.png");
        }

        protected override Texture CreateTextureRedLose()
        {
            return TextureManager.GetTexture(GAMBLE_ROOT + "Red_Lose.png");
        }

        protected override Texture CreateTextureRedWin()
        {
            return TextureManager.GetTexture(GAMBLE_ROOT + "Red_Win.png");
        }

        protected override int CreateTextZ()
        {
            return LayoutOrders.GetZValue("GambleText");
        }

        protected override string GetCollectAmountTextContainerName()
        {
            return "Container_Gamble_Collect";
        }
        
        protected override string GetGambleAmountTextContainerName()
        {
            return "Container_Gamble_GambleAmount";
        }

        protected override string GetGambleFontName()
        {
            return "Graphics/Fonts/OutlinedFont";
        }

        /// <summary>
        /// These sprites are fetched by name from the scene, so the scene must contain objects with
        /// exactly these names.
        /// </summary>
        protected override Sprite GetRedTextSprite()
        {
            return GetSpriteFromScene("GambleButton_RedText");
        }

        protected override Sprite GetBlackTextSprite()
        {
            return GetSpriteFromScene("GambleButton_BlackText");
        }

        protected override Sprite GetSpinnerSprite()
        {
            return GetSpriteFromScene("GambleButton_PieSpinner");
        }

        protected override Sprite GetOverlaySprite()
        {
            return GetSpriteFromScene("GambleButton_Overlay");
        }

        /// <summary>
        /// The pie radius, 255, is returned as a fixed float; it is not tied to the 1.1 scale that
        /// Init applies.
        /// </summary>
        protected override float GetPieRadius()
        {
            return 255;
        }

        protected override string GetSavedAmountTextContainerName()
        {
            return "Container_Gamble_Save";
        }

        protected override string GetStakeAmountTextContainerName()
        {
            return "Container_Gamble_Stake";
        }

        /// <summary>
        /// Anchors the pie to "GambleRoot", scales it to 1.1 and offsets it by the "PieGamble"
        /// container's position, then makes it visible.
        /// </summary>
        protected override void Init()
	    {
            Pie.ParentAnchor = Anchor.GetAnchorByName("GambleRoot");
	        Pie.Scale = 1.1f;
	        Pie.Visible = true;
	        Pie.SetOffset(Container.GetContainerByName("PieGamble").GetPosition());
        }

        /// <summary>
        /// Deliberately empty: the sprites and textures here are requested through the Create and
        /// Get overrides.
        /// </summary>
        protected override void LoadContent()
        {
        }
    }
}
