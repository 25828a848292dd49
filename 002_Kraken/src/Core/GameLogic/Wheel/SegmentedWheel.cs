/*
 * Drives an abstract spinning wheel made of an overlay sprite and a list of WheelRing objects
 * through a five-state machine in Update. StartSpin moves the wheel to SPINSTART. Once OnSpinStart
 * returns true, the ring at _CurrentWheel is started towards the segment that GetSpinResult picks.
 * The wheel then waits in SPINNING until every ring reports IsComplete, and passes through SPINEND
 * and FINISHED back to IDLE, each step gated by a virtual hook that returns true by default. The
 * layout and rendering setters copy each value onto the overlay and every ring so all parts stay
 * aligned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace Kraken.Core.GameLogic.Wheel
{
    public abstract class SegmentedWheel : GameObject, IAlphable, IScalable, IColourable
    {
        public enum WheelState : int
        {
            IDLE,
            SPINSTART,
            SPINNING,
            SPINEND,
            FINISHED
        }

        protected WheelState _CurrentState;
        /// <summary>
        /// Index into _Rings of the ring that PostSpinStart starts; StartSpin sets it back to 0.
        /// </summary>
        protected int _CurrentWheel;

        protected readonly List<WheelRing> _Rings;
        protected int _NumRings;

        protected Sprite _Overlay;

        /// <summary>
        /// CreateOverlay and CreateRings are virtual calls made from this base constructor, before
        /// any derived constructor body runs. The overlay must exist before ParentAnchor is set,
        /// since that setter throws when _Overlay is null. The rings must exist first so the setter
        /// can pass the anchor on to them.
        /// </summary>
        protected SegmentedWheel(Anchor centerAnchor)
            : base(true)
        {
            _Overlay = CreateOverlay();
            AddSprite(_Overlay);

            _Rings = CreateRings();

            ParentAnchor = centerAnchor;
            
            _CurrentState = WheelState.IDLE;
            _CurrentWheel = 0;
        }

        #region Virtual Methods

        protected abstract Sprite CreateOverlay();

        protected abstract List<WheelRing> CreateRings();

        /// <summary>
        /// Each update runs only the current state's hook, and the matching transition runs when
        /// that hook returns true. With the default hooks, SPINSTART, SPINEND and FINISHED each
        /// last one update.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            switch (_CurrentState)
            {
                case WheelState.IDLE:
                    OnIdle(timeSinceLastUpdate);
                    break;
                case WheelState.SPINSTART:
                    if (OnSpinStart(timeSinceLastUpdate))
                        PostSpinStart();
                    break;
                case WheelState.SPINNING:
                    if(OnSpin(timeSinceLastUpdate))
                        OnSpinComplete();
                    break;
                case WheelState.SPINEND:
                    if(OnSpinEnd(timeSinceLastUpdate))
                        PostSpinEnd();
                    break;
                case WheelState.FINISHED:
                    if(OnFinish(timeSinceLastUpdate))
                        FinishComplete();
                    break;
                default:
                    break;
            }
        }

        protected abstract void OnIdle(TimeSpan timeSinceUpdate);

        #region Spinning

        public virtual void StartSpin()
        {
            // A spin request is ignored while starting or spinning. It is accepted in SPINEND or
            // FINISHED, which restarts the sequence from ring 0.
            if (_CurrentState == WheelState.SPINSTART || _CurrentState == WheelState.SPINNING)
                return;

            _CurrentState = WheelState.SPINSTART;
            _CurrentWheel = 0;
        }

        protected virtual bool OnSpinStart(TimeSpan timeSinceUpdate)
        {
            return true;
        }

        protected virtual void PostSpinStart()
        {
            _CurrentState = WheelState.SPINNING;

            // Only the ring at _CurrentWheel is started here, and the list indexer throws if
            // _Rings is empty. Rings left IDLE or COMPLETE already count as complete for OnSpin.
            _Rings[_CurrentWheel].StartSpin(GetSpinResult(_CurrentWheel));
        }

        protected abstract int GetSpinResult(int wheelId);

        protected virtual bool OnSpin(TimeSpan timeSinceUpdate)
        {
            return _Rings.All(s => s.IsComplete());
        }

        protected virtual void OnSpinComplete()
        {
            _CurrentState = WheelState.SPINEND;
        }

        protected virtual bool OnSpinEnd(TimeSpan timeSinceUpdate)
        {
            return true;
        }

        protected virtual void PostSpinEnd()
        {
            _CurrentState = WheelState.FINISHED;
        }

        protected virtual bool OnFinish(TimeSpan timeSinceUpdate)
        {
            return true;
        }

        protected virtual void FinishComplete()
        {
            _CurrentState = WheelState.IDLE;
        }

        public virtual bool IsComplete()
        {
            // IDLE counts as complete, so a wheel that was never spun reports complete. FINISHED
            // lasts until OnFinish returns true, which is one update by default.
            return _CurrentState == WheelState.FINISHED || _CurrentState == WheelState.IDLE;
        }

        public virtual void Reset()
        {
            // Forces IDLE from any state and sends every ring back to IDLE. The rings' rotation is
            // left where it is.
            _CurrentState = WheelState.IDLE;

            foreach (WheelRing ring in _Rings)
            {
                ring.Reset();
            }
        }

        #endregion

        #endregion

        #region Implementation

        #region Disposable

        public override void Dispose()
        {
            // After disposal _Overlay is null and _Rings is empty. The Offset, Alpha, scale and
            // colour setters then return early, while the ParentAnchor, XOffset and YOffset
            // setters throw NullReferenceException.
            base.Dispose();
            _Overlay = null;

            foreach (WheelRing ring in _Rings)
            {
                ring.Dispose();
            }
            _Rings.Clear();
        }

        #endregion

        #region Screen Properties

        public override Anchor ParentAnchor
        {
            get { return base.ParentAnchor; }
            set
            {
                // Needs CreateOverlay to have run and _Rings to be non-null. One anchor is copied
                // to the overlay and to each ring so all parts are positioned from the same point.
                base.ParentAnchor = value;
                if(_Overlay == null)
                    throw new NullReferenceException("Overlay is null - make sure Init is called");

                _Overlay.ParentAnchor = value;

                foreach (WheelRing ring in _Rings)
                {
                    ring.ParentAnchor = value;
                }
            }
        }

        public override Vector2 Offset
        {
            get { return base.Offset; }
            set
            {
                base.Offset = value;
                // Offset returns quietly when the overlay is missing, whereas XOffset and YOffset
                // throw. Each setter stores the value on the base first.
                if (_Overlay == null)
                    return;

                _Overlay.Offset = value;
                if (_Rings == null)
                    return;

                foreach (WheelRing ring in _Rings)
                {
                    ring.Offset = value;
                }
            }
        }

        public override float XOffset
        {
            get { return base.XOffset; }
            set
            {
                base.XOffset = value;
                if (_Overlay == null)
                    throw new NullReferenceException("Overlay is null - make sure Init is called");

                _Overlay.XOffset = value;
                if (_Rings == null)
                    return;

                foreach (WheelRing ring in _Rings)
                {
                    ring.XOffset = value;
                }
            }
        }

        public override float YOffset
        {
            get { return base.YOffset; }
            set
            {
                base.YOffset = value;
                if (_Overlay == null)
                    throw new NullReferenceException("Overlay is null - make sure Init is called");

                _Overlay.YOffset = value;
                if (_Rings == null)
                    return;

                foreach (WheelRing ring in _Rings)
                {
                    ring.YOffset = value;
                }
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// All GameObjects can have an Alpha temporarily overwritten from Invisible Overrides. They are empty, but may have VISIBLE SET to FALSE in overrides
        /// </summary>
        internal override void SetInvisibleOverride(bool invisibleOverride)
        {
            base.SetInvisibleOverride(invisibleOverride);

            // Each ring passes the override on to its own segments, so the whole wheel is hidden
            // together.
            foreach (WheelRing ring in _Rings)
            {
                ring.SetInvisibleOverride(invisibleOverride);
            }
        }

        /// <summary>
        /// _Scale, _Alpha and _Colour only back the getters here. What appears on screen is
        /// whatever the setters pushed onto the overlay and the rings.
        /// </summary>
        protected Vector2 _Scale = Vector2.One;
        public virtual float Alpha
        {
            get { return _Alpha; }
            set { _Alpha = value;
                if (_Overlay == null)
                    return;

                _Overlay.Alpha = value;
                if (_Rings == null)
                    return;

                foreach (WheelRing ring in _Rings)
                {
                    ring.Alpha = value;
                }
            }
        }

        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                // The rings get the value below; this setter does not set the overlay directly.
                base.Visible = value;

                if (_Rings == null)
                    return;
                
                foreach (WheelRing ring in _Rings)
                {
                    ring.Visible = value;
                }
            }
        }

        /// <summary>
        /// Write-only. It goes through ScaleX and ScaleY, so any overrides of those also apply to
        /// uniform scaling.
        /// </summary>
        public virtual float Scale
        {
            set
            {
                ScaleX = value;
                ScaleY = value;
            }
        }

        protected float _Alpha = 1.0f;
        public virtual float ScaleX
        {
            get { return _Scale.X; }
            set { _Scale.X = value;
                if (_Overlay == null)
                    return;

                _Overlay.ScaleX = value;
                if (_Rings == null)
                    return;

                foreach (WheelRing ring in _Rings)
                {
                    ring.ScaleX = value;
                }
            }
        }

        protected Colour _Colour = Colour.White;
        public virtual float ScaleY
        {
            get { return _Scale.Y; }
            set { _Scale.Y = value;
                if (_Overlay == null)
                    return;

                _Overlay.ScaleY = value;
                if (_Rings == null)
                    return;

                foreach (WheelRing ring in _Rings)
                {
                    ring.ScaleY = value;
                }
            }
        }

        public virtual Colour Colour
        {
            get { return _Colour; }
            set { _Colour = value;
                if (_Overlay == null)
                    return;

                _Overlay.Colour = value;
                if (_Rings == null)
                    return;

                foreach (WheelRing ring in _Rings)
                {
                    ring.Colour = value;
                }
            }
        }
        #endregion

        #endregion
    }
}
