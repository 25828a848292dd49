/*
 * Shows the out-of-credit prompt: the player's supersize fruit bounces in from above the screen,
 * then a store button fades in, takes input and pulses without end. Pressing the button while the
 * game is idle fades to the store. When the credit bank reaches the first stake, the prompt fades
 * out and disposes of itself, and a fruit change swaps the fruit image. Update also holds key
 * handlers that start, stop and reshape a looping scale on the button's sprite.
 */
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.GameLogic.States.BuiltIn;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Language;
using Kraken.Core.Platform;
using Kraken.Core.Audio;
using Kraken.Core.Platform.Analytics;
using OpenTK;
using System;
using CS.Core.Global;
using CS.Core.GameClasses.Objects.Map;
using Color = Kraken.Core.Graphics.Colour;
using static Kraken.Core.Input.Keyboard;

namespace CS.Core.GameClasses.Objects
{
	public class NoCreditMessage : GameObject
	{
		/// <summary>
		/// Both offsets are relative to the main screen's top-left anchor: the fruit starts far
		/// above and comes to rest at the second.
		/// </summary>
		private readonly OpenTK.Vector2	_FruitOffscreenOffset	= new OpenTK.Vector2(415, -1500);
		private readonly OpenTK.Vector2	_FruitOffset			= new OpenTK.Vector2(415, 655);
		private readonly Sprite			_PlayerFruit;
		private readonly TextButton		_StoreButton;
		/// <summary>
		/// Holds whichever step of the intro chain is running, so Dismiss and Dispose can cancel
		/// it.
		/// </summary>
		private			 TAction		_AnimationAction;
		/// <summary>
		/// Set by Dismiss so that repeated credit changes do not start the fade-out again.
		/// </summary>
		private			 bool			_Dismissing;
		/// <summary>
		/// The looping scale started from the key handlers in Update, kept so the next key can
		/// cancel it.
		/// </summary>
		private			 TAction		test;

		public NoCreditMessage()
			: base( true, false )
		{
			_PlayerFruit		= new Sprite(LayoutOrders.GetZValue("NoCreditFruit"), "Graphics/GameWide/Symbols/SupersizeSymbols/" + GetFruitAssetName() + ".png")
			{
				ParentAnchor	= Anchor.GetAnchorByName("C_MainScreenTL"),
				Offset			= _FruitOffscreenOffset,
				Visible			= true,
			};
			AddSprite(_PlayerFruit);

			NinePatchSprite backSprite	= new NinePatchSprite(LayoutOrders.GetZValue("NoCreditFruit"), TextureManager.GetTexture("Graphics/GameWide/Options/StoreCreditBtn.png"), Container.GetContainerByName("OutOfCreditContainer"),77, 129, 51, 67);
			_StoreButton				= new TextButton( LayoutOrders.GetZValue("NoCreditFruit"), "Graphics/Fonts/OutlinedFont", backSprite, null, null, null, null, null )
			{
				ParentAnchor			= Anchor.GetAnchorByName("OutOfCreditContainerTL"),
				InputEnabled			= false,
				Visible					= true,
				Text					= LanguageManager.GetString("NoCreditMessage")
			};
			// The button begins off, transparent and without input; input is turned on only when
			// its fade-in ends.
			_StoreButton.State			= Button.ButtonState.OFF;
			_StoreButton.Alpha			= 0;
			_StoreButton.SetTextPrinterScale(0.5f,0.5f);

			_StoreButton.OnRelease += OnButtonRelease;
			// Each step starts the next from its completion callback and overwrites
			// _AnimationAction: the bounce, then a linear fade-in of the button, then input on and
			// an endless pulse.
			_AnimationAction			=
				AnimationController.AddBouncingOffsetAction(_PlayerFruit, 2.0f, 0.35f, _FruitOffscreenOffset, _FruitOffset, TAction.EndBehaviour.STOP, () =>
				{
					_AnimationAction = AnimationController.AddAlphaAction(_StoreButton, 0, 1f, 0.5f, TAction.AnimType.LINEAR, () =>
					{
						_StoreButton.InputEnabled = true;
						_AnimationAction	= AnimationController.AddColourAction(_StoreButton, Color.White, new Color(0.7f,0.7f,0.7f,1), Color.White, 0.3f, 1f, FlashingColourAction.FlashingType.PULSING); // start normal going to the ( 0.7,0.7,0.7,1 ), once that is complete to start again going back to normal.
					});
				});

			EventsService.HookEvent( Kraken.Core.Events.Defined.Pal.OnCreditChange, OnCreditChange);
			EventsService.HookEvent( GameEvents.OnFruitChange, OnFruitChange);
			_Dismissing					= false;
		}

		public void Dismiss()
		{
			// Fruit and button fade out together, and the button's fade ends by disposing of the
			// prompt. The running intro step is cancelled so it does not carry on.
			AnimationController.AddAlphaAction(_PlayerFruit, 1, 0, durationInSecs: 0.25f);
			AnimationController.AddAlphaAction(_StoreButton, 1, 0, 0.25f, TAction.AnimType.LINEAR, () =>
			{
				Dispose();
			});
			_Dismissing					= true;
			if(_AnimationAction != null) _AnimationAction.Cancel();
			_AnimationAction			= null;
		}

		public override void Dispose()
		{
			base.Dispose();
			UsefulThings.DisposeIfNotNull(_StoreButton);

			if(_AnimationAction != null) _AnimationAction.Cancel();
			_AnimationAction			= null;

			EventsService.UnHookEvent(Kraken.Core.Events.Defined.Pal.OnCreditChange, OnCreditChange);
			// The fruit-change hook is removed only when that event is registered.
			if(EventsService.IsEventRegistered(GameEvents.OnFruitChange))
			{
				EventsService.UnHookEvent(GameEvents.OnFruitChange, OnFruitChange);
			}
		}

		public void OnButtonRelease(Button button)
		{
			// Acts only from the idle state and not while a Fader runs, so a second press during
			// the transition starts no second one.
			if(GameStateService.IsGameStateActive(Game.GsIdle) == true &&
				GameStateService.IsGameStateActive("Fader") == false)
			{
				AudioManager.PlayAudio("StakeMaxIncrease");
				GameStateService.StartState( new Fader(null, Game.GsStore, System.TimeSpan.FromSeconds(0.3f)) );
				AnalyticsManager.LogEvent("Button-ContinueAdventure");
				AudioManager.PlayAudio("Button-Other");
				Game.MainSceneInstance.EnableButtons(false);
				Game.GyroEnabled = false;
			}
		}
		public void OnCreditChange(object data)
		{
			// The prompt leaves once the bank covers the first stake; with StakeArray[0] at 10, a
			// credit of 10 dismisses it.
			if(PalGateway.ActivePal.GetCreditBank(true) >= Game.GameModel.StakeArray[0] && !_Dismissing)
			{
				Dismiss();
			}
		}
		public void OnFruitChange(object data)
		{
			// Reloads the fruit image for the current fruit type.
			_PlayerFruit.Texture			= TextureManager.GetTexture("Graphics/GameWide/Symbols/SupersizeSymbols/" + GetFruitAssetName() + ".png");
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			// S stops the looping scale and locks the sprite at scale 1. Keypad 5, V and X each
			// restart a looping linear scale with the lock off, on and off; X also sets the scale
			// origin to the sprite's centre. Y moves that origin to its far corner.
			if(IsKeyReleased(Key.S))
			{
				test?.Cancel();
				((NinePatchSprite)_StoreButton.CurrentSprite).ScaleLocked = true;
				((NinePatchSprite)_StoreButton.CurrentSprite).Scale = 1;
			}
			else if(IsKeyReleased(Key.KEYPAD5))
			{
				test?.Cancel();
				test = AnimationController.AddUniformScalingAction(_StoreButton.CurrentSprite, 1, 0, 0.5f, TAction.AnimType.LINEAR, null, TAction.EndBehaviour.LOOP);
				((NinePatchSprite)_StoreButton.CurrentSprite).ScaleLocked = false;
			}
			else if(IsKeyReleased(Key.V))
			{
				test?.Cancel();
				test = AnimationController.AddUniformScalingAction(_StoreButton.CurrentSprite, 1, 0, 0.5f, TAction.AnimType.LINEAR, null, TAction.EndBehaviour.LOOP);
				((NinePatchSprite)_StoreButton.CurrentSprite).ScaleLocked = true;
			}
			else if(IsKeyReleased(Key.X))
			{
				test?.Cancel();
				test = AnimationController.AddUniformScalingAction(_StoreButton.CurrentSprite, 1, 0, 0.5f, TAction.AnimType.LINEAR, null, TAction.EndBehaviour.LOOP);
				((NinePatchSprite)_StoreButton.CurrentSprite).ScaleLocked = false;
				_StoreButton.CurrentSprite.ScaleOrigin = new Vector2(_StoreButton.CurrentSprite.Width / 2, _StoreButton.CurrentSprite.Height / 2);
			}
			else if(IsKeyReleased(Key.Y))
			{
				_StoreButton.CurrentSprite.ScaleOrigin = new Vector2(_StoreButton.CurrentSprite.Width, _StoreButton.CurrentSprite.Height);
			}
		}

		private string GetFruitAssetName()
		{
			// Maps the current fruit to its supersize image name; any other type falls back to
			// cherries.
			switch(Game.FruitType)
			{
				case Map.Map.SymbolType.BELL:
					return "SupersizeBell";
				case Map.Map.SymbolType.CHERRY:
					return "SupersizeCherries";
				case Map.Map.SymbolType.LEMON:
					return "SupersizeLemon";
				case Map.Map.SymbolType.MELON:
					return "SupersizeMelon";
				case Map.Map.SymbolType.ORANGE:
					return "SupersizeOrange";
				case Map.Map.SymbolType.PLUM:
					return "SupersizePlum";
				case Map.Map.SymbolType.SEVEN:
					return "SupersizeSeven";
				case Map.Map.SymbolType.STAR:
					return "SupersizeStar";
				case Map.Map.SymbolType.STRAWBERRY:
					return "SupersizeStrawberry";
				default:
					return "SupersizeCherries";
			}
		}
	}
}
