/*
 * Builds an in-game debug overlay entirely from static state. Init creates a container, a corner
 * toggle button, a translucent backdrop, and labelled groups of text buttons for engine speed,
 * debug-text flags, credit, data clearing and a gyro menu. All of these except the toggle button
 * and the gyro controller go into three lists, which SetMenuVisible walks to show or hide them
 * together and StaticDispose walks to free them. Each element hangs off the container's top-left
 * anchor, at an offset computed from the element placed before it, so creation order within a
 * group matters. Init must run first, because the lists and container exist only after it.
 */
using System.Collections.Generic;
using OpenTK;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using Kraken.Core.Input;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics;
using Kraken.Core.Platform;

namespace Kraken.Core.Debugging
{
	public static class DebugController
	{
		const float MENU_SCALE = 2f;

		/// <summary>
		/// Depth offsets subtracted from _Z. With _Z at 32767, the backdrop lands at 32764 and the
		/// menu elements at 32765, while the toggle button uses _Z itself.
		/// </summary>
		const int Z_BACKGROUND = 3;
		const int Z_ELEMENT_1 = 2;
		const int Z_ELEMENT_2 = 1;
		const int Z_ELEMENT_3 = 0;
	
		/// <summary>
		/// Logical menu size, fixed by Init at 1920 by 720. It drives the toggle button size, the
		/// backdrop scale and the section offsets.
		/// </summary>
		static float _Height, _Width;

		static bool _Visible;

		/// <summary>
		/// Window id recorded by SetRenderWindow. Init passes its current value to the gyro
		/// controller.
		/// </summary>
		static int _Window;

		/// <summary>
		/// Holds the backdrop sprite, so it is shown, hidden and disposed along with the buttons
		/// and labels.
		/// </summary>
		static List<GameObject> _GameObjects;
		static int _Z;

		static Button _MenuButton;
		static Container _MenuContainer;

		/// <summary>
		/// Credit added by each press of the credit "Add" button. Set to 1000 in CreateCreditInfo
		/// before the button text is formatted from it.
		/// </summary>
		static int _AddCreditAmount;

		static GyroController _GyroController;

		static List<Button> _BtnList;
		static List<TextPrinter> _TxtPrinterList;

		public static void Init()
		{
			Vector2 menuContOffset = new Vector2(0f, 0f);
			_Height = 720f;
			_Width = 1920f;
			// Base depth for every menu element; the other depths are derived from it.
			_Z = 32767;

			_MenuContainer = new Container("Debug_Menu", menuContOffset.X, menuContOffset.Y, _Height, _Width);

			_BtnList = new List<Button>();
			_TxtPrinterList = new List<TextPrinter>();

			_GameObjects = new List<GameObject>();

			CreateMenuButton();
			CreateMenuBackground();

			CreateEngineSpeed();
			CreateDebugInfo();

			CreateCreditInfo();
			CreateDataManagerInfo();
			CreateGyroController(_Window);


			// Elements were created hidden, but routing through SetMenuVisible also turns off
			// InputEnabled on every listed button.
			Visible = false;
		}
		
		/// <summary>
		/// Unhooks the toggle handler before disposing the toggle button. Clearing the lists
		/// afterwards means a later SetMenuVisible loops over nothing.
		/// </summary>
		public static void StaticDispose()
		{
			_MenuButton.OnPress -= Menu_OnPress;
			_MenuButton.Dispose();

			foreach(var item in _TxtPrinterList)
			{
				item.Dispose();
			}
			_TxtPrinterList.Clear();

			foreach(var item in _BtnList)
			{
				item.Dispose();
			}
			_BtnList.Clear();

			foreach(var item in _GameObjects)
			{
				item.Dispose();
			}
			_GameObjects.Clear();
		}

		/// <summary>
		/// The setter goes through SetMenuVisible, so the flag and the elements' state always
		/// change together.
		/// </summary>
		public static bool Visible
		{
			get{return _Visible;}
			set
			{
				SetMenuVisible(value);
			}
		}

		/// <summary>
		/// The toggle button is not in _BtnList, so it stays visible and pressable while the menu
		/// is hidden; that is how the menu is reopened.
		/// </summary>
		public static void SetMenuVisible(bool vis)
		{
			_Visible = vis;

			foreach(var item in _BtnList)
			{
				item.Visible = vis;
				item.InputEnabled = vis;
			}

			foreach(var item in _TxtPrinterList)
			{
				item.Visible = vis;
			}

			foreach(var item in _GameObjects)
			{
				item.Visible = vis;
			}
		}

		public static void SetRenderWindow(int windowID)
		{
			// Children anchored to the container's top-left anchor move with it, so the whole menu
			// shifts to the window's canvas offset.
			_MenuContainer.Position = GraphicsManager.GetWindow(windowID).GetCanvasOffset();
			_Window = windowID;
		}

		static void Menu_OnPress(Button btn)
		{
			Visible = !Visible;
		}

		static void CreateMenuButton()
		{
			// Sized to a tenth of the menu, 192 by 72; the remaining constructor arguments are
			// passed as null.
			Button btn = new Button(_Z, new Sprite{Width = _Width / 10f, Height = _Height / 10f}, null, null, null, null, null, null);
			btn.ParentAnchor = _MenuContainer.TopLeftAnchor;
			_MenuButton = btn;
			// The x offset of 1920 minus the hit-box width puts the button flush with the
			// container's right edge at the top.
			_MenuButton.SetOffset(_Width - _MenuButton.HitBoxWidth, 0f);
			_MenuButton.OnPress += Menu_OnPress;
		}

		static void CreateMenuBackground()
		{
			// One black pixel scaled to 1920 by 720 at 40% alpha covers the whole menu area behind
			// the elements.
			GameObject gmObj = new Sprite(_Z - Z_BACKGROUND, TextureManager.GetBlackPixel())
			{
				ScaleX = _Width, ScaleY = _Height,
				Visible = false,
				Alpha = 0.4f,

				ParentAnchor = _MenuContainer.TopLeftAnchor,
			};
			_GameObjects.Add(gmObj);
		}

		/// <summary>
		/// Lays out one row: label, "-", the percentage, then "+". Reset and Pause are stacked
		/// below "-", and every handler writes GameCore's EngineSpeedMultiplier.
		/// </summary>
		static void CreateEngineSpeed()
		{
			Vector2 engineSpeedTxtOffset = new Vector2(0f, 0f);


			TextPrinter txtPrinter = new TextPrinter(_Z - Z_ELEMENT_1, null, null);
			txtPrinter.SetFont(TextureManager.GetDebugFontAddress());
			txtPrinter.Text = "Engine Speed: ";
			txtPrinter.ParentAnchor = _MenuContainer.TopLeftAnchor;
			txtPrinter.ScaleX = MENU_SCALE;
			txtPrinter.ScaleY = MENU_SCALE;
			txtPrinter.Offset = engineSpeedTxtOffset;
			txtPrinter.Visible = false;

			_TxtPrinterList.Add(txtPrinter);



			TextButton decSpeed = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 35f, Height = 15f});
			decSpeed.ParentAnchor = _MenuContainer.TopLeftAnchor;
			decSpeed.Text = "-";
			decSpeed.ScaleX = MENU_SCALE;
			decSpeed.ScaleY = MENU_SCALE;
			decSpeed.Visible = false;

			// Starts "-" at the label's right edge, taking the label's width times its scale.
			decSpeed.Offset = txtPrinter.Offset + new Vector2(txtPrinter.Width * txtPrinter.ScaleX, 0f);

			_BtnList.Add(decSpeed);



			TextPrinter engineSpeed = new TextPrinter(_Z - Z_ELEMENT_1, null, null);
			engineSpeed.SetFont(TextureManager.GetDebugFontAddress());
			// Shows the multiplier as a whole percent, so 1.0 becomes "100%".
			engineSpeed.Text = string.Format("{0}%", (GameCore.GetInstance().EngineSpeedMultiplier * 100f).ToString("0"));
			engineSpeed.ParentAnchor = _MenuContainer.TopLeftAnchor;
			engineSpeed.Visible = false;

			// Uses the hit-box width of "-" without multiplying by its scale, unlike the other
			// horizontal steps.
			engineSpeed.Offset = decSpeed.Offset + new Vector2(decSpeed.HitBoxWidth, 0f);
			engineSpeed.ScaleX = MENU_SCALE;
			engineSpeed.ScaleY = MENU_SCALE;

			_TxtPrinterList.Add(engineSpeed);



			TextButton incSpeed = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 35f, Height = 15f});
			incSpeed.ParentAnchor = _MenuContainer.TopLeftAnchor;
			incSpeed.Text = "+";
			incSpeed.ScaleX = MENU_SCALE;
			incSpeed.ScaleY = MENU_SCALE;
			incSpeed.Visible = false;

			// This offset follows the percentage text's width at creation. The handlers below
			// recompute it whenever the text changes length.
			incSpeed.Offset = engineSpeed.Offset + new Vector2(engineSpeed.Width * engineSpeed.ScaleX, 0f);

			_BtnList.Add(incSpeed);


			TextButton resetSpeed_Txt = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 70f, Height = 20f});
			resetSpeed_Txt.ParentAnchor = _MenuContainer.TopLeftAnchor;
			resetSpeed_Txt.Text = "Reset";
			resetSpeed_Txt.ScaleX = MENU_SCALE;
			resetSpeed_Txt.ScaleY = MENU_SCALE;
			resetSpeed_Txt.Visible = false;

			// Places Reset below "-" by the scaled hit-box height: 15 times 2, or 30 units.
			resetSpeed_Txt.Offset = decSpeed.Offset + new Vector2(0f, decSpeed.HitBoxHeight * decSpeed.ScaleY);

			_BtnList.Add(resetSpeed_Txt);


			TextButton pauseSpeed_Txt = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 70f, Height = 20f});
			pauseSpeed_Txt.ParentAnchor = _MenuContainer.TopLeftAnchor;
			pauseSpeed_Txt.Text = "Pause";
			pauseSpeed_Txt.ScaleX = MENU_SCALE;
			pauseSpeed_Txt.ScaleY = MENU_SCALE;
			pauseSpeed_Txt.Visible = false;

			pauseSpeed_Txt.Offset = resetSpeed_Txt.Offset + new Vector2(0f, resetSpeed_Txt.HitBoxHeight * resetSpeed_Txt.ScaleY);

			_BtnList.Add(pauseSpeed_Txt);


			decSpeed.OnPress +=  (Button button) =>
			{
				// Divides by 1.1, so from 1.0 one press gives about 0.909 and the label reads
				// "91%". Because it divides and "+" multiplies, a multiplier of 0 after Pause
				// stays 0 until Reset.
				GameCore.GetInstance().EngineSpeedMultiplier /= 1.1f;
				engineSpeed.Text = string.Format("{0}%", (GameCore.GetInstance().EngineSpeedMultiplier * 100f).ToString("0"));
				// Keeps "+" just right of the percentage as the text width changes, for example
				// from "100%" to "91%".
				incSpeed.Offset = engineSpeed.Offset + new Vector2(engineSpeed.Width * engineSpeed.ScaleX, 0f);
			};

			incSpeed.OnPress +=  (Button button) =>
			{
				// Multiplies by 1.1, so 1.0 becomes 1.1 and the label reads "110%".
				GameCore.GetInstance().EngineSpeedMultiplier *= 1.1f;
				engineSpeed.Text = string.Format("{0}%", (GameCore.GetInstance().EngineSpeedMultiplier * 100f).ToString("0"));
				incSpeed.Offset = engineSpeed.Offset + new Vector2(engineSpeed.Width * engineSpeed.ScaleX, 0f);
			};

			resetSpeed_Txt.OnPress +=  (Button button) =>
			{
				GameCore.GetInstance().EngineSpeedMultiplier = 1f;
				engineSpeed.Text = string.Format("{0}%", (GameCore.GetInstance().EngineSpeedMultiplier * 100f).ToString("0"));
				incSpeed.Offset = engineSpeed.Offset + new Vector2(engineSpeed.Width * engineSpeed.ScaleX, 0f);
			};

			pauseSpeed_Txt.OnPress +=  (Button button) =>
			{
				GameCore.GetInstance().EngineSpeedMultiplier = 0f;
				// The multiplier is 0 here, so the "0.##" format still yields "0%".
				engineSpeed.Text = string.Format("{0}%", (GameCore.GetInstance().EngineSpeedMultiplier * 100f).ToString("0.##"));
				incSpeed.Offset = engineSpeed.Offset + new Vector2(engineSpeed.Width * engineSpeed.ScaleX, 0f);
			};
		}

		static void CreateDebugInfo()
		{
			// This section starts halfway across the menu, at x 960, y 0.
			Vector2 debugInfoTxtOffset = new Vector2(_Width / 2f, 0f);


			TextPrinter txtPrinter = new TextPrinter(_Z - Z_ELEMENT_1, null, null);
			txtPrinter.SetFont(TextureManager.GetDebugFontAddress());
			txtPrinter.Text = "Debug Info: ";
			txtPrinter.ParentAnchor = _MenuContainer.TopLeftAnchor;
			txtPrinter.ScaleX = MENU_SCALE;
			txtPrinter.ScaleY = MENU_SCALE;
			txtPrinter.Offset = debugInfoTxtOffset;
			txtPrinter.Visible = false;

			_TxtPrinterList.Add(txtPrinter);



			TextButton game = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 60f, Height = 18f});
			game.ParentAnchor = _MenuContainer.TopLeftAnchor;
			game.Text = "Game";
			game.ScaleX = MENU_SCALE;
			game.ScaleY = MENU_SCALE;
			game.Visible = false;

			game.Offset = txtPrinter.Offset + new Vector2(txtPrinter.Width * txtPrinter.ScaleX, 0f);

			_BtnList.Add(game);



			TextButton audio = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 70f, Height = 18f});
			audio.ParentAnchor = _MenuContainer.TopLeftAnchor;
			audio.Text = "Audio";
			audio.ScaleX = MENU_SCALE;
			audio.ScaleY = MENU_SCALE;
			audio.Visible = false;

			// Stacks Audio under Game by Game's unscaled hit-box height of 18, whereas Reset and
			// Pause step by the scaled height.
			audio.Offset = new Vector2(game.XOffset, game.YOffset + game.HitBoxHeight);

			_BtnList.Add(audio);



			game.OnPress +=  (Button button) =>
			{
				// Each press flips the SystemMonitor flag, so the button toggles rather than sets.
				SystemMonitor.SystemTextEnabled = !SystemMonitor.SystemTextEnabled;
			};

			audio.OnPress +=  (Button button) =>
			{
				SystemMonitor.AudioDebugEnabled = !SystemMonitor.AudioDebugEnabled;
			};
		}

		static void CreateCreditInfo()
		{
			// The credit section starts a third of the way down, at y 240.
			Vector2 creditTxtOffset = new Vector2(0f, _Height / 3f);

			_AddCreditAmount = 1000;


			TextPrinter txtPrinter = new TextPrinter(_Z - Z_ELEMENT_1, null, null);
			txtPrinter.SetFont(TextureManager.GetDebugFontAddress());
			txtPrinter.Text = "Credit: ";
			txtPrinter.ParentAnchor = _MenuContainer.TopLeftAnchor;
			txtPrinter.ScaleX = MENU_SCALE;
			txtPrinter.ScaleY = MENU_SCALE;
			txtPrinter.Offset = creditTxtOffset;
			txtPrinter.Visible = false;

			_TxtPrinterList.Add(txtPrinter);



			TextButton add = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 70f, Height = 18f});
			add.ParentAnchor = _MenuContainer.TopLeftAnchor;
			add.Text = string.Format("Add {0}", _AddCreditAmount);
			add.ScaleX = MENU_SCALE;
			add.ScaleY = MENU_SCALE;
			add.Visible = false;

			add.Offset = txtPrinter.Offset + new Vector2(txtPrinter.Width * txtPrinter.ScaleX, 0f);

			_BtnList.Add(add);



			TextButton clear = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 70f, Height = 18f});
			clear.ParentAnchor = _MenuContainer.TopLeftAnchor;
			clear.Text = "Clear";
			clear.ScaleX = MENU_SCALE;
			clear.ScaleY = MENU_SCALE;
			clear.Visible = false;

			// Clear steps down by the unscaled hit-box height of "Add", like Audio does.
			clear.Offset = add.Offset + new Vector2(0f, add.HitBoxHeight);

			_BtnList.Add(clear);



			add.OnPress += (Button button) =>
			{
				// Acts only when no game is in progress. The credit change is bracketed by
				// StartGame and EndGame, with the amount passed to NormalBankWin.
				if(!PalGateway.ActivePal.IsInGame())
				{
					PalGateway.ActivePal.StartGame();
					PalGateway.ActivePal.NormalBankWin(_AddCreditAmount);
					PalGateway.ActivePal.EndGame();
				}
			};

			clear.OnPress += (Button button) =>
			{
				if(!PalGateway.ActivePal.IsInGame())
				{
					PalGateway.ActivePal.StartGame();
					// Stakes whatever GetCreditBank(true) returns, again bracketed by StartGame
					// and EndGame, and only outside a game.
					PalGateway.ActivePal.NormalBankStake(PalGateway.ActivePal.GetCreditBank(true));
					PalGateway.ActivePal.EndGame();
				}
			};
		}

		static void CreateDataManagerInfo()
		{
			// The data manager section starts at x 960, y 240, to the right of the credit section.
			Vector2 dataManagerOffset = new Vector2(_Width / 2f, _Height / 3f);


			TextPrinter txtPrinter = new TextPrinter(_Z - Z_ELEMENT_1, null, null);
			txtPrinter.SetFont(TextureManager.GetDebugFontAddress());
			txtPrinter.Text = "Data manager: ";
			txtPrinter.ParentAnchor = _MenuContainer.TopLeftAnchor;
			txtPrinter.ScaleX = MENU_SCALE;
			txtPrinter.ScaleY = MENU_SCALE;
			txtPrinter.Offset = dataManagerOffset;
			txtPrinter.Visible = false;

			_TxtPrinterList.Add(txtPrinter);



			TextButton clear = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 70f, Height = 15f});
			clear.ParentAnchor = _MenuContainer.TopLeftAnchor;
			clear.Text = "Clear";
			clear.ScaleX = MENU_SCALE;
			clear.ScaleY = MENU_SCALE;
			clear.Visible = false;

			clear.Offset = txtPrinter.Offset + new Vector2(txtPrinter.Width * txtPrinter.ScaleX, 0f);

			_BtnList.Add(clear);



			clear.OnPress += (Button button) =>
			{
				// Clears DataManager and then exits the game outright, so a press ends the
				// session.
				DataManager.Clear();
				GameCore.GetInstance().Exit();
			};
		}

		/// <summary>
		/// The gyro section starts two thirds of the way down, at y 480. The controller receives
		/// whatever window id is current when Init runs.
		/// </summary>
		static void CreateGyroController(int windowID)
		{
			_GyroController = new GyroController(_Z - Z_ELEMENT_1, windowID);

			Vector2 gyroOffset = new Vector2(0f, _Height / 3f * 2f);


			TextPrinter txtPrinter = new TextPrinter(_Z - Z_ELEMENT_1, null, null);
			txtPrinter.SetFont(TextureManager.GetDebugFontAddress());
			txtPrinter.Text = "Gyro Menu: ";
			txtPrinter.ParentAnchor = _MenuContainer.TopLeftAnchor;
			txtPrinter.ScaleX = MENU_SCALE;
			txtPrinter.ScaleY = MENU_SCALE;
			txtPrinter.Offset = gyroOffset;
			txtPrinter.Visible = false;

			_TxtPrinterList.Add(txtPrinter);



			TextButton activate = new TextButton(_Z - Z_ELEMENT_1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 140f, Height = 15f});
			activate.ParentAnchor = _MenuContainer.TopLeftAnchor;
			activate.Text = "Activate";
			activate.ScaleX = MENU_SCALE;
			activate.ScaleY = MENU_SCALE;
			activate.Visible = false;

			activate.Offset = txtPrinter.Offset +  new Vector2(txtPrinter.Width * txtPrinter.ScaleX, 0f);

			_BtnList.Add(activate);



			activate.OnPress += (Button button) =>
			{
				// Hands over to the gyro controller by hiding this menu. The toggle button stays
				// visible, so the menu can be reopened.
				_GyroController.Visible = true;
				Visible = false;
			};
		}
	}
}
