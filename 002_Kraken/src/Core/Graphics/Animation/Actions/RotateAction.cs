/*
 * Rotates a list of rotatable objects from StartRotation towards FinalRotation over Duration
 * seconds, using the base class's GetProportion with the chosen AnimType to shape the motion. On
 * each Update, ElapsedTime advances, the rotation is applied to every live object, and then the
 * end behaviour runs once the duration is reached: stop, loop, reverse once, or reverse
 * repeatedly. The XML constructor and ToXML mirror each other, and Copy clones the settings
 * without the targets or the callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Interfaces;

namespace Kraken.Core.Graphics.Animation.Actions
{
    public class RotateAction : TAction
    {

        /// <summary>
        /// Target objects; each live one receives the same rotation value on every update.
        /// </summary>
        public List<IRotatable> Objects { get; } = new List<IRotatable>();

        /// <summary>
        /// Easing mode passed to GetProportion; readonly, so it is fixed once either constructor
        /// has run.
        /// </summary>
        private readonly AnimType _AnimType;

        /// <summary>
        /// A null rotateObjects is allowed and leaves the list empty; Copy relies on this.
        /// </summary>
        public RotateAction(List<IRotatable> rotateObjects, double startRotation, double finalRotation,
            float durationInSecs, AnimType animType = AnimType.LINEAR, OnActionComplete del = null,
            EndBehaviour endBehaviour = EndBehaviour.STOP, string name = "")
        {
            if (rotateObjects != null)
                Objects.AddRange(rotateObjects);
            StartRotation = startRotation;
            FinalRotation = finalRotation;
            Duration = durationInSecs;
            IsComplete = false;
            _AnimType = animType;
            OnComplete = del;
            ElapsedTime = TimeSpan.Zero;
            EndBehave = endBehaviour;
            Name = name;
            NumLoops = 0;
        }

        /// <summary>
        /// The ReferenceName attribute is required, and every nested element must be one of the
        /// five known settings and carry no attributes, or BadLayoutXML is thrown. Settings that
        /// are absent stay at their defaults.
        /// </summary>
        public RotateAction(XElement node)
        {
            Name = node.Attribute("ReferenceName").Value;
            foreach (XElement element in node.Descendants())
            {
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "startrotation":
                        if (element.Attributes().Any())
                            throw new BadLayoutXML("StartRotation shouldn't have any extra attributes");
                        StartRotation = double.Parse(element.Value,CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "finalrotation":
                        if (element.Attributes().Any())
                            throw new BadLayoutXML("FinalRotation shouldn't have any extra attributes");
                        FinalRotation = double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "duration":
                        if (element.Attributes().Any())
                            throw new BadLayoutXML("Duration should not have any extra attributes");
                        Duration = float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "animtype":
                        if (element.Attributes().Any())
                            throw new BadLayoutXML("AnimType should not have extra attributes");
                        _AnimType = GetAnimTypeFromString(element.Value);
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
            IsComplete = false;
            ElapsedTime = TimeSpan.Zero;
        }

        public double StartRotation { get; set; }

        public double FinalRotation { get; set; }

        /// <summary>
        /// Only IRotatable instances are accepted; anything else, including null, throws
        /// InvalidCastException.
        /// </summary>
        public override void AddObject(object obj)
        {
            var o = obj as IRotatable;
            if(o != null)
                Objects.Add(o);
            else
            {
                throw new InvalidCastException("Object is not alphable!");
            }
        }

        public override TAction Copy()
        {
            return new RotateAction(null, StartRotation, FinalRotation, Duration, _AnimType, null, EndBehave, Name);
        }

        /// <summary>
        /// Does nothing once complete. The rotation is applied before the duration check, so the
        /// frame that reaches Duration still sets the objects to StartRotation plus GetProportion
        /// at that elapsed time.
        /// </summary>
        public override void Update(TimeSpan timeSinceUpdate)
        {
            if (!IsComplete)
            {
                ElapsedTime += timeSinceUpdate;
                // The delta is passed to GetProportion, so the result is an offset from
                // StartRotation. Example: start 30 and final 120 give a delta of 90, and the
                // applied value is 30 plus GetProportion(elapsed, _AnimType, 90).
                double finalAngle = FinalRotation - StartRotation;
                var newRotation = (float)StartRotation + GetProportion((float)ElapsedTime.TotalSeconds, _AnimType, (float)finalAngle);
                // Disposed objects are skipped, and the rotation is narrowed to float for
                // assignment.
                foreach (IRotatable rotation in Objects.Where(s => !s.IsDisposed()))
                {
                    rotation.Rotation = newRotation;
                }
                if (ElapsedTime.TotalSeconds >= Duration)
                {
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
                            ReverseAction();
                            break;
                    }
                    // Incremented after the end behaviour runs, so under REVERSE the first pass
                    // (NumLoops 0) reverses and the second pass completes.
                    NumLoops++;
                }
            }
        }

        /// <summary>
        /// Only marks the action complete; the objects keep whatever rotation the last update gave
        /// them, and OnComplete is not invoked.
        /// </summary>
        public override void Cancel()
        {
            IsComplete = true;
        }

        /// <summary>
        /// Swaps the endpoints so the next pass rotates back the other way, then calls the base
        /// ResetAction.
        /// </summary>
        public override void ReverseAction()
        {
            var temp = StartRotation;
            StartRotation = FinalRotation;
            FinalRotation = temp;
            ResetAction();
        }

        public override void Dispose()
        {
            IsComplete = true;
            OnComplete = null;
            Objects.Clear();
        }

        /// <summary>
        /// Writes the elements that the XML constructor reads back, with the AnimType converted
        /// through the base ConvertAnimTypeToString.
        /// </summary>
        public override XElement ToXML()
        {
            var node = new XElement("RotateAction");
            node.Add(new XAttribute("ReferenceName", Name));
            node.Add(new XElement("StartRotation", StartRotation));
            node.Add(new XElement("FinalRotation", FinalRotation));
            node.Add(new XElement("Duration", Duration));
            node.Add(new XElement("AnimType", ConvertAnimTypeToString(_AnimType)));
            node.Add(new XElement("EndBehaviour", EndBehave));
            return node;
        }
    }
}
