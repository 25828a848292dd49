/*
 * Runs the end-of-round multiplier sequence as a state machine that steps once per frame,
 * registered with the update service when it is built. The constructor picks the text box message
 * from the model's reelset multiplier and starts in CHECK_REELSET. Update then visits the reelsets
 * in turn and flashes the score text and fade sprite of each one that has a win. After that it
 * spawns fireworks, counts every reelset's score up to its multiplied value, and records
 * achievements. Callers poll IsComplete and call Dispose to stop the updates.
 */
using System;
using System.Collections.Generic;
using CS.Core.GameClasses.Objects;
using CS.Core.Global;
using Kraken.Core;
using Kraken.Core.Audio;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Interfaces;
using Kraken.Core.Language;
using Kraken.Core.Layout;

namespace CS.Core.GameClasses.Controller
{
    public class MultiplierAnimator : IUpdateable
    {
        #region Structs/Enums

        /// <summary>
        /// States advance in declaration order from CHECK_REELSET, with CHECK_REELSET and
        /// FLASHING_TEXT looping once per reelset; Update has no case for COMPLETE, so the animator
        /// stays there unchanged.
        /// </summary>
        public enum AnimState
        {
            IDLE,
            CHECK_REELSET,
            FLASHING_TEXT,
            FADE_IN_TEXT,
            SHOWING_TEXT,
            COUNTING_UP_TEXT,
            FADE_OUT_TEXT,
            COMPLETE
        }

        #endregion

        #region Constants

        /// <summary>
        /// Seconds the count-up lasts; COUNTING_UP_TEXT measures its progress as the elapsed
        /// fraction of this.
        /// </summary>
        private const double COUNTUP_DURATION = 2;
        /// <summary>
        /// Pause after a winning reelset starts flashing, before the next reelset is checked.
        /// </summary>
        private const float FLASH_WAIT_DURATION = 0.8f;
        /// <summary>
        /// Number of reelsets CHECK_REELSET visits, indices 0 to 3 into GetReelSetsWins and
        /// GlobalGameElements.Reelsets.
        /// </summary>
        private const int MAX_REELSETS = 4;
        /// <summary>
        /// Seconds between firework spawns, about six per second.
        /// </summary>
        private const float PARTICLE_CHANGE_TIME = 0.165f;
        private const float SHOW_DURATION = 1;

        /// <summary>
        /// Shared by all instances and read only for the firework x offset.
        /// </summary>
        private static readonly Random _Rng = new Random();

        #endregion

        #region Member Variables

        /// <summary>
        /// Flash actions started for winning reelsets, kept so they can all be cancelled together
        /// when the count-up begins.
        /// </summary>
        private readonly List<TAction> _FlashingActions;
        /// <summary>
        /// Index of the next reelset to check, not a reel index.
        /// </summary>
        private int _CurrentReel;
        private AnimState _CurrentState;
        private float _ParticlePositionTime;
        private bool _ShouldSpawnFireworks;
        /// <summary>
        /// Countdown reused by the timed states; each state that waits sets it first.
        /// </summary>
        private TimeSpan _TimeToAdvance;

        /// <summary>
        /// Pitch for the highlight sound, raised by 0.05 per winning reelset: 1.0, 1.05, 1.10 and
        /// so on.
        /// </summary>
        private float _HilightSoundPitchModifer = 1f;

        #endregion

        #region Constructors

        public MultiplierAnimator()
        {
            // From here Update is called every frame until Dispose unregisters the animator.
            UpdateService.RegisterUpdateableObject(this);

            _CurrentReel = 0;
            _ShouldSpawnFireworks = false;
            _FlashingActions = new List<TAction>();

            // A multiplier of exactly 2 selects the four-winning-reelsets message and any other
            // value the three-reelset one; FADE_OUT_TEXT applies the same test to the four-set
            // achievements.
            string mult = LanguageManager.GetString(Game.GameModel.ReelsetMultiplier().Equals(2f) ? "4WinningReelsets" : "3WinningReelsets");
            Game.MainSceneInstance.TextBox.SetText(new List<string> { mult }, Colour.White, false);

            _CurrentState = AnimState.CHECK_REELSET;
        }

        #endregion

        #region Methods

        public bool CanUpdate()
        {
            return true;
        }

        public void Update(TimeSpan timeSinceUpdate)
        {
            #region Particle Spawning

            // This runs before the state switch, from the frame CHECK_REELSET finishes until
            // SHOWING_TEXT times out.
            if (_ShouldSpawnFireworks)
            {
                _ParticlePositionTime = _ParticlePositionTime + (float) timeSinceUpdate.TotalSeconds;
                if (_ParticlePositionTime > PARTICLE_CHANGE_TIME)
                {
                    new Firework(LayoutOrders.GetZValue("MultiplierFireworks"), new OpenTK.Vector2(960 + _Rng.Next(-300, 300), 1300));
                    // Subtracting the interval, rather than zeroing, keeps the remainder: 0.1 +
                    // 0.1 = 0.2 spawns one firework and leaves 0.035. The x position ranges from
                    // 660 to 1259 because the upper bound of Next is exclusive.
                    _ParticlePositionTime = _ParticlePositionTime - PARTICLE_CHANGE_TIME;
                }
            }

            #endregion

            switch (_CurrentState)
            {
                case AnimState.CHECK_REELSET:
                    
                    #region CHECK REELSET

                    // Once all four reelsets are checked there is no wait; fireworks start and
                    // text fades in on the next frame.
                    if (_CurrentReel >= MAX_REELSETS)
                    {
                        _CurrentState = AnimState.FADE_IN_TEXT;
                        _ShouldSpawnFireworks = true;
                    }
                    else
                    {
                        // A reelset with no win is skipped with no delay, but the index still
                        // advances, so the next frame checks the next reelset.
                        if (Game.GameModel.GetReelSetsWins()[_CurrentReel] > 0)
                        {
                            _CurrentState = AnimState.FLASHING_TEXT;
                            _TimeToAdvance = TimeSpan.FromSeconds(FLASH_WAIT_DURATION);
                            // The score text flashes steadily and the fade sprite pulses; both
                            // actions are stored for cancellation.
                            _FlashingActions.Add(AnimationController.AddAlphaAction(GlobalGameElements.Reelsets[_CurrentReel].ScoreText, 1f, 1f, 0.25f, 0f, 1f, FlashingColourAction.FlashingType.REGULAR));
                            _FlashingActions.Add(AnimationController.AddAlphaAction(GlobalGameElements.Reelsets[_CurrentReel].FadeSprite, 0.7f, 2f, 1f, 0.6f, 0.7f, FlashingColourAction.FlashingType.PULSING));
                            AudioManager.PlayAudio("Multiplier-Highlight", -1, 1, _HilightSoundPitchModifer);
                            _HilightSoundPitchModifer += 0.05f;
                        }
                        // Runs whether or not the reelset won, so each reelset is visited once.
                        _CurrentReel++;
                    }

                    #endregion

                    break;
                case AnimState.FLASHING_TEXT:
                    
                    #region FLASHING TEXT

                    // Each winning reelset therefore holds the sequence for about 0.8 s before
                    // checking resumes.
                    _TimeToAdvance = _TimeToAdvance - timeSinceUpdate;

                    if (_TimeToAdvance.TotalSeconds < 0)
                    {
                        _CurrentState = AnimState.CHECK_REELSET;
                    }

                    #endregion

                    break;
                case AnimState.FADE_IN_TEXT:
                    
                    #region FADE IN TEXT

                    // This state only arms the one-second show timer and moves on at once.
                    _TimeToAdvance = TimeSpan.FromSeconds(SHOW_DURATION);
                    _CurrentState = AnimState.SHOWING_TEXT;

                    #endregion

                    break;
                case AnimState.SHOWING_TEXT:
                    
                    #region SHOWING TEXT

                    _TimeToAdvance = _TimeToAdvance - timeSinceUpdate;

                    if (_TimeToAdvance < TimeSpan.Zero)
                    {
                        _CurrentState = AnimState.COUNTING_UP_TEXT;

                        // Flashing on every winning reelset stops and the count-up timer starts;
                        // fireworks stop and the end sound plays at the same moment.
                        foreach (TAction action in _FlashingActions)
                        {
                            action.Cancel();
                        }

                        _TimeToAdvance = TimeSpan.FromSeconds(COUNTUP_DURATION);

                        _ShouldSpawnFireworks = false;

                        AudioManager.PlayAudio("Multiplier-End");
                    }

                    #endregion

                    break;
                case AnimState.COUNTING_UP_TEXT:
                    
                    #region COUNTING UP TEXT

                    _TimeToAdvance = _TimeToAdvance - timeSinceUpdate;

                    // After 0.5 s of the 2 s count, 1 - 1.5 / 2 = 0.25. On the last frame the
                    // countdown goes negative and progress passes 1, so it is capped.
                    double progress = 1 - (_TimeToAdvance.TotalSeconds / COUNTUP_DURATION);
                    progress = Math.Min(progress, 1);

                    foreach (ReelSet reelset in GlobalGameElements.Reelsets)
                    {
                        int orignalAmount = Game.GameModel.GetReelSetsWins()[reelset.Id];
                        int finalAmount = (int)(orignalAmount * Game.GameModel.ReelsetMultiplier());
                        int difference = finalAmount - orignalAmount;

                        // ReelSet.Id indexes the wins list. Example: an original win of 100 with
                        // multiplier 2 gives final 200 and difference 100, so progress 0.25 shows
                        // 125.
                        int amount = Math.Min(orignalAmount + (int)(progress * difference), finalAmount);

                        reelset.ScoreText.Text = amount.ToString();
                    }

                    // Because progress is capped at 1, the frame that ends the count shows the
                    // exact final amounts.
                    if (progress >= 1)
                    {
                        _CurrentState = AnimState.FADE_OUT_TEXT;
                    }

                    #endregion

                    break;
                case AnimState.FADE_OUT_TEXT:
                    // The state changes first, so this block runs on a single frame.
                    _CurrentState = AnimState.COMPLETE;

                    if (Game.GameModel.ReelsetMultiplier().Equals(2f))
                    {
                        Kraken.Core.Social.SocialManager.IncrementAchievementProgress(Achievements.FourWinningSets, 1);
                        Kraken.Core.Social.SocialManager.IncrementAchievementProgress(Achievements.FourWinningSetsX3, 1);
                        Kraken.Core.Social.SocialManager.IncrementAchievementProgress(Achievements.FourWinningSetsX10, 1);
                    }
                    // The three-winning-sets achievements are incremented on every run; the
                    // four-set ones only when the multiplier is 2.
                    Kraken.Core.Social.SocialManager.IncrementAchievementProgress(Achievements.ThreeWinningSetsX3, 1);
                    Kraken.Core.Social.SocialManager.IncrementAchievementProgress(Achievements.ThreeWinningSetsX10, 1);
                    Kraken.Core.Social.SocialManager.IncrementAchievementProgress(Achievements.ThreeWinningSetsX50, 1);

                    break;
            }
        }

        /// <summary>
        /// Unregistering stops Update calls, so the animator no longer advances.
        /// </summary>
        public void Dispose()
        {
            UpdateService.UnRegisterUpdateableObject(this);
        }

        /// <summary>
        /// This does not reset the state, so once complete it keeps returning true.
        /// </summary>
        public bool IsComplete()
        {
            return _CurrentState == AnimState.COMPLETE;
        }

        #endregion
    }
}
