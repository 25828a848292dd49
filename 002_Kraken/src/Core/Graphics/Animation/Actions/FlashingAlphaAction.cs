/*
 * Makes objects that expose only an alpha value flash between a lower and an upper alpha, then
 * settle at a final alpha. Each alpha is wrapped in a white Colour and handed to
 * FlashingColourAction. The SetObjectColour and SetFinalColour overrides then copy just the A
 * channel onto every target that is not disposed. Targets live in a separate IAlphable list that
 * AddObject and DisposeObjects manage. The XML constructor and ToXML share element names, so a
 * saved action can be read back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Interfaces;

namespace Kraken.Core.Graphics.Animation.Actions
{
    public class FlashingAlphaAction : FlashingColourAction
    {
        private readonly List<IAlphable> _AlphaObjects = new List<IAlphable>();

        /// <summary>
        /// The final, lower and upper alphas become the A channel of white colours passed to the
        /// base, while the other arguments pass through unchanged.
        /// </summary>
        public FlashingAlphaAction(List<IAlphable> alphaObjects, float finalAlpha, float durationInSecs,
            float flashSpeed = 1f, float lowerAlpha = 0f, float upperAlpha = 1f, OnActionComplete del = null, FlashingType flashType = FlashingType.REGULAR,
            EndBehaviour endBehave = EndBehaviour.STOP, float pulsingSpeed=1, string name = "")
            : base(
                new Colour(1f, 1f, 1f, finalAlpha), new Colour(1f, 1f, 1f, lowerAlpha),
                new Colour(1f, 1f, 1f, upperAlpha), flashSpeed, durationInSecs, del, flashType, endBehave,pulsingSpeed, name)
        {
            if (alphaObjects != null)
                this.AlphaObjects.AddRange(alphaObjects);
            // Starts the current colour at the lower alpha, so before the first update targets
            // would be given lowerAlpha.
            this.CurrentColour = new Colour(1f, 1f, 1f, lowerAlpha);
        }

        /// <summary>
        /// Fills the inherited settings from a FlashingAlphaAction element. A missing ReferenceName
        /// attribute throws, since Attribute returns null. Any setting left out keeps the base
        /// default.
        /// </summary>
        public FlashingAlphaAction(XElement node)
        {
            this.Name = node.Attribute("ReferenceName").Value;
            // Descendants matches every nested element, so a child inside a known element lands in
            // the default case and throws.
            foreach (var e in node.Descendants())
            {
                switch (e.Name.ToString().ToLowerInvariant())
                {
                    case "finalalpha":
                    {
                        if (e.Attributes().Any())
                            throw new ErrorManagement.Exceptions.BadLayoutXML("FinalAlpha shouldn't have any extra attributes");

                        FinalColour = new Colour(1f, 1f, 1f, float.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat));
                        break;
                    }
                    case "loweralpha":
                    {
                        if (e.Attributes().Any())
                            throw new ErrorManagement.Exceptions.BadLayoutXML(
                                "LowerAlpha shouldn't have any extra attributes");

                        LowerColour = new Colour(1f, 1f, 1f, float.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat));
                        break;
                    }
                    case "upperalpha":
                    {
                        if (e.Attributes().Any())
                            throw new ErrorManagement.Exceptions.BadLayoutXML(
                                "UpperAlpha shouldn't have any extra attributes");

                        UpperColour = new Colour(1f, 1f, 1f, float.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat));
                        break;
                    }
                    case "flashspeed":
                    {
                        if (e.Attributes().Any())
                            throw new ErrorManagement.Exceptions.BadLayoutXML("FlashSpeed shouldn't have any extra attributes");

                        // FlashSpeed is read as seconds and becomes FlashTime; ToXML writes
                        // FlashTime.TotalSeconds back under the same name.
                        this.FlashTime = TimeSpan.FromSeconds(float.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat));
                        break;
                    }
                    case "pulsingspeed":
                    {
                        if (e.Attributes().Any())
                            throw new ErrorManagement.Exceptions.BadLayoutXML("PulsingSpeed shouldn't have any extra attributes");

                        this.PulseTime = TimeSpan.FromSeconds(float.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat));
                        break;
                    }
                    case "flashtype":
                    {
                        if (e.Attributes().Any())
                            throw new ErrorManagement.Exceptions.BadLayoutXML("FlashType shouldn't have any extra attributes");

                        FlashType = GetFlashTypeFromString(e.Value);
                        break;
                    }
                    case "duration":
                    {
                        if (e.Attributes().Any())
                            throw new ErrorManagement.Exceptions.BadLayoutXML("Duration should not have any extra attributes");

                        Duration = float.Parse(e.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    }
                    case "endbehaviour":
                    {
                        if (e.Attributes().Any())
                            throw new ErrorManagement.Exceptions.BadLayoutXML(
                                "EndBehaviour should not have any extra attributes");

                        EndBehave = GetEndTypeFromString(e.Value);
                        break;
                    }
                    default:
                        throw new Kraken.Core.ErrorManagement.Exceptions.BadLayoutXML(
                            "Unknown node found - " +
                            e.Name.ToString().ToLowerInvariant());
                }
            }
            IsComplete = false;
            ElapsedTime = TimeSpan.Zero;
            // Timing is reset here as well as the flash counter, so a loaded action starts its
            // first flash from zero.
            _CurrentFlashTime = TimeSpan.Zero;
        }

        public List<IAlphable> AlphaObjects
        {
            get { return _AlphaObjects; }
        }

        /// <summary>
        /// Pushes only CurrentColour.A; the white R, G and B channels are never applied to the
        /// targets.
        /// </summary>
        public override void SetObjectColour()
        {
            foreach (var d in AlphaObjects.Where(s => !s.IsDisposed()))
            {
                d.Alpha = CurrentColour.A;
            }
        }

        public override void AddObject(object obj)
        {
            if (obj is IAlphable)
                AlphaObjects.Add(obj as IAlphable);
            else
                throw new InvalidCastException("Object is not alphable!");
        }

        /// <summary>
        /// The arguments follow the constructor's parameter order. FlashTime and PulseTime go back
        /// in as seconds, with no targets and no OnComplete delegate.
        /// </summary>
        public override TAction Copy()
        {
            return new FlashingAlphaAction(null,FinalColour.A, Duration, (float) FlashTime.TotalSeconds,
                LowerColour.A, UpperColour.A, null,FlashType,EndBehave,(float)PulseTime.TotalSeconds, Name);
        }

        /// <summary>
        /// Sets each live target to the final alpha; disposed targets are skipped.
        /// </summary>
        public override void SetFinalColour()
        {
            foreach (var d in AlphaObjects.Where(s => !s.IsDisposed()))
            {
                d.Alpha = FinalColour.A;
            }
        }

        /// <summary>
        /// Empties only the alpha target list, without disposing the objects it held.
        /// </summary>
        public override void DisposeObjects()
        {
            AlphaObjects.Clear();
        }

        /// <summary>
        /// Unlike ColourAction, no AnimType element is written, and the loader does not accept one
        /// either.
        /// </summary>
        public override XElement ToXML()
        {
            var xNode = new XElement("FlashingAlphaAction");
            xNode.Add(new XAttribute("ReferenceName", Name));
            xNode.Add(new XElement("FinalAlpha", FinalColour.A));
            xNode.Add(new XElement("LowerAlpha", LowerColour.A));
            xNode.Add(new XElement("UpperAlpha", UpperColour.A));
            xNode.Add(new XElement("FlashSpeed", (float)FlashTime.TotalSeconds));
            xNode.Add(new XElement("PulsingSpeed", (float)PulseTime.TotalSeconds));
            xNode.Add(new XElement("FlashType", ConvertFlashTypeToString(FlashType)));
            xNode.Add(new XElement("Duration", Duration));
            xNode.Add(new XElement("EndBehaviour", EndBehave));
            return xNode;
        }
    }
}
