/*
 * Animates a group of matching symbols as a state machine that steps once per frame and registers
 * itself when built. The symbols shake, squash and stretch, jump up with a full spin, and land.
 * The constructor turns each position tuple into a Symbol, starts the symbols wiggling, and fades
 * every reelset's score text and fade sprite out. Update reads only the first symbol to decide
 * when shaking, rising and falling are done. The final step restores Z order and tickle buttons
 * and fades the elements back in; callers poll IsComplete and call Dispose.
 */
using System;
using System.Collections.Generic;
using CS.Core.GameClasses.Objects;
using CS.Core.Global;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Interfaces;
using OpenTK;

namespace CS.Core.GameClasses.Controller
{
    public class SameSymbolAnimator : IUpdateable
    {
        #region Enums

        /// <summary>
        /// States run in declaration order; Update has no case for COMPLETE, so the animator stays
        /// there.
        /// </summary>
        public enum AnimState
        {
            SHAKING,
            SCALING_DOWN,
            SCALING_UP,
            RISING,
            FALLING,
            COMPLETE
        }

        #endregion

        #region Members

        /// <summary>
        /// Element 0 gates several transitions, so at least one position must be supplied.
        /// </summary>
        private readonly List<Symbol> _SymbolsToAnimate;
        private AnimState _CurrentState;
        /// <summary>
        /// Rotation actions started when the symbols rise; the list is only cleared in Dispose.
        /// </summary>
        private List<TAction> _RotateActions;
        /// <summary>
        /// Holds elapsed time in SCALING_DOWN and remaining time in SCALING_UP.
        /// </summary>
        private TimeSpan _TimeToAdvance;

        #endregion

        #region Constructors

        public SameSymbolAnimator(List<Tuple<int, int, int, int>> symbolPositions)
        {
            UpdateService.RegisterUpdateableObject(this);
            _SymbolsToAnimate = new List<Symbol>();
            foreach (Tuple<int, int, int, int> element in symbolPositions)
            {
                // Item1 indexes the reelset, Item2 the reel and Item3 the symbol within
                // GlobalGameElements.
                _SymbolsToAnimate.Add(GlobalGameElements.Reelsets[element.Item1].Reels[element.Item2].Symbols[element.Item3]);
            }

            foreach (Symbol symbol in _SymbolsToAnimate)
            {
                // All symbols get the same wiggle settings, which lets SHAKING check only the
                // first one's count for the whole group.
                symbol.SetWiggleCount(1, 6);
            }
            _CurrentState = AnimState.SHAKING;

            // Make the Score Text and Fake Reelset Backgrounds go translucent to make the end score prominent
            foreach (var reelset in GlobalGameElements.Reelsets)
            {
                // Score text fades from 1 to 0 and the fade sprite from 0.7 to 0 over 0.3 s;
                // FALLING reverses both.
                AnimationController.AddAlphaAction(reelset.ScoreText, 1f, 0, durationInSecs: 0.3f);
                AnimationController.AddAlphaAction(reelset.FadeSprite,  0.7f, 0, durationInSecs: 0.3f);
            }
        }

        #endregion

        #region Private / Protected Methods

        public bool CanUpdate()
        {
            return true;
        }

        public void Update(TimeSpan timeSinceUpdate)
        {
            switch (_CurrentState)
            {
                case AnimState.SHAKING:
                    // A wiggle count below zero is taken to mean the shake has finished.
                    if (_SymbolsToAnimate[0].GetWiggleCount() < 0)
                    {
                        _CurrentState = AnimState.SCALING_DOWN;
                        foreach (Symbol symbol in _SymbolsToAnimate)
                        {
                            // Half the displayed width and the full displayed height give a
                            // bottom-centre origin. A sprite 90 wide at scale 1 gives 45 and
                            // matches; other sizes keep their origin.
                            float width = (symbol.GetSprite().Width * symbol.GetSprite().ScaleX) / 2;
                            float height = symbol.GetSprite().Height * symbol.GetSprite().ScaleY;

                            if (width == DEFAULT_SYMBOL_WIDTH)
                            {
                                symbol.GetSprite().ScaleOrigin = new Vector2(width, height);
                            }
                            _TimeToAdvance = TimeSpan.Zero;
                        }
                    }
                    break;
                case AnimState.SCALING_DOWN:
                    {
                        _TimeToAdvance = _TimeToAdvance + timeSinceUpdate;
                        // ScaleY shrinks linearly from ScaleX: at 0.05 s the fraction is 0.5 and
                        // ScaleY is 0.9 × ScaleX, and at 0.1 s it is 0.8 ×. On the last frame the
                        // fraction can pass 1 slightly, because the time check comes after the
                        // scale is set.
                        float scaleFraction = (float)_TimeToAdvance.TotalSeconds / SCALE_DURATION;
                        foreach (Symbol symbol in _SymbolsToAnimate)
                        {
                            symbol.GetSprite().ScaleY = symbol.GetSprite().ScaleX - 0.2f * symbol.GetSprite().ScaleX * scaleFraction;
                        }

                        if (_TimeToAdvance.TotalSeconds > SCALE_DURATION)
                        {
                            _CurrentState = AnimState.SCALING_UP;
                            // Counting down from 0.1 s makes the same formula restore ScaleY from
                            // 80% back toward ScaleX.
                            _TimeToAdvance = TimeSpan.FromSeconds(SCALE_DURATION);
                        }
                        break;
                    }
                case AnimState.SCALING_UP:
                    {
                        _TimeToAdvance = _TimeToAdvance - timeSinceUpdate;
                        float scaleFraction = (float)_TimeToAdvance.TotalSeconds / SCALE_DURATION;
                        foreach (Symbol symbol in _SymbolsToAnimate)
                        {
                            symbol.GetSprite().ScaleY = symbol.GetSprite().ScaleX - 0.2f * symbol.GetSprite().ScaleX * scaleFraction;
                        }

                        if (_TimeToAdvance < TimeSpan.Zero)
                        {
                            _CurrentState = AnimState.RISING;

                            _RotateActions = new List<TAction>();
                            foreach (Symbol symbol in _SymbolsToAnimate)
                            {
                                // Each symbol aims 100 units up in y and starts a full 2π turn
                                // over 0.3 s; Z is raised so it draws over its neighbours.
                                symbol.TargetLocation = symbol.CurrentLocation - new OpenTK.Vector2(0, 100);
                                _RotateActions.Add(AnimationController.AddRotatingAction(symbol.GetSprite(), 0, (float)Math.PI * 2, 0.3f));
                                symbol.GetSprite().Z = symbol.GetSprite().Z + 1;
                            }
                        }
                        break;
                    }
                case AnimState.RISING:
                    // Only the first symbol's arrival is checked; the others are taken to move in
                    // step.
                    if (_SymbolsToAnimate[0].CurrentLocation == _SymbolsToAnimate[0].TargetLocation)
                    {
                        foreach (Symbol symbol in _SymbolsToAnimate)
                        {
                            // Sends each symbol back down the same 100 units to its starting
                            // height.
                            symbol.TargetLocation = symbol.CurrentLocation + new OpenTK.Vector2(0, 100);
                        }
                        _CurrentState = AnimState.FALLING;
                    }
                    break;
                case AnimState.FALLING:
                    if (_SymbolsToAnimate[0].CurrentLocation == _SymbolsToAnimate[0].TargetLocation)
                    {
                        _CurrentState = AnimState.COMPLETE;
                        foreach (Symbol symbol in _SymbolsToAnimate)
                        {
                            // Undoes the Z raise and re-enables tickling; for sprites wider than
                            // 45 the tickle button is also lifted one Z.
                            symbol.GetSprite().Z = symbol.GetSprite().Z - 1;
                            symbol.EnableTickle("SymbolButton", null);
                            if (symbol.GetSprite().Width > DEFAULT_SYMBOL_WIDTH) symbol.TickleButton.Z++;
                        }

                        foreach (var reelset in GlobalGameElements.Reelsets)
                        {
                            // Reverses the constructor's fade, returning score text to 1 and the
                            // fade sprite to 0.7.
                            AnimationController.AddAlphaAction(reelset.ScoreText, 0, 1f, durationInSecs: 0.3f);
                            AnimationController.AddAlphaAction(reelset.FadeSprite, 0, 0.7f, durationInSecs: 0.3f);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Unregisters from updates and empties both lists.
        /// </summary>
        public void Dispose()
        {
            UpdateService.UnRegisterUpdateableObject(this);

            _SymbolsToAnimate.Clear();
            if (_RotateActions != null) _RotateActions.Clear();
        }

        public bool IsComplete()
        {
            return _CurrentState == AnimState.COMPLETE;
        }

        #endregion

        #region Constants

        /// <summary>
        /// Compared against half the displayed width in SHAKING and against the raw sprite width in
        /// FALLING.
        /// </summary>
        private const float DEFAULT_SYMBOL_WIDTH = 45f;
        private const float SCALE_DURATION = 0.1f;

        #endregion
    }
}
