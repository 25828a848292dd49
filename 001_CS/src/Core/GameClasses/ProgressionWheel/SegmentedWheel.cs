/*
 * Runs a prize wheel of concentric rings that spin one after another, driven by a per-frame Update
 * state machine. StartSpinning dims everything and enters READY, and two seconds later the outer
 * ring spins to a result taken from the game model. When a ring stops on an ARROW segment, the
 * next ring is lit and spun after a pause. When the inner ring stops on ARROW, the rings' target
 * segments and the big money overlay flash for four seconds before the wheel finishes. Any other
 * result ends the sequence at that ring, and WinningSegment holds the segment it stopped on.
 */
using System;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using Kraken.Core.Audio;

using CS.Core.GameClasses.Controller;
using CS.Core.GameClasses.Objects.Map;


namespace CS.Core.GameClasses.ProgressionWheel
{
    
    /// <summary>
    /// The sprite itself draws the wheel overlay texture; the rings and the big money overlay are
    /// separate sprites whose visibility and disposal this class passes down.
    /// </summary>
    public class SegmentedWheel : Sprite
    {
        /// <summary>
        /// Update moves through these states with _AnimState += 1, so the declared order is the
        /// order of play and reordering members changes the flow.
        /// </summary>
        public enum WheelState
        {
            IDLE = 0,
            READY,  // ready to start spinning
            WAITING, // spinning our current ring
            SHOW_WIN, // show the wheel result
            FINISHED,
            NUM_STATES
        }

        const float Y_OFFSET = 0;
        /// <summary>
        /// Grey levels used for all three colour channels, so 0.4 dims a sprite to 40% brightness
        /// while alpha stays at 1.
        /// </summary>
        const float BIG_MONEY_LIT = 1.0f;
        const float BIG_MONEY_UNLIT = 0.4f;
        
        const string ROOT = "Graphics/LevelWheel/";

        /// <summary>
        /// Segment count per ring, used by DimAll to switch off every segment.
        /// </summary>
        protected readonly int _NumSegments;

        private WheelTypes.RingType _ActiveWheel; // which wheel are we on?
        protected WheelState _AnimState;
        /// <summary>
        /// The current and previous flash brightness in the final animation; a difference between
        /// them marks the frame where the flash toggles.
        /// </summary>
        private float _ArrowLitColour;
        private Sprite _BigMoneyOverlay;
        /// <summary>
        /// Index 0 to 2 of the ring whose target segment currently carries the flashing brightness.
        /// </summary>
        private int _CurrentAnimatedRing;
        /// <summary>
        /// The WAITING branch runs every frame, so this flag makes the one-time setup for a stage
        /// (sound, timer, lighting) run once; it is cleared whenever a ring starts spinning.
        /// </summary>
        private bool _PreparingNextStage;
        private float _PrevArrowColour;
        private WheelRing[] _Rings;
        /// <summary>
        /// Countdown reduced by each frame's elapsed time in IDLE, READY and WAITING.
        /// </summary>
        protected TimeSpan _TimeTilNextChange;

        /// <summary>
        /// Set every frame while the active ring is stopped in WAITING, so after a sequence it
        /// holds the last ring's target segment type and its paired value.
        /// </summary>
        public Tuple<WheelTypes.SegmentType, int> WinningSegment { get; set; }

        // Override stuff up the stack so everything changes accordingly
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            // _Rings is null after Dispose, so the check skips the children then; the overlay and
            // rings are assigned together in the constructor and cleared together in Dispose.
            set
            {
                base.Visible = value;
                if (_Rings != null)
                {
                    _BigMoneyOverlay.Visible = value;
                    foreach (WheelRing ring in _Rings)
                    {
                        ring.Visible = value;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the first numRings entries of the tables below, outer first, all anchored at the
        /// container's centre; for example numRings 2 builds the outer ring (size 388) and the
        /// middle ring (size 284). Registering for updates lets Update drive the animation, and
        /// Dispose undoes it.
        /// </summary>
        public SegmentedWheel(Container pos, int numRings, int numSegments, string name)
            : base(LayoutOrders.GetZValue("WheelOverlay"), TextureManager.GetTexture(ROOT + "WheelOverlay.png"), 0, 0, true, name)
        {

            ParentAnchor = pos.CenterAnchor;

            _NumSegments = numSegments;

            this.YOffset = Y_OFFSET;

            _AnimState = WheelState.IDLE;

            _Rings = new WheelRing[numRings];

			this.HorizontalAlign = Sprite.HorizontalAlignment.CENTER;
			this.VerticalAlign = Sprite.VerticalAlignment.CENTER;

            // This overlay is shown before wheel completion - basically a hint that
            // the wheel stops on a big money symbol.
            _BigMoneyOverlay = new Sprite(LayoutOrders.GetZValue("WheelBigMoney"), TextureManager.GetTexture(ROOT + "Segments/SegBellOuter.png"));
            // With the bell fruit unlocked, the overlay uses the coin sack texture drawn at 1.5
            // scale instead of the bell.
            if (UnlockedFruitManager.IsFruitUnlocked(Map.SymbolType.BELL))
            {
                _BigMoneyOverlay.Texture = TextureManager.GetTexture(ROOT + "Segments/Prize_Sack_Of_Coins.png");
				_BigMoneyOverlay.Scale = 1.5f;
            }
            _BigMoneyOverlay.ParentAnchor = ParentAnchor;
            _BigMoneyOverlay.HorizontalAlign = Sprite.HorizontalAlignment.CENTER;
            _BigMoneyOverlay.VerticalAlign = Sprite.VerticalAlignment.CENTER;

            // Parallel tables indexed by ring position: size, draw order, background and ring
            // type, with 0 as the outermost ring.
            int[] wheelSizes = { 388, 284, 180 };
            int[] wheelZ = { LayoutOrders.GetZValue("WheelBackgroundRingOuter"), LayoutOrders.GetZValue("WheelBackgroundRingMid"), LayoutOrders.GetZValue("WheelBackgroundRingInner") };
            string[] backgrounds = { "Background_WheelOuter.png", "Background_WheelMid.png", "Background_WheelInner.png" };
            WheelTypes.RingType[] ringTypes = { WheelTypes.RingType.OUTER_WHEEL, WheelTypes.RingType.MIDDLE_WHEEL, WheelTypes.RingType.INNER_WHEEL };

            for (int i = 0; i < numRings; i++)
            {
                _Rings[i] = new WheelRing(ringTypes[i], wheelZ[i], TextureManager.GetTexture(ROOT + backgrounds[i]), wheelSizes[i], numSegments, pos.CenterAnchor);
            }

            UpdateService.RegisterUpdateableObject(this);
        }

        /// <summary>
        /// Resets every ring, switches off each of its segments and the ring itself, then dims the
        /// overlay to the unlit level; each spin starts from this state through PrepareWheel.
        /// </summary>
        public void DimAll()
        {
            foreach (WheelRing ring in _Rings)
            {
                ring.Reset();

                for (int i = 0; i < _NumSegments; i++)
                {
                    ring.LightSeg(i, false);
                }

                ring.SetLit(false);
            }

            _BigMoneyOverlay.Colour = new Colour(BIG_MONEY_UNLIT, BIG_MONEY_UNLIT, BIG_MONEY_UNLIT, 1);
        }

        /// <summary>
        /// Unregisters from updates before nulling the overlay and rings that Update reads.
        /// </summary>
        public override void Dispose()
        {
            UpdateService.UnRegisterUpdateableObject(this);
            _BigMoneyOverlay.Dispose();
            _BigMoneyOverlay = null;
            for (var i = 0; i < _Rings.Length; ++i)
            {
                _Rings[i].Dispose();
                _Rings[i] = null;
            }
            _Rings = null;

            base.Dispose();
        }

        public bool IsFinished()
        {
            return _AnimState == WheelState.FINISHED;
        }

        /// <summary>
        /// Returns to IDLE and resets the rings, but leaves lighting and _ActiveWheel alone;
        /// StartSpinning dims everything and restores the outer ring as active.
        /// </summary>
        public void Reset()
        {
            _AnimState = WheelState.IDLE;
            foreach (WheelRing ring in _Rings)
            {
                ring.Reset();
            }
        }

        /// <summary>
        /// Only legal from IDLE or FINISHED; calling it during READY, WAITING or SHOW_WIN throws.
        /// </summary>
        public void StartSpinning()
        {
            if (_AnimState == WheelState.IDLE || _AnimState == WheelState.FINISHED)
            {
                _AnimState = WheelState.READY;
                _TimeTilNextChange = TimeSpan.FromSeconds(2);
                PrepareWheel();
            }
            else
            {
                throw new Exception("Interrupting the wheel midspin?");
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            base.Update(timeSinceLastUpdate);

            switch (_AnimState)
            {
                // The timer wraps back to 0.1 seconds whenever it runs out, with nothing else
                // changing in this state.
                case WheelState.IDLE:
                    _TimeTilNextChange -= timeSinceLastUpdate;
                    if (_TimeTilNextChange < TimeSpan.Zero)
                    {
                        _TimeTilNextChange = TimeSpan.FromSeconds(0.10f);
                    }

                    break;
                case WheelState.READY:
                    // Keeps the outer ring lit through the two-second lead-in set by
                    // StartSpinning, then spins it and moves to WAITING.
                    _Rings[0].SetLit(true);
                    _TimeTilNextChange -= timeSinceLastUpdate;
                    if (_TimeTilNextChange < TimeSpan.Zero)
                    {
                        _Rings[0].StartSpin(CS.Core.Game.GameModel.GetWheelResult(WheelTypes.RingType.OUTER_WHEEL));
                        _PreparingNextStage = false;
                        _AnimState += 1;
                    }

                    break;
                case WheelState.WAITING:
                    // check to see if our current wheel is finished
                    if (_Rings[(int)_ActiveWheel].IsFinished())
                    {
                        WinningSegment = _Rings[(int)_ActiveWheel].GetTargetSegment().SegmentType;
                        // ARROW on the active ring means the sequence continues: either the next
                        // ring spins or, on the inner ring, the final flash plays.
                        if (_Rings[(int)_ActiveWheel].GetTargetSegment().SegmentType.Item1 == WheelTypes.SegmentType.ARROW)
                        {
							// we are an outer or middle ring, start the next ring
							// we are the inner ring, start the final flashing animation
							_TimeTilNextChange -= timeSinceLastUpdate;
							
							// The timer was already reduced above, but on the inner ring's first
							// stopped frame the setup below replaces it with a four-second flash.
							if (_ActiveWheel == WheelTypes.RingType.INNER_WHEEL)
							{
								if (!_PreparingNextStage)
								{
                                    _TimeTilNextChange = TimeSpan.FromSeconds(4);
                                    AudioManager.PlayAudio("OnNextWheel");
                                    _PreparingNextStage = true;
                                    _ArrowLitColour = BIG_MONEY_LIT;
                                    _PrevArrowColour = _ArrowLitColour;
                                    _CurrentAnimatedRing = 0;

                                    _Rings[(int)_ActiveWheel].LightOnlyTarget();
									
									// Prime the rings for the final arrow flashing
									_Rings[0].GetTargetSegment().Colour = new Colour(1, 1, 1, 1);
									_Rings[1].GetTargetSegment().Colour = new Colour(BIG_MONEY_UNLIT, BIG_MONEY_UNLIT, BIG_MONEY_UNLIT, 1);
									_Rings[2].GetTargetSegment().Colour = new Colour(BIG_MONEY_UNLIT, BIG_MONEY_UNLIT, BIG_MONEY_UNLIT, 1);
								}

                                if (_TimeTilNextChange < TimeSpan.Zero)
								{
                                    _BigMoneyOverlay.Colour = new Colour(BIG_MONEY_LIT, BIG_MONEY_LIT, BIG_MONEY_LIT, 1);
									_AnimState += 1;
								}
								else
								{
                                    // The brightness toggles every 0.2 seconds of remaining time:
                                    // at 3.95 seconds, 3.95 % 0.4 is 0.35, which gives lit; at
                                    // 3.79 seconds the remainder is 0.19, which gives unlit.
                                    _ArrowLitColour = _TimeTilNextChange.TotalSeconds % 0.4 > 0.2 ? BIG_MONEY_LIT : BIG_MONEY_UNLIT;
                                    _BigMoneyOverlay.Colour = new Colour(_ArrowLitColour, _ArrowLitColour, _ArrowLitColour, 1);

                                    // Tolerance compare of floats; the ring hand-off below runs
                                    // only on the frame where the brightness changes.
                                    if (Math.Abs(_ArrowLitColour - _PrevArrowColour) > 0.001f)
                                    {
                                        // Each toggle passes the bright level on to the next ring.
                                        // From the primed state, a switch to unlit sets ring 0 to
                                        // 0.4 and ring 1 to 1; the next switch to lit sets ring 1
                                        // to 0.4 and ring 2 to 1, cycling 0, 1, 2, 0 every 0.2
                                        // seconds.
                                        if (Math.Abs(_ArrowLitColour - 1) < 0.001f)
                                        {
                                            _Rings[_CurrentAnimatedRing].GetTargetSegment().Colour =
                                                new Colour(_PrevArrowColour, _PrevArrowColour, _PrevArrowColour, 1);

                                            _CurrentAnimatedRing = (_CurrentAnimatedRing + 1) % 3;

                                            _Rings[_CurrentAnimatedRing].GetTargetSegment().Colour =
                                                new Colour(_ArrowLitColour, _ArrowLitColour, _ArrowLitColour, 1);
                                        }
                                        else
                                        {
                                            _Rings[_CurrentAnimatedRing].GetTargetSegment().Colour =
                                                new Colour(_ArrowLitColour, _ArrowLitColour, _ArrowLitColour, 1);

                                            _CurrentAnimatedRing = (_CurrentAnimatedRing + 1) % 3;

                                            _Rings[_CurrentAnimatedRing].GetTargetSegment().Colour =
                                                new Colour(_PrevArrowColour, _PrevArrowColour, _PrevArrowColour, 1);

                                        }

                                        _PrevArrowColour = _ArrowLitColour;
									}
                                }
                            }
							else
							{
                                // For the outer or middle ring, the next ring is lit with all its
                                // segments on (once), and after the 1.5 seconds set by
                                // PrepareNextRing it becomes active and spins to its result from
                                // the game model.
                                _Rings[(int)_ActiveWheel].LightOnlyTarget();
                                PrepareNextRing((int)_ActiveWheel + 1);
								if (_TimeTilNextChange < TimeSpan.Zero)
								{
									_ActiveWheel += 1;
									_Rings[(int)_ActiveWheel].StartSpin(CS.Core.Game.GameModel.GetWheelResult(_ActiveWheel));
									_PreparingNextStage = false;
								}
							}
                        }
                        else
                        {
                            // Any result other than ARROW ends the sequence on this ring;
                            // remaining rings never spin.
                            _Rings[(int)_ActiveWheel].LightOnlyTarget();
							// Moves to SHOW_WIN, which lasts one frame before FINISHED.
							_AnimState += 1;
                        }
                    }
                    break;
                case WheelState.SHOW_WIN:
                    _AnimState += 1;
                    break;
                case WheelState.FINISHED:
					// Re-lights the overlay each frame after finishing, but only when the last
					// ring landed on ARROW.
					if (_BigMoneyOverlay != null && _Rings[(int)_ActiveWheel].GetTargetSegment().SegmentType.Item1 == WheelTypes.SegmentType.ARROW)
					{
                        _BigMoneyOverlay.Colour = new Colour(BIG_MONEY_LIT, BIG_MONEY_LIT, BIG_MONEY_LIT, 1);
					}
                    break;
            }
        }

        /// <summary>
        /// Passes the symbol to every ring so each can update its segments.
        /// </summary>
        public void UpdateSegments(Map.SymbolType symbolType)
        {
            foreach (WheelRing ring in _Rings)
            {
                ring.UpdateSegments(symbolType);
            }
        }

        /// <summary>
        /// Guarded by _PreparingNextStage, so the sound, the 1.5-second timer and the lighting of
        /// ring ringLoc happen once even though WAITING calls this every frame.
        /// </summary>
        private void PrepareNextRing(int ringLoc)
        {
            if (!_PreparingNextStage)
            {
                AudioManager.PlayAudio("OnNextWheel");
                _TimeTilNextChange = TimeSpan.FromSeconds(1.5f);
                _Rings[ringLoc].SetLit(true);
                _Rings[ringLoc].LightAllSegs(true);
                _PreparingNextStage = true;
            }
        }

        /// <summary>
        /// Dims everything and makes the outer ring active, so that the WAITING logic starts from
        /// index 0.
        /// </summary>
        private void PrepareWheel()
        {
            DimAll();
            _ActiveWheel = WheelTypes.RingType.OUTER_WHEEL;
        }
    }
}
