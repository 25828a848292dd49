using OpenTK;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;

namespace Kraken.Core.Graphics.Animation.Actions
{
    /// <summary>
    ///     Animates a position var along a rebounding movement, similar to a ball bouncing.
    /// </summary>
    public class BounceAction : TAction
    {
        protected const float MAXIMUM_BOUNCE_VELOCITY = -0.1f;
        protected Vector2 _CurrentPosition;
        protected Vector2 _Direction;
        protected Vector2 _EndPosition;
        protected Vector2 _StartPosition;

        /// <summary>
        ///     Contructor creates a BounceAction
        /// </summary>
        /// <param name="translateObjects"> The objects that this action will act upon </param>
        /// <param name="startPosition"> Start position of the object being acted on </param>
        /// <param name="finalPosition"> The final position of the object being acted on </param>
        /// <param name="gravity"> The acceleration applied towards the final position </param>
        /// <param name="restitution"> the restitution constant </param>
        /// <param name="endBehave">
        ///     Sets the behaviour of the end of the action: REPEAT - restart the action from the beggining
        ///     STOP - stop the action at the end, do nothing whee action
        ///     has ended PINGPONG - return to the start position
        /// </param>
        /// <param name="del">
        ///     Delegate for to call at the when the action has ended - used only when end behaviour is STOP or
        ///     PingPong
        /// </param>
        /// <param name="name"> Name of this action </param>
        public BounceAction(List<ITranslatable> translateObjects, Vector2 startPosition, Vector2 finalPosition,
            float gravity, float restitution, EndBehaviour endBehave = EndBehaviour.STOP, OnActionComplete del = null,
            string name = "")
            : this(startPosition, finalPosition, gravity, restitution, endBehave, del, name)
        {
            if (translateObjects != null)
                Objects.AddRange(translateObjects);
        }

        /// <summary>
        /// Field initializers run in the constructor that calls the base class, so this list exists
        /// before the chained constructor returns and the AddRange call uses it.
        /// </summary>
        private readonly List<ITranslatable> _TranslateObjects = new List<ITranslatable>();

        /// <summary>
        ///     Contructor creates a BounceAction
        /// </summary>
        /// <param name="startPosition"> Start position of the object being acted on </param>
        /// <param name="finalPosition"> The final position of the object being acted on </param>
        /// <param name="gravity"> The acceleration applied towards the final position </param>
        /// <param name="restitution"> the restitution constant </param>
        /// <param name="endBehave">
        ///     Sets the behaviour of the end of the action: REPEAT - restart the action from the beggining
        ///     STOP - stop the action at the end, do nothing whee action
        ///     has ended PINGPONG - return to the start position
        /// </param>
        /// <param name="del">
        ///     Delegate for to call at the when the action has ended - used only when end behaviour is STOP or
        ///     PingPong
        /// </param>
        /// <param name="name"> Name of this action </param>
        public BounceAction(Vector2 startPosition, Vector2 finalPosition,
            float gravity, float restitution, EndBehaviour endBehave = EndBehaviour.STOP, OnActionComplete del = null,
            string name = "")
        {
            _StartPosition = startPosition;
            CurrentPosition = startPosition;
            EndPosition = finalPosition;
            Gravity = gravity;
            Restitution = restitution;
            EndBehave = endBehave;
            OnComplete = del;
            ElapsedTime = TimeSpan.Zero;
            // Direction is the whole vector from start to end: Normalize runs on the copy that the
            // property returns, so start (0,0) and end (3,4) give (3,4). Velocity is a scalar along
            // it, in spans per second, so gravity pulls toward the end; FeatureCrank's gravity is
            // set for that.
            Direction = EndPosition - CurrentPosition;
            Direction.Normalize();
            IsComplete = false;
            Velocity = 0;
            Name = name;
            NumLoops = 0;
        }

        /// <summary>
        ///     Initializes an instance of <see cref="BounceAction" /> using an XML node
        /// </summary>
        /// <param name="node">The XML node</param>
        public BounceAction(XElement node)
        {
            Name = node.Attribute("ReferenceName").Value;

            // Elements reads only direct children, unlike the Descendants walk in AlphaAction.
            foreach (var element in node.Elements())
            {
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "startposition":
                        // This only checks that some attribute is present. X and Y are each still
                        // required, because reading Value on a missing attribute throws.
                        if (!element.Attributes().Any())
                            throw new BadLayoutXML("Attributes missing on StartPosition node");
                        _StartPosition = new Vector2();
                        _StartPosition.X = float.Parse(element.Attribute("X").Value,
                            CultureInfo.InvariantCulture.NumberFormat);
                        _StartPosition.Y = float.Parse(element.Attribute("Y").Value,
                            CultureInfo.InvariantCulture.NumberFormat);
                        // Current starts at the start, so the direction below is measured from the
                        // start position.
                        _CurrentPosition = _StartPosition;
                        break;
                    case "finalposition":
                        if (!element.Attributes().Any())
                            throw new BadLayoutXML("Attributes missing on FinalPosition node");
                        _EndPosition = new Vector2();
                        _EndPosition.X = float.Parse(element.Attribute("X").Value,
                            CultureInfo.InvariantCulture.NumberFormat);
                        _EndPosition.Y = float.Parse(element.Attribute("Y").Value,
                            CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "gravity":
                        if (element.Attributes().Any())
                            throw new BadLayoutXML("Gravity shouldn't have any extra attributes");
                        Gravity = float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "restitution":
                        if (element.Attributes().Any())
                            throw new BadLayoutXML("Restitution shouldn't have any extra attributes");
                        Restitution = float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat);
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

            // Computed after the loop, so it is correct whatever order the child elements appear
            // in.
            Direction = EndPosition - CurrentPosition;
            Direction.Normalize();
            Velocity = 0;
            IsComplete = false;
            ElapsedTime = TimeSpan.Zero;
        }

        /// <summary>
        ///     Gets or sets the current position.
        /// </summary>
        /// <value>
        ///     The current position.
        /// </value>
        public Vector2 CurrentPosition
        {
            get { return _CurrentPosition; }
            set { _CurrentPosition = value; }
        }

        /// <summary>
        ///     Gets or sets the end position.
        /// </summary>
        /// <value>
        ///     The end position.
        /// </value>
        public Vector2 EndPosition
        {
            get { return _EndPosition; }
            set { _EndPosition = value; }
        }

        /// <summary>
        ///     Gets or sets the direction.
        /// </summary>
        /// <value>
        ///     The direction.
        /// </value>
        public Vector2 Direction
        {
            get { return _Direction; }
            set { _Direction = value; }
        }

        /// <summary>
        ///     Gets or sets the velocity.
        /// </summary>
        /// <value>
        ///     The velocity.
        /// </value>
        public float Velocity { get; set; }

        /// <summary>
        ///     Gets the objects.
        /// </summary>
        /// <value>
        ///     The objects.
        /// </value>
        public List<ITranslatable> Objects
        {
            get { return _TranslateObjects; }
        }

        /// <summary>
        ///     Gets or sets the gravity.
        /// </summary>
        /// <value>
        ///     The gravity.
        /// </value>
        public float Gravity { get; set; }

        /// <summary>
        ///     Gets or sets the restitution.
        /// </summary>
        /// <value>
        ///     The restitution.
        /// </value>
        public float Restitution { get; set; }

        /// <summary>
        ///     Adds an object to this Taction and will require that it is disposed. Will determine if the object
        /// </summary>
        /// <param name="obj">The object.</param>
        public override void AddObject(object obj)
        {
            if (obj is ITranslatable)
                Objects.Add((ITranslatable) obj);
            else
                throw new InvalidCastException("Object is not translatable!");
        }

        /// <summary>
        ///     Copies this instance.
        /// </summary>
        /// <returns></returns>
        public override TAction Copy()
        {
            return new BounceAction(null, _StartPosition, _EndPosition, Gravity, Restitution, EndBehave, null, Name);
        }

        /// <summary>
        ///     Determines whether [is object invalid].
        /// </summary>
        /// <returns>
        ///     <c>true</c> if [is object invalid]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsObjectInvalid()
        {
            return Objects.Count == 0 || Objects.All(s => s.IsDisposed());
        }

        /// <summary>
        ///     Updateds the specified time since update.
        /// </summary>
        /// <param name="timeSinceUpdate">The time since update.</param>
        public override void Update(TimeSpan timeSinceUpdate)
        {
            if (IsComplete)
                return;

            // With no live targets, the action finishes at once and still reports completion.
            if (IsObjectInvalid())
            {
                IsComplete = true;

                if (OnComplete != null)
                    OnComplete();

                return;
            }

            // Velocity is updated first and then used to move. For example, gravity 2 over a 0.5 s
            // frame gives velocity 1 and a move of 0.5 units along Direction.
            Velocity += Gravity*(float) timeSinceUpdate.TotalSeconds;
            CurrentPosition += Direction*(Velocity*(float) timeSinceUpdate.TotalSeconds);

            // Determine if the animations causes the object to have moved beyond the destination
            var percX = (_EndPosition.X - _CurrentPosition.X)/(_EndPosition.X - _StartPosition.X);
            var percY = (_EndPosition.Y - _CurrentPosition.Y)/(_EndPosition.Y - _StartPosition.Y);

            // An axis with no travel and no movement gives 0/0 = NaN. Setting it to 0 lets that
            // axis count as arrived, so it does not block the overshoot test.
            if (float.IsNaN(percX))
                percX = 0;
            if (float.IsNaN(percY))
                percY = 0;

            // The object is drawn at the computed position before the bounce check, so the
            // overshooting frame shows it slightly past the end.
            SetObjectPosition(CurrentPosition);

            // Requiring Velocity > 0 means only motion toward the end triggers a bounce. After the
            // flip makes velocity negative, the object can stay past the end for a few frames
            // without bouncing again.
            if (percX <= 0 && percY <= 0 && Velocity > 0)
            {
                // Reverse the direction, then lose energy. For example, velocity 4 with
                // restitution 0.5 becomes -2.
                Velocity *= -1;
                Velocity *= Restitution;

                // determine if the velocity is so small that our floating point will never be able to get any **less** accurate
                // so we assume it is actually in rest since we have reached our destination
                if (Velocity + Gravity * (16.666666f * (GameCore.GetInstance().EngineSpeedMultiplier) / 1000.0f) > 0)
                {
                    switch (EndBehave)
                    {
                        case EndBehaviour.STOP:
                            // Snap exactly onto the end so the final position carries no
                            // overshoot.
                            CurrentPosition = EndPosition;
                            SetObjectPosition(CurrentPosition);
                            IsComplete = true;

                            // Run any delegate methods attached
                            if (OnComplete != null)
                                OnComplete();
                            break;
                        case EndBehaviour.LOOP:
                            // Restarts from the start at zero velocity. The object is moved there
                            // now rather than on the next frame.
                            ResetAction();
                            SetObjectPosition(CurrentPosition);
                            break;
                        case EndBehaviour.REVERSE:

                            if (NumLoops > 0)
                            {
                                CurrentPosition = EndPosition;
                                SetObjectPosition(CurrentPosition);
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
                    // Counts only passes that came to rest, not individual bounces.
                    NumLoops++;
                }
            }
        }

        /// <summary>
        ///     Sets the object position.
        /// </summary>
        /// <param name="position">The position.</param>
        public virtual void SetObjectPosition(Vector2 position)
        {
            foreach (var item in Objects.Where(s => !s.IsDisposed()))
            {
                item.Position = position;
            }
        }

        /// <summary>
        ///     Resets the action.
        /// </summary>
        public override void ResetAction()
        {
            base.ResetAction();
            // Zero velocity makes each pass begin from rest, like the first one.
            CurrentPosition = _StartPosition;
            Velocity = 0;
        }

        /// <summary>
        ///     Easy way to reverse an action
        /// </summary>
        public override void ReverseAction()
        {
            var temp = _StartPosition;
            _StartPosition = _EndPosition;
            _EndPosition = temp;
            // Direction is taken from where the object currently sits (near the old end) toward
            // the new end, before the reset moves it back to the new start.
            Direction = EndPosition - CurrentPosition;
            Direction.Normalize();
            ResetAction();
            SetObjectPosition(CurrentPosition);
        }

        /// <summary>
        ///     Converts to XML.
        /// </summary>
        /// <returns></returns>
        public override XElement ToXML()
        {
            var element = new XElement("BounceAction");
            element.Add(new XAttribute("ReferenceName", Name));
            element.Add(new XElement("StartPosition", new XAttribute("X", _StartPosition.X),
                new XAttribute("Y", _StartPosition.Y)));
            element.Add(new XElement("FinalPosition", new XAttribute("X", _EndPosition.X),
                new XAttribute("Y", _EndPosition.Y)));
            element.Add(new XElement("Gravity", Gravity));
            element.Add(new XElement("Restitution", Restitution));
            element.Add(new XElement("EndBehaviour", EndBehave));

            return element;
        }

        /// <summary>Cancels this instance.</summary>
        public override void Cancel()
        {
            IsComplete = true;
        }

        /// <summary>
        ///     Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            IsComplete = true;
            OnComplete = null;
            // Virtual so a subclass can clear the list it actually uses.
            DisposeObjects();
        }

        /// <summary>
        ///     Disposes the objects.
        /// </summary>
        public virtual void DisposeObjects()
        {
            Objects.Clear();
        }
    }
}
