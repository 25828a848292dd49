/*
 * Builds the options scroll page: a set of buttons, a volume control and two share-credit labels,
 * all at the options-screen depth and each placed on a named layout anchor or container. The page
 * forwards visibility, clipping bounds and disposal to its children. Input on the buttons is
 * switched together through SetButtonEnabled. Store button input follows the game state: it is set
 * at construction from whether the idle state is active, and again on each state-begin event.
 * Scroll open and close callbacks fade the free-credit button in and out, and Update shows each
 * share-credit label once the share wait duration has passed since the stored share time.
 */
using Kraken.Core;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined.GameLogic;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Misc;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using System;
using GameState = Kraken.Core.Events.Defined.GameLogic.GameState;

namespace CS.Core.GameClasses.Objects.Scroll
{
	public class OptionsContent : ScrollContent
	{
		private const string OPTIONS_BG_NAME = @"Graphics/GameWide/Scroll/ScrollBg_Green.png";
		private const string OPTIONS_ROOT = @"Graphics/GameWide/Options/";
		
		public readonly Button AchievementBtn;
		public readonly FreeCreditButton CreditBtn;
		public readonly Button ExitBtn;
		public readonly Button FacebookBtn;
		public readonly Sprite FacebookCreditText;
		public readonly Button GambleBtn;
		public readonly Button HelpBtn;
		public readonly Button LeaderboardBtn;
		public readonly Button StoreBtn;
		public readonly Button TurboBtn;
		public readonly Button TwitterBtn;
		public readonly Sprite TwitterCreditText;
		public readonly VolumeControl VolumeBtn;

		public OptionsContent() : base(OPTIONS_BG_NAME, LanguageManager.GetString("OptionsTitle"))
		{
			// One depth value is shared by every child so the whole page draws as a single layer.
			var zVal = LayoutOrders.GetZValue("OptionScreen");

			var turboBtnSprOn = new Sprite(OPTIONS_ROOT + "TurboBtn.png");
			var turboBtnSprOff = new Sprite(OPTIONS_ROOT + "TurboBtn_Off.png");
			// Each two-state button gets a separate copy of its on and off sprites as the second
			// and fourth arguments, rather than the same instance twice.
			TurboBtn = new Button(zVal, turboBtnSprOn, (Sprite) turboBtnSprOn.Copy(), turboBtnSprOff, (Sprite) turboBtnSprOff.Copy(), null, null, null)
			{
				ParentAnchor = Anchor.GetAnchorByName("TurboBtnContainerTL"), 
				ClipperState = true,
				Visible = false,
			};
			// Turbo stays in its inactive state when the game has turbo switched off. Gamble does
			// the same below.
			if (!Game.TurboActive)
				TurboBtn.State = Button.ButtonState.INACTIVE;


			var gambleBtnSprOn = new Sprite(OPTIONS_ROOT + "GambleBtn.png");
			var gambleBtnSprOff = new Sprite(OPTIONS_ROOT + "GambleBtn_Off.png");
			GambleBtn = new Button(zVal, gambleBtnSprOn, (Sprite) gambleBtnSprOn.Copy(), gambleBtnSprOff, (Sprite) gambleBtnSprOff.Copy(), null, null, null)
			{
				ParentAnchor = Anchor.GetAnchorByName("GambleBtnContainerTL"), 
				ClipperState = true,
				Visible = false,
			};
			if (!Game.GambleActive)
				GambleBtn.State = Button.ButtonState.INACTIVE;

			// The InputEnabled set here does not last, because SetButtonEnabled(false) at the end
			// of the constructor turns input off again.
			HelpBtn = new Button(
				zVal,
				new Sprite(OPTIONS_ROOT + "HelpBtn.png"), null,
				new Sprite(OPTIONS_ROOT + "HelpBtn_Off.png"), null)
			{
				ParentAnchor = Anchor.GetAnchorByName("HelpBtnContainerTL"), 
				ClipperState = true,
				Visible = false,
				InputEnabled = true,
			};


			var storeBtnSprOn = new Sprite(OPTIONS_ROOT + "StoreBtn.png");
			var storeBtnSprOff = new Sprite(OPTIONS_ROOT + "StoreBtn_Off.png");
			StoreBtn = new Button(zVal, storeBtnSprOn, (Sprite) storeBtnSprOn.Copy(), storeBtnSprOff, (Sprite) storeBtnSprOff.Copy(), null, null, null)
			{
				ParentAnchor = Anchor.GetAnchorByName("StoreBtnContainerTL"), 
				ClipperState = true,
				Visible = false,
			};

			string[] soundControlPics =
			{
				OPTIONS_ROOT + "VolumeBtn_Full.png", OPTIONS_ROOT + "VolumeBtn_HalfFull.png",
				OPTIONS_ROOT + "VolumeBtn_Low.png", OPTIONS_ROOT + "VolumeBtn_Off.png"
			};
			// The four images run from full to off. The starting level is taken from the game's
			// stored volume level.
			VolumeBtn = new VolumeControl(zVal, Container.GetContainerByName("VolumeBtnContainer").TopLeftAnchor, soundControlPics, false)
			{
				CurrentLevel = Game.VolLevel, 				
				ClipperState = true,
				Visible = false,
			};

			var exitBtnSprOn = new Sprite(OPTIONS_ROOT + "QuitBtn.png");
			var exitBtnSprOff = new Sprite(OPTIONS_ROOT + "QuitBtn_Off.png");
			ExitBtn = new Button(zVal, exitBtnSprOn, (Sprite) exitBtnSprOn.Copy(), exitBtnSprOff, (Sprite) exitBtnSprOff.Copy(), null, null, null)
			{ 
				ParentAnchor = Anchor.GetAnchorByName("ExitBtnContainerTL"), 
				ClipperState = true,
				Visible = false,
			};


			AchievementBtn = new Button(
				zVal,
				new Sprite(OPTIONS_ROOT + "AchievementBtn.png"), null,
				new Sprite(OPTIONS_ROOT + "AchievementBtn_OFF.png"), null)
			{
				ParentAnchor = Anchor.GetAnchorByName("AchievementBtnContainerTL"), 
				ClipperState = true,
				Visible = false,
			};

			// Leaderboard, Facebook and Twitter have only an on sprite and start visible.
			// Initialise later makes all children visible anyway.
			LeaderboardBtn = new Button(
				zVal,
				new Sprite(OPTIONS_ROOT + "Button_Leaderboard_ON.png"), null,
				null, null)
			{
				ParentAnchor = Anchor.GetAnchorByName("LeaderboardBtnContainerTL"), 
				ClipperState = true,
				Visible = true,
			};

			FacebookBtn = new Button(
				zVal,
				new Sprite(OPTIONS_ROOT + "Facebook_Button_ON.png"), null,
				null, null)
			{
				ParentAnchor = Anchor.GetAnchorByName("FacebookBtnContainerTL"), 
				ClipperState = true,
				Visible = true,
			};

			TwitterBtn = new Button(
				zVal,
				new Sprite(OPTIONS_ROOT + "Twitter_Button_ON.png"), null,
				null, null)
			{
				ParentAnchor = Anchor.GetAnchorByName("TwitterBtnContainerTL"), 
				ClipperState = true,
				Visible = true,
			};

			CreditBtn = new FreeCreditButton();
			// All input is turned off first. The state check that follows may then turn Store
			// input back on, so the two steps must stay in this order.
			SetButtonEnabled(false);

			// Both branches show the credit button and put Store in its ON state. Only Store input
			// differs: it is enabled in the idle state and disabled in any other state.
			if (GameStateService.IsGameStateActive(Game.GsIdle))
			{
				CreditBtn.Visible = true;
				StoreBtn.State = Button.ButtonState.ON;
				StoreBtn.InputEnabled = true;
			}
			else
			{
				CreditBtn.Visible = true;
				StoreBtn.State = Button.ButtonState.ON;
				StoreBtn.InputEnabled = false;
			}

			// Centred horizontally under the Twitter button's centre anchor, 112 units below it.
			TwitterCreditText = new Sprite(zVal, OPTIONS_ROOT + "Sharing_Credit_Text.png")
			{
				ParentAnchor = Anchor.GetAnchorByName("TwitterBtnContainerC"),
				HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
				YOffset = 112f,
				ClipperState = true,
				Visible = true,
			};

			FacebookCreditText = new Sprite(zVal, OPTIONS_ROOT + "Sharing_Credit_Text.png")
			{
				ParentAnchor = Anchor.GetAnchorByName("FacebookBtnContainerC"),
				HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
				YOffset = 112f,
				ClipperState = true,
				Visible = true,
			};

			// The handler is removed again in Dispose.
			EventsService.HookEvent(GameState.StateBegin, OnNewState);
		}

		/// <summary>
		/// The free-credit button is not included here. Its visibility is set by the state logic
		/// and its alpha by the scroll open and close fades.
		/// </summary>
		public override bool Visible
		{
			get { return base.Visible; }
			set
			{
				base.Visible = value;
				TurboBtn.Visible = value;
				GambleBtn.Visible = value;
				HelpBtn.Visible = value;
				StoreBtn.Visible = value;
				VolumeBtn.Visible = value;
				ExitBtn.Visible = value;
				AchievementBtn.Visible = value;
				LeaderboardBtn.Visible = value;
				FacebookBtn.Visible = value;
				TwitterBtn.Visible = value;
				TwitterCreditText.Visible = value;
				FacebookCreditText.Visible = value;
			}
		}

		/// <summary>
		/// Unhooking the state event stops OnNewState from running against disposed buttons.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			TurboBtn.Dispose();
			GambleBtn.Dispose();
			HelpBtn.Dispose();
			StoreBtn.Dispose();
			VolumeBtn.Dispose();
			ExitBtn.Dispose();
			AchievementBtn.Dispose();
			LeaderboardBtn.Dispose();
			CreditBtn.Dispose();
			FacebookBtn.Dispose();
			TwitterBtn.Dispose();
			TwitterCreditText.Dispose();
			FacebookCreditText.Dispose();

			EventsService.UnHookEvent(GameState.StateBegin, OnNewState);
		}

		public override void Initialise()
		{
			base.Initialise();
			Visible = true;
		}

		public void OnNewState(object data)
		{
			// Data is cast directly to a game state, so any other payload throws an
			// InvalidCastException. States are matched by name.
			if (Game.GsIdle.StateName == ((Kraken.Core.GameLogic.States.GameState) data).StateName)
			{
				CreditBtn.Visible = true;
				StoreBtn.State = Button.ButtonState.ON;
				StoreBtn.InputEnabled = true;

			}
			else
			{
				CreditBtn.Visible = true;
				StoreBtn.State = Button.ButtonState.ON;
				StoreBtn.InputEnabled = false;
			}
		}

		public override void OnScrollCloseStart()
		{
			base.OnScrollCloseStart();
			// Fades the credit button from alpha 1 to 0 over 0.2 and disables it only when the
			// fade finishes. The other buttons lose input at once, on the next line.
			AnimationController.AddAlphaAction(CreditBtn, 1, 0, 0.2f, TAction.AnimType.LINEAR,
				() => { CreditBtn.SetEnabled(false); });
			SetButtonEnabled(false);
		}

		public override void OnScrollOpened()
		{
			base.OnScrollOpened();
			// Fades the credit button back to full alpha and enables it when the fade ends. Input
			// on the other buttons is not switched here.
			AnimationController.AddAlphaAction(CreditBtn, 0, 1, 0.2f, TAction.AnimType.LINEAR,
				() => { CreditBtn.SetEnabled(true); });
		}

		/// <summary>
		/// Covers the ten buttons and the volume control. The free-credit button and both credit
		/// labels are left untouched.
		/// </summary>
		public void SetButtonEnabled(bool toEnable)
		{
			TurboBtn.InputEnabled = toEnable;
			GambleBtn.InputEnabled = toEnable;
			StoreBtn.InputEnabled = toEnable;
			ExitBtn.InputEnabled = toEnable;
			VolumeBtn.InputEnabled = toEnable;
			HelpBtn.InputEnabled = toEnable;
			AchievementBtn.InputEnabled = toEnable;
			LeaderboardBtn.InputEnabled = toEnable;
			FacebookBtn.InputEnabled = toEnable;
			TwitterBtn.InputEnabled = toEnable;
		}

		public override void SetClipper(int x, int y, int width, int height)
		{
			base.SetClipper(x, y, width, height);
			// Every child except the free-credit button gets the same clip rectangle as the page,
			// so content scrolled outside the scroll's window is cut off.
			TurboBtn.ClipperBounds = new OpenTK.Vector4(x, y, width, height);
			GambleBtn.ClipperBounds = new OpenTK.Vector4(x, y, width, height);
			HelpBtn.ClipperBounds = new OpenTK.Vector4(x, y, width, height);
			StoreBtn.ClipperBounds = new OpenTK.Vector4(x, y, width, height);
			VolumeBtn.ClipperBounds = new OpenTK.Vector4(x, y, width, height);
			ExitBtn.ClipperBounds = new OpenTK.Vector4(x, y, width, height);
			AchievementBtn.ClipperBounds = new OpenTK.Vector4(x, y, width, height);
			LeaderboardBtn.ClipperBounds = new OpenTK.Vector4(x, y, width, height);
			FacebookBtn.ClipperBounds = new OpenTK.Vector4(x, y, width, height);
			TwitterBtn.ClipperBounds = new OpenTK.Vector4(x, y, width, height);
			TwitterCreditText.ClipperBounds = new OpenTK.Vector4(x, y, width, height);
			FacebookCreditText.ClipperBounds = new OpenTK.Vector4(x, y, width, height);
		}

		public override void Update(TimeSpan timeSinceUpdate)
		{
			base.Update(timeSinceUpdate);

			// Twitter share stuff
			var ticks = DataManager.GetGameValue("TwitterTicks");
			// With no stored tick value, the time defaults to the earliest DateTime. The elapsed
			// time is then huge, so the label shows.
			var time = new DateTime(0);

			if (ticks != null)
			{
				time = new DateTime((long) ticks);
			}

			// The remaining wait is the share wait duration minus the time since the last share.
			// For example, with a 24-hour wait and a share 10 hours ago, 14 hours remain and the
			// label stays hidden. With a share 30 hours ago, the result is -6 hours and the label
			// shows.
			var lastShareElapsed = DateTime.Now - time;
			var timeDifference = Game.GameModel.ShareCreditWaitDuration - lastShareElapsed;

			// The comparison is strictly less than zero, so at exactly the wait duration the label
			// is still hidden. This runs on every update, so it overrides whatever the Visible
			// setter assigned.
			TwitterCreditText.Visible = timeDifference.TotalSeconds < 0;

			// Facebook share stuff
			ticks = DataManager.GetGameValue("FacebookTicks");
			time = new DateTime(0);

			if (ticks != null)
			{
				time = new DateTime((long) ticks);
			}

			lastShareElapsed = DateTime.Now - time;
			timeDifference = Game.GameModel.ShareCreditWaitDuration - lastShareElapsed;

			FacebookCreditText.Visible = timeDifference.TotalSeconds < 0;
		}
	}
}
