/*
 * Runs reels whose symbols fall away and are replaced by new ones dropping in from above. Settings
 * come from child XML elements. AddReel must run for each reel first, because every hook finds its
 * per-reel TumbleReelData and per-symbol TumbleSymbolData by reel reference, and GetReelIndex
 * throws for an unknown reel. The hooks move a reel through SPINSTART, SPIN, SPINEND, POSTSPIN and
 * STOPPED. Symbols first accelerate, then spin for _SpinDuration. Result symbols are then placed
 * at _TumbleStartYOffset, fall until they land, bounce, and stop. OnRunning moves every symbol's
 * offset each update and turns offsets into screen positions.
 */
namespace Kraken.Shared.GameLogic.Reels.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    using Kraken.Core.GameLogic.Reels;

    public class ReelTumbleController : ReelController
    {
        /// <summary>
        /// One list per reel, indexed like _TumbleReelData. Each inner list holds one entry per
        /// symbol slot and is built in AddReel.
        /// </summary>
        private readonly List<List<TumbleSymbolData>> _TumbleSymbolDatas;
        private readonly List<TumbleReelData> _TumbleReelData;
        /// <summary>
        /// How long a reel stays in SPIN before OnPostStart starts the landing. If it is zero or
        /// missing, the first post-start call ends the spin.
        /// </summary>
        private readonly TimeSpan _SpinDuration;

        /// <summary>
        /// Offsets are in symbol heights, because UpdateSymbolPositions multiplies them by sprite
        /// height. Every result symbol starts its drop at this offset.
        /// </summary>
        protected readonly double _TumbleStartYOffset;
        /// <summary>
        /// Outside SPINEND, OnRunning disposes any symbol whose offset has passed this value.
        /// </summary>
        public readonly double _TumbleEndYOffset;

        /// <summary>
        /// Interval after which ProcessDropTime lowers TargetSymbolInc by one.
        /// </summary>
        protected TimeSpan _SymbolDropDelay;
        /// <summary>
        /// Extra speed added per step to symbols at or after TargetSymbolInc, on top of the reel's
        /// CurrentSpeedAcceleration.
        /// </summary>
        protected readonly double _TumbleSpeedAccelleration;

        /// <summary>
        /// Duration is in seconds. Strength is the peak bounce offset in symbol heights, and its
        /// sign sets the direction of the bounce.
        /// </summary>
        protected readonly double _BounceDuration;
        protected readonly double _BounceStrength;

        #region Constructor

        public ReelTumbleController(System.Xml.Linq.XElement node)
            : base(node)
        {
            // Names are lower-cased, so tag case does not matter. Unknown elements are ignored,
            // and missing ones leave the field at its default. Values parse with the invariant
            // culture, so '.' is the decimal separator, and malformed text throws.
            foreach (var element in node.Elements())
            {
                switch (element.Name.ToString().ToLower())
                {
                    case "spinspeed":
                        this._TargetSpeed = double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;

                    case "spinacceleration":
                        this._Acceleration = double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;

                    case "spindecceleration":
                        this._Deceleration = double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;

                    case "bouncestrength":
                        this._BounceStrength = double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;

                    case "bounceduration":
                        this._BounceDuration = double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;

                    case "tumbleacceleration":
                        this._TumbleSpeedAccelleration = double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;

                    case "tumblestartyoffset":
                        this._TumbleStartYOffset = double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;

                    case "tumbleendyoffset":
                        this._TumbleEndYOffset = double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;

                    case "symboldropdelaytime":
                        this._SymbolDropDelay = TimeSpan.FromSeconds(double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat));
                        break;

                    case "spindurationinseconds":
                        this._SpinDuration = TimeSpan.FromSeconds(double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat));
                        break;
                }
            }

            this._TumbleSymbolDatas = new List<List<TumbleSymbolData>>();
            this._TumbleReelData = new List<TumbleReelData>();
        }

        #endregion

        #region Spin State Functions

        public override void OnStopped(Reel reelIndex, TimeSpan timeSinceUpdate)
        {
        }

        /// <summary>
        /// Does nothing until the reel's run time exceeds its spin start delay. Then it enters
        /// SPINSTART, rewinds the reel data and zeroes every symbol's speed, so StartLogic
        /// accelerates from rest.
        /// </summary>
        public override void OnPreStart(Reel reelIndex, TimeSpan timeSinceUpdate)
        {
            if (!this.PreStart(reelIndex))
            {
                return;
            }

            var index = this.GetReelIndex(reelIndex);
            var reel = this._TumbleReelData[index];

            reelIndex.SetSpinState(Reel.SpinState.SPINSTART);

            // TargetSymbolInc becomes TotalSymbols − 1, so at first only the last slot gets the
            // tumble boost. CurrentSpeedAcceleration becomes _Acceleration.
            reel.Reset(this._Acceleration, this._SymbolDropDelay, reelIndex.TotalSymbols);
            reel.TargetWindowOffset = 0;
            this.SetSymbolSpeeds(reelIndex, 0);
        }

        /// <summary>
        /// Stays in the current state while StartLogic reports acceleration. It then enters SPIN
        /// and zeroes the run time, so RunLogic measures _SpinDuration from this point.
        /// </summary>
        public override void OnStart(Reel reelIndex, TimeSpan timeSinceUpdate)
        {
            if (this.StartLogic(reelIndex))
            {
                return;
            }

            reelIndex.SetSpinState(Reel.SpinState.SPIN);
            reelIndex.CurrentRunTime = TimeSpan.Zero;
        }

        protected bool PreStart(Reel reelIndex)
        {
            return reelIndex.CurrentRunTime.TotalMilliseconds > reelIndex.GetSpinStartDelayMs();
        }

        /// <summary>
        /// Returns true while any live symbol is still below _TargetSpeed, and false at once in
        /// fast play. Once one symbol in a pass is still accelerating, later symbols in that pass
        /// are not snapped to target speed.
        /// </summary>
        protected bool StartLogic(Reel reelIndex)
        {
            var reelNo = this.GetReelIndex(reelIndex);

            if (reelIndex.IsFastPlay())
            {
                return false;
            }

            var symbols = reelIndex.GetAllSymbols();
            var reelSymbolsData = this._TumbleSymbolDatas[reelNo];
            var reelData = this._TumbleReelData[reelNo];

            var areWeAccellerating = false;

            for (var i = 0; i < symbols.Length; i++)
            {
                if (symbols[i].IsDisposed())
                {
                    continue;
                }

                if (reelSymbolsData[i].Speed < this._TargetSpeed)
                {
                    reelSymbolsData[i].Speed += reelData.CurrentSpeedAcceleration;

                    // Example with 5 slots: TargetSymbolInc starts at 4, so only slot 4 gets the
                    // extra _TumbleSpeedAccelleration. Once ProcessDropTime lowers it to 3, slots
                    // 3 and 4 both get it.
                    if (i >= reelData.TargetSymbolInc)
                    {
                        reelSymbolsData[i].Speed += this._TumbleSpeedAccelleration;
                    }

                    areWeAccellerating = true;
                }

                if (!areWeAccellerating)
                {
                    reelSymbolsData[i].Speed = this._TargetSpeed;
                }
            }

            return areWeAccellerating;
        }

        /// <summary>
        /// Waits until the spin time is up or fast play is on. It then enters SPINEND, places the
        /// result symbols, and puts every slot at the drop start offset.
        /// </summary>
        public override void OnPostStart(Reel reelIndex, TimeSpan timeSinceUpdate)
        {
            if (this.RunLogic(reelIndex))
            {
                return;
            }

            int index = this.GetReelIndex(reelIndex);
            var reel = this._TumbleReelData[index];

            reelIndex.SetSpinState(Reel.SpinState.SPINEND);

            // Zero acceleration here, and TargetSymbolInc goes back to the last slot, which sets
            // how many slots CalculateTumble fills.
            reel.Reset(0, this._SymbolDropDelay, reelIndex.TotalSymbols);

            this.CalculateTumble(reelIndex);
            // Must run after CalculateTumble and before SetSymblOffset. Reset zeroes offsets,
            // Landed, Stopped and the bounce timer, so the start offset has to be written after
            // it.
            this.ResetSymbolData(reelIndex);

            this.SetSymblOffset(reelIndex, this._TumbleStartYOffset);
        }

        protected bool RunLogic(Reel reelIndex)
        {
            return reelIndex.CurrentRunTime < this._SpinDuration && !reelIndex.IsFastPlay();
        }

        /// <summary>
        /// In fast play, it fills the result at once, snaps offsets to zero and goes straight to
        /// POSTSPIN. Otherwise it runs EndLogic for each slot that has landed but not stopped.
        /// </summary>
        public override void OnEnd(Reel reelIndex, TimeSpan timeSinceUpdate)
        {
            var index = this.GetReelIndex(reelIndex);
            var reelSymbolsData = this._TumbleSymbolDatas[index];

            if (reelIndex.IsFastPlay())
            {
                this.FastSymbolPopulate(index, reelIndex);
                this.SetSymblOffset(reelIndex, 0);

                reelIndex.SetSpinState(Reel.SpinState.POSTSPIN);
                return;
            }

            var symbolCnt = reelIndex.TotalSymbols;
            for (var i = 0; i < symbolCnt; i++)
            {
                if (reelSymbolsData[i].GetStopped())
                {
                    continue;
                }

                if (!reelSymbolsData[i].GetLanded())
                {
                    continue;
                }

                if (this.EndLogic(reelIndex, timeSinceUpdate, i))
                {
                    continue;
                }

                // Only slot 0 moves the reel on. Other slots that pass EndLogic are only marked
                // Bouncing.
                if (i == 0)
                {
                    reelIndex.SetSpinState(Reel.SpinState.POSTSPIN);
                }
            }
        }

        /// <summary>
        /// Plays the bounce for each landed, unstopped slot. A slot whose offset has returned to
        /// zero is stopped, and slot 0 stopping puts the reel in STOPPED.
        /// </summary>
        public override void OnPostSpin(Reel reelIndex, TimeSpan timeSinceUpdate)
        {
            var index = this.GetReelIndex(reelIndex);
            var reelSymbolsData = this._TumbleSymbolDatas[index];

            var symbolCnt = reelIndex.TotalSymbols;
            for (var i = 0; i < symbolCnt; i++)
            {
                if (reelSymbolsData[i].GetStopped())
                {
                    continue;
                }

                if (!reelSymbolsData[i].GetLanded())
                {
                    continue;
                }

                if (this.BounceLogic(reelIndex, timeSinceUpdate, i))
                {
                    continue;
                }

                // SetStopped zeroes offset and speed, so later passes skip this slot.
                reelSymbolsData[i].SetStopped();

                if (i == 0)
                {
                    reelIndex.SetSpinState(Reel.SpinState.STOPPED);
                }
            }
        }

        /// <summary>
        /// Runs for every symbol on each update, whatever the state. Bouncing symbols are not moved
        /// here, since BounceLogic sets their offsets.
        /// </summary>
        public override void OnRunning(Reel reelIndex, TimeSpan timeSinceUpdate)
        {
            var index = this.GetReelIndex(reelIndex);
            var reelData = this._TumbleReelData[index];
            var reelSymbolsData = this._TumbleSymbolDatas[index];

            var symbols = reelIndex.GetAllSymbols();

            for (var i = 0; i < symbols.Length; i++)
            {
                if (!reelSymbolsData[i].Bouncing)
                {
                    // Speed is in symbol heights per 1/60 s. At speed 0.1 and 33.3 ms the offset
                    // grows by 0.2, or by 2.0 in fast play.
                    var speedMultiplier = reelIndex.IsFastPlay() ? reelSymbolsData[i].Speed*10 : reelSymbolsData[i].Speed;
                    reelSymbolsData[i].Offset += speedMultiplier * (timeSinceUpdate.TotalMilliseconds / 16.66666603088379);
                }

                // This sits inside the per-symbol loop, so each update takes timeSinceUpdate off
                // the drop timer once per symbol.
                this.ProcessDropTime(timeSinceUpdate, reelData);

                if (reelIndex.GetCurrentSpinState() == Reel.SpinState.SPINEND && !reelSymbolsData[i].GetLanded())
                {
                    // A falling symbol lands once its offset passes zero. SetLanded clears offset
                    // and speed, and the reel's window offset advances.
                    if (reelSymbolsData[i].Offset > 0)
                    {
                        reelSymbolsData[i].SetLanded();
                        reelData.TargetWindowOffset++;
                    }
                    else if (!reelSymbolsData[i].Bouncing)
                    {
                        if (symbols[i].IsDisposed())
                        {
                            continue;
                        }

                        this.MoveSymbol(reelIndex, reelData, reelSymbolsData, i);
                    }
                }

                // Outside SPINEND, symbols that have fallen past _TumbleEndYOffset are disposed.
                // UpdateSymbolPositions and StartLogic skip disposed symbols.
                if (reelIndex.GetCurrentSpinState() != Reel.SpinState.SPINEND && !symbols[i].IsDisposed() && reelSymbolsData[i].Offset > this._TumbleEndYOffset)
                {
                    DisposeSymbol(reelIndex, i);
                }
            }

            UpdateSymbolPositions(reelIndex);
        }

        /// <summary>
        /// From OnRunning this is reached only in SPINEND, where the first test fails, so the
        /// symbol is set straight to _TargetSpeed. The accelerating branch only applies in other
        /// states.
        /// </summary>
        private void MoveSymbol(Reel reel, TumbleReelData tumbleReelData, List<TumbleSymbolData> tumbleSymbolData, int symbolId)
        {
            if (reel.GetCurrentSpinState() != Reel.SpinState.SPINEND && tumbleSymbolData[symbolId].Speed < _TargetSpeed)
            {
                tumbleSymbolData[symbolId].Speed += tumbleReelData.CurrentSpeedAcceleration;

                if (symbolId >= tumbleReelData.TargetSymbolInc)
                {
                    tumbleSymbolData[symbolId].Speed += _TumbleSpeedAccelleration;
                }
            }
            else
            {
                tumbleSymbolData[symbolId].Speed = _TargetSpeed;
            }
        }

        /// <summary>
        /// The timer counts down by each elapsed time it is given. When it reaches zero or below,
        /// TargetSymbolInc drops by one, but never below 0. The delay is added rather than
        /// assigned, so any overshoot carries into the next interval. If the delay is zero, the
        /// index drops on every call.
        /// </summary>
        private void ProcessDropTime(TimeSpan timeSinceUpdate, TumbleReelData tumbleReelData)
        {
            //Updates the target symbol every so often
            if (tumbleReelData.TimeTilNextSymbolDrop.TotalMilliseconds > 0)
            {
                tumbleReelData.TimeTilNextSymbolDrop -= timeSinceUpdate;
            }
            else
            {
                if (tumbleReelData.TargetSymbolInc > 0)
                {
                    tumbleReelData.TargetSymbolInc--;
                }
                tumbleReelData.TimeTilNextSymbolDrop += _SymbolDropDelay;
            }
        }

        #endregion

        /// <summary>
        /// The new reel's data goes at the same index in both lists, and GetReelIndex relies on
        /// that. The slot count is fixed by the reel's TotalSymbols at this moment.
        /// </summary>
        public override void AddReel(Reel reel)
        {
            base.AddReel(reel);

            var totalSymbols = reel.TotalSymbols;

            this._TumbleReelData.Add(new TumbleReelData(reel));

            var newList = new List<TumbleSymbolData>();

            for (int i = 0; i < totalSymbols; i++)
            {
                newList.Add(new TumbleSymbolData());
            }

            this._TumbleSymbolDatas.Add(newList);
        }

        #region Symbol Position and Data

        private void SetSymblOffset(Reel reelIndex, double value)
        {
            var reelNo = this.GetReelIndex(reelIndex);
            var reelDataArray = this._TumbleSymbolDatas[reelNo];

            var symbolCnt = reelIndex.TotalSymbols;
            for (var i = 0; i < symbolCnt; i++)
            {
                reelDataArray[i].Offset = value;
            }
        }

        private void SetSymbolSpeeds(Reel reelIndex, double value)
        {
            var reelNo = this.GetReelIndex(reelIndex);
            var reelDataArray = this._TumbleSymbolDatas[reelNo];

            var symbolCnt = reelIndex.TotalSymbols;
            for (var i = 0; i < symbolCnt; i++)
            {
                reelDataArray[i].Speed = value;
            }
        }

        private void ResetSymbolData(Reel reelIndex)
        {
            var reelNo = this.GetReelIndex(reelIndex);

            var reelDataArray = this._TumbleSymbolDatas[reelNo];

            var x = reelDataArray.Count;
            for (var i = 0; i < x; i++)
            {
                reelDataArray[i].Reset();
            }
        }

        #endregion

        #region Tumbling Logic

        /// <summary>
        /// Fills slots from TargetSymbolInc down to 0. Each slot gets a copy of the symbol
        /// definition at the current TargetWindowOffset, and the offset advances after each one.
        /// Example with 3 slots and offset 0: slot 2 takes offset 0, slot 1 takes 1, slot 0 takes
        /// 2, and the offset ends at 3.
        /// </summary>
        private void CalculateTumble(Reel reelIndex)
        {
            var reelNo = this.GetReelIndex(reelIndex);

            var reelData = this._TumbleReelData[reelNo];
            var symbols = reelIndex.GetAllSymbols();

            var totalReels = reelData.TargetSymbolInc + 1;
            for (var i = 0; i < totalReels; i++)
            {
                var symbolNo = reelData.TargetSymbolInc - i;
                if (symbols[symbolNo] != null && !symbols[symbolNo].IsDisposed())
                {
                    symbols[symbolNo].Dispose();
                }

                // Any old symbol in the slot was disposed just before. The copy's visibility is
                // then matched to the reel's.
                symbols[symbolNo] = this.GetOffsetSymbolDefinition(reelIndex, reelData.TargetWindowOffset).Copy(reelIndex);
                reelData.TargetWindowOffset++;
                this.UpdateSymbolPositions(reelIndex);
                symbols[symbolNo].Visible = reelIndex.Visible;
            }
            // Clipper bounds are refreshed once, after all slots are filled.
            reelIndex.UpdateClipperBounds(false);
        }
        #endregion

        #region Symbol Update functions

        protected void UpdateSymbolPositions(Reel reelIndex)
        {
            var symbols = reelIndex.GetAllSymbols();

            var reelNo = this.GetReelIndex(reelIndex);
            var data = this._TumbleSymbolDatas[reelNo];

            if (symbols == null)
            {
                return;
            }

            for (var i = 0; i < symbols.Length; i++)
            {
                if (symbols[i] == null)
                {
                    continue;
                }

                if (symbols[i].IsDisposed())
                {
                    continue;
                }

                var symbolHeight = symbols[i].GetSprite().Height;
                // y = reel Y + offset × h + slot × h + ComputedSymbolYOffset + TopSymPadding. With
                // h = 100, slot 2 and offset −0.5, that gives reel Y + 150 plus the fixed terms. A
                // zero offset puts every symbol in its resting slot.
                var yValue = reelIndex.Y + ((data[i].Offset * symbolHeight) + (symbolHeight * i) + reelIndex.ComputedSymbolYOffset + reelIndex.TopSymPadding());

                symbols[i].UpdatePosition(new OpenTK.Vector2(reelIndex.X, (float)yValue), reelIndex.Z);
            }
        }

        private static void DisposeSymbol(Reel reelIndex, int symbolId)
        {
            var symbols = reelIndex.GetAllSymbols();

            if (symbols[symbolId] != null && !symbols[symbolId].IsDisposed())
            {
                symbols[symbolId].Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Returns false, letting OnEnd act, in fast play or when TargetWindowOffset is positive.
        /// In that second case it also marks the slot Bouncing so OnRunning stops moving it.
        /// Otherwise it returns true and OnEnd skips the slot.
        /// </summary>
        protected bool EndLogic(Reel reelIndex, TimeSpan timeSinceLastUpdate, int symbolIndex)
        {
            var reelNo = this.GetReelIndex(reelIndex);

            var data = this._TumbleSymbolDatas[reelNo];
            var reelData = this._TumbleReelData[reelNo];

            if (reelIndex.IsFastPlay())
            {
                return false;
            }

            if (reelData.TargetWindowOffset > 0)
            {
                data[symbolIndex].Bouncing = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves the offset out toward _BounceStrength over _BounceDuration and then back to zero.
        /// It returns false once the offset is exactly zero. Example with 0.2 s duration, strength
        /// 0.1 and 0.05 s updates: out 0.025, 0.05, 0.075, 0.1, then back 0.075, 0.05, 0.025, 0,
        /// after which the slot is stopped. Zero strength ends the bounce on the first call.
        /// </summary>
        protected bool BounceLogic(Reel reelIndex, TimeSpan timeSinceLastUpdate, int symbolIndex)
        {
            var reelNo = this.GetReelIndex(reelIndex);

            var data = this._TumbleSymbolDatas[reelNo];

            if (data[symbolIndex].BouncingDown)
            {
                data[symbolIndex].Offset = this.GetProportion(data[symbolIndex].TimeTillBounceEnd, true, timeSinceLastUpdate);
                data[symbolIndex].TimeTillBounceEnd += timeSinceLastUpdate;

                if (data[symbolIndex].TimeTillBounceEnd.TotalSeconds >= this._BounceDuration)
                {
                    data[symbolIndex].BouncingDown = false;
                    // The timer is clamped to the full duration so the return leg starts from peak
                    // strength.
                    data[symbolIndex].TimeTillBounceEnd = TimeSpan.FromSeconds(this._BounceDuration);
                }
            }
            else
            {
                data[symbolIndex].Offset = this.GetProportion(data[symbolIndex].TimeTillBounceEnd, false, timeSinceLastUpdate);
                data[symbolIndex].TimeTillBounceEnd -= timeSinceLastUpdate;

                // The offset is clamped once it reaches or crosses zero against the bounce's
                // direction, so it never overshoots the resting slot.
                if ((this._BounceStrength < 0 && data[symbolIndex].Offset >= 0) || (this._BounceStrength > 0 && data[symbolIndex].Offset <= 0))
                {
                    data[symbolIndex].Offset = 0;
                }
            }

            if (Math.Abs(data[symbolIndex].Offset) == 0)
            {
                data[symbolIndex].Bouncing = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns time into a bounce offset: half of _BounceDuration gives half of _BounceStrength,
        /// capped at full strength. Zero time on the way back gives zero so the bounce ends.
        /// </summary>
        private double GetProportion(TimeSpan timeTillBounceEnd, bool increase, TimeSpan timeSinceLastUpdate)
        {
            if (!increase && timeTillBounceEnd == TimeSpan.Zero)
            {
                return 0;
            }

            if (increase)
            {
                timeTillBounceEnd += timeSinceLastUpdate;
            }
            else
            {
                // On the return leg the result can go below zero. That gives an offset of the
                // opposite sign, which BounceLogic then clamps to zero.
                timeTillBounceEnd -= timeSinceLastUpdate;
            }

            // The advanced time is not written back here; the caller advances its own
            // TimeTillBounceEnd.
            var value = Math.Min(timeTillBounceEnd.TotalSeconds / this._BounceDuration, 1) * this._BounceStrength;
            return value;
        }

        /// <summary>
        /// Positions are set by UpdateSymbolPositions, which is called from OnRunning and
        /// CalculateTumble.
        /// </summary>
        public override void UpdateSymbolPosition(Reel reel)
        {
            // This is overriden here, as we do not want it to go through the fixed update function.
        }

        /// <summary>
        /// A linear search by reference, in AddReel order. The returned index serves both
        /// _TumbleReelData and _TumbleSymbolDatas.
        /// </summary>
        private int GetReelIndex(Reel reel)
        {
            for (var i = 0; i < this._TumbleReelData.Count; i++)
            {
                if (this._TumbleReelData[i].ReelRef == reel)
                {
                    return i;
                }
            }

            throw new InvalidDataException("Reel passed to 'GetReelIndex' in 'ReelTumbleController' is not present in list");
        }
    }

    internal class SpinReelData
    {
        internal int TargetWindowOffset;

        internal TimeSpan TimeTilBounceEnd;
        internal bool IsBouncing, IsBouncingDownward;

        internal double Speed;
        internal double ReelOffset;

        internal Reel ReelRef;

        public SpinReelData(Reel refReel)
        {
            this.TimeTilBounceEnd = new TimeSpan(0);
            this.ReelRef = refReel;
        }
    }

    /// <summary>
    /// Per-reel tumble state shared by the start, running and landing hooks.
    /// </summary>
    internal class TumbleReelData
    {
        /// <summary>
        /// Position in the reel's symbol list passed to GetOffsetSymbolDefinition. It advances once
        /// per slot filled by CalculateTumble and once per landing.
        /// </summary>
        internal int TargetWindowOffset;

        /// <summary>
        /// Slots at or after this index get the extra tumble acceleration. It counts down from the
        /// last slot toward 0.
        /// </summary>
        internal int TargetSymbolInc;

        internal TimeSpan TimeTilNextSymbolDrop;
        internal double CurrentSpeedAcceleration;

        internal readonly Reel ReelRef;

        public TumbleReelData(Reel reel)
        {
            this.TimeTilNextSymbolDrop = new TimeSpan(0);
            this.ReelRef = reel;
        }

        public void Reset(double accelleration, TimeSpan dropDelay, int targetSymbols)
        {
            // With zero symbols this is −1, so CalculateTumble fills nothing and every index
            // counts as boosted.
            this.TargetSymbolInc = targetSymbols - 1;
            this.CurrentSpeedAcceleration = accelleration;
            this.TimeTilNextSymbolDrop = TimeSpan.Zero;
            this.TimeTilNextSymbolDrop += dropDelay;
        }
    }

    /// <summary>
    /// Per-slot motion state. Offset is in symbol heights from the slot's resting place.
    /// </summary>
    internal class TumbleSymbolData
    {
        public bool Landed;
        public double Speed;
        public double Offset;

        public bool Bouncing, BouncingDown;
        private bool _Stopped;

        public TimeSpan TimeTillBounceEnd;

        public TumbleSymbolData()
        {
            this.TimeTillBounceEnd = TimeSpan.Zero;
        }

        public bool GetStopped()
        {
            return this._Stopped;
        }

        public void SetStopped()
        {
            this._Stopped = true;
            this.Offset = 0;
            this.Speed = 0;
        }

        public bool GetLanded()
        {
            return this.Landed;
        }

        public void SetLanded()
        {
            this.Landed = true;
            this.Offset = 0;
            this.Speed = 0;
        }

        public void Reset()
        {
            this.Landed = false;
            this._Stopped = false;
            // True, so the next bounce starts on its outward leg.
            this.BouncingDown = true;
            this.TimeTillBounceEnd = TimeSpan.Zero;
            this.Offset = 0;
            this.Speed = 0;
        }
    }
}
