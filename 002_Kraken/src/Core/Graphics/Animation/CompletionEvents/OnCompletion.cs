namespace Kraken.Core.Graphics.Animation.CompletionEvents
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Xml.Linq;

    /// <summary>
    /// An event the <see cref="Animation"/> class will call once it's complete, in which the event class contains info as to what to do and under what circumstances
    /// </summary>
    public abstract class OnCompletion
    {
        #region ReadOnly Fields

        /// <summary>
        /// This is a static registry shared by the whole process. Keys are lower-cased names, so a
        /// lookup does not depend on the case of the XML element name.
        /// </summary>
        private static readonly Dictionary<string, Type> _RegisteredCompletionEvents = new Dictionary<string, Type>();

        #endregion

        #region Fields

        /// <summary>
        /// [Optional]The number of plays the animation must exceed before calling the event
        /// </summary>
        protected int? _AfterPlays;

        /// <summary>
        /// [Optional]At which current Loop should this completion event be called? If null, then it's not needed
        /// </summary>
        protected int? _AtPlay;

        /// <summary>
        /// [Optional]The number of plays the animation must not exceed before calling the event
        /// </summary>
        protected int? _BeforePlays;

        //The animation this event belongs to
        protected Animation _ParentAnimation;

        //For start events
        protected bool _StartImmediately;

        #endregion

        #region Methods

        /// <summary>
        /// Register an event name and a type.
        /// </summary>
        /// <param name="name">The name of this type.</param>
        /// <param name="type">The Type that links to this name</param>
        public static void RegisterEvent(string name, Type type)
        {
            // The type must derive from OnCompletion so that the cast after CreateInstance
            // succeeds. It must also have an (XElement, Animation) constructor, but that is only
            // discovered when a node is loaded.
            if (type.GetTypeInfo().IsSubclassOf(typeof(OnCompletion)) == false)
                throw new ArgumentException("Type does not extend OnCompletionEvent!");
            // A duplicate name, in any letter case, is rejected rather than replacing the type
            // already registered.
            if (_RegisteredCompletionEvents.ContainsKey(name.ToLowerInvariant()))
                throw new ArgumentException("Key already exists in dictionary - " + name);

            // The lower-cased name is stored here to match the lower-cased lookup in
            // GetEventFromDictionary.
            _RegisteredCompletionEvents.Add(name.ToLowerInvariant(), type);
        }

        /// <summary>
        /// Gets the type based upon the current node in the xml document
        /// </summary>
        /// <param name="node">The xml element</param>
        /// <param name="anim">The animation this event belongs to</param>
        /// <returns>A new event default constructed with the given xml node</returns>
        public static OnCompletion GetEventFromDictionary(XElement node, Animation anim)
        {
            // The element name of the node selects the type. An unregistered name throws
            // ArgumentNullException, with the message passed as the parameter name.
            string name = node.Name.ToString().ToLowerInvariant();

            if (_RegisteredCompletionEvents.ContainsKey(name) == false)
                throw new ArgumentNullException("Given name does not exist - " + name);

            // This reflectively calls the registered type's (XElement, Animation) constructor. Any
            // exception that constructor throws arrives wrapped by the reflection call.
            return (OnCompletion)Activator.CreateInstance(_RegisteredCompletionEvents[name], node, anim);
        }

        /// <summary>
        /// Set the parent animation of this completion event
        /// </summary>
        /// <param name="anim">The animation this event belongs to</param>
        public void SetParentAnimation(Animation anim)
        {
            _ParentAnimation = anim;
        }

        /// <summary>
        /// Run this event based upon the current loop
        /// </summary>
        /// <param name="currentLoop">The current loop the animation is at</param>
        /// <param name="force">[Optional] Run the event regardless as to whether the conditions have been met or not - Defaults to false</param>
        public abstract void OnActionComplete(int currentLoop, bool force = false);

        /// <summary>
        /// Convert the event into XML. Used in serializing an animation to file.
        /// </summary>
        /// <returns>A new XML element</returns>
        public abstract XElement ToXml();

        /// <summary>
        /// Performs a deep copy on this event to return a brand new event object
        /// </summary>
        /// <returns>A new event object</returns>
        public abstract OnCompletion Copy();

        #endregion
    }
}
