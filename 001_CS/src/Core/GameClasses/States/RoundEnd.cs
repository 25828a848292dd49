/*
 * Closes a finished round. OnEnter stops the map music, ends the round in the model and clears the
 * saved in-progress values. When no forcer was used, it also adds the winnings to a saved running
 * total and reports it. It then updates the consecutive-win count, shows the win text and starts a
 * level-up controller with the cubes earned. Update polls that controller until it finishes, then
 * requests the idle state on the following update. OnExit reports achievements and stats and
 * disposes the controller that OnEnter created.
 */
using System;
using CS.Core.GameClasses.Controller;
using CS.Core.Global;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined.Input;
using Kraken.Core.Language;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Graphics;
using Kraken.Core.Layout;
using Kraken.Core.Social;
using OpenTK;

namespace CS.Core.GameClasses.States
{
	public class RoundEnd : GameState
	{
		/// <summary>
		/// Two steps, so the request for the idle state comes one update after the level-up
		/// completes.
		/// </summary>
		private enum AnimState
		{
			WAITING_LEVEL_UP,
			COMPLETE
		}

		#region Member Variables
		private AnimState _CurrentState;

		private LevelUpController _LevelUpController;
		#endregion
		#region Constructors

		public RoundEnd()
			:base("RoundEnd")
		{
			
		}

		#endregion
		#region Implementation
		public override void Update(TimeSpan timeSinceUpdate)
		{
			base.Update(timeSinceUpdate);

			switch (_CurrentState)
			{
				case AnimState.WAITING_LEVEL_UP:
					if (_LevelUpController.IsComplete())
					{
						_CurrentState = AnimState.COMPLETE;
					}
					break;
				case AnimState.COMPLETE:
					SetNextGameState(Game.GsIdle);
					break;
			}
		}

		protected override void OnEnter()
		{
			Game.SetGlobalOffset(new Vector2(0, 0));

			if (Game.MainSceneInstance.IsMapMusicActive())
			{
				Game.MainSceneInstance.StopMapMusic();
			}

			AnalyticsManager.SetGameState("Game-" + Game.MainSceneInstance.MapInstance.Type);
			Game.GameModel.EndRound();
			DataManager.SetGameValue("GameInProgress", false);
			DataManager.SetGameValue("AllReelsets", null);

			if (!Game.GameModel.ForcerUsed)
			{
				// If the setting has never been saved, the null coalesce starts the total at 0.
				long totalWins = (long?) PalGateway.ActivePal.GetSavedSetting("TotalWins") ?? 0;
				totalWins += Game.GameModel.GetWinnings();

				PalGateway.ActivePal.SetSavedSetting("TotalWins", totalWins);
				SocialManager.SetLeaderboardProgress("GOOGLE_PLAY_LEADERBOARD_ID", "uk.co.fenveren.kraken.crazyslots.leaderboards.totalwins", totalWins);
			}

			// Count of consecutive winning rounds, kept between rounds; a missing value counts as
			// 0.
			object dataCumWin = DataManager.GetGameValue("CumulativeWin");
			int cumWin = 0;
			if (dataCumWin != null)
			{
				cumWin = (int) dataCumWin;
			}

			// A win adds one to the count and a loss resets it to 0. A stored 4 followed by a win
			// reaches 5 and completes ConsecutiveWinsX5.
			if (Game.GameModel.FinalWinnings > 0)
			{
				cumWin++;
				if (cumWin >= 5)
				{
					SocialManager.SetAchievementProgress(Achievements.ConsecutiveWinsX5, Achievements.ConsecutiveWinsX5.TargetValues[0]);
				}
				if (cumWin >= 10)
				{
					SocialManager.SetAchievementProgress(Achievements.ConsecutiveWinsX10, Achievements.ConsecutiveWinsX10.TargetValues[0]);
				}
				// When the winnings differ from FinalWinnings, only the final amount is shown;
				// otherwise the text breaks it into total wins and winnings.
				if ((Currency) Game.GameModel.GetWinnings() != Game.GameModel.FinalWinnings)
				{
					Game.MainSceneInstance.TextBox.SetText(new System.Collections.Generic.List<string> { string.Format(LanguageManager.GetString("TextBox_Win_Coins"), Game.GameModel.FinalWinnings) }, new Colour(1, 1, 0, 1), false, true);
				}
				else
				{
					Game.MainSceneInstance.TextBox.SetText(new System.Collections.Generic.List<string> { string.Format(LanguageManager.GetString("TextBox_Win_Coins_Breakdown"), Game.GameModel.GetTotalWins(), Game.GameModel.GetWinnings()) }, new Colour(1, 1, 0, 1), false, true);
				}

				// The win text reverts to the default contents after four seconds.
				new TimedCallback(TimeSpan.FromSeconds(4), delegate
				{
					Game.MainSceneInstance.SetTextboxToDefaultContents(true);
				});
				AudioManager.PlayAudio("OnGambleCollect");
			}
			else
			{
				Game.MainSceneInstance.SetTextboxToDefaultContents(true);
				cumWin = 0;
			}

			DataManager.SetGameValue("CumulativeWin", cumWin);

			// Cubes are total wins divided by 10, times the rounded tenth of the stake, truncated
			// to an int. With total wins 55 and stake 30: 5.5 × 3 = 16.5, which becomes 16.
			int cubesEarned = (int) ((Game.GameModel.GetTotalWins() / 10f) * Math.Round(Game.GameModel.GetCurrentStake() * 0.1f));
			_LevelUpController = new LevelUpController(cubesEarned);
			_CurrentState = AnimState.WAITING_LEVEL_UP;
		}

		protected override void OnExit()
		{
			SocialManager.SetAchievementProgress(Achievements.PlayedAGame, 1);
			SocialManager.IncrementAchievementProgress(Achievements.CumulativePoints1000, Game.GameModel.GetTotalWins());
			SocialManager.IncrementAchievementProgress(Achievements.CumulativePoints10000, Game.GameModel.GetTotalWins());
			SocialManager.IncrementAchievementProgress(Achievements.CumulativePoints100000, Game.GameModel.GetTotalWins());
			Game.Tracker.UpdateStats();
			
			_LevelUpController.Dispose();
		}

		#endregion
	}
}
