/*
 * Spins an abstract ring of WheelSegment objects around a background sprite and brings it to rest
 * with a chosen segment at a fixed angle. StartSpin computes the target rotation and moves to
 * ONSTART. Update then steps through several phases: acceleration along a sigmoid curve, a timed
 * cruise at constant speed, a lead-in until less than one turn remains, and a slowdown
 * proportional to the remaining angle. A final wait for the target segment's animation comes
 * before COMPLETE. Each phase is a virtual hook that returns true when done, followed by a Post
 * method that changes the state. After every update, UpdateRotation copies _CurrentRotation to the
 * background and to each segment, spaced evenly around the circle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using Kraken.Core.Numbers;
using OpenTK;

namespace Kraken.Core.GameLogic.Wheel
{
    public abstract class WheelRing : GameObject, IAlphable, IScalable, IColourable
    {
        /// <summary>
        /// Used both as the default cruise time in seconds and as the bound of the sigmoid time
        /// range, which runs from -3 s to 3 s.
        /// </summary>
        private const float DEFAULT_ACCEL_DURATION = 3.0f;
        /// <summary>
        /// Cruise speed in radians per second, since rotation advances by velocity times elapsed
        /// seconds and is compared against 2π.
        /// </summary>
        protected const float DEFAULT_VELOCITY = 11.0f;

        protected enum RingState
        {
            IDLE,
            ONSTART,
            ACCEL,
            SPINNING,
            PREDECEL,
            DECEL,
            PRECOMPLETE,
            COMPLETE
        }
       
        protected readonly TimeSpan _DefaultSpinDuration = TimeSpan.FromSeconds(DEFAULT_ACCEL_DURATION);

        protected float _RotationVelocity;
        protected TimeSpan _SpinDuration;

        public int WheelId { get; set; }

        protected float _CurrentRotation;
        protected float _SegmentDistance;
        protected List<WheelSegment> _Segments = new List<WheelSegment>();
        protected float _TargetRotation;
        protected WheelSegment _TargetSegment;
        /// <summary>
        /// Elapsed cruise time; PostAccel resets it and OnSpinning compares it with _SpinDuration.
        /// </summary>
        protected TimeSpan _TimeTilStateAdvance;
        protected float _CurrentVelocity;

        protected readonly Sprite _Background;
        
        protected RingState _CurrentState;

        /// <summary>
        /// Input to the sigmoid during ACCEL. It starts at -3 s and advances five times faster than
        /// real time.
        /// </summary>
        protected TimeSpan _SigmoidTime;

        /// <summary>
        /// The background is created before the segments, and ParentAnchor is set after
        /// CreateSegments so the anchor reaches the background and every segment. CreateSegments
        /// must fill _Segments, which the field initializer has already created.
        /// </summary>
        protected WheelRing(int wheelId, int segmentDistance, int numSegments, Anchor parentAnchor)
            : base(true)
        {
            WheelId = wheelId;

            _Background = CreateBackground();
            AddSprite(_Background);

            _SegmentDistance = segmentDistance;
            _SpinDuration = _DefaultSpinDuration;

            CreateSegments(numSegments, parentAnchor);
            ParentAnchor = parentAnchor;

            _CurrentVelocity = 0;
            _CurrentState = RingState.IDLE;
        }

        #region Virtual Methods

        protected abstract void CreateSegments(int numSegments, Anchor parentAnchor);

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            switch (_CurrentState)
            {
                case RingState.IDLE:
                    OnIdle(timeSinceLastUpdate);
                    break;

                case RingState.ONSTART:
                    if (OnStart(timeSinceLastUpdate))
                        PostStart();
                    break;

                case RingState.ACCEL:
                    if (OnAccel(timeSinceLastUpdate))
                        PostAccel();
                    break;

                case RingState.SPINNING:
                    if (OnSpinning(timeSinceLastUpdate))
                        PostSpinning();
                    break;

                case RingState.PREDECEL:
                    if (OnPreDecel(timeSinceLastUpdate))
                        PostPreDecel();
                    break;

                case RingState.DECEL:
                    if (OnDecel(timeSinceLastUpdate))
                        PostDecel();
                    break;

                case RingState.PRECOMPLETE:
                    if (OnPreComplete(timeSinceLastUpdate))
                        PostPreComplete();
                    break;

                case RingState.COMPLETE:
                    OnComplete(timeSinceLastUpdate);
                    break;
            }

            // Runs after the switch in every state, IDLE and COMPLETE included, so the sprites
            // always show _CurrentRotation.
            UpdateRotation();
        }

        protected abstract void OnIdle(TimeSpan timeSinceUpdate);

        #region Segment Spinning
        
        #region Starting

        /// <summary>
        /// Segment i is drawn at _CurrentRotation plus i/Count of a turn, so a rotation of
        /// -segAngle*segmentId brings the chosen segment to a multiple of 2π. Example with 8
        /// segments: segAngle = π/4 ≈ 0.785, and segment 3 gives -2.356. With _CurrentRotation at
        /// 1.0, the loop adds 2π once, giving 3.927, the first such angle not below the current
        /// one. An id outside 0..Count-1 makes the list indexer throw.
        /// </summary>
        public virtual void StartSpin(int segmentId)
        {
            if (_Segments.Count <= 0)
                throw new ArgumentOutOfRangeException("_Segments", "No segments have been created for the wheel!");

            // Wrapped into one turn first, so the loop below only has to add a few turns.
            _CurrentRotation = _CurrentRotation % MathHelper.TwoPi;
            float segAngle = 1f / _Segments.Count * MathHelper.TwoPi;
            _TargetRotation = -segAngle * segmentId;
            _TargetSegment = _Segments[segmentId];

            while (_TargetRotation < _CurrentRotation)
            {
                _TargetRotation += MathHelper.TwoPi;
            }
            _CurrentState = RingState.ONSTART;
        }

        public virtual void Reset()
        {
            // Only the state changes. Rotation, velocity and target are kept, so the next
            // StartSpin continues from the current angle.
            _CurrentState = RingState.IDLE;
        }

        protected virtual bool OnStart(TimeSpan timeSinceUpdate)
        {
            return true;
        }

        protected virtual void PostStart()
        {
            _CurrentState = RingState.ACCEL;
            // With the 5× rate in OnAccel, sigmoid time goes from -3 s to 3 s in 6 / 5 = 1.2 s of
            // real time.
            _SigmoidTime = TimeSpan.FromSeconds(-DEFAULT_ACCEL_DURATION);
        }

        protected virtual bool OnAccel(TimeSpan timeSinceUpdate)
        {
            _SigmoidTime = _SigmoidTime + TimeSpan.FromSeconds(timeSinceUpdate.TotalSeconds * 5);
            float numalp = Equations.CalculateSigmoidPosition(_SigmoidTime);
            // Math.Max stops the velocity from falling during ACCEL, so the ring only speeds up
            // towards DEFAULT_VELOCITY times the sigmoid value.
            _CurrentVelocity = Math.Max(_CurrentVelocity, numalp * DEFAULT_VELOCITY);

            _CurrentRotation += _CurrentVelocity * (float)timeSinceUpdate.TotalSeconds;

            return _SigmoidTime >= TimeSpan.FromSeconds(DEFAULT_ACCEL_DURATION);
        }

        protected virtual void PostAccel()
        {
            _CurrentState = RingState.SPINNING;
            // The cruise timer starts from zero. With the default _SpinDuration of 3 s, the ring
            // cruises about three seconds at the speed it reached in ACCEL.
            _TimeTilStateAdvance = TimeSpan.Zero;
        }

        #endregion

        #region SpinOnWheel (lol)

        protected virtual bool OnSpinning(TimeSpan timeSinceUpdate)
        {
            _CurrentRotation += _CurrentVelocity * (float)timeSinceUpdate.TotalSeconds;
            
            _TimeTilStateAdvance += timeSinceUpdate;

            return _TimeTilStateAdvance >= _SpinDuration;
        }

        protected virtual void PostSpinning()
        {
            // Both values move by whole turns, so the target segment's final angle is unchanged;
            // the target gains one extra turn of travel. Example: a target of 3.927 and a wrapped
            // current of 5.0 give a new target of 10.21, a gap of 5.21 rad.
            _CurrentRotation = _CurrentRotation % MathHelper.TwoPi;
            _TargetRotation += MathHelper.TwoPi;

            _CurrentState = RingState.PREDECEL;
        }
        #endregion

        #region Ending

        protected virtual bool OnPreDecel(TimeSpan timeSinceUpdate)
        {
            _CurrentRotation += _CurrentVelocity * (float)timeSinceUpdate.TotalSeconds;
            // Keeps cruising until less than a full turn remains. In the example above, 5.21 is
            // already below 2π ≈ 6.28, so DECEL begins on the next update.
            return (_TargetRotation - _CurrentRotation) < Math.PI * 2;
        }

        protected virtual void PostPreDecel()
        {
            _CurrentState = RingState.DECEL;
        }

        protected virtual bool OnDecel(TimeSpan timeSinceUpdate)
        {
            // Speed is twice the remaining angle, passed through Clamp with 0.15 as the lower
            // bound and the cruise speed as the upper. With 2 rad left this gives 4 rad/s; near
            // the end, the 0.15 floor keeps the ring moving until the gap closes.
            float velocity = (float)(_TargetRotation - _CurrentRotation) * 2.0f;
            velocity = velocity.Clamp(0.15f, _CurrentVelocity);
            _CurrentRotation += velocity * (float)timeSinceUpdate.TotalSeconds;

            // An overshoot leaves a negative gap, which also passes this test.
            return (_TargetRotation - _CurrentRotation) < 0.001f;
        }

        protected virtual void PostDecel()
        {
            // Snaps exactly onto the target so the segment lands on its angle whatever the size of
            // the last step, then stops the ring and starts the segment's animation.
            _CurrentRotation = _TargetRotation;
            _CurrentVelocity = 0;
            _TargetSegment.StartAnimating();
            _CurrentState = RingState.PRECOMPLETE;
        }

        protected virtual bool OnPreComplete(TimeSpan timeSinceUpdate)
        {
            // With the default WheelSegment.AnimComplete, this phase ends after one update.
            return _TargetSegment.AnimComplete();   
        }

        protected virtual void PostPreComplete()
        {
            _CurrentState = RingState.COMPLETE;
            _TargetSegment.StopAnimating();
        }

        protected virtual void OnComplete(TimeSpan timeSinceUpdate)
        {
            
        }

        #endregion

        #endregion

        #endregion

        #region Implementation

        #region Public Accessors

        /// <summary>
        /// Callers get the ring's own list, so changes to it change what UpdateRotation lays out.
        /// </summary>
        public List<WheelSegment> Segments { get { return _Segments; } }

        #endregion

        #region Disposable

        public override void Dispose()
        {
            // Disposes and removes every segment; the readonly background stays assigned.
            base.Dispose();
            foreach (WheelSegment segment in _Segments)
            {
                segment.Dispose();
            }
            _Segments.Clear();
        }

        #endregion

        #region Screen Position/ParentObj

        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;

                if (_Segments == null)
                    return;

                foreach (WheelSegment segment in _Segments)
                {
                    segment.Visible = value;
                }
            }
        }

        public override Anchor ParentAnchor
        {
            get { return base.ParentAnchor; }
            set
            {
                base.ParentAnchor = value;

                if (_Background == null)
                    return;
                _Background.ParentAnchor = value;

                foreach (WheelSegment segment in _Segments)
                {
                    segment.ParentAnchor = value;
                }
            }
        }

        #endregion

        #region Rendering

        protected Vector2 _Scale = Vector2.One;
        protected float _Alpha = 1.0f;
        protected Colour _Colour = Colour.White;

        public virtual float Alpha
        {
            get { return _Alpha; }
            set
            {
                _Alpha = value;
                if (_Background == null)
                    return;

                _Background.Alpha = value;

                if (_Segments == null)
                    return;

                foreach (WheelSegment segment in _Segments)
                {
                    segment.Alpha = value;
                }
            }
        }

        public virtual float Scale
        {
            set
            {
                ScaleX = value;
                ScaleY = value;
            }
        }

        public virtual float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                _Scale.X = value;
                if (_Background == null)
                    return;

                _Background.ScaleX = value;

                if (_Segments == null)
                    return;

                foreach (WheelSegment segment in _Segments)
                {
                    segment.ScaleX = value;
                }
            }
        }

        public virtual float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale.Y = value;
                if (_Background == null)
                    return;

                _Background.ScaleY = value;

                if (_Segments == null)
                    return;

                foreach (WheelSegment segment in _Segments)
                {
                    segment.ScaleY = value;
                }
            }
        }

        public virtual Colour Colour
        {
            get { return _Colour; }
            set
            {
                _Colour = value;
                if (_Background == null)
                    return;

                _Background.Colour = value;

                if (_Segments == null)
                    return;

                foreach (WheelSegment segment in _Segments)
                {
                    segment.Colour = value;
                }
            }
        }

        public override Vector2 Offset
        {
            get { return base.Offset; }
            set
            {
                base.Offset = value;
                if (_Background != null)
                    _Background.Offset = value;

                if (_Segments == null)
                    return;

                foreach (WheelSegment segment in _Segments)
                {
                    segment.Offset = value;
                }
            }
        }

        public override float XOffset
        {
            get { return base.XOffset; }
            set
            {
                base.XOffset = value;
                if (_Background != null)
                    _Background.XOffset = value;

                if (_Segments == null)
                    return;

                foreach (WheelSegment segment in _Segments)
                {
                    segment.XOffset = value;
                }
            }
        }

        public override float YOffset
        {
            get { return base.YOffset; }
            set
            {
                base.YOffset = value;
                if (_Background != null)
                    _Background.YOffset = value;

                if (_Segments == null)
                    return;

                foreach (WheelSegment segment in _Segments)
                {
                    segment.YOffset = value;
                }
            }
        }

        public void SetClipper(Vector4 clipBounds, bool clip)
        {
            // Sets the bounds and turns clipping on or off for every sprite this object holds, but
            // passes only the bounds on to the segments.
            foreach (Sprite sprite in GetSprites())
            {
                sprite.SetClipperBounds(clipBounds);
                sprite.SetClipperState(clip);
            }

            foreach (WheelSegment segment in _Segments)
            {
                segment.SetClipper(clipBounds);
            }
        }

        /// <summary>
        /// All GameObjects can have an Alpha temporarily overwritten from Invisible Overrides. They are empty, but may have VISIBLE SET to FALSE in overrides
        /// </summary>
        internal override void SetInvisibleOverride(bool invisibleOverride)
        {
            base.SetInvisibleOverride(invisibleOverride);
            foreach (WheelSegment segment in _Segments)
            {
                segment.SetInvisibleOverride(invisibleOverride);
            }
        }

        protected abstract Sprite CreateBackground();

        public virtual void UpdateRotation()
        {
            _Background.Rotation = _CurrentRotation;

            if (_Segments.Count > 0)
            {
                for (int i = 0; i < _Segments.Count; i++)
                {
                    // Example: with 4 segments and a ring rotation of 0.5, segment 1 gets 0.5 +
                    // π/2 ≈ 2.07.
                    _Segments[i].Rotation = _CurrentRotation + ((float)i / _Segments.Count) * MathHelper.TwoPi;
                }
            }
        }
        #endregion

        #region Accessors

        public WheelSegment TargetSegment { get { return _TargetSegment; } }

        public virtual bool IsComplete()
        {
            // IDLE counts as complete, so rings that were never started don't hold up
            // SegmentedWheel.OnSpin. A started ring reports complete only after its target
            // segment's animation has finished.
            return _CurrentState == RingState.IDLE || _CurrentState == RingState.COMPLETE;
        }
        #endregion
        #endregion
    }
}
