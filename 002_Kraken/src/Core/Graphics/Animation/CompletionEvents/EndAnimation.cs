namespace Kraken.Core.Graphics.Animation.CompletionEvents
{
    using ErrorManagement.Exceptions;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// This type of completion event will end the animation.
    /// </summary>
    public class EndAnimation : OnCompletion
    {
        #region Constructors

        /// <summary>
        /// Create the Ending event with the given parameters
        /// </summary>
        /// <param name="parentAnim">The anim this event belongs to</param>
        /// <param name="atPlay">[Optional]At which current Loop should this completion event be called at? If null, then it's not needed</param>
        public EndAnimation(Animation parentAnim, int? atPlay = null)
        {
            // With no atPlay the event fires on every completion.
            _ParentAnimation = parentAnim;
            _AtPlay = atPlay;
        }

        /// <summary>
        /// Create an ending event from the given xml
        /// </summary>
        /// <param name="node">The xml node</param>
        /// <param name="parentAnim">The anim this event belongs to</param>
        public EndAnimation(XElement node, Animation parentAnim)
        {
            // Attribute names are matched case-insensitively. Any attribute other than AtPlay
            // rejects the whole node, and a non-integer value makes int.Parse throw.
            foreach (XAttribute att in node.Attributes())
            {
                string name = att.Name.ToString().ToLowerInvariant();
                switch (name)
                {
                    case "atplay":
                        _AtPlay = int.Parse(att.Value);
                        break;
                    default:
                        throw new BadLayoutXML("Unknown attribute found - " + att.Name);
                }
            }
            // The parent is assigned only after parsing succeeds. If an exception is thrown, no
            // half-built event is returned.
            _ParentAnimation = parentAnim;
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
                _ParentAnimation.EndAnimation();
            }
        }

        /// <summary>
        /// Convert this event to XML - Used when serialising an animation completion event for an animation
        /// </summary>
        /// <returns>The new XML node for this object</returns>
        public override XElement ToXml()
        {
            // Only AtPlay is written, and only when it is set, so a default event saves as an
            // empty element.
            var node = new XElement("EndAnimationEvent");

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
            // The copy shares the same parent animation. Call SetParentAnimation to attach it to a
            // different one.
            return new EndAnimation(_ParentAnimation, _AtPlay);
        }

        #endregion
    }
}
