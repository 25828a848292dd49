/*
 * Shows a banner for an unlocked achievement that slides in from the left, holds, then slides back
 * out and disposes itself. The constructor builds the background, the title and the wrapped name
 * text, logs the name to analytics, registers for input and schedules a burst of fireworks. Update
 * drives a three-state machine (IN, HOLD, OUT) that moves one shared position and then lays every
 * sprite out relative to it. A press during the hold, or a call to DismissPopup, cuts the wait
 * short.
 */
using System;
using System.Collections.Generic;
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
using Kraken.Core.Platform.Analytics;
using Kraken.Core.Social;
using OpenTK;

namespace CS.Core.GameClasses.Objects
{
    internal class AchievementPopup : GameObject, IInputListener
    {
        /// <summary>
        /// The zero value, IN, is the starting state, so a new popup begins sliding in without
        /// being assigned a state.
        /// </summary>
        private enum ShowState
        {
            IN,
            HOLD,
            OUT
        }

        private const int BOXWIDTH = 994;
        /// <summary>
        /// Multiplied by BOXWIDTH, the popup travels 4970 units per second, so the 1457-unit slide
        /// from x -994 to 463 takes about 0.29 seconds each way.
        /// </summary>
        private const float MOVE_SPEED = 5.0f;
        private const int ZHEIGHT = 600;
        private static readonly Vector2 _EndPosition = new Vector2(463, 650);
        private static readonly Vector2 _StartPosition = new Vector2(-994, 650);
        private TextPrinter _AchievementText;
        private TextPrinter _AchievementTitle;
        private Container _AchievementContainer;
        /// <summary>
        /// Vector2 is a struct, so this is a copy: moving _CurrentPosition never changes
        /// _StartPosition.
        /// </summary>
        private Vector2 _CurrentPosition = _StartPosition;
        private Sprite _Background;
        private ShowState _CurrentShowState;
        /// <summary>
        /// Accumulates only while in HOLD; once it passes 3 seconds the popup starts leaving.
        /// </summary>
        private TimeSpan _TimeStationary;

        public AchievementPopup(Achievement achievement, double value) : base(true, false)
        {
            var time = GameCore.GetGameTime();
            _Background = new Sprite(
                ZHEIGHT, TextureManager.GetTexture("Graphics/GameWide/AchievementPopup/MsgBox_Achievement.png")
            );
            _Background.Position = _CurrentPosition;
            _Background.SetClipperState(true);
            _Background.SetClipperBounds(0, 0, 1920, 1080);
            _Background.Visible = true;
            _AchievementTitle = new TextPrinter(ZHEIGHT + 1, "Graphics/Fonts/OutlinedFont")
            {
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.TOP,
                Scale = 0.55f,
                Visible = true,
                Width = 100f,
                Position = _CurrentPosition,
                Colour = Colour.White,
                ClipperState = true,
                ClipperBounds = new Vector4(0, 0, 1920, 1080),
                Text = "Achievement!"
            };
            _AchievementContainer = new Container("AchievementTextContainer",
                _CurrentPosition.X,
                _CurrentPosition.Y,
                653,
                300);
            _AchievementText = new TextPrinter(ZHEIGHT + 1, "Graphics/Fonts/OutlinedFont")
            {
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.TOP,
                ShouldWrap = true,
                TextAlign = TextPrinter.TextAlignment.CENTER,
                TextContainer = _AchievementContainer,
                Scale = 0.6f,
                Text = achievement.TargetValues.Length > 1 ? string.Format(achievement.Name, value) : string.Format("{0}", achievement.Name),
                Visible = true,
                Width = 100f,
                ClipperState = true,
                ClipperBounds = new Vector4(0, 0, 1920, 1080),
                Colour = new Colour(1.0f, 1.0f, 0.0f)
            };
            // Logs the final formatted text, so multi-target events carry the value that was
            // reached.
            AnalyticsManager.LogEvent("Achievement", new List<Tuple<string, string>>
            {
                new Tuple<string, string>("Name", _AchievementText.Text)
            });
            InputEnabled = true;
            InputManager.RegisterInputListener(this);
            // Ten fireworks launch from bottom centre (960, 1080), one every 100 ms from 0 to 900
            // ms.
            for (var i = 0; i < 10; i++)
            {
                new TimedCallback(TimeSpan.FromMilliseconds(i * 100), () => { new Firework(999, new Vector2(960, 1080)); });
            }
        }

        /// <summary>
        /// Takes effect on the next Update; if the popup is still sliding in, it reverses from
        /// wherever it is.
        /// </summary>
        public void DismissPopup()
        {
            _CurrentShowState = ShowState.OUT;
        }

        /// <summary>
        /// Update also calls this when the slide out finishes; nulling each field lets the rest of
        /// that Update skip the freed sprites. Unregistering stops the popup from swallowing
        /// presses once it is gone.
        /// </summary>
        public override void Dispose()
        {
            _Background?.Dispose();
            _Background = null;
            _AchievementTitle?.Dispose();
            _AchievementTitle = null;
            _AchievementText?.Dispose();
            _AchievementText = null;
            _AchievementContainer?.Dispose();
            _AchievementContainer = null;

            InputManager.UnRegisterInputListener(this);

            base.Dispose();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            switch (_CurrentShowState)
            {
                case ShowState.IN:
                    // Distance scales with elapsed seconds, so the speed does not depend on frame
                    // rate; any overshoot is clamped just below.
                    _CurrentPosition.X += (float)(timeSinceLastUpdate.TotalSeconds * BOXWIDTH * MOVE_SPEED);
                    if (_CurrentPosition.X >= _EndPosition.X)
                    {
                        _CurrentPosition.X = _EndPosition.X;
                        _CurrentShowState = ShowState.HOLD;
                        // The sound plays once, at the moment the box reaches its resting place.
                        AudioManager.PlayAudio("Achievement");
                    }
                    break;
                case ShowState.HOLD:
                    _TimeStationary += timeSinceLastUpdate;
                    if (_TimeStationary.TotalSeconds > 3.0f)
                    {
                        _CurrentShowState = ShowState.OUT;
                    }
                    break;
                case ShowState.OUT:
                    _CurrentPosition.X -= (float)(timeSinceLastUpdate.TotalSeconds * BOXWIDTH * MOVE_SPEED);
                    if (_CurrentPosition.X <= _StartPosition.X)
                    {
                        _CurrentPosition.X = _StartPosition.X;
                        // Dispose runs in the middle of Update; the null checks below depend on
                        // the fields it clears.
                        Dispose();
                    }
                    break;
            }
            if (_Background != null)
            {
                _Background.Position = _CurrentPosition;
            }
            if (_AchievementTitle != null)
            {
                // The title sits 576 right and 70 down from the box's corner. The name text has no
                // position of its own; it is laid out inside _AchievementContainer, placed 258
                // right and 135 down.
                _AchievementTitle.Position = new Vector2(_CurrentPosition.X + 576, _CurrentPosition.Y + 70f);
            }
            if (_AchievementContainer != null)
            {
                _AchievementContainer.Position = new Vector2(_CurrentPosition.X + 258, _CurrentPosition.Y -65 + 200f);
            }
        }

        /// <summary>
        /// Every press is consumed, because PerformHitTest accepts any position. Only a press
        /// during HOLD starts the slide out, so presses while sliding in are swallowed with no
        /// effect.
        /// </summary>
        public bool OnMousePress(int id, Vector2 position, out bool shouldConsume)
        {
            shouldConsume = true;
            if (_CurrentShowState == ShowState.HOLD)
            {
                _CurrentShowState = ShowState.OUT;
            }

            return (true);
        }

        public void CancelPress()
        {
        }

        public bool OnMouseMove(int id, Vector2 position)
        {
            return true;
        }

        public void StartHover(Vector2 position)
        {
        }

        public void OnHover(Vector2 position)
        {
        }


        public void StopHover()
        {
        }

        public void OnMouseRelease(int id, Vector2 position)
        {
            // do nothing
        }

        public bool PerformHitTest(Vector2 position)
        {
            return true;
        }
        
        public bool InputEnabled { get; set; }
        /// <summary>
        /// Fixed to the popup's draw depth; assignments are ignored.
        /// </summary>
        public int TouchPriority { get { return ZHEIGHT; } set { } }
        public bool HoverEnabled { get; set; }
    }
}
