using OpenTK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Interfaces;

namespace Kraken.Core.Graphics.Animation.Actions
{
    /// <summary>
    /// An action which simulates a bouncing motion for objects which have a layout, but require the engine maintains a valid layout at all time
    /// thus requiring the use of an offset as an alternative to manipulating their position
    /// </summary>
    public class BounceOffsetAction : BounceAction
    {
        /// <summary>
        /// This class keeps its targets here rather than in the base Objects list. That list stays
        /// empty, so every member that touches targets is overridden to use this one.
        /// </summary>
        private readonly List<ILayoutUpdateable> _LayoutObjects = new List<ILayoutUpdateable>();

        /// <summary>
        /// Contructor creates a BounceAction
        /// </summary>
        /// <param name="translateObjects">The objects that this action will act upon</param>
        /// <param name="startOffset">Start offset of the object being acted on</param>
        /// <param name="finalOffset">The final offset of the object being acted on</param>
        /// <param name="gravity">The acceleration applied towards the final offset</param>
        /// <param name="restitution">the restitution constant</param>
        /// <param name="endBehave">
        /// Sets the behaviour of the end of the action:
        /// REPEAT - restart the action from the beggining
        /// STOP - stop the action at the end, do nothing whee action has ended
        /// PINGPONG - return to the start position
        /// </param>
        /// <param name="del">Delegate for to call at the when the action has ended - used only when end behaviour is STOP or PingPong</param>
        /// <param name="name">Name of this action</param>
        public BounceOffsetAction(List<ILayoutUpdateable> translateObjects, Vector2 startOffset, Vector2 finalOffset, float gravity, float restitution,
            EndBehaviour endBehave = EndBehaviour.STOP, OnActionComplete del = null, string name = "")
            : base(startOffset, finalOffset, gravity, restitution, endBehave, del, name)
        {
            // Chains to the base constructor that takes no objects, so targets go only into
            // LayoutObjects.
            if (translateObjects != null)
                LayoutObjects.AddRange(translateObjects);
        }

        /// <summary>
        /// Initializes an instance of <see cref="BounceAction"/> using an XML node
        /// </summary>
        /// <param name="node">The XML node</param>
        public BounceOffsetAction(XElement node) : base(node)
        {
        }

        /// <summary>
        /// Gets the objects.
        /// </summary>
        /// <value>
        /// The objects.
        /// </value>
        public List<ILayoutUpdateable> LayoutObjects
        {
            get { return _LayoutObjects; }
        }

        /// <summary>
        /// Adds an object to this Taction and will require that it is disposed. Will determine if the object
        /// </summary>
        /// <param name="obj">The object.</param>
        public override void AddObject(object obj)
        {
            if (obj is ILayoutUpdateable)
                LayoutObjects.Add((ILayoutUpdateable)obj);
            else
                throw new InvalidCastException("Object is not layout updateable !");
        }

        /// <summary>
        /// Determines whether [is object invalid].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is object invalid]; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsObjectInvalid()
        {
            // Without this override the base Update would see the empty Objects list and finish on
            // the first frame.
            return LayoutObjects.Count == 0 || LayoutObjects.All(s => s.IsDisposed());
        }

        /// <summary>
        /// Copies this instance.
        /// </summary>
        /// <returns></returns>
        public override TAction Copy()
        {
            // Like the base Copy: same settings, but no layout objects and no completion delegate.
            return new BounceOffsetAction(null, _StartPosition, _EndPosition, Gravity, Restitution, EndBehave, null, Name);
        }

        /// <summary>
        /// Sets the object position.
        /// </summary>
        /// <param name="position">The position.</param>
        public override void SetObjectPosition(Vector2 position)
        {
            foreach (var layout in LayoutObjects.Where(s => !s.IsDisposed()))
            {
                // The vectors the base class calls positions are offsets for this class. They are
                // written to Offset so the layout itself stays untouched.
                layout.Offset = position;
            }
        }

        /// <summary>
        /// Converts to XML.
        /// </summary>
        /// <returns></returns>
        public override XElement ToXML()
        {
            var element = new XElement("BounceOffsetAction");
            element.Add(new XAttribute("ReferenceName", Name));
            element.Add(new XElement("StartPosition", new XAttribute("X", _StartPosition.X), new XAttribute("Y", _StartPosition.Y)));
            element.Add(new XElement("FinalPosition", new XAttribute("X", _EndPosition.X), new XAttribute("Y", _EndPosition.Y)));
            element.Add(new XElement("Gravity", Gravity));
            element.Add(new XElement("Restitution", Restitution));
            element.Add(new XElement("EndBehaviour", EndBehave));

            return element;
        }

        /// <summary>
        /// Disposes the objects.
        /// </summary>
        public override void DisposeObjects()
        {
            // Called from the base Dispose, so disposing clears the layout targets rather than the
            // unused base list.
            LayoutObjects.Clear();
        }
    }
}
