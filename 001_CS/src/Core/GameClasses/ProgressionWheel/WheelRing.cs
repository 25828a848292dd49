/*
 * Runs one ring of a progression wheel: a background sprite plus an array of WheelSegment sprites
 * around it, laid out from WheelTypes.GetSegments for the ring type. StartSpin picks the target
 * segment and its stopping angle, then moves the state out of IDLE. From then on each Update
 * advances a SpinState machine that speeds up along a sigmoid, spins at speed, eases into the
 * target angle, flashes the target and ends in the state IsFinished reports. Every Update also
 * runs the grey-level fade requested through SetLit and sets the rotation of the ring and every
 * segment from _ActiveRotation. Reset must run before another spin, since StartSpin only accepts
 * IDLE.
 */
using System;
using CS.Core.GameClasses.Objects.Map;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;
using Object = Kraken.Core.Object;

namespace CS.Core.GameClasses.ProgressionWheel
{
    public class WheelRing : Sprite
    {
        #region inner types

        /// <summary>
        /// States run in declaration order because every transition is (int)state + 1, so inserting
        /// or reordering members changes the sequence. PRE_ACCEL, PRE_SPINNING and STOPPED_LERP
        /// each last a single Update.
        /// </summary>
        protected enum SpinState
        {
            IDLE,
            PRE_ACCEL,
            ACCEL,
            PRE_SPINNING,
            SPINNING,
            PRE_SLOWDOWN,
            SLOWING,
            STOPPED_LERP,
            STOPPED_ANIM,
            STOPPED
        }

        #endregion

        #region member variables
        /// <summary>
        /// Ring position; it selects the layout, segment scale, asset suffix and sound names, and
        /// for MIDDLE_WHEEL the reversed turning direction.
        /// </summary>
        private readonly WheelTypes.RingType _Loc;
        /// <summary>
        /// Grey levels for Colour: FULLY_LIT is full brightness and UNLIT dims to 40%.
        /// </summary>
        private const float FULLY_LIT = 1f;
        /// <summary>
        /// Seconds left of the current SetLit fade; it counts down every Update and goes negative
        /// once the fade is done.
        /// </summary>
        private TimeSpan _TimeTilFullyFaded;
        const string SEG_ROOT = "Graphics/LevelWheel/Segments/";

        /// <summary>
        /// Half-width of the sigmoid input range: ACCEL runs the input from -4 to +4.
        /// </summary>
        protected const float ACCEL_SIG_DURATION = 4f;

        /// <summary>
        /// Seconds of constant-speed spinning, counted only in SPINNING, before the stopping angle
        /// is fixed.
        /// </summary>
        private const double SPIN_DURATION = 0.1;

        private const double TIME_TO_FULLY_FADE = 1.2;

        private const float UNLIT = 0.4f;

        /// <summary>
        /// Sigmoid output reached by the end of ACCEL; it stays the speed factor through SPINNING
        /// and PRE_SLOWDOWN.
        /// </summary>
        protected float _AccelFactor;
        /// <summary>
        /// Unwrapped angle in radians that only grows during a spin; StartSpin wraps it back under
        /// 2π.
        /// </summary>
        protected float _ActiveRotation;
        protected SpinState _AnimState;
        protected readonly int _SegDist;
        protected WheelSegment[] _Segs;
        protected float _StartSigmoidTime = -ACCEL_SIG_DURATION;
        /// <summary>
        /// Value of _ActiveRotation at which _TargetSeg sits at angle zero; it is kept at or above
        /// _ActiveRotation.
        /// </summary>
        protected float _TargetRotationOffset;
        protected WheelSegment _TargetSeg;
        /// <summary>
        /// Starts at FULLY_LIT, so a first SetLit(true) does nothing.
        /// </summary>
        private float _TargetFadeValue = FULLY_LIT;
        /// <summary>
        /// Countdown shared by SPINNING (0.1 s) and STOPPED_ANIM (2 s).
        /// </summary>
        protected TimeSpan _TimeTilStateAdvance;

        /// <summary>
        /// Top speed in radians per second.
        /// </summary>
        protected const float ROTATION_VELOCITY = 5.5f;

        #endregion member variables

        public WheelRing(WheelTypes.RingType ringLoc, int zValue, Texture bg, int segDist,
            int numSegments, Anchor topLeftAnchor) : base(zValue, bg, 0, 0)
        {
            // ParentAnchor and _Loc are set before CreateSegments because it hands the anchor to
            // each segment and reads the ring type for its layout. Dispose undoes the
            // UpdateService registration.
            ParentAnchor = topLeftAnchor;
            _SegDist = segDist;
            VerticalAlign = VerticalAlignment.CENTER;
            HorizontalAlign = HorizontalAlignment.CENTER;
            _AnimState = SpinState.IDLE;
            _Loc = ringLoc;
            CreateSegments(numSegments);

            UpdateService.RegisterUpdateableObject(this);
        }

        #region properties

        public override float Alpha
        {
            set
            {
                // Setting alpha on the ring also sets it on every segment, so they fade together.
                base.Alpha = value;
                foreach (var s in _Segs)
                {
                    s.Alpha = value;
                }
            }
            get { return base.Alpha; }
        }

        public override bool Visible
        {
            set
            {
                base.Visible = value;
                // The null check lets this run before CreateSegments has filled _Segs.
                if (_Segs != null)
                {
                    foreach (var s in _Segs)
                    {
                        s.Visible = value;
                    }
                }
            }
            get { return base.Visible; }
        }

        #endregion properties

        #region static functions

        /// <summary>
        /// Joins the segment kind and the ring suffix. For example, (CREDIT, 2) on MIDDLE_WHEEL
        /// gives SegCredit_2Mid and (ARROW, 0) on INNER_WHEEL gives SegArrowInner. The tuple's
        /// number is ignored for arrows, and an unlisted kind falls back to an arrow.
        /// </summary>
        public static string GetAssetName(WheelTypes.RingType ringType, Tuple<WheelTypes.SegmentType, int> segment)
        {
            switch (segment.Item1)
            {
                case WheelTypes.SegmentType.ARROW:
                    return "SegArrow" + GetAssetNameSuffix(ringType);
                case WheelTypes.SegmentType.CREDIT:
                    return "SegCredit_" + segment.Item2 + GetAssetNameSuffix(ringType);
                case WheelTypes.SegmentType.MORE_XP:
                    return "SegXp_" + segment.Item2 + GetAssetNameSuffix(ringType);
                case WheelTypes.SegmentType.UNLOCK_FRUIT:
                    return GetFruitAssetName(segment.Item2) + GetAssetNameSuffix(ringType);
                default:
                    return "SegArrow" + GetAssetNameSuffix(ringType);
            }
        }

        public static string GetAssetNameSuffix(WheelTypes.RingType ringType)
        {
            // Unlisted ring values, NUM_TYPES among them, use the outer-ring suffix.
            switch (ringType)
            {
                case WheelTypes.RingType.OUTER_WHEEL:
                    return "Outer";
                case WheelTypes.RingType.MIDDLE_WHEEL:
                    return "Mid";
                case WheelTypes.RingType.INNER_WHEEL:
                    return "Inner";
                default:
                    return "Outer";
            }
        }

        public static string GetFruitAssetName(int fruit)
        {
            // The int is a Map.SymbolType value; any symbol not listed maps to the orange image.
            switch ((Objects.Map.Map.SymbolType)fruit)
            {
                case Objects.Map.Map.SymbolType.ORANGE:
                    return "SegOrange";
                case Objects.Map.Map.SymbolType.LEMON:
                    return "SegLemon";
                case Objects.Map.Map.SymbolType.CHERRY:
                    return "SegCherry";
                case Objects.Map.Map.SymbolType.PLUM:
                    return "SegPlum";
                case Objects.Map.Map.SymbolType.STRAWBERRY:
                    return "SegStrawberry";
                case Objects.Map.Map.SymbolType.SEVEN:
                    return "SegSeven";
                case Objects.Map.Map.SymbolType.MELON:
                    return "SegMelon";
                case Objects.Map.Map.SymbolType.STAR:
                    return "SegStar";
                default:
                    return "SegOrange";
            }
        }

        public static Texture GetTextureFromSegType(WheelTypes.RingType loc, Tuple<WheelTypes.SegmentType, int> seg)
        {
            // For example, (MORE_XP, 1) on the outer ring loads
            // Graphics/LevelWheel/Segments/SegXp_1Outer.png.
            return TextureManager.GetTexture(SEG_ROOT + GetAssetName(loc, seg) + ".png");
        }

        #endregion static functions

        #region creation

        public void CreateSegments(int numSegments)
        {
            // Disposes any previous segments, then builds numSegments new ones from the ring's
            // layout list. numSegments can be at most the list length (14 for each ring); a larger
            // value fails in the list indexer.
            if (_Segs != null)
            {
                foreach (var s in _Segs)
                {
                    s.Dispose();
                }
            }
            var creation = WheelTypes.GetSegments(_Loc);

            _Segs = new WheelSegment[numSegments];
            for (int i = 0; i < numSegments; i++)
            {
                _Segs[i] = new WheelSegment(LayoutOrders.GetZValue("WheelSegment"), creation[i], ParentAnchor);
            }

            var t = new Texture[numSegments];

            for (int i = 0; i < numSegments; i++)
            {
                t[i] = GetTextureFromSegType(_Loc, creation[i]);
            }

            SetSegTextures(t);
            // Segment i sits at _ActiveRotation (negated for the middle ring, which turns the
            // other way) plus i/N of a turn, wrapped by %. With 14 segments at rest, segment 3
            // sits at 3·2π/14 ≈ 1.35 rad. C# % keeps the sign, so middle-ring angles can come out
            // negative.
            var rotationMultiplier = _Loc == WheelTypes.RingType.MIDDLE_WHEEL ? -1 : 1;
            for (int i = 0; i < _Segs.Length; i++)
            {
                _Segs[i].Rotation = (float)(((_ActiveRotation * rotationMultiplier) + ((i) / (float)_Segs.Length) * Math.PI * 2) % (Math.PI * 2));
            }
        }

        #endregion creation

        #region disposal

        public override void Dispose()
        {
            UpdateService.UnRegisterUpdateableObject(this);
            // Segments are disposed and their slots nulled, but the array itself stays, so a
            // caller holding it from GetSegments sees nulls.
            for (var i = 0; i < _Segs.Length; i++)
            {
                _Segs[i].Dispose();
                _Segs[i] = null;
            }
            base.Dispose();
        }

        public WheelSegment[] GetSegments()
        {
            // Returns the ring's own array rather than a copy, so segments swapped in by
            // UpdateSegments show through it.
            return _Segs;
        }

        #endregion disposal

        /// <summary>
        /// Gets the segment the current spin is aimed at
        /// </summary>
        /// <returns></returns>
        public WheelSegment GetTargetSegment()
        {
            return _TargetSeg;
        }

        #region api

        public bool IsFinished()
        {
            return _AnimState == SpinState.STOPPED;
        }

        public void LightAllSegs(bool targetLit)
        {
            for (int i = 0; i < _Segs.Length; i++)
            {
                LightSeg(i, targetLit);
            }
        }

        public void LightOnlyTarget()
        {
            // Fades the ring background down and dims every segment except _TargetSeg. The
            // target's colour is left as it is; StartSpin lit all segments.
            SetLit(false);
            for (int i = 0; i < _Segs.Length; i++)
            {
                if (_Segs[i] != _TargetSeg)
                {
                    LightSeg(i, false);
                }
            }
        }

        public void LightSeg(int seg, bool toLit)
        {
            // Sets the grey level to 1 or 0.4 at once, unlike the timed ring fade in SetLit.
            _Segs[seg].Colour = new Colour(toLit ? FULLY_LIT : UNLIT,
                                           toLit ? FULLY_LIT : UNLIT,
                                           toLit ? FULLY_LIT : UNLIT);
        }

        /// <summary>
        /// Resets all segs to being lit
        /// </summary>
        public void Reset()
        {
            // Reset and the constructor are the only places that return the state to IDLE, which
            // StartSpin requires.
            _AnimState = SpinState.IDLE;
            SetLit(true);
            LightAllSegs(true);
        }


        /// <summary>
        /// Flags the wheel to fade in or fade out
        /// </summary>
        /// <param name="targetLit"></param>
        public void SetLit(bool targetLit)
        {
            // Skips when the requested end value is already the target, so repeated calls don't
            // restart the 1.2 s fade. Otherwise the countdown restarts and Update blends toward
            // the new value.
            if ((Math.Abs(_TargetFadeValue - FULLY_LIT) < 0.001f) & targetLit ||
                (Math.Abs(_TargetFadeValue - UNLIT) < 0.001f) && !targetLit)
            {
                return;
            }
            _TimeTilFullyFaded = TimeSpan.FromSeconds(TIME_TO_FULLY_FADE);
            _TargetFadeValue = targetLit ? FULLY_LIT : UNLIT;
        }

        public void SetSegTextures(Texture[] segments)
        {
            // Expects no more textures than there are segments.
            for (int i = 0; i < segments.Length; i++)
            {
                var seg = _Segs[i];
                seg.Texture = segments[i];
                seg.ParentAnchor = ParentAnchor;
                // Places the segment _SegDist above the anchor. The rotation origin is the negated
                // offset, pointing back at the anchor, so all segments pivot on the same centre.
                seg.SetOffset(-new Vector2(0, _SegDist));
                seg.RotationOrigin = -seg.Offset;
                // Smaller rings get smaller segments; any other ring value leaves the scale
                // unchanged.
                switch (_Loc)
                {
                    case WheelTypes.RingType.OUTER_WHEEL:
                        seg.Scale = 1;
                        break;
                    case WheelTypes.RingType.MIDDLE_WHEEL:
                        seg.Scale = 0.9f;
                        break;
                    case WheelTypes.RingType.INNER_WHEEL:
                        seg.Scale = 0.75f;
                        break;
                }
                seg.Visible = true;
                seg.HorizontalAlign = HorizontalAlignment.CENTER;
                seg.VerticalAlign = VerticalAlignment.CENTER;
            }
        }

        public float SigmoidCurve(float x)
        {
            // Logistic curve: -4 gives about 0.018, 0 gives 0.5 and 4 gives about 0.982.
            return (1 / (1 + ((float)Math.Exp(-x))));
        }

        public void StartSpin(Tuple<WheelTypes.SegmentType, int> targetSym)
        {
            // Throws unless IDLE, so a ring that has finished needs Reset first.
            if (_AnimState != SpinState.IDLE)
            {
                throw new Exception("Not prepared to spin at this point! " + (_AnimState));
            }

            // Wraps the accumulated angle under 2π so it does not keep growing across spins.
            _ActiveRotation = _ActiveRotation % ((float)Math.PI * 2);
            SetLit(true);
            for (int i = 0; i < _Segs.Length; i++)
            {
                LightSeg(i, true);
            }
            _TargetRotationOffset = 0;
            // The sign is opposite to the display multiplier in Update. Segment i shows at
            // m·rotation + i·w, which is zero when rotation = -m·i·w. For example, outer ring, 14
            // segments, target index 3: w ≈ 0.449, offset ≈ -1.346, raised by 2π below to ≈ 4.937,
            // and 4.937 + 3·0.449 = 2π.
            var rotationMultiplier = _Loc == WheelTypes.RingType.MIDDLE_WHEEL ? 1 : -1;
            var segWidth = (1 / (double)_Segs.Length) * (Math.PI * 2);
            var i2 = 0;
            // The first segment matching both kind and value wins, so duplicates resolve to the
            // lowest index. With no match, i2 ends at the segment count and _TargetSeg keeps its
            // previous value.
            for (; i2 < _Segs.Length; i2++)
            {
                if (_Segs[i2].SegmentType.Item1 == targetSym.Item1 &&
                    _Segs[i2].SegmentType.Item2 == targetSym.Item2)
                {
                    _TargetSeg = _Segs[i2];
                    break;
                }
            }
            _TargetRotationOffset = (float)(segWidth * i2) * rotationMultiplier;

            // Rotation only increases during a spin, so the target is moved ahead a whole turn at
            // a time until it lies in front.
            while (_TargetRotationOffset < _ActiveRotation)
            {
                _TargetRotationOffset += (float)Math.PI * 2;
            }

            // This countdown is not touched until SPINNING.
            _TimeTilStateAdvance = TimeSpan.FromSeconds(SPIN_DURATION);
            // Moves IDLE to PRE_ACCEL; the next Update starts the motion.
            _AnimState = (SpinState)((int)_AnimState + 1);
        }

        #endregion api

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            base.Update(timeSinceLastUpdate);
            var rotationMultiplier = _Loc == WheelTypes.RingType.MIDDLE_WHEEL ? -1 : 1;

            // Linear blend from the opposite end value to _TargetFadeValue, where d is the
            // fraction of the 1.2 s still left. For example, fading to UNLIT with 0.6 s left gives
            // d = 0.5 and a grey of 1·0.5 + 0.4·0.5 = 0.7. The blend always starts from the
            // opposite end, not from the current colour.
            _TimeTilFullyFaded -= timeSinceLastUpdate;
            if (_TimeTilFullyFaded > TimeSpan.Zero)
            {
                var d = (float)UsefulThings.Clamp(_TimeTilFullyFaded.TotalSeconds / TIME_TO_FULLY_FADE, 0d, 1d);
                var dummy = Math.Abs(_TargetFadeValue - FULLY_LIT) < 0.001f ? UNLIT : FULLY_LIT;
                Colour = new Colour(dummy * d + _TargetFadeValue * (1 - d),
                                    dummy * d + _TargetFadeValue * (1 - d),
                                    dummy * d + _TargetFadeValue * (1 - d));
            }

            else if (Math.Abs(Colour.R - _TargetFadeValue) > 0.001f)
            {
                // After the fade, snaps exactly to the target in case the last blended frame
                // stopped short.
                Colour = new Colour(_TargetFadeValue, _TargetFadeValue, _TargetFadeValue);
            }

            switch (_AnimState)
            {
                case SpinState.PRE_ACCEL:
                    AudioManager.PlayAudio("OnSpinStart");
                    _StartSigmoidTime = -ACCEL_SIG_DURATION;
                    _AnimState = (SpinState)((int)_AnimState + 1);
                    // The sound name carries the ring index plus one (outer 1, middle 2, inner 3);
                    // STOPPED_LERP stops it by the same name.
                    AudioManager.PlayAudio("ProgWheel" + ((int)_Loc + 1) + "Loop", -1, 1f, 1f, true);
                    break;
                case SpinState.ACCEL:
                    // The sigmoid input runs at five times real time from -4 to 4. Acceleration
                    // therefore takes 8/5 = 1.6 s and ends near 0.982·5.5 ≈ 5.4 rad/s.
                    _StartSigmoidTime += (float)timeSinceLastUpdate.TotalSeconds * 5f;
                    _AccelFactor = SigmoidCurve(_StartSigmoidTime);
                    _ActiveRotation += _AccelFactor * ROTATION_VELOCITY * (float)timeSinceLastUpdate.TotalSeconds;
                    if (_StartSigmoidTime >= ACCEL_SIG_DURATION)
                    {
                        _AnimState = (SpinState)((int)_AnimState + 1);
                    }
                    break;
                case SpinState.PRE_SPINNING:
                    _AnimState = (SpinState)((int)_AnimState + 1);
                    break;
                case SpinState.SPINNING:
                    _ActiveRotation += _AccelFactor * ROTATION_VELOCITY * (float)timeSinceLastUpdate.TotalSeconds;
                    _TimeTilStateAdvance -= timeSinceLastUpdate;
                    // Clamping to zero lets the equality check below fire even when a frame
                    // overshoots.
                    if (_TimeTilStateAdvance < TimeSpan.Zero)
                        _TimeTilStateAdvance = TimeSpan.Zero;
                    if (_TimeTilStateAdvance == TimeSpan.Zero)
                    {
                        // Fixes the stopping angle now: it is moved ahead of the current angle and
                        // given one extra turn, so at least one full turn remains.
                        while (_TargetRotationOffset < _ActiveRotation)
                            _TargetRotationOffset += (float)(Math.PI * 2);
                        //Ta-da, one extra spin
                        _TargetRotationOffset += (float)(Math.PI * 2);
                        _AnimState = (SpinState)((int)_AnimState + 1);
                    }
                    break;
                case SpinState.PRE_SLOWDOWN:
                    _ActiveRotation += _AccelFactor * ROTATION_VELOCITY * (float)timeSinceLastUpdate.TotalSeconds;
                    // Keeps full speed until less than one turn is left, then starts easing in.
                    if ((_TargetRotationOffset - _ActiveRotation) < (Math.PI * 2))
                        _AnimState = (SpinState)((int)_AnimState + 1);
                    break;
                case SpinState.SLOWING:
                    _StartSigmoidTime -= (float)timeSinceLastUpdate.TotalSeconds;
                    // Speed is twice the remaining angle, clamped to 0.15–5.5 rad/s. For example,
                    // 2 rad left gives 4 rad/s, and 0.05 rad gives 0.1, raised to 0.15. The floor
                    // stops the approach from stalling, and any overshoot makes the remaining
                    // angle negative, which also ends the state.
                    var targetVelocity = (_TargetRotationOffset - _ActiveRotation) * 2;
                    targetVelocity = UsefulThings.Clamp(targetVelocity, 0.15f, ROTATION_VELOCITY);
                    _ActiveRotation += targetVelocity * (float)timeSinceLastUpdate.TotalSeconds;
                    if (_TargetRotationOffset - _ActiveRotation < 0.001f)
                    {
                        // Snapping to the exact target lines the chosen segment up at angle zero.
                        _ActiveRotation = _TargetRotationOffset;
                        _AnimState = (SpinState)((int)_AnimState + 1);
                    }
                    break;
                case SpinState.STOPPED_LERP:
                    // Make the target seg sparkle
                    AnimationController.AddAlphaAction(_TargetSeg, 1.0f, 2.0f, 0.2f, 0.0f, 1.0f,
                                                       FlashingColourAction.FlashingType.REGULAR);
                    // Lasts one frame: starts flashing the target, arms a 2 s wait, and swaps the
                    // spinning sound for the arrow sound or the ring-specific end sound.
                    _TimeTilStateAdvance = TimeSpan.FromSeconds(2);
                    AudioManager.StopAudio("ProgWheel" + ((int)_Loc + 1) + "Loop");
                    AudioManager.PlayAudio(
                        _TargetSeg.SegmentType.Item1 == WheelTypes.SegmentType.ARROW ? "ProgWheelArrow" : "ProgWheel" + ((int)_Loc + 1) + "End");
                    _AnimState = (SpinState)((int)_AnimState + 1);
                    break;
                case SpinState.STOPPED_ANIM:
                    _TimeTilStateAdvance -= timeSinceLastUpdate;
                    if (_TimeTilStateAdvance < TimeSpan.Zero)
                        _TimeTilStateAdvance = TimeSpan.Zero;
                    if (_TimeTilStateAdvance == TimeSpan.Zero)
                    {
                        // Makes the target visible once the 2 s wait ends; the next state,
                        // STOPPED, is what IsFinished reports.
                        _TargetSeg.Visible = true;
                        _AnimState = (SpinState)((int)_AnimState + 1);
                    }
                    break;
            }
            // Runs in every state, so the ring and its segments always follow _ActiveRotation; the
            // middle ring turns the opposite way.
            Rotation = _ActiveRotation * rotationMultiplier;
            for (int i = 0; i < _Segs.Length; i++)
            {
                _Segs[i].Rotation = (float)(((_ActiveRotation * rotationMultiplier) + ((i + 0) / (float)_Segs.Length) * Math.PI * 2) % (Math.PI * 2));
            }
        }

        public void UpdateSegments(Map.SymbolType fruitType)
        {
            // Rebuilds each segment showing this fruit's unlock from a fresh layout. If the fruit
            // is now unlocked, GetFruitSegment makes that slot an arrow. The new segment keeps the
            // old one's colour and slot angle and takes the ring's visibility.
            var creation = WheelTypes.GetSegments(_Loc);
            var rotationMultiplier = _Loc == WheelTypes.RingType.MIDDLE_WHEEL ? -1 : 1;
            for (var i = 0; i < _Segs.Length; i++)
            {
                if (_Segs[i].SegmentType.Item1 == WheelTypes.SegmentType.UNLOCK_FRUIT && _Segs[i].SegmentType.Item2 == (int)fruitType)
                {
                    var dummy = _Segs[i].Colour;
                    _Segs[i].Dispose();
                    _Segs[i] = new WheelSegment(LayoutOrders.GetZValue("WheelSegment"), creation[i], ParentAnchor)
                    {
                        Texture =
                            TextureManager.GetTexture(SEG_ROOT + GetAssetName(_Loc, creation[i]) + ".png"),
                                        ParentAnchor = ParentAnchor,
                                        Offset = -new Vector2(0, _SegDist),
                        
                    };
                    // Same placement as SetSegTextures, except that NUM_TYPES leaves the scale
                    // alone here and any other unlisted value throws.
                    _Segs[i].RotationOrigin = -_Segs[i].Offset;
                    switch (_Loc)
                    {
                        case WheelTypes.RingType.OUTER_WHEEL:
                            _Segs[i].Scale = 1.0f;
                            break;
                        case WheelTypes.RingType.MIDDLE_WHEEL:
                            _Segs[i].Scale = 0.9f;
                            break;
                        case WheelTypes.RingType.INNER_WHEEL:
                            _Segs[i].Scale = 0.75f;
                            break;
                        case WheelTypes.RingType.NUM_TYPES:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    _Segs[i].Visible = Visible;
                    _Segs[i].HorizontalAlign = HorizontalAlignment.CENTER;
                    _Segs[i].VerticalAlign = VerticalAlignment.CENTER;
                    _Segs[i].Rotation = (float)(((_ActiveRotation * rotationMultiplier) + ((i) / (float)_Segs.Length) * Math.PI * 2) % (Math.PI * 2));
                    _Segs[i].Colour = dummy;
                }
            }
        }
    }
}
