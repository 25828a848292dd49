using System;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using CS.Stats;

namespace CS.Core.GameClasses.States
{
    /// <summary>
    /// Waits for the win animations, then moves on to a feature or the next spin.
    /// </summary>
    public class HandlingWins : GameState
    {

        #region Public Methods

        /// <summary>
        /// Creates a GameState, and sets its name.
        /// </summary>
        public HandlingWins() : base("Handling Wins")
        {}

        /// <summary>
        /// Checked to see if we have any feature to run.  Handles passing back to
        /// regular part of the game, or jumping into a feature.
        /// </summary>
        /// <param name="timeSinceUpdate">Time since last update.</param>
        public override void Update(TimeSpan timeSinceUpdate)
        {
            // Nothing moves on until every win animation has finished.
            if(!Game.MainGWinAnimationController.IsActive())
            {
                // Map music restarts only for wins at or above the minimum score threshold and
                // only when it is not already playing.
                if(Game.GameModel.GetTotalWins() >= Game.GameModel.GetMinScoreThreshold() && !Game.MainSceneInstance.IsMapMusicActive())
                {
                    Game.MainSceneInstance.StartMapMusic();
				}

                // The win sound count is reset before leaving, so it begins again from zero on the
                // next spin.
                Game.MainGWinAnimationController.ResetWinSoundCount();

                // After animating wins, we jump in to either a feature or just back to the
                // reelfill.
                if (Game.GameModel.FeatureDetected())
                {
                    // Popups and the gyro are turned off before the streak feature starts.
                    Game.PopupController.ShouldDisplay = false;
					Game.GyroEnabled = false;
                    SetNextGameState(Game.GsStreakFeature);
                }
                else
                {
                    SetNextGameState(Game.GsInGame);
                }
            }
        }

        #endregion

        #region Protected

        /// <summary>
        /// Called when we start this state, we enable the win animation controller.
        /// </summary>
        protected override void OnEnter()
        {
			AnalyticsManager.SetGameState("Game-" + Game.MainSceneInstance.MapInstance.Type);
            Game.MainGWinAnimationController.Enable();
        }

        /// <summary>
        /// Clears any pending win animations.
        /// </summary>
        protected override void OnExit()
        {
            // Pending animations are cleared so they are not replayed when this state is next
            // entered.
            Game.MainGWinAnimationController.ClearPending();
        }

        #endregion
    }
}
