/*
 * Animates a two-sided scroll overlay as a state machine driven by the update service. When idle,
 * InitialiseInstance builds the side sprites and a fading backdrop, registers for updates and
 * starts the sequence. Update then slides the container down, pulls the sides apart to reveal a
 * ScrollContent, and holds it open. Closing pulls the sides back together, then either opens a
 * queued content in the same frame or slides the container up and disposes itself. The state, the
 * elapsed-time counter and the current and queued content are shared by Update, InitialiseInstance
 * and StartClosing. While the overlay is up, the main scene's start and stake buttons are hidden,
 * and some are restored when it finishes.
 */
using System;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

// ReSharper disable once CheckNamespace

namespace CS.Core.GameClasses.Objects.Scroll
{
    public class Scroll : Kraken.Core.Object, IUpdateable
    {
        /// <summary>
        /// Normal order: IDLE, MOVING_DOWN, MOVING_OUT, HOLDING, MOVING_IN, then either MOVING_OUT
        /// again for queued content or MOVING_UP and FINISH.
        /// </summary>
        public enum AnimState
        {
            IDLE,
            MOVING_UP,
            MOVING_DOWN,
            MOVING_OUT,
            HOLDING,
            MOVING_IN,
            FINISH
        }

        /// <summary>
        /// NONE marks a disposed scroll as the current type, or no queued content as the next type.
        /// </summary>
        public enum ScrollType
        {
            OPTIONS,
            MAP,
            FRUIT_SELECT,
            NONE
        }

        /// <summary>
        /// The scroll disposes this content when it swaps in the queued one and in Dispose.
        /// </summary>
        private ScrollContent _CurrentContent;
        private AnimState _CurrentState;
        private ScrollType _CurrentType;

        private Sprite _FadeSprite;

        private bool _IsEnabled;
        private Sprite _LeftScroll;
        /// <summary>
        /// Set only while HOLDING; if it is non-null when the sides finish closing, it opens in
        /// place of the current content instead of the scroll hiding.
        /// </summary>
        private ScrollContent _NextContent;
        private ScrollType _NextType;
        private Sprite _RightScroll;
        /// <summary>
        /// Holds x, y, width and height, with the canvas offset added to x and y; Y and W give the
        /// clip rectangle's top and height.
        /// </summary>
        private Vector4 _ScreenBounds;
        private Container _ScrollContainer;

        /// <summary>
        /// Elapsed time in the current timed state; each transition into a timed state resets it to
        /// zero.
        /// </summary>
        private TimeSpan _TimeToAdvance;
        /// <summary>
        /// Closed offsets pull each side in from its anchor; the open offsets of zero put the sides
        /// exactly on their anchors.
        /// </summary>
        private readonly Vector2 _ClosedLeftScrollPosition = new Vector2(830, 0);
        private readonly Vector2 _ClosedRightScrollPosition = new Vector2(-848, 0);
        /// <summary>
        /// Seconds for the container slide; OPEN_DURATION is seconds for the sides to open or
        /// close.
        /// </summary>
        private const float MOVE_DURATION = 0.2f;
        private readonly Vector2 _NormalContainerOffset = new Vector2(0, 0);
        private const float OPEN_DURATION = 0.4f;
        private readonly Vector2 _OpenLeftScrollPosition = new Vector2(0, 0);
        private readonly Vector2 _OpenRightScrollPosition = new Vector2(0, 0);
        /// <summary>
        /// One 1080-pixel screen height above the normal position, where the container is out of
        /// view.
        /// </summary>
        private readonly Vector2 _TopContainerOffset = new Vector2(0, -1080);

        /// <summary>
        /// Nothing is created here; the sprites and content only exist between InitialiseInstance
        /// and Dispose.
        /// </summary>
        public Scroll()
        {
            _CurrentState = AnimState.IDLE;
            _IsEnabled = true;
        }
        public bool CanUpdate()
        {
            return true;
        }

        /// <summary>
        /// Each timed state computes a fraction t = min(elapsed / duration, 1) and interpolates
        /// linearly, so the last frame lands exactly on the end position. For example, 0.1 s into
        /// MOVING_DOWN gives t = 0.5 and a container offset of (0, -1080) + 0.5 × (0, 1080) = (0,
        /// -540). IDLE, HOLDING and FINISH only accumulate time.
        /// </summary>
        public void Update(TimeSpan timeSinceUpdate)
        {
            _TimeToAdvance += timeSinceUpdate;

            switch (_CurrentState)
            {
                case AnimState.MOVING_DOWN:

                    // move the scroll container into the bounds from the top over time.
                    var move = (float) Math.Min(_TimeToAdvance.TotalSeconds/MOVE_DURATION, 1);
                    var containerDistance = _NormalContainerOffset - _TopContainerOffset;
                    _ScrollContainer.SetOffset(_TopContainerOffset + move * containerDistance);

                    if (_TimeToAdvance.TotalSeconds >= MOVE_DURATION)
                    {
                        // The logo starts growing as the sides begin opening, with a fresh timer
                        // for the 0.4 s open.
                        _CurrentState = AnimState.MOVING_OUT;
                        _TimeToAdvance = TimeSpan.Zero;
                        _CurrentContent.StartScalingOutLogo();
                    }
                    break;

                case AnimState.MOVING_OUT:

                    // move the scroll sides aside to open the scroll.
                    var move2 = (float) Math.Min(_TimeToAdvance.TotalSeconds/OPEN_DURATION, 1);

                    var extents = _OpenLeftScrollPosition - _ClosedLeftScrollPosition;
                    _LeftScroll.SetOffset(_ClosedLeftScrollPosition + move2*extents);

                    var extents2 = _OpenRightScrollPosition - _ClosedRightScrollPosition;
                    _RightScroll.SetOffset(_ClosedRightScrollPosition + move2*extents2);

                    // Clips the content to the gap between the sides, starting at the middle of
                    // the left sprite, so it is revealed progressively as they separate.
                    _CurrentContent.SetClipper((int) (_LeftScroll.X + _LeftScroll.Width/2), (int) _ScreenBounds.Y,
                        (int) (_RightScroll.X - _LeftScroll.X), (int) _ScreenBounds.W);
                    if (_TimeToAdvance.TotalSeconds >= OPEN_DURATION)
                    {
                        // The timer is not reset here because HOLDING does not use it;
                        // StartClosing resets it.
                        _CurrentState = AnimState.HOLDING;
                        _CurrentContent.OnScrollOpened();
                    }
                    break;

                case AnimState.MOVING_IN:

                    // move the scroll sides back together to close the scroll.
                    var move3 = (float) Math.Min(_TimeToAdvance.TotalSeconds/OPEN_DURATION, 1);

                    var extents3 = _ClosedLeftScrollPosition - _OpenLeftScrollPosition;
                    _LeftScroll.SetOffset(_OpenLeftScrollPosition + move3*extents3);

                    var extents4 = _ClosedRightScrollPosition - _OpenRightScrollPosition;
                    _RightScroll.SetOffset(_OpenRightScrollPosition + move3*extents4);

                    _CurrentContent.SetClipper((int) (_LeftScroll.X + _LeftScroll.Width/2), (int) _ScreenBounds.Y,
                        (int) (_RightScroll.X - _LeftScroll.X), (int) _ScreenBounds.W);
                    if (_TimeToAdvance.TotalSeconds >= OPEN_DURATION)
                    {
                        // no next content, move the scroll off the top and finish up.
                        if (_NextContent == null)
                        {
                            _CurrentState = AnimState.MOVING_UP;
                            _CurrentContent.OnScrollStartHide();
                            // Reverses the 0 to 0.7 fade-in from InitialiseInstance over the same
                            // 0.19 s.
                            AnimationController.AddAlphaAction(_FadeSprite, 0.7f, 0.0f, durationInSecs: 0.19f);
                            _TimeToAdvance = TimeSpan.Zero;
                        }
                        else
                        {
                            // there is next content, close the current one, and start opening up the new one.
                            _CurrentContent.Dispose();
                            _CurrentContent = _NextContent;
                            _CurrentType = _NextType;
                            _NextType = ScrollType.NONE;
                            _CurrentContent.Initialise();
                            _NextContent = null;
                            _CurrentState = AnimState.MOVING_OUT;
                            _TimeToAdvance = TimeSpan.Zero;
                            _CurrentContent.StartScalingOutLogo();
                        }
                    }
                    break;

                case AnimState.MOVING_UP:

                    // move the scroll container off the top of the bounds until its out the top and finished.
                    var move5 = (float) Math.Min(_TimeToAdvance.TotalSeconds/MOVE_DURATION, 1);
                    var containerDistance2 = _TopContainerOffset - _NormalContainerOffset;
                    _ScrollContainer.SetOffset(_NormalContainerOffset + move5*containerDistance2);

                    if (_TimeToAdvance.TotalSeconds >= MOVE_DURATION)
                    {
                        // Before disposing, the start button, stake limits and stake text alpha
                        // are restored, but only while the idle game state is active.
                        _CurrentState = AnimState.FINISH;
                        if (GameStateService.IsGameStateActive(Game.GsIdle))
                        {
                            Game.MainSceneInstance.StartBtn.Visible = true;
                            Game.GsIdle.CheckStakeBounds();
                            Game.GsIdle.SetStartButton();
                            Game.MainSceneInstance.StakeTextPrinter.Alpha = 1.0f;
                        }
                        // The state stays FINISH after Dispose, so IsIdle is true and the same
                        // instance can be opened again.
                        Dispose();
                    }
                    break;
            }
        }

        #region IDisposable Implementation

        /// <summary>
        /// Unregistering stops further Update calls. _ScrollContainer is left alone because it is
        /// looked up by name, not created here. _CurrentState is not reset.
        /// </summary>
        public override void Dispose()
        {
            _Disposed = true;
            UpdateService.UnRegisterUpdateableObject(this);

            _LeftScroll.DisposeIfNotNull();
            _LeftScroll = null;

            _RightScroll.DisposeIfNotNull();
            _RightScroll = null;

            _CurrentContent.DisposeIfNotNull();
            _CurrentContent = null;

            _NextContent.DisposeIfNotNull();
            _NextContent = null;

            _FadeSprite.DisposeIfNotNull();
            _FadeSprite = null;

            _CurrentType = ScrollType.NONE;
        }

        #endregion

        #region Public Methods

        public ScrollType GetCurrentType()
        {
            return _CurrentType;
        }

        /// <summary>
        /// Does nothing when no content is present.
        /// </summary>
        public void EnableButtons(bool toEnable)
        {
            _CurrentContent?.EnableButtons(toEnable);
        }

        /// <summary>
        /// Has three outcomes. A disabled scroll ignores the call. An idle or finished scroll
        /// builds everything and opens. A holding scroll queues the content and closes the current
        /// one. Calls made mid-animation are ignored.
        /// </summary>
        public void InitialiseInstance(ScrollType type, ScrollContent content)
        {
            if (!_IsEnabled) return; // we're disabled dont open.

            if (IsIdle())
            {
                var graphics = GraphicsManager.GetWindow(0);
                // Adds the canvas offset to the x and y of the screen bounds; the size components
                // are unchanged.
                _ScreenBounds = graphics.GetScreenBounds() +
                                new Vector4(graphics.GetCanvasOffset().X, graphics.GetCanvasOffset().Y, 0, 0);

                _CurrentType = type;
                _NextType = ScrollType.NONE;
                _CurrentContent = content;

                _ScrollContainer = Container.GetContainerByName("ScrollContainer");
                // Starts hidden above, ready for the MOVING_DOWN slide.
                _ScrollContainer.SetOffset(_TopContainerOffset);

                // Both sides start at their closed offsets and are clipped to the screen bounds.
                _LeftScroll = new Sprite(LayoutOrders.GetZValue("ScrollSides"), "Graphics/GameWide/Scroll/ScrollLeft.png",
                    0, 0, true)
                {
                    ParentAnchor = Anchor.GetAnchorByName("LeftScrollTL"),
                    ClipperState = true,
                    ClipperBounds = _ScreenBounds
                    ,
                    Offset = _ClosedLeftScrollPosition
                    ,
                    Visible = true
                };

                _RightScroll = new Sprite(LayoutOrders.GetZValue("ScrollSides"), "Graphics/GameWide/Scroll/ScrollRight.png",
                    0, 0, true)
                {
                    ParentAnchor = Anchor.GetAnchorByName("RightScrollTL"),
                    Offset = _ClosedRightScrollPosition,
                    ClipperState = true,
                    ClipperBounds = _ScreenBounds,
                    Visible = true
                };

                // A black pixel is sized and placed over the map background; it is faded from 0 to
                // 0.7 alpha over 0.19 s to dim the scene behind.
                _FadeSprite = new Sprite(LayoutOrders.GetZValue("ScrollReelOverlay"), @"System/BlackPixel", 0, 0, true)
                {
                    Size = Game.MainSceneInstance.MapBackground.GetSize(),
                    Position = Game.MainSceneInstance.MapBackground.Position,
                    Alpha = 0,
                    Visible = true
                };

                AnimationController.AddAlphaAction(_FadeSprite, 0, 0.7f, durationInSecs: 0.19f);

                // The clip is set from the sides' starting positions, so the content begins
                // confined to the gap between them.
                _CurrentContent.Initialise();
                _CurrentContent.SetClipper((int) (_LeftScroll.X + _LeftScroll.Width/2), (int) _ScreenBounds.Y,
                    (int) (_RightScroll.X - _LeftScroll.X), (int) _ScreenBounds.W);

                // Registration must precede StartOpening, which puts the scroll in MOVING_DOWN for
                // Update to animate.
                UpdateService.RegisterUpdateableObject(this);
                StartOpening();
            }
            else if (IsHolding())
            {
                // StartClosing immediately leaves HOLDING, so a second queue cannot be requested
                // until the next content is open.
                _NextContent = content;
                _NextType = type;
                StartClosing();
            }
        }

        public bool IsComplete()
        {
            return _CurrentState == AnimState.FINISH;
        }

        public bool IsEnabled()
        {
            return _IsEnabled;
        }

        public bool IsHolding()
        {
            return _CurrentState == AnimState.HOLDING;
        }

        public bool IsIdle()
        {
            // FINISH counts as idle so a completed scroll can be reopened.
            return _CurrentState == AnimState.FINISH || _CurrentState == AnimState.IDLE;
        }

        public void SetDefaultText(string defaultText)
        {
            _CurrentContent.SetDefaultText(defaultText);
        }

        /// <summary>
        /// Disabling mid-animation starts a normal close; re-enabling never reopens anything by
        /// itself.
        /// </summary>
        public void SetEnabled(bool toEnabled)
        {
            _IsEnabled = toEnabled;
            if (!toEnabled && !IsIdle())
            {
                StartClosing();
            }
        }

        public void SetText(string text)
        {
            _CurrentContent?.SetText(text);
        }

        /// <summary>
        /// Only the sides and the content are affected; the fade sprite keeps its own visibility.
        /// </summary>
        public void SetVisible(bool toVisible)
        {
            if (_LeftScroll != null) _LeftScroll.Visible = toVisible;
            if (_RightScroll != null) _RightScroll.Visible = toVisible;
            if (_CurrentContent != null) _CurrentContent.Visible = toVisible;
        }

        /// <summary>
        /// With force set, everything snaps to the hidden positions, the main scene is restored as
        /// in MOVING_UP, and the scroll disposes at once, leaving the state IDLE. Otherwise
        /// MOVING_IN starts from a fresh timer while the logo shrinks. Whether _NextContent is set
        /// decides what follows once the close finishes.
        /// </summary>
        public void StartClosing(bool force = false)
        {
            if (force)
            {
                _CurrentState = AnimState.IDLE;
                _ScrollContainer.SetOffset(_TopContainerOffset);
                _LeftScroll.SetOffset(_ClosedLeftScrollPosition);
                _RightScroll.SetOffset(_ClosedRightScrollPosition);
                _FadeSprite.Alpha = 0;
                if (GameStateService.IsGameStateActive(Game.GsIdle))
                {
                    Game.MainSceneInstance.StartBtn.Visible = true;
                    Game.GsIdle.CheckStakeBounds();
                    Game.GsIdle.SetStartButton();
                    Game.MainSceneInstance.StakeTextPrinter.Alpha = 1.0f;
                }
                Dispose();
            }
            else
            {
                _CurrentState = AnimState.MOVING_IN;
                _CurrentContent.ScaleInLogo();
                _CurrentContent.OnScrollCloseStart();
                _TimeToAdvance = TimeSpan.Zero;
            }
        }

        public void StartOpening()
        {
            // The start and both stake buttons are hidden, and the stake text is dimmed to half
            // alpha. Only the start button and the text alpha are set back, when the scroll
            // finishes or is force-closed.
            Game.MainSceneInstance.StartBtn.Visible = false;
            Game.MainSceneInstance.StakeMinusBtn.Visible = false;
            Game.MainSceneInstance.StakePlusBtn.Visible = false;
            Game.MainSceneInstance.StakeTextPrinter.Alpha = 0.5f;
            _CurrentState = AnimState.MOVING_DOWN;
            _TimeToAdvance = TimeSpan.Zero;
        }

        #endregion
    }
}
