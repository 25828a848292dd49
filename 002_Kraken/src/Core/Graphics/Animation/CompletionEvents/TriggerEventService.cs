namespace Kraken.Core.Graphics.Animation.CompletionEvents
{
    using ErrorManagement.Exceptions;
    using Events;
    using System;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Fires a named event on EventsService instead of acting on the animation. The parent
    /// animation is kept but not used when the event fires.
    /// </summary>
    public class TriggerEventService : OnCompletion
    {
        #region Constructors

        /// <summary>
        /// Create the service triggering event with the given parameters
        /// </summary>
        /// <param name="name">The name of the Event to trigger. Must be registered with the EventService beforehand before polling this event.</param>
        /// <param name="beforePlays">[Optional]The number of plays the animation must not exceed before calling the event</param>
        /// <param name="afterPlays">[Optional]The number of plays the animation must exceed before calling the event</param>
        /// <param name="atPlay">[Optional]At which current Loop should this completion event be called at? If null, then it's not needed</param>
        /// <param name="parentAnim">The anim this event belongs to</param>
        public TriggerEventService(string name, int? beforePlays, int? afterPlays, int? atPlay, Animation parentAnim)
        {
            EventName = name;
            _BeforePlays = beforePlays;
            _AfterPlays = afterPlays;
            _AtPlay = atPlay;
            _ParentAnimation = parentAnim;

            // The name is checked after the fields are assigned. Passing null or an empty name
            // throws ArgumentNullException.
            if (string.IsNullOrEmpty(EventName))
                throw new ArgumentNullException("TriggerEventService: Name must be specified for the event!");
        }

        /// <summary>
        /// Create a service triggering animation event from the given xml
        /// </summary>
        /// <param name="node">The XML node</param>
        /// <param name="parentAnim">The anim this event belongs to</param>
        public TriggerEventService(XElement node, Animation parentAnim)
        {
            // An element with no attributes is rejected here. An element with attributes but no
            // Name is caught after the loop.
            if (node.Attributes().Any() == false)
                throw new BadLayoutXML("TriggerEventService event should have attributes!");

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
                    case "name":
                        EventName = att.Value;
                        break;
                    default:
                        throw new BadLayoutXML("Unknown attribute found - " + att.Name);
                }
            }
            _ParentAnimation = parentAnim;

            // The name is checked only after every attribute has been read, so Name may appear in
            // any position.
            if (string.IsNullOrEmpty(EventName))
                throw new BadLayoutXML("TriggerEventService: Name must be specified for the event!");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Performs a deep copy on this event to return a brand new event object
        /// </summary>
        /// <returns>A new event object</returns>
        public override OnCompletion Copy()
        {
            return new TriggerEventService(EventName, _BeforePlays, _AfterPlays, _AtPlay, _ParentAnimation);
        }

        /// <summary>
        /// Convert this event to XML - Used when serialising an animation completion event for an animation
        /// </summary>
        /// <returns>The new XML node for this object</returns>
        public override XElement ToXml()
        {
            // Name is always written because the loading constructor requires it. Unset limits are
            // left out.
            var node = new XElement("TriggerEventService", new XAttribute("Name", EventName));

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
            // The conditions are combined with OR, as in the restart and reverse events.
            bool beforePlays = _BeforePlays.HasValue && currentLoop < _BeforePlays.Value,
                 afterPlays = _AfterPlays.HasValue && currentLoop > _AfterPlays.Value,
                 atPlay = _AtPlay.HasValue && currentLoop == _AtPlay.Value;

            if ((!_BeforePlays.HasValue && !_AfterPlays.HasValue && !_AtPlay.HasValue || beforePlays || afterPlays || atPlay) || force)
            {
                // A new EventHandle is built from the name on every call, and null is passed as
                // the second argument.
                EventsService.TriggerEvent(new EventHandle(EventName), null);
            }
        }

        /// <summary>
        /// The name of the event which will be triggered by this event. Must be a valid registered event before polling this method
        /// </summary>
        public string EventName = "";

        #endregion
    }
}
