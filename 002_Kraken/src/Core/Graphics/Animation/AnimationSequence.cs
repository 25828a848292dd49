/*
 * Plays a list of template animations on one or more target objects. The templates come from a
 * list or from a layout XML node, and each run works on a copy, so the templates keep their
 * starting state. StartAnimation starts a copy of the first template for each target, and
 * StartNextAnimation and StopAnimation move copies between the active list and the completed list.
 * EndAnimation disposes a target's copies, then either restarts the first template or finishes the
 * target and raises OnComplete. Update passes elapsed time only to the active copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;

namespace Kraken.Core.Graphics.Animation
{
	public class AnimationSequence : GameObject
	{
		public delegate void OnSequenceComplete();

		/// <summary>
		/// Template animations. StartAnimation, StartNextAnimation and EndAnimation each play a
		/// Copy() of a template, so these objects are never run themselves.
		/// </summary>
		public readonly List<Animation> Animations = new List<Animation>();
		/// <summary>
		/// Copies that are playing now, each bound to one target through ObjectToAnimate. Only
		/// these receive Update.
		/// </summary>
		private readonly List<Animation> _CurrentAnimatedAnimations = new List<Animation>();
		/// <summary>
		/// Copies stopped by StopAnimation. They are kept until EndAnimation or Dispose disposes
		/// them.
		/// </summary>
		private readonly List<Animation> _CurrentCompletedAnimations = new List<Animation>();
		/// <summary>
		/// Targets given to StartAnimation. CancelAnimation ends each one.
		/// </summary>
		private readonly List<object> _ObjectsToAnimate = new List<object>();
		private bool _AnimationPlaying;
		private bool _ShouldLoop;
		public List<DebugAnimationPoint> DebugPoints;

		public AnimationSequence(List<Animation> animations, bool shouldLoop, string name) : base(true)
		{
			_CurrentAnimatedAnimations.Clear();
			_ShouldLoop = shouldLoop;
			Animations.AddRange(animations);
			Name = name;
		}

		public AnimationSequence(string xmlName) : this(LayoutIo.GetLoadedNode(xmlName))
		{
		}

		/// <summary>
		/// Reads the ReferenceName attribute as Name and matches child elements by their
		/// lower-cased name, so &lt;ShouldLoop&gt; and &lt;shouldloop&gt; both match. Any other
		/// child throws BadLayoutXML. Without a ShouldLoop child the sequence does not loop. Each
		/// Animation is built with this sequence passed in.
		/// </summary>
		public AnimationSequence(XElement node) : base(true)
		{
			_CurrentAnimatedAnimations.Clear();
			Animations.Clear();

			Name = node.Attribute("ReferenceName").Value;
			foreach (XElement element in node.Elements())
			{
				switch (element.Name.ToString().ToLowerInvariant())
				{
					case "animation":
						Animations.Add(new Animation(element, this));
						break;
					case "shouldloop":
						if (element.Attributes().Any())
						{
							throw new BadLayoutXML("ShouldLoop shouldn't have any extra attributes");
						}
						// bool.Parse accepts only "true" or "false" in any letter case and throws
						// FormatException on anything else.
						_ShouldLoop = bool.Parse(element.Value);
						break;
					default:
						throw new BadLayoutXML("Unknown node found - " + element.Name.ToString().ToLowerInvariant());
				}
			}
		}

		public OnSequenceComplete OnComplete { get; set; }
		public string Name { get; }

		public bool IsPlaying => _AnimationPlaying;

		/// <summary>
		/// Returns at once if the sequence is already playing. Each target gets its own copy of the
		/// first template, started with false, so two targets leave two active copies. Throws when
		/// there are no templates.
		/// </summary>
		public virtual void StartAnimation(List<object> objects)
		{
			if (_AnimationPlaying)
			{
				return;
			}
			_ObjectsToAnimate.AddRange(objects);
			if (Animations.Count <= 0)
			{
				throw new IndexOutOfRangeException("There are no animations in this sequence!");
			}
			foreach (object sprite in objects)
			{
				Animation anim = Animations.First().Copy();
				anim.PlayAnimation(sprite, false);
				_CurrentAnimatedAnimations.Add(anim);
			}
			_AnimationPlaying = true;
		}

		/// <summary>
		/// Deep-copies only the templates and the loop flag. Active copies, targets and OnComplete
		/// are not carried over.
		/// </summary>
		public virtual AnimationSequence Copy()
		{
			return new AnimationSequence(Animations.Select(s => s.Copy()).ToList(), _ShouldLoop, Name);
		}

		/// <summary>
		/// Takes the first template with this name. The new copy runs next to any copies already
		/// active for obj and does not replace them.
		/// </summary>
		public virtual void StartNextAnimation(string name, bool startImmediately, object obj)
		{
			Animation anim = Animations.FirstOrDefault(t => t.Name == name);
			if (anim == null)
			{
				throw new ArgumentNullException("Unknown animation chosen to start - " + name);
			}
			anim = anim.Copy();
			anim.PlayAnimation(obj, startImmediately);
			_CurrentAnimatedAnimations.Add(anim);
		}

		/// <summary>
		/// Matches only a copy that is both bound to obj and has this name. The copy is stopped but
		/// not disposed, and it moves to the completed list.
		/// </summary>
		public virtual void StopAnimation(string name, object obj)
		{
			Animation anim = _CurrentAnimatedAnimations.Where(t => t.ObjectToAnimate == obj).FirstOrDefault(s => s.Name == name);
			if (anim == null)
			{
				throw new ArgumentNullException("Unknown animation chosen to stop - " + name);
			}
			anim.StopPlaying();
			_CurrentAnimatedAnimations.Remove(anim);
			_CurrentCompletedAnimations.Add(anim);
		}

		/// <summary>
		/// Disposes every active and completed copy for obj. With looping on, obj restarts at the
		/// first template and OnComplete is not raised. With looping off, the playing flag is
		/// cleared even if other targets still have active copies, obj leaves the target list, and
		/// OnComplete is raised.
		/// </summary>
		public virtual void EndAnimation(object obj)
		{
			foreach (Animation anim in _CurrentAnimatedAnimations.Where(t => t.ObjectToAnimate == obj))
			{
				anim.StopPlaying();
				anim.Dispose();
			}
			_CurrentAnimatedAnimations.RemoveAll(t => t.ObjectToAnimate == obj);

			foreach (Animation anim in _CurrentCompletedAnimations.Where(t => t.ObjectToAnimate == obj))
			{
				anim.Dispose();
			}
			_CurrentCompletedAnimations.RemoveAll(t => t.ObjectToAnimate == obj);

			if (_ShouldLoop)
			{
				Animation anim = Animations.First().Copy();
				anim.PlayAnimation(obj, false);
				_CurrentAnimatedAnimations.Add(anim);
			}
			else
			{
				_AnimationPlaying = false;
				_ObjectsToAnimate.Remove(obj);
				if (OnComplete != null)
				{
					OnComplete();
				}
			}
		}

		public void SetLooping(bool loop)
		{
			_ShouldLoop = loop;
		}

		/// <summary>
		/// Matches by name only, across all targets, so with several targets only the first active
		/// copy with that name is continued.
		/// </summary>
		public virtual void ContinueAnimation(string name)
		{
			Animation anim = _CurrentAnimatedAnimations.FirstOrDefault(s => s.Name == name);
			if (anim == null)
			{
				throw new NullReferenceException("Name given to continue from is null - " + name);
			}
			anim.CheckCompletionEvents(true);
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			foreach (Animation animation in _CurrentAnimatedAnimations)
			{
				animation.Update(timeSinceLastUpdate);
			}
		}

		/// <summary>
		/// Looping and the callback are turned off first, so each EndAnimation finishes its target
		/// without restarting it or raising OnComplete. ToList takes a snapshot because
		/// EndAnimation removes targets from the list being walked.
		/// </summary>
		public virtual void CancelAnimation()
		{
			_ShouldLoop = false;
			OnComplete = null;
			foreach (object obj in _ObjectsToAnimate.ToList())
			{
				EndAnimation(obj);
			}
		}

		/// <summary>
		/// Stops and disposes the templates, active copies and completed copies, then empties every
		/// list, so the sequence holds no animations afterwards.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			_AnimationPlaying = false;
			foreach (Animation t in Animations)
			{
				t.StopPlaying();
				t.Dispose();
			}
			foreach (Animation t in _CurrentAnimatedAnimations)
			{
				t.StopPlaying();
				t.Dispose();
			}
			_CurrentAnimatedAnimations.Clear();
			foreach (Animation t in _CurrentCompletedAnimations)
			{
				t.Dispose();
			}
			_CurrentCompletedAnimations.Clear();
			Animations.Clear();
			_ObjectsToAnimate.Clear();
		}
	}
}
