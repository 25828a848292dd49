using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Animation.CompletionEvents;

namespace Kraken.Core.Graphics.Animation
{
    public class Animation
    {
        private readonly string _Name;
        private readonly double _TimeDelay;
        private readonly List<OnCompletion> _OnCompleteEvents = new List<OnCompletion>();

        private TAction _Action;
        private TAction _AnimatedAction;
        private bool    _IsPlaying;
        private int     _NumPlays;
        private bool    _IsStopped = true;

        private AnimationSequence _ParentSequence;
        private TimeSpan          _TimeTilAnimationStart;

        // Stores the object to animate.  Used for performing a .Next command and for
        // broadcasting which object has just completed an animation
        public object ObjectToAnimate;

        /// <summary>
        ///     Constructor for this class
        /// </summary>
        /// <param name="action">Action Object to run the animation</param>
        /// <param name="uniqueName">String descriptor for this animation</param>
        /// <param name="timeDelay">Time to wait after requesting a start and playing the animation</param>
        /// <param name="onCompleteEvent">List of animations to perform when complete</param>
        /// <param name="parentSequence">Animation sequence that contains this animation</param>
        public Animation(TAction action,
            string uniqueName,
            double timeDelay,
            List<OnCompletion> onCompleteEvent,
            AnimationSequence parentSequence = null)
        {
            _Action = action;
            _Name = uniqueName;
            _TimeDelay = timeDelay;
            // Create & store the OnCompletion Events
            _OnCompleteEvents.Clear();
            // Each event is bound to this animation before being stored, so its callbacks reach
            // this instance rather than any animation it was copied from.
            foreach (OnCompletion oc in onCompleteEvent)
                oc.SetParentAnimation(this);
            
            _OnCompleteEvents.AddRange(onCompleteEvent);
            _ParentSequence = parentSequence;
        }

        /// <summary>
        ///     Constructor for this class based on an XML file
        /// </summary>
        /// <param name="node">XML Node describing this Animation</param>
        /// <param name="parentSequence">Animation sequence that contains this animation</param>
        public Animation(XElement node, AnimationSequence parentSequence = null)
        {
            _Name = node.Attribute("ReferenceName").Value;

            // Child names are matched case-insensitively; Action must appear once, TimeDelay is
            // optional and stays zero if absent, and any other element fails the load.
            foreach (XElement eNode in node.Elements())
            {
                switch (eNode.Name.ToString().ToLowerInvariant())
                {
                    case "action":
                        if (_Action != null)
                            throw new BadLayoutXML("Action has already been specified!");
                        if (eNode.Elements().Any() == false)
                            throw new BadLayoutXML("Action is missing on this action!");
                        // Only the first child element of Action is read; any further children are
                        // ignored.
                        _Action = AnimationController.LoadActionFromXML(eNode.Elements().First());
                        break;
                    case "timedelay":
                        if (eNode.Attributes().Any())
                            throw new BadLayoutXML("TimeDelay should not have extra attributes");
                        // Invariant culture keeps a value such as "1.5" parsing the same on
                        // devices whose locale uses a comma for decimals.
                        _TimeDelay = double.Parse(eNode.Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "oncompletionevent":
                        CreateCompletionEvents(eNode);
                        break;
                    default:
                        throw new BadLayoutXML("Unknown node found - " + eNode.Name.ToString().ToLowerInvariant());
                }
            }
            // Both checks run after the whole node is read, so element order in the layout does
            // not matter.
            if (_Action == null)
                throw new ArgumentNullException("Action is null after loading XML");
            // A layout animation with no completion events is rejected, even though the other
            // constructor accepts an empty list.
            if (_OnCompleteEvents.Count <= 0)
                throw new BadLayoutXML("No OnCompletionEvents were specified!");

            _ParentSequence = parentSequence;
        }

        /// <summary>
        ///     Gets the Action Wrapper for this KrakenAnimation
        /// </summary>
        public TAction Action
        {
            get { return _Action; }
        }

        /// <summary>
        ///     Gets the Unique name for this animation
        /// </summary>
        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        ///     Gets the time delay between starting an animation and playing it
        /// </summary>
        public double TimeDelay
        {
            get { return _TimeDelay; }
        }

        /// <summary>
        ///     Copies the contents of this class into a new object.
        /// </summary>
        /// <returns></returns>
        public virtual Animation Copy()
        {
            // The action and every completion event are copied, and the new constructor rebinds
            // the copied events to the new animation, so the copy shares only the parent sequence.
            return new Animation(_Action.Copy(), _Name, _TimeDelay, _OnCompleteEvents.Select(s => s.Copy()).ToList(),
                _ParentSequence);
        }

        /// <summary>
        ///     Creates the listing of completion events for completing an animation
        /// </summary>
        /// <param name="node"></param>
        public virtual void CreateCompletionEvents(XElement node)
        {
            // Descendants walks every nested level, so events wrapped inside other elements are
            // picked up as well; names not listed here are looked up in the event dictionary.
            foreach (XElement eNode in node.Descendants())
            {
                switch (eNode.Name.ToString().ToLowerInvariant())
                {
                    case "startanimation":
                        _OnCompleteEvents.Add(new StartAnimation(eNode, this));
                        break;
                    case "stopanimation":
                        // StopAnimation also receives this animation's name, unlike the other
                        // event types.
                        _OnCompleteEvents.Add(new StopAnimation(eNode, this, Name));
                        break;
                    case "endanimation":
                        _OnCompleteEvents.Add(new EndAnimation(eNode, this));
                        break;
                    case "reverseanimation":
                        _OnCompleteEvents.Add(new ReverseAnimation(eNode, this));
                        break;
                    case "restartanimation":
                        _OnCompleteEvents.Add(new RestartAnimation(eNode, this));
                        break;
                    case "triggereventservice":
                        _OnCompleteEvents.Add(new TriggerEventService(eNode, this));
                        break;
                    default: //Bottom of the completion event heap - default case checks in the dictionary for possible completion events
                        _OnCompleteEvents.Add(OnCompletion.GetEventFromDictionary(eNode, this));
                        break;
                }
            }
        }

        /// <summary>
        ///     Set the Animation in reverse from its completed state
        /// </summary>
        public virtual void ReverseAnimation()
        {
            // The action is reversed before being reset, so the reset starts from the reversed
            // state; both need a prior PlayAnimation.
            _AnimatedAction.ReverseAction();
            ResetAnimation();
        }

        /// <summary>
        ///     Resets the animation back to its starting state
        /// </summary>
        public virtual void ResetAnimation()
        {
            _AnimatedAction.ResetAction();
        }

        /// <summary>
        ///     Plays the next animation in the sequence
        /// </summary>
        /// <param name="anim">name of the animation to start playing</param>
        /// <param name="startImmediately">True - animation starts on load - does not check time till start</param>
        public virtual void PlayNextAnimation(string anim, bool startImmediately)
        {
            // With no parent sequence there is nothing to advance to, so the request does nothing.
            if (_ParentSequence != null)
                _ParentSequence.StartNextAnimation(anim, startImmediately, ObjectToAnimate);
        }

        /// <summary>
        ///     Stops playing the animation
        /// </summary>
        /// <param name="anim"></param>
        public virtual void StopAnimation(string anim)
        {
            if (_ParentSequence != null)
                _ParentSequence.StopAnimation(anim, ObjectToAnimate);
            else if (anim == Name)
            {
                StopPlaying();
            }
        }

        /// <summary>
        ///     Ends the animation play back - next requests would require the reset function or a new animation
        /// </summary>
        public virtual void EndAnimation()
        {
            // A sequence ends the animation for the current object; a standalone animation just
            // stops.
            if (_ParentSequence != null)
                _ParentSequence.EndAnimation(ObjectToAnimate);
            else
                StopPlaying();
        }

        /// <summary>
        ///     Plays the Animation on the parsed in object
        /// </summary>
        /// <param name="obj">Object to animation</param>
        /// <param name="startImmediately">True - starts immediately / false - uses time delay to start</param>
        public virtual void PlayAnimation(object obj, bool startImmediately)
        {
            _IsPlaying = false;
            if (_AnimatedAction != null)
            {
                _AnimatedAction.OnComplete -= OnActionComplete;
                _AnimatedAction.Cancel();
            }
            _IsStopped = false;
            // Each play runs on a fresh copy of the template action, so _Action stays in its
            // loaded state and can be copied again by later plays or by Copy.
            _AnimatedAction = _Action.Copy();
            ObjectToAnimate = obj;
            _AnimatedAction.AddObject(obj);
            // The handler is attached to the new copy only, so a copy from an earlier play does
            // not call back through this subscription.
            _AnimatedAction.OnComplete += OnActionComplete;

            _TimeTilAnimationStart = TimeSpan.Zero;
            _NumPlays = 0;
            // _TimeTilAnimationStart was just set to zero, so this test passes only for a delay of
            // zero or less or when startImmediately is set; any positive delay leaves the action
            // waiting for Update.
            if (_TimeTilAnimationStart.Milliseconds >= _TimeDelay || startImmediately)
            {
                AnimationController.AddAction(_AnimatedAction);
                _IsPlaying = true;
            }
        }

        /// <summary>
        ///     Updates the Animation Time-To-Start counter
        /// </summary>
        /// <param name="timeSinceUpdate">Timestep</param>
        public virtual void Update(TimeSpan timeSinceUpdate)
        {
            if (_IsPlaying == false && _IsStopped == false && _AnimatedAction != null)
            {
                // Time accumulates only while not playing; once the total reaches the delay the
                // action is handed to the controller once and _IsPlaying stops further counting.
                // Example: with a 500 ms delay and 16 ms steps, the action is added on the 32nd
                // update, at 512 ms.
                _TimeTilAnimationStart += timeSinceUpdate;
                if (_TimeTilAnimationStart.TotalMilliseconds >= _TimeDelay)
                {
                    // This relies on PlayAnimation having run first; before that _AnimatedAction
                    // is null.
                    AnimationController.AddAction(_AnimatedAction);
                    _IsPlaying = true;
                }
            }
        }

        /// <summary>
        ///     Called when the Action Being animated is complete.
        /// </summary>
        public virtual void OnActionComplete()
        {
            // Completion events see the play count before this play is added, so the first
            // completion reports zero.
            CheckCompletionEvents();
            _NumPlays++;
        }

        /// <summary>
        ///     Check the Completion Events and process them
        /// </summary>
        /// <param name="force">Force playing the completion events - used for a reverse action</param>
        public virtual void CheckCompletionEvents(bool force = false)
        {
            // The list is snapshotted because a completion event may stop, end or dispose this
            // animation, which can clear _OnCompleteEvents during the loop.
            foreach (OnCompletion oc in _OnCompleteEvents.ToList())
                oc.OnActionComplete(_NumPlays, force);
        }

        /// <summary>
        ///     Converts an animation object into an XML Object.
        /// </summary>
        /// <returns>XML Object that represents the Animation Class</returns>
        public virtual XElement ToXml()
        {
            // The element and attribute names written here match those the XML constructor reads,
            // so the output can be loaded back.
            var myNode = new XElement("Animation", new XAttribute("ReferenceName", Name));
            myNode.Add(new XElement("Action", _Action.ToXML()));
            myNode.Add(new XElement("TimeDelay", _TimeDelay));
            var onCompleteEvent = new XElement("OnCompletionEvent");
            foreach (OnCompletion newOnCompletion in _OnCompleteEvents)
            {
                onCompleteEvent.Add(newOnCompletion.ToXml());
            }
            myNode.Add(onCompleteEvent);
            return myNode;
        }

        /// <summary>
        ///     Stops playing an animation
        /// </summary>
        public virtual void StopPlaying()
        {
            // Cancelling is guarded because StopPlaying may run before any play has created
            // _AnimatedAction.
            if (_AnimatedAction != null)
                _AnimatedAction.Cancel();
            _IsPlaying = false;
            _IsStopped = true;
            // Clearing the target means a later PlayNextAnimation or StopAnimation passes null to
            // the sequence until the animation is played again.
            ObjectToAnimate = null;
        }

        /// <summary>
        ///     Disposes of the animation element - memory leak avoidance
        /// </summary>
        public virtual void Dispose()
        {
            // Any running action is cancelled before references are dropped, so the controller is
            // not left driving an action for a disposed animation.
            if (_IsPlaying)
                StopPlaying();
            _Action.Dispose();
            _Action = null;
            _AnimatedAction = null;
            _ParentSequence = null;
            ObjectToAnimate = null;
            _OnCompleteEvents.Clear();
        }
    }
}
