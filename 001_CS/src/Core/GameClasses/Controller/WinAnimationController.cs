/*
 * Plays queued win animations one at a time from the update loop. AddAnimation only queues an
 * entry; after Enable sets the static active flag, each Update either counts down the current
 * entry, repainting wiggle and spotlight through DoAnimation, or takes the next entry from the
 * queue. Taking an entry awards points and achievements, flashes the matching winplan sprite and
 * plays a win sound whose pitch rises with each win. Once the queue is empty, Update may run the
 * nine-alike animator until it completes, and otherwise clears the active flag.
 */
using System;
using System.Collections.Generic;
using CS.Core.GameClasses.Objects;
using Kraken.Core.Assets;
using Kraken.Core.Graphics;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using Kraken.Core.Platform.Analytics;
using Kraken.Core.Social;
using Kraken.Core.Audio;
using CS.Stats;

namespace CS.Core.GameClasses.Controller
{
    public class WinAnimationController : IUpdateable, System.IDisposable
    {
        /// <summary>
        /// First in, first out: Update always takes index 0, so animations play in the order they
        /// were added.
        /// </summary>
        private readonly List<WinAnimation> _PendingWinAnimations = new List<WinAnimation>();

        /// <summary>
        /// Static, so Enable on any instance activates all of them, and Update clearing it stops
        /// all of them.
        /// </summary>
        private static bool _Active;

        //currently animating reels and winline
        private ReelSet _AnimatedReelset;
        private int _AnimatedWinLine;
        /// <summary>
        /// Starts at the entry's duration and loses each frame's elapsed time; at zero or below,
        /// Update stops the animation.
        /// </summary>
        private TimeSpan _RemainingTime;
        private int _AnimatedSymbol;
        private int _AnimatedWinValue;

        /// <summary>
        /// Counts win sounds since the last ResetWinSoundCount and raises their pitch by 0.1 each:
        /// the third win of a run plays at 1.2.
        /// </summary>
        private int _WinSoundCount = 0;

        private NineAlikeAnimator _NineAlikeAnimator;

        public WinAnimationController()
        {
            // Registration makes the update service call Update every frame; Dispose unregisters
            // so the calls stop.
            UpdateService.RegisterUpdateableObject(this);
            _NineAlikeAnimator = new NineAlikeAnimator();
        }

        public void Dispose()
        {
            UpdateService.UnRegisterUpdateableObject(this);
            if (_NineAlikeAnimator != null)
            {
                _NineAlikeAnimator.Dispose();
                _NineAlikeAnimator = null;
            }

            _PendingWinAnimations.Clear();
        }

        public bool CanUpdate()
        {
            return true;
        }

        /// <summary>
        /// While active, a running animation is always served first. A new entry is started only
        /// when none is running, and the nine-alike check only runs when neither a current nor a
        /// queued entry exists.
        /// </summary>
        public void Update(TimeSpan timeSinceUpdate)
        {
            if (!_Active)
            {
                return;
            }

            if (_AnimatedReelset != null)
            {
                _RemainingTime -= timeSinceUpdate;
                // The frame on which time runs out calls StopAnimation instead of DoAnimation, so
                // the last frame is spent restoring the symbols.
                if (_RemainingTime.TotalMilliseconds <= 0)
                {
                    StopAnimation(_AnimatedReelset, _AnimatedWinLine);
                    // Clearing the reel set lets the next Update take the next queued entry.
                    _AnimatedReelset = null;
                }
                else
                {
                    DoAnimation(_AnimatedReelset, _AnimatedWinLine);
                }
            }
            else
            {
                if (_PendingWinAnimations.Count > 0)
                {
                    var winAnimation = _PendingWinAnimations[0];
                    _PendingWinAnimations.RemoveAt(0);

                    _AnimatedReelset = winAnimation.ReelsetToAnimate;
                    _AnimatedWinLine = winAnimation.Winline;
                    _RemainingTime = winAnimation.RemainingTime;
                    _AnimatedSymbol = winAnimation.Symbol;
                    _AnimatedWinValue = winAnimation.WinValue;

                    // One win counts once toward every win-count achievement tier at the same
                    // time.
                    SocialManager.IncrementAchievementProgress(Achievements.GotAWin, +1);
                    SocialManager.IncrementAchievementProgress(Achievements.Got10Wins, +1);
                    SocialManager.IncrementAchievementProgress(Achievements.Got50Wins, +1);
                    SocialManager.IncrementAchievementProgress(Achievements.Got100Wins, +1);
                    SocialManager.IncrementAchievementProgress(Achievements.Got500Wins, +1);
                    SocialManager.IncrementAchievementProgress(Achievements.Got1000Wins, +1);
                    SocialManager.IncrementAchievementProgress(Achievements.Got5000Wins, +1);
                    SocialManager.IncrementAchievementProgress(Achievements.Got10000Wins, +1);

                    // Points are added when the animation starts, not when it ends.
                    Game.MainSceneInstance.IncreasePoints(_AnimatedWinValue);

                    // The symbol id picks which winplan sprite flashes, for the whole remaining
                    // duration of the animation. An id outside 1 to 9 gets no flash and no symbol
                    // achievement, but still gives points and plays the sound.
                    switch (_AnimatedSymbol)
                    {
                        case 1: //Cherry
                            AnimationController.AddAlphaAction(Game.MainSceneInstance.WinplanCherries.GetSprite(), 1.0f, (float)_RemainingTime.TotalSeconds, 0.05f, 0.0f, 1.0f, FlashingColourAction.FlashingType.REGULAR, null, default(TAction.EndBehaviour));
                            SocialManager.IncrementAchievementProgress(Achievements.CherryWin, +1);
                            break;
                        case 2: //Orange
                            AnimationController.AddAlphaAction(Game.MainSceneInstance.WinplanOrange.GetSprite(), 1.0f, (float)_RemainingTime.TotalSeconds, 0.05f, 0.0f, 1.0f, FlashingColourAction.FlashingType.REGULAR, null, default(TAction.EndBehaviour));
                            SocialManager.IncrementAchievementProgress(Achievements.OrangeWin, +1);
                            break;
                        case 3: //Lemon
                            AnimationController.AddAlphaAction(Game.MainSceneInstance.WinplanLemon.GetSprite(), 1.0f, (float)_RemainingTime.TotalSeconds, 0.05f, 0.0f, 1.0f, FlashingColourAction.FlashingType.REGULAR, null, default(TAction.EndBehaviour));
                            SocialManager.IncrementAchievementProgress(Achievements.LemonWin, +1);
                            break;
                        case 4: //Plum
                            AnimationController.AddAlphaAction(Game.MainSceneInstance.WinplanPlum.GetSprite(), 1.0f, (float)_RemainingTime.TotalSeconds, 0.05f, 0.0f, 1.0f, FlashingColourAction.FlashingType.REGULAR, null, default(TAction.EndBehaviour));
                            SocialManager.IncrementAchievementProgress(Achievements.PlumWin, +1);
                            break;
                        case 5: //Strawberry
                            AnimationController.AddAlphaAction(Game.MainSceneInstance.WinplanStrawberry.GetSprite(), 1.0f, (float)_RemainingTime.TotalSeconds, 0.05f, 0.0f, 1.0f, FlashingColourAction.FlashingType.REGULAR, null, default(TAction.EndBehaviour));
                            SocialManager.IncrementAchievementProgress(Achievements.StrawberryWin, +1);
                            break;
                        case 7: //Star
                            AnimationController.AddAlphaAction(Game.MainSceneInstance.WinplanStar.GetSprite(), 1.0f, (float)_RemainingTime.TotalSeconds, 0.05f, 0.0f, 1.0f, FlashingColourAction.FlashingType.REGULAR, null, default(TAction.EndBehaviour));
                            SocialManager.IncrementAchievementProgress(Achievements.StarWin, +1);
                            break;
                        case 6: //Melon
                            AnimationController.AddAlphaAction(Game.MainSceneInstance.WinplanMelon.GetSprite(), 1.0f, (float)_RemainingTime.TotalSeconds, 0.05f, 0.0f, 1.0f, FlashingColourAction.FlashingType.REGULAR, null, default(TAction.EndBehaviour));
                            SocialManager.IncrementAchievementProgress(Achievements.MelonWin, +1);
                            break;
                        case 8: //Seven
                            AnimationController.AddAlphaAction(Game.MainSceneInstance.WinplanSeven.GetSprite(), 1.0f, (float)_RemainingTime.TotalSeconds, 0.05f, 0.0f, 1.0f, FlashingColourAction.FlashingType.REGULAR, null, default(TAction.EndBehaviour));
                            SocialManager.IncrementAchievementProgress(Achievements.SevenWin, +1);
                            break;
                        case 9: //Bell
                            AnimationController.AddAlphaAction(Game.MainSceneInstance.WinplanBell.GetSprite(), 1.0f, (float)_RemainingTime.TotalSeconds, 0.05f, 0.0f, 1.0f, FlashingColourAction.FlashingType.REGULAR, null, default(TAction.EndBehaviour));
                            SocialManager.IncrementAchievementProgress(Achievements.BellWin, +1);
                            break;
                    }

                    // Pitch is 1 + 0.1 × count, so the first win plays at 1.0 and the fifth at
                    // 1.4; volume stays at 0.7.
                    Objects.Map.Map.PlayAreaSpecificSound("WinSound", 1f + 0.1f * _WinSoundCount, 0.7f, false);
                    _WinSoundCount++;
                    // Returning here defers the nine-alike check and deactivation until a later
                    // frame finds nothing current or queued.
                    return;
                }               

                // Keeps the controller active while a nine-alike result is showing and its
                // animator has not completed, unless a feature was detected.
                if (Game.GameModel.CheckNineAlike() && !_NineAlikeAnimator.IsComplete() && !Game.GameModel.FeatureDetected())
                {
                    // The animator is started only once; later frames just return and wait for it
                    // to complete.
                    if (!_NineAlikeAnimator.HasStarted())
                    {
                        AnalyticsManager.LogEvent("Win-9Alike");
                        _NineAlikeAnimator.StartAnimating(Core.Global.GlobalGameElements.Reelsets[Game.GameModel.GetLastReelIndex()], Game.GameModel.GetLastReelIndex());
                    }

                    return;
                }

                // Nothing left to show, so updates do nothing until Enable is called again.
                _Active = false;
            }
        }

        /// <summary>
        /// Only queues the entry; nothing plays until the controller is active.
        /// </summary>
        public void AddAnimation(ReelSet reelSet, int winline, TimeSpan duration, int symbol, int winValue)
        {
            _PendingWinAnimations.Add(new WinAnimation(reelSet, winline, duration, symbol, winValue));
        }

        /// <summary>
        /// Drops queued entries only; an animation already running still plays to the end.
        /// </summary>
        public void ClearPending()
        {
            _PendingWinAnimations.Clear();
        }

        public void Enable()
        {
            _Active = true;
        }

        public bool IsActive()
        {
            return _Active;
        }

        /// <summary>
        /// True while an entry is running or queued; it ignores the active flag and the nine-alike
        /// animator.
        /// </summary>
        public bool IsAnimating()
        {
            return (_AnimatedReelset != null) || (_PendingWinAnimations.Count > 0);
        }

        public void ResetWinSoundCount()
        {
            _WinSoundCount = 0;
        }

        /// <summary>
        /// Runs every frame of an animation and walks all 4 reel sets, 3 reels each and 3 symbols
        /// per reel. A winline holds one row index per reel. Winning symbols turn white and wiggle,
        /// while other symbols on reel sets that are not Full are dimmed to 0.6 grey.
        /// </summary>
        private void DoAnimation(ReelSet reelSet, int winline)
        {
            var spotLightColour = new Colour(0.6f, 0.6f, 0.6f, 1.0f);

            var winlineSlots = GameModel.Winlines[winline];
            for (int j = 0; j < 4; j++) //reelset j
            {
                ReelSet currentReelset = Core.Global.GlobalGameElements.Reelsets[j];
                for (int k = 0; k < 3; k++) //reel k
                {
                    for (int l = 0; l < 3; l++) //symbol l
                    {
                        var isWinPart = false;
                        // A slot wins only on the animated reel set, and only when row l is the
                        // winline's row for reel k. For example, winline slots {0,1,2} mark row 0
                        // of reel 0, row 1 of reel 1 and row 2 of reel 2.
                        if ((currentReelset == reelSet) && winlineSlots[k] == l)
                        {
                            isWinPart = true;
                            // The wiggle is set only when its count is near zero, so a wiggle
                            // already running is not restarted every frame.
                            if (reelSet.Reels[k].Symbols[winlineSlots[k]].GetWiggleCount() < 0.001f) //6 wiggles/sec
                            {
                                reelSet.Reels[k].Symbols[winlineSlots[k]].SetWiggleCount(1.0f, 6.0f);
                            }
                        }
                        if (!isWinPart && currentReelset.Reels[k].Symbols[l] != null) //non-winning part
                        {
                            // Symbols on Full reel sets keep their colour and are not dimmed.
                            if (!currentReelset.Full)
                            {
                                currentReelset.Reels[k].Symbols[l].GetSprite().Colour = spotLightColour; //set colour to spotLightColour 
                            }
                        }
                        if (isWinPart && currentReelset.Reels[k].Symbols[l] != null)
                        {
                            currentReelset.Reels[k].Symbols[l].GetSprite().Colour = Colour.White;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops the wiggle on the three winline symbols. If more entries are queued, the dimming
        /// stays for the next animation to repaint; otherwise every symbol on all four reel sets
        /// goes back to white.
        /// </summary>
        private void StopAnimation(ReelSet reelSet, int winline)
        {
            var winlineSlots = GameModel.Winlines[winline];
            for (int k = 0; k < 3; k++) //reel k
            {
                reelSet.Reels[k].Symbols[winlineSlots[k]].SetWiggleCount(0.0f, 6.0f);
            }

            if (_PendingWinAnimations.Count > 0)
            {
                return;
            }

            for (int j = 0; j < 4; j++) //reelset j
            {
                ReelSet currentReelset = Core.Global.GlobalGameElements.Reelsets[j];
                for (int k = 0; k < 3; k++) //reel k
                {
                    for (int l = 0; l < 3; l++) //symbol l
                    {
                        Symbol symbol = currentReelset.Reels[k].Symbols[l];
                        if (symbol != null)
                        {
                            symbol.GetSprite().Colour = Colour.White;
                        }
                    }
                }
            }
        }
    }
}
