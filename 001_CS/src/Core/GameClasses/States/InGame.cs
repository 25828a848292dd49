/*
 * A round in progress: OnEnter labels analytics by map type, makes the slot buttons INACTIVE,
 * shows the placing prompt or the current score, and prepares the next reel band unless all reel
 * sets are full. Update each frame requests final wins once every reel set is full and the
 * reel-placing state otherwise. It also starts map music while total wins reach the minimum score
 * threshold and stops it when they fall below.
 */
namespace CS.Core.GameClasses.States
{
    #region Directives
    /// <summary>
    /// The directives
    /// </summary>
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CS.Core.Global;

	using Kraken.Core.GameLogic.States;
    using Kraken.Core.Graphics;
    using Kraken.Core.Language;
	using Kraken.Core;
	using Kraken.Core.Input;

	using GameClasses.Objects;
	using GameClasses.Scenes;
	#endregion

    /// <summary>
    /// The in game state
    /// </summary>
    public class InGame : GameState
    {
        #region Constructors and Destructors

        public InGame()
            : base("InGame")
        {
        }

        #endregion

        #region Fields 

        private readonly TimeSpan _MinimumActionTime = new TimeSpan(0, 0, 0, 0, 500);

        #endregion

        #region Public Methods and Operators

        public override void Update(TimeSpan timeSinceUpdate)
        {
            Game.MainSceneInstance.UpdateButtonStates();
            // All returns true on an empty collection, so with no reel sets the round goes
            // straight to final wins.
            if (MainReelSetsFull())
            {
                SetNextGameState(Game.GsFinalWins);
            }
            else
            {
                SetNextGameState(Game.GsPlacingReel);
            }
			// Music follows the score each frame: it starts once total wins reach the threshold
			// and stops below it.
			if (Game.GameModel.GetTotalWins() >= Game.GameModel.GetMinScoreThreshold())
			{
				if (!Game.MainSceneInstance.IsMapMusicActive())
				{
					Game.MainSceneInstance.StartMapMusic();
				}
			}
			else
			{
				if (Game.MainSceneInstance.IsMapMusicActive())
				{
					Game.MainSceneInstance.StopMapMusic();
				}
			}
        }
        #endregion

        #region Methods

        protected override void OnEnter()
        {
			Kraken.Core.Platform.Analytics.AnalyticsManager.SetGameState("Game-" + Game.MainSceneInstance.MapInstance.Type);
            Game.MainSceneInstance.SlotOneBtn.State = Button.ButtonState.INACTIVE;
            Game.MainSceneInstance.SlotTwoBtn.State = Button.ButtonState.INACTIVE;
            Game.MainSceneInstance.SlotThreeBtn.State = Button.ButtonState.INACTIVE;
            Game.MainSceneInstance.SlotFourBtn.State = Button.ButtonState.INACTIVE;

            // With no wins yet the player is prompted to place the reel; otherwise the score text
            // is refreshed.
            if (Game.GameModel.GetTotalWins() == 0)
            {
                Game.MainSceneInstance.TextBox.SetText(new List<string> { LanguageManager.GetString("TextBox_Place_the_reel") }, Colour.White, false, true);
            }
            else
            {
                Game.MainSceneInstance.UpdateTextBoxScore();
            }
            if (!MainReelSetsFull())
            {
                // The count of reels already placed selects the next band before its graphics are
                // set.
                Game.GameModel.SetNextReelBand(Game.GameModel.CurrentReelsPlaced);
                Game.MainSceneInstance.SetNextReelGraphics();
            }
            Game.MainSceneInstance.UpdateReelsetScoreGraphics();
        }

        protected override void OnExit()
        {
        }

        /// <summary>
        /// True only when every reel set reports Full.
        /// </summary>
        private bool MainReelSetsFull()
        {
            return Global.GlobalGameElements.Reelsets.All(a => a.Full);
        }

        #endregion
    }
}
