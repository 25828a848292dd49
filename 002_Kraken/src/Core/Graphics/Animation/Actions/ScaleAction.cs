/*
 * Animates the ScaleX and ScaleY of a list of IScalable targets from StartScale to FinalScale over
 * Duration seconds, easing each axis separately. The action is built either from arguments or from
 * an XML element of the shape ToXML writes. It is then driven by repeated Update calls that add
 * frame time to ElapsedTime, compute the eased scale through GetProportion and push it to every
 * target not yet disposed. When the time reaches Duration, EndBehave decides whether the action
 * stops and fires OnComplete, restarts, or swaps its two ends through ReverseAction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Kraken.Core.Graphics.Animation.Actions
{
    public class ScaleAction : TAction
    {
        private readonly AnimType _XAnimType;
        private readonly AnimType _YAnimType;
        private readonly List<IScalable> _ScalableObjects = new List<IScalable>();

        /// <summary>
        /// A null scaleObjects leaves the target list empty; targets can still be added later
        /// through AddObject.
        /// </summary>
        public ScaleAction(List<IScalable> scaleObjects, Vector2 startScale, Vector2 finalScale, float durationInSecs, AnimType xAnimType = AnimType.LINEAR, AnimType yAnimType = AnimType.LINEAR, OnActionComplete del = null, EndBehaviour endBehaviour = EndBehaviour.STOP, string name = "")
        {
            if (scaleObjects != null) Objects.AddRange(scaleObjects);
            StartScale = startScale;
            FinalScale = finalScale;
            Duration = durationInSecs;
            _XAnimType = xAnimType;
            _YAnimType = yAnimType;
            OnComplete = del;
            IsComplete = false;
            ElapsedTime = TimeSpan.Zero;
            EndBehave = endBehaviour;
            Name = name;
            NumLoops = 0;
        }

        /// <summary>
        /// The ReferenceName attribute is required, and every descendant element must be one of the
        /// six names below, matched case-insensitively, or BadLayoutXML is thrown. Elements left
        /// out keep their defaults: Duration 0, STOP, LINEAR on both axes and zero vectors.
        /// </summary>
        public ScaleAction(XElement node)
        {
            Name = node.Attribute("ReferenceName").Value;

            foreach (var subElement in node.Descendants())
            {
                switch (subElement.Name.ToString().ToLowerInvariant())
                {
                    case "startscale":
                        if (!subElement.Attributes().Any()) throw new BadLayoutXML("StartScale needs an X and Y attribute");

                        // Invariant culture makes "1.5" parse the same on any system locale,
                        // matching the culture-independent text LINQ to XML writes for floats in
                        // ToXML.
                        var startX = float.Parse(subElement.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat);
                        var startY = float.Parse(subElement.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat);

                        StartScale = new Vector2(startX, startY);
                        break;
                    case "finalscale":
                        if (!subElement.Attributes().Any()) throw new BadLayoutXML("FinalScale needs an X and Y attribute");

                        var endX = float.Parse(subElement.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat);
                        var endY = float.Parse(subElement.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat);

                        FinalScale = new Vector2(endX, endY);
                        break;
                    case "duration":
                        if (subElement.Attributes().Any()) throw new BadLayoutXML("Duration should not have any extra attributes");

                        Duration = float.Parse(subElement.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "endbehaviour":
                        if (subElement.Attributes().Any()) throw new BadLayoutXML("Loop should not have any extra attributes");

                        EndBehave = GetEndTypeFromString(subElement.Value);
                        break;
                    case "xanimtype":
                        if (subElement.Attributes().Any()) throw new BadLayoutXML("XAnimType should not have extra attributes");

                        _XAnimType = GetAnimTypeFromString(subElement.Value);
                        break;
                    case "yanimtype":
                        if (subElement.Attributes().Any()) throw new BadLayoutXML("YAnimType should not have extra attributes");

                        _YAnimType = GetAnimTypeFromString(subElement.Value);
                        break;
                    default:
                        throw new BadLayoutXML($"Unknown node found - {subElement.Name.ToString().ToLowerInvariant()}");
                }
            }

            IsComplete = false;
            ElapsedTime = TimeSpan.Zero;
        }

        public Vector2 StartScale { get; set; }
        public Vector2 FinalScale { get; set; }

        public List<IScalable> Objects => _ScalableObjects;

        /// <summary>
        /// Only IScalable objects are accepted; anything else throws InvalidCastException and
        /// leaves the list unchanged.
        /// </summary>
        public override void AddObject(object obj)
        {
            if (obj is IScalable)
                Objects.Add((IScalable)obj);
            else
                throw new InvalidCastException("Object is not uniform scalable!");
        }

        /// <summary>
        /// The copy takes the current ends (already swapped if a reversal has happened), duration,
        /// easing, end behaviour and name. It gets no targets and no callback, and starts from zero
        /// elapsed time and zero loops.
        /// </summary>
        public override TAction Copy()
        {
            return new ScaleAction(null, StartScale, FinalScale, Duration, _XAnimType, _YAnimType, null, EndBehave, Name);
        }

        public override void Cancel()
        {
            IsComplete = true;
        }

        /// <summary>
        /// With StartScale (1,1), FinalScale (2,3), Duration 2 and linear easing, 1 s elapsed gives
        /// progress 0.5, so every target gets ScaleX 1.5 and ScaleY 2; quadratic X easing would
        /// give ScaleX 1.25 instead.
        /// </summary>
        public override void Update(TimeSpan timeSinceUpdate)
        {
            if (IsComplete) return;

            ElapsedTime += timeSinceUpdate;

            var difference = (FinalScale - StartScale);
            var x = StartScale.X + GetProportion((float)ElapsedTime.TotalSeconds, _XAnimType, difference.X);
            var y = StartScale.Y + GetProportion((float)ElapsedTime.TotalSeconds, _YAnimType, difference.Y);

            foreach (var s in Objects.Where(s => !s.IsDisposed()))
            {
                s.ScaleX = x;
                s.ScaleY = y;
            }

            // GetProportion caps progress at 1, so the frame that reaches Duration writes
            // FinalScale before the end behaviour runs.
            if (!(ElapsedTime.TotalSeconds >= Duration)) return;

            switch (EndBehave)
            {
                case EndBehaviour.STOP:
                    IsComplete = true;
                    OnComplete?.Invoke();
                    break;
                case EndBehaviour.LOOP:
                    // Restarting sets ElapsedTime back to zero, so time past Duration in this
                    // frame is dropped rather than carried into the next cycle.
                    ResetAction();
                    break;
                case EndBehaviour.REVERSE:
                    // NumLoops is 0 on the first finish, so the ends swap and the animation plays
                    // back; on the second finish it is 1 and the action completes, giving one
                    // out-and-back trip.
                    if (NumLoops > 0)
                    {
                        IsComplete = true;
                        OnComplete?.Invoke();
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

        /// <summary>
        /// This swaps the ends rather than the direction of time, so the next Update plays the same
        /// easing curves from the former FinalScale back to the former StartScale.
        /// </summary>
        public override void ReverseAction()
        {
            var t = StartScale;

            StartScale = FinalScale;
            FinalScale = t;

            ResetAction();
        }

        public override XElement ToXML()
        {
            // This writes the layout the XML constructor reads, with ReferenceName as an attribute
            // and the rest as child elements.
            var element = new XElement("ScaleAction");

            element.Add(new XAttribute("ReferenceName", Name));
            element.Add(new XElement("StartScale", new XAttribute("X", StartScale.X), new XAttribute("Y", StartScale.Y)));
            element.Add(new XElement("FinalScale", new XAttribute("X", FinalScale.X), new XAttribute("Y", FinalScale.Y)));
            element.Add(new XElement("Duration", Duration));
            // The enum name is written here (for example REVERSE_LOOP); GetEndTypeFromString
            // accepts it.
            element.Add(new XElement("EndBehaviour", EndBehave));
            element.Add(new XElement("XAnimType", ConvertAnimTypeToString(_XAnimType)));
            element.Add(new XElement("YAnimType", ConvertAnimTypeToString(_YAnimType)));

            return element;
        }

        /// <summary>
        /// The action stops updating, drops its callback and clears its list, but the targets
        /// themselves are not disposed.
        /// </summary>
        public override void Dispose()
        {
            IsComplete = true;
            OnComplete = null;


            Objects.Clear();
        }
    }
}
