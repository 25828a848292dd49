/*
 * A sprite that holds several named animations and switches between them as each one finishes.
 * Animations come from the constructor arguments or from a parsed package that XMLToParsedPackage
 * builds as six parallel lists under short keys; the package constructor reads those lists back by
 * index. The first animation becomes current and is loaded into the base sprite's texture pack.
 * SetNextAnim fills a queue of keys, and AnimCompleteCall, hooked to OnAnimComplete, takes the
 * first known key, loads its texture pack and fps, and restarts playback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;

namespace Kraken.Core.Graphics.Sprites
{
	public class MultiAnimSprite : AnimSprite
	{
		internal const string PARSEDPACKAGENAME = "MultiAnimSprite";

		public string CurrentAnimKey { get; private set; }
		/// <summary>
		/// Settings for each animation, by key; Add throws on a duplicate key.
		/// </summary>
		private readonly Dictionary<string, Animation> _Anims;
		/// <summary>
		/// Keys waiting to play after the current animation; the front entry plays next.
		/// </summary>
		private readonly List<string> _NextAnim;

		public MultiAnimSprite(string animKeyKey, string texturePackName, int frames, double fps, string format = "{0}", int formatStartFrame = 0)
		{
			_Anims = new Dictionary<string, Animation>
			{
				{ animKeyKey, new Animation(texturePackName, frames, format, formatStartFrame, fps) }
			};
			CurrentAnimKey = animKeyKey;
			// Calls the base method directly because this class's override always throws.
			base.SetTexturePack(texturePackName, frames, format, formatStartFrame);
			Fps = fps;

			_NextAnim = new List<string>();
			// With this subscription, each completed animation advances the queue.
			OnAnimComplete += AnimCompleteCall;
		}

		public MultiAnimSprite(ParsedPackage package) : base(package)
		{
			_Anims = new Dictionary<string, Animation>();
			_NextAnim = new List<string>();
			var keys = new List<string>();
			var names = new List<string>();
			var frameCounts = new List<int>();
			var formats = new List<string>();
			var formatOffs = new List<int>();
			var fpses = new List<double>();

			// Entries under any other key, such as the base sprite's own values, are ignored;
			// repeated keys append to the same list.
			foreach(var value in package.Values)
			{
				switch (value.Item1)
				{
					case "AK": //Animation Keys
						keys.AddRange((List<string>)value.Item2);
						break;
					case "PN": //Animation texture pack names
						names.AddRange((List<string>)value.Item2);
						break;
					case "FC":
						frameCounts.AddRange((List<int>)value.Item2);
						break;
					case "F":
						formats.AddRange((List<string>)value.Item2);
						break;
					case "FS":
						formatOffs.AddRange((List<int>)value.Item2);
						break;
					case "AFPS":
						fpses.AddRange((List<double>)value.Item2);
						break;
				}
			}
			// The lists are matched by index, so every list must be at least as long as keys.
			// Example: keys ["walk", "run"] make "walk" current.
			for (var i = 0; i < keys.Count; i++)
			{
				_Anims.Add(keys[i], new Animation(names[i], frameCounts[i], formats[i], formatOffs[i], fpses[i]));
				if (i == 0)
				{
					base.SetTexturePack(names[i], frameCounts[i], formats[i], formatOffs[i]);
					Fps = fpses[i];
					CurrentAnimKey = keys[i];
				}
			}
			OnAnimComplete += AnimCompleteCall;
		}

		public static new ParsedPackage XMLToParsedPackage(XElement node)
		{
			// The base sprite's values are parsed first; the animation lists are appended to that
			// package.
			var parsedPackage = AnimSprite.XMLToParsedPackage(node);
			var packageValues = new List<Tuple<string, object>>();
			var keys = new List<string>();
			var names = new List<string>();
			var frameCounts = new List<int>();
			var formats = new List<string>();
			var formatOffs = new List<int>();
			var fpses = new List<double>();

			//Parse For local data
			foreach (var childNode in node.Elements())
			{
				switch (childNode.Name.ToString().ToLowerInvariant())
				{
					case "animpack":
						// Only an animpack with no attributes at all is rejected here; missing
						// individual attributes are left to GetAttribute.
						if (!childNode.Attributes().Any())
						{
							throw new BadLayoutXML(@"AnimPack needs AnimKey, PackName, NumFrames and Fps attributes for MultiAnimSprite");
						}
						keys.Add(ParsedObject.GetAttribute("AnimKey", childNode, PARSEDPACKAGENAME));
						names.Add(ParsedObject.GetAttribute("PackName", childNode, PARSEDPACKAGENAME));
						frameCounts.Add(int.Parse(ParsedObject.GetAttribute("NumFrames", childNode, PARSEDPACKAGENAME)));
						// Fps is parsed with the invariant culture, so "12.5" reads the same in
						// any locale.
						fpses.Add(double.Parse(ParsedObject.GetAttribute("Fps", childNode, PARSEDPACKAGENAME), System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
						// Format defaults to "{0}" and start frame to 0, matching the
						// constructor's defaults.
						formats.Add(childNode.Attribute("Format") != null ? childNode.Attribute("Format").Value : "{0}");
						formatOffs.Add(childNode.Attribute("FormatStartFrame") != null ? int.Parse(childNode.Attribute("FormatStartFrame").Value) : 0);
						break;
				}
			}
			packageValues.Add(new Tuple<string, object>("AK", keys));
			packageValues.Add(new Tuple<string, object>("PN", names));
			packageValues.Add(new Tuple<string, object>("FC", frameCounts));
			packageValues.Add(new Tuple<string, object>("F", formats));
			packageValues.Add(new Tuple<string, object>("FS", formatOffs));
			packageValues.Add(new Tuple<string, object>("AFPS", fpses));
			// A node with no animpack children is rejected, because the package constructor needs
			// at least one animation to make current.
			if (keys.Count == 0)
			{
				throw new InvalidDataException("No Animpacks specified");
			}

			parsedPackage.Type = PARSEDPACKAGENAME;
			parsedPackage.Values.AddRange(packageValues);
			return parsedPackage;
		}

		public virtual void AddAnimation(string animKey, string texturePackName, int frames, double fps, string format = "{0}", int formatStartFrame = 0)
		{
			// A duplicate key throws; adding never changes the current animation.
			if (_Anims.Any(animation => animation.Key == animKey))
			{
				throw new Exception(string.Format("Key: {0} is already added to the multi anim sprite", animKey));
			}
			_Anims.Add(animKey, new Animation(texturePackName, frames, format, formatStartFrame, fps));
		}

		public virtual void RemoveAnimation(string key)
		{
			// Removing the current key does not stop it playing; later queued switches to it are
			// skipped by AnimCompleteCall.
			if (_Anims.ContainsKey(key))
			{
				_Anims.Remove(key);
			}
		}

		public virtual void SetNextAnim(string nextAnimKey, bool forceChange=false)
		{
			// Any pending queue is replaced, not extended.
			_NextAnim.Clear();
			_NextAnim.Add(nextAnimKey);
			// When stopped or forced, the switch happens now; otherwise it waits for the current
			// animation to complete.
			if (!Playing || forceChange) //If Animation is done
			{
				AnimCompleteCall(null);
			}
		}

		public virtual void SetNextAnim(IEnumerable<string> animList, bool forceChange=false)
		{
			_NextAnim.Clear();
			_NextAnim.AddRange(animList);
			if (!Playing || forceChange) //If Animation is done
			{
				AnimCompleteCall(null);
			}
		}

		protected virtual void AnimCompleteCall(AnimSprite sprite)
		{
			if (_NextAnim.Count == 0)
			{
				return;
			}

			// Unknown keys are dropped one at a time. Example: queue ["x", "idle"] with no "x"
			// plays "idle".
			if (!_Anims.ContainsKey(_NextAnim.First()))
			{
				_NextAnim.Remove(_NextAnim.First());
				AnimCompleteCall(sprite);
				return;
			}
			CurrentAnimKey = _NextAnim.First();
			Fps = _Anims[CurrentAnimKey].Fps;
			var anim = _Anims[CurrentAnimKey];
			// Remove deletes the first matching entry, which is the front. Example: ["jump",
			// "idle"] plays "jump" and leaves "idle" for the next completion.
			_NextAnim.Remove(CurrentAnimKey);

			base.SetTexturePack(anim.TextureName, anim.Frames, anim.Format, anim.StartFrame);
			// Restart runs after the pack swap so playback starts on the new animation.
			Restart();
		}

		public override void SetTexturePack(string texturePackName, int frames, string format = "{0}", int formatFrameOffset = 0)
		{
			// Texture packs change only through the animation set, keeping CurrentAnimKey
			// consistent with what is shown.
			throw new NotSupportedException("Set Texture Pack not supported with MultiAnimSprite");
		}

        /// <summary>
        /// One animation's settings, passed to the base sprite's SetTexturePack when it becomes
        /// current.
        /// </summary>
        private struct Animation
        {			
			public readonly string TextureName;
			public readonly int Frames;
	        public readonly string Format;
	        public readonly int StartFrame;
			public readonly double Fps;

			public Animation(string textureName, int frames, string format, int startFrame, double fps)
			{
				TextureName = textureName;
				Frames = frames;
				Format = format;
				StartFrame = startFrame;
				Fps = fps;
			}
        }
    }
}
