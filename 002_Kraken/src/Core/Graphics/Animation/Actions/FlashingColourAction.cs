/*
 * Drives a set of colourable objects between a lower and an upper colour over a fixed duration,
 * either by hard toggling at a fixed interval (REGULAR) or by a smooth sine swing around the
 * midpoint of the two colours (PULSING). An action is built from arguments, from an XML node, or
 * by Copy, and ToXML writes the same elements the XML constructor reads. Each Update call advances
 * the shared timers, computes CurrentColour, applies the end behaviour once ElapsedTime reaches
 * Duration, and then pushes CurrentColour to every registered object. Cancel and the STOP/REVERSE
 * completion paths leave the objects at FinalColour; Dispose detaches the callback and empties the
 * object list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Interfaces;
using Kraken.Core.Numbers;
using OpenTK;

namespace Kraken.Core.Graphics.Animation.Actions
{
    public class FlashingColourAction : TAction
    {
        public enum FlashingType
        {
            REGULAR,
            PULSING
        }

        /// <summary>
        /// Targets whose Colour is overwritten on each update; readonly, so the list instance is
        /// fixed and only its contents change through AddObject, the list constructor, or
        /// DisposeObjects.
        /// </summary>
        private readonly List<IColourable> _ColourObjects = new List<IColourable>();

        /// <summary>
        /// Time accumulated since the last REGULAR toggle; it is zeroed on each toggle, so any
        /// overshoot past FlashTime is discarded.
        /// </summary>
        protected TimeSpan _CurrentFlashTime;
        private Colour _FinalColour;
        private TimeSpan _FlashTime;
        private Colour _LowerColour;
        private TimeSpan _PulseTime;
        private Colour _UpperColour;

        /// <summary>
        /// Parameterless constructor that sets nothing, leaving every field at its default value.
        /// </summary>
        protected FlashingColourAction()
        {
        }

        /// <summary>
        /// Chains to the scalar constructor (note its different parameter order: finalColour first,
        /// flashSpeed before duration), then registers the given objects. colourObjects must not be
        /// null, because AddRange is called on it directly.
        /// </summary>
        public FlashingColourAction(List<IColourable> colourObjects, Colour lowerColour, Colour upperColour,
            Colour finalColour, float durationInSecs, float flashSpeed = 1f, OnActionComplete del = null,
            FlashingType flashType = FlashingType.REGULAR, EndBehaviour endBehave = EndBehaviour.STOP,
            float pulsingSpeed = 1f, string name = "") : this(finalColour, lowerColour, upperColour, flashSpeed, durationInSecs,
            del, flashType, endBehave, pulsingSpeed, name)
        {
            ColourObjects.AddRange(colourObjects);
            CurrentColour = lowerColour;
        }

        /// <summary>
        /// flashSpeed and pulsingSpeed are periods in seconds rather than rates: flashSpeed 0.25
        /// makes FlashTime 0.25 s, so a REGULAR flash toggles every quarter second, and a larger
        /// value means slower flashing.
        /// </summary>
        public FlashingColourAction(Colour finalColour, Colour lowerColour, Colour upperColour, float flashSpeed,
            float durationInSecs, OnActionComplete del, FlashingType flashType, EndBehaviour endBehave, float pulsingSpeed,
            string name = "")
        {
            FinalColour = finalColour;
            LowerColour = lowerColour;
            UpperColour = upperColour;
            CurrentColour = lowerColour;
            FlashTime = TimeSpan.FromSeconds(flashSpeed);
            PulseTime = TimeSpan.FromSeconds(pulsingSpeed);
            Duration = durationInSecs;
            OnComplete = del;
            FlashType = flashType;
            IsComplete = false;
            ElapsedTime = TimeSpan.Zero;
            _CurrentFlashTime = TimeSpan.Zero;
            EndBehave = endBehave;
            Name = name;
            // NumLoops counts how many times the duration has been reached; REVERSE reads it to
            // decide between reversing and finishing.
            NumLoops = 0;
        }

        /// <summary>
        /// Builds the action from a layout node; the ReferenceName attribute is required.
        /// Descendants() visits every nested element at any depth, so any unexpected element
        /// anywhere below the node throws BadLayoutXML. Settings whose elements are absent keep
        /// their default values, such as a zero FlashTime.
        /// </summary>
        public FlashingColourAction(XElement node)
        {
            Name = node.Attribute("ReferenceName").Value;
            foreach (XElement element in node.Descendants())
            {
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "finalcolour":
                        // Colour elements must carry attributes (R, G, B and A are all read),
                        // while the scalar elements below must have none and hold their value as
                        // element text.
                        if (!element.Attributes().Any())
                            throw new BadLayoutXML("Attributes missing on FinalColour node");
                        _FinalColour = new Colour
                        {
                            R = float.Parse(element.Attribute("R").Value, CultureInfo.InvariantCulture.NumberFormat),
                            G = float.Parse(element.Attribute("G").Value, CultureInfo.InvariantCulture.NumberFormat),
                            B = float.Parse(element.Attribute("B").Value, CultureInfo.InvariantCulture.NumberFormat),
                            A = float.Parse(element.Attribute("A").Value, CultureInfo.InvariantCulture.NumberFormat)
                        };
                        break;
                    case "lowercolour":
                        if (!element.Attributes().Any())
                            throw new BadLayoutXML("Attributes missing on LowerColour node");
                        _LowerColour = new Colour
                        {
                            R = float.Parse(element.Attribute("R").Value, CultureInfo.InvariantCulture.NumberFormat),
                            G = float.Parse(element.Attribute("G").Value, CultureInfo.InvariantCulture.NumberFormat),
                            B = float.Parse(element.Attribute("B").Value, CultureInfo.InvariantCulture.NumberFormat),
                            A = float.Parse(element.Attribute("A").Value, CultureInfo.InvariantCulture.NumberFormat)
                        };
                        break;
                    case "uppercolour":
                        if (!element.Attributes().Any())
                            throw new BadLayoutXML("Attributes missing on UpperColour node");
                        UpperColour = new Colour
                        {
                            R = float.Parse(element.Attribute("R").Value, CultureInfo.InvariantCulture.NumberFormat),
                            G = float.Parse(element.Attribute("G").Value, CultureInfo.InvariantCulture.NumberFormat),
                            B = float.Parse(element.Attribute("B").Value, CultureInfo.InvariantCulture.NumberFormat),
                            A = float.Parse(element.Attribute("A").Value, CultureInfo.InvariantCulture.NumberFormat)
                        };
                        break;
                    case "flashspeed":
                        if (element.Attributes().Any())
                            throw new BadLayoutXML("FlashSpeed shouldn't have any extra attributes");
                        // Invariant-culture parsing means "0.5" is read the same way regardless of
                        // the machine's locale, matching the numbers ToXML writes.
                        FlashTime = TimeSpan.FromSeconds(float.Parse(element.Value,
                            CultureInfo.InvariantCulture.NumberFormat));
                        break;
                    case "pulsingspeed":
                        if (element.Attributes().Any())
                            throw new BadLayoutXML("PulsingSpeed shouldn't have any extra attributes");
                        PulseTime = TimeSpan.FromSeconds(float.Parse(element.Value,
                            CultureInfo.InvariantCulture.NumberFormat));
                        break;
                    case "flashtype":
                        if (element.Attributes().Any())
                            throw new BadLayoutXML("FlashType shouldn't have any extra attributes");
                        FlashType = GetFlashTypeFromString(element.Value);
                        break;
                    case "duration":
                        if (element.Attributes().Any())
                            throw new BadLayoutXML("Duration should not have any extra attributes");
                        Duration = float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "endbehaviour":
                        if (element.Attributes().Any())
                            throw new BadLayoutXML("EndBehaviour should not have any extra attributes");
                        EndBehave = GetEndTypeFromString(element.Value);
                        break;
                    default:
                        throw new BadLayoutXML("Unknown node found - " + element.Name.ToString().ToLowerInvariant());
                }
            }
            // Runtime state is reset after parsing so the action starts at LowerColour with both
            // timers at zero.
            IsComplete = false;
            CurrentColour = _LowerColour;
            ElapsedTime = TimeSpan.Zero;
            _CurrentFlashTime = TimeSpan.Zero;
        }

        public FlashingType FlashType { get; set; }

        /// <summary>
        /// The colour computed by the most recent Update; SetObjectColour copies it onto the
        /// targets.
        /// </summary>
        public Colour CurrentColour { get; set; }

        public Colour FinalColour
        {
            get { return _FinalColour; }
            set { _FinalColour = value; }
        }

        public Colour LowerColour
        {
            get { return _LowerColour; }
            set { _LowerColour = value; }
        }

        public Colour UpperColour
        {
            get { return _UpperColour; }
            set { _UpperColour = value; }
        }

        public TimeSpan FlashTime
        {
            get { return _FlashTime; }
            set { _FlashTime = value; }
        }

        public TimeSpan PulseTime
        {
            get { return _PulseTime; }
            set { _PulseTime = value; }
        }

        public List<IColourable> ColourObjects
        {
            get { return _ColourObjects; }
        }

        /// <summary>
        /// Matching ignores case, so "Pulsing" and "PULSING" both map to PULSING; any other text
        /// throws BadLayoutXML.
        /// </summary>
        public FlashingType GetFlashTypeFromString(string type)
        {
            switch (type.ToLowerInvariant())
            {
                case "regular":
                    return FlashingType.REGULAR;
                case "pulsing":
                    return FlashingType.PULSING;
                default:
                    throw new BadLayoutXML("Unknown flash type given - " + type);
            }
        }

        /// <summary>
        /// Produces the mixed-case names that ToXML writes and that GetFlashTypeFromString accepts
        /// back.
        /// </summary>
        public string ConvertFlashTypeToString(FlashingType type)
        {
            switch (type)
            {
                case FlashingType.REGULAR:
                    return "Regular";
                case FlashingType.PULSING:
                    return "Pulsing";
                default:
                    throw new ArgumentOutOfRangeException("type", "FlashingType is out of range");
            }
        }

        /// <summary>
        /// Accepts only IColourable instances; anything else, including null, throws
        /// InvalidCastException.
        /// </summary>
        public override void AddObject(object obj)
        {
            var c = obj as IColourable;
            if (c != null)
                ColourObjects.Add(c);
            else
            {
                throw new InvalidCastException("Object is not colourable!");
            }
        }

        /// <summary>
        /// The copy gets the same settings and name but no target objects and no completion
        /// callback; timers and CurrentColour start fresh through the scalar constructor. FlashTime
        /// and PulseTime pass through float seconds.
        /// </summary>
        public override TAction Copy()
        {
            return new FlashingColourAction(FinalColour, LowerColour, UpperColour, ((float)FlashTime.TotalSeconds), Duration,
                null, FlashType, EndBehave,((float)PulseTime.TotalSeconds), Name);
        }

        /// <summary>
        /// Guarded by IsComplete, so cancelling a finished or already cancelled action leaves the
        /// object colours untouched.
        /// </summary>
        public override void Cancel()
        {
            if (!IsComplete)
            {
                IsComplete = true;
                SetFinalColour();
            }
        }

        /// <summary>
        /// Objects that report IsDisposed are skipped.
        /// </summary>
        public virtual void SetFinalColour()
        {
            foreach (IColourable colour in ColourObjects.Where(s => !s.IsDisposed()))
            {
                colour.Colour = FinalColour;
            }
        }

        public override void Dispose()
        {
            IsComplete = true;
            OnComplete = null;
            DisposeObjects();
        }

        public virtual void DisposeObjects()
        {
            ColourObjects.Clear();
        }

        /// <summary>
        /// Does nothing once IsComplete is set. Both timers advance by the frame time before the
        /// colour is chosen, and the objects are only recoloured at the end, after any completion
        /// has replaced CurrentColour with FinalColour.
        /// </summary>
        public override void Update(TimeSpan elapsedTime)
        {
            if (!IsComplete)
            {
                ElapsedTime += elapsedTime;
                _CurrentFlashTime += elapsedTime;
                switch (FlashType)
                {
                    case FlashingType.REGULAR:
                        // Example: FlashTime 0.5 s and 0.2 s frames. After frames at 0.2 and 0.4
                        // nothing changes; at 0.6 the timer resets to zero and the colour flips
                        // from lower to upper (or to lower from any other colour).
                        if (_CurrentFlashTime >= FlashTime)
                        {
                            _CurrentFlashTime = TimeSpan.Zero;
                            CurrentColour = CurrentColour == LowerColour ? UpperColour : LowerColour;
                        }
                        break;
                    case FlashingType.PULSING:
                        // halfColour is half the per-channel distance from lower to upper, so
                        // LowerColour + halfColour is the midpoint. Example: lower R 0.2 and upper
                        // R 0.8 give half 0.3 and midpoint 0.5.
                        Vector4 halfColour = ((Vector4) UpperColour - (Vector4) LowerColour)/2;
                        // Each channel's sine offset comes from Equations.CalculateSinePosition,
                        // which receives that channel's half range, the pulse period in seconds
                        // and the total ElapsedTime. Because it uses ElapsedTime rather than
                        // _CurrentFlashTime, the phase follows the whole run.
                        Vector4 sineTransform = new Vector4(Equations.CalculateSinePosition(halfColour.X, (float) PulseTime.TotalSeconds, ElapsedTime),
                                                            Equations.CalculateSinePosition(halfColour.Y, (float)PulseTime.TotalSeconds, ElapsedTime),
                                                            Equations.CalculateSinePosition(halfColour.Z, (float)PulseTime.TotalSeconds, ElapsedTime),
                                                            Equations.CalculateSinePosition(halfColour.W, (float)PulseTime.TotalSeconds, ElapsedTime));
                        CurrentColour = (Colour) (((Vector4) LowerColour) + halfColour + sineTransform);
                        break;
                    default:
                        throw new Exception("Unknown flash type selected!");
                }
                // Checked on every update after the duration is reached. NumLoops is incremented
                // after the end behaviour runs, so under REVERSE the first pass (NumLoops 0) swaps
                // the colours and the next pass finishes the action.
                if (ElapsedTime.TotalSeconds >= Duration)
                {
                    switch (EndBehave)
                    {
                        case EndBehaviour.STOP:
                            IsComplete = true;
                            // The action ends on FinalColour, and SetObjectColour below applies it
                            // in this same update.
                            CurrentColour = FinalColour;
                            if (OnComplete != null)
                                OnComplete();
                            break;
                        case EndBehaviour.REVERSE:
                            if (NumLoops > 0)
                            {
                                IsComplete = true;
                                CurrentColour = FinalColour;
                                if (OnComplete != null)
                                    OnComplete();
                            }
                            else
                            {
                                ReverseAction();
                            }
                            break;
                        case EndBehaviour.REVERSE_LOOP:
                            ReverseAction();
                            break;
                    }
                    NumLoops++;
                }
                SetObjectColour();
            }
        }

        /// <summary>
        /// Swaps the fields directly rather than through the properties, then calls the base
        /// ResetAction.
        /// </summary>
        public override void ReverseAction()
        {
            var swap = _LowerColour;
            _LowerColour = _UpperColour;
            _UpperColour = swap;
            ResetAction();
        }

        /// <summary>
        /// Unlike SetFinalColour, this loop does not filter the objects by IsDisposed.
        /// </summary>
        public virtual void SetObjectColour()
        {
            foreach (IColourable colour in ColourObjects)
            {
                colour.Colour = CurrentColour;
            }
        }

        /// <summary>
        /// Writes the counterpart of the XML constructor: colours as R/G/B/A attributes, and
        /// periods and duration as element text in seconds.
        /// </summary>
        public override XElement ToXML()
        {
            var node = new XElement("FlashingColourAction");
            node.Add(new XAttribute("ReferenceName", Name));
            node.Add(new XElement("FinalColour",
                new XAttribute("R", _FinalColour.R),
                new XAttribute("G", _FinalColour.G),
                new XAttribute("B", _FinalColour.B),
                new XAttribute("A", _FinalColour.A)));
            node.Add(new XElement("LowerColour",
                new XAttribute("R", _LowerColour.R),
                new XAttribute("G", _LowerColour.G),
                new XAttribute("B", _LowerColour.B),
                new XAttribute("A", _LowerColour.A)));
            node.Add(new XElement("UpperColour",
                new XAttribute("R", _UpperColour.R),
                new XAttribute("G", _UpperColour.G),
                new XAttribute("B", _UpperColour.B),
                new XAttribute("A", _UpperColour.A)));
            node.Add(new XElement("FlashSpeed", ((float)_FlashTime.TotalSeconds)));
            node.Add(new XElement("PulsingSpeed", ((float)_PulseTime.TotalSeconds)));
            node.Add(new XElement("FlashType", ConvertFlashTypeToString(FlashType)));
            node.Add(new XElement("Duration", Duration));
            // EndBehave is written through the enum's ToString and read back by
            // GetEndTypeFromString.
            node.Add(new XElement("EndBehaviour", EndBehave));
            return node;
        }
    }
}
