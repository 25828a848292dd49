/*
 * Plays the end-of-round animation as a timed state machine driven by Update. A watermelon flies
 * up toward the main splat while it grows. It bursts into splats and melon pieces, then the
 * earned-score text fades in and is held. Finally the view jumps to a given canvas position and
 * everything fades out. Positions are stored relative to the canvas and shifted by the current
 * canvas offset, and later by the end position. The owner polls IsComplete to know when the
 * sequence has finished.
 */
using CS.Core.GameClasses.Objects;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using System;
using OpenTK;

namespace CS.Core.GameClasses.Scenes
{
    public class EndTransition : Scene
    {
        /// <summary>
        /// The states run strictly in the listed order. Each state only moves to the next one.
        /// </summary>
        private enum AnimState
        {
            MELON_FLYING = 0,
            EXPANDING_SPLAT = 1,
            HOLDING_FINAL_SCORE = 2,
            FADING_MELON = 3,
            COMPLETE = 4
        }

        public Sprite FadeSprite;
        public Sprite MainSplat;
        public Sprite SplatOne;

        public Sprite SplatTwo;
        public readonly TextPrinter ScoreText;
        public Sprite Watermelon;
        /// <summary>
        /// Vertical speed in units per second. It starts negative and is pushed toward positive by
        /// MELON_FLY_DECEL.
        /// </summary>
        private float _CurrentMelonVelocity;
        /// <summary>
        /// Starts at MELON_FLYING and becomes COMPLETE only through FADING_MELON.
        /// </summary>
        private AnimState _CurrentState;

        /// <summary>
        /// The canvas position the view is moved to before the fade-out. It also becomes the new
        /// base for every position.
        /// </summary>
        private readonly Vector2 _EndCanvasPosition;

        /// <summary>
        /// These layout positions are relative to the canvas. The constructor adds the canvas
        /// offset to them, and the hold state later adds _EndCanvasPosition instead.
        /// </summary>
        private readonly Vector2 _MainSplatPosition = new Vector2(787f, 18f);
        private readonly Vector2 _ScorePosition = new Vector2(235f, 440f);
        private readonly Vector2 _SplatOnePosition = new Vector2(236f, -116f);
        private readonly Vector2 _SplatTwoPosition = new Vector2(220f, 659f);
        private readonly Vector2 _StartMelonPosition = new Vector2(960f, 1480f);

        /// <summary>
        /// Time spent in the current state. It is reset to zero on some transitions, which drops
        /// any leftover from the frame that crossed the threshold.
        /// </summary>
        private TimeSpan _TimeToAdvance;

        private const float BG_FADE_DURATION = 1f;

        /// <summary>
        /// Over the 1 second flight, speed goes from -5000 to +3000. The net move is about -5000 +
        /// 8000/2 = -1000 units, and the peak comes near 0.625 s.
        /// </summary>
        private const float MELON_FLY_DECEL = 8000f;
        private const float MELON_FLY_DURATION = 1f;
        private const float MELON_START_VELOCITY = -5000f;
        private const float SPLAT_FADE_DURATION = 0.3f;

        private const float TEXT_HOLD_DURATION = 3f;
        private const float WATERMELON_MAX_SCALE = 1.7f;
        /// <summary>
        /// The melon grows from 0.3 to 0.3 + 1.7 = 2.0 across the flight.
        /// </summary>
        private const float WATERMELON_SCALE = 0.3f;

        public EndTransition(int score, Vector2 endCanvasPosition) : base("EndTransition")
        {
            Watermelon = GetSpriteFromScene("Watermelon");
            Watermelon.Scale = WATERMELON_SCALE;
            Watermelon.Position = _StartMelonPosition;

            FadeSprite = GetSpriteFromScene("TransitionFade");
            MainSplat = GetSpriteFromScene("MainSplat");
            SplatOne = GetSpriteFromScene("SplatOne");
            SplatTwo = GetSpriteFromScene("SplatTwo");
            ScoreText = GetTextPrinterFromScene("FinalScoreText");

            ScoreText.Text = string.Format(LanguageManager.GetString("EarnedText"), score);

            // The shift between the current canvas and the root screen. It is added to each layout
            // position so the animation appears on the visible canvas.
            Vector2 offset = GraphicsManager.GetWindow(0).GetCanvasOffset() - Game.RootScreenOffset;
            // A readonly field may still be changed here in the constructor. The flight code later
            // reads this shifted start.
            _StartMelonPosition += offset;

            ScoreText.Position = _ScorePosition + offset;
            // Unlike the other sprites, the fade sprite adds the root offset back, so it sits at
            // the canvas offset itself. It is sized to the full map background.
            FadeSprite.Position = offset + Game.RootScreenOffset;
            FadeSprite.Size = Game.MainSceneInstance.MapBackground.GetSize(true);

            Watermelon.Position = _StartMelonPosition;
            MainSplat.Position = _MainSplatPosition + offset;
            SplatOne.Position = _SplatOnePosition + offset;
            SplatTwo.Position = _SplatTwoPosition + offset;

            _EndCanvasPosition = endCanvasPosition;

            _CurrentMelonVelocity = MELON_START_VELOCITY;
            _CurrentState = AnimState.MELON_FLYING;

            // Fades the backdrop in over BG_FADE_DURATION, running alongside the flight.
            AnimationController.AddAlphaAction(FadeSprite, 0, 1, BG_FADE_DURATION, TAction.AnimType.LINEAR);

            _TimeToAdvance = TimeSpan.Zero;
        }

        /// <summary>
        /// ScoreText is readonly and cannot be cleared here. The other sprites are cleared before
        /// the base scene is disposed.
        /// </summary>
        public override void Dispose()
        {
            MainSplat = null;
            SplatOne = null;
            SplatTwo = null;
            Watermelon = null;
            FadeSprite = null;

            base.Dispose();
        }

        /// <summary>
        /// The owner polls this to learn that the fade-out has finished.
        /// </summary>
        public bool IsComplete()
        {
            return _CurrentState == AnimState.COMPLETE;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            _TimeToAdvance += timeSinceLastUpdate;

            switch (_CurrentState)
            {
                case AnimState.MELON_FLYING:
                    // Progress through the flight from 0 to 1, capped so scale and X stop at their
                    // end values.
                    float percentDone = Math.Min((float) (_TimeToAdvance.TotalSeconds/MELON_FLY_DURATION), 1f);

                    Watermelon.Scale = WATERMELON_SCALE + percentDone*WATERMELON_MAX_SCALE;

                    // Speed and height are stepped per frame, so the final height depends slightly
                    // on frame timing. X and scale follow elapsed time.
                    _CurrentMelonVelocity += (float) (MELON_FLY_DECEL*timeSinceLastUpdate.TotalSeconds);
                    Watermelon.Y += _CurrentMelonVelocity*(float) timeSinceLastUpdate.TotalSeconds;

                    // Moves X in a straight line from the start toward the main splat's centre,
                    // arriving when progress reaches 1.
                    float xDistance = MainSplat.GetCenterPosition().X - _StartMelonPosition.X;
                    Watermelon.X = _StartMelonPosition.X + xDistance*percentDone;

                    if (percentDone >= 1f)
                    {
                        // The melon hits: the two side splats fade in, the main splat appears at
                        // once, and the melon is hidden.
                        AudioManager.PlayAudio("Streak-Splat");

                        _CurrentState = AnimState.EXPANDING_SPLAT;
                        AnimationController.AddAlphaAction(SplatOne, 0, 1, SPLAT_FADE_DURATION, TAction.AnimType.LINEAR);
                        AnimationController.AddAlphaAction(SplatTwo, 0, 1, SPLAT_FADE_DURATION, TAction.AnimType.LINEAR);

                        WindowInstance window = GraphicsManager.GetWindow(0);
                        // Ten melon pieces are created at the splat centre, bounded by the
                        // window's current canvas rectangle. No reference to them is kept here.
                        for (int i = 0; i < 10; ++i)
                        {
                            new MelonPiece(MainSplat.GetCenterPosition(),
                                new Rect(window.GetCanvasOffset(), new Vector2(window.GetWidth(), window.GetHeight())));
                        }

                        MainSplat.Alpha = 1;
                        Watermelon.Visible = false;

                        _TimeToAdvance = TimeSpan.Zero;
                    }

                    break;

                case AnimState.EXPANDING_SPLAT:
                    // After the splats finish fading in, the score text fades in over the same 0.3
                    // s.
                    if (_TimeToAdvance.TotalSeconds > SPLAT_FADE_DURATION)
                    {
                        AnimationController.AddAlphaAction(ScoreText, 0, 1, SPLAT_FADE_DURATION, TAction.AnimType.LINEAR);
                        _TimeToAdvance = TimeSpan.Zero;

                        _CurrentState = AnimState.HOLDING_FINAL_SCORE;
                    }
                    break;

                case AnimState.HOLDING_FINAL_SCORE:
                    // After the score has been held for 3 s, the view moves to the end position.
                    // Every sprite is re-based on it so it stays on screen, then all of them fade
                    // out.
                    if (_TimeToAdvance.TotalSeconds > TEXT_HOLD_DURATION)
                    {
                        Game.SetGlobalOffset(_EndCanvasPosition);

                        FadeSprite.Position = _EndCanvasPosition + Game.RootScreenOffset;
                        MainSplat.Position = _MainSplatPosition + _EndCanvasPosition;
                        SplatOne.Position = _SplatOnePosition + _EndCanvasPosition;
                        SplatTwo.Position = _SplatTwoPosition + _EndCanvasPosition;
                        ScoreText.Position = _ScorePosition + _EndCanvasPosition;

                        AnimationController.AddAlphaAction(MainSplat, 1, 0, SPLAT_FADE_DURATION, TAction.AnimType.LINEAR);
                        AnimationController.AddAlphaAction(SplatOne, 1, 0, SPLAT_FADE_DURATION, TAction.AnimType.LINEAR);
                        AnimationController.AddAlphaAction(SplatTwo, 1, 0, SPLAT_FADE_DURATION, TAction.AnimType.LINEAR);
                        AnimationController.AddAlphaAction(ScoreText, 1, 0, SPLAT_FADE_DURATION, TAction.AnimType.LINEAR);

                        _CurrentState = AnimState.FADING_MELON;
                    }
                    break;

                case AnimState.FADING_MELON:
                    // Waits until the main splat's alpha is exactly 0. All four fades share one
                    // duration, so the others end together with it. The timer is not used here.
                    if (MainSplat.Alpha == 0)
                    {
                        _CurrentState = AnimState.COMPLETE;
                    }

                    break;

                case AnimState.COMPLETE:
                    break;
            }
        }
    }
}
