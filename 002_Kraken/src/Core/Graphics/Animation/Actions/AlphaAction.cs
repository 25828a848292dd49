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
    ///     An action to set the transparency of an object between two values
    /// </summary>
    public class AlphaAction : TAction
    {
        /// <summary>
        /// Set only by the constructors. Passed to GetProportion on every Update, so it shapes how
        /// alpha moves between StartAlpha and FinalAlpha.
        /// </summary>
        private readonly AnimType _AnimType;
        private readonly List<IAlphable> _AlphaObjects = new List<IAlphable>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="AlphaAction" /> class.
        /// </summary>
        /// <param name="alphaObjects"> The alpha objects. </param>
        /// <param name="startAlpha"> The start alpha. </param>
        /// <param name="finalAlpha"> The final alpha. </param>
        /// <param name="durationInSecs"> The duration in secs. </param>
        /// <param name="animType"> Type of the anim. </param>
        /// <param name="del"> The delegate called on completion. </param>
        /// <param name="end"> The end. </param>
        /// <param name="name"> The name. </param>
        public AlphaAction(List<IAlphable> alphaObjects, float startAlpha, float finalAlpha, float durationInSecs,
            AnimType animType, OnActionComplete del = null, EndBehaviour end = EndBehaviour.STOP, string name = "")
        {
            // A null list leaves Objects empty. Copy relies on this and passes null, so a copy
            // starts with no targets.
            if (alphaObjects != null)
                Objects.AddRange(alphaObjects);
            StartAlpha = startAlpha;
            FinalAlpha = finalAlpha;
            Duration = durationInSecs;
            OnComplete = del;
            _AnimType = animType;
            IsComplete = false;
            ElapsedTime = TimeSpan.Zero;
            EndBehave = end;
            Name = name;
            NumLoops = 0;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="AlphaAction" /> class.
        /// </summary>
        /// <param name="node">The XML node</param>
        public AlphaAction(XElement node)
        {
            // ReferenceName is required. If the attribute is missing, Attribute returns null and
            // reading Value throws.
            Name = node.Attribute("ReferenceName").Value;

            // Descendants walks every nesting level, not just direct children. Any element nested
            // inside a known element must also match a known name, or the default case throws.
            // Names are matched case-insensitively.
            foreach (var element in node.Descendants())
            {
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "startalpha":
                        if (element.Attributes().Any())
                            throw new BadLayoutXML("StartAlpha shouldn't have any extra attributes");
                        // Invariant culture makes "0.5" parse the same on every device locale.
                        StartAlpha = float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "finalalpha":
                        if (element.Attributes().Any())
                            throw new BadLayoutXML("FinalAlpha shouldn't have any extra attributes");
                        FinalAlpha = float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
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
                    case "animtype":
                        if (element.Attributes().Any())
                            throw new BadLayoutXML("AnimType should not have extra attributes");
                        _AnimType = GetAnimTypeFromString(element.Value);
                        break;
                    case "type":
                        break;
                    default:
                        throw new BadLayoutXML("Unknown node found - " + element.Name.ToString().ToLowerInvariant());
                }
            }

            // Settings absent from the XML keep their default values. Only the run state is reset
            // here.
            IsComplete = false;
            ElapsedTime = TimeSpan.Zero;
        }

        /// <summary>
        ///     Gets or sets the start alpha.
        /// </summary>
        /// <value>
        ///     The start alpha.
        /// </value>
        public float StartAlpha { get; set; }

        /// <summary>
        ///     Gets or sets the final alpha.
        /// </summary>
        /// <value>
        ///     The final alpha.
        /// </value>
        public float FinalAlpha { get; set; }

        /// <summary>
        ///     Gets the objects.
        /// </summary>
        /// <value>
        ///     The objects.
        /// </value>
        public List<IAlphable> Objects
        {
            get { return _AlphaObjects; }
        }

        /// <summary>
        ///     Adds an object to this Taction and will require that it is disposed. Will determine if the object
        /// </summary>
        /// <param name="obj">The object.</param>
        public override void AddObject(object obj)
        {
            if (obj is IAlphable)
                Objects.Add((IAlphable) obj);
            else
                throw new InvalidCastException("Object is not alphable!");
        }

        /// <summary>
        ///     Copies this instance.
        /// </summary>
        /// <returns></returns>
        public override TAction Copy()
        {
            // The copy gets the same settings but no objects and no completion delegate, so
            // targets must be added again.
            return new AlphaAction(null, StartAlpha, FinalAlpha, Duration, _AnimType, null, EndBehave, Name);
        }

        /// <summary>Updates the specified time since update.</summary>
        /// <param name="timeSinceUpdate">The time since update.</param>
        public override void Update(TimeSpan timeSinceUpdate)
        {
            if (IsComplete)
                return;

            // Time accumulates across frames. It is what makes each pass last Duration seconds
            // whatever the frame rate.
            ElapsedTime = ElapsedTime + timeSinceUpdate;

            var diff = FinalAlpha - StartAlpha;
            // diff is signed, so fading down works too. For example, StartAlpha 1.0 and FinalAlpha
            // 0.2 give diff -0.8, and the proportion is added to 1.0.
            var currentAlpha = StartAlpha + GetProportion((float) ElapsedTime.TotalSeconds, _AnimType, diff);

            // Disposed objects are skipped but stay in the list until Dispose clears it.
            foreach (var item in Objects.Where(s => !s.IsDisposed()))
            {
                item.Alpha = currentAlpha;
            }

            // Alpha is applied before this check, so the frame that crosses Duration still gets
            // GetProportion for an elapsed time past Duration.
            if (ElapsedTime.TotalSeconds > Duration)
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

                        // REVERSE runs exactly two passes. On the first end NumLoops is still 0,
                        // so the action reverses. NumLoops is then 1, so the second end completes.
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

                // Counts every finished pass, whichever end behaviour applies.
                NumLoops++;
            }
        }

        /// <summary>
        /// Easy way to reverse an action
        /// </summary>
        public override void ReverseAction()
        {
            // Swapping the two values and then resetting makes the next pass run from the old
            // final alpha back to the old start.
            var temp = StartAlpha;
            StartAlpha = FinalAlpha;
            FinalAlpha = temp;

            ResetAction();
        }

        /// <summary>
        ///     Converts to XML.
        /// </summary>
        /// <returns></returns>
        public override XElement ToXML()
        {
            var element = new XElement("AlphaAction");
            element.Add(new XAttribute("ReferenceName", Name));
            element.Add(new XElement("Type", "Alpha"));
            element.Add(new XElement("StartAlpha", StartAlpha));
            element.Add(new XElement("FinalAlpha", FinalAlpha));
            element.Add(new XElement("Duration", Duration));
            element.Add(new XElement("EndBehaviour", EndBehave));
            element.Add(new XElement("AnimType", ConvertAnimTypeToString(_AnimType)));

            return element;
        }

        /// <summary>Cancels this instance.</summary>
        public override void Cancel()
        {
            // Cancelling does not invoke OnComplete.
            IsComplete = true;
        }

        /// <summary>
        ///     Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            // Clearing the delegate means a later Update or Cancel cannot call back into the
            // owner.
            IsComplete = true;
            OnComplete = null;
            Objects.Clear();
        }
    }
}
