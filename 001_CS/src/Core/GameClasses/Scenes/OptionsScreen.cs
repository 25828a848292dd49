/*
 * Runs the options menu shown inside the shared scroll: the constructor wires each button's
 * release handler, hooks the volume-change event and starts the scroll with the buttons disabled.
 * Update then polls the scroll's state: it enables the buttons once the scroll is holding, hides
 * the scene when the scroll is idle and disposes the scene once the scroll is complete. The toggle
 * handlers flip a Game flag, show a matching scroll message and persist the value through
 * PalGateway.ActivePal. Navigation handlers fade to another state and turn off input and gyro. The
 * share handlers grant a free credit at most once per ShareCreditWaitDuration for each network.
 */
using System;
using System.Collections.Generic;
using CS.Core.GameClasses.Objects;
using CS.Core.GameClasses.Objects.Scroll;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Misc;
using Kraken.Core.GameLogic.States;
using Kraken.Core.GameLogic.States.BuiltIn;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using Button = Kraken.Core.Input.Button;

namespace CS.Core.GameClasses.Scenes
{
    public class OptionsScreen : Scene
    {
        /// <summary>
        /// Content placed in the scroll; it owns every button this screen reacts to, and it is the
        /// target of all the enable and disable calls.
        /// </summary>
        private readonly OptionsContent _OptionsContent;

        public OptionsScreen() : base("OptionsScreen")
        {
            _OptionsContent = new OptionsContent();
            _OptionsContent.TurboBtn.OnRelease += OnTurboRelease;
            _OptionsContent.GambleBtn.OnRelease += OnGambleRelease;
            _OptionsContent.HelpBtn.OnRelease += OnHelpRelease;
            _OptionsContent.StoreBtn.OnRelease += OnStoreRelease;
            _OptionsContent.ExitBtn.OnRelease += OnExitRelease;
            _OptionsContent.AchievementBtn.OnRelease += OnAchievementRelease;
            _OptionsContent.LeaderboardBtn.OnRelease += OnLeaderboardRelease;
            _OptionsContent.FacebookBtn.OnRelease += OnFacebookRelease;
            _OptionsContent.TwitterBtn.OnRelease += OnTwitterRelease;

            // OnVolChange is static, so the hook outlives this instance until Dispose unhooks it.
            EventsService.HookEvent(Kraken.Core.Events.Defined.Audio.VolumeControlOnChange, OnVolChange);

            // The scroll is a single shared instance on Game, so this screen and any other scroll
            // user drive the same object; Update reads its holding, idle and complete states.
            Game.ScrollInstance.InitialiseInstance(Scroll.ScrollType.OPTIONS, _OptionsContent);
			
            // Buttons start disabled and stay so until Update sees the scroll holding, so presses
            // during the opening animation are ignored.
            _OptionsContent.SetButtonEnabled(false);

            Visible = true;
        }

        public bool CheckScrollComplete()
        {
            return Game.ScrollInstance.IsComplete();
        }

        public override void Dispose()
        {
            base.Dispose();

            EventsService.UnHookEvent(Kraken.Core.Events.Defined.Audio.VolumeControlOnChange, OnVolChange);
        }

        /// <summary>
        /// The null-conditional covers calls that arrive before the constructor has assigned
        /// _OptionsContent.
        /// </summary>
        public override void EnableButtons(bool toEnable)
        {
			_OptionsContent?.SetButtonEnabled(toEnable);
        }

        public bool IsHolding()
        {
            return Game.ScrollInstance.IsHolding();
        }

        public bool IsIdle()
        {
            return Game.ScrollInstance.IsIdle();
        }

        /// <summary>
        /// The click sound plays even when the button is unlit; only the transition needs Lit.
        /// </summary>
        public void OnAchievementRelease(Button btn)
        {
            AudioManager.PlayAudio("Button-Other");
            if (btn.Lit)
            {
                EnableButtons(false);

                // Fades for 300 ms into the achievement state with no state to leave, so the
                // options state is not ended by this call.
                GameStateService.StartState(new Fader(
                    stateToLeave: null,
                    stateToEnter: Game.GsAchievement,
                    timeForFade: TimeSpan.FromMilliseconds(300)));
                // OptionsContent.EnableButtons is a different method from this scene's
                // EnableButtons override (which calls SetButtonEnabled), so both are called here.
                _OptionsContent.EnableButtons(false);

                Game.GyroEnabled = false;
            }
        }

        public void OnExitRelease(Button btn)
        {
            if (btn.Lit)
            {
                AudioManager.PlayAudio("Button-Other");

                GameCore.GetInstance().Exit();
            }
        }

        /// <summary>
        /// Credits a Facebook share at most once per cooldown. With no stored ticks, the last
        /// credit defaults to DateTime(0), so the first completed share always qualifies. Example:
        /// wait 24 h and last credit 30 h ago gives remaining −6 h, so the credit is granted; if
        /// the last credit was 10 h ago, remaining is +14 h and nothing happens.
        /// </summary>
        public void OnFacebookComplete(bool isComplete)
        {
            var tickObject = DataManager.GetGameValue("FacebookTicks");
            DateTime lastCreditTime = new DateTime(0);
            if (tickObject != null)
            {
                // The stored value must be a boxed long; the write below stores
                // DateTime.Now.Ticks, which matches.
                lastCreditTime = new DateTime((long)tickObject);
            }
            TimeSpan timeSinceLastCredit = DateTime.Now - lastCreditTime;
            TimeSpan remainingTime = Game.GameModel.ShareCreditWaitDuration - timeSinceLastCredit;
            if (isComplete && remainingTime.TotalSeconds < 0)
            {
                AnalyticsManager.LogEvent("FreeCredit", new List<Tuple<string, string>>
                {
                    new Tuple<string, string>("Type", "Facebook"),
                    new Tuple<string, string>("Amount", Game.GameModel.GetCurrentMaxStake().ToString())
                });

                // The coin animation and the bank win use the same GetCurrentMaxStake amount that
                // is logged.
                CashBox.CreateCoins(Game.GameModel.GetCurrentMaxStake());

                // The win is recorded inside a StartGame/EndGame bracket on the active PAL.
                PalGateway.ActivePal.StartGame();
                PalGateway.ActivePal.NormalBankWin(Game.GameModel.GetCurrentMaxStake(), true);
                PalGateway.ActivePal.EndGame();
                // The timestamp is written only after a credit is granted, so the cooldown
                // restarts from this moment.
                DataManager.SetGameValue("FacebookTicks", DateTime.Now.Ticks);
            }
        }

        /// <summary>
        /// Does nothing while the PAL reports a game in progress. Exceptions from the post call are
        /// logged as two NOTICE lines and swallowed, so a failed share leaves the screen running.
        /// </summary>
        public void OnFacebookRelease(Button btn)
        {
            if (PalGateway.ActivePal.IsInGame())
            {
                return;
            }
            try
            {
                AudioManager.PlayAudio("Button-Other");

                PalGateway.ActivePal.PostToFacebook(LanguageManager.GetString("OptionsFacebook"), OnFacebookComplete);
            }
            catch (Exception e)
            {
                Kraken.Core.ErrorManagement.Logger.Log(Kraken.Core.ErrorManagement.Logger.LogType.NOTICE,
                    "Error posting to facebook:");
                Kraken.Core.ErrorManagement.Logger.Log(Kraken.Core.ErrorManagement.Logger.LogType.NOTICE, e.Message);
            }
        }

        /// <summary>
        /// Toggles the gamble flag. The button state, the scroll text and the saved "Gamble"
        /// setting are all set from the new value, so they stay in step.
        /// </summary>
        public void OnGambleRelease(Button btn)
        {
            AudioManager.PlayAudio("Button-Other");

            Game.GambleActive = !Game.GambleActive;
            if (Game.GambleActive)
            {
                _OptionsContent.GambleBtn.State = Button.ButtonState.ON;
                Game.ScrollInstance.SetText(LanguageManager.GetString("OptionsGambleOn"));

                PalGateway.ActivePal.SetSavedSetting("Gamble", true);
            }
            else
            {
                _OptionsContent.GambleBtn.State = Button.ButtonState.OFF;
                Game.ScrollInstance.SetText(LanguageManager.GetString("OptionsGambleOff"));

                PalGateway.ActivePal.SetSavedSetting("Gamble", false);
            }
        }

        public void OnHelpRelease(Button btn)
        {
            if (btn.Lit)
            {
                AudioManager.PlayAudio("Button-Other");

                AssetPack.PreLoadAssetPack("Content/Graphics/HelpScreen.pack", "HelpScreen");

                EnableButtons(false);

                GameStateService.StartState(new Fader(
                    stateToLeave: null,
                    stateToEnter: Game.GsHelp,
                    timeForFade: TimeSpan.FromMilliseconds(300)));
                _OptionsContent.EnableButtons(false);

                Game.GyroEnabled = false;
            }
        }

        public void OnLeaderboardRelease(Button btn)
        {
            AudioManager.PlayAudio("Button-Other");
            if (btn.Lit)
            {
                EnableButtons(false);

                GameStateService.StartState(new Fader(
                    stateToLeave: null,
                    stateToEnter: Game.GsLeaderboard,
                    timeForFade: TimeSpan.FromMilliseconds(300)));
                _OptionsContent.EnableButtons(false);

                Game.GyroEnabled = false;
            }
        }

        public void OnStoreRelease(Button btn)
        {
            if (btn.Lit)
            {
                AudioManager.PlayAudio("Button-Other");

                EnableButtons(false);

                GameStateService.StartState(new Fader(
                    stateToLeave: null,
                    stateToEnter: Game.GsStore,
                    timeForFade: TimeSpan.FromMilliseconds(300)));
                _OptionsContent.EnableButtons(false);

                Game.GyroEnabled = false;
            }
        }

        /// <summary>
        /// Same toggle pattern as gamble, and it also logs a TurboMode analytics event with the new
        /// state.
        /// </summary>
        public void OnTurboRelease(Button btn)
        {
            AudioManager.PlayAudio("Button-Other");

            Game.TurboActive = !Game.TurboActive;
            if (Game.TurboActive)
            {
                AnalyticsManager.LogEvent("TurboMode", new List<Tuple<string, string>>
                {
                    new Tuple<string, string>("State", "Active")
                });

                _OptionsContent.TurboBtn.State = Button.ButtonState.ON;
                Game.ScrollInstance.SetText(LanguageManager.GetString("OptionsTurboOn"));

                PalGateway.ActivePal.SetSavedSetting("Turbo", true);
            }
            else
            {
                AnalyticsManager.LogEvent("TurboMode", new List<Tuple<string, string>>
                {
                    new Tuple<string, string>("State", "Inactive")
                });

                _OptionsContent.TurboBtn.State = Button.ButtonState.OFF;
                Game.ScrollInstance.SetText(LanguageManager.GetString("OptionsTurboOff"));

                PalGateway.ActivePal.SetSavedSetting("Turbo", false);
            }
        }

        /// <summary>
        /// Mirrors OnFacebookComplete but uses the separate "TwitterTicks" key, so each network has
        /// its own independent cooldown.
        /// </summary>
        public void OnTwitterComplete(bool isComplete)
        {
            var tickObject = DataManager.GetGameValue("TwitterTicks");
            DateTime lastCreditTime = new DateTime(0);
            if (tickObject != null)
            {
                lastCreditTime = new DateTime((long)tickObject);
            }
            TimeSpan timeSinceLastCredit = DateTime.Now - lastCreditTime;
            TimeSpan remainingTime = Game.GameModel.ShareCreditWaitDuration - timeSinceLastCredit;
            if (isComplete && remainingTime.TotalSeconds < 0)
            {
                AnalyticsManager.LogEvent("FreeCredit", new List<Tuple<string, string>>
                {
                    new Tuple<string, string>("Type", "Twitter"),
                    new Tuple<string, string>("Amount", Game.GameModel.GetCurrentMaxStake().ToString())
                });

                CashBox.CreateCoins(Game.GameModel.GetCurrentMaxStake());

                PalGateway.ActivePal.StartGame();
                PalGateway.ActivePal.NormalBankWin(Game.GameModel.GetCurrentMaxStake(), true);
                PalGateway.ActivePal.EndGame();
                DataManager.SetGameValue("TwitterTicks", DateTime.Now.Ticks);
            }
        }

        /// <summary>
        /// Same guard and logging pattern as OnFacebookRelease, using SendTweet instead.
        /// </summary>
        public void OnTwitterRelease(Button btn)
        {
			if(PalGateway.ActivePal.IsInGame())
			{
				return;
			}
			try
			{
				AudioManager.PlayAudio("Button-Other");

				PalGateway.ActivePal.SendTweet(LanguageManager.GetString("OptionsTwitter"), OnTwitterComplete);
			}
			catch (Exception e)
			{
				Kraken.Core.ErrorManagement.Logger.Log(Kraken.Core.ErrorManagement.Logger.LogType.NOTICE,
					"Error tweeting:");
				Kraken.Core.ErrorManagement.Logger.Log(Kraken.Core.ErrorManagement.Logger.LogType.NOTICE, e.Message);
			}
        }

        /// <summary>
        /// Only starts the scroll's close; Update disposes this scene once the scroll reports
        /// complete.
        /// </summary>
        public void StartClosing()
        {
            Game.ScrollInstance.StartClosing(false);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // TurboBtn.InputEnabled acts as the marker for the whole button set, so
            // SetButtonEnabled(true) runs once per hold rather than every frame.
            if (Game.ScrollInstance.IsHolding() && !_OptionsContent.TurboBtn.InputEnabled)
            {
                _OptionsContent.SetButtonEnabled(true);
            }

            if ((Game.ScrollInstance.IsIdle() && Visible))
            {
                Visible = false;
            }

            // Dispose also unhooks the volume handler, so a completed scroll stops volume events
            // from reaching this screen.
            if (Game.ScrollInstance.IsComplete())
            {
                Dispose();
            }
        }

        /// <summary>
        /// The event data must be a VolumeControl.VolumeLevel, or the cast throws. The optional
        /// "OnVolChange" sound plays only if it is registered, after the standard click.
        /// </summary>
        protected static void OnVolChange(object data)
        {
            AudioManager.PlayAudio("Button-Other");
            if (AudioManager.IsAudioFileRegistered("OnVolChange"))
            {
                AudioManager.PlayAudio("OnVolChange");
            }

            Game.VolLevel = (VolumeControl.VolumeLevel)data;
            // The level is persisted as its integer value.
            PalGateway.ActivePal.SetSavedSetting("Volume", (int)Game.VolLevel);

            // A level outside the four listed cases still updates and saves Game.VolLevel but
            // leaves the scroll text unchanged.
            switch (Game.VolLevel)
            {
                case VolumeControl.VolumeLevel.OFF:
                    Game.ScrollInstance.SetText(LanguageManager.GetString("OptionsVolumeOff"));
                    break;
                case VolumeControl.VolumeLevel.LOW:
                    Game.ScrollInstance.SetText(LanguageManager.GetString("OptionsVolumeLow"));
                    break;
                case VolumeControl.VolumeLevel.MEDIUM:
                    Game.ScrollInstance.SetText(LanguageManager.GetString("OptionsVolumeMedium"));
                    break;
                case VolumeControl.VolumeLevel.FULL:
                    Game.ScrollInstance.SetText(LanguageManager.GetString("OptionsVolumeFull"));
                    break;
            }
        }
    }
}
