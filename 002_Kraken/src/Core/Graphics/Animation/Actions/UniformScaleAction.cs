/*
 * Drives the Scale of a set of scalable objects from a start value to a final value over a
 * duration, easing it by one animation type through the base class's GetProportion. An action
 * comes from parameters or from a layout XML element, and ToXML writes the element names that the
 * XML constructor accepts. Each Update advances time, writes one scale to every live object, and
 * at the end applies the end behaviour, which may reset the action, swap the two scales, or
 * complete it and fire OnComplete.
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
    /// <summary>
    /// Used to uniform scale an object over time from a starting scale to a final scale
    /// </summary>
    public class UniformScaleAction : TAction
    {
        /// <summary>
        /// Animation type for scaling
        /// </summary>
        private readonly AnimType _AnimType;

        /// <summary>
        /// Objects this scale action will affect
        /// </summary>
        private readonly List<IScalable> _ScalableObjects = new List<IScalable>();

        /// <summary>
        /// Copies the entries of scaleObjects into this action's own list; a null list throws from
        /// AddRange. The action starts incomplete, with zero elapsed time and zero loops.
        /// </summary>
        public UniformScaleAction(List<IScalable> scaleObjects, float startScale, float finalScale, float durationInSecs,
            AnimType animType = AnimType.LINEAR, OnActionComplete del = null, EndBehaviour endBehaviour = EndBehaviour.STOP, string name = "")
        {
            Objects.AddRange(scaleObjects);
            StartScale = startScale;
            FinalScale = finalScale;
            Duration = durationInSecs;
            _AnimType = animType;
            OnComplete = del;
            IsComplete = false;
            ElapsedTime = TimeSpan.Zero;
            EndBehave = endBehaviour;
            Name = name;
            NumLoops = 0;
        }

        /// <summary>
        /// Scans every descendant element, compares names case-insensitively, and parses numbers
        /// with the invariant culture. Any element other than the five handled below, including a
        /// Type element, throws BadLayoutXML. A missing ReferenceName attribute throws
        /// NullReferenceException.
        /// </summary>
        public UniformScaleAction(XElement node)
        {
            Name = node.Attribute("ReferenceName").Value;
            foreach (var element in node.Descendants())
            {
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "startscale":
                        //error checking
                        if (element.Attributes().Any())
                        {
                            throw new BadLayoutXML("StartScale shouldn't have any extra attributes");
                        }
                        StartScale = float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "finalscale":
                        //error checking
                        if (element.Attributes().Any())
                        {
                            throw new BadLayoutXML("FinalScale shouldn't have any extra attributes");
                        }
                        FinalScale = float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "duration":
                        //error checking
                        if (element.Attributes().Any())
                        {
                            throw new BadLayoutXML("Duration should not have any extra attributes");
                        }
                        Duration = float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "endbehaviour":
                        //error checking
                        if (element.Attributes().Any())
                        {
                            throw new BadLayoutXML("Loop should not have any extra attributes");
                        }
                        EndBehave = GetEndTypeFromString(element.Value);
                        break;
                    case "animtype":
                        //error checking
                        if (element.Attributes().Any())
                        {
                            throw new BadLayoutXML("AnimType should not have extra attributes");
                        }
                        _AnimType = GetAnimTypeFromString(element.Value);
                        break;
                    default:
                        throw new BadLayoutXML("Unknown node found - " + element.Name.ToString().ToLowerInvariant());
                }
            }
            IsComplete = false;
            ElapsedTime = TimeSpan.Zero;
        }

        /// <summary>
        /// ReverseAction swaps these two values. Update reads both on every call, so a change shows
        /// on the next frame.
        /// </summary>
        public float StartScale { get; set; }
        public float FinalScale { get; set; }
        public List<IScalable> Objects { get { return _ScalableObjects; } }

        /// <summary>
        /// Null, or any object that does not implement IScalable, throws InvalidCastException.
        /// </summary>
        public override void AddObject(object obj)
        {
            var objResult = obj as IScalable;
            if (objResult != null)
            {
                Objects.Add(objResult);
            }
            else
            {
                throw new InvalidCastException("Object is not uniform scalable!");
            }
        }

        /// <summary>
        /// A copy taken after a reversal keeps the swapped start and final scales.
        /// </summary>
        public override TAction Copy()
        {
            // An empty list is passed here, so no objects are copied. The callback is not
            // copied.
            return new UniformScaleAction(new List<IScalable>(), StartScale, FinalScale, Duration, _AnimType, null, EndBehave, Name);
        }

        /// <summary>
        /// Does nothing once IsComplete is set.
        /// </summary>
        public override void Update(TimeSpan timeSinceUpdate)
        {
            if (IsComplete == false)
            {
                this.ElapsedTime += timeSinceUpdate;
                Single lengthVector = FinalScale - StartScale;
                // For StartScale 1 and FinalScale 3 the length is 2, so the scale is 1 plus
                // GetProportion's share of 2. After a reversal the start is 3 and the length is
                // -2.
                Single propSoFar = StartScale + GetProportion((float)ElapsedTime.TotalSeconds, _AnimType, lengthVector);

                // Every object must also implement Kraken.Core.Interfaces.IDisposable, or the
                // explicit cast throws InvalidCastException. Disposed objects are skipped but kept
                // in the list.
                foreach (var item in this.Objects.Where(s => !((Kraken.Core.Interfaces.IDisposable)s).IsDisposed()))
                {
                    item.Scale = propSoFar;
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
                        // Reverses at the first end, when NumLoops is 0, and completes at the
                        // second. The scale therefore runs from start to final and back before
                        // OnComplete fires.
                        case EndBehaviour.REVERSE:
                            if (NumLoops > 0)
                            {
                                IsComplete = true;
                                if (OnComplete != null)
                                    OnComplete();
                            }
                            else
                                ReverseAction();

                            break;
                        // Swaps the scales at every end and never completes on its own.
                        case EndBehaviour.REVERSE_LOOP:
                            ReverseAction();
                            break;
                    }
                    // Incremented at every end, including for STOP and LOOP.
                    NumLoops++;
                }
            }
        }

        public override void ReverseAction()
        {
            var tmp = StartScale;
            StartScale = FinalScale;
            FinalScale = tmp;
            ResetAction();
        }

        /// <summary>
        /// The element names written here match the cases read by the XML constructor.
        /// </summary>
        public override XElement ToXML()
        {
            var uniscale = new XElement("UniformScaleAction");
            uniscale.Add(new XAttribute("ReferenceName", Name));
            uniscale.Add(new XElement("StartScale", StartScale));
            uniscale.Add(new XElement("FinalScale", FinalScale));
            uniscale.Add(new XElement("Duration", Duration));
            uniscale.Add(new XElement("EndBehaviour", EndBehave));
            uniscale.Add(new XElement("AnimType", ConvertAnimTypeToString(_AnimType)));
            return uniscale;
        }

        /// <summary>
        /// Stops updates without calling OnComplete; the objects keep their last scale.
        /// </summary>
        public override void Cancel()
        {
            IsComplete = true;
        }

        /// <summary>
        /// Clears the object list without disposing the objects, and drops the callback.
        /// </summary>
        public override void Dispose()
        {
            IsComplete = true;
            OnComplete = null;
            Objects.Clear();
        }
    }
}
