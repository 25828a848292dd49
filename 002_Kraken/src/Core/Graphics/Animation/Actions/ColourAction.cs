/*
 * Fades a set of colourable objects from a start colour to a final colour over a set duration,
 * then stops, loops or plays back according to an end behaviour. Update adds each frame's time to
 * ElapsedTime and blends the two colours per channel using GetProportion. It writes the result to
 * every target that is not disposed. Once the duration has passed, the end behaviour either
 * completes the action and fires OnComplete, or restarts it, swapping the two colours first for
 * the reversing modes. The XML constructor and ToXML use the same element names, so an action can
 * be saved and loaded again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Kraken.Core.Graphics.Animation.Actions
{
    public class ColourAction : TAction
    {
        /// <summary>
        /// Targets owned by this action: filled by the constructor's copy and by AddObject, and
        /// emptied by Dispose.
        /// </summary>
        private readonly List<IColourable> _ColourObjects = new List<IColourable>();
        private readonly AnimType _AnimType;
        private Colour _FinalColour;
        private Colour _StartColour;

        /// <summary>
        /// Copies the targets and settings and resets timing, so the action starts from zero
        /// elapsed time, not complete, with NumLoops at zero.
        /// </summary>
        public ColourAction(List<IColourable> colourObjects, Colour startColour, Colour finalColour, float durationInSecs,
            AnimType animType = AnimType.LINEAR, OnActionComplete del = null, EndBehaviour endBehave = EndBehaviour.STOP, string name="")
        {
            // A null list is allowed and leaves no targets; Copy depends on this. AddRange copies
            // the entries, so later changes to the caller's list have no effect here.
            if (colourObjects != null)
                this.Objects.AddRange(colourObjects);

            this.StartColour = startColour;
            this.FinalColour = finalColour;
            this.OnComplete = del;
            this.IsComplete = false;
            this.Duration = durationInSecs;
            this._AnimType = animType;
            this.ElapsedTime = TimeSpan.Zero;
            this.EndBehave = endBehave;
            this.Name = name;
            NumLoops = 0;
        }

        /// <summary>
        /// Builds the action from a ColourAction element. A missing ReferenceName attribute makes
        /// Attribute return null, so reading .Value throws NullReferenceException. Elements that
        /// are absent keep their field defaults.
        /// </summary>
        public ColourAction(XElement node)
        {
            this.Name = node.Attribute("ReferenceName").Value;
            // Descendants visits every nested element, not only direct children, so anything
            // placed inside a known element is also matched against the cases below.
            foreach (var e in node.Descendants())
            {
                switch (e.Name.ToString().ToLowerInvariant())
                {
                    case "startcolour":
                    {
                        // This only catches a node with no attributes at all. If just one of R, G,
                        // B or A is missing, Attribute returns null and .Value throws instead.
                        if (!e.Attributes().Any())
                            throw new Kraken.Core.ErrorManagement.Exceptions.BadLayoutXML("Attributes missing on StartColour node");

                        _StartColour = new Colour
                        {
                            R =
                                float.Parse(e.Attribute("R").Value, CultureInfo.InvariantCulture.NumberFormat),
                            G =
                                float.Parse(e.Attribute("G").Value, CultureInfo.InvariantCulture.NumberFormat),
                            B =
                                float.Parse(e.Attribute("B").Value, CultureInfo.InvariantCulture.NumberFormat),
                            A =
                                float.Parse(e.Attribute("A").Value, CultureInfo.InvariantCulture.NumberFormat)
                        };
                        break;
                    }
                    case "finalcolour":
                    {
                        if (!e.Attributes().Any())
                            throw new ErrorManagement.Exceptions.BadLayoutXML("Attributes missing on FinalColour node");

                        _FinalColour = new Colour
                        {
                            R =
                                float.Parse(e.Attribute("R").Value, CultureInfo.InvariantCulture.NumberFormat),
                            G =
                                float.Parse(e.Attribute("G").Value, CultureInfo.InvariantCulture.NumberFormat),
                            B =
                                float.Parse(e.Attribute("B").Value, CultureInfo.InvariantCulture.NumberFormat),
                            A =
                                float.Parse(e.Attribute("A").Value, CultureInfo.InvariantCulture.NumberFormat)
                        };
                        break;
                    }

                    case "duration":
                    {
                        if (e.Attributes().Any())
                            throw new ErrorManagement.Exceptions.BadLayoutXML("Duration should not have any extra attributes");

                        // The value is in seconds, and Update compares it against
                        // ElapsedTime.TotalSeconds.
                        this.Duration = float.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    }

                    case "endbehaviour":
                    {
                        if (e.Attributes().Any())
                            throw new ErrorManagement.Exceptions.BadLayoutXML(
                                "EndBehaviour should not have any extra attributes");

                        this.EndBehave = this.GetEndTypeFromString(e.Value);
                        break;
                    }
                    case "animtype":
                    {
                        if (e.Attributes().Any())
                            throw new ErrorManagement.Exceptions.BadLayoutXML(
                                "AnimType should not have extra attributes");

                        this._AnimType = this.GetAnimTypeFromString(e.Value);
                        break;
                    }
                    default:
                        // Any element name not listed above rejects the whole node, including
                        // unexpected children nested inside a valid element.
                        throw new Kraken.Core.ErrorManagement.Exceptions.BadLayoutXML(
                            "Unknown node found - " +
                            e.Name.ToString().ToLowerInvariant());
                }
            }
            this.IsComplete = false;
            this.ElapsedTime = TimeSpan.Zero;
        }

        public Colour StartColour
        {
            get { return _StartColour; }
            set { this._StartColour = value; }
        }

        public Colour FinalColour
        {
            get { return _FinalColour; }
            set { this._FinalColour = value; }
        }

        public List<IColourable> Objects
        {
            get { return this._ColourObjects; }
        }

        /// <summary>
        /// Accepts only IColourable objects. Anything else throws at once rather than failing later
        /// during Update.
        /// </summary>
        public override void AddObject(object obj)
        {
            if (obj is IColourable)
                Objects.Add(obj as IColourable);
            else
                throw new InvalidCastException("Object is not colourable!");
        }


        /// <summary>
        /// The copy has no targets and no OnComplete delegate, and it starts with fresh timing. It
        /// takes the current start and final colours, so a copy made after ReverseAction keeps the
        /// swapped direction.
        /// </summary>
        public override TAction Copy()
        {
            return new ColourAction(null, _StartColour, _FinalColour, Duration, _AnimType, null, EndBehave, Name);
        }

        /// <summary>
        /// Does nothing once the action is complete, either by finishing with STOP, by the second
        /// end of REVERSE, or through Cancel or Dispose.
        /// </summary>
        public override void Update(TimeSpan timeSinceUpdate)
        {
            if (IsComplete)
                return;

            ElapsedTime += timeSinceUpdate;

            // Change per channel from start to final; GetProportion scales it by elapsed time and
            // the anim type.
            var finalMinStart = new Vector4(FinalColour.R - StartColour.R, FinalColour.G - StartColour.G,
                FinalColour.B - StartColour.B, FinalColour.A - StartColour.A);
            var startVector = new Vector4(StartColour.R, StartColour.G, StartColour.B, StartColour.A);

            // The same elapsed seconds feed all four channels, so R, G, B and A stay in step along
            // the same curve.
            var anim = new Vector4(GetProportion((float) ElapsedTime.TotalSeconds, _AnimType, finalMinStart.X),
                GetProportion((float) ElapsedTime.TotalSeconds, _AnimType, finalMinStart.Y),
                GetProportion((float) ElapsedTime.TotalSeconds, _AnimType, finalMinStart.Z),
                GetProportion((float) ElapsedTime.TotalSeconds, _AnimType, finalMinStart.W));
            // Example: start R 0.2 and final R 1.0 give a delta of 0.8. If GetProportion returns
            // 0.4, R becomes 0.6. Each channel then goes through Clamp(0f, 1f) before it is
            // applied.
            var uCol = startVector + anim;
            var col = new Colour(
                uCol.X.Clamp(0f, 1f),
                uCol.Y.Clamp(0f, 1f),
                uCol.Z.Clamp(0f, 1f),
                uCol.W.Clamp(0f, 1f));
            // Skips disposed targets, but keeps them in the list.
            foreach (var d in Objects.Where(s => !s.IsDisposed()))
            {
                d.Colour = col;
            }

            // This check runs after the colour is written, so the frame that crosses the duration
            // still applies a colour before the end behaviour acts.
            if (!(ElapsedTime.TotalSeconds >= Duration)) return;

            switch (EndBehave)
            {
                case EndBehaviour.STOP:
                    IsComplete = true;
                    if (OnComplete != null)
                        OnComplete();
                    break;
                case EndBehaviour.LOOP:
                    ResetAction();
                    break;
                case EndBehaviour.REVERSE:
                    // After construction NumLoops is 0 at the first end, so the colours swap and
                    // the action plays back. At a later end, with NumLoops above 0, the action
                    // completes.
                    if (NumLoops > 0)
                    {
                        IsComplete = true;
                        if (OnComplete != null)
                            OnComplete();
                    }
                    else
                    {
                        ReverseAction();
                    }
                    break;
                case EndBehaviour.REVERSE_LOOP:
                    // Swaps and restarts on every end and never completes by itself; only Cancel
                    // or Dispose stops it.
                    ReverseAction();
                    break;
            }
            // Counts every end reached, whichever behaviour was taken. REVERSE uses this count to
            // tell its first pass from later ones.
            NumLoops++;
        }

        public override void Cancel()
        {
            this.IsComplete = true;
        }

        /// <summary>
        /// Swaps the two colours through a temporary, then restarts timing so the next pass runs
        /// the other way.
        /// </summary>
        public override void ReverseAction()
        {
            var start = _StartColour;
            _StartColour = _FinalColour;
            _FinalColour = start;
            ResetAction();
        }

        /// <summary>
        /// Clearing the list only drops the references; the targets themselves are not disposed
        /// here. OnComplete is cleared so it cannot fire afterwards.
        /// </summary>
        public override void Dispose()
        {
            this.IsComplete = true;
            this.OnComplete = null;
            this.Objects.Clear();
        }

        /// <summary>
        /// Writes the same element names the XML constructor reads. The float values go through
        /// LINQ to XML's invariant formatting, which matches the InvariantCulture parsing on load.
        /// </summary>
        public override XElement ToXML()
        {
            var xNode = new XElement("ColourAction");
            xNode.Add(new XAttribute("ReferenceName", Name));
            xNode.Add(new XElement("StartColour", new XAttribute("R", _StartColour.R), new XAttribute("G", _StartColour.G),
                new XAttribute("B", _StartColour.B), new XAttribute("A", _StartColour.A)));
            xNode.Add(new XElement("FinalColour", new XAttribute("R", _FinalColour.R), new XAttribute("G", _FinalColour.G),
                new XAttribute("B", _FinalColour.B), new XAttribute("A", _FinalColour.A)));
            xNode.Add(new XElement("Duration", Duration));
            xNode.Add(new XElement("AnimType", ConvertAnimTypeToString(_AnimType)));
            xNode.Add(new XElement("EndBehaviour", EndBehave));
            return xNode;
        }
    }
}
