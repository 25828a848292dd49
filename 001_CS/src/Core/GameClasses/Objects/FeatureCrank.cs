/*
 * Drives a draggable crank handle that fires a callback when pulled to its lowest point. Pressing
 * inside an enlarged hitbox starts a drag, and mouse moves set a target height. Each Update eases
 * the handle's Y offset toward that target, clamped between a top and bottom offset, and scales
 * the shaft by the result. On reaching the bottom while enabled, the crank invokes OnCrank once,
 * holds for _HoldTime milliseconds, then bounces back to the top. Releasing early lets the handle
 * glide and then bounce. While enabled and idle for over two seconds, a looping arrow hint plays
 * until the next press. The constructor hooks three mouse events, and Dispose unhooks them and
 * cancels running actions.
 */
using System;

using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using Kraken.Core.Interfaces;

using OpenTK;

namespace CS.Core.GameClasses.Objects
{
    public class FeatureCrank : GameObject
    {
        #region Nested
        public delegate void OnCrankComplete();
        /// <summary>
        /// Invoked once per full pull when the handle reaches the bottom offset; Dispose clears it.
        /// </summary>
        public OnCrankComplete OnCrank;

        #endregion

        #region Consts

        /// <summary>
        /// A vertical move of more than this, in either direction, is needed before a drag starts
        /// updating the target.
        /// </summary>
        private const float MOUSE_MOVE_MARGIN = 10.0f;
        /// <summary>
        /// Once the eased position is within this of the target, MOVING stops easing and may start
        /// the bounce.
        /// </summary>
        private const float MOUSE_EPSILON = 10.0f;
        /// <summary>
        /// Fraction of the remaining gap covered per Update, e.g. a gap of 100 moves 15.
        /// </summary>
        private const float MOVEMENT_SPEED = 0.15f;
        /// <summary>
        /// After release, the target advances by this share of each step, so the handle keeps
        /// drifting for a while.
        /// </summary>
        private const float GLIDE_SPEED = 0.35f;
        /// <summary>
        /// The hitbox is 1.5 times the handle size, e.g. a 40×40 handle gets a 60×60 box.
        /// </summary>
        private const float HANDLE_HITBOX_SCALE = 1.5f;
        /// <summary>
        /// The bottom offset is the top offset's Y negated and scaled, e.g. a top Y of -100 gives a
        /// bottom Y of 44.
        /// </summary>
        private const float BOTTOM_OFFSET_SCALE = 0.44f;

        private const float MAX_TIME_UNTOUCHED = 2.0f;
        private const float ARROW_FADE_DURATION = 0.5f;
        private const float ARROW_TRANSLATE_DURATION = 0.75f;

        /// <summary>
        /// Passed to AddBouncingOffsetAction for the return bounce to the top offset.
        /// </summary>
        private const float BOUNCE_GRAVITY = 10.0f;
        private const float BOUNCE_RESTITUTION = 0.4f;

        #endregion

        #region Enums
        /// <summary>
        /// IDLE becomes MOVING on a press inside the hitbox. MOVING becomes CRANK_HOLDING on
        /// reaching the bottom, or BOUNCING once a released drag settles. CRANK_HOLDING becomes
        /// BOUNCING after the hold time, and OnBounceComplete returns to IDLE.
        /// </summary>
        private enum AnimState
        {
            IDLE,
            MOVING,
            CRANK_HOLDING,
            BOUNCING
        }
        #endregion

        #region Variables

        Sprite _CrankShaft;
        Sprite _CrankHandle;
        Sprite _Arrow;
        Rect _HandleBounds;
        Vector2 _StartMousePosition;
        Vector2 _FinalMousePosition;
        /// <summary>
        /// Target is where the drag wants the handle. Previous is not the last mouse event but the
        /// eased position that Update moves toward the target.
        /// </summary>
        Vector2 _TargetMousePosition;
        Vector2 _PreviousMousePosition;
        Vector2 _TopOffset;
        Vector2 _BottomOffset;
        TAction _BounceAction;
        AnimState _CurrentState;
        TAction _ArrowAnimAction;

        /// <summary>
        /// Compared against TotalMilliseconds, so it is in milliseconds; the default 0 ends the
        /// hold on the first Update with any elapsed time.
        /// </summary>
        float _HoldTime;

        bool _IsEnabled;
        bool _IsMouseDown;
        bool _IsMouseMoved;
        bool _Fired;
        bool _ArrowAnimStarted;
        /// <summary>
        /// Set only by OnMouseUp; it enables the glide and bounce in MOVING, and a new press or a
        /// finished bounce clears it.
        /// </summary>
        bool _MouseReleased;

        /// <summary>
        /// Counts up only in IDLE while enabled; the arrow hint starts once it passes
        /// MAX_TIME_UNTOUCHED.
        /// </summary>
        public TimeSpan TimeSinceTouch;
        TimeSpan _HoldTimeElapsed;

        #endregion

        #region Constructors
        public FeatureCrank(Sprite shaftSprite, Sprite handleSprite, float holdTime = 0)
            : base("Crank-" + Guid.NewGuid().ToString(), true, false)
        {
            _CrankShaft = shaftSprite;
            _CrankHandle = handleSprite;
            _HoldTime = holdTime;
            _CurrentState = AnimState.IDLE;
            // The hitbox starts at the handle's X/Y and is then shifted by its alignment, e.g.
            // with CENTER and a width of 60, X moves left by 30.
            _HandleBounds = new Rect(_CrankHandle.X, _CrankHandle.Y, _CrankHandle.Width * HANDLE_HITBOX_SCALE, _CrankHandle.Height * HANDLE_HITBOX_SCALE);
            switch (_CrankHandle.HorizontalAlign)
            {
                case Sprite.HorizontalAlignment.CENTER:
                    _HandleBounds.X -= _HandleBounds.Width  / 2;
                    break;

                case Sprite.HorizontalAlignment.RIGHT:
                    _HandleBounds.X -= _HandleBounds.Width;
                    break;

                case Sprite.HorizontalAlignment.LEFT:
                default:
                    break;
            }

            switch(_CrankHandle.VerticalAlign)
            {
                case Sprite.VerticalAlignment.CENTER:
                    _HandleBounds.Y -= _HandleBounds.Height / 2;
                    break;

                case Sprite.VerticalAlignment.BOTTOM:
                    _HandleBounds.Y -= _HandleBounds.Height;
                    break;

                case Sprite.VerticalAlignment.TOP:
                default:
                    break;
            }

            // The handle's offset at construction is treated as its rest position, and the bounce
            // returns it there.
            _TopOffset = _CrankHandle.Offset;
            _BottomOffset = new Vector2(_TopOffset.X, -_TopOffset.Y * BOTTOM_OFFSET_SCALE);

            // basic aspects
            _IsEnabled = false;
            // While disabled, the handle can still be dragged, but it cannot fire and the arrow
            // hint never starts; EnableHandle switches this.
            _Fired = false;
            TimeSinceTouch = TimeSpan.Zero;
            _HoldTimeElapsed = TimeSpan.Zero;
            _ArrowAnimStarted = false;
            _MouseReleased = false;
            
            // arrow
            _Arrow = new Sprite(LayoutOrders.GetZValue("StreakCrankBall") + 1, 
                "Graphics/StreakFeature/Crank_Arrow.png", 0, 0, true) 
                { 
                    ParentAnchor = _CrankHandle.ParentAnchor, 
                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER, 
                    VerticalAlign = Sprite.VerticalAlignment.CENTER, 
                    Offset = _TopOffset,
                    Alpha = 0
                };
            _Arrow.Visible = true;

            // The arrow is drawn just above the "StreakCrankBall" layer on the handle's parent
            // anchor, starting fully transparent at the top offset.
            AddSprite(_Arrow);

            // Events
            EventsService.HookEvent(Defined.Input.MousePressed, new EventsService.Event(OnMouseDown));
            // Every press, move and release anywhere reaches these handlers; OnMouseDown does its
            // own hit test.
            EventsService.HookEvent(Defined.Input.MouseMoved, new EventsService.Event(OnMouseMove));
            EventsService.HookEvent(Defined.Input.MouseReleased, new EventsService.Event(OnMouseUp));
        }
        #endregion

        #region Methods

        public override void Dispose()
        {
            base.Dispose();

            // Only unfinished actions are cancelled; completed ones need no cleanup.
            if ( _BounceAction != null && !_BounceAction.IsComplete )
            {
                _BounceAction.Cancel();
                _BounceAction = null;
            }

            if (_ArrowAnimAction != null && !_ArrowAnimAction.IsComplete)
            {
                _ArrowAnimAction.Cancel();
                _ArrowAnimAction = null;
            }

            // Events
            EventsService.UnHookEvent(Defined.Input.MousePressed, new EventsService.Event(OnMouseDown));
            // The handlers are unhooked here so a disposed crank stops reacting to input.
            EventsService.UnHookEvent(Defined.Input.MouseMoved, new EventsService.Event(OnMouseMove));
            EventsService.UnHookEvent(Defined.Input.MouseReleased, new EventsService.Event(OnMouseUp));

            _CrankHandle = null;
            _CrankShaft = null;
            OnCrank = null;
        }

        public void EnableHandle(bool toEnable)
        {
            _IsEnabled = toEnable;
        }

        #region Arrow Animations
        /// <summary>
        /// The hint loops: the fade-in ends here and the arrow slides top to bottom.
        /// OnArrowTranslate then fades it out, and OnArrowFadeOut resets it and fades it in again.
        /// Each step stores its action so OnMouseDown can cancel whichever one is running.
        /// </summary>
        public void OnArrowFadeIn()
        {
            _ArrowAnimAction = AnimationController.AddTranslatableOffsetAction(_Arrow, _TopOffset, _BottomOffset, ARROW_TRANSLATE_DURATION, TAction.AnimType.LINEAR, TAction.AnimType.LINEAR, OnArrowTranslate);
        }

        public void OnArrowFadeOut()
        {
            _Arrow.SetOffset(_TopOffset);
            _ArrowAnimAction = AnimationController.AddAlphaAction(_Arrow, 0, 1, ARROW_FADE_DURATION, TAction.AnimType.LINEAR, OnArrowFadeIn);
        }

        public void OnArrowTranslate()
        {
            _ArrowAnimAction = AnimationController.AddAlphaAction(_Arrow, 1, 0, ARROW_FADE_DURATION, TAction.AnimType.LINEAR, OnArrowFadeOut);
        }
        #endregion

        /// <summary>
        /// Callback for both bounce actions; it returns the crank to IDLE so it can be pulled
        /// again.
        /// </summary>
        public void OnBounceComplete()
        {
            _MouseReleased = false;
            _CurrentState = AnimState.IDLE;
            _BounceAction = null;
        }

        #region Events

        public void OnMouseDown(object data)
        { 
            // If the crank has already set off, ignore any more cranking.
            if (_CurrentState == AnimState.CRANK_HOLDING) return;

            // Data will be [object[] = {float mouse x, float mouse y}]
            object[] mouseData = data as object[];
            // The payload must be an object[] holding two boxed floats (x, y), or these casts
            // throw.
            float mouseX = (float)mouseData[0];
            float mouseY = (float)mouseData[1];

            // In case the crank got repositioned...
            _HandleBounds.X = _CrankHandle.X;
            // The hitbox is re-placed from the handle's current X/Y, reusing the scaled width and
            // height from construction.
            _HandleBounds.Y = _CrankHandle.Y;

            switch (_CrankHandle.HorizontalAlign)
            {
                case Sprite.HorizontalAlignment.CENTER:
                    _HandleBounds.X -= _HandleBounds.Width / 2;
                    break;

                case Sprite.HorizontalAlignment.RIGHT:
                    _HandleBounds.X -= _HandleBounds.Width;
                    break;

                case Sprite.HorizontalAlignment.LEFT:
                default:
                    break;
            }

            switch (_CrankHandle.VerticalAlign)
            {
                case Sprite.VerticalAlignment.CENTER:
                    _HandleBounds.Y -= _HandleBounds.Height / 2;
                    break;

                case Sprite.VerticalAlignment.BOTTOM:
                    _HandleBounds.Y -= _HandleBounds.Height;
                    break;

                case Sprite.VerticalAlignment.TOP:
                default:
                    break;
            }

            // Check if the click point is in the bounds of the crank.
            if (_HandleBounds.Contains(new Vector2(mouseX, mouseY)))
            {
                // If any bounce animation is currently happening, we want it reset
                if ( _BounceAction != null )
                {
                    // Grabbing the handle mid-bounce stops the bounce so the drag takes over from
                    // the current offset.
                    _BounceAction.Cancel();
                    _BounceAction = null;
                }

                // Set the position the mouse started dragging.
                _CurrentState = AnimState.MOVING;
                _IsMouseDown = true;
                _MouseReleased = false;
                // All three positions start at the press point. The final position lies the full
                // offset travel below it, e.g. top Y -100 and bottom Y 44 put it 144 units lower.
                _PreviousMousePosition = _TargetMousePosition = _StartMousePosition = new Vector2(mouseX, mouseY);

                // Work out a position the mouse should not go below. (To stop crank wandering down screen)
                float offsetDistance = _BottomOffset.Y - _TopOffset.Y;

                // The mouse should end on the crank. (As the crank adds the total difference in offset)
                _FinalMousePosition = _StartMousePosition + new Vector2(0, offsetDistance);

                _Fired = false;

                // The running hint is stopped and the arrow reset to hidden at the top, and the
                // idle timer restarts.
                if( _ArrowAnimAction != null )
                {
                    _ArrowAnimAction.Cancel();
                    _ArrowAnimAction = null;
                    _Arrow.Alpha = 0;
                    _Arrow.SetOffset(_TopOffset);
                    _ArrowAnimStarted = false;
                    TimeSinceTouch = TimeSpan.Zero;
                }
            }
        }

        public void OnMouseMove(object data)
        {
            // Only want mouse moves from now on.
            if (!_IsMouseDown) return;

            // Get the mouse data.
            float mouseX = (float)((object[])data)[0];
            // Both values are read from the payload without a type check; a wrong payload type
            // throws here.
            float mouseY = (float)((object[])data)[1];

            // Area to check elgibility for crank raising.
            float diffY = mouseY - _PreviousMousePosition.Y;
    			
            // The threshold is measured against the eased position, not the previous mouse event.
            // Once passed, the target only follows the mouse while it is at or below the starting
            // Y, so dragging above the start never moves the crank.
            if( !_IsMouseMoved )
            {
                if ((diffY) > MOUSE_MOVE_MARGIN ||
                    (diffY) < -MOUSE_MOVE_MARGIN)
                    _IsMouseMoved = true;
            }

            // Make sure they started below the line of the crank, so they can only swing up.
            // When the mouse has started above the line, the crank won't ever go down.
            if (_IsMouseMoved && _StartMousePosition.Y <= mouseY)
            {
                // Set the target height.
                _TargetMousePosition = new Vector2(mouseX, mouseY);
            }
        }

        public void OnMouseUp(object data)
        {
            if ( _IsMouseDown )
            {
                // Releasing restarts the idle timer, so the hint can return two seconds after the
                // crank settles.
                TimeSinceTouch = TimeSpan.Zero;
                _ArrowAnimStarted = false;
                _MouseReleased = true;

                // The target is capped at the full travel, so the eased position is not aimed past
                // the point that reaches the bottom.
                if ( _TargetMousePosition.Y > _FinalMousePosition.Y )
                    _TargetMousePosition = _FinalMousePosition;

                // If the eased position has passed the target, it snaps back so the next gap is
                // measured from the target.
                if ( _PreviousMousePosition.Y > _TargetMousePosition.Y )
                    _PreviousMousePosition = _TargetMousePosition;
            }
            
            // Cleared for any release, even outside the hitbox, so OnMouseMove ignores later
            // moves.
            _IsMouseDown = false;

        }
        #endregion

        #region Update
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // Update the crank and handle.
            switch (_CurrentState)
            {
                case AnimState.IDLE:
                    if (_IsEnabled)
                    {
                        // Only accumulates while IDLE and enabled; MOVING, holding and bouncing
                        // leave it unchanged.
                        TimeSinceTouch += timeSinceLastUpdate;
                        if (TimeSinceTouch.TotalSeconds > MAX_TIME_UNTOUCHED && !_ArrowAnimStarted)
                        {
                            _ArrowAnimStarted = true;
                            _ArrowAnimAction = AnimationController.AddAlphaAction(_Arrow, 0, 1, ARROW_FADE_DURATION, TAction.AnimType.LINEAR, OnArrowFadeIn);
                        }
                    }
                    break;


                case AnimState.MOVING:
                    // Example: target Y 300 and eased Y 200 give a step of 15, so the eased Y
                    // becomes 215 and the handle moves 15.
                    if (Math.Abs(_TargetMousePosition.Y - _PreviousMousePosition.Y) > MOUSE_EPSILON)
                    {
                        // move this way at this speed as a percentage of target delta
                        float actualDelta = _TargetMousePosition.Y - _PreviousMousePosition.Y;

                        actualDelta *= MOVEMENT_SPEED;

                        _PreviousMousePosition.Y += actualDelta;

                        // The handle moves by the same step as the eased position, so its travel
                        // follows the drag until the clamp stops it.
                        float newOffset = _CrankHandle.YOffset + actualDelta;

    					newOffset = UsefulThings.Clamp(newOffset, _TopOffset.Y, _BottomOffset.Y);

                        // set offset
                        _CrankHandle.YOffset = newOffset;

                        // With a step of 15, the target moves 5.25 further, so the gap shrinks by
                        // only 9.75 and the handle coasts.
                        if (_MouseReleased)
                            _TargetMousePosition.Y += actualDelta * GLIDE_SPEED;

                        // If the animation reached the end of the animation, the crank has been fired.
                        if (_CrankHandle.YOffset == _BottomOffset.Y && !_Fired && _IsEnabled )
                        {
                            // Call the event handler for OnCrank.
                            OnCrank?.Invoke();
                            // The exact equality above works because Clamp returns the bound
                            // itself once it is reached; _Fired stops a second OnCrank in the same
                            // pull.
                            _Fired = true;

                            // Player can't move the crank anymore once it has been fired.
                            _TargetMousePosition.Y = _PreviousMousePosition.Y;
                            // Setting the target equal to the eased position beforehand leaves no
                            // gap, so the handle stays at the bottom while holding.
                            _CurrentState = AnimState.CRANK_HOLDING;
                            _HoldTimeElapsed = TimeSpan.Zero;
                        }
                    }
                    else
                    {
                        // animate nicely back to the original location
                        if (_MouseReleased)
                        {
                            // Make the handle bounce.
                            _BounceAction = AnimationController.AddBouncingOffsetAction(_CrankHandle, BOUNCE_GRAVITY, BOUNCE_RESTITUTION, _CrankHandle.Offset, _TopOffset, TAction.EndBehaviour.STOP, OnBounceComplete);
                            // Without a release, the crank stays in MOVING and waits for more
                            // drag.
                            _CurrentState = AnimState.BOUNCING;
                        }
                    }

                    break;

                case AnimState.CRANK_HOLDING:
                    _HoldTimeElapsed += timeSinceLastUpdate;
                    // After the hold time, the handle bounces from its current offset back to the
                    // top offset.
                    if (_HoldTimeElapsed.TotalMilliseconds > _HoldTime)
                    {
                        // Make the handle bounce.
                        _BounceAction = AnimationController.AddBouncingOffsetAction(_CrankHandle, BOUNCE_GRAVITY, BOUNCE_RESTITUTION, _CrankHandle.Offset, _TopOffset, TAction.EndBehaviour.STOP, OnBounceComplete);
                        _CurrentState = AnimState.BOUNCING;
                    }
                    break;


                case AnimState.BOUNCING:

                    // The animation controller moves the handle here, and OnBounceComplete ends
                    // the state.
                    break;
            }

            // Set the crank scale.
            float crankRatio = _CrankHandle.YOffset / (_TopOffset.Y);
            // The shaft's Y scale is the handle offset over the top offset: 1 at the top, 0.5 at
            // YOffset -50 with a top of -100, and negative past zero.
            _CrankShaft.ScaleY = crankRatio;
        }
        #endregion

        #endregion
    }
}
