namespace Kraken.Core.Graphics.Animation.CompletionEvents
{
    using ErrorManagement.Exceptions;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Restarts the parent animation when the play conditions below are met.
    /// </summary>
    public class RestartAnimation : OnCompletion
    {
        #region Constructors

        /// <summary>
        /// Create the restart animation event with the given parameters
        /// </summary>
        /// <param name="beforePlays">[Optional] The number of plays the animation must not exceed before calling the event</param>
        /// <param name="afterPlays">[Optional] The number of plays the animation must exceed before calling the event</param>
        /// <param name="atPlay">[Optional]At which current Loop should this completion event be called at? If null, then it's not needed</param>
        /// <param name="parentAnim">The anim this event belongs to</param>
        public RestartAnimation(int? beforePlays, int? afterPlays, int? atPlay, Animation parentAnim)
        {
            // Any of the three limits may be null. A null limit takes no part in the check.
            _BeforePlays = beforePlays;
            _AfterPlays = afterPlays;
            _AtPlay = atPlay;
            _ParentAnimation = parentAnim;
        }

        /// <summary>
        /// Create a restart animation event from the given xml
        /// </summary>
        /// <param name="node">The XML node</param>
        /// <param name="parentAnim">The anim this event belongs to</param>
        public RestartAnimation(XElement node, Animation parentAnim)
        {
            // Attribute names are case-insensitive. An unknown attribute throws, and a non-integer
            // value fails in int.Parse.
            foreach (XAttribute att in node.Attributes())
            {
                string name = att.Name.ToString().ToLowerInvariant();
                switch (name)
                {
                    case "beforeplays":
                        _BeforePlays = int.Parse(att.Value);
                        break;
                    case "afterplays":
                        _AfterPlays = int.Parse(att.Value);
                        break;
                    case "atplay":
                        _AtPlay = int.Parse(att.Value);
                        break;
                    default:
                        throw new BadLayoutXML("Unknown attribute found - " + att.Name);
                }
            }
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
            // The conditions are combined with OR, not AND. For example, BeforePlays 2 with
            // AfterPlays 5 fires on loops 0, 1, 6 and later, and does not fire on loops 2 to 5.
            bool beforePlays = _BeforePlays.HasValue && currentLoop < _BeforePlays.Value,
                 afterPlays = _AfterPlays.HasValue && currentLoop > _AfterPlays.Value,
                 atPlay = _AtPlay.HasValue && currentLoop == _AtPlay.Value;

            // When no limit is set at all, the event fires on every completion.
            if ((!_BeforePlays.HasValue && !_AfterPlays.HasValue && !_AtPlay.HasValue || beforePlays || afterPlays || atPlay) || force)
            {
                _ParentAnimation.ResetAnimation();
            }
        }

        /// <summary>
        /// Convert this event to XML - Used when serialising an animation completion event for an animation
        /// </summary>
        /// <returns>The new XML node for this object</returns>
        public override XElement ToXml()
        {
            // Unset limits are left out, so loading this element back gives the same nulls.
            var node = new XElement("RestartAnimation");

            if (_BeforePlays.HasValue)
                node.Add(new XAttribute("BeforePlays", _BeforePlays));
                
            if (_AfterPlays.HasValue)
                node.Add(new XAttribute("AfterPlays", _AfterPlays));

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
            return new RestartAnimation(_BeforePlays, _AfterPlays, _AtPlay, _ParentAnimation);
        }

        #endregion
    }
}
