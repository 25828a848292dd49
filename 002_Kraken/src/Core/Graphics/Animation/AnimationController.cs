/*
 * Queues, runs and retires animation actions from one static registry. Each Add method builds a
 * concrete TAction for one or more target objects and places it in a pending list. Update first
 * moves pending actions into the active list, then advances every active action by the elapsed
 * time, then disposes and drops those reporting IsComplete. Actions can also be built from layout
 * XML, either by element name or through a registry of custom TAction subclasses. LoadAction
 * caches these by animation name, and StartLoadedAction starts a copy of one. StaticDispose
 * cancels and disposes everything and empties all four collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace Kraken.Core.Graphics.Animation {
	/// <summary>
	/// All state lives in static collections shared by every caller, and nothing in this class
	/// locks around them.
	/// </summary>
	public static class AnimationController {
		/// <summary>
		/// Active actions, advanced on each Update call; only Update adds to this list and removes
		/// completed entries from it.
		/// </summary>
		private static readonly List<TAction> _TracerList = new List<TAction>();
		/// <summary>
		/// Pending actions. Every Add and Start method appends here rather than to the active list,
		/// so adding while Update is enumerating the active list never changes that list. A queued
		/// action gets its first Update on the next call.
		/// </summary>
		private static readonly List<TAction> _TracersToAdd = new List<TAction>();
		/// <summary>
		/// Templates keyed by the animation name exactly as passed, so the key is case-sensitive,
		/// unlike custom action names. They are only copied and never run themselves.
		/// </summary>
		private static readonly Dictionary<string, TAction> _LoadedTracers = new Dictionary<string, TAction>();
		/// <summary>
		/// Custom TAction subclasses keyed by their lowercased name, filled by RegisterCustomAction
		/// and read when XML contains a customaction element.
		/// </summary>
		private static readonly Dictionary<string, Type> _RegisteredCustomActions = new Dictionary<string, Type>();

		/// <summary>
		/// Does nothing; the collections above are created by their field initialisers.
		/// </summary>
		public static void StaticInit() {}

		/// <summary>
		/// Every single-object overload in this class wraps its object in a one-element list and
		/// forwards to the list overload with the same arguments. The name defaults to an empty
		/// string.
		/// </summary>
		public static TAction AddTranslatableAction(ITranslatable translatableObject, Vector2 startPosition, Vector2 finalPosition,
			float durationInSecs, TAction.AnimType xAnimType = TAction.AnimType.LINEAR, TAction.AnimType yAnimType = TAction.AnimType.LINEAR,
			TAction.OnActionComplete delegateFunction = null, TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP,
			string name = "") {
			return
				AddTranslatableAction(new List<ITranslatable> {translatableObject}, startPosition, finalPosition, durationInSecs,
					xAnimType, yAnimType, delegateFunction, endBehaviour, name);
		}

		public static TAction AddTranslatableAction(List<ITranslatable> translatableObjects, Vector2 startPosition,
			Vector2 finalPosition, float durationInSecs, TAction.AnimType xAnimType = TAction.AnimType.LINEAR,
			TAction.AnimType yAnimType = TAction.AnimType.LINEAR, TAction.OnActionComplete delegateFunction = null,
			TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP, string name = "") {
			// The action is only queued here and does not move until the next Update. The returned
			// reference lets the caller keep a handle on it, for example to cancel it.
			var tb = new TranslateAction(translatableObjects, startPosition, finalPosition, durationInSecs, xAnimType, yAnimType,
				delegateFunction, endBehaviour, name);
			_TracersToAdd.Add(tb);
			return tb;
		}

		/// <summary>
		/// Same shape as the translate overloads, but targets ILayoutUpdateable objects and
		/// animates an offset rather than a position.
		/// </summary>
		public static TAction AddTranslatableOffsetAction(ILayoutUpdateable layoutObject, Vector2 startOffset, Vector2 finalOffset,
			float durationInSecs, TAction.AnimType xAnimType = TAction.AnimType.LINEAR,
			TAction.AnimType yAnimType = TAction.AnimType.LINEAR, TAction.OnActionComplete delegateFunction = null,
			TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP, string name = "") {
			return
				AddTranslatableOffsetAction(new List<ILayoutUpdateable> {layoutObject}, startOffset, finalOffset, durationInSecs,
					xAnimType, yAnimType, delegateFunction, endBehaviour, name);
		}

		public static TAction AddTranslatableOffsetAction(List<ILayoutUpdateable> layoutObjects, Vector2 startOffset, Vector2 finalOffset,
			float durationInSecs, TAction.AnimType xAnimType = TAction.AnimType.LINEAR,
			TAction.AnimType yAnimType = TAction.AnimType.LINEAR, TAction.OnActionComplete delegateFunction = null,
			TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP, string name = "") {
			var to = new TranslateOffsetAction(layoutObjects, startOffset, finalOffset, durationInSecs, xAnimType,
				yAnimType, delegateFunction, endBehaviour, name);
			_TracersToAdd.Add(to);
			return to;
		}

		/// <summary>
		/// Bouncing takes no duration or animation type, and endBehaviour comes before
		/// delegateFunction here, the reverse of the tween overloads.
		/// </summary>
		public static TAction AddBouncingAction(ITranslatable translateObject, float gravity, float bounceMod, Vector2 startPosition,
			Vector2 finalPosition, TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP,
			TAction.OnActionComplete delegateFunction = null, string name = "") {
			return AddBouncingAction(new List<ITranslatable> {translateObject}, gravity, bounceMod, startPosition, finalPosition,
				endBehaviour, delegateFunction, name);
		}

		public static TAction AddBouncingAction(List<ITranslatable> translateObjects, float gravity, float bounceMod,
			Vector2 startPosition, Vector2 finalPosition, TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP,
			TAction.OnActionComplete delegateFunction = null, string name = "") {
			// The constructor takes the positions before gravity and bounceMod, so the argument
			// order differs from this method's parameter order.
			var ba = new BounceAction(translateObjects, startPosition, finalPosition, gravity, bounceMod, endBehaviour,
				delegateFunction, name);
			_TracersToAdd.Add(ba);
			return ba;
		}

		public static TAction AddBouncingOffsetAction(ILayoutUpdateable translateObject, float gravity, float bounceMod, Vector2 startPosition,
			Vector2 finalPosition, TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP,
			TAction.OnActionComplete delegateFunction = null, string name = "") {
			return AddBouncingOffsetAction(new List<ILayoutUpdateable> {translateObject}, gravity, bounceMod, startPosition, finalPosition,
				endBehaviour, delegateFunction, name);
		}

		public static TAction AddBouncingOffsetAction(List<ILayoutUpdateable> translateObjects, float gravity, float bounceMod,
			Vector2 startPosition, Vector2 finalPosition, TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP,
			TAction.OnActionComplete delegateFunction = null, string name = "") {
			var ba = new BounceOffsetAction(translateObjects, startPosition, finalPosition, gravity, bounceMod, endBehaviour,
				delegateFunction, name);
			_TracersToAdd.Add(ba);
			return ba;
		}

		/// <summary>
		/// Rotation uses one float per end and a single animation type, unlike the Vector2 actions
		/// with separate x and y types.
		/// </summary>
		public static TAction AddRotatingAction(IRotatable rotatableObject, float startRotation, float finalRotation, float durationInSecs,
			TAction.AnimType animType = TAction.AnimType.LINEAR, TAction.OnActionComplete delegateFunction = null,
			TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP, string name = "") {
			return AddRotatingAction(new List<IRotatable> {rotatableObject}, startRotation, finalRotation, durationInSecs, animType,
				delegateFunction, endBehaviour, name);
		}

		public static TAction AddRotatingAction(List<IRotatable> rotatableObjects, float startRotation, float finalRotation,
			float durationInSecs, TAction.AnimType animType = TAction.AnimType.LINEAR,
			TAction.OnActionComplete delegateFunction = null, TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP,
			string name = "") {
			var sa = new RotateAction(rotatableObjects, startRotation, finalRotation, durationInSecs, animType,
				delegateFunction, endBehaviour, name);
			_TracersToAdd.Add(sa);
			return sa;
		}

		/// <summary>
		/// Uniform scaling interpolates one float for both axes. AddScalingAction below takes
		/// Vector2 ends with separate x and y animation types.
		/// </summary>
		public static TAction AddUniformScalingAction(IScalable scalableObject, float startScale, float finalScale,
			float durationInSecs, TAction.AnimType animType = TAction.AnimType.LINEAR,
			TAction.OnActionComplete delegateFunction = null, TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP,
			string name = "") {
			return AddUniformScalingAction(new List<IScalable> {scalableObject}, startScale, finalScale, durationInSecs, animType,
				delegateFunction,
				endBehaviour, name);
		}

		public static TAction AddUniformScalingAction(List<IScalable> scalableObjects, float startScale, float finalScale,
			float durationInSecs, TAction.AnimType animType = TAction.AnimType.LINEAR,
			TAction.OnActionComplete delegateFunction = null, TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP,
			string name = "") {
			var sa = new UniformScaleAction(scalableObjects, startScale, finalScale, durationInSecs, animType, delegateFunction,
				endBehaviour, name);
			_TracersToAdd.Add(sa);
			return sa;
		}

		public static TAction AddScalingAction(IScalable scalableObject, Vector2 startScale, Vector2 finalScale,
			float durationInSecs, TAction.AnimType xAnimType = TAction.AnimType.LINEAR,
			TAction.AnimType yAnimType = TAction.AnimType.LINEAR, TAction.OnActionComplete delegateFunction = null,
			TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP, string name = "") {
			return AddScalingAction(new List<IScalable> {scalableObject}, startScale, finalScale, durationInSecs, xAnimType, yAnimType,
				delegateFunction, endBehaviour, name);
		}

		public static TAction AddScalingAction(List<IScalable> scalableObjects, Vector2 startScale, Vector2 finalScale, float durationInSecs,
			TAction.AnimType xAnimType = TAction.AnimType.LINEAR, TAction.AnimType yAnimType = TAction.AnimType.LINEAR,
			TAction.OnActionComplete delegateFunction = null, TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP,
			string name = "") {
			var sa = new ScaleAction(scalableObjects, startScale, finalScale, durationInSecs, xAnimType, yAnimType, delegateFunction,
				endBehaviour, name);
			_TracersToAdd.Add(sa);
			return sa;
		}

		/// <summary>
		/// Plain colour tween from startColour to finalColour. The flashing overloads below are
		/// told apart by their third Colour parameter.
		/// </summary>
		public static TAction AddColourAction(IColourable colourableObject, Colour startColour, Colour finalColour, float durationInSecs,
			TAction.AnimType animType = TAction.AnimType.LINEAR, TAction.OnActionComplete delegateFunction = null,
			TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP, string name = "") {
			return AddColourAction(new List<IColourable> {colourableObject}, startColour, finalColour, durationInSecs, animType,
				delegateFunction, endBehaviour, name);
		}

		public static TAction AddColourAction(List<IColourable> colourableObjects, Colour startColour, Colour finalColour, float durationInSecs,
			TAction.AnimType animType = TAction.AnimType.LINEAR, TAction.OnActionComplete delegateFunction = null,
			TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP, string name = "") {
			var ca = new ColourAction(colourableObjects, startColour, finalColour, durationInSecs, animType, delegateFunction, endBehaviour,
				name);
			_TracersToAdd.Add(ca);
			return ca;
		}

		/// <summary>
		/// Flashing colour overloads: lowerColour and upperColour bound the flashing, finalColour
		/// is the colour to end on, and flashSpeed and pulsingSpeed both default to 1.
		/// </summary>
		public static TAction AddColourAction(IColourable colourableObject, Colour lowerColour, Colour upperColour, Colour finalColour,
			float durationInSecs, float flashSpeed = 1.0f, FlashingColourAction.FlashingType flashType = FlashingColourAction.FlashingType.REGULAR,
			TAction.OnActionComplete delegateFunction = null, TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP,
			float pulsingSpeed = 1.0f, string name = "") {
			return AddColourAction(new List<IColourable> {colourableObject}, lowerColour, upperColour, finalColour, durationInSecs,
				flashSpeed, flashType,
				delegateFunction, endBehaviour, pulsingSpeed, name);
		}

		public static TAction AddColourAction(List<IColourable> colourableObjects, Colour lowerColour, Colour upperColour, Colour finalColour,
			float durationInSecs, float flashSpeed = 1.0f, FlashingColourAction.FlashingType flashType = FlashingColourAction.FlashingType.REGULAR,
			TAction.OnActionComplete delegateFunction = null, TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP,
			float pulsingSpeed = 1.0f, string name = "") {
			// The constructor takes delegateFunction before flashType, the reverse of this
			// method's parameter order.
			var fa = new FlashingColourAction(colourableObjects, lowerColour, upperColour, finalColour, durationInSecs, flashSpeed,
				delegateFunction, flashType, endBehaviour, pulsingSpeed, name);
			_TracersToAdd.Add(fa);
			return fa;
		}

		/// <summary>
		/// Flashing alpha overload: here the first float is the final alpha, with lower and upper
		/// bounds defaulting to 0 and 1. In the tween overload further down, the first float is the
		/// start alpha instead.
		/// </summary>
		public static TAction AddAlphaAction(IAlphable alphableObject, float finalAlpha, float durationInSecs, float flashSpeed = 1.0f,
			float lowerAlpha = 0f, float upperAlpha = 1f,
			FlashingColourAction.FlashingType flashType = FlashingColourAction.FlashingType.REGULAR,
			TAction.OnActionComplete delegateFunction = null, TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP,
			float pulsingSpeed = 1.0f, string name = "") {
			return AddAlphaAction(new List<IAlphable> {alphableObject}, finalAlpha, durationInSecs, flashSpeed, lowerAlpha, upperAlpha,
				flashType,
				delegateFunction, endBehaviour, pulsingSpeed, name);
		}

		public static TAction AddAlphaAction(List<IAlphable> alphableObjects, float finalAlpha, float durationInSecs, float flashSpeed = 1.0f,
			float lowerAlpha = 0f, float upperAlpha = 1f,
			FlashingColourAction.FlashingType flashType = FlashingColourAction.FlashingType.REGULAR,
			TAction.OnActionComplete delegateFunction = null, TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP,
			float pulsingSpeed = 1.0f, string name = "") {
			// As with the colour version, delegateFunction is passed ahead of flashType.
			var fa = new FlashingAlphaAction(alphableObjects, finalAlpha, durationInSecs, flashSpeed, lowerAlpha, upperAlpha,
				delegateFunction, flashType, endBehaviour, pulsingSpeed, name);
			_TracersToAdd.Add(fa);
			return fa;
		}

		/// <summary>
		/// Plain alpha tween from startAlpha to finalAlpha over durationInSecs.
		/// </summary>
		public static TAction AddAlphaAction(IAlphable alphableObject, float startAlpha, float finalAlpha, float durationInSecs,
			TAction.AnimType animType = TAction.AnimType.LINEAR, TAction.OnActionComplete delegateFunction = null,
			TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP, string name = "") {
			return AddAlphaAction(new List<IAlphable> {alphableObject}, startAlpha, finalAlpha, durationInSecs, animType,
				delegateFunction, endBehaviour, name);
		}

		public static TAction AddAlphaAction(List<IAlphable> alphableObjects, float startAlpha, float finalAlpha, float durationInSecs,
			TAction.AnimType animType = TAction.AnimType.LINEAR, TAction.OnActionComplete delegateFunction = null,
			TAction.EndBehaviour endBehaviour = TAction.EndBehaviour.STOP, string name = "") {
			var aa = new AlphaAction(alphableObjects, startAlpha, finalAlpha, durationInSecs, animType, delegateFunction, endBehaviour,
				name);
			_TracersToAdd.Add(aa);
			return aa;
		}

		/// <summary>
		/// Queues an action built elsewhere, such as a custom subclass. Nothing checks for
		/// duplicates, so the same instance queued twice is advanced twice per Update.
		/// </summary>
		public static void AddAction(TAction action) {
			_TracersToAdd.Add(action);
		}

		/// <summary>
		/// Builds and caches a template action under animName without starting it. If the name is
		/// already cached, the call returns at once, so the first load of a name is kept and later
		/// nodes under that name are never read.
		/// </summary>
		public static void LoadAction(string animName) {
			if (_LoadedTracers.ContainsKey(animName)) {
				return;
			}
			// The node must already be loaded into LayoutIo under the same name; a null result is
			// turned into an ArgumentNullException below.
			XElement node = LayoutIo.GetLoadedNode(animName);

			if (node == null) {
				throw new ArgumentNullException("node", "Node is null, building animation from xml failed - is your animation loaded?");
			}
			TAction action;

			action = LoadActionFromXML(node);

			if (action == null) {
				throw new ArgumentNullException("action", "Action is null after loading XML - did you set the type?");
			}

			// Add cannot collide here, because the ContainsKey check above returned early for
			// existing names.
			_LoadedTracers.Add(animName, action);
		}

		/// <summary>
		/// Picks the concrete action type from the element name, lowercased so any letter case
		/// matches. Each constructor reads its own settings from the node. For a namespaced
		/// element, Name.ToString() includes the namespace in braces, so it falls to the default
		/// case.
		/// </summary>
		public static TAction LoadActionFromXML(XElement node) {
			TAction action;
			switch (node.Name.ToString().ToLowerInvariant()) {
				case "translateaction":
					action = new TranslateAction(node);
					break;
				case "translateoffsetaction":
					action = new TranslateOffsetAction(node);
					break;
				case "uniformscaleaction":
					action = new UniformScaleAction(node);
					break;
				case "scaleaction":
					action = new ScaleAction(node);
					break;
				case "alphaaction":
					action = new AlphaAction(node);
					break;
				case "bounceaction":
					action = new BounceAction(node);
					break;
				case "bounceoffsetaction":
					action = new BounceOffsetAction(node);
					break;
				case "flashingcolouraction":
					action = new FlashingColourAction(node);
					break;
				case "flashingalphaaction":
					action = new FlashingAlphaAction(node);
					break;
				case "colouraction":
					action = new ColourAction(node);
					break;
				case "rotateaction":
					action = new RotateAction(node);
					break;
				// Reads the Type attribute to look up a registered custom action; if the attribute
				// is absent, Attribute returns null and reading Value throws a
				// NullReferenceException.
				case "customaction":
					action = GetActionFromDictionary(node.Attribute("Type").Value, node);
					break;
				default:
					// Unknown element names throw rather than return null, reporting the name as
					// written in the XML.
					throw new BadLayoutXML("Action provided is not an action - " + node.Name);
			}
			return action;
		}

		/// <summary>
		/// Starts a loaded animation on obj by copying the cached template, so the template stays
		/// unchanged and can be started any number of times.
		/// </summary>
		public static TAction StartLoadedAction(object obj, string animName, TAction.OnActionComplete onComplete = null) {
			if (!_LoadedTracers.ContainsKey(animName)) {
				throw new ArgumentException("Animation not loaded! - " + animName);
			}
			TAction action = _LoadedTracers[animName].Copy();
			action.AddObject(obj);
			// Subscribed with +=, so a null onComplete leaves the copy's existing handlers as they
			// are.
			action.OnComplete += onComplete;
			_TracersToAdd.Add(action);
			return action;
		}

		/// <summary>
		/// Registers a TAction subclass for customaction elements. IsSubclassOf rejects TAction
		/// itself as well as unrelated types. Names are lowercased, so "Foo" and "foo" count as the
		/// same name and the second registration throws.
		/// </summary>
		public static void RegisterCustomAction(string name, Type type) {
			if (!type.GetTypeInfo().IsSubclassOf(typeof (TAction))) {
				throw new ArgumentException("Type is not a TAction!");
			}

			if (_RegisteredCustomActions.ContainsKey(name.ToLowerInvariant())) {
				throw new ArgumentException("Key already exists in dictionary - " + name);
			}

			_RegisteredCustomActions.Add(name.ToLowerInvariant(), type);
		}

		/// <summary>
		/// Creates a registered custom action from XML. The lookup lowercases actionName, so it is
		/// case-insensitive, and an unknown name throws ArgumentNullException.
		/// </summary>
		public static TAction GetActionFromDictionary(string actionName, XElement node) {
			string lowerName = actionName.ToLowerInvariant();
			if (!_RegisteredCustomActions.ContainsKey(lowerName)) {
				throw new ArgumentNullException("Given action does not exist - " + lowerName);
			}

			// Activator looks for a public constructor accepting the XElement. A type registered
			// without one passes RegisterCustomAction and fails only here, when the XML is loaded.
			return (TAction) Activator.CreateInstance(_RegisteredCustomActions[lowerName], node);
		}

		/// <summary>
		/// Active and pending actions are cancelled before disposal. Cached templates are only
		/// disposed, since they never run. The custom registry is cleared too, so custom types must
		/// be registered again before XML that uses them is loaded.
		/// </summary>
		public static void StaticDispose() {
			foreach (TAction action in _TracerList) {
				action.Cancel();
				action.Dispose();
			}
			_TracerList.Clear();
			foreach (TAction action in _TracersToAdd) {
				action.Cancel();
				action.Dispose();
			}
			_TracersToAdd.Clear();
			foreach (TAction action in _LoadedTracers.Values) {
				action.Dispose();
			}
			_LoadedTracers.Clear();
			_RegisteredCustomActions.Clear();
		}

		/// <summary>
		/// Advances all animations by one frame's elapsed time; the order of the steps matters.
		/// </summary>
		public static void Update(TimeSpan timeSinceUpdate) {
			// Pending actions are merged first, so an action queued since the last call receives
			// this frame's full timeSinceUpdate on its first update.
			_TracerList.AddRange(_TracersToAdd);
			_TracersToAdd.Clear();
			foreach (TAction t in _TracerList) {
				t.Update(timeSinceUpdate);
			}
			// Actions that became complete during this frame's updates are disposed before the
			// RemoveAll below takes them out of the list. Actions queued meanwhile stay pending
			// until the next call.
			foreach (TAction t in _TracerList.Where(t => t.IsComplete)) {
				t.Dispose();
			}
			_TracerList.RemoveAll(t => t.IsComplete);
		}
	}
}
