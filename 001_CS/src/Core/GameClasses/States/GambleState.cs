/*
 * Adapts the library pie gamble to this game. Each button override plays a sound under its own
 * condition and then defers to the base, while the outcome comes from a random draw compared
 * against the stake. OnEnter builds the gamble scene and its asset pack if none exists, hides the
 * main scene, switches music and hooks the Android back event. OnExit reverses these steps and
 * disposes the scene, so each later entry rebuilds it. The _BackEnabled flag decides whether
 * Android back collects.
 */
using System;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Gambles;
using Kraken.Core.GameLogic.States;
using Kraken.Core.GameLogic.States.BuiltIn;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using Kraken.Core.Social;
using OpenTK;
using CS.Core.GameClasses.Objects.Map;
using CS.Core.GameClasses.Scenes;
using GameModel = CS.Stats.GameModel;

namespace CS.Core.GameClasses.States
{
    /// <summary>
    /// GameState for our pie-based gamble game.
    /// </summary>
    public class GambleState : PieGambleState
    {
        /// <summary>
        /// Set true on entry and after each win, and false after a collect or gamble, so Android
        /// back can only collect in those windows.
        /// </summary>
        private bool _BackEnabled;

        public GambleState() : base("GambleState", TimeSpan.FromTicks(0), ButtonType.RELEASE)
        {
        }

        /// <summary>
        /// Returns the state that follows the gamble.
        /// </summary>
        public override GameState GetNextGameState()
        {
            return Game.GsRoundEnd;
        }
		public override void OnCollect(Button button)
        {
            // A null button also plays the sound and is still passed to the base.
            if (button == null || button.Lit)
            {
                AudioManager.PlayAudio("OnGambleCollect");
            }
            base.OnCollect(button);
            _BackEnabled = false;
		}

		public override void OnGamble(Button button)
        {
            base.OnGamble(button);
            // Checked after the base call, so the sound depends on the button's state after the
            // gamble was handled.
            if(button.State == Button.ButtonState.OFF)
                AudioManager.PlayAudio("OnSpinStart");

            _BackEnabled = false;
        }

		public override void OnMinus(Button button)
        {
            if(button.Lit)
                AudioManager.PlayAudio("OnGambleLowerGamble");
            base.OnMinus(button);
		}

		public override void OnPlus(Button button)
        {
            if(button.Lit)
                AudioManager.PlayAudio("OnGambleRaiseGamble");
            base.OnPlus(button);
		}

		public override void OnSave(Button button)
        {
            // The save sound plays only when the button is lit and the scene reports that money
            // can be saved.
            if(button.Lit && Game.GambleScene.CanSaveMoney())
                AudioManager.PlayAudio("OnGambleCollect");
            base.OnSave(button);
		}

        /// <summary>
        /// Plays the win or lose sound and tracks the gamble achievements.
        /// </summary>
        public override void OnSpinComplete(bool wasWin, Currency totalGambleWinnings)
        {
            if (wasWin)
            {
                AudioManager.PlayAudio("OnGambleWin");
                // Each win adds 1 to both gamble achievement counters.
                SocialManager.IncrementAchievementProgress(Achievements.GambleWinsX60, 1d);
                SocialManager.IncrementAchievementProgress(Achievements.GambleWinsX100, 1d);
                // Re-enables Android back after a win, so the player can collect from then on.
                _BackEnabled = true;
			}
            else
            {
                AudioManager.PlayAudio("OnGambleLose");
            }
            base.OnSpinComplete(wasWin, totalGambleWinnings);
        }

		public override void OnSwap(Button button)
        {
            // The swap sound is skipped while the pie is spinning, but the base is still called.
            if(!Game.GambleScene.IsSpinning)
                AudioManager.PlayAudio("OnGambleSwap");
            base.OnSwap(button);
		}

        public override void SetNextGameState(GameState state)
        {
            // The argument is ignored; every request fades to GsRoundEnd over 500 ms.
            GameStateService.StartState(new Fader(this, Game.GsRoundEnd, TimeSpan.FromMilliseconds(500)));
        }

		// Returns the scene used by the gamble.
		protected override PieGambleScene GetGambleScene()
		{
			return Game.GambleScene;
		}
		
        /// <summary>
        /// Our actual chance to win.  It uses the random number generator and our
        /// supplied values to figure out "should I win".
        /// </summary>
        protected override bool GetShouldWin(Currency staked, Currency gambleTo)
        {
            // Both values are narrowed to int through long, and the player wins when the draw is
            // below the stake. For example, with a stake of 50 and a gambleTo of 200, any draw
            // under 50 wins.
            return GameModel.GetRandom(0, (int) (long) gambleTo) < (int) (long) staked;
        }

        protected override void OnEnter()
        {                       
			AnalyticsManager.SetGameState("Gamble");
			
            // The scene is created only when none exists; OnExit disposes and nulls it, so the
            // next entry loads the pack again.
            if (Game.GambleScene == null)
            {
                AssetPack.LoadAssetPack("Content/Graphics/Gamble.pack", "Gamble");
                Game.GambleScene = new PieGamble();
            }
			
			// Ambient effects are turned off only on the desert map, but OnExit re-enables any
			// controller that is present.
			if(Game.MapType == Map.MapType.DESERT)
			{
				Game.MainSceneInstance.MapInstance.AmbientController.Enabled = false;
			}
			
            if (Game.MainSceneInstance.IsMapMusicActive()) 
                Game.MainSceneInstance.StopMapMusic();

            AudioManager.PlayAudio("GenericMusic", -1, 1f, 1f, true);
			
            // Android Back
            if (EventsService.IsEventRegistered(Kraken.Core.Events.Defined.Input.Mobile.AndroidBackPressed))
            {
                EventsService.HookEvent(Kraken.Core.Events.Defined.Input.Mobile.AndroidBackPressed, OnAndroidBack);
            }

			Game.MainSceneInstance.Visible = false;
            Game.GambleScene.Visible = true;
			// Reset to zero in OnExit.
			Game.SetGlobalOffset(new Vector2(-1920f,0));
			
            // The base OnEnter runs after the scene has been made visible and the offset has been
            // set.
            base.OnEnter();
			
            _BackEnabled = true;
        }

        void OnAndroidBack(object data) {
            if (_BackEnabled) {
                OnCollect(GetGambleScene().CollectButton);
            }
		}
		
        protected override void OnExit()
        {
            if (EventsService.IsEventRegistered(Kraken.Core.Events.Defined.Input.Mobile.AndroidBackPressed))
            {
                EventsService.UnHookEvent(Kraken.Core.Events.Defined.Input.Mobile.AndroidBackPressed, OnAndroidBack);
            }

            AudioManager.StopAudio("GenericMusic");
			
            Game.MainSceneInstance.Visible = true;
			
			if(Game.MainSceneInstance.MapInstance.AmbientController != null) {
				Game.MainSceneInstance.MapInstance.AmbientController.Enabled = true;
			}
			
            Game.GambleScene.Visible = false;
			Game.SetGlobalOffset(new Vector2(0, 0));
            // The base exit runs while the gamble scene still exists; the scene is disposed and
            // its pack unloaded only afterwards.
            base.OnExit();

            if (Game.GambleScene != null)
            {
                Game.GambleScene.Dispose();
                AssetPack.UnloadAssetPack("Gamble");
                Game.GambleScene = null;
            }
			
            Game.GyroEnabled = true;
            Game.PopupController.ShouldDisplay = true;
        }
	}
}
