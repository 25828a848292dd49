/*
 * Plays the nine-alike bonus on one reelset as a state machine that steps once per frame. The
 * surrounding symbols fly one at a time into the middle symbol (reel 1, symbol 1), and it wiggles
 * faster with each arrival. It then shakes, is swapped for a supersize texture, and is scaled out
 * and back in. Last, a message is shown and points and achievements are awarded. StartAnimating
 * sets up the traversal and Update advances it; callers poll HasStarted and IsComplete, and
 * IsComplete resets to IDLE so the instance can run again. In turbo mode StartAnimating jumps
 * straight to awarding points.
 */
using System;
using System.Collections.Generic;
using CS.Core.GameClasses.Objects;
using CS.Core.Global;
using CS.Stats;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Language;

namespace CS.Core.GameClasses.Controller
{
    public class NineAlikeAnimator : IUpdateable
    {

        #region Enums

        /// <summary>
        /// Update has no case for IDLE or COMPLETE, so the animator waits in them until
        /// StartAnimating or IsComplete changes the state.
        /// </summary>
        public enum AnimState
        {
            IDLE,
            MOVING_SYMBOL,
            CHECKING_SYMBOLS,
            SHAKING,
            SCALING_SYMBOL_OUT,
            SCALING_SYMBOL_IN,
            PRE_MESSAGE,
            DISPLAYING_MESSAGE,
            AWARDING_POINTS,
            COMPLETE
        }

        #endregion

        #region Members

        /// <summary>
        /// True while the traversal moves forward along reels and then down symbols; false for the
        /// return pass.
        /// </summary>
        private bool _Ascending;
        /// <summary>
        /// Reel index of the symbol now travelling to the middle.
        /// </summary>
        private int _CurrentReel;
        private AnimState _CurrentState;
        private int _CurrentSymbol;
        /// <summary>
        /// Passed to AddNineAlikePoints; stored in turbo mode too, where it is the only thing set.
        /// </summary>
        private int _ReelId;
        private ReelSet _ReelsetToAnimate;
        private TAction _ScalingAction;
        /// <summary>
        /// Count of symbols that have reached the middle; it sets the middle symbol's wiggle speed.
        /// </summary>
        private int _SymbolsMoved;
        private TimeSpan _TimeToAdvance = TimeSpan.Zero;

        #endregion

        #region Constructors

        public NineAlikeAnimator()
        {
            UpdateService.RegisterUpdateableObject(this);
        }

        #endregion

        #region Private / Protected Methods

        public bool CanUpdate()
        {
            return true;
        }

        public void Update(TimeSpan timeSinceUpdate)
        {
            // The countdown drops in every state, so only states that reset it right before
            // waiting (SHAKING, PRE_MESSAGE) depend on its value.
            _TimeToAdvance = _TimeToAdvance - timeSinceUpdate;

            Symbol symbol;
            switch (_CurrentState)
            {
                case AnimState.MOVING_SYMBOL:
                    // Arrival is detected by exact equality of CurrentLocation and TargetLocation;
                    // this state only waits for it.
                    symbol = _ReelsetToAnimate.Reels[_CurrentReel].Symbols[_CurrentSymbol];
                    if (symbol.CurrentLocation == symbol.TargetLocation)
                    {
                        // The arrived symbol is hidden, so it looks absorbed into the middle
                        // symbol.
                        _ReelsetToAnimate.Reels[_CurrentReel].Symbols[_CurrentSymbol].GetSprite().Visible = false;

                        //switch to descending order when we reach the last symbol.
                        if (_Ascending && _CurrentReel + 1 >= _ReelsetToAnimate.Reels.Length && _CurrentSymbol + 1 >= _ReelsetToAnimate.Reels[_CurrentReel].Symbols.Length)
                        {
                            // This flips only after the symbol at the last reel's last index
                            // arrives, so that corner is visited once before the return pass.
                            _Ascending = false;
                        }

                        _SymbolsMoved++;

                        // After 4 arrivals progress is 0.5 and the second wiggle value is 8.5;
                        // after 8 arrivals it is 11, the same value SHAKING then uses.
                        float progress = (float) _SymbolsMoved / 8f;
                        _ReelsetToAnimate.Reels[1].Symbols[1].SetWiggleCount(1.02f, 6 + (progress * 5));
                        _CurrentState = AnimState.CHECKING_SYMBOLS;

                        AudioManager.PlayAudio("Pop", -1, 1, 1);
                    }
                    break;
                case AnimState.CHECKING_SYMBOLS:
                    // With three reels of three symbols and a start at (1,0), the order is (1,0),
                    // (2,0), (2,1), (2,2) ascending, then (1,2), (0,2), (0,1), (0,0) descending:
                    // eight symbols, every one except the middle. When neither index can decrease,
                    // moving becomes false.
                    bool moving = true;
                    if (_Ascending)
                    {
                        // Ascending steps along the reels at the current symbol index first, and
                        // steps down the symbols only on the last reel.
                        if (_CurrentReel + 1 < _ReelsetToAnimate.Reels.Length)
                        {
                            _CurrentReel = _CurrentReel + 1;
                        }
                        else
                        {
                            _CurrentSymbol = _CurrentSymbol + 1;
                        }
                    }
                    else
                    {
                        if ((_CurrentReel - 1) >= 0)
                        {
                            _CurrentReel = _CurrentReel - 1;
                        }
                        else if ((_CurrentSymbol - 1) >= 0)
                        {
                            _CurrentSymbol = _CurrentSymbol - 1;
                        }
                        else
                        {
                            moving = false;
                        }
                    }
                    if (moving)
                    {
                        // The next symbol is sent to the middle symbol's position, and
                        // MOVING_SYMBOL waits for it to arrive.
                        _ReelsetToAnimate.Reels[_CurrentReel].Symbols[_CurrentSymbol].TargetLocation = _ReelsetToAnimate.Reels[1].Symbols[1].CurrentLocation;
                        _ReelsetToAnimate.Reels[_CurrentReel].Symbols[_CurrentSymbol].DisableTickle();

                        _CurrentState = AnimState.MOVING_SYMBOL;
                    }
                    else
                    {
                        // Once the traversal ends, the middle symbol shakes hard for one second
                        // before the supersize swap.
                        _TimeToAdvance = TimeSpan.FromSeconds(1);
                        _CurrentState = AnimState.SHAKING;

                        _ReelsetToAnimate.Reels[1].Symbols[1].SetWiggleCount(5, 11);
                    }
                    break;
                case AnimState.SHAKING:
                    if (_TimeToAdvance < TimeSpan.Zero)
                    {
                        Sprite sprite = _ReelsetToAnimate.Reels[1].Symbols[1].GetSprite();
                        sprite.Texture = TextureManager.GetTexture(GetSupersizeAssetName(_ReelsetToAnimate.Reels[1].Symbols[1].Type), true);
                        sprite.Scale = 0.31f;
                        // Setting CurrentLocation and TargetLocation together places the symbol at
                        // once, with no travel, at a fixed x for its reelset id and y 561.
                        _ReelsetToAnimate.Reels[1].Symbols[1].TargetLocation = _ReelsetToAnimate.Reels[1].Symbols[1].CurrentLocation = new OpenTK.Vector2(GetSupersizePosX(_ReelsetToAnimate.Id), 561);
                        // The scale origin is centred so the symbol grows outward from its middle.
                        sprite.ScaleOrigin = new OpenTK.Vector2(sprite.Width / 2, sprite.Height / 2);
                        _CurrentState = AnimState.SCALING_SYMBOL_OUT;
                        // Scales from 0.31 to 1.2 over 0.5 s, overshooting the normal size;
                        // SCALING_SYMBOL_IN settles it back to 1.
                        _ScalingAction = AnimationController.AddScalingAction(_ReelsetToAnimate.Reels[1].Symbols[1].GetSprite(), OpenTK.Vector2.One * 0.31f, OpenTK.Vector2.One * 1.2f, 0.5f, TAction.AnimType.LINEAR, TAction.AnimType.LINEAR);
                        _ReelsetToAnimate.Reels[1].Symbols[1].SetWiggleCount(0, 6);

                        AudioManager.PlayAudio("Multiplier-End");
                    }
                    break;
                case AnimState.SCALING_SYMBOL_OUT:
                    if (_ScalingAction.IsComplete)
                    {
                        // Settles from the 1.2 overshoot to normal size over 0.33 s.
                        _ScalingAction = AnimationController.AddScalingAction(_ReelsetToAnimate.Reels[1].Symbols[1].GetSprite(), OpenTK.Vector2.One * 1.2f, OpenTK.Vector2.One, SCALING_IN_DURATION);
                        _CurrentState = AnimState.SCALING_SYMBOL_IN;
                    }
                    break;
                case AnimState.SCALING_SYMBOL_IN:
                    if (_ScalingAction.IsComplete)
                    {
                        // Next comes a half-second pause, and the Z raised in StartAnimating is
                        // lowered again.
                        _CurrentState = AnimState.PRE_MESSAGE;
                        _TimeToAdvance = TimeSpan.FromSeconds(WAIT_DURATION);
                        _ScalingAction = null;

                        //Shouldn't be drawn over other things now that its finished
                        _ReelsetToAnimate.Reels[1].Symbols[1].GetSprite().Z = _ReelsetToAnimate.Reels[1].Symbols[1].GetSprite().Z - 1;
                    }
                    break;
                case AnimState.PRE_MESSAGE:
                    if (_TimeToAdvance < TimeSpan.Zero)
                    {
                        // Shows two localized lines and re-enables the scrolling that
                        // StartAnimating disabled, then moves to awarding points.
                        Game.MainSceneInstance.TextBox.SetText(new System.Collections.Generic.List<string> { LanguageManager.GetString("TextBox_Nine_alike_bonus_200_pts"), LanguageManager.GetString("TextBox_Place_the_reel") }, Colour.White, false);
                        Game.ScrollInstance.SetEnabled(true);
                        _CurrentState = AnimState.AWARDING_POINTS;
                    }
                    break;
                case AnimState.AWARDING_POINTS:
                    // This state lasts one frame: it awards points, increments the achievements
                    // and completes. Turbo mode enters it directly without storing a reelset.
                    Game.GameModel.AddNineAlikePoints(_ReelId);

                    Kraken.Core.Social.SocialManager.IncrementAchievementProgress(Achievements.NineAlike, 1);
                    Kraken.Core.Social.SocialManager.IncrementAchievementProgress(Achievements.NineAlikeX5, 1);
                    Kraken.Core.Social.SocialManager.IncrementAchievementProgress(Achievements.NineAlikeX10, 1);

                    // centre the rotation origin of the middle symbol
                    if (!Game.TurboActive)
                    {
                        // In turbo mode _ReelsetToAnimate is not assigned by StartAnimating, so
                        // this sprite access is skipped.
                        var sprite = _ReelsetToAnimate.Reels[1].Symbols[1].GetSprite();
                        sprite.RotationOrigin = new OpenTK.Vector2(sprite.Width/2, sprite.Height/2);
                    }

                    _CurrentState = AnimState.COMPLETE;
                    break;
            }
        }

        /// <summary>
        /// Unregisters from per-frame updates and drops the reference to the scaling action.
        /// </summary>
        public void Dispose()
        {
            UpdateService.UnRegisterUpdateableObject(this);

            _ScalingAction = null;
        }

        /// <summary>
        /// Maps a symbol type to its supersize texture path; any type not listed falls back to the
        /// cherries image.
        /// </summary>
        public string GetSupersizeAssetName(Symbols symbol)
        {
            switch (symbol)
            {
                case Symbols.BELL:
                    return SYMBOL_ROOT + "SupersizeBell.png";
                case Symbols.BLUE_SEVEN:
                    return SYMBOL_ROOT + "SupersizeSeven.png";
                case Symbols.CHERRIES:
                    return SYMBOL_ROOT + "SupersizeCherries.png";
                case Symbols.LEMON:
                    return SYMBOL_ROOT + "SupersizeLemon.png";
                case Symbols.MELON:
                    return SYMBOL_ROOT + "SupersizeMelon.png";
                case Symbols.ORANGE:
                    return SYMBOL_ROOT + "SupersizeOrange.png";
                case Symbols.PLUM:
                    return SYMBOL_ROOT + "SupersizePlum.png";
                case Symbols.RED_STAR:
                    return SYMBOL_ROOT + "SupersizeStar.png";
                case Symbols.STRAWBERRY:
                    return SYMBOL_ROOT + "SupersizeStrawberry.png";
                default:
                    return SYMBOL_ROOT + "SupersizeCherries.png";
            }
        }

        /// <summary>
        /// Gives the supersize symbol's x position for reelset ids 0 to 3; any other id gets 96,
        /// the same as reelset 0.
        /// </summary>
        public int GetSupersizePosX(int id)
        {
            switch (id)
            {
                case 0:
                    return 96;
                case 1:
                    return 571;
                case 2:
                    return 1040;
                case 3:
                    return 1514;
            }
            return 96;
        }

        /// <summary>
        /// True from StartAnimating until IsComplete resets the state to IDLE.
        /// </summary>
        public bool HasStarted()
        {
            return _CurrentState != AnimState.IDLE;
        }

        /// <summary>
        /// Returns true only once per run: it sees COMPLETE and resets to IDLE, so a second call
        /// returns false and HasStarted becomes false.
        /// </summary>
        public bool IsComplete()
        {
            if (_CurrentState == AnimState.COMPLETE)
            {
                _CurrentState = AnimState.IDLE;
                return true;
            }
            return false;
        }

        public void StartAnimating(ReelSet reelset, int reelId)
        {
            // Turbo mode skips every visual step. _ReelsetToAnimate keeps its earlier value, which
            // is null before any normal run, and scrolling is left enabled.
            if (Game.TurboActive)
            {
                _CurrentState = AnimState.AWARDING_POINTS;
                _ReelId = reelId;
                return;
            }
            _ReelsetToAnimate = reelset;
            _ReelId = reelId;
            _ReelsetToAnimate.Reels[1].Symbols[1].SetWiggleCount(7, 8);        //Start wiggling
            _ReelsetToAnimate.Reels[1].Symbols[1].GetSprite().Z = _ReelsetToAnimate.Reels[1].Symbols[1].GetSprite().Z + 1;  //Bring to front when doing anim
            _TimeToAdvance = TimeSpan.FromSeconds(MOVING_DURATION);
            _Ascending = true;
            // The traversal starts at symbol 0 of reel 1; this sets up the first move, and
            // CHECKING_SYMBOLS picks each later one.
            _CurrentReel = 1;
            _CurrentSymbol = 0;
            _SymbolsMoved = 0;
            _ReelsetToAnimate.Reels[_CurrentReel].Symbols[_CurrentSymbol].DisableTickle();
            _ReelsetToAnimate.Reels[_CurrentReel].Symbols[_CurrentSymbol].TargetLocation = _ReelsetToAnimate.Reels[1].Symbols[1].CurrentLocation;
            _CurrentState = AnimState.MOVING_SYMBOL;

            // Disable scrolling of the text box
            Game.ScrollInstance.SetEnabled(false);
        }

        #endregion

        #region Constants

        private const float MIN_WIGGLE_SPEED = 6;
        private const float MOVING_DURATION = 1;
        private const int NUM_MOVING_SYMBOLS = 8;
        private const float SCALING_IN_DURATION = 0.33f;
        private const float SCALING_OUT_DURATION = 0.5f;
        private const string SYMBOL_ROOT = "Graphics/GameWide/Symbols/SupersizeSymbols/";
        private const float WAIT_DURATION = 0.5f;
        private const float WIGGLE_SPEED_INCREASE = 5;

        #endregion
    }
}
