/*
 * Offers a timed free credit through a small scroll with a melon symbol on it. A static press
 * time, saved under "FreeCreditTime", is compared against a four-hour wait. While waiting, Update
 * shows a countdown. Once the wait has passed and the scroll has fully faded in, Update turns on a
 * tickle area over the symbol that calls OnFruitTickle. That handler pays out the maximum stake
 * through the platform, resets the stake, stores a new press time and reschedules a notification,
 * which restarts the countdown.
 */
using Kraken;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using Kraken.Core.Language;
using CS.Core;
using CS.Core.Global;
using CS.Stats;
using OpenTK;
using CS.Core.GameClasses.Objects;
using System;
using Kraken.Core.Platform;
using CS.Core.GameClasses.Objects.Map;
using Kraken.Core.Platform.Analytics;
using System.Collections.Generic;

namespace CS.Core.GameClasses.Objects
{
	public class FreeCreditButton : GameObject, IAlphable, Kraken.Core.Interfaces.IDisposable, System.IDisposable
	{
		private const string	MINISCROLL_ROOT = "Graphics/GameWide/Options/MiniScroll/";
		/// <summary>
		/// Remaining time is this minus the time since the last press, so every press restarts a
		/// full four hours.
		/// </summary>
		private static readonly TimeSpan _WaitDuration = TimeSpan.FromHours(4);

		private readonly TextPrinter	_NextCreditText;
		private readonly Symbol			_PlayerSymbol;
		private readonly Sprite			_ScrollBack,
										_ScrollLeft,
										_ScrollRight;
		/// <summary>
		/// True while the tickle hook and its OnRelease handler are in place; Update uses it to add
		/// them once and remove them once per cycle.
		/// </summary>
		private			 bool			_ButtonEnabled;

		/// <summary>
		/// Shared by every instance and by the static methods; zero ticks means it has not yet been
		/// read back from saved data.
		/// </summary>
		public static DateTime			TimeOfPress;

		public FreeCreditButton()
			: base( true, false )
		{
			// All parts start transparent but visible, so the Alpha property alone fades them in;
			// Update also waits for full alpha before it takes taps.
			_ScrollBack = new Sprite( LayoutOrders.GetZValue("FreeCreditBack"), MINISCROLL_ROOT + "Mini_Scroll_Back.png", 0, 0, true )
			{
				ParentAnchor		= Anchor.GetAnchorByName( "CreditScrollBackAnchor" ),
				Alpha				= 0,
				Visible				= true,
			};
			AddSprite( _ScrollBack );

			_ScrollLeft = new Sprite( LayoutOrders.GetZValue("FreeCreditScroll"), MINISCROLL_ROOT + "Mini_Scroll_L.png", 0, 0, true )
			{
				ParentAnchor		= Anchor.GetAnchorByName( "CreditScrollLAnchor" ),
				Alpha				= 0,
				Visible				= true,
			};
			AddSprite( _ScrollLeft );

			_ScrollRight = new Sprite( LayoutOrders.GetZValue("FreeCreditScroll"), MINISCROLL_ROOT + "Mini_Scroll_R.png", 0, 0, true )
			{
				ParentAnchor		= Anchor.GetAnchorByName( "CreditScrollRAnchor" ),
				Alpha				= 0,
				Visible				= true,
			};
			AddSprite( _ScrollRight );

			_NextCreditText	= new TextPrinter(LayoutOrders.GetZValue("FreeCreditScroll"), "Graphics/Fonts/OutlinedFont")
			{
				TextContainer		= Container.GetContainerByName("CreditTextContainer"),
				HorizontalAlign		= Sprite.HorizontalAlignment.CENTER,
				VerticalAlign		= Sprite.VerticalAlignment.CENTER,
				Alpha				= 0,
				Visible				= true,
			};
			AddSprite(_NextCreditText);

			Sprite tempSprite = GlobalSprites.LargeSymMelon.Copy() as Sprite;
			tempSprite.Z		= LayoutOrders.GetZValue("FreeCreditScroll");
			_PlayerSymbol		= new Symbol(null, tempSprite, Symbols.MELON);
			// Current and target locations are the same, so the symbol rests on the fruit anchor
			// without moving.
			_PlayerSymbol.TargetLocation = _PlayerSymbol.CurrentLocation = Anchor.GetAnchorByName( "CreditFruitAnchor" ).Offset;
			_PlayerSymbol.GetSprite().Alpha = 0;

			_ButtonEnabled = false;
		}

		public override bool Visible
		{
			get { return base.Visible; }
			set
			{
				base.Visible			= value;
				_PlayerSymbol.Visible	= value;
				// TickleButton stays null until Update calls EnableTickle, hence the check.
				if(_PlayerSymbol.TickleButton != null) _PlayerSymbol.TickleButton.InputEnabled = value;
			}
		}

		public override void Dispose()
		{
			_NextCreditText.Dispose();
			_ScrollBack.Dispose();
			_ScrollLeft.Dispose();
			_ScrollRight.Dispose();
			_PlayerSymbol.Dispose();

			base.Dispose();
		}

		public void OnFreeButtonRelease()
		{
		}

		public static void CheckNotificationsState()
		{
			var notifyService = Kraken.Core.Platform.PalGateway.ActivePal.GetNotificationHandler();

			// With no notification handler nothing is scheduled; otherwise the delay is the time
			// left until the next free credit.
			notifyService?.CreateNotification("CREDIT", LanguageManager.GetString("NotificationTitle"), LanguageManager.GetString("NotificationContent"), TimeTillFreeCreditAvailable());
		}

		public void OnFruitTickle(Button btn)
		{
			// Availability is checked again, so a release after the payout, which has already
			// moved TimeOfPress, pays nothing.
			if(btn == null || btn.Lit == false || _PlayerSymbol.Visible == false) return;

			if(IsFreeCreditAvailable() == false) return;

			AnalyticsManager.LogEvent("FreeCredit", new List<Tuple<string, string>>
			{
				Tuple.Create("Type", "Interval"),
				Tuple.Create("Amount", Game.GameModel.GetCurrentMaxStake().ToString())
			});
            CashBox.CreateCoins( Game.GameModel.GetCurrentMaxStake());
            
            // The payout is booked with the platform as a start, a win and an end of game, in that
            // order.
            PalGateway.ActivePal.StartGame();
            PalGateway.ActivePal.NormalBankWin(Game.GameModel.GetCurrentMaxStake());
            PalGateway.ActivePal.EndGame();

			Game.GameModel.CurrentStakeIndex = Game.GameModel.CurrentMaxStakeIndex;
			
			// Walks down from the maximum stake and picks the highest one at most half the current
			// credit. For example, with 100 credit and stakes 10, 20, 50, 100 it settles on 50.
			// Every index down to 0 is tested; it stays at the maximum only if none fits.
			for (int i = Game.GameModel.CurrentStakeIndex; i >= 0 ; --i) 
			{
				// The credit is truncated to a whole number before it is halved.
				if (((int)(long)Game.GameModel.GetCurrentCredit() * 0.5f) >= Game.GameModel.StakeArray[i]) 
				{
					Game.GameModel.CurrentStakeIndex = i;
					break;
				}
			}

			Game.GameModel.CurrentStakeIndex = Math.Max(0, Game.GameModel.CurrentStakeIndex);

			TimeOfPress = System.DateTime.Now;
			// Saving the ticks lets the wait survive a restart; TimeTillFreeCreditAvailable reads
			// them back.
			DataManager.SetGameValue("FreeCreditTime", TimeOfPress.Ticks);

			CheckNotificationsState();

            if (Game.MainSceneInstance.OptionsBtn.State == Button.ButtonState.ON)
            {
                Game.MainSceneInstance.OptionsBtn.State = Button.ButtonState.OFF;
            }
		}

		public void SetEnabled(bool toEnable)
		{
			if(_PlayerSymbol.TickleButton != null)
			{
				// Input is on only when it is asked for and the button is visible.
				_PlayerSymbol.TickleButton.InputEnabled = toEnable && Visible;
			}
		}

		public static bool IsFreeCreditAvailable()
		{
			TimeSpan span = TimeTillFreeCreditAvailable();
			// Exactly zero seconds left still counts as not available.
			return span.TotalSeconds < 0;
		}

		public static TimeSpan TimeTillFreeCreditAvailable()
		{
			// Loads the saved press time on first use. With nothing saved it uses tick zero, so
			// the elapsed time spans many years and the credit is available at once. The value
			// also stays at zero ticks, so the lookup repeats on each call until a press.
			if(TimeOfPress.Ticks == 0)
			{
				object value = DataManager.GetGameValue("FreeCreditTime");
				if(value != null)
					TimeOfPress = new System.DateTime((long)value);
				else
					TimeOfPress = new System.DateTime(0);
			}

			TimeSpan timeSincePress = System.DateTime.Now - TimeOfPress;
			return _WaitDuration - timeSincePress;
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			if(IsFreeCreditAvailable())
			{
				// The tickle hook is added once per available period; _ButtonEnabled prevents
				// adding OnRelease handlers again on every frame. It waits for the faded-in scroll,
				// as the tap area is fixed where the scroll back is when it is made.
				if(_ButtonEnabled == false && _PlayerSymbol.Visible && _ScrollRight.Alpha == 1)
				{
					_PlayerSymbol.EnableTickle("FreeCreditScroll", new Kraken.Core.Rect(_ScrollBack.X, _ScrollBack.Y, _ScrollBack.Width,	_ScrollBack.Height));
					if(_ScrollRight.Alpha != 1) _PlayerSymbol.TickleButton.InputEnabled = false;
					_PlayerSymbol.TickleButton.OnRelease += OnFruitTickle;

					_NextCreditText.Text = LanguageManager.GetString("FreeCreditAvailable");
					_ButtonEnabled = true; 
				}
			}
			else
			{
				if(_ButtonEnabled)
				{
					// Once the wait restarts, the tickle is removed so the next available period
					// can hook a fresh handler.
					_PlayerSymbol.DisableTickle();
					_ButtonEnabled = false;
				}

				// Shows the time left; for example, 1 hour 5 minutes 9 seconds reads 01:05:09.
				_NextCreditText.Text = String.Format(LanguageManager.GetString("FreeCreditNext"), TimeTillFreeCreditAvailable().ToString(@"hh\:mm\:ss"));
			}
		}

		public float Alpha
		{
			// The text's alpha stands for the whole group, since the setter gives every part the
			// same value.
			get { return _NextCreditText.Alpha; }
			set
			{
				_NextCreditText.Alpha		= value;
				_PlayerSymbol.GetSprite().Alpha
											= value;
				_ScrollBack.Alpha			= value;
				_ScrollLeft.Alpha			= value;
				_ScrollRight.Alpha			= value;
			}
		}
	}
}
