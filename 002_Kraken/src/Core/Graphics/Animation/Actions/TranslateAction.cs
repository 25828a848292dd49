/*
 * Moves a list of ITranslatable targets from StartPosition to FinalPosition over Duration seconds,
 * easing X and Y separately with the shared GetProportion. The action is built from arguments or
 * from an XML element, and each Update adds frame time, computes one new position and assigns it
 * to every target not yet disposed. Reaching Duration hands control to EndBehave, which stops and
 * fires OnComplete, restarts, or swaps the two positions via ReverseAction. ToXML writes an
 * element layout the XML constructor accepts, and Dispose releases the target list, the callback
 * and the held BatchLine.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Graphics.Sprites.Primitives;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Kraken.Core.Graphics.Animation.Actions
{
    public class TranslateAction : TAction
    {
        private readonly AnimType _XAnimType;
        private readonly AnimType _YAnimType;
        private Vector2 _FinalPosition;
        private BatchLine _Line;
        private Vector2 _StartPosition;
        private readonly List<ITranslatable > _TranslatableObjects = new List<ITranslatable>();

        /// <summary>
        /// A null list starts the action with no targets; AddObject can add them later.
        /// </summary>
        public TranslateAction(List<ITranslatable> translateObjects, Vector2 startPosition, Vector2 finalPosition, float durationInSecs, AnimType animationTypeX = AnimType.LINEAR, AnimType animationTypeY = AnimType.LINEAR,  OnActionComplete del = null, EndBehaviour endBehaviour = EndBehaviour.STOP, string name = "")
        {
            if (translateObjects != null) Objects.AddRange(translateObjects);
            StartPosition = startPosition;
            FinalPosition = finalPosition;
            Duration = durationInSecs;
            _XAnimType = animationTypeX; ;
            _YAnimType = animationTypeY; ;
            EndBehave = endBehaviour;
            OnComplete = del;
            IsComplete = false;
            ElapsedTime = TimeSpan.Zero;
            Name = name;
            NumLoops = 0;
        }

        public TranslateAction(XElement node)
        {
            // The name comes from a ReferenceName attribute if there is one, otherwise from the
            // ReferenceName child element that ToXML writes; with neither, reading Value throws.
            Name = node.Attribute("ReferenceName")?.Value ?? node.Element("ReferenceName").Value;

            // Descendants yields elements only, so the name text ToXML places directly inside the
            // root is not visited; each element name is matched in lower case, and any name not
            // listed throws BadLayoutXML.
            foreach (var subElement in node.Descendants())
            {
                switch (subElement.Name.ToString().ToLowerInvariant())
                {
                    case "startposition":
                        if (!subElement.Attributes().Any()) throw new BadLayoutXML("Attributes missing on StartPosition node");

                        // The components are set on the backing field because it is a variable;
                        // the same assignment through the StartPosition property would target a
                        // copy of the struct and not compile.
                        _StartPosition = new Vector2();
                        _StartPosition.X = float.Parse(subElement.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat);
                        _StartPosition.Y = float.Parse(subElement.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;

                    case "finalposition":
                        if (!subElement.Attributes().Any()) throw new BadLayoutXML("Attributes missing on FinalPosition node");

                        _FinalPosition = new Vector2();
                        _FinalPosition.X = float.Parse(subElement.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat);
                        _FinalPosition.Y = float.Parse(subElement.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat);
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

                    // A Type element is accepted and ignored.
                    case "type":
                        break;

                    // The reference name has already been read above.
                    case "referencename":
                        break;

                    default:
                        throw new BadLayoutXML($"Unknown node found - {subElement.Name.ToString().ToLowerInvariant()}");
                }
            }

            IsComplete = false;
            ElapsedTime = TimeSpan.Zero;
        }

        public Vector2 StartPosition
        {
            get { return _StartPosition; }
            set { _StartPosition = value; }
        }

        public Vector2 FinalPosition
        {
            get { return _FinalPosition; }
            set { _FinalPosition = value; }
        }

        public List<ITranslatable> Objects => _TranslatableObjects;

        public override void AddObject(object obj)
        {
            if (obj is ITranslatable)
                Objects.Add((ITranslatable) obj);
            else
                throw new InvalidCastException("Object is not translatable!");
        }

        /// <summary>
        /// The copy keeps the current, possibly swapped, positions and settings, but it gets no
        /// targets and no callback, and starts from zero elapsed time and zero loops.
        /// </summary>
        public override TAction Copy()
        {
            return new TranslateAction(null, _StartPosition, _FinalPosition, Duration, _XAnimType, _YAnimType, null, EndBehave, Name);
        }

        /// <summary>
        /// With StartPosition (0,0), FinalPosition (100,50), Duration 2 and linear easing, 0.5 s
        /// elapsed gives progress 0.25 and position (25, 12.5); with cubic Y easing, Y would be 50
        /// × 0.015625 = 0.78125.
        /// </summary>
        public override void Update(TimeSpan timeSinceUpdate)
        {
            if (IsComplete) return;

            ElapsedTime += timeSinceUpdate;

            var difference = (FinalPosition - StartPosition);
            var x = StartPosition.X + GetProportion((float)ElapsedTime.TotalSeconds, _XAnimType, difference.X);
            var y = StartPosition.Y + GetProportion((float)ElapsedTime.TotalSeconds, _YAnimType, difference.Y);

            var newPos = new Vector2(x, y);

            // All live targets receive the same position, so targets sharing one action move
            // together; disposed ones are skipped but stay in the list.
            foreach (var s in Objects.Where(s => !s.IsDisposed()))
            {
                s.Position = newPos;
            }

            // The frame that reaches Duration has progress capped at 1, so targets land on
            // FinalPosition before the end behaviour runs.
            if (!(ElapsedTime.TotalSeconds >= Duration)) return;

            switch (EndBehave)
            {
                case EndBehaviour.STOP:
                    IsComplete = true;
                    OnComplete?.Invoke();
                    break;
                case EndBehaviour.LOOP:
                    ResetAction();
                    break;
                case EndBehaviour.REVERSE:
                    // On the first finish the action reverses and replays; on the second, with
                    // NumLoops then 1, it completes and calls OnComplete.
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
                    // REVERSE_LOOP swaps the ends at every finish and never completes by itself;
                    // Cancel or Dispose stops it by setting IsComplete.
                    ReverseAction();
                    break;
            }

            NumLoops++;
        }

        public override XElement ToXML()
        {
            // Name becomes both the text content of the root and a ReferenceName child; the XML
            // constructor reads the child.
            var element = new XElement("TranslateAction", Name);

            element.Add(new XElement("ReferenceName", Name));
            element.Add(new XElement("StartPosition", new XAttribute("X", _StartPosition.X), new XAttribute("Y", _StartPosition.Y)));
            element.Add(new XElement("FinalPosition", new XAttribute("X", _FinalPosition.X), new XAttribute("Y", _FinalPosition.Y)));
            element.Add(new XElement("Duration", Duration));
            // The enum name is written here; GetEndTypeFromString accepts it.
            element.Add(new XElement("EndBehaviour", EndBehave));
            element.Add(new XElement("XAnimType", ConvertAnimTypeToString(_XAnimType)));
            element.Add(new XElement("YAnimType", ConvertAnimTypeToString(_YAnimType)));

            return element;
        }

        /// <summary>
        /// Swapping the ends and resetting time plays the same easing curves back toward the former
        /// start.
        /// </summary>
        public override void ReverseAction()
        {
            var t = StartPosition;

            StartPosition = FinalPosition;
            FinalPosition = t;

            ResetAction();
        }

        public override void Cancel()
        {
            IsComplete = true;
        }

        /// <summary>
        /// This clears the target list without disposing the targets, and hands _Line to
        /// UsefulThings.DisposeIfNotNull before dropping the reference.
        /// </summary>
        public override void Dispose()
        {
            IsComplete = true;
            OnComplete = null;


            Objects.Clear();

            UsefulThings.DisposeIfNotNull(_Line);
            _Line = null;
        }
    }
}
