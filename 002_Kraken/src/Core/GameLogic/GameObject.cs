using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;
using IDisposable = Kraken.Core.Interfaces.IDisposable;

namespace Kraken.Core.GameLogic
{
	/// <summary>
	/// Base for on-screen objects: keeps sprites in step with its position, Z and visibility,
	/// follows an optional parent anchor, and may be registered with GameCore under its name.
	/// </summary>
	public abstract class GameObject : ParsedObject, IUpdateable, ILayoutUpdateable, ITranslatable, IDisposable, IVisible
	{
		#region STUFF I DGAF

		/// <summary>
		/// If this object has registered with the Game core as a gameobject, if true
		/// Then by the end of this objects "Dispose()" method this object *NEEDS* to be
		/// Unregistered by the Game Core
		/// </summary>
		private readonly bool _HasRegistered;

		/// <summary>
		/// A List of Sprites that make up this object
		/// </summary>
		protected readonly List<Sprite> _ObjectsSprites;

		/// <summary>
		/// If the object is to be drawn or not
		/// Use in conjunction with Visable
		/// </summary>
		protected bool _DrawHidden;

		/// <summary>
		/// Second hide flag that is independent of Hide/Show; the object counts as visible only
		/// while both this and _DrawHidden are false.
		/// </summary>
		protected bool _InvisibleOverride;

		/// <summary>
		/// The parent anchor for this object
		/// </summary>
		private Anchor _ParentAnchor;

		/// <summary>
		/// This object being paused or not
		/// </summary>
		private bool _UpdatePaused;

		protected float _X;
		protected float _XOffset;
		protected float _Y;
		protected float _YOffset;
		protected int _Z;

		#endregion

		#region overrides

		public abstract void Update(TimeSpan timeSinceLastUpdate);

		#endregion

		#region Constructors

		/// <summary>
		/// Base constructor for GameObject
		/// </summary>
		/// <param name="name">A name for this object for easy look up, if not set GUID will be generated</param>
		/// <param name="register">If this is true this object will automatically be a registered 
		/// game object and will require a call to dispose to unregister it from the
		/// Game Core, calling this method after setting it to registered again will 
		/// throw an error</param>
		/// <param name="pausedUpdate">By Default an object starts NOT Paused (Atm it based
		/// on what the UpdateManager is set to </param>
		protected GameObject(string name, bool register = true, bool pausedUpdate=false)
			: base(name)
		{
			//Create a NEW list as we are going to store stuff in it
			_ObjectsSprites = new List<Sprite>();

			// Objects start hidden; Show() or Visible = true is needed before any sprites are made
			// visible.
			_DrawHidden = true;

			_UpdatePaused = pausedUpdate;

			// Registration happens before _HasRegistered is set, so if RegisterGameObject throws,
			// the object is left without the flag that Dispose relies on to unregister it.
			if (register)
				GameCore.RegisterGameObject(this);

			_HasRegistered = register;
		}

		/// <summary>
		/// Base constructor for GameObject - generates a GUID for the name
		/// </summary>
		/// <param name="register">If this is true this object will automatically be a registered 
		/// game object and will require a call to dispose to unregister it from the
		/// Game Core, calling this method after setting it to registered again will 
		/// throw an error</param>
		/// <param name="pausedUpdate">By Default an object starts NOT Paused (Atm it based
		/// on what the UpdateManager is set to </param>
		protected GameObject(bool register = true, bool pausedUpdate = false): 
			base(Guid.NewGuid().ToString())
		{
			//Create a NEW list as we are going to store stuff in it
			_ObjectsSprites = new List<Sprite>();

			_DrawHidden = true;

			_UpdatePaused = pausedUpdate;

			if (register)
				GameCore.RegisterGameObject(this);

			_HasRegistered = register;
		}

		/// <summary>
		/// Constructor for taking XML 
		/// </summary>
		/// <param name="node"></param>
		/// <param name="register"></param>
		/// <param name="pausedUpdate"></param>
		protected GameObject(System.Xml.Linq.XElement node, bool register=true, bool pausedUpdate=false)
			: base(node)
		{
			//Create a NEW list as we are going to store stuff in it
			_ObjectsSprites = new List<Sprite>();

			_DrawHidden = true;

			_UpdatePaused = pausedUpdate;

			// Registration runs after base(node) has read or generated the name, so the name
			// GameCore sees is final.
			if (register)
				GameCore.RegisterGameObject(this);

			_HasRegistered = register;
		}

		/// <summary>
		/// Constructor for Parsed Package Stuff
		/// </summary>
		/// <param name="package"></param>
		/// <param name="register"></param>
		/// <param name="pausedUpdate"></param>
		protected GameObject(ParsedPackage package, bool register = true, bool pausedUpdate = false)
			: base(package)
		{
			//Create a NEW list as we are going to store stuff in it
			_ObjectsSprites = new List<Sprite>();
			
			//Do the extra stuff for XML data
			var isVisible = false;
			// Keys are the short tags written by XMLToParsedPackage ("X", "XOf", "PAnc", ...);
			// keys not listed here, such as "N", are skipped at this level.
			foreach (var tuple in package.Values)
			{
				switch (tuple.Item1)
				{
					case "X":
						_X = (float)tuple.Item2;
						break;
					case "Y":
						_Y = (float)tuple.Item2;
						break;
					case "XOf":
						_XOffset = (float)tuple.Item2;
						break;
					case "YOf":
						_YOffset = (float)tuple.Item2;
						break;
					// The lookup throws if the anchor name is not in KnownAnchorList; this setter
					// also runs a layout pass right away, which can overwrite any X/Y read earlier
					// in the loop.
					case "PAnc":
						lock (Anchor.KnownAnchorList)
						{
							ParentAnchor = Anchor.KnownAnchorList[(string)tuple.Item2];
						}
						break;
					case "Vis":
						isVisible = (bool)tuple.Item2;
						break;
					// Z arrives as a string, a number or a layout order name; a number outside the
					// short range also falls back to the layout order lookup.
					case "Z":
						short res = 0;
						if (!short.TryParse((string)tuple.Item2, out res))
						{
							//OK, that's not a number ;D so lets see if we can get it as a "Layout Order" (ah the convulution)
							res = (short)LayoutOrders.GetZValue((string)tuple.Item2);
						}
						// This assignment comes before any sprites are added, so it only stores _Z
						// here.
						Z = res;
						break;
				}
			}

			// A second layout pass after all offsets are read, because PAnc may come before
			// XOf/YOf in the package; it does nothing when there is no anchor.
			LayoutPositionUpdate(_ParentAnchor);
			// Visibility defaults to hidden when the package has no "Vis" entry.
			Visible = isVisible;

			_UpdatePaused = pausedUpdate;

			if (register)
				GameCore.RegisterGameObject(this);

			_HasRegistered = register;
		}

		/// <summary>
		/// Turns layout XML into a ParsedPackage for the ParsedPackage constructor; element names
		/// are compared case-insensitively, but attribute names X and Y must match case exactly.
		/// </summary>
		public static new ParsedPackage XMLToParsedPackage(System.Xml.Linq.XElement node)
		{
			var basePack = ParsedObject.XMLToParsedPackage(node);
			var newProps = new List<Tuple<string, object>>();

			foreach (var element in node.Elements())
			{
				switch (element.Name.ToString().ToLowerInvariant())
				{
					case "position":
						// The threshold test and the stored value both parse with the invariant
						// culture. Values within 0.001 of zero are left out and default to 0.
						if (Math.Abs(float.Parse(element.Attribute("X").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) > 0.001f)
							newProps.Add(new Tuple<string, object>("X",  float.Parse(element.Attribute("X").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
						if (Math.Abs(float.Parse(element.Attribute("Y").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) > 0.001f)
							newProps.Add(new Tuple<string, object>("Y", float.Parse(element.Attribute("Y").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
						
						break;
					case "offset":
						if (Math.Abs(float.Parse(element.Attribute("X").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) > 0.001f)
							newProps.Add(new Tuple<string, object>("XOf", float.Parse(element.Attribute("X").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
						if (Math.Abs(float.Parse(element.Attribute("Y").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) > 0.001f)
							newProps.Add(new Tuple<string, object>("YOf", float.Parse(element.Attribute("Y").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat)));
						break;
					case "parentanchor":
						if(!string.IsNullOrWhiteSpace(element.Value))
							newProps.Add(new Tuple<string, object>("PAnc", element.Value));
						break;
					case "visible":
					case "isvisible":
						// bool.Parse throws on anything other than "true" or "false"
						// (case-insensitive).
						newProps.Add(new Tuple<string, object>("Vis", bool.Parse(element.Value)));
						break;
					case "z":
						// Stored as raw text; the constructor decides between a number and a
						// layout order.
						newProps.Add(new Tuple<string, object>("Z", element.Value));
						break;
				}
			}
			
			basePack.Values.AddRange(newProps);
			// Overrides the "XMLObject" type set by the base package.
			basePack.Type = "GameObject";
			return basePack;
		}

		#endregion

		#region Getters And Setters

		public virtual float XOffset
		{
			get { return _XOffset; }
			set
			{
				_XOffset = value;
				// Changing an offset only moves the object when a parent anchor is set; otherwise
				// the value is just stored.
				LayoutPositionUpdate(_ParentAnchor);
			}
		}

		/// <summary>
		/// Only sprites present at the time of setting are updated; sprites added later keep their
		/// own Z.
		/// </summary>
		public virtual int Z
		{
			get { return _Z; }
			set
			{
				foreach (var sprite in _ObjectsSprites)
				{
					sprite.Z = value;
				}
				_Z = value;
			}
		}

		public virtual float YOffset
		{
			get { return _YOffset; }
			set
			{
				_YOffset = value;
				LayoutPositionUpdate(_ParentAnchor);
			}
		}

		/// <summary>
		/// Unlike SetPosition, these setters push the value to every sprite; SetPosition and anchor
		/// layout passes leave sprite X/Y untouched.
		/// </summary>
		public virtual float X
		{
			get { return _X; }
			set
			{
				_X = value;
				//update all sprites (object position)
				foreach (var sprite in _ObjectsSprites)
				{
					sprite.X = value;
				}
				PositionHasChanged();
			}
		}

		public virtual float Y
		{
			get { return _Y; }
			set
			{
				_Y = value;
				//update all sprites (object position)
				foreach (var sprite in _ObjectsSprites)
				{
					sprite.Y = value;
				}
				PositionHasChanged();
			}
		}

		public virtual Vector2 Position
		{
			get { return new Vector2(X, Y); }
			// SetPosition does not update sprites, so Position = v behaves differently from
			// setting X and Y one at a time.
			set { SetPosition(value.X, value.Y); }
		}

		/// <summary>
		/// GameCore looks objects up by name, so a registered object must be unregistered under the
		/// old name and registered again under the new one.
		/// </summary>
		public override string Name
		{
			get { return base.Name; }
			set
			{
				//Bail straight away - NO Work to Do
				if (base.Name == value)
					return;

				if (_HasRegistered) //We need an unregister and a register
				{
					// Checked before unregistering, so a taken name leaves the current
					// registration as it was.
					if (GameCore.IsGameObjectRegistered(value))
						throw new UniqueNameException(value + " already in use");

					GameCore.UnRegisterGameObject(this);
					base.Name = value;
					GameCore.RegisterGameObject(this);
				}
				else
					base.Name = value;
			}
		}

		public virtual Vector2 Offset
		{
			get { return new Vector2(XOffset, YOffset); }
			set
			{
				_XOffset = value.X;
				_YOffset = value.Y;
				LayoutPositionUpdate(_ParentAnchor);
			}
		}

		public virtual Anchor ParentAnchor
		{
			get
			{
				return _ParentAnchor;
			}
			// Assigning the current anchor again still removes and re-adds this object as a
			// dependent and runs a layout pass. Assigning null only unlinks and keeps the last
			// position.
			set
			{
				var layoutUpdateNeeded = false;

				//Work to unlink parent anchor
				if (_ParentAnchor != null)
				{
					_ParentAnchor.RemoveDependent(this);
					_ParentAnchor = null;
				}

				//Work to Link up the parent anchor
				if (value != null)
				{
					_ParentAnchor = value;
					_ParentAnchor.AddDependent(this);
					layoutUpdateNeeded = true;
				}

				//Do a layout pass now we know we have been passed a new anchor
				if (layoutUpdateNeeded)
				{
					LayoutPositionUpdate(_ParentAnchor);
				}
			}
		}

		/// <summary>
		/// Called when the object's layoutable properties should update
		/// </summary>
		/// <param name="anchor">The parent layout anchor</param>
		/// <remarks>If there is no parent anchor, this method will NOT be called</remarks>
		public virtual void LayoutPositionUpdate(Anchor anchor)
		{
			//No Layout update possible, bail.
			if (anchor == null)
				return;

			//Update Position by New Anchor
			SetPosition(anchor.X + XOffset, anchor.Y + YOffset);
		}

		#endregion

		#region IDisposable Interface Methods

		/// <summary>
		/// Returns if the object has been disposed or not
		/// </summary>
		/// <returns>true if disposed</returns>
		/// <remarks>Added for platform abstraction, *.Disposed is used internally in Kraken</remarks>
		public bool IsDisposed()
		{
			return _Disposed;
		}

		#endregion

		#region Various implementations

		/// <summary>
		/// Translate the object by this vector
		/// </summary>
		/// <param name="position">Translation</param>
		public void Translate(Vector2 position)
		{
			// Goes through Position, and so through SetPosition; sprites are not moved.
			Position = Position + position;
		}

		/// <summary>
		/// Disposes of this GameObject
		/// unsets registration, and all those other things :|
		/// </summary>
		public override void Dispose()
		{
			//Bail, we have aleardy been disposed.
			if (_Disposed)
				return;

			// Unregistering comes first so GameCore drops the object before its sprites are
			// disposed.
			if (_HasRegistered)
				GameCore.UnRegisterGameObject(this);

			foreach (var sprite in _ObjectsSprites)
			{
				sprite.Dispose();
			}
			_ObjectsSprites.Clear();

			//Unlink parent anchors
			ParentAnchor = null;

			_Disposed = true;
		}

		/// <summary>
		/// Returns tru if the object can be update (not disposed)
		/// </summary>
		/// <returns></returns>
		public virtual bool CanUpdate()
		{
			return !_Disposed;
		}

		/// <summary>
		/// Sets the object to not be visible (so all the sprites can be hidden)
		/// </summary>
		public virtual void Hide()
		{
			if (_Disposed)
				throw new IsDisposedException();

			_DrawHidden = true;

			foreach (var sprite in _ObjectsSprites)
			{
				sprite.Visible = false;
			}

		}

		/// <summary>
		/// Sets the object to be visable (so all the sprites are visible)
		/// </summary>
		public virtual void Show()
		{
			if (_Disposed)
				throw new IsDisposedException();

			_DrawHidden = false;


			foreach (var sprite in _ObjectsSprites)
			{
				sprite.Visible = true;
			}
		}

		/// <summary>
		/// Gets the visibility of the object
		/// </summary>
		/// <returns></returns>
		public virtual bool Visible
		{
			get
			{
				// IsHidden() is the negation of this, but it throws once the object is disposed,
				// and this getter does not.
				return !_DrawHidden && !_InvisibleOverride;
			}
			set
			{
				if (value)
					Show();
				else
					Hide();
			}
		}

		/// <summary>
		/// Gets if the update calls should be paused or not
		/// </summary>
		/// <returns>true - update calls are Paused</returns>
		public virtual bool IsUpdatePaused()
		{
			// A disposed object always reports itself as paused.
			return _Disposed || _UpdatePaused;
		}

		/// <summary>
		/// Sets the X and Y offset for the object (*From the anchor*)
		/// </summary>
		/// <param name="xOffset">X Offset</param>
		/// <param name="yOffset">Y Offset</param>
		public virtual void SetOffset(float xOffset, float yOffset)
		{
			_XOffset = xOffset;
			_YOffset = yOffset;
			LayoutPositionUpdate(_ParentAnchor);
		}

		/// <summary>
		/// Sets The Offset (X and Y OFfsets) for the object
		/// </summary>
		/// <param name="pt">Offsets</param>
		public void SetOffset(Vector2 pt)
		{
			SetOffset(pt.X, pt.Y);
		}

		/// <summary>
		/// Sets the X, Y Location for the object
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public virtual void SetPosition(float x, float y)
		{
			_X = x;
			_Y = y;

			PositionHasChanged();

		}

		/// <summary>
		/// Pauses updates for this object
		/// </summary>
		public virtual void UpdatePause()
		{
			if (_Disposed)
				throw new IsDisposedException();

			// _UpdatePaused is only set from the constructor argument and is not tied to the
			// UpdateService list; the guard stops a double removal, but an object built with
			// pausedUpdate=true that was never added will be added by UpdateResume.
			if (!_UpdatePaused)
				UpdateService.UnRegisterUpdateableObject(this);

			_UpdatePaused = true;
		}

		/// <summary>
		/// Resumes updated for this object
		/// </summary>
		public virtual void UpdateResume()
		{
			if (_Disposed)
				throw new IsDisposedException();

			if (_UpdatePaused)
				UpdateService.RegisterUpdateableObject(this);
			_UpdatePaused = false;
		}

		/// <summary>
		/// Gets if this object is currently hidden or not
		/// </summary>
		/// <returns></returns>
		public virtual bool IsHidden()
		{
			if (_Disposed)
				throw new IsDisposedException();

			return _DrawHidden || _InvisibleOverride;
		}

		/// <summary>
		/// Sets the Invisible override
		/// This can be used to handle various situations for example
		/// If you wish to only show a sprite once a countdown has reach zero
		/// In this case you can call Hide(), and then tell the core to 
		/// Invisibily Override all this objects sprites, starting the countdown timer
		/// Once the timer has reach zero you can then remove the InvisibleOverride call
		/// on your object, at which point it could draw only if Visible = true
		/// </summary>
		/// <param name="invisibleOverride"></param>
		internal virtual void SetInvisibleOverride(bool invisibleOverride)
		{
			// Passed on to each sprite so the override applies on top of the sprites' own Visible
			// state.
			_InvisibleOverride = invisibleOverride;

			foreach (var sprite in _ObjectsSprites)
			{
				sprite.SetInvisibleOverride(invisibleOverride);
			}
		}

		/// <summary>
		/// Add a sprite to the objects stream
		/// </summary>
		/// <param name="s">Sprite to add</param>
		public virtual void AddSprite(Sprite s)
		{
			if (_Disposed)
				throw new IsDisposedException();
			// A new sprite does not take on the object's current position, Z or visibility; set
			// those again after adding it.
			_ObjectsSprites.Add(s);
		}

		/// <summary>
		/// Remove a sprite from the objects stream
		/// </summary>
		/// <param name="s">sprite to remove</param>
		public virtual void RemoveSprite(Sprite s)
		{
			if (_Disposed)
				throw new IsDisposedException();

			_ObjectsSprites.Remove(s);
		}

		/// <summary>
		/// Gets all of the objects sprites in a list
		/// </summary>
		/// <returns>List of sprites</returns>
		public virtual List<Sprite> GetSprites()
		{
			if (_Disposed)
				throw new IsDisposedException();

			// Returns a copy so callers can add or remove entries without changing this object's
			// list.
			var sprites = new List<Sprite>(_ObjectsSprites);

			return sprites;
		}

		/// <summary>
		/// Called when the position of the object has changed
		/// </summary>
		protected virtual void PositionHasChanged()
		{

		}


		#endregion

		/// <summary>
		/// Gets the parent anchor in use
		/// </summary>
		/// <returns>Anchor</returns>
		public Anchor GetParentAnchor()
		{
			return ParentAnchor;
		}

		public override string ToString()
		{
			return string.Format("{0}-{1}",GetType().FullName, Name);
		}

		public virtual int GetZ()
		{
			return Z;
		}

		public virtual void SetZ(int newZ)
		{
			Z = newZ;
		}
	}
}
