/*
 * Moves the Offset of a set of layout objects from a start vector to a final vector over a set
 * duration, easing each axis by its own animation type through the base class's GetProportion. An
 * action is built either from parameters or from a layout XML element, and ToXML writes the
 * element names that the XML constructor reads. Update drives everything: it advances ElapsedTime,
 * writes one computed offset to every live object, and at the end applies the end behaviour. That
 * behaviour may reset the action, swap start and final, or complete it and fire OnComplete.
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
    /// <summary>
    /// Offsets an object over time from a starting offset to a final offset
    /// </summary>
    public class TranslateOffsetAction : TAction
    {
        /// <summary>
        /// Animation type for the x position
        /// </summary>
        private readonly AnimType _XAnimType;

        /// <summary>
        /// Animation type for the y position
        /// </summary>
        private readonly AnimType _YAnimType;

        /// <summary>
        /// Final offset at end of animation
        /// </summary>
        private Vector2 _FinalOffset;

        /// <summary>
        /// Starting offset at start of animation
        /// </summary>
        private Vector2 _StartOffset;

        /// <summary>
        /// Objects being mutated by the action
        /// </summary>
        private readonly List<ILayoutUpdateable> _LayoutObjects = new List<ILayoutUpdateable>();

        /// <summary>
        /// Copies the entries of layoutObjects into this action's own list, so later changes to the
        /// caller's list have no effect; a null list throws from AddRange. The action starts
        /// incomplete, with zero elapsed time and zero loops.
        /// </summary>
        public TranslateOffsetAction(List<ILayoutUpdateable> layoutObjects, Vector2 startOffset, Vector2 finalOffset, float durationInSecs, AnimType animationTypeX = AnimType.LINEAR,
            AnimType animationTypeY = AnimType.LINEAR, OnActionComplete delegateFunction = null, EndBehaviour endBehaviour = EndBehaviour.STOP, string name = "")
        {
            Objects.AddRange(layoutObjects);
            _StartOffset = startOffset;
            _FinalOffset = finalOffset;
            Duration = durationInSecs;
            _XAnimType = animationTypeX;
            _YAnimType = animationTypeY;
            EndBehave = endBehaviour;
            OnComplete = delegateFunction;
            IsComplete = false;
            ElapsedTime = TimeSpan.Zero;
            Name = name;
            NumLoops = 0;
        }

        /// <summary>
        /// Reads every descendant element, not only direct children, and matches names
        /// case-insensitively. A missing ReferenceName, X or Y attribute makes .Value throw
        /// NullReferenceException. Numbers parse with the invariant culture, so "1.5" works in any
        /// locale. A setting with no element keeps its default value, and OnComplete stays unset.
        /// </summary>
        public TranslateOffsetAction(XElement node)
        {
            Name = node.Attribute("ReferenceName").Value;
            foreach (var element in node.Descendants())
            {
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "startoffset":
                    // Both names set the start. ToXML writes StartPosition.
                    case "startposition":
                        //error checking
                        if (!element.Attributes().Any())
                        {
                            throw new BadLayoutXML("Attributes missing on StartPosition node");
                        }
                        _StartOffset = new Vector2()
                        {
                            X = float.Parse(element.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat),
                            Y = float.Parse(element.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat),
                        };
                        break;
                    case "finalposition":
                        //error checking
                        if (!element.Attributes().Any())
                        {
                            throw new BadLayoutXML("Attributes missing on FinalPosition node");
                        }
                        _FinalOffset = new Vector2()
                        {
                            X = float.Parse(element.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat),
                            Y = float.Parse(element.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat),
                        };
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
                    case "xanimtype":
                        //error checking
                        if (element.Attributes().Any())
                        {
                            throw new BadLayoutXML("XAnimType should not have extra attributes");
                        }
                        _XAnimType = GetAnimTypeFromString(element.Value);
                        break;
                    case "yanimtype":
                        //error checking
                        if (element.Attributes().Any())
                        {
                            throw new BadLayoutXML("YAnimType should not have extra attributes");
                        }
                        _YAnimType = GetAnimTypeFromString(element.Value);
                        break;
                    // Type elements are accepted and ignored.
                    case "type":
                        //ignore
                        break;
                    // Any other element name fails the whole load.
                    default:
                        throw new BadLayoutXML("Unknown node found - " + element.Name.ToString().ToLowerInvariant());
                }
            }
            IsComplete = false;
            ElapsedTime = TimeSpan.Zero;
        }

        /// <summary>
        /// Writable so that ReverseAction can swap the two ends. Update reads both on every call,
        /// so a change takes effect on the next frame.
        /// </summary>
        public Vector2 StartOffset
        {
            get
            {
                return _StartOffset;
            }
            set
            {
                _StartOffset = value;
            }
        }

        public Vector2 FinalOffset
        {
            get
            {
                return _FinalOffset;
            }
            set
            {
                _FinalOffset = value;
            }
        }

        public List<ILayoutUpdateable> Objects { get { return _LayoutObjects; } }

        /// <summary>
        /// Null, or any object that does not implement ILayoutUpdateable, throws
        /// InvalidCastException, because the as-cast gives null.
        /// </summary>
        public override void AddObject(object obj)
        {
            var layoutUpdateable = obj as ILayoutUpdateable;
            if (layoutUpdateable != null)
            {
                Objects.Add(layoutUpdateable);
            }
            else
            {
                throw new InvalidCastException("Object is not a layout updateable object!");
            }
        }

        /// <summary>
        /// ReverseAction swaps the fields in place, so a copy made after a reversal starts from the
        /// swapped ends. The copy begins with zero elapsed time and zero loops.
        /// </summary>
        public override TAction Copy()
        {
            // The copy gets the same settings, but starts with an empty object list.
            // OnComplete is also not carried over to the copy.
            return new TranslateOffsetAction(new List<ILayoutUpdateable>(), _StartOffset, _FinalOffset, Duration, _XAnimType, _YAnimType, null, EndBehave, Name);
        }

        /// <summary>
        /// Does nothing once IsComplete is set, so Cancel and Dispose stop further movement.
        /// </summary>
        public override void Update(TimeSpan timeSinceUpdate)
        {
            if (IsComplete == false)
            {
                this.ElapsedTime += timeSinceUpdate;
                // The length is recomputed on each call, so it follows any swap made by
                // ReverseAction. For start (0,0) and final (10,5) it is (10,5); after a reversal
                // it is (-10,-5).
                var lengthVector = FinalOffset - StartOffset;
                var prop1 = GetProportion((float)ElapsedTime.TotalSeconds, _XAnimType, lengthVector.X);
                var prop2 = GetProportion((float)ElapsedTime.TotalSeconds, _YAnimType, lengthVector.Y);
                // The GetProportion result for each axis is added to that axis's start, giving one
                // offset shared by every object.
                var calcOffset = new Vector2(StartOffset.X + prop1, StartOffset.Y + prop2);

                // Disposed objects are skipped but stay in the list.
                foreach (var item in this.Objects.Where(s => !s.IsDisposed()))
                {
                    item.Offset = calcOffset;
                }

                // This frame's offset is already written when the end is reached, so the end
                // behaviour only shows from the next update.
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
                            // NumLoops is 0 at the first end, so the action reverses once. At the
                            // end of the return trip NumLoops is 1, and the action completes. For
                            // example, it moves from (0,0) to (10,5) and back to (0,0) before
                            // OnComplete fires.
                            if (NumLoops > 0)
                            {
                                IsComplete = true;
                                if (OnComplete != null)
                                    OnComplete();
                            }
                            else
                                ReverseAction();

                            break;
                        case EndBehaviour.REVERSE_LOOP:
                            // Swaps the ends at every end and never completes on its own.
                            ReverseAction();
                            break;
                    }
                    // Counts every time the end is reached, whatever the end behaviour.
                    NumLoops++;
                }

            }
        }

        /// <summary>
        /// Duration and the coordinates are written as XML number text, and EndBehave as the enum's
        /// name.
        /// </summary>
        public override XElement ToXML()
        {
            var translateAction = new XElement("TranslateOffsetAction");
            translateAction.Add(new XAttribute("ReferenceName", Name));
            translateAction.Add(new XElement("StartPosition", new XAttribute("X", _StartOffset.X), new XAttribute("Y", _StartOffset.Y)));
            translateAction.Add(new XElement("FinalPosition", new XAttribute("X", _FinalOffset.X), new XAttribute("Y", _FinalOffset.Y)));
            translateAction.Add(new XElement("Duration", Duration));
            translateAction.Add(new XElement("EndBehaviour", EndBehave));
            translateAction.Add(new XElement("XAnimType", ConvertAnimTypeToString(_XAnimType)));
            translateAction.Add(new XElement("YAnimType", ConvertAnimTypeToString(_YAnimType)));
            return translateAction;
        }

        /// <summary>
        /// Swaps start and final through the properties, then resets elapsed state through the base
        /// class.
        /// </summary>
        public override void ReverseAction()
        {
            Vector2 tmp = StartOffset;
            StartOffset = FinalOffset;
            FinalOffset = tmp;
            ResetAction();
        }

        /// <summary>
        /// Stops further updates without calling OnComplete; the objects keep their last offset.
        /// </summary>
        public override void Cancel()
        {
            IsComplete = true;
        }

        /// <summary>
        /// Drops the references to the objects without disposing them, and clears OnComplete.
        /// </summary>
        public override void Dispose()
        {
            IsComplete = true;
            OnComplete = null;
            Objects.Clear();
        }
    }
}
