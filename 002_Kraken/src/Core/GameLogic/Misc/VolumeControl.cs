/*
 * Cycles the game's master volume through four levels (full, medium, low and off) each time the
 * button is released or pressed, and shows one sprite per level. Setting CurrentLevel sends the
 * matching gain to AudioManager and fires the shared VolumeControlOnChange event. Every hooked
 * instance, including the sender, handles that event in OnVolumeChange: it stores the level and
 * swaps its sprites, so all volume buttons stay in step. Instances are built either in code from
 * an explicit sprite array or from a ParsedPackage made by XMLToParsedPackage. StaticInit defines
 * the shared event and StaticDispose removes it.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.ErrorManagement.Exceptions;
using OpenTK;
using System.Xml.Linq;
using System.Linq;

namespace Kraken.Core.GameLogic.Misc
{
	public class VolumeControl : Button
	{

		#region Volume

		/// <summary>
		/// The values double as indexes into _VolLevels and _ButtonSprites, and NUM_VOLUMES is the
		/// count of levels rather than a level itself.
		/// </summary>
		public enum VolumeLevel : int
		{
			FULL = 0,
			MEDIUM = 1,
			LOW = 2,
			OFF = 3,
			NUM_VOLUMES = 4,
		}

		protected readonly string[] _ButtonSprites;

		/// <summary>
		/// Master gain for each level, indexed by VolumeLevel, so MEDIUM (1) gives a gain of 0.6.
		/// </summary>
		protected static readonly float[] _VolLevels = { 1.0f, 0.6f, 0.3f, 0.0f };

		#endregion

		/// <summary>
		/// The clip state and the clip bounds are cached so that UpdateButtonStates can apply them
		/// again after it replaces every sprite.
		/// </summary>
		public override bool ClipperState
		{
			set
			{
				base.ClipperState = value;
				_ClipperState = value;
			}
		}

		public override Vector4 ClipperBounds
		{
			set
			{
				base.ClipperBounds = value;
				_ClipperBounds = new Rect(value);
			}
		}

		protected Rect _ClipperBounds;
		protected bool _ClipperState;
		protected VolumeLevel _Vol;

		protected readonly object _LockingObject = new object();

		public VolumeControl(int z, Anchor anchor, string[] volSprites, bool onPress = false)
			: base(z, new Sprite())
		{
			// Exactly four names are required, one per level in enum order, and they are copied
			// into a private array.
			if (volSprites.Length != (int)VolumeLevel.NUM_VOLUMES)
				throw new ArgumentException("Requires exactly " + (int)VolumeLevel.NUM_VOLUMES + " sprites for VolumeControl object", "volSprites");

			_ButtonSprites = new string[(int)VolumeLevel.NUM_VOLUMES];

			for (var i = 0; i < (int)VolumeLevel.NUM_VOLUMES; i++)
                _ButtonSprites[i] = volSprites[i];

			// Cycling is wired to either press or release here, while the package constructor
			// always uses release.
			if (onPress)
				OnPress += OnReleased;
			else
				OnRelease += OnReleased;

			ParentAnchor = anchor;
			Visible = true;

			// Hooking before CurrentLevel is set means this instance receives its own broadcast.
			// Setting FULL also sets the master volume to 1.0 and moves every other hooked control
			// to FULL.
			EventsService.HookEvent(Events.Defined.Audio.VolumeControlOnChange, OnVolumeChange);
			CurrentLevel = VolumeLevel.FULL;
			UpdateButtonStates();
		}

		/// <summary>
		/// Create from parsed package - need to pick up the volume change levels
		/// </summary>
		public VolumeControl(ParsedPackage package)
			: base(package)
		{
			//Hook to the volume change event
			EventsService.HookEvent(Events.Defined.Audio.VolumeControlOnChange, OnVolumeChange);
			// The sprites have not been read yet, so the UpdateButtonStates call made by the
			// broadcast returns early, and the VSprites case below refreshes the sprites.
			CurrentLevel = VolumeLevel.FULL;

			foreach (var tuple in package.Values)
			{
                switch (tuple.Item1)
                {
                    case "VSprites":
                        {
                            var sprites = (List<string>)tuple.Item2;
                            _ButtonSprites = new string[(int)VolumeLevel.NUM_VOLUMES];
                            for (var i = 0; i < (int)VolumeLevel.NUM_VOLUMES; i++)
                                _ButtonSprites[i] = sprites[i];
                            UpdateButtonStates();
                            break;
                        }
                    case "VLevel":
                        // XMLToParsedPackage stored the level as a short, and it is cast back
                        // here. A VLevel entry overrides the FULL set above and sets the master
                        // volume again.
                        CurrentLevel = (VolumeLevel)(short)tuple.Item2;
                        break;
                }
			}

            // A package with no VSprites entry has nothing to draw, so it is rejected.
            if (_ButtonSprites == null)
                throw new BadLayoutXML("The VolumeSprites have not been set - there should be " + (int)VolumeLevel.NUM_VOLUMES + " sprites defined");

			//Attach release method
			OnRelease += OnReleased;
		}

		internal const string PARSEDPACKAGENAME = "VolumeControl";

		public static ParsedPackage XMLToParsedPackage(XElement node)
		{
			//We're going to build upon a regular button
			var result = Button.XMLToParsedPackage(node);

		    var newFields = new List<Tuple<string, object>>();

		    foreach (var element in node.Elements())
		    {
		        // Element names are matched case-insensitively, and elements other than the two
		        // below are ignored here.
		        var name = element.Name.ToString().ToLowerInvariant();
		        switch (name)
		        {
		            case "volumesprites":
		                {
		                    var childrenVolSprites = element.Elements().ToList();

		                    // The child count must equal NUM_VOLUMES, and the text of each child,
		                    // in document order, becomes the sprite name for the level at that
		                    // position.
		                    if (childrenVolSprites.Count() != (int)VolumeLevel.NUM_VOLUMES)
		                        throw new BadLayoutXML("There should be " + ((int)VolumeLevel.NUM_VOLUMES).ToString() + " volume sprites!");

		                    var sprites = new List<string>();

		                    var values = element.Elements().ToList();
		                    for (var i = 0; i < (int)VolumeLevel.NUM_VOLUMES; i++)
		                        sprites.Add(values[i].Value);

		                    newFields.Add(new Tuple<string, object>("VSprites", sprites));
		                }
		                break;
		            case "volumelevel":
		                // Enum.Parse accepts a level name such as MEDIUM or its number and throws
		                // on anything else, and the result is passed on as a short.
		                newFields.Add(new Tuple<string, object>("VLevel", (short)(VolumeLevel)Enum.Parse(typeof(VolumeLevel), element.Value)));
		                break;
		        }
		    }
            
			result.Type = PARSEDPACKAGENAME;
			result.Values.AddRange(newFields);
			return result;
		}

		public VolumeLevel CurrentLevel
		{
			get
			{
				return _Vol;
			}
			set
			{
				_Vol = value;
				// The audio is set and the event is fired on every assignment, even when the level
				// has not changed.
				SetVolumeLevel((int)CurrentLevel);
				EventsService.TriggerEvent(Events.Defined.Audio.VolumeControlOnChange, CurrentLevel);
			}
		}

		public static void StaticInit()
		{
			if (!EventsService.IsEventRegistered(Events.Defined.Audio.VolumeControlOnChange))
				EventsService.DefineEvent(Events.Defined.Audio.VolumeControlOnChange, EventsService.EventType.ENGINE);
		}

		public static void StaticDispose()
		{
			if (EventsService.IsEventRegistered(Events.Defined.Audio.VolumeControlOnChange))
				EventsService.UnDefineEvent(Events.Defined.Audio.VolumeControlOnChange);
		}

		public override void CheckSpriteValid()
		{
		}

		/// <summary>
		/// This runs for every hooked instance whenever any control changes level, and the data
		/// must be a VolumeLevel.
		/// </summary>
		public void OnVolumeChange(object data)
		{
			var newVol = (VolumeLevel)data;

			if (_Vol != newVol)
				_Vol = newVol;

			UpdateButtonStates();
		}

		/// <summary>
		/// A level outside 0 to 3 throws, because it indexes _VolLevels directly.
		/// </summary>
		public static void SetVolumeLevel(int level)
		{
			AudioManager.SetMasterVolume(_VolLevels[level]);
		}

		public override void Dispose()
		{
			base.Dispose();
			// The check allows Dispose to run after StaticDispose has already removed the event.
			if (EventsService.IsEventRegistered(Events.Defined.Audio.VolumeControlOnChange))
				EventsService.UnHookEvent(Events.Defined.Audio.VolumeControlOnChange, OnVolumeChange);
		}

		/// <summary>
		/// All four button states receive the same level sprite, so lighting or pressing the button
		/// does not change how it looks.
		/// </summary>
		protected virtual void UpdateButtonStates()
		{
			if (_ButtonSprites == null) return;
			lock (_LockingObject)
			{
				SetSprite(Button.ButtonSprites.LIT, new Sprite(_ButtonSprites[(int)_Vol], 0, 0));
				SetSprite(Button.ButtonSprites.LIT_PRESSED, new Sprite(_ButtonSprites[(int)_Vol], 0, 0));
				SetSprite(Button.ButtonSprites.OFF, new Sprite(_ButtonSprites[(int)_Vol], 0, 0));
				SetSprite(Button.ButtonSprites.OFF_PRESSED, new Sprite(_ButtonSprites[(int)_Vol], 0, 0));
			}

			ClipperState = _ClipperState;

			if (_ClipperBounds != null)
				ClipperBounds = new Vector4(_ClipperBounds.X, _ClipperBounds.Y, _ClipperBounds.Width, _ClipperBounds.Height);
		}

		internal void OnReleased(Button btn)
		{
			lock (_LockingObject)
			{
				// Steps to the next level and wraps around: OFF (3) plus one is 4, and 4 mod 4
				// gives FULL (0).
				var nextVolume = (VolumeLevel)(((int)_Vol + 1) % (int)VolumeLevel.NUM_VOLUMES);
				CurrentLevel = nextVolume;
			}
		}
	}
}
