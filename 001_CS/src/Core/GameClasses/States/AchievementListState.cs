/*
 * Shows the achievements screen and leaves it through a single guarded exit path. OnEnter loads
 * the list and achievement asset packs, builds the screen, shifts the global offset by 3840 on x,
 * and routes both the back button and the Android back event into OnBackRelease. That method
 * starts a 300 ms Fader at most once per visit. OnExit disposes the screen, resets the offset,
 * re-enables the options, scroll and gyro input, unloads both packs and unhooks the back event.
 */
using System;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.GameLogic.States;
using Kraken.Core.GameLogic.States.BuiltIn;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using OpenTK;
using CS.Core.GameClasses.Scenes;

namespace CS.Core.GameClasses.States
{
	/// <summary>
	/// State that shows the list of achievements.
	/// </summary>
	public class AchievementListState : GameState
	{
		/// <summary>
		/// Created in OnEnter and disposed and nulled in OnExit, so it is only usable while this
		/// state is active.
		/// </summary>
		private AchievementScreen _AchieveScreen;
		/// <summary>
		/// Set when the exit Fader is started and cleared on every OnEnter, so repeated presses
		/// during one visit start only one Fader.
		/// </summary>
		private bool _IsExiting = false;
		
		public AchievementListState() : base("AchievementListState")
		{
			
		}
		
		public void OnBackRelease(Button btn)
		{
			// While a Fader is running, presses are ignored completely, including the sound.
			if (GameStateService.IsGameStateActive("Fader")) return;

			if(btn.Lit)
			{
				Kraken.Core.Audio.AudioManager.PlayAudio("Button-Other");
				if(!_IsExiting)
				{
					GameStateService.StartState(new Fader(this, null, TimeSpan.FromMilliseconds(300)));
					_IsExiting = true;
				}
			} 
		}
		
		protected override void OnEnter()
		{					
			AnalyticsManager.SetGameState("Achievements");
			
            AssetPack.LoadAssetPack("Content/Graphics/List.pack", "List");
            AssetPack.LoadAssetPack("Content/Graphics/Achievements.pack", "Achievements");

            //create the scene
            _AchieveScreen = new AchievementScreen();
            _AchieveScreen.BackBtn.OnRelease += OnBackRelease;

            Game.SetGlobalOffset(new Vector2(3840f,0f));
            // The handler is hooked only when the platform has registered the event; OnExit makes
            // the same check before unhooking, so the hook and the unhook stay paired.
            if (EventsService.IsEventRegistered(Kraken.Core.Events.Defined.Input.Mobile.AndroidBackPressed))
            {
                EventsService.HookEvent(Kraken.Core.Events.Defined.Input.Mobile.AndroidBackPressed, OnAndroidBack);
            }

            _IsExiting = false;
		}

        void OnAndroidBack(object data) {
            // Applies the same guards as the button path, plus the button's InputEnabled flag;
            // OnBackRelease still requires the button to be lit.
            if (!_IsExiting && _AchieveScreen.BackBtn.InputEnabled && !GameStateService.IsGameStateActive("Fader")) {
                OnBackRelease(_AchieveScreen.BackBtn);
            }
        }

		
		protected override void OnExit()
		{	
            _AchieveScreen.Dispose();
			_AchieveScreen = null;

			Game.SetGlobalOffset(new Vector2(0,0));
			
			if(Game.MainSceneInstance.OptionsScreenInstance != null)
			{
				Game.MainSceneInstance.OptionsScreenInstance.EnableButtons(true);			
			}
			
			Game.GyroEnabled = true;
				
				
            AssetPack.UnloadAssetPack("Achievements");
            AssetPack.UnloadAssetPack("List");

            if (Kraken.Core.Events.EventsService.IsEventRegistered(Kraken.Core.Events.Defined.Input.Mobile.AndroidBackPressed))
                Kraken.Core.Events.EventsService.UnHookEvent(Kraken.Core.Events.Defined.Input.Mobile.AndroidBackPressed, OnAndroidBack);

			Game.ScrollInstance.EnableButtons(true);

		}
	}
}
