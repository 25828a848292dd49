/*
 * Runs the store screen. OnEnter loads the store and list asset packs, builds the screen and
 * attaches the back button. It also hooks the Android back event when that event is registered,
 * and shifts the global offset. A back press starts a single 300 ms Fader, and _IsExiting makes
 * later presses skip starting another. OnExit disposes the screen, resets the offset and
 * re-enables the main, options and scroll buttons. It also unloads both packs and unhooks the
 * Android event.
 */
using System;
using System.Collections.Generic;
using CS.Core.GameClasses.Scenes;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined.Input;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using Kraken.Core.GameLogic.States;
using Kraken.Core.GameLogic.States.BuiltIn;
using Kraken.Core.Social;
using OpenTK;

namespace CS.Core.GameClasses.States
{
	public class StoreState : GameState
	{
		public StoreScreen StoreScene;
		private bool _IsExiting;

		public StoreState() : base("StoreState")
		{
		}

		public bool IsExiting()
		{
			return _IsExiting;
		}

		public void OnBackRelease(Button btn)
		{
			// Presses are ignored while any fade runs.
			if (GameStateService.IsGameStateActive("Fader"))
			{
				return;
			}

			if (btn.Lit)
			{
				Game.GsStore.SetButtonsEnabled(false);
				// Play audio
				AudioManager.PlayAudio("Button-Other");

				if (!_IsExiting)
				{
					// The flag is set after the first Fader starts, so repeated presses or the
					// Android back event cannot start a second one.
					GameStateService.StartState(new Fader(this, null, TimeSpan.FromMilliseconds(300)));
					_IsExiting = true;
				}
			}
		}

		public void SetButtonsEnabled(bool toEnable)
		{
			StoreScene.EnableButtons(toEnable);
		}

		#region Implementation

		protected override void OnEnter()
		{
			AnalyticsManager.SetGameState("Store");
			AssetPack.LoadAssetPack("Content/Graphics/StoreScreen.pack", "Store");
			AssetPack.LoadAssetPack("Content/Graphics/List.pack", "List");
			StoreScene = new StoreScreen();
			StoreScene.BackBtn.OnRelease += OnBackRelease;
			// OnExit moves this offset back to zero.
			Game.SetGlobalOffset(new Vector2(0, 2160));
			_IsExiting = false;
			// Hooking depends on the same check that OnExit uses for unhooking, so the two calls
			// stay paired.
			if (EventsService.IsEventRegistered(Mobile.AndroidBackPressed))
			{
				EventsService.HookEvent(Mobile.AndroidBackPressed, OnAndroidBack);
			}
		}

		protected override void OnExit()
		{
			StoreScene.Dispose();
			StoreScene = null;
			Game.SetGlobalOffset(new Vector2(0, 0));
			Game.GyroEnabled = true;

			Game.MainSceneInstance.EnableButtons(true);
			if(Game.MainSceneInstance.OptionsScreenInstance != null)
				Game.MainSceneInstance.OptionsScreenInstance.EnableButtons(true);

			AssetPack.UnloadAssetPack("Store");
			AssetPack.UnloadAssetPack("List");
			if(EventsService.IsEventRegistered(Mobile.AndroidBackPressed))
			{
				EventsService.UnHookEvent(Mobile.AndroidBackPressed, OnAndroidBack);
			}
			Game.ScrollInstance.EnableButtons(true);
		}

		private void OnAndroidBack(object data)
		{
			// Android back goes through OnBackRelease, so the Fader check and the lit check still
			// apply.
			if(!_IsExiting && StoreScene.BackBtn.InputEnabled)
			{
				OnBackRelease(StoreScene.BackBtn);
			}
		}

		#endregion
	}
}
