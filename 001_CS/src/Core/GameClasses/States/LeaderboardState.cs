/*
 * The leaderboard screen: OnEnter loads two asset packs, builds the screen, shifts the global
 * offset 3840 units left and hooks the Android back event where it exists. A back press starts a
 * 300 ms Fader given this state, once only. OnExit unloads the packs, restores the offset,
 * re-enables the options and scroll buttons and disposes the screen.
 */
namespace CS.Core.GameClasses.States
{
    #region Directives

    using System;

    using CS.Core.GameClasses.Scenes;

    using Kraken.Core;
    using Kraken.Core.Assets;
    using Kraken.Core.Audio;
    using Kraken.Core.Events;
    using Kraken.Core.GameLogic.States;
    using Kraken.Core.GameLogic.States.BuiltIn;
    using Kraken.Core.Graphics;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Input;
    using Kraken.Core.Platform.Analytics;

    using OpenTK;
    #endregion

    /// <summary>
    /// The leaderboard state
    /// </summary>
    public class LeaderboardState : GameState
    {
        #region Fields

        /// <summary>
        /// Set once the fader is started so further back presses do not start a second one.
        /// </summary>
        private bool _IsExiting;

        private LeaderboardScreen _LeaderboardScreen;

        #endregion

        #region Constructors and Destructors

        public LeaderboardState()
            : base("LeaderboardState")
        {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Ignored while a Fader is already active or the button is not lit; otherwise the click
        /// sound plays each time, but the fade starts only once.
        /// </summary>
        public void OnBackRelease(Button btn)
        {
            if (GameStateService.IsGameStateActive("Fader"))
            {
                return;
            }
            if (btn.Lit)
            {
                AudioManager.PlayAudio("Button-Other");
                if (!_IsExiting)
                {
                    GameStateService.StartState(
                        new Fader(this, null, TimeSpan.FromMilliseconds(300), null, null, 0f, 0));
                    _IsExiting = true;
                }
            }
        }
        #endregion

        #region Methods

        protected override void OnEnter()
        {
			Kraken.Core.Platform.Analytics.AnalyticsManager.SetGameState("Leaderboards");
            AssetPack.LoadAssetPack("Content/Graphics/Leaderboard.pack", "Leaderboard");
            AssetPack.LoadAssetPack("Content/Graphics/List.pack", "List");
            _LeaderboardScreen = new LeaderboardScreen();
            _LeaderboardScreen.BackBtn.OnRelease += OnBackRelease;
            Game.SetGlobalOffset(new Vector2(-3840, 0));
            // Reset on each entry so the state can be left again after re-entry.
            _IsExiting = false;
            // Hooked only where the event is registered; OnExit applies the same test before
            // unhooking.
            if (EventsService.IsEventRegistered(Defined.Input.Mobile.AndroidBackPressed))
            {
                EventsService.HookEvent(Defined.Input.Mobile.AndroidBackPressed, OnAndroidBack);     
            }  
        }

        protected override void OnExit()
        {
            // Packs are unloaded in the reverse order they were loaded.
            AssetPack.UnloadAssetPack("List");
            AssetPack.UnloadAssetPack("Leaderboard");
            Game.SetGlobalOffset(new Vector2(0, 0));
            if (Game.MainSceneInstance.OptionsScreenInstance != null)
            {
                Game.MainSceneInstance.OptionsScreenInstance.EnableButtons(true);
            }
            Game.GyroEnabled = true;
            // The screen is disposed and the reference cleared, since the next OnEnter builds a
            // new one.
            _LeaderboardScreen.Dispose();
            _LeaderboardScreen = null;
            if (EventsService.IsEventRegistered(Defined.Input.Mobile.AndroidBackPressed))
            {
                EventsService.UnHookEvent(Defined.Input.Mobile.AndroidBackPressed, OnAndroidBack);
            }
            Game.ScrollInstance.EnableButtons(true);
        }
        #endregion

        /// <param name="data">
        /// The data.
        /// </param>
        private void OnAndroidBack(object data)
        {
            // Routes the hardware back key through the same path as the on-screen back button, so
            // its Lit and Fader checks still apply.
            if (!_IsExiting)
            {
                OnBackRelease(_LeaderboardScreen.BackBtn);
            }
        }
    }
}
