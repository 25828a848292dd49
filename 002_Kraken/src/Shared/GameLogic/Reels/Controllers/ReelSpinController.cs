/*
 * A concrete spin controller that reads its speed, acceleration, bounce and spin-duration settings
 * from child XML elements, and keeps one SpinReelData row per added reel. The spin hooks form a
 * state machine. PRESPINSTART waits out the reel's start delay, SPINSTART accelerates each tick up
 * to the target speed, and SPIN runs for the configured duration. SPINEND then feeds the target
 * window in as the reel scrolls, and POSTSPIN plays a bounce before STOPPED. OnRunning does the
 * scrolling on every non-stopped tick by shifting the reel's symbol array one slot per whole
 * symbol travelled, and UpdateSymbolPosition lays the symbols out from the row's fractional
 * offset. Every hook looks up the reel's row with First, so a reel must go through AddReel before
 * Update reaches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.GameLogic.Reels;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Kraken.Shared.GameLogic.Reels.Controllers
{
    public class ReelSpinController :  ReelController
    {
        /// <summary>
        /// Time spent in SPIN after reaching full speed; if the element is absent it is zero, and
        /// SPIN ends on its first tick.
        /// </summary>
        protected TimeSpan _SpinDuration;
        /// <summary>
        /// The largest ReelOffset the bounce reaches, and the bounce duration in seconds for each
        /// half of the bounce.
        /// </summary>
        protected readonly double _BounceStrength;
        protected readonly double _BounceDuration;


        /// <summary>
        /// Per-reel speed, offset and bounce state, one row per reel added through AddReel.
        /// </summary>
        private List<SpinReelData> _SpinReelData;

        /// <summary>
        /// Element names are matched in lower case and unknown ones are ignored. Values are parsed
        /// with the invariant culture, so "1.5" reads the same on any locale, and text that is not
        /// a number throws during construction.
        /// </summary>
        public ReelSpinController(XElement node) : base(node)
        {
            foreach (var element in node.Elements())
            {
                switch (element.Name.ToString().ToLower())
                {
                    case "spinspeed":
                        _TargetSpeed = double.Parse(element.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "spinacceleration":
                        _Acceleration = double.Parse(element.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "spindecceleration":
                        _Deceleration = double.Parse(element.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "bouncestrength":
                        _BounceStrength = double.Parse(element.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "bounceduration":
                        _BounceDuration = double.Parse(element.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "spindurationinseconds":
                        _SpinDuration = TimeSpan.FromSeconds(double.Parse(element.Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
                        break;
                }
            }
            
            _SpinReelData = new List<SpinReelData>();
        }

        public override void OnStopped(Kraken.Core.GameLogic.Reels.Reel reelIndex, TimeSpan timeSinceUpdate)
        {
        }

        /// <summary>
        /// CurrentRunTime keeps growing from the base Update while the reel waits here, so the
        /// delay is measured from when the reel entered this state's timing.
        /// </summary>
        public override void OnPreStart(Kraken.Core.GameLogic.Reels.Reel reelIndex, TimeSpan timeSinceUpdate)
        {
            if (!PreStart(reelIndex))
                return;

            reelIndex.SetSpinState(Kraken.Core.GameLogic.Reels.Reel.SpinState.SPINSTART);
        }


        private bool PreStart(Kraken.Core.GameLogic.Reels.Reel reel)
        {
            // The comparison is strictly greater: with a 200 ms delay and 16.7 ms ticks, 11 ticks
            // give 183.7 ms and the 12th gives 200.4 ms, which moves the reel on.
            return reel.CurrentRunTime.TotalMilliseconds > reel.GetSpinStartDelayMs();
        }


        /// <summary>
        /// Run time is reset on leaving SPINSTART, so _SpinDuration counts from full speed rather
        /// than from the press.
        /// </summary>
        public override void OnStart(Kraken.Core.GameLogic.Reels.Reel reelIndex, TimeSpan timeSinceUpdate)
        {
            if (StartLogic(reelIndex))
                return;

            reelIndex.SetSpinState(Kraken.Core.GameLogic.Reels.Reel.SpinState.SPIN);
            reelIndex.CurrentRunTime = TimeSpan.Zero;
        }

        protected bool StartLogic(Kraken.Core.GameLogic.Reels.Reel reel)
        {
            SpinReelData spinReelDataRow = _SpinReelData.First(rd => rd.ReelRef == reel);
            if (spinReelDataRow == null)
                throw new System.IO.InvalidDataException(String.Format("Cannot Find SpinReelData in 'StartLogic'\nReel Name: {0}", (object)reel.Name));


            // Acceleration is added once per tick, not scaled by time. With target 0.25 and
            // acceleration 0.1, speed goes 0.1, 0.2, 0.3, and on the next tick it is clamped back
            // to 0.25 and SPIN starts. With zero acceleration and a positive target, the reel
            // stays in SPINSTART.
            if (spinReelDataRow.Speed < _TargetSpeed)
            {
                spinReelDataRow.Speed += _Acceleration;
                return true;
            }
            spinReelDataRow.Speed = _TargetSpeed;
            return false;
        }


        /// <summary>
        /// On entering SPINEND the bounce timer and direction are primed, and TargetWindowOffset is
        /// zeroed, so OnRunning counts the shifts that bring in the target window from here.
        /// </summary>
        public override void OnPostStart(Kraken.Core.GameLogic.Reels.Reel reelIndex, TimeSpan timeSinceUpdate)
        {
            if (RunLogic(reelIndex))
                return;

            reelIndex.SetSpinState(Kraken.Core.GameLogic.Reels.Reel.SpinState.SPINEND);
            SpinReelData spinReelData = _SpinReelData.First(s => s.ReelRef == reelIndex);
            if (spinReelData != null)
            {
                spinReelData.TimeTilBounceEnd = TimeSpan.Zero;
                spinReelData.IsBouncingDownward = true;
                spinReelData.TargetWindowOffset = 0;
            }
        }


        private bool RunLogic(Kraken.Core.GameLogic.Reels.Reel reel)
        {
            return reel.CurrentRunTime < _SpinDuration;
        }


        public override void OnEnd(Kraken.Core.GameLogic.Reels.Reel reelIndex, TimeSpan timeSinceUpdate)
        {
            if (EndLogic(reelIndex, timeSinceUpdate))
                return;

            reelIndex.SetSpinState(Kraken.Core.GameLogic.Reels.Reel.SpinState.POSTSPIN);
        }


        protected bool EndLogic(Kraken.Core.GameLogic.Reels.Reel reel, TimeSpan timeSinceLastUpdate)
        {
            SpinReelData spinReelDatumRow = _SpinReelData.First(s => s.ReelRef == reel);

            if (spinReelDatumRow == null)
                throw new System.IO.InvalidDataException(String.Format("Invalid reel passed to 'EndLogic'\nReel Name: {0}", (object)reel.Name));

            var totalSymbols = reel.TotalSymbols;

            // OnRunning raises TargetWindowOffset once per shift during SPINEND, so POSTSPIN
            // starts after exactly TotalSymbols shifts; IsBouncing then stops OnRunning from
            // adding speed, leaving ReelOffset to BounceLogic.
            if (spinReelDatumRow.TargetWindowOffset > totalSymbols - 1)
            {
                spinReelDatumRow.IsBouncing = true;
                return false;
            }

            return true;
        }


        public override void OnPostSpin(Kraken.Core.GameLogic.Reels.Reel reelIndex, TimeSpan timeSinceUpdate)
        {
            var spinReelDatumRow = _SpinReelData.First(s => s.ReelRef == reelIndex);
            var totalSymbols = reelIndex.TotalSymbols;
            // The result is clamped to the range 0 to 1 before it is passed on.
            double distance = 1 - ((spinReelDatumRow.TargetWindowOffset + spinReelDatumRow.ReelOffset)) / totalSymbols;
            distance = Math.Max(0, distance);
            distance = Math.Min(1, distance);
            if (BounceLogic(reelIndex, distance, timeSinceUpdate))
                return;
            // The reel is placed at rest here, because once it is STOPPED, OnRunning no longer
            // runs for it.
            spinReelDatumRow.ReelOffset = 0;
            spinReelDatumRow.Speed = 0;
            UpdateSymbolPosition(reelIndex);
            reelIndex.SetSpinState(Kraken.Core.GameLogic.Reels.Reel.SpinState.STOPPED);

        }


        /// <summary>
        /// The bounce has two phases. Moving down, the timer counts up and the offset grows until
        /// _BounceDuration is reached; then the timer is pinned there and counts back down,
        /// shrinking the offset to zero. The method returns false, ending the bounce, once the
        /// offset falls below 0.001, which happens at once if _BounceStrength is zero.
        /// </summary>
        protected bool BounceLogic(Kraken.Core.GameLogic.Reels.Reel reel, double distanceFromTartget, TimeSpan timeSinceLastUpdate)
        {
            SpinReelData spinReelDatumRow = _SpinReelData.First(s => s.ReelRef == reel);
            if (spinReelDatumRow == null)
                throw new System.IO.InvalidDataException(String.Format("Invalid reel passed to 'EndLogic'\nReel Name: {0}", (object)reel.Name));

            if (spinReelDatumRow.IsBouncingDownward)
            {
                spinReelDatumRow.TimeTilBounceEnd = spinReelDatumRow.TimeTilBounceEnd + timeSinceLastUpdate;
                // GetProportion adds the tick again, so the offset runs one tick ahead of the
                // timer. With duration 0.2 s, strength 0.3 and 0.05 s ticks, the first tick gives
                // (0.1 / 0.2) × 0.3 = 0.15.
                spinReelDatumRow.ReelOffset = GetProportion(spinReelDatumRow.TimeTilBounceEnd, true, timeSinceLastUpdate);
                if (spinReelDatumRow.TimeTilBounceEnd.TotalSeconds >= _BounceDuration)
                {
                    spinReelDatumRow.IsBouncingDownward = false;
                    spinReelDatumRow.TimeTilBounceEnd = TimeSpan.FromSeconds(_BounceDuration);
                }
            }
            else
            {
                spinReelDatumRow.TimeTilBounceEnd = spinReelDatumRow.TimeTilBounceEnd - timeSinceLastUpdate;
                spinReelDatumRow.ReelOffset = GetProportion(spinReelDatumRow.TimeTilBounceEnd, false, timeSinceLastUpdate);
                // A NaN from GetProportion's division, and any negative value, both count as being
                // at rest.
                if (double.IsNaN(spinReelDatumRow.ReelOffset))
                {
                    spinReelDatumRow.ReelOffset = 0;
                }
                if (spinReelDatumRow.ReelOffset <= 0)
                {
                    spinReelDatumRow.ReelOffset = 0;
                }
            }
            if (Math.Abs(spinReelDatumRow.ReelOffset) < 0.001f)
            {
                spinReelDatumRow.IsBouncing = false;
                return false;
            }
            return true;
        }


        /// <summary>
        /// Movement is scaled to about a 60 Hz frame (16.67 ms). At speed 0.25, a 33.3 ms tick adds
        /// about 0.5 of a symbol height.
        /// </summary>
        public override void OnRunning(Kraken.Core.GameLogic.Reels.Reel reelIndex, TimeSpan timeSinceUpdate)
        {
        
            Symbol[] allReelSymbols = reelIndex.GetAllSymbols();
            SpinReelData spinReelDatumRow = _SpinReelData.First(s => s.ReelRef == reelIndex);

            if (!spinReelDatumRow.IsBouncing)
            {
                spinReelDatumRow.ReelOffset += spinReelDatumRow.Speed * (timeSinceUpdate.TotalMilliseconds / 16.66666603088379);
            }
            // Each whole symbol travelled shifts the array down one slot: the bottom symbol is
            // disposed, the others move down, and slot 0 receives a new symbol.
            while (spinReelDatumRow.ReelOffset > 1)
            {
                spinReelDatumRow.ReelOffset--;
                allReelSymbols[allReelSymbols.Length-1].Dispose();
                for (int index = allReelSymbols.Length - 1; index > 0; --index)
                    allReelSymbols[index] = allReelSymbols[index - 1];

                if (reelIndex.GetCurrentSpinState() == Kraken.Core.GameLogic.Reels.Reel.SpinState.SPINEND)
                {
                    var reelSymbolIndex = spinReelDatumRow.TargetWindowOffset;
                    // Example with TotalSymbols 7, WindowHeight 3 and TopSymbolsOffset 2:
                    // bottomSymbolsOffset is 2. Shifts 0 and 1 take band symbols, shifts 2 to 4
                    // take target indices 2, 1 and 0, and shifts 5 and 6 take band symbols again.
                    // After the 7th shift, target index 0 sits in slot 2 and index 2 in slot 4,
                    // which is exactly the window.
                    var bottomSymbolsOffset = reelIndex.TotalSymbols - reelIndex.WindowHeight - reelIndex.TopSymbolsOffset;
                    if (reelSymbolIndex >= bottomSymbolsOffset &&
                        reelSymbolIndex - bottomSymbolsOffset < reelIndex.WindowHeight)
                    {
                        allReelSymbols[0] = GetOffsetSymbolDefinition(reelIndex, reelSymbolIndex - bottomSymbolsOffset + reelIndex.TopSymbolsOffset).Copy(reelIndex);
                    }
                    else
                    {
                        allReelSymbols[0] = GetNextSymbolDefinition(reelIndex, 1).Copy(reelIndex);
                    }
                    spinReelDatumRow.TargetWindowOffset++;
                }
                else
                {
                    allReelSymbols[0] = GetNextSymbolDefinition(reelIndex, 1).Copy(reelIndex);
                }
                reelIndex.UpdateClipperBounds(false);
                UpdateSymbolPosition(reelIndex);
                // A newly inserted symbol takes on the reel's current visibility.
                allReelSymbols[0].Visible = reelIndex.Visible;

            }
            // Negative offsets are folded back into the range above -1 without shifting any
            // symbols.
            while (spinReelDatumRow.ReelOffset < -1)
            {
                spinReelDatumRow.ReelOffset++;
            }
            UpdateSymbolPosition(reelIndex);
        }


        /// <summary>
        /// Each slot's y is reel.Y + (ReelOffset + slot) × SymbolHeight, plus the computed offset
        /// and the top padding. With height 100, offset 0.25 and slot 2, that is Y + 225 plus those
        /// extras. Null or disposed slots are skipped.
        /// </summary>
        public override void UpdateSymbolPosition(Kraken.Core.GameLogic.Reels.Reel reel)
        {
            Symbol[] allReelSymbols = reel.GetAllSymbols();
            var spinReelDatumRow = _SpinReelData.First(s => s.ReelRef == reel);

            if (allReelSymbols == null)
                return;


            for (var symbolIndex = 0; symbolIndex < allReelSymbols.Length; symbolIndex++)
            {
                if (allReelSymbols[symbolIndex] == null || allReelSymbols[symbolIndex].IsDisposed()) continue;

                var symbolHeight = reel.SymbolHeight();
                var yPos = reel.Y + (spinReelDatumRow.ReelOffset * symbolHeight + symbolHeight * symbolIndex) + reel.ComputedSymbolYOffset + reel.TopSymPadding();

                allReelSymbols[symbolIndex].UpdatePosition(new Vector2((float)reel.X, (float)yPos), reel.GetZ());

            }
            return;
        }


        /// <summary>
        /// The base call keeps _Reels free of duplicates; the check here does the same for the
        /// rows, so each reel has one SpinReelData.
        /// </summary>
        public override void AddReel(Kraken.Core.GameLogic.Reels.Reel reel)
        {
            base.AddReel(reel);
            if (_SpinReelData.FirstOrDefault(s => s.ReelRef == reel) != null)
                return;
            _SpinReelData.Add(new SpinReelData(reel));
        }
        

        /// <summary>
        /// The tick is applied to a local copy, and the ratio is capped at 1 but not floored, so
        /// only the upper end is limited before scaling by _BounceStrength.
        /// </summary>
        private double GetProportion(TimeSpan timeTillBounceEnd, bool increase, TimeSpan timeSinceLastUpdate)
        {
            if (increase)
            {
                timeTillBounceEnd += timeSinceLastUpdate;
            }
            else
            {
                timeTillBounceEnd -= timeSinceLastUpdate;
            }
            
            var val = (timeTillBounceEnd.TotalSeconds / _BounceDuration);
            return (Math.Min(val, 1)) * _BounceStrength;
        }


        /// <summary>
        /// Once the rows are cleared, any hook that runs for a reel throws from its First lookup.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _SpinReelData.Clear();
        }
    }
}
