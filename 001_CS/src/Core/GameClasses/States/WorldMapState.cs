/*
 * Game state that shows the world map where the player picks a map. OnEnter loads the map asset
 * pack, moves the view, builds the WorldMap scene, and hooks its back button and the Android back
 * event to the same exit path. Exiting starts a 500 ms Fader, and _IsExiting blocks a second back
 * press from the Android event. OnExit applies the chosen node's map type to the game, saves it,
 * and undoes everything OnEnter set up.
 */
using CS.Core.GameClasses.Scenes;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.GameLogic.States.BuiltIn;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Platform.Analytics;
using System;
using System.Collections.Generic;
using OpenTK;
using Kraken.Core.Audio;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined.Input;

namespace CS.Core.GameClasses.States
{
    public class WorldMapState : GameState
    {
        WorldMap _WorldMapScene;
        /// <summary>
        /// Set once a fade has been started, so a repeated Android back press is ignored. It is
        /// cleared on each OnEnter.
        /// </summary>
        private bool _IsExiting;
        public WorldMapState() : base("WorldMapState")
        {

        }

        public void OnBackRelease(Button btn)
        {
            // While a fade is running, back presses are ignored so a second fader is not stacked.
            if (GameStateService.IsGameStateActive("Fader"))
            {
                return;
            }

            // Marks the scene as chosen and hides the back button before the fade begins.
            _WorldMapScene.HasChosen = true;
            _WorldMapScene.BackBtn.Visible = false;

            StartFade();          
        }

        public void StartFade()
        {
            // Fades over 500 ms. Leaving this state then runs OnExit.
            GameStateService.StartState(new Fader(Game.GsWorldMap, null, TimeSpan.FromMilliseconds(500), null, null, 0, 0));

            _IsExiting = true;
        }

        protected override void OnEnter()
        {
            // Turns off the main scene's own Android back handling while the map is open. OnExit
            // turns it back on.
            Game.MainSceneInstance.SetAndroidBackEvent(false);

            _IsExiting = false;

            AnalyticsManager.SetGameState("WorldMap");
            AssetPack.LoadAssetPack("Content/Graphics/WorldMap.pack", "WorldMap");

            // Moves the view 2160 units up. OnExit resets it to zero.
            Game.SetGlobalOffset(new OpenTK.Vector2(0, -2160));

            _WorldMapScene = new WorldMap(false);
            _WorldMapScene.BackBtn.OnRelease += OnBackRelease;

            if (Game.MainSceneInstance.MapInstance.AmbientController != null)
            {
                Game.MainSceneInstance.MapInstance.AmbientController.Enabled = false;
            }

            // The handler is only hooked when the event exists. OnExit unhooks it under the same
            // check.
            if (EventsService.IsEventRegistered(Mobile.AndroidBackPressed))
                EventsService.HookEvent(Mobile.AndroidBackPressed, OnAndroidBack);
        }

        private void OnAndroidBack(object data)
        {
            if (!_IsExiting && _WorldMapScene.BackBtn.InputEnabled)
                OnBackRelease(_WorldMapScene.BackBtn);

        }

        protected override void OnExit()
        {
            // Compares against the old map type before it is overwritten below, so a change is
            // logged only when the player picked a different map.
            if (Game.MapType != _WorldMapScene.ChosenNode.Type)
            {
                AnalyticsManager.LogEvent("ChangedMap", new List<Tuple<string, string>>()
                {
                    new Tuple<string, string>("NewMap", _WorldMapScene.ChosenNode.Type.ToString())
                });
            }

            if (EventsService.IsEventRegistered(Mobile.AndroidBackPressed))
                EventsService.UnHookEvent(Mobile.AndroidBackPressed, OnAndroidBack);

            Game.MapType = _WorldMapScene.ChosenNode.Type;

            if (Game.MainSceneInstance.MapInstance.AmbientController != null)
            {
                Game.MainSceneInstance.MapInstance.AmbientController.Enabled = true;
            }

            // Saves the chosen map as its integer enum value, and only when a platform layer is
            // active.
            if (Kraken.Core.Platform.PalGateway.ActivePal != null)
                Kraken.Core.Platform.PalGateway.ActivePal.SetSavedSetting("PlayerMap", (int)Game.MapType);

            if (Game.MainSceneInstance != null)
            {
                Game.MainSceneInstance.MapInstance.ChangeType(_WorldMapScene.ChosenNode.Type, true);
            }

            Game.GyroEnabled = true;

            // The scene is disposed only after its chosen node has been read.
            _WorldMapScene?.Dispose();
            _WorldMapScene = null;

            AssetPack.UnloadAssetPack("WorldMap");

            Game.SetGlobalOffset(Vector2.Zero);
            Game.MainSceneInstance.EnableButtons(true);
            Game.MainSceneInstance.SetAndroidBackEvent(true);

            Game.ScrollInstance.EnableButtons(true);
        }
    }
}
