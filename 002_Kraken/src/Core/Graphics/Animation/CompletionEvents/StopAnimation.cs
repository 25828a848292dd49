namespace Kraken.Core.Graphics.Animation.CompletionEvents
{
    using ErrorManagement.Exceptions;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// This type of completion event will stop another animation that's assigned to this event by name
    /// </summary>
    public class StopAnimation : OnCompletion
    {
        #region Fields

        /// <summary>
        /// The name of the animation to stop. Must support all animations with a name.
        /// </summary>
        public string AnimationName = "";

        #endregion

        #region Constructors

        /// <summary>
        /// Create the stop animation event with the given parameters
        /// </summary>
        /// <param name="name">The name of the animation to stop. Must support all animations with a name.</param>
        /// <param name="atPlay">[Optional]At which current Loop should this completion event be called at? If null, then it's not needed</param>
        /// <param name="parentAnim">The anim this event belongs to</param>
        public StopAnimation(string name, int? atPlay, Animation parentAnim)
        {
            // A name is required even when the event is built in code. This throws the same
            // exception type that the XML loader uses.
            if(string.IsNullOrEmpty(name)) 
                throw new BadLayoutXML("StopAnimation: Name must be specified for the animation!");

            AnimationName = name;
            _AtPlay = atPlay;
            _ParentAnimation = parentAnim;
        }

        /// <summary>
        /// Create a stop animation event from the given xml
        /// </summary>
        /// <param name="node">The XML node</param>
        /// <param name="parentAnim">The anim this event belongs to</param>
        /// <param name="defaultName">The default name of the animation, used when the node has no name. If there is still no name, an exception is thrown</param>
        public StopAnimation(XElement node, Animation parentAnim, string defaultName = "")
        {
            // This default applies only when the node has no Name attribute. An explicit Name
            // attribute always takes precedence over it.
            AnimationName = defaultName;

            foreach (XAttribute att in node.Attributes())
            {
                string name = att.Name.ToString().ToLowerInvariant();
                switch (name)
                {
                    case "name":
                        AnimationName = att.Value;
                        break;
                    case "atplay":
                        _AtPlay = int.Parse(att.Value);
                        break;
                    default:
                        throw new BadLayoutXML("Unknown attribute found - " + att.Name);
                }
            }
            _ParentAnimation = parentAnim;

            // The name is checked after parsing, so an empty Name attribute with no default is
            // rejected.
            if (string.IsNullOrEmpty(AnimationName))
                throw new BadLayoutXML("StopAnimation: Name must be specified for the animation!");
        }

        #endregion


        #region Methods

        /// <summary>
        /// Run this event based upon the current loop
        /// </summary>
        /// <param name="currentLoop">The current loop the animation is at</param>
        /// <param name="force">[Optional] forces the completion event to run regardless of the current loop or not. Defaults to false</param>
        public override void OnActionComplete(int currentLoop, bool force = false)
        {
            // The event fires when no loop was specified, when this exact loop is reached, or when
            // forced.
            if (_AtPlay.HasValue == false || currentLoop == _AtPlay.Value || force)
            {
                _ParentAnimation.StopAnimation(AnimationName);
            }
        }

        /// <summary>
        /// Convert this event to XML - Used when serialising an animation completion event for an animation
        /// </summary>
        /// <returns>The new XML node for this object</returns>
        public override XElement ToXml()
        {
            // Name is always written because the loading constructor requires it.
            var node = new XElement("StopAnimationEvent", new XAttribute("Name", AnimationName));

            if (_AtPlay.HasValue)
                node.Add(new XAttribute("AtPlay", _AtPlay));

            return node;
        }

        /// <summary>
        /// Performs a deep copy on this event to return a brand new event object
        /// </summary>
        /// <returns>A new event object</returns>
        public override OnCompletion Copy()
        {
            // The copy is built through the checked constructor, so it also requires a non-empty
            // name.
            return new StopAnimation(AnimationName, _AtPlay, _ParentAnimation);
        }

        #endregion
    }
}
