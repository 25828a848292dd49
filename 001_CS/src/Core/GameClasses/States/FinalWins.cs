/*
 * Runs a per-frame state machine that presents a spin's wins and then hands over to the gamble or
 * the round end. INIT waits for the fruit to stop, then either animates the win positions that
 * share a symbol or goes straight to the multiplier check. A multiplier other than 1 plays a
 * message animation, adds the extra points and waits for the score count-up. Winnings are banked
 * before the big-win check, and totals of 500 or more with turbo off play a big-win animation.
 * Scroll input is disabled while each animation runs and re-enabled when it completes. OnEnter
 * resets the machine, preloads the big-win pack and records the unclaimed credit.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic.States;
using Kraken.Core.GameLogic.States.BuiltIn;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using CS.Core.GameClasses.Controller;
using CS.Core.GameClasses.Objects;
using Newtonsoft.Json.Linq;
using OpenTK;
using System.Linq;

namespace CS.Core.GameClasses.States
{
    /// <summary>
    /// Animates the final wins of a spin before the round moves on.
    /// </summary>
    public class FinalWins : GameState
    {

        #region Public Methods

        /// <summary>
        /// Creates a GameState, and sets its name.
        /// </summary>
        public FinalWins() : base("Final Wins")
        {}
        private enum AnimState { INIT, SAME_SYMBOL_ANIM, CHECK_MULTIPLIER, MULTIPLIER_MESSAGE, COUNTUP_POINTS, CHECK_BIG_WIN, BIG_WIN, FINISH, WAITFORFADE }
        /// <summary>
        /// Receives the symbol ids returned by AreWinsSameSymbol through its out parameter.
        /// </summary>
        private List<int> _SameSymbolList = new List<int>();
        private AnimState _CurrentState;
        private BigWinAnimation _BigWin;
        private MultiplierAnimator _MultAnim;
        private SameSymbolAnimator _SameSymbolAnimator;
        #endregion

        #region Protected Methods

        /// <summary>
        /// Fading in the winnings, then we start to animate, counting up like
        /// a trad slot machine would.
        /// </summary>
        /// <param name="timeSinceUpdate">Time elapsed since the last update.</param>
        public override void Update(TimeSpan timeSinceUpdate)
        {
            switch (_CurrentState)
            {
                case AnimState.INIT:
                    if (!Game.MainSceneInstance.MapInstance.IsFruitMoving())
                    {
                        _SameSymbolList.Clear();
                        // Turbo skips the same-symbol animation even when the wins share a symbol.
                        if (Game.GameModel.AreWinsSameSymbol(out _SameSymbolList) && !Game.TurboActive)
                        {
                            _CurrentState = AnimState.SAME_SYMBOL_ANIM;
                            List<List<Tuple<int, int, int, int>>> sameWinSymbols = Game.GameModel.ReelsetWinSymbols;
                            List<Tuple<int, int, int, int>> positions = new List<Tuple<int, int, int, int>>();
                            // Collects every win tuple whose fourth item matches a same-symbol id,
                            // across all reelset win lists. For example, with ids {3} and one list
                            // whose tuples have fourth items 3, 5 and 3, two positions are added.
                            foreach (List<Tuple<int, int, int, int>> winList in sameWinSymbols)
                            {
                                foreach (int id in _SameSymbolList)
                                {
                                    positions.AddRange(winList.Where(t => t.Item4 == id));
                                }
                            }

                            _SameSymbolAnimator = new SameSymbolAnimator(positions);
                            // Scroll stays disabled until SAME_SYMBOL_ANIM sees the animator
                            // complete.
                            Game.ScrollInstance.SetEnabled(false);
                        }
                        else
                        {
                            _CurrentState = AnimState.CHECK_MULTIPLIER;
                        }
                    }
                    break;
                case AnimState.SAME_SYMBOL_ANIM:
                    if (_SameSymbolAnimator.IsComplete())
                    {
                        _SameSymbolAnimator.Dispose();
                        _SameSymbolAnimator = null;
                        _CurrentState = AnimState.CHECK_MULTIPLIER;
                        Game.ScrollInstance.SetEnabled(true);
                    }
                    break;
                case AnimState.CHECK_MULTIPLIER:
                    // Uses a 0.001 tolerance, so 1.0005 counts as no multiplier while 2.0 plays
                    // the animation.
                    if (Math.Abs(Game.GameModel.ReelsetMultiplier() - 1) > 0.001f)
                    {
                        _MultAnim = new MultiplierAnimator();
                        Game.ScrollInstance.SetEnabled(false);
                        _CurrentState = AnimState.MULTIPLIER_MESSAGE;
                    }
                    else
                    {
                        _CurrentState = AnimState.CHECK_BIG_WIN;
                        // Banking happens here when there is no multiplier, or in COUNTUP_POINTS
                        // after the count-up. Either path banks once before CHECK_BIG_WIN.
                        Game.GameModel.BankWinnings();
                    }
                    break;
                case AnimState.MULTIPLIER_MESSAGE:
                    if (_MultAnim.IsComplete())
                    {
                        _MultAnim.Dispose();
                        _MultAnim = null;
                        Game.ScrollInstance.SetEnabled(true);
                        _CurrentState = AnimState.COUNTUP_POINTS;
                        // Apply multiplier to the winnings, adding the extra points.
                        float newWins = Game.GameModel.GetTotalWins() * Game.GameModel.ReelsetMultiplier();
                        Game.MainSceneInstance.IncreasePoints((int)(newWins - Game.GameModel.GetTotalWins()));
                    }
                    break;
                case AnimState.COUNTUP_POINTS:
                    // Animated increasing of score index.
                    if(!Game.MainSceneInstance.ScoreCountingUp)
                    {
                        _CurrentState = AnimState.CHECK_BIG_WIN;
                        Game.GameModel.BankWinnings();
                    }
                    break;
                case AnimState.CHECK_BIG_WIN:
                    // Wait until all fruits stop, and go through this state again
                    if (!Game.MainSceneInstance.MapInstance.IsFruitMoving())
                    {
                        // Uses the same 500 threshold and turbo check as the preload in OnEnter.
                        if (Game.GameModel.GetTotalWins() >= 500 && !Game.TurboActive)
                        {
                            AssetPack.LoadAssetPack("Content/Graphics/BigWin.pack", "BigWin");
                            Game.PopupController.ShouldDisplay = false;
                            Game.ScrollInstance.SetEnabled(false);
                            _BigWin = new BigWinAnimation((Currency)(long)Game.GameModel.GetWinnings());
                            
							_CurrentState = AnimState.BIG_WIN;
                        }
                        else
                        {
                            _BigWin = null;
                            _CurrentState = AnimState.FINISH;
                        }
                    }
                    break;
                case AnimState.BIG_WIN:
                    // The machine stays in this case while the animation runs. Once it completes,
                    // _BigWin is nulled, and the next Update finds null and moves to FINISH.
                    if (_BigWin != null)
                    {
                        if (_BigWin.IsComplete())
                        {
                            _BigWin.Dispose();
                            _BigWin = null;
                            Game.ScrollInstance.SetEnabled(true);
                            Game.PopupController.ShouldDisplay = true;
                            AssetPack.UnloadAssetPack("BigWin");
                        }
                    }
                    else
                    {
                        _CurrentState = AnimState.FINISH;
                    }
                    break;
                case AnimState.FINISH:
                    // The game fades into the gamble only when gambling is active and there are
                    // winnings above zero; otherwise it moves to GsRoundEnd.
                    if(Game.GambleActive && Game.GameModel.GetWinnings() > 0)
                    {
                        Game.PopupController.ShouldDisplay = false;
                        Game.GyroEnabled = false;
                        GameStateService.StartState(new Fader(this, Game.GsGamble, TimeSpan.FromMilliseconds(500)));
                        // WAITFORFADE has no case in the switch, so Update does nothing more here
                        // while the Fader runs.
                        _CurrentState = AnimState.WAITFORFADE;
                        
                    }
                    else
                    {
                        SetNextGameState(Game.GsRoundEnd);
                    }
                    break;
            }
            // The base update runs on every frame, whatever the current step is.
            base.Update(timeSinceUpdate);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Prepares the game state for display.
        /// </summary>
        protected override void OnEnter()
        {			
			AnalyticsManager.SetGameState("Game-" + Game.MainSceneInstance.MapInstance.Type);
            // The machine restarts at INIT on every entry.
            _CurrentState = AnimState.INIT;
			
			// Preloads the big-win pack under the same condition that CHECK_BIG_WIN later uses to
			// load it.
			if(Game.GameModel.GetTotalWins() >= 500 && !Game.TurboActive)
			{
				AssetPack.PreLoadAssetPack("Content/Graphics/BigWin.pack", "BigWin"); 
			}
		
            // Store the potential credit of the multiplied wins as unclaimed.
            int fwinsMultiplied = (int)(Game.GameModel.GetTotalWins() * Game.GameModel.ReelsetMultiplier());
            // Recorded on entry, before any animation runs. For example, wins of 100 with a
            // multiplier of 2 give 200; if 200 meets the threshold, GetPotentialWinnings(200) is
            // stored as "UnclaimedCredit".
            if (fwinsMultiplied >= Game.GameModel.GetMinScoreThreshold())
                Kraken.Core.GameLogic.DataManager.SetGameValue("UnclaimedCredit", Game.GameModel.GetPotentialWinnings(fwinsMultiplied));
        }

		protected override void OnExit()
		{
        }

        #endregion
    }
}
