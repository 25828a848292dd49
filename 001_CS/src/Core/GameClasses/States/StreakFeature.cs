/*
 * Runs a bonus streak round as a state machine that Update advances once per frame. OnEnter starts
 * a transition, locks the main scene's controls and creates the bank text. A crank press
 * (OnSpinPress) bounces the three reel containers up. OnReelsUp and OnReelsWait then drop them and
 * start a spin with the window for _CurrentSpin, and OnReelsDown hands control back to Update once
 * they land. Update lights the symbol on each reel in turn and pays that reel's SpinWins entry
 * when every sprite of a symbol is lit; a fully lit '7' symbol instead plays an end screen and
 * fades back to the in-game state with the total win. OnExit disposes the round's objects, marks
 * the feature played and unloads its asset pack.
 */
using System;
using System.Linq;
using CS.Core.GameClasses.Objects;
using CS.Core.GameClasses.Objects.Map;
using CS.Core.GameClasses.Scenes;
using CS.Stats;
using Kraken.Core;
using Kraken.Core.Audio;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic.States;
using Kraken.Core.GameLogic.States.BuiltIn;
using Kraken.Core.Layout;
using Kraken.Core.Platform.Analytics;
using Kraken.Core.Social;
using Kraken.Core.Debugging;
using OpenTK;

namespace CS.Core.GameClasses.States
{
    /// <summary>
    /// One instance runs one round at a time; OnEnter resets the spin counter and bank, while the
    /// three reel containers stay cached across runs.
    /// </summary>
    public class StreakFeature : GameState
    {
        /// <summary>
        /// Phases handled by Update's switch, listed roughly in the order they run; IDLE and FINISH
        /// do nothing per frame, and in IDLE progress comes only from the crank handler.
        /// </summary>
        public enum AnimState
        {
            IDLE,
            DISPLAYING_TRANSITION,
            SPINNING,
            START_LIGHTING,
            LIGHTING_SYMBOL,
            CHECK_WIN,
            PREWIN,
            SHOW_WIN,
            CHECK_NEXT_REEL,
            END_TRANSITION,
            FINISH
        }

        /// <summary>
        /// Length in seconds of the glow fade, the bank count-up and the fade back to dim; PREWIN
        /// sets a literal 0.3 second timer that SHOW_WIN divides by this value.
        /// </summary>
        private const float COUNTUP_DURATION = 0.3f;
        /// <summary>
        /// Vertical range for the random lift in OnSpinPress; Random.Next excludes its upper bound,
        /// so targets fall between -200 and -81.
        /// </summary>
        private const float MAX_REEL_OFFSET = -80;
        private const float MIN_REEL_OFFSET = -200;
        private const float REEL_GRAVITY = 20f;
        private const float REEL_JUMP_DURATION = 0.1f;
        private const float REEL_RESTITUTION = 0.4f;
        /// <summary>
        /// Number of reels lit per spin, one per reel container; _CurrentReel runs from 0 to 2.
        /// </summary>
        private const int STREAK_REEL_WIDTH = 3;
        private const float WAIT_DURATION = 0.1f;
        /// <summary>
        /// Pause after every sprite of one symbol is lit, before the payout or the end sequence
        /// starts.
        /// </summary>
        private const float WIN_WAIT_DURATION = 0.25f;

        /// <summary>
        /// Shared by all instances; it only picks the random bounce heights.
        /// </summary>
        private static readonly Random _Rng = new Random();
        /// <summary>
        /// Colour of unlit symbols; SetSelectedSymbolSprite and CHECK_WIN treat exactly white as
        /// lit, so any other colour counts as unlit.
        /// </summary>
        private readonly Colour _DimColour = new Colour(0.4f, 0.4f, 0.4f, 1f);
        /// <summary>
        /// _BankToAdd is the win being counted up; _CurrentBank is the running total, updated only
        /// once a count-up completes.
        /// </summary>
        private int _BankToAdd;
        private int _CurrentBank;
        /// <summary>
        /// _CurrentReel indexes both the reel columns of the landed target and SpinWins;
        /// _CurrentSpin indexes FeatGameData.
        /// </summary>
        private int _CurrentReel;
        private int _CurrentSpin;
        private AnimState _CurrentState;
        private EndTransition _EndTransition;
        private FeatureModel _FeatureModel;
        /// <summary>
        /// Reel set the feature belongs to, copied from the feature model; used to credit the win
        /// and mark the feature played.
        /// </summary>
        private int _FeatureReelPosition;
        /// <summary>
        /// _LastSymbolChar and _LastSymbols describe the symbol lit most recently; CHECK_WIN and
        /// PREWIN read them.
        /// </summary>
        private char _LastSymbolChar;
        private Sprite[] _LastSymbols;
        private Container _LeftReelContainer;
        /// <summary>
        /// Glow fade of the latest lit symbol; LIGHTING_SYMBOL polls it and both teardown paths
        /// cancel it.
        /// </summary>
        private TAction _LightingAction;
        private Container _MidReelContainer;
        private Container _RightReelContainer;
        private StreakReelSet _StreakReels;
        private StreakScreen _StreakScreen;
        /// <summary>
        /// Countdown decremented on every Update whatever the state; only PREWIN and SHOW_WIN read
        /// it.
        /// </summary>
        private TimeSpan _TimeTilAdvance;
        private TextPrinter _TotalBankText;
        private TransitionScreen _Transition;

        public StreakFeature()
            : base("StreakFeature")
        {
        }

        /// <summary>
        /// Cancels the glow fade before disposing the screen whose sprite it animates, and clears
        /// each field so a later teardown pass finds nothing left to dispose.
        /// </summary>
        public override void Dispose()
        {
            if (_LightingAction != null)
            {
                _LightingAction.Cancel();
                _LightingAction = null;
            }

            _TotalBankText.DisposeIfNotNull();
            _TotalBankText = null;

            _StreakScreen.DisposeIfNotNull();
            _StreakScreen = null;

            _EndTransition.DisposeIfNotNull();
            _EndTransition = null;

            base.Dispose();
        }

        /// <summary>
        /// Maps a reel result character '1' to '7' to that symbol's plain and glow sprite arrays
        /// and lights the sprite at the given reel; '7' also plays an extra sound and is the symbol
        /// PREWIN treats as the end of the round. Any other character throws.
        /// </summary>
        public void LightUpSymbol(char symbol, int reel)
        {
            switch (symbol)
            {
                case '1':
                    SetSelectedSymbolSprite(_StreakScreen.CherrySprites, _StreakScreen.CherryGlowSprites, reel);
                    break;
                case '2':
                    SetSelectedSymbolSprite(_StreakScreen.OrangeSprites, _StreakScreen.OrangeGlowSprites, reel);
                    break;
                case '3':
                    SetSelectedSymbolSprite(_StreakScreen.PlumSprites, _StreakScreen.PlumGlowSprites, reel);
                    break;
                case '4':
                    SetSelectedSymbolSprite(_StreakScreen.WatermelonSprites, _StreakScreen.WatermelonGlowSprites, reel);
                    break;
                case '5':
                    SetSelectedSymbolSprite(_StreakScreen.StrawberrySprites, _StreakScreen.StrawberryGlowSprites, reel);
                    break;
                case '6':
                    SetSelectedSymbolSprite(_StreakScreen.BellSprites, _StreakScreen.BellGlowSprites, reel);
                    break;
                case '7':
                    SetSelectedSymbolSprite(_StreakScreen.TomatoSprites, _StreakScreen.TomatoGlowSprites, reel);
                    AudioManager.PlayAudio("Streak-Strawberry");
                    break;
                default:
                    throw new Exception("Unknown symbol found - " + symbol);
            }

            // Recorded after the switch, so a thrown exception leaves the previous symbol in
            // place.
            _LastSymbolChar = symbol;
        }

        /// <summary>
        /// Last step of a crank press, fired by the left reel's drop; SPINNING makes Update wait
        /// for the reels to stop.
        /// </summary>
        public void OnReelsDown()
        {
            _StreakScreen.Crank.EnableHandle(false);
            _CurrentState = AnimState.SPINNING;
        }

        /// <summary>
        /// Fired when the left reel's bounce ends; holds the lifted reels for REEL_JUMP_DURATION
        /// before dropping them.
        /// </summary>
        public void OnReelsUp()
        {
            new TimedCallback(TimeSpan.FromSeconds(REEL_JUMP_DURATION), OnReelsWait);
        }

        public void OnReelsWait()
        {
            // Only the left reel's drop carries a callback, so OnReelsDown runs once per press;
            // all three use the same duration and land together.
            AnimationController.AddTranslatableOffsetAction(_LeftReelContainer, _LeftReelContainer.Offset,
                                                            new Vector2(_LeftReelContainer.XOffset, 0),
                                                            REEL_JUMP_DURATION, TAction.AnimType.LINEAR,
                                                            TAction.AnimType.LINEAR, OnReelsDown);
            AnimationController.AddTranslatableOffsetAction(_MidReelContainer, _MidReelContainer.Offset,
                                                            new Vector2(_MidReelContainer.XOffset, 0),
                                                            REEL_JUMP_DURATION, TAction.AnimType.LINEAR,
                                                            TAction.AnimType.LINEAR);
            AnimationController.AddTranslatableOffsetAction(_RightReelContainer, _RightReelContainer.Offset,
                                                            new Vector2(_RightReelContainer.XOffset, 0),
                                                            REEL_JUMP_DURATION, TAction.AnimType.LINEAR,
                                                            TAction.AnimType.LINEAR);

            // The spin starts as the reels drop, using the current spin's result window from the
            // feature model.
            _StreakReels.Spin(_FeatureModel.FeatGameData[_CurrentSpin].Window);
        }

        public void OnSpinPress()
        {
            // Presses outside IDLE are ignored; the handler is also unsubscribed below because the
            // state stays IDLE while the reels are lifted.
            if (_CurrentState != AnimState.IDLE)
                return;

            AudioManager.PlayAudio("Button-Other", -1, 1.0f, 1.0f, false);
            AudioManager.PlayAudio("Streak-SpinStart", -1, 1.0f, 1.0f, false);

            _StreakScreen.Crank.OnCrank -= OnSpinPress;
            // Each reel bounces to its own random height; only the left reel carries on the chain
            // through OnReelsUp.
            AnimationController.AddBouncingOffsetAction(_LeftReelContainer, REEL_GRAVITY, REEL_RESTITUTION, _LeftReelContainer.Offset, new Vector2(_LeftReelContainer.XOffset, _Rng.Next((int)MIN_REEL_OFFSET, (int)MAX_REEL_OFFSET)), TAction.EndBehaviour.STOP, OnReelsUp);
            AnimationController.AddBouncingOffsetAction(_MidReelContainer, REEL_GRAVITY, REEL_RESTITUTION, _MidReelContainer.Offset, new Vector2(_MidReelContainer.XOffset, _Rng.Next((int)MIN_REEL_OFFSET, (int)MAX_REEL_OFFSET)), TAction.EndBehaviour.STOP);
            AnimationController.AddBouncingOffsetAction(_RightReelContainer, REEL_GRAVITY, REEL_RESTITUTION, _RightReelContainer.Offset, new Vector2(_RightReelContainer.XOffset, _Rng.Next((int)MIN_REEL_OFFSET, (int)MAX_REEL_OFFSET)), TAction.EndBehaviour.STOP);
        }

        /// <summary>
        /// Stores the array so CHECK_WIN can test every sprite of this symbol. A sprite that is not
        /// yet white is turned white, its glow is shown and faded from full alpha to zero over
        /// COUNTUP_DURATION, and a placement sound plays.
        /// </summary>
        public void SetSelectedSymbolSprite(Sprite[] sprites, Sprite[] glowingSprites, int reel)
        {
            _LastSymbols = sprites;
            if (sprites[reel].Colour != Colour.White)
            {
                sprites[reel].Colour = Colour.White;
                glowingSprites[reel].Visible = true;
                _LightingAction = AnimationController.AddAlphaAction(glowingSprites[reel], 1f, 0f, durationInSecs: COUNTUP_DURATION);

                Map.PlayAreaSpecificSound("Place");
            }
            else
            {
                _CurrentState = AnimState.CHECK_NEXT_REEL;
            }
        }

        /// <summary>
        /// Moves the state machine at most one phase per call, so a symbol takes several frames
        /// from lighting to payout; base.Update runs after the switch in every state.
        /// </summary>
        public override void Update(TimeSpan timeSinceUpdate)
        {
            _TimeTilAdvance -= timeSinceUpdate;

            switch (_CurrentState)
            {
                case AnimState.DISPLAYING_TRANSITION:
                {
                    // While the transition covers the screen, the feature pack is loaded and the
                    // screen built underneath it, then the overlay continues its fade.
                    if (_Transition.IsHoldingOverlay())
                    {
                        AssetPack.LoadAssetPack("Content/Graphics/StreakFeature.pack", "Streak");
                        _StreakScreen = new StreakScreen {Visible = true};
                        _StreakReels = new StreakReelSet {Visible = true};

                        // Every symbol sprite starts dim (unlit) and every glow hidden; tomato
                        // sprites and their background are also forced visible.
                        foreach (var sprite in _StreakScreen.BellSprites)
                        {
                            sprite.Colour = _DimColour;
                        }

                        foreach (var sprite in _StreakScreen.StrawberrySprites)
                        {
                            sprite.Colour = _DimColour;
                        }

                        foreach (var sprite in _StreakScreen.WatermelonSprites)
                        {
                            sprite.Colour = _DimColour;
                        }

                        foreach (var sprite in _StreakScreen.PlumSprites)
                        {
                            sprite.Colour = _DimColour;
                        }

                        foreach (var sprite in _StreakScreen.OrangeSprites)
                        {
                            sprite.Colour = _DimColour;
                        }

                        foreach (var sprite in _StreakScreen.CherrySprites)
                        {
                            sprite.Colour = _DimColour;
                        }

                        foreach (var sprite in _StreakScreen.TomatoSprites)
                        {
                            sprite.Colour = _DimColour;
                            sprite.Visible = true;
                        }


                        foreach (var sprite in _StreakScreen.BellGlowSprites)
                        {
                            sprite.Visible = false;
                        }

                        foreach (var sprite in _StreakScreen.StrawberryGlowSprites)
                        {
                            sprite.Visible = false;
                        }

                        foreach (var sprite in _StreakScreen.WatermelonGlowSprites)
                        {
                            sprite.Visible = false;
                        }

                        foreach (var sprite in _StreakScreen.PlumGlowSprites)
                        {
                            sprite.Visible = false;
                        }

                        foreach (var sprite in _StreakScreen.OrangeGlowSprites)
                        {
                            sprite.Visible = false;
                        }

                        foreach (var sprite in _StreakScreen.CherryGlowSprites)
                        {
                            sprite.Visible = false;
                        }

                        foreach (var sprite in _StreakScreen.TomatoGlowSprites)
                        {
                            sprite.Visible = false;
                        }

                        _StreakScreen.TomatoBg.Visible = true;
                        foreach (var sprite in _StreakScreen.TomatoSprites)
                        {
                            sprite.Visible = true;
                        }

                        _StreakScreen.EndOfFeatureOn.Visible = false;

                        // Moves the global offset to the feature screen's anchor; OnExit moves it
                        // back to the main screen's anchor.
                        Game.SetGlobalOffset(Anchor.GetAnchorByName("StreakScreenRoot").GetAbsolutePosition());
                        _Transition.ContinueOverlayFade(Anchor.GetAnchorByName("StreakScreenRoot").GetAbsolutePosition());
                    }

                    // Once the transition ends the crank is armed and the first spin can start.
                    if (_Transition.IsComplete())
                    {
                        _StreakScreen.Crank.EnableHandle(true);
                        _StreakScreen.Crank.OnCrank += OnSpinPress;

                        _CurrentState = AnimState.IDLE;

                        //start music here
                        Game.MainSceneInstance.StartMapMusic();

                        _Transition.Dispose();
                        _Transition = null;

                    }

                    break;
                }
                case AnimState.SPINNING:
                {
                    // Lighting starts again from reel 0 for each spin once all reels stop.
                    if (!_StreakReels.IsSpinning())
                    {
                        _CurrentState = AnimState.START_LIGHTING;
                        _CurrentReel = 0;
                    }
                    break;
                }
                case AnimState.START_LIGHTING:
                {
                    // The first character of each reel column in the landed target is taken as
                    // that reel's symbol.
                    var symbols = _StreakReels.GetLastTarget();
                    LightUpSymbol(symbols[_CurrentReel][0], _CurrentReel);

                    _CurrentState = AnimState.LIGHTING_SYMBOL;
                    break;
                }
                case AnimState.LIGHTING_SYMBOL:
                {
                    // Waits for the glow fade started by SetSelectedSymbolSprite.
                    if (_LightingAction.IsComplete)
                    {
                        _CurrentState = AnimState.CHECK_WIN;
                    }
                    break;
                }
                case AnimState.CHECK_WIN:
                {
                    // A win needs every sprite of the symbol just lit to be white, that is, the
                    // symbol lit at every position it has.
                    if (_LastSymbols.All(s => s.Colour == Colour.White))
                    {
                        _CurrentState = AnimState.PREWIN;
                        _TimeTilAdvance = TimeSpan.FromSeconds(WIN_WAIT_DURATION);
                    }
                    else
                    {
                        _CurrentState = AnimState.CHECK_NEXT_REEL;
                    }

                    break;
                }
                case AnimState.PREWIN:
                {
                    if (_TimeTilAdvance < TimeSpan.Zero)
                    {
                        // A completed '7' symbol ends the round instead of paying a per-reel win.
                        if (_LastSymbolChar == '7')
                        {
                            _StreakScreen.EndOfFeatureOn.Visible = true;
                            _EndTransition = new EndTransition(_FeatureModel.TotalFeatureWin, new Vector2(0f, -1080f))
                                {
                                    Visible = true
                                };

                            // The achievement is set only when the total win equals exactly 1000.
                            if (_FeatureModel.TotalFeatureWin == 1000)
                            {
                                SocialManager.SetAchievementProgress(Achievements.StreakThousand, 1);
                            }

                            _CurrentState = AnimState.END_TRANSITION;

                            Game.MainSceneInstance.StopMapMusic();
                            AudioManager.PlayAudio("Streak-SpinEnd", -1, 1.0f, 1.0f, false);
                        }
                        else
                        {
                            _CurrentState = AnimState.SHOW_WIN;

                            // Fades the completed symbol from white back to dim, so its sprites
                            // count as unlit again for later spins.
                            foreach (var sprite in _LastSymbols)
                            {
                                AnimationController.AddColourAction(sprite, Colour.White, _DimColour, COUNTUP_DURATION);
                            }

                            Map.PlayAreaSpecificSound("WinSound");

                            // Win for this reel of this spin, counted up by SHOW_WIN over the 0.3
                            // second timer set next.
                            _BankToAdd = _FeatureModel.FeatGameData[_CurrentSpin].SpinWins[_CurrentReel];
                            _TimeTilAdvance = TimeSpan.FromSeconds(0.3f);
                        }
                    }
                    break;
                }
                case AnimState.SHOW_WIN:
                {
                    // Fraction of the count-up done: with 0.15 s left of 0.3, pct is 0.5, so a
                    // bank of 50 plus a win of 20 shows 60. The clamp keeps pct at 1 once the
                    // timer goes negative.
                    double pct =
                        UsefulThings.Clamp(
                            1 - _TimeTilAdvance.TotalSeconds / COUNTUP_DURATION, 0, 1);

                    _TotalBankText.Text = ((int)(_CurrentBank + pct * _BankToAdd)).ToString();

                    // The exact comparison relies on the clamp yielding 1 once the timer passes
                    // zero; only then is the win added to the bank.
                    if (pct == 1)
                    {
                        _CurrentBank += _BankToAdd;
                        _CurrentState = AnimState.CHECK_NEXT_REEL;
                    }

                    break;
                }
                case AnimState.CHECK_NEXT_REEL:
                {
                    // After the third reel, moves on to the next spin: the crank is rearmed if
                    // spins remain in FeatGameData, otherwise the state becomes FINISH.
                    _CurrentReel++;
                    if (_CurrentReel < STREAK_REEL_WIDTH)
                    {
                        _CurrentState = AnimState.START_LIGHTING;
                    }
                    else
                    {
                        _CurrentSpin++;
                        if (_CurrentSpin < _FeatureModel.FeatGameData.Count)
                        {
                            _CurrentState = AnimState.IDLE;
                            _StreakScreen.Crank.EnableHandle(true);
                            _StreakScreen.Crank.OnCrank += OnSpinPress;
                        }
                        else
                        {
                            _CurrentState = AnimState.FINISH;
                        }
                    }

                    break;
                }
                case AnimState.END_TRANSITION:
                {
                    // When the end screen finishes, fades to the in-game state, credits the total
                    // win to the feature's reel set and score, and restores the controls OnEnter
                    // disabled.
                    if (_EndTransition.IsComplete())
                    {
                        _CurrentState = AnimState.FINISH;

                        SetNextGameState(new Fader(this, Game.GsInGame, TimeSpan.FromMilliseconds(500)));
                        Game.GameModel.AddWinToReelSet(_FeatureReelPosition, _FeatureModel.TotalFeatureWin);
                        Game.GameModel.CalculateTotalPoints();
                        Game.MainSceneInstance.IncreasePoints(_FeatureModel.TotalFeatureWin);
                        Game.MainSceneInstance.UpdateScene();

                        // The ambient controller may be absent; OnEnter disables it only on the
                        // desert map.
                        if (Game.MainSceneInstance.MapInstance.AmbientController != null)
                        {
                            Game.MainSceneInstance.MapInstance.AmbientController.Enabled = true;
                        }

                        Game.MainSceneInstance.EnableButtons(true);
                        Game.ScrollInstance.SetEnabled(true);
                        //Enable popup controller
                        Game.PopupController.ShouldDisplay = true;
                    }
                    break;
                }
                case AnimState.IDLE:
                default:
                    break;
            }
            base.Update(timeSinceUpdate);
        }

        /// <summary>
        /// Starts the round: shows the transition, locks main scene input and gyro, counts the
        /// round toward four achievements, preloads the pack that Update loads later and creates
        /// the bank text at "0".
        /// </summary>
        protected override void OnEnter()
        {
            AnalyticsManager.SetGameState("Streak");

            AssetPack.LoadAssetPack("Content/Graphics/Transition.pack", "StreakTransition");
            AllocationWatcher.SnapShot();

            _Transition = new TransitionScreen();
            _CurrentState = AnimState.DISPLAYING_TRANSITION;

            Game.MainSceneInstance.EnableButtons(false);
            Game.ScrollInstance.SetEnabled(false);

            SocialManager.IncrementAchievementProgress(Achievements.StreakBonus, 1);
            SocialManager.IncrementAchievementProgress(Achievements.StreakBonusX10, 1);
            SocialManager.IncrementAchievementProgress(Achievements.StreakBonusX25, 1);
            SocialManager.IncrementAchievementProgress(Achievements.StreakBonusX50, 1);

            Game.GyroEnabled = false;

            AssetPack.PreLoadAssetPack("Content/Graphics/StreakFeature.pack", "Streak");

            _TotalBankText = new TextPrinter(LayoutOrders.GetZValue("StreakBoxText"), "Graphics/Fonts/JovialFont")
                {
                    Visible = true,
                    TextContainer = Container.GetContainerByName("StreakWinningsTextContainer"),
                    Colour = new Colour(1f, 1f, 0f, 1f),
                    Text = "0",
                    HorizontalAlign = TextPrinter.HorizontalAlignment.CENTER,
                    VerticalAlign = TextPrinter.VerticalAlignment.CENTER
                };

            // Reel containers are looked up once and kept across runs of this instance.
            if (_LeftReelContainer == null)
            {
                _LeftReelContainer = Container.GetContainerByName("StreakReelsReel1");
            }

            if (_MidReelContainer == null)
            {
                _MidReelContainer = Container.GetContainerByName("StreakReelsReel2");
            }

            if (_RightReelContainer == null)
            {
                _RightReelContainer = Container.GetContainerByName("StreakReelsReel3");
            }

            _CurrentBank = _BankToAdd = 0;

            if (Game.MapType == Map.MapType.DESERT)
            {
                Game.MainSceneInstance.MapInstance.AmbientController.Enabled = false;
            }

            // _CurrentReel and _TimeTilAdvance are not reset here; SPINNING and PREWIN set them
            // before they are read.
            _FeatureModel = Game.GameModel.GetFeatureModel();

            _CurrentSpin = 0;
            _FeatureReelPosition = _FeatureModel.ReelSet;
        }

        /// <summary>
        /// Undoes OnEnter and the screen setup: re-enables gyro, cancels the glow fade before
        /// disposing the sprites it animates, disposes every feature object, marks the feature
        /// played, restores the main screen offset and unloads the Streak pack.
        /// </summary>
        protected override void OnExit()
        {
            Game.GyroEnabled = true;

            if (_LightingAction != null)
            {
                _LightingAction.Cancel();
                _LightingAction = null;
            }

            _TotalBankText.DisposeIfNotNull();
            _TotalBankText = null;

            _StreakScreen.DisposeIfNotNull();
            _StreakScreen = null;

            _StreakReels.DisposeIfNotNull();
            _StreakReels = null;

            _EndTransition.DisposeIfNotNull();
            _EndTransition = null;

            _Transition.DisposeIfNotNull();
            _Transition = null;

            Game.GameModel.FeaturePlayed(_FeatureReelPosition);

            Game.SetGlobalOffset(Anchor.GetAnchorByName("C_MainScreenTL").GetAbsolutePosition());

            AssetPack.UnloadAssetPack("Streak");
        }
    }
}
