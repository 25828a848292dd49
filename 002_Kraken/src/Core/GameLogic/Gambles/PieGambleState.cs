using System;
using Kraken.Core.Events;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Graphics;
using Kraken.Core.Input;
using Kraken.Core.Platform;
using ButtonState = Kraken.Core.Input.Button.ButtonState;

namespace Kraken.Core.GameLogic.Gambles
{
	public abstract class PieGambleState : GameState
	{
		public enum ButtonType
		{
			PRESS = 0,			// Changes state immediately
			RELEASE = 1,		// Changes after release
		}

		public enum AnimState
		{
			READY = 0,
			FLASHING_WINNINGS,
			FLASHING_COLLECT,
			FLASHING_SAVED,
			LOST,
			PREEXIT,
			EXITING,
			WAITINGFOREXIT,
		}

		/// <summary>
		/// Gamble was spun
		/// </summary>
		public static readonly EventHandle OnGambleSpin = new EventHandle("PieGamble_OnGambleSpin");

		/// <summary>
		/// Played won gamble
		/// </summary>
		public static readonly EventHandle OnGambleWin = new EventHandle("PieGamble_OnGambleWin");

		/// <summary>
		/// Played lost gamble
		/// </summary>
		public static readonly EventHandle OnGambleLose = new EventHandle("PieGamble_OnGambleLose");

		/// <summary>
		/// Entered gambling state
		/// </summary>
		public static readonly EventHandle OnGambleEnter = new EventHandle("PieGamble_OnGambleEnter");

		/// <summary>
		/// Exited gambling state
		/// </summary>
		public static readonly EventHandle OnGambleExit = new EventHandle("PieGamble_OnGambleExit");

		/// <summary>
		/// Collect gamble pressed
		/// </summary>
		public static readonly EventHandle OnGambleCollect = new EventHandle("PieGamble_OnGambleCollect");

		/// <summary>
		/// Swap pressed
		/// </summary>
		public static readonly EventHandle OnGambleSwap = new EventHandle("PieGamble_OnGambleSwap");

		/// <summary>
		/// Save pressed
		/// </summary>
		public static readonly EventHandle OnGambleSave = new EventHandle("PieGamble_OnGambleSave");
		
		// Resources needed to build a Gambling gamestep
		protected PieGambleScene _Scene;

		// Current state the animation scene is in
		private AnimState _State;

		// Timer controls the machine state advance
		private TimeSpan _StateAdvanceTimer;

		// Time until timeout (collect)
		private TimeSpan _TimeoutDuration;

		// How much timeout has progressed so far
		private TimeSpan _TimeoutTimer;

		// Spun before flag
		private bool _SpunOnce;

		// What type of button this gamble scene uses
		private readonly ButtonType _ButtonType;

		/// <summary>
		/// Every instance defines the eight gamble events in the shared registry, and DefineEvent
		/// throws on a duplicate name, so a second instance alive at once throws here until the
		/// first has been disposed.
		/// </summary>
		protected PieGambleState(string name, TimeSpan timoutAfter, ButtonType type = ButtonType.RELEASE)
			:base(name)
		{
			_TimeoutDuration = timoutAfter;
			_ButtonType = type;

			// Expose events
			EventsService.DefineEvent(OnGambleSpin);
			EventsService.DefineEvent(OnGambleWin);
			EventsService.DefineEvent(OnGambleLose);
			EventsService.DefineEvent(OnGambleEnter);
			EventsService.DefineEvent(OnGambleExit);
			EventsService.DefineEvent(OnGambleCollect);
			EventsService.DefineEvent(OnGambleSwap);
			EventsService.DefineEvent(OnGambleSave);

		}

		protected override void OnEnter()
		{
			_Scene = GetGambleScene();

			// Gamble entered event
			EventsService.TriggerEvent(OnGambleEnter);

			_Scene.Visible = true;

			// Start the gamble, reset stake
			_Scene.StartGamble(PalGateway.ActivePal.GetWinningsBank(true));

			// Update button states
			UpdateButtons();

			// Not spun yet
			_SpunOnce = false;

			// Get ready to spin
			_State = AnimState.READY;

			// Reacts to spin complete event
			_Scene.OnSpinComplete += OnSpinComplete;

			// Set timer
			_TimeoutTimer = TimeSpan.Zero;

			// Handlers go on press or release according to the button type, and OnExit must remove
			// them from the same event, or they pile up on the next entry.
			switch (_ButtonType)
			{
				case ButtonType.PRESS:
					_Scene.PlusButton.OnPress += OnPlus;
					_Scene.NegativeButton.OnPress += OnMinus;
					_Scene.GambleButton.OnPress += OnGamble;
					_Scene.CollectButton.OnPress += OnCollect;
					_Scene.SaveButton.OnPress += OnSave;
					_Scene.SwapButton.OnPress += OnSwap;
					break;
				case ButtonType.RELEASE:
					_Scene.PlusButton.OnRelease += OnPlus;
					_Scene.NegativeButton.OnRelease += OnMinus;
					_Scene.GambleButton.OnRelease += OnGamble;
					_Scene.CollectButton.OnRelease += OnCollect;
					_Scene.SaveButton.OnRelease += OnSave;
					_Scene.SwapButton.OnRelease += OnSwap;
					break;
			}

			// Force sensible buttons
			_Scene.GambleButton.State = ButtonState.FLASHING;
		}

		protected override void OnExit()
		{
			// Exit gamble event
			EventsService.TriggerEvent(OnGambleExit);

			// The scene may already have been disposed by the time the state exits, so unhooking
			// is skipped in that case and only the exit event fires.
			if(_Scene != null && !_Scene.IsDisposed())
			{
				// Hide the scene
				_Scene.Visible = false;

				// Listen no more
				_Scene.OnSpinComplete -= OnSpinComplete;

				switch (_ButtonType)
				{
					case ButtonType.PRESS:
						_Scene.PlusButton.OnPress -= OnPlus;
						_Scene.NegativeButton.OnPress -= OnMinus;
						_Scene.GambleButton.OnPress -= OnGamble;
						_Scene.CollectButton.OnPress -= OnCollect;
						_Scene.SaveButton.OnPress -= OnSave;
						_Scene.SwapButton.OnPress -= OnSwap;
						break;
					case ButtonType.RELEASE:
						_Scene.PlusButton.OnRelease -= OnPlus;
						_Scene.NegativeButton.OnRelease -= OnMinus;
						_Scene.GambleButton.OnRelease -= OnGamble;
						_Scene.CollectButton.OnRelease -= OnCollect;
						_Scene.SaveButton.OnRelease -= OnSave;
						_Scene.SwapButton.OnRelease -= OnSwap;
						break;
				}
			}
		}

		public virtual void OnPlus(Button button)
		{
			if (!button.Lit)
			{
				return;
			}
			_Scene.SetButtonState(_Scene.CollectButton, ButtonState.ON);
			_Scene.SetButtonState(_Scene.SaveButton, ButtonState.ON);
			_Scene.SetButtonState(_Scene.GambleButton, ButtonState.FLASHING);
			_TimeoutTimer = TimeSpan.Zero;
			_Scene.IncreaseGamble();
			UpdateButtons();
		}

		public virtual void OnMinus(Button button)
		{
			if (!button.Lit)
			{
				return;
			}
			_Scene.SetButtonState(_Scene.CollectButton, ButtonState.ON);
			_Scene.SetButtonState(_Scene.SaveButton, ButtonState.ON);
			_Scene.SetButtonState(_Scene.GambleButton, ButtonState.FLASHING);
			_TimeoutTimer = TimeSpan.Zero;
			_Scene.DecreaseGamble();
			UpdateButtons();
		}

		public virtual void OnGamble(Button button)
		{
			// Only press if the button is flashing
			if (button.State != ButtonState.FLASHING)
			{
				return;
			}
			// All input is switched off while the arrow spins; only a winning spin turns it back
			// on in OnSpinComplete.
			_Scene.EnableButtons(false);
			_Scene.SetButtonState(_Scene.CollectButton, ButtonState.OFF);
			_Scene.SetButtonState(_Scene.SaveButton, ButtonState.OFF);
			_Scene.SetButtonState(_Scene.GambleButton, ButtonState.OFF);
			// The win or loss is decided by the subclass from the stake and target before the
			// arrow spins; the scene only reports the outcome back through OnSpinComplete.
			_Scene.SpinArrow(GetShouldWin(_Scene.GetCurrentStake(), _Scene.GetCurrentGambleAmount()));
			_TimeoutTimer = TimeSpan.Zero;
			_Scene.PlusButton.State = ButtonState.OFF;
			_Scene.NegativeButton.State = ButtonState.OFF;
			_Scene.GambleButton.State = ButtonState.OFF;
			_Scene.CollectButton.State = ButtonState.OFF;
			_Scene.SaveButton.State = ButtonState.OFF;
		}

		public virtual void OnSave(Button button)
		{			
			if (!button.Lit)
			{
				return;
			}

			// Set button to flash
			_Scene.SetButtonState(_Scene.SaveButton, ButtonState.FLASHING);

			// Reset timeout
			_TimeoutTimer = TimeSpan.Zero;

			// Save action event
			EventsService.TriggerEvent(OnGambleSave);

			// A false return from SaveMoney is handled as nothing left to gamble, so the round
			// ends through the LOST path with a zero timer and reports a collect.
			if (!_Scene.SaveMoney())
			{
				// Reset timeout just cause
				_TimeoutTimer = TimeSpan.Zero;

				// Clear and collect, nothing to save
				_Scene.SetButtonState(_Scene.CollectButton, ButtonState.OFF);
				_Scene.SetButtonState(_Scene.GambleButton, ButtonState.OFF);

				// Reset gamble zero stake
				_Scene.EnableButtons(false);

				// Zero spin timer
				_StateAdvanceTimer = TimeSpan.Zero;
				// The advance timer is zero here, so LOST advances on the very next frame.
				_State = AnimState.LOST;

				EventsService.TriggerEvent(OnGambleCollect);
			}
			else
			{
				// Refresh buttons
				UpdateButtons();
			}
		}
		
		public virtual void OnSwap(Button button)
		{
			// Reset timeout
			_TimeoutTimer = TimeSpan.Zero;

			// Not swap if spinning
			if (_Scene.IsSpinning)
			{
				return;
			}

			// Action swap event
			EventsService.TriggerEvent(OnGambleSwap);

			// Swap
			_Scene.SwapColours();
		}

		public virtual void OnCollect(Button button)
		{
			
			// Only works if not gambled yet
			if (button != null && !button.Lit)
			{
				return;
			}
			
			// Reset timeout
			_TimeoutTimer = TimeSpan.Zero;

			// When collect pressed whilst in gamble state
			// Disable all buttons
			_Scene.SetButtonState(_Scene.SaveButton, ButtonState.OFF);
			_Scene.SetButtonState(_Scene.GambleButton, ButtonState.OFF);
			_Scene.EnableButtons(false);

			if (button != null)
			{
				// Flash he collect
				_Scene.SetButtonState(_Scene.CollectButton, ButtonState.FLASHING);
				// A collect by the player flashes for 0.8 s and then waits 0.8 s more in PREEXIT
				// before exiting.
				_State = AnimState.FLASHING_COLLECT;
				_StateAdvanceTimer = TimeSpan.FromSeconds(FLASH_WINNINGS_DURATION);

				// Zero the winnings
				_Scene.SetStakeAndSaved(0L);
			}
			else
			{
				// Light collect
				_Scene.SetCollected(0L, true);
				_Scene.SetButtonState(_Scene.CollectButton, ButtonState.OFF);

				// Show saved win
				_Scene.SetCollected(_Scene.GetSaveAmount(), false);
				
				// Delay then exit
				_StateAdvanceTimer = TimeSpan.FromSeconds(1.2f);
				_State = AnimState.LOST;
			}

			// Gamble collected event
			EventsService.TriggerEvent(OnGambleCollect);
		}
		
		public virtual bool ReadyToExit()
		{
			return true;
		}

		private const float FLASH_WINNINGS_DURATION = 0.8f;

		public override void Update(TimeSpan timeSinceUpdate)
		{
			// The advance timer counts down every frame whatever the state, so states that do not
			// use it see it go negative; each state that waits on it sets it fresh before
			// switching.
			_StateAdvanceTimer -= timeSinceUpdate;
			base.Update(timeSinceUpdate);

			switch (_State)
			{
				case AnimState.READY:
					// Timeout requires that state!
					// Wait so long, then collect
					_TimeoutTimer += timeSinceUpdate;
					// A zero or negative timeout duration turns the auto collect off; otherwise
					// staying idle in READY longer than the duration collects as if the player had
					// pressed collect.
					if ((_TimeoutDuration.Ticks > 0) && (_TimeoutTimer > _TimeoutDuration))
					{
						// Passing the real button, not null, takes the player collect path, so the
						// stake is zeroed and the collect button flashes rather than the lost path
						// running.
						OnCollect(_Scene.CollectButton);
					}
					break;
				case AnimState.FLASHING_WINNINGS:
					// After a win the winnings flash for FLASH_WINNINGS_DURATION and then play
					// returns to READY, which restarts the idle timeout count.
					if (_StateAdvanceTimer.Ticks < 0)
					{
						_State = AnimState.READY;
					}
					break;
				case AnimState.FLASHING_SAVED:
					if (_StateAdvanceTimer.Ticks < 0)
					{
						_State = AnimState.PREEXIT;
						_Scene.SetButtonState(_Scene.SaveButton, ButtonState.OFF);
						_StateAdvanceTimer = TimeSpan.FromMilliseconds(400.0);
					}
					break;
				case AnimState.FLASHING_COLLECT:
					if (_StateAdvanceTimer.Ticks < 0)
					{
						_State = AnimState.PREEXIT;
						_Scene.SetButtonState(_Scene.CollectButton, ButtonState.OFF);
						_StateAdvanceTimer = TimeSpan.FromMilliseconds(800.0);
					}
					break;
				case AnimState.LOST:
					if (_StateAdvanceTimer.Ticks < 0)
					{
						// With something saved the round flashes the saved amount before exiting;
						// with nothing saved it goes straight to the 800 ms pre-exit wait.
						if (_Scene.GetSaveAmount() > 0)
						{
							// Flash save
							// Only flash collect if winnings are big enough to cover save amount
							if (_Scene.GetSaveAmount()==PalGateway.ActivePal.GetWinningsBank(true) &&  !_SpunOnce)
							{
								_Scene.SetButtonState(_Scene.CollectButton, ButtonState.FLASHING);
							}
							_Scene.SetButtonState(_Scene.SaveButton, ButtonState.FLASHING);
							_State = AnimState.FLASHING_SAVED;
							_Scene.SetCollected(_Scene.GetSaveAmount(), false);
							OnSaveEnd();
							_StateAdvanceTimer = TimeSpan.FromSeconds(FLASH_WINNINGS_DURATION);
						}
						else
						{
							_State = AnimState.PREEXIT;
							_StateAdvanceTimer = TimeSpan.FromMilliseconds(800.0);
						}
					}
					break;
				case AnimState.PREEXIT:
					if (_StateAdvanceTimer.Ticks < 0)
					{
						OnPreExitComplete();
						_State = AnimState.EXITING;
					}
					break;
				case AnimState.EXITING:
					// EXITING holds here each frame until ReadyToExit allows it, and
					// WAITINGFOREXIT then stops any further transitions, so the next state is set
					// only once.
					if (ReadyToExit())
					{
						SetNextGameState(GetNextGameState());
						_State = AnimState.WAITINGFOREXIT;
					}
					break;
				case AnimState.WAITINGFOREXIT:
					break;
			}
		}

		public virtual void UpdateButtons()
		{
			_Scene.PlusButton.State = _Scene.CanPressPlus() ? ButtonState.ON : ButtonState.OFF;
			_Scene.NegativeButton.State = _Scene.CanPressMinus() ? ButtonState.ON : ButtonState.OFF;
			_Scene.CollectButton.State = ButtonState.ON;
			_Scene.SaveButton.State = ButtonState.ON;
			_Scene.GambleButton.State = ButtonState.FLASHING;
		}
		
		public virtual void OnSaveEnd()
		{
		}

		/// <summary>
		/// A win below the scene's maximum returns to play, while reaching the maximum ends the
		/// round at once as a collect; a loss auto collects through the null button path.
		/// </summary>
		public virtual void OnSpinComplete(bool wasWin, Currency totalGambleWinnings)
		{
			if (wasWin)
			{
				_SpunOnce = true;

				// If we stil want another gamble spin, play again
				if (totalGambleWinnings < _Scene.GetMaxWin())
				{
					// Flash the winnings
					_State = AnimState.FLASHING_WINNINGS;
					_StateAdvanceTimer = TimeSpan.FromSeconds(FLASH_WINNINGS_DURATION);
					_TimeoutTimer = TimeSpan.Zero;
					UpdateButtons();
				}
				else
				{
					// Won the most we can
					_State = AnimState.PREEXIT;
					_StateAdvanceTimer = TimeSpan.FromMilliseconds(800.0);

					// Gamble collected event
					EventsService.TriggerEvent(OnGambleCollect);
				}

				_Scene.EnableButtons(true);
			}
			else
			{
				// Auto collect - give user a second to see win
				OnCollect(null);
			}
		}

		public virtual void OnPreExitComplete()
		{
		}

		/// <summary>
		/// Undefining the events here is what lets a new instance define them again; UnDefineEvent
		/// throws if one is already gone.
		/// </summary>
		public override void Dispose()
		{
			// Unreg all events
			EventsService.UnDefineEvent(OnGambleSpin);
			EventsService.UnDefineEvent(OnGambleWin);
			EventsService.UnDefineEvent(OnGambleLose);
			EventsService.UnDefineEvent(OnGambleEnter);
			EventsService.UnDefineEvent(OnGambleExit);
			EventsService.UnDefineEvent(OnGambleCollect);
			EventsService.UnDefineEvent(OnGambleSwap);
			EventsService.UnDefineEvent(OnGambleSave);

			base.Dispose();
		}

		// Gets the needed animation scene for this place
		protected abstract PieGambleScene GetGambleScene();

		// Should gamble spin be a win or lose
		protected abstract bool GetShouldWin(Currency staked, Currency gambleTo);
	}
}
