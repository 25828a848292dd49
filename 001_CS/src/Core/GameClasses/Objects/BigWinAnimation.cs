/*
 * Plays a full-screen big-win sequence: it darkens the map, grows a logo, counts the win up,
 * flashes the total, spins the logo away and then lifts the darkening. The constructor creates the
 * sprites, swaps the map music for the big-win track, hides and disables the options button and
 * registers with UpdateService. Update then walks AnimState in order and resets _StateTimeElapsed
 * at each transition. Callers poll IsComplete and afterwards call Dispose, which frees the sprites
 * and stops the updates.
 */
using System;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using OpenTK;

namespace CS.Core.GameClasses.Objects
{
    public class BigWinAnimation : IUpdateable
    {
        /// <summary>
        /// Kept apart from _StateTimeElapsed so the flash interval carries its remainder between
        /// toggles; for example, 0.27 s elapsed toggles once and keeps 0.02 s.
        /// </summary>
        public double FlashElapsed;
        private const string BIG_WIN_ROOT = "Graphics/BigWin/";

        private const float FADE_ALPHA = 0.4f;

        private const float FLASH_VALUE = 0.25f;

        private const float FLASHING_TIME = 2.0f;

        private const float MAX_LOGO_ROTATION = 25.132742f;
        private const float MAX_LOGO_SCALE = 2.21f;
        private readonly Currency _WinTarget;
        private AnimSprite _BigWinLogo;
        private TextPrinter _BigWinText;
        private Currency _CurrentCountupAmount;
        private AnimState _CurrentState;
        private Sprite _FadeSprite;
        /// <summary>
        /// The logo grows over this time in SHOWING_LOGO and shrinks at the same rate in
        /// HIDING_LOGO.
        /// </summary>
        private TimeSpan _ScaleTime = TimeSpan.FromSeconds(0.6);
        private TimeSpan _StateTimeElapsed;

        /// <summary>
        /// Time for alpha to ramp all the way to 1. Because the fade stops at FADE_ALPHA 0.4,
        /// fade-in actually lasts 0.32 s, while fade-out takes the full 0.8 s to go from 0.4 to 0.
        /// </summary>
        private TimeSpan _TargetFadeTime = TimeSpan.FromSeconds(0.8);
        /// <summary>
        /// The counter reaches the full win after 5 seconds.
        /// </summary>
        private TimeSpan _TotalCountupTime = TimeSpan.FromSeconds(5);

        public BigWinAnimation(Currency win)
        {
            _WinTarget = win;

            var window = GraphicsManager.GetWindow(0);

            // Centre of window 0 in screen coordinates; the logo is drawn centred on this point.
            var xPos = window.GetScreenBounds().X + (window.GetWidth() / 2f);
            var yPos = window.GetScreenBounds().Y + (window.GetHeight() / 2f);
            var finalPos = new Vector2(xPos, yPos);

            //Stop players pressing stuff
            Game.MainSceneInstance.OptionsBtn.InputEnabled = false;

            _StateTimeElapsed = TimeSpan.Zero;
            _CurrentState = AnimState.FADE_IN_BLACK;
            // Covers exactly the map background and starts fully transparent.
            _FadeSprite = new Sprite(
                LayoutOrders.GetZValue("BigWinFadeSprite"), "System/BlackPixel", window.GetScreenBounds().X, window.GetScreenBounds().Y)
            {
                Size = Game.MainSceneInstance.MapBackground.GetSize(),
                Position = Game.MainSceneInstance.MapBackground.Position,
                Visible = true,
                Alpha = 0f
            };
            _BigWinLogo = new AnimSprite(BIG_WIN_ROOT + "LogoAnim", 17)
            {
                Position = finalPos,
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                Z = LayoutOrders.GetZValue("BigWinLogo"),
                Visible = true,
                Scale = 0f
            };
            // Holds no text until counting begins; its position follows the named layout
            // container's anchor.
            _BigWinText = new TextPrinter(LayoutOrders.GetZValue("BigWinText"), "Graphics/Fonts/BigWinFont")
            {
                ParentAnchor = Container.GetContainerByName("BigWinTextOffset").TopLeftAnchor,
                Scale = 0.8f,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER
            };

            Game.MainSceneInstance.StopMapMusic();
            // The map music is stopped first, so only the big-win track is heard.
            AudioManager.PlayAudio("BigWin", -1, 1, 1, true);
            // From here on, the update service calls Update every frame.
            UpdateService.RegisterUpdateableObject(this);

            Game.MainSceneInstance.OptionsBtn.InputEnabled = false;
            Game.MainSceneInstance.OptionsBtn.Visible = false;
        }

        public bool CanUpdate()
        {
            return true;
        }

        public void Update(TimeSpan timeSinceUpdate)
        {
            _StateTimeElapsed += timeSinceUpdate;

            switch (_CurrentState)
            {
                case AnimState.FADE_IN_BLACK:
                    // Alpha ramps at 1/0.8 per second; it crosses 0.4 after 0.32 seconds and is
                    // clamped there.
                    _FadeSprite.Alpha = (float)Math.Min(_StateTimeElapsed.TotalSeconds / _TargetFadeTime.TotalSeconds, 1);

                    if (_FadeSprite.Alpha >= FADE_ALPHA)
                    {
                        _FadeSprite.Alpha = FADE_ALPHA;
                        _CurrentState = AnimState.SHOWING_LOGO;
                        _StateTimeElapsed = TimeSpan.Zero;
                    }
                    break;
                case AnimState.SHOWING_LOGO:
                    // Grows linearly to 2.21 over 0.6 s; for example, at 0.3 s the scale is about
                    // 1.1. Math.Min pins the value to exactly MAX_LOGO_SCALE after that, which the
                    // equality check below relies on.
                    _BigWinLogo.Scale = Math.Min((float)_StateTimeElapsed.TotalSeconds / (float)_ScaleTime.TotalSeconds * MAX_LOGO_SCALE, MAX_LOGO_SCALE);
                    if (_BigWinLogo.ScaleX == MAX_LOGO_SCALE)
                    {
                        _CurrentState = AnimState.COUNTING_UP;
                        _CurrentCountupAmount = 0;
                        _StateTimeElapsed = TimeSpan.Zero;
                        // The logo animation starts playing only once the logo is full size.
                        _BigWinLogo.Playing = true;
                        _BigWinLogo.Fps = 10;
                        _BigWinText.Text = _CurrentCountupAmount.ToString(GameCore.GetActiveCurrencyType());
                        _BigWinText.Visible = true;
                    }
                    break;
                case AnimState.COUNTING_UP:
                    var completion = Math.Min(_StateTimeElapsed.TotalSeconds / _TotalCountupTime.TotalSeconds, 1);
                    // Truncates toward zero, so a win of 1000 shows 500 at 2.5 seconds. Because
                    // completion is capped at 1, the last step yields exactly the target and ends
                    // the count.
                    var countupAmount = (Currency)(int)((int)_WinTarget * completion);
                    _BigWinText.Text = countupAmount.ToString(GameCore.GetActiveCurrencyType());

                    if (countupAmount == _WinTarget)
                    {
                        _CurrentState = AnimState.FLASHING_VALUE;
                        _StateTimeElapsed = TimeSpan.Zero;
                    }
                    break;
                case AnimState.FLASHING_VALUE:
                    FlashElapsed += timeSinceUpdate.TotalSeconds;
                    if (FlashElapsed > FLASH_VALUE)
                    {
                        // Toggles about every 0.25 s, so the text blinks roughly eight times over
                        // the 2-second phase.
                        _BigWinText.Visible = !_BigWinText.Visible;

                        FlashElapsed -= FLASH_VALUE;
                    }

                    if (_StateTimeElapsed.TotalSeconds >= FLASHING_TIME)
                    {
                        _CurrentState = AnimState.HIDING_LOGO;
                        AudioManager.SetFade("BigWin", AudioManager.FadeState.FADING_OUT,
                                             TimeSpan.FromSeconds(0.3f));
                        _StateTimeElapsed = TimeSpan.Zero;
                        // Hidden explicitly so the flash cycle cannot leave the text showing.
                        _BigWinText.Visible = false;
                    }
                    break;
                case AnimState.HIDING_LOGO:
                    // The logo shrinks, drifts right at 2500 and down at 1000 units per second,
                    // and spins. The phase ends after 0.5 s, before the 0.6 s scale time runs out,
                    // so at hand-off the scale is about 0.37 and the rotation about 20.9.
                    _BigWinLogo.Scale = Math.Max(MAX_LOGO_SCALE - (float)(_StateTimeElapsed.TotalSeconds / _ScaleTime.TotalSeconds * MAX_LOGO_SCALE), 0);
                    var xPos = _BigWinLogo.Position.X + (float)(timeSinceUpdate.TotalSeconds * 2500);
                    var yPos = _BigWinLogo.Position.Y + (float)(timeSinceUpdate.TotalSeconds * 1000);
                    _BigWinLogo.Position = new Vector2(xPos, yPos);
                    _BigWinLogo.Rotation = Math.Min((float)_StateTimeElapsed.TotalSeconds / (float)_ScaleTime.TotalSeconds * MAX_LOGO_ROTATION, MAX_LOGO_ROTATION);
                    if (_StateTimeElapsed.TotalSeconds > 0.5f)
                    {
                        _StateTimeElapsed = TimeSpan.Zero;
                        _CurrentState = AnimState.FADE_OUT_BLACK;
                        // Stops the track that began its 0.3 s fade when FLASHING_VALUE ended.
                        AudioManager.StopAudio("BigWin");
                    }
                    break;
                case AnimState.FADE_OUT_BLACK:
                    // Mirrors the fade-in, going from 0.4 down to 0 over 0.8 seconds; for example,
                    // alpha is 0.2 at 0.4 s.
                    _FadeSprite.Alpha = (1.0f - (float)Math.Min(_StateTimeElapsed.TotalSeconds / _TargetFadeTime.TotalSeconds, 1)) * FADE_ALPHA;

                    if (_FadeSprite.Alpha <= 0)
                    {
                        _FadeSprite.Alpha = 0;
                        _CurrentState = AnimState.FINISHED;

                        // Restores the options button that the constructor hid and disabled.
                        Game.MainSceneInstance.OptionsBtn.InputEnabled = true;
                        Game.MainSceneInstance.OptionsBtn.Visible = true;

                        _StateTimeElapsed = TimeSpan.Zero;
                    }
                    break;
                // Stays here, doing nothing, until the owner calls Dispose.
                case AnimState.FINISHED:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Frees the three sprites and detaches from the update service. Update must not run after
        /// this, because it uses the sprites without checking for null.
        /// </summary>
        public void Dispose()
        {
            _FadeSprite.Dispose();
            _FadeSprite = null;
            _BigWinLogo.Dispose();
            _BigWinLogo = null;
            _BigWinText.Dispose();
            _BigWinText = null;

            UpdateService.UnRegisterUpdateableObject(this);
        }

        /// <summary>
        /// Tells the owner when the sequence has finished and the object can be disposed.
        /// </summary>
        public bool IsComplete()
        {
            return _CurrentState == AnimState.FINISHED;
        }

        private enum AnimState
        {
            FADE_IN_BLACK,
            SHOWING_LOGO,
            COUNTING_UP,
            FLASHING_VALUE,
            HIDING_LOGO,
            FADE_OUT_BLACK,
            FINISHED
        }
    }
}
