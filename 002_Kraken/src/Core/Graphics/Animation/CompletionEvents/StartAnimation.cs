namespace Kraken.Core.Graphics.Animation.CompletionEvents
{
    using ErrorManagement.Exceptions;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// This type of completion event will start another animation assigned to it by name
    /// </summary>
    public class StartAnimation : OnCompletion
    {
        #region Fields

        /// <summary>
        /// The name of the animation to start. Must support all animations with a name.
        /// </summary>
        public string AnimationName = "";

        /// <summary>
        /// The number of plays this event can run
        /// </summary>
        public int NumberOfPlays = 1;

        /// <summary>
        /// Counts how many times this instance has fired. Once it reaches NumberOfPlays, the event
        /// fires only when forced.
        /// </summary>
        private int _CurrentNumberOfPlays;

        #endregion

        #region Constructors

        /// <summary>
        /// Create the start animation event with the given parameters
        /// </summary>
        /// <param name="name">The name of the animation to start. Must support all animations with a name.</param>
        /// <param name="beforePlays">[Optional]The number of plays the animation must not exceed before calling the event</param>
        /// <param name="afterPlays">[Optional]The number of plays the animation must exceed before calling the event</param>
        /// <param name="atPlay">[Optional]At which current Loop should this completion event be called at? If null, then it's not needed</param>
        /// <param name="numberPlays">The number of plays this event can run</param>
        /// <param name="parentAnim">The anim this event belongs to</param>
        public StartAnimation(string name, int? beforePlays, int? afterPlays, int? atPlay, int numberPlays, Animation parentAnim)
        {
            AnimationName = name;
            _BeforePlays = beforePlays;
            _AfterPlays = afterPlays;
            _AtPlay = atPlay;
            NumberOfPlays = numberPlays;
            _ParentAnimation = parentAnim;

            // A new instance starts with no plays used, whatever count the source instance had
            // reached.
            _CurrentNumberOfPlays = 0;
        }

        /// <summary>
        /// Create a start animation event from the given xml
        /// </summary>
        /// <param name="node">The XML node</param>
        /// <param name="parentAnim">The anim this event belongs to</param>
        public StartAnimation(XElement node, Animation parentAnim)
        {
            // An element with no attributes is rejected here. An element with attributes but no
            // Name is caught after the loop.
            if (node.Attributes().Any() == false)
                throw new BadLayoutXML("StartAnimation event should have attributes!");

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
                    case "numberofplays":
                        NumberOfPlays = int.Parse(att.Value);
                        break;
                    case "startimmediately":
                        // bool.Parse accepts "true" or "false" in any case, and throws on any
                        // other value.
                        _StartImmediately = bool.Parse(att.Value);
                        break;
                    case "name":
                        AnimationName = att.Value;
                        break;
                    default:
                        throw new BadLayoutXML("Unknown attribute found - " + att.Name);
                }
            }
            _ParentAnimation = parentAnim;

            // The name is checked only after every attribute has been read, so Name may appear in
            // any position.
            if (string.IsNullOrEmpty(AnimationName))
                throw new BadLayoutXML("StartAnimation: Name must be specified for the animation!");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Performs a deep copy on this event to return a brand new event object
        /// </summary>
        /// <returns>A new event object</returns>
        public override OnCompletion Copy()
        {
            // The copy's play count starts again at zero.
            var copy = new StartAnimation(AnimationName, _BeforePlays, _AfterPlays, _AtPlay, NumberOfPlays, _ParentAnimation);
            copy._StartImmediately = _StartImmediately;
            return copy;
        }

        /// <summary>
        /// Convert this event to XML - Used when serialising an animation completion event for an animation
        /// </summary>
        /// <returns>The new XML node for this object</returns>
        public override XElement ToXml()
        {
            // Name, StartImmediately and NumberOfPlays are always written. The play limits are
            // written only when they are set.
            var node = new XElement("StartAnimation",
                                    new XAttribute("Name", AnimationName),
                                    new XAttribute("StartImmediately", _StartImmediately),
                                    new XAttribute("NumberOfPlays", NumberOfPlays));

            if (_BeforePlays.HasValue)
                node.Add(new XAttribute("BeforePlays", _BeforePlays));

            if (_AfterPlays.HasValue)
                node.Add(new XAttribute("AfterPlays", _AfterPlays));

            if (_AtPlay.HasValue)
                node.Add(new XAttribute("AtPlay", _AtPlay));

            return node;
        }

        /// <summary>
        /// Run this event based upon the current loop
        /// </summary>
        /// <param name="currentLoop">The current loop the animation is at</param>
        /// <param name="force">[Optional] forces the completion event to run regardless of the current loop or not. Defaults to false</param>
        public override void OnActionComplete(int currentLoop, bool force = false)
        {
            bool beforePlays = _BeforePlays.HasValue && currentLoop < _BeforePlays.Value,
                 afterPlays = _AfterPlays.HasValue && currentLoop > _AfterPlays.Value,
                 atPlay = _AtPlay.HasValue && currentLoop == _AtPlay.Value;

            // Forcing the event bypasses both the loop conditions and the NumberOfPlays cap. A
            // forced run still increments the counter. For example, with NumberOfPlays 1, a forced
            // first run means later unforced completions never fire.
            if (((!_BeforePlays.HasValue && !_AfterPlays.HasValue && !_AtPlay.HasValue || beforePlays || afterPlays || atPlay) && _CurrentNumberOfPlays < NumberOfPlays) || force)
            {
                _ParentAnimation.PlayNextAnimation(AnimationName, _StartImmediately);
                _CurrentNumberOfPlays++;
            }
        }

        #endregion
    }
}
