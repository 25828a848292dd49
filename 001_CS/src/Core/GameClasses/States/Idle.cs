/*
 * The idle state between rounds keeps the stake buttons and the Start button in line with the
 * player's shown credit, the allowed stake ceiling and whether the scroll has come to rest.
 * OnEnter hooks the button releases and two credit events and starts a looping map pulse. OnExit
 * unhooks the same handlers, cancels the pulse and disposes every reel. Stake presses and credit
 * changes both lead into CheckStakeBounds and SetStartButton. Update runs each frame for a random
 * laugh timer, re-enables Start once scrolling ends, and creates or drops the no-credit message. A
 * successful Start sets _GoingToGame, which stops credit events from re-showing buttons while the
 * state moves to the game.
 */
namespace CS.Core.GameClasses.States
{
    #region Directives
    /// <summary>
    /// The directives
    /// </summary>
    using System;
    using System.Linq;

	using CS.Core.GameClasses.Objects;
    using CS.Core.GameClasses.Objects.Map;
    using CS.Core.GameClasses.Scenes;
    using CS.Core.Global;

    using Kraken.Core;
    using Kraken.Core.Assets;
    using Kraken.Core.Audio;
    using Kraken.Core.Events;
    using Kraken.Core.GameLogic.States;
    using Kraken.Core.Graphics;
    using Kraken.Core.Graphics.Animation;
    using Kraken.Core.Graphics.Animation.Actions;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Input;
	using Kraken.Core.Language;
    using Kraken.Core.Platform;
	using Kraken.Core.Platform.Analytics;

	using OpenTK;
    #endregion

    /// <summary>
    /// The idle state
    /// </summary>
    public class Idle : GameState
    {
        #region Fields

        /// <summary>
        /// Credit flash started when Start is pressed without enough credit; it is kept so a later
        /// press can cancel an unfinished flash before starting a new one.
        /// </summary>
        private TAction _FlashingCreditAction;

        /// <summary>
        /// Five seconds: the first laugh plays once the timer passes this.
        /// </summary>
        private readonly TimeSpan _GiggleAfter = new TimeSpan(0,0,5);       
         
        /// <summary>
        /// Stops multiple touch signals.
        /// </summary>
        private bool _GoingToGame = false;

        /// <summary>
        /// Created in Update when credit falls below the lowest stake, and cleared once the message
        /// reports itself disposed.
        /// </summary>
        private NoCreditMessage _NoCreditMessage;

        /// <summary>
        /// Looping pulse on the map overlay, started in OnEnter and cancelled in OnExit.
        /// </summary>
        private TAction _PulsingMapAction;

        private readonly Random _RND = new Random();

        /// <summary>
        /// Last value applied by SetStartButtonActive, so repeated calls with the same value return
        /// at once; it starts false, so a first call with false does nothing.
        /// </summary>
        private bool _StartActive;

        /// <summary>
        /// Accumulates frame time; Update resets it to a negative value, so later laughs wait
        /// longer than the first.
        /// </summary>
        private TimeSpan _TimeSinceGiggle = new TimeSpan(0, 0, 0);

        #endregion

        #region Constructors and Destructors

        public Idle()
            : base("Idle")
        {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Shows minus only above stake index 0, then decides whether plus may show; when it may
        /// not, the stake is lowered to the highest index the credit covers, capped at
        /// maxStakeIndex.
        /// </summary>
        public void CheckStakeBounds()
        {
            Game.MainSceneInstance.StakeMinusBtn.Visible = (Game.GameModel.CurrentStakeIndex > 0);
            var creditCount = (int)(long)PalGateway.ActivePal.GetCreditBank(true);
            // One step past the experience limit is allowed, clamped to the last stake: with limit
            // 2 and 6 stakes this is min(3, 5) = 3, with limit 5 it is min(6, 5) = 5.
            var maxStakeIndex = Math.Min(Game.GameModel.CurrentMaxStakeIndex + 1, Game.GameModel.GetNumberOfStakes() - 1);
			// Either of the first two tests is true whenever the index is the last stake, so the
			// third test only reads StakeArray[index + 1] when that entry exists.
			if (Game.GameModel.CurrentStakeIndex >= maxStakeIndex  // Set at or past maximum stake allowed
				|| Game.GameModel.CurrentStakeIndex >= Game.GameModel.GetNumberOfStakes()-1  // Set at ceiling of number of stakes in the game
				|| creditCount < Game.GameModel.StakeArray[Game.GameModel.CurrentStakeIndex+1]) {  // Cannot afford to increase stake
                // Disable the + button and decrease the stake to safe
                Game.MainSceneInstance.StakePlusBtn.Visible = false;
                // Index 0 is the fallback even when credit cannot cover it.
                int safeStakeIndex = 0;
                // Scans downward from the current index to 1: with stakes {1, 2, 5, 10}, index 3
                // and credit 4, indices 3 and 2 fail and 1 is chosen.
                for (int i = Game.GameModel.CurrentStakeIndex; i > 0; i--)
                {
                    if (creditCount >= Game.GameModel.StakeArray[i])
                    {
                        safeStakeIndex = i;
                        break;
                    }
                }
                // safeStakeIndex never exceeds the current index, so this can only keep or lower
                // the stake.
                Game.GameModel.CurrentStakeIndex = Math.Min(safeStakeIndex, maxStakeIndex);
                // The lock graphic shows only when the stake sits exactly one step past the
                // experience limit.
                if (Game.GameModel.CurrentStakeIndex == Game.GameModel.CurrentMaxStakeIndex + 1)
                {
                    Game.MainSceneInstance.SetStakeLock(true);
                }
            }
            else
            {
                // Show the + button and ensure the stake lock is not displayed
                Game.MainSceneInstance.StakePlusBtn.Visible = true;
				Game.MainSceneInstance.SetStakeLock(false);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _NoCreditMessage.DisposeIfNotNull();
        }

        /// <summary>
        /// Hooked to both the credit-change and the coin-change event; ignored while the scroll is
        /// moving or a round is starting.
        /// </summary>
        public void OnCreditChange(object obj)
        {
            if (Game.ScrollInstance.IsIdle() && !_GoingToGame)
            {
                SetStartButton();
				CheckStakeBounds();
            }
        }

        /// <summary>
        /// Releases on a hidden button do nothing; after lowering, the bounds are rechecked, the
        /// text box reset and the stake lock cleared.
        /// </summary>
        public void OnStakeMinusRelease(Button btn)
        {
            if (btn.Visible)
            {
                Game.GameModel.DecreaseStake();
                CheckStakeBounds();
                Game.MainSceneInstance.SetTextboxToDefaultContents();
                SetStartButton();
				Game.MainSceneInstance.SetStakeLock(false);
            }
        }

        public void OnStakePlusRelease(Button btn)
        {
            if (btn.Visible)
            {
                // CheckStakeBounds right after raising the stake pulls it back down if credit or
                // the ceiling does not allow it.
                Game.GameModel.IncreaseStake();
				CheckStakeBounds();
				// The increase-for-more-XP message is kept only when it is already showing and the
				// stake is at or above the experience limit.
				bool showIncreaseXpMsg = Game.GameModel.CurrentStakeIndex >= Game.GameModel.CurrentMaxStakeIndex && Game.MainSceneInstance.TextBox.CurrentText.Equals(LanguageManager.GetString("TextBox_Increase_Stake_More_Xp"));
				Game.MainSceneInstance.SetTextboxToDefaultContents(showIncreaseXpMsg);
                SetStartButton();
            }
        }

        /// <summary>
        /// An ON, visible Start with enough shown credit begins a round and requests the in-game
        /// state; any other press, when credit is short and the scroll is idle, plays the zero
        /// sound and flashes the credit display.
        /// </summary>
        public void OnStartPressed(Button btn)
        {
            if (btn.State == Button.ButtonState.ON && btn.Visible)
            {
                if (Game.MainSceneInstance.CashBox.GetShownCredit() >= Game.GameModel.GetCurrentStake())
                {
                    // Set before the state change so credit events arriving during the transition
                    // skip the button updates.
                    _GoingToGame = true;
                    Game.GameModel.NewRound();
					Game.Tracker.StartGame();
                    Map.PlayAreaSpecificSound("Start");
                    SetNextGameState(Game.GsInGame);
                    Game.MainSceneInstance.MapInstance.ResetMap();
                    Game.MainSceneInstance.ResetPointsText();
                    Game.MainSceneInstance.UpdateCompensatorText();
                }
            }
            else
            {
				if (Game.MainSceneInstance.CashBox.GetShownCredit() < Game.GameModel.GetCurrentStake() && Game.ScrollInstance.IsIdle())
				{
					AudioManager.PlayAudio("Button-Start-Zero");
					// Cancelling the unfinished flash keeps only one flash running on the credit
					// display.
					if(_FlashingCreditAction != null && !_FlashingCreditAction.IsComplete) {
						_FlashingCreditAction.Cancel();
					}
					_FlashingCreditAction = AnimationController.AddAlphaAction(Game.MainSceneInstance.UsersCredit, 1.0f, 1.0f, 0.1f, 0, 1.0f, FlashingColourAction.FlashingType.REGULAR, null, TAction.EndBehaviour.STOP);										
				}
            }
        }

        /// <summary>
        /// Start is shown and set ON only when shown credit covers the stake, the scroll is idle
        /// and the stake index is within the experience limit; otherwise it is only hidden and its
        /// state left as it was.
        /// </summary>
        public void SetStartButton()
        {
			if (Game.MainSceneInstance.CashBox.GetShownCredit() >= Game.GameModel.GetCurrentStake() && Game.ScrollInstance.IsIdle() && Game.GameModel.CurrentStakeIndex <= Game.GameModel.CurrentMaxStakeIndex)
            {
                Game.MainSceneInstance.StartBtn.State = Button.ButtonState.ON;
                Game.MainSceneInstance.StartBtn.Visible = true;
            }
            else
            {
                Game.MainSceneInstance.StartBtn.Visible = false;
            }
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
			// The options button is turned ON while free credit is available; OnExit turns it OFF
			// again.
			if (FreeCreditButton.IsFreeCreditAvailable())
			{
				Game.MainSceneInstance.OptionsBtn.State = Button.ButtonState.ON;
			}
            _TimeSinceGiggle += timeSinceUpdate;
            if (_TimeSinceGiggle > _GiggleAfter)
            {
                // Next(40) + 20 gives 20 to 59 seconds below zero, and the timer must then pass 5
                // seconds, so the next laugh comes 25 to 64 seconds later.
                _TimeSinceGiggle = new TimeSpan(0, 0, -(_RND.Next(40) + 20));
                // Next(6) + 1 picks one of Laugh1 to Laugh6.
                AudioManager.PlayAudio("Laugh" + (_RND.Next(6) + 1));                
            }
            if (Game.ScrollInstance.IsIdle())
            {
                // Cheap to repeat each frame, since SetStartButtonActive returns early once
                // already active.
                SetStartButtonActive(true);
            }
            // Only one message is created while credit stays below the lowest stake.
            if (Game.MainSceneInstance.CashBox.CurrentCredit < (Currency)(long)Game.GameModel.StakeArray[0])
            {
                if (_NoCreditMessage == null)
                {
                    _NoCreditMessage = new NoCreditMessage();
                }
            }
            if (_NoCreditMessage != null && _NoCreditMessage.IsDisposed())
            {
                // Dropping the disposed message lets a later shortfall create a new one.
                _NoCreditMessage = null;
            }
        }
        #endregion

        #region Methods

        protected override void OnEnter()
        {
            // If we have just ended a game using map music, stop it.
            if (Game.MainSceneInstance.IsMapMusicActive())
            {
                Game.MainSceneInstance.StopMapMusic();
            }
            AnalyticsManager.SetGameState("Idle");
            // Resets the global offset to zero, undoing shifts such as the leaderboard's.
            Game.SetGlobalOffset(new Vector2(0, 0));
            CheckStakeBounds();
            Game.GyroEnabled = true;
            FreeCreditButton.CheckNotificationsState();
            if (Game.ScrollInstance.IsIdle())
            {
                SetStartButtonActive(true);
            }
            else
            {
                // While the scroll is moving, Start and both stake buttons stay hidden; Update
                // re-enables them once the scroll is idle.
                SetStartButtonActive(false);
                Game.MainSceneInstance.StakePlusBtn.Visible = false;
                Game.MainSceneInstance.StakeMinusBtn.Visible = false;
            }
			// Cleared so credit events update the buttons again in this visit.
			_GoingToGame = false;
            // Pulses the overlay between 0.75 grey and white and loops until OnExit cancels it.
            _PulsingMapAction = AnimationController.AddColourAction(Game.MainSceneInstance.MapOverlay, new Colour(0.75f, 0.75f, 0.75f, 1.0f), Colour.White, Colour.White, 1, 1.0f, FlashingColourAction.FlashingType.PULSING, null, TAction.EndBehaviour.LOOP);
            Game.MainSceneInstance.StartBtn.OnRelease += OnStartPressed;
            Game.MainSceneInstance.XpBarBtn.InputEnabled = true;
            Game.MainSceneInstance.StakeMinusBtn.OnRelease += OnStakeMinusRelease;
            Game.MainSceneInstance.StakePlusBtn.OnRelease += OnStakePlusRelease;
			// Each entry adds these handlers once; OnExit must remove them or a later entry would
			// run them twice.
			EventsService.HookEvent(Defined.Pal.OnCreditChange, OnCreditChange);
			EventsService.HookEvent(CashBox.OnCoinChange, OnCreditChange);
            // if there is a credit awaiting and we don't have enough credit, put coin in box
            if (Coin.GetListOfActiveCoins().Count > 0 && Game.MainSceneInstance.CashBox.GetShownCredit() < Game.GameModel.GetCurrentStake())
            {
                Game.MainSceneInstance.CashBox.ForceImpulse();
            }
        }

        protected override void OnExit()
        {
            // Undoes the ON state Update sets while free credit is available.
            if (Game.MainSceneInstance.OptionsBtn.State == Button.ButtonState.ON)
            {
                Game.MainSceneInstance.OptionsBtn.State = Button.ButtonState.OFF;
            }
            SetStartButtonActive(false);
            // Disposes every reel of every reel set when leaving idle.
            foreach (Reel reel in Global.GlobalGameElements.Reelsets.SelectMany(reelset => reelset.Reels))
            {
                reel.Dispose();
            }
            Game.MainSceneInstance.StartBtn.OnRelease -= OnStartPressed;
            Game.MainSceneInstance.XpBarBtn.InputEnabled = false;
            // Relies on OnEnter having created the pulse before any exit.
            _PulsingMapAction.Cancel();
			EventsService.UnHookEvent(Defined.Pal.OnCreditChange, OnCreditChange);
			EventsService.UnHookEvent(CashBox.OnCoinChange, OnCreditChange);
            Game.MainSceneInstance.StakeMinusBtn.OnRelease -= OnStakeMinusRelease;
            Game.MainSceneInstance.StakePlusBtn.OnRelease -= OnStakePlusRelease;            
        }

        /// <summary>
        /// Shows or hides Start and both stake buttons together. Activating re-tests credit and the
        /// experience limit for Start, rechecks stake bounds, shows the stake text fully and makes
        /// the slot buttons INACTIVE; deactivating dims the stake text to half and turns the slot
        /// buttons OFF.
        /// </summary>
        private void SetStartButtonActive(bool btnAct)
        {
            if (_StartActive == btnAct)
            {
                return;
            }
            Game.MainSceneInstance.StartBtn.Visible = btnAct;
			Game.MainSceneInstance.StakeMinusBtn.Visible = btnAct;
			Game.MainSceneInstance.StakePlusBtn.Visible = btnAct;
			if (btnAct)
			{
				if (Game.MainSceneInstance.CashBox.GetShownCredit() >= Game.GameModel.GetCurrentStake() && Game.GameModel.CurrentStakeIndex <= Game.GameModel.CurrentMaxStakeIndex)
				{
					Game.MainSceneInstance.StartBtn.State = Button.ButtonState.ON;
				}
				else
				{
                    // Visibility was set above; Start is hidden again when credit cannot cover the
                    // stake or the stake is above the experience limit.
                    Game.MainSceneInstance.StartBtn.Visible = false;
				}
				// Runs after both stake buttons are made visible so it can hide minus or plus
				// again as the bounds require.
				CheckStakeBounds();
				Game.MainSceneInstance.StakeTextPrinter.Alpha = 1f;
				Game.MainSceneInstance.SlotOneBtn.State = Button.ButtonState.INACTIVE;
				Game.MainSceneInstance.SlotTwoBtn.State = Button.ButtonState.INACTIVE;
				Game.MainSceneInstance.SlotThreeBtn.State = Button.ButtonState.INACTIVE;
				Game.MainSceneInstance.SlotFourBtn.State = Button.ButtonState.INACTIVE;
			}
			else
			{
				Game.MainSceneInstance.StakeTextPrinter.Alpha = 0.5f;
				Game.MainSceneInstance.SlotOneBtn.State = Button.ButtonState.OFF;
				Game.MainSceneInstance.SlotTwoBtn.State = Button.ButtonState.OFF;
				Game.MainSceneInstance.SlotThreeBtn.State = Button.ButtonState.OFF;
				Game.MainSceneInstance.SlotFourBtn.State = Button.ButtonState.OFF;
			}
			_StartActive = btnAct;
        }
		#endregion
    }
}
