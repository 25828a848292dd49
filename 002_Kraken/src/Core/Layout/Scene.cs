/*
 * Provides the base for scenes: a GameObject that owns named child objects and forwards
 * visibility, alpha, colour, rotation, scale and button enabling to them. A scene is built either
 * empty by name or from a ParsedPackage whose typed child packets become concrete objects.
 * GetObjectsFromXML and XMLToParsedPackage produce those packages from layout XML. Each scene
 * registers itself in the static KnownSceneList under its Name on construction and removes itself
 * on Dispose. The appearance getters throw, and only the setters are usable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;
using Kraken.Core.Graphics.Sprites.Primitives;
using Kraken.Core.GameLogic.Misc;
using Kraken.Core.Input;
using Sbatman.Serialize;


namespace Kraken.Core.Layout
{
	public abstract class Scene : GameObject, Interfaces.IAlphable, Interfaces.IColourable, Interfaces.IRotatable, Interfaces.IScalable
	{
		/// <summary>
		/// Static registry of live scenes keyed by Name, accessed under a lock on the dictionary
		/// itself. A second scene with the same Name makes Add throw ArgumentException.
		/// </summary>
		internal static Dictionary<string, Scene> KnownSceneList = new Dictionary<string, Scene>();

		/// <summary>
		/// Child objects keyed by reference name, usually the object's Name. The scene disposes
		/// them in Dispose.
		/// </summary>
		protected readonly Dictionary<string, GameObject> _SceneDescriptorGameObjectReference = new Dictionary<string, GameObject>();

		protected Scene(string name, bool visible) : base(true, false)
		{
			Name = name;
			Visible = visible;
			lock (KnownSceneList)
			{
				KnownSceneList.Add(Name, this);
			}
		}

		/// <summary>
		/// Fetches an already-loaded layout package by reference name and builds the scene from it.
		/// </summary>
		protected Scene(string xmlReferenceName) : this(LayoutIo.GetLoadedPackage(xmlReferenceName))
		{
		}

		/// <summary>
		/// Order matters here. The scene is hidden before its children exist, and then setting
		/// Visible re-runs the setter so every loaded child gets the matching invisible override.
		/// Registration comes last, after loading may have set Name from an "N" entry.
		/// </summary>
		protected Scene(ParsedPackage package) : base(package, true, false)
		{
			Hide();
			LoadSceneElementsFromParsedPackage(package);
			Visible = !_DrawHidden;
			EnableButtons(true);
			lock (KnownSceneList)
			{
				KnownSceneList.Add(Name, this);
			}
		}

		public virtual bool ButtonsEnabled { get; private set; } = false;

		/// <summary>
		/// Guarded by _Disposed, so a second call does nothing. Children are disposed and cleared
		/// before the base cleanup runs.
		/// </summary>
		public override void Dispose()
		{
			if (_Disposed)
				return;
			lock (this)
			{
				lock (KnownSceneList)
				{
					KnownSceneList.Remove(Name);
				}
				foreach (GameObject gameObject in _SceneDescriptorGameObjectReference.Values)
				{
					gameObject.Dispose();
				}
				_SceneDescriptorGameObjectReference.Clear();
			}
			base.Dispose();
		}

		/// <summary>
		/// Like Colour, Rotation, ScaleX and ScaleY, reading throws NotSupportedException. Setting
		/// pushes the value to each child that implements the matching interface, and children
		/// without it are skipped.
		/// </summary>
		public virtual float Alpha
		{
			get
			{
				throw new NotSupportedException("Getting the alpha of a scene not supported");
			}
			set
			{
				foreach (var alphable in  _SceneDescriptorGameObjectReference.Values.OfType<Interfaces.IAlphable>())
				{
					alphable.Alpha = value;
				}
			}
		}

		public virtual Colour Colour
		{
			get
			{
				throw new NotSupportedException("GetColour not supported on a scene!");
			}
			set
			{
				foreach (var colourable in _SceneDescriptorGameObjectReference.Values.OfType<Interfaces.IColourable>())
				{
					colourable.Colour = value;
				}
			}
		}

		public virtual float Rotation
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				foreach (var rotatable in _SceneDescriptorGameObjectReference.Values.OfType<Interfaces.IRotatable>())
				{
					rotatable.Rotation = value;
				}
			}
		}

		/// <summary>
		/// Applies a relative rotation through each rotatable child's own Rotate, so each child's
		/// current angle is offset rather than replaced.
		/// </summary>
		public virtual void Rotate(float rotation)
		{
			foreach (var rotatable in _SceneDescriptorGameObjectReference.Values.OfType<Interfaces.IRotatable>())
			{
				rotatable.Rotate(rotation);
			}
		}

		public virtual float Scale
		{
			set
			{
				foreach (var scalable in _SceneDescriptorGameObjectReference.Values.OfType<Interfaces.IScalable>())
				{
					scalable.Scale = value;
				}
			}
		}

		public virtual float ScaleX
		{
			get
			{
				throw new NotSupportedException("Getting ScaleX not supported for a scene");
			}
			set
			{
				foreach (var scalable in _SceneDescriptorGameObjectReference.Values.OfType<Interfaces.IScalable>())
				{
					scalable.ScaleX = value;
				}
			}
		}

		public virtual float ScaleY
		{
			get
			{
				throw new NotSupportedException("Getting ScaleY not supported for a scene");
			}
			set
			{
				foreach (var scalable in _SceneDescriptorGameObjectReference.Values.OfType<Interfaces.IScalable>())
				{
					scalable.ScaleY = value;
				}
			}
		}

		/// <summary>
		/// Walks the package entries in order. Each known type key builds that object from its
		/// nested packet and stores it under the object's Name, so two children with the same Name
		/// make Add throw. "N" sets the scene name, "Vis" is read into tempVis, and unknown keys
		/// are skipped.
		/// </summary>
		private void LoadSceneElementsFromParsedPackage(ParsedPackage package)
		{
			foreach (Tuple<string, object> tuple in package.Values)
			{
				GameObject gameObject = null;
				bool tempVis = false;
				switch (tuple.Item1)
				{
					case "Sprite":
						gameObject = new Sprite(new ParsedPackage((Packet)tuple.Item2), false);
						break;
					case "Container":
						gameObject = new Container(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "Anchor":
						gameObject = new Anchor(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "CpuParticleSystem":
						gameObject = new CpuParticleSystem(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "TextPrinter":
						gameObject = new TextPrinter(new ParsedPackage((Packet)tuple.Item2), false);
						break;
					case "AnimSprite":
						gameObject = new AnimSprite(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "TextArea":
						gameObject = new TextArea(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "MultiAnimSprite":
						gameObject = new MultiAnimSprite(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "Button":
						gameObject = new Button(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "TextButton":
						gameObject = new TextButton(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "VolumeControl":
						gameObject = new VolumeControl(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "NinePatchSprite":
						gameObject = new NinePatchSprite(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "Line":
						gameObject = new Line(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "Circle":
						gameObject = new Circle(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "Pie":
						gameObject = new Pie(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "BatchLine":
						gameObject = new BatchLine(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "ContainerList":
						gameObject = new ContainerList(new ParsedPackage((Packet)tuple.Item2));
						break;
					case "N":
						Name = (string)tuple.Item2;
						break;
					case "Vis":
						tempVis = (bool)tuple.Item2;
						break;
				}
				Visible = tempVis;
				if (gameObject != null)
				{
					_SceneDescriptorGameObjectReference.Add(gameObject.Name, gameObject);
				}
			}
		}

		/// <summary>
		/// Builds the base GameObject package from the node, retypes it as "Scene" and appends one
		/// entry per recognised child element, which is the layout the package constructor reads.
		/// </summary>
		public static ParsedPackage XMLToParsedPackage(XElement node)
		{
			ParsedPackage objectPackage = GameObject.XMLToParsedPackage(node);
			List<Tuple<string, object>> tuples = GetObjectsFromXML(node);
			objectPackage.Type = "Scene";
			objectPackage.Values.AddRange(tuples);
			return objectPackage;
		}

		/// <summary>
		/// Element names are matched case-insensitively, and unrecognised elements are dropped
		/// silently. Each recognised child is converted by its own type's XMLToParsedPackage.
		/// </summary>
		public static List<Tuple<string, object>> GetObjectsFromXML(XElement node)
		{
			List<Tuple<string, object>> list = new List<Tuple<string, object>>();
			foreach (XElement element in node.Elements())
			{
				ParsedPackage parsedPackage = null;
				switch (element.Name.ToString().ToLowerInvariant())
				{
					case "sprite":
						parsedPackage = Sprite.XMLToParsedPackage(element);
						break;
					case "container":
						parsedPackage = Container.XMLToParsedPackage(element);
						break;
					case "anchor":
						parsedPackage = Anchor.XMLToParsedPackage(element);
						break;
					case "cpuparticlesystem":
						parsedPackage = CpuParticleSystem.XMLToParsedPackage(element);
						break;
					case "textprinter":
						parsedPackage = TextPrinter.XMLToParsedPackage(element);
						break;
					case "animsprite":
						parsedPackage = AnimSprite.XMLToParsedPackage(element);
						break;
					case "textarea":
						parsedPackage = TextArea.XMLToParsedPackage(element);
						break;
					case "multianimsprite":
						parsedPackage = MultiAnimSprite.XMLToParsedPackage(element);
						break;
					case "button":
						parsedPackage = Button.XMLToParsedPackage(element);
						break;
					case "textbutton":
						parsedPackage = TextButton.XMLToParsedPackage(element);
						break;
					case "volumecontrol":
						parsedPackage = VolumeControl.XMLToParsedPackage(element);
						break;
					case "ninepatchsprite":
						parsedPackage = NinePatchSprite.XMLToParsedPackage(element);
						break;
					case "line":
						parsedPackage = Line.XMLToParsedPackage(element);
						break;
					case "circle":
						parsedPackage = Circle.XMLToParsedPackage(element);
						break;
					case "pie":
						parsedPackage = Pie.XMLToParsedPackage(element);
						break;
					case "batchline":
						parsedPackage = BatchLine.XMLToParsedPackage(element);
						break;
					case "containerlist":
						parsedPackage = ContainerList.XMLToParsedPackage(element);
						break;
				}
				if (parsedPackage != null)
				{
					// The package Type becomes the key that LoadSceneElementsFromParsedPackage
					// switches on, so both lists of type names must stay in step. The intermediate
					// package is disposed once it has been serialized.
					list.Add(new Tuple<string, object>(parsedPackage.Type, parsedPackage.ToPacket()));
					parsedPackage.Dispose();
				}
			}
			return list;
		}


		/// <summary>
		/// The getter returns a new list snapshot. The setter adds to the existing children by Name
		/// instead of replacing them, and it throws on a Name that is already present.
		/// </summary>
		protected virtual List<GameObject> Objects
		{
			get
			{
				return _SceneDescriptorGameObjectReference.Values.ToList();
			}
			set
			{
				foreach (GameObject gameObject in value)
				{
					_SceneDescriptorGameObjectReference.Add(gameObject.Name, gameObject);
				}
			}
		}

		/// <summary>
		/// These hooks are called by the Visible setter before and after the visibility change, and
		/// they do nothing unless overridden.
		/// </summary>
		protected virtual void PreShowLogic()
		{
		}
		protected virtual void PostShowLogic()
		{
		}
		protected virtual void PreHideLogic()
		{
		}
		protected virtual void PostHideLogic()
		{
		}

		/// <summary>
		/// Only Button children are toggled. ButtonsEnabled still records the requested state when
		/// the scene has no buttons.
		/// </summary>
		public virtual void EnableButtons(bool toEnable)
		{
			ButtonsEnabled = toEnable;
			foreach (var button in _SceneDescriptorGameObjectReference.Values.OfType<Button>())
			{
				button.InputEnabled = toEnable;
			}
		}

		/// <summary>
		/// Setting runs the pre hook, sets each child's invisible override to the opposite of the
		/// value, updates base visibility, then runs the post hook. There is no check for an
		/// unchanged value, so the hooks fire on every assignment.
		/// </summary>
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				if (value)
				{
					PreShowLogic();
				}
				else
				{
					PreHideLogic();
				}
				foreach (GameObject gameObject in _SceneDescriptorGameObjectReference.Values)
				{
					gameObject.SetInvisibleOverride(!value);
				}
				base.Visible = value;
				if (value)
				{
					PostShowLogic();
				}
				else
				{
					PostHideLogic();
				}
			}
		}

		/// <summary>
		/// Returns null for an unknown name. The typed variants below cast directly, so a name that
		/// maps to another object type throws InvalidCastException.
		/// </summary>
		public virtual GameObject GetObjectFromScene(string referenceName)
		{
			return !_SceneDescriptorGameObjectReference.ContainsKey(referenceName) ? null : _SceneDescriptorGameObjectReference[referenceName];
		}
		public virtual Sprite GetSpriteFromScene(string referenceName)
		{
			return !_SceneDescriptorGameObjectReference.ContainsKey(referenceName) ? null : (Sprite)_SceneDescriptorGameObjectReference[referenceName];
		}
		public virtual TextPrinter GetTextPrinterFromScene(string referenceName)
		{
			return !_SceneDescriptorGameObjectReference.ContainsKey(referenceName) ? null : (TextPrinter)_SceneDescriptorGameObjectReference[referenceName];
		}
		public virtual Button GetButtonFromScene(string referenceName)
		{
			return !_SceneDescriptorGameObjectReference.ContainsKey(referenceName) ? null : (Button)_SceneDescriptorGameObjectReference[referenceName];
		}

		public virtual ContainerList GetContainerListFromScene(string referenceName)
		{
			return !_SceneDescriptorGameObjectReference.ContainsKey(referenceName) ? null : (ContainerList)_SceneDescriptorGameObjectReference[referenceName];
		}

		/// <summary>
		/// Without a reference name, the object's Name is used. Adding the same instance again
		/// throws DuplicateRefrenceNameException, while a different object under a taken name makes
		/// Dictionary.Add throw ArgumentException. The new child's invisible override follows
		/// IsHidden, so it matches the scene's current state.
		/// </summary>
		public virtual void AddObjectToScene(GameObject gameObject, string refrenceName = null)
		{
			lock (this)
			{
				if (refrenceName == null)
					refrenceName = gameObject.Name;

				if (_SceneDescriptorGameObjectReference.ContainsValue(gameObject))
					throw new DuplicateRefrenceNameException();
				_SceneDescriptorGameObjectReference.Add(refrenceName, gameObject);
				gameObject.SetInvisibleOverride(IsHidden());
			}
		}

		/// <summary>
		/// Removes every key that maps to this instance and throws ArgumentException if none does.
		/// The object itself is not disposed.
		/// </summary>
		public virtual void RemoveObjectFromScene(GameObject objectToRemove)
		{
			lock (this)
			{
				if (_SceneDescriptorGameObjectReference.All(t => t.Value != objectToRemove))
				{
					throw new ArgumentException("The given object is not in the list!");
				}
				// ToList copies the matches first, because removing entries while enumerating the
				// dictionary would throw.
				foreach (var key in _SceneDescriptorGameObjectReference.Where(t => t.Value == objectToRemove).ToList())
				{
					_SceneDescriptorGameObjectReference.Remove(key.Key);
				}
			}
		}
	}
}
