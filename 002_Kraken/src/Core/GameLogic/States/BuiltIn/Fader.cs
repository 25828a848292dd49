/*
 * Runs as a short-lived game state that covers a window with a stretched BlackPixel sprite and
 * hands over from one state to another during the fade. Entering registers the Fader, builds the
 * sprite at the initial alpha, hooks the canvas-offset event and locks input. Exiting undoes each
 * of these. Update turns the elapsed time into a fraction split into thirds: it fades in during
 * the first third, switches states and scene visibility once when the second third begins, fades
 * out in the last third, and exits itself once the fraction passes 1.
 */
using System;
using System.Collections.Generic;

using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;

namespace Kraken.Core.GameLogic.States.BuiltIn
{
    public sealed class Fader : GameState
    {
        private readonly float _InitalAlpha;
        private readonly GameState _StateToEnter;
        private readonly GameState _StateToLeave;
        private readonly int _WindowID;
        private Sprite _FaderSprite;
        /// <summary>
        /// Counts down by each frame's elapsed time and may go negative, which pushes the fraction
        /// past 1.
        /// </summary>
        private TimeSpan _RemainingFadeTime;
        /// <summary>
        /// stateHopper stays at 1 or more for the rest of the fade, so this flag limits the switch
        /// to a single frame.
        /// </summary>
        private bool _SwitchPerformed;
        private TimeSpan _TimeToTake;
        private readonly List<Scene> _ScenesToHide = new List<Scene>();
        private readonly List<Scene> _ScenesToShow = new List<Scene>();

        public Fader(GameState stateToLeave, GameState stateToEnter, TimeSpan timeForFade, IEnumerable<Scene> scenesToHide = null, IEnumerable<Scene> scenesToShow = null, float initialAlpha = 0.0f, int windowID = 0)
            : base("Fader", true)
        {
            _WindowID = windowID;
            _InitalAlpha = initialAlpha;
            _StateToLeave = stateToLeave;
            _StateToEnter = stateToEnter;
            if (scenesToHide != null)
            {
                _ScenesToHide.AddRange(scenesToHide);
            }
            if (scenesToShow != null)
            {
                _ScenesToShow.AddRange(scenesToShow);
            }
            _TimeToTake = timeForFade;
        }

        protected override void OnEnter()
        {
            GameStateService.RegisterGameState(this, StateName);
            WindowInstance win = GraphicsManager.GetWindow(_WindowID);

            _RemainingFadeTime = _TimeToTake;
            _FaderSprite = new Sprite(int.MaxValue, "System/BlackPixel", win.GetScreenBounds().X, win.GetScreenBounds().Y, true)
            {
                Width = win.GetWidth(),
                Height = win.GetHeight(),
                Alpha = _InitalAlpha,
                Name = "testmark",
                Visible = true
            };
            // Reset on every entry, so a Fader that is entered again switches again.
            _SwitchPerformed = false;

            // Keeps the cover fitted to the window when the canvas offset changes; unhooked in
            // OnExit.
            EventsService.HookEvent(Kraken.Core.Events.Defined.Graphics.WindowCanvasOffsetChanged, WindowCanvasOffsetChanged);
            InputManager.ToggleInputLock(true);
        }

        private void WindowCanvasOffsetChanged(object data)
        {
            // Offset events that arrive after OnExit has nulled the sprite are ignored.
            if (_FaderSprite == null)
            {
                return;
            }

            WindowInstance win = GraphicsManager.GetWindow(_WindowID);

            if (win == null)
            {
                return;
            }
            _FaderSprite.Width = win.GetWidth();
            _FaderSprite.Height = win.GetHeight();
            _FaderSprite.Position = win.GetCanvasOffset();
        }

        protected override void OnExit()
        {
            _FaderSprite?.Dispose();
            _FaderSprite = null;
            GameStateService.UnRegisterGameState(StateName);
            EventsService.UnHookEvent(Kraken.Core.Events.Defined.Graphics.WindowCanvasOffsetChanged, WindowCanvasOffsetChanged);
            InputManager.ToggleInputLock(false);
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
            WindowInstance win = GraphicsManager.GetWindow(_WindowID);
            // The cover is refitted every frame as well as on offset events.
            _FaderSprite.Width = win.GetWidth();
            _FaderSprite.Height = win.GetHeight();
            _FaderSprite.Position = win.GetCanvasOffset();

            _RemainingFadeTime -= timeSinceUpdate;
            // Fraction of the fade elapsed. With 900 ms in total and 500 ms left, it is 1 -
            // 500/900 ≈ 0.444.
            float remainingPercet = 1.0f - (float)_RemainingFadeTime.Ticks / _TimeToTake.Ticks;

            // Selects the third of the fade: 0 below 1/3, 1 up to 2/3, 2 below 1 and 3 at exactly
            // 1, so 0.444 gives 1.
            int stateHopper = (int)(remainingPercet * 3f);
            // On the first frame past one third, the old state is left, the scenes are swapped,
            // and then the new state is started.
            if (stateHopper >= 1 && !_SwitchPerformed)
            {
                _SwitchPerformed = true;
                if (_StateToLeave != null)
                    GameStateService.ExitState(_StateToLeave);

                _ScenesToHide.ForEach(o => o.Visible = false);
                _ScenesToShow.ForEach(o => o.Visible = true);

                if (_StateToEnter != null)
                {
                    GameStateService.StartState(_StateToEnter);
                }
            }

            // Only a fraction strictly above 1 ends the fade, and the return skips base.Update
            // after the exit.
            if (remainingPercet > 1)
            {
                GameStateService.ExitState(this);
                return;
            }
            else
            {
                // Case 1 sets no alpha, so the last fade-in value holds through the middle third.
                switch (stateHopper)
                {
                    case 0:
                        // Fade in. A fraction of 0.2 gives 0.6, and the clamp never lets alpha
                        // fall below the initial alpha.
                        _FaderSprite.Alpha = UsefulThings.Clamp(remainingPercet * 3f, _InitalAlpha, 1f);
                        break;
                    case 2:
                    case 3:
                        // Fade out. A fraction of 0.8 gives 3 - 2.4 = 0.6, and alpha reaches 0 at
                        // exactly 1.
                        _FaderSprite.Alpha = UsefulThings.Clamp(3f - remainingPercet * 3f, 0f, 1f);
                        break;
                }
            }
            base.Update(timeSinceUpdate);
        }
    }
}
