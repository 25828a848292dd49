/*
 * Implements a drawable, textured quad that the graphics manager culls and packs into vertex,
 * texture-coordinate and colour buffers, with optional drag-to-move and drag-to-scale editing in
 * debug builds. Position, size, colour and texture live in a nested Poly; scale, rotation and
 * translation are cached as separate matrices guarded by invalid flags. UpdateBakedPosition
 * rebuilds only the stale matrices and combines them into four final corners. InternalShouldDraw
 * and QuadValue refresh those corners before the AppendToVBO methods read them. In debug builds,
 * PerformHitTest creates a SpriteAdjuster, OnMousePress initialises it, OnMouseMove drives it, and
 * release or cancel discards it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Interfaces;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;
using GraphicsException = Kraken.Core.ErrorManagement.Exceptions.GraphicsException;

namespace Kraken.Core.Graphics.Sprites
{
	/// <summary>
	/// A sprite is some textured quad with a position in the world, and size on the screen.
	/// </summary>
	public class Sprite : GameObject, IComparable<Sprite>, IAlphable, Interfaces.IDisposable, IRotatable, IScalable, IColourable, IInputListener, INameable
	{

		/// <summary>
		/// Chooses which point of the quad X refers to: UpdateBakedPosition shifts the quad by 0,
		/// Width/2 or Width, so X is the left edge, the centre or the right edge.
		/// </summary>
		public enum HorizontalAlignment
		{
			LEFT,
			CENTER,
			RIGHT
		}

		/// <summary>
		/// Chooses which point of the quad Y refers to; Y grows downward, since the bottom edge
		/// sits at Y + Height, so TOP, CENTER and BOTTOM shift the quad up by 0, Height/2 or
		/// Height.
		/// </summary>
		public enum VerticalAlignment
		{
			TOP,
			CENTER,
			BOTTOM
		}

		/// <summary>
		/// Type tag written into parsed packages, and the name passed to GetAttribute while parsing
		/// attributes.
		/// </summary>
		internal const string PARSEDPACKAGENAME = "Sprite";



		/// <summary>
		/// Unrotated, unscaled rectangle in world space: Tl is (X, Y), and Br is always kept at Tl
		/// plus (Width, Height) by the X, Y, Width and Height setters.
		/// </summary>
		internal Poly BaseQuad = new Poly();

		/// <summary>
		/// Each cached matrix comes with a flag; a setter that changes an input raises the matching
		/// flag, and UpdateBakedPosition rebuilds only the flagged parts.
		/// </summary>
		protected Matrix4 _BufferedTranslateMatrix = Matrix4.Identity;
		protected bool _BufferedTranslateMatrixInvalid = true;

		protected Matrix4 _BufferedScaleMatrix = Matrix4.Identity;
		protected bool _BufferedScaleMatrixInvalid = true;

		protected Matrix4 _BufferedRotationMatrix = Matrix4.Identity;
		protected bool _BufferedRotationMatrixInvalid = true;

		/// <summary>
		/// Product of the rotation, scale and translation matrices, recomputed on every refresh
		/// that is not skipped.
		/// </summary>
		protected Matrix4 _BufferedOverallMatrix = Matrix4.Identity;

		/// <summary>
		/// Final transformed corners, in world coordinates, read by the hit-box, culling and buffer
		/// code; they are only as current as the last call to UpdateBakedPosition.
		/// </summary>
		protected Vector3 _BakedPositionBl;
		protected Vector3 _BakedPositionBr;
		protected Vector3 _BakedPositionTl;
		protected Vector3 _BakedPositionTr;

		/// <summary>
		/// Clip rectangle values are stored and exposed here but are not read by any drawing code
		/// in this class.
		/// </summary>
		protected bool _ClipRectActive;
		protected int _ClipRectHeight;

		protected int _ClipRectWidth;
		protected int _ClipRectX;
		protected int _ClipRectY;
		protected HorizontalAlignment _HorizontalAlignment;

		protected bool _RegisteredWithGraphicsManager;

		protected float _Rotation;
		protected Vector3 _RotationOrigin = Vector3.Zero;

		/// <summary>
		/// Cached result of CheckShouldDraw, so per-frame culling can reject hidden or transparent
		/// sprites without rechecking visibility and alpha.
		/// </summary>
		protected bool _SkipRender;

		protected Vector2 _Scale = Vector2.One;
		protected Vector3 _ScaleOrigin = Vector3.Zero;
		protected VerticalAlignment _VerticalAlignment;
		protected Shader _CustomShader;
		/// <summary>
		/// Scale and rotation pivots kept as fractions of Width and Height; only these fractions
		/// reach the matrices, so a pivot at 0.5 stays centred when the size changes.
		/// </summary>
		protected float _ScaleOriginXPercent;
		protected float _ScaleOriginYPercent;

		protected float _RotationOriginXPercent;
		protected float _RotationOriginYPercent;

		/// <summary>
		/// Drag state for debug editing: _IsPressed blocks a second press, and _Adjuster exists
		/// from a successful hit test until release or cancel.
		/// </summary>
		private bool _IsPressed;
		private bool _InputEnabled;
		private SpriteAdjuster _Adjuster = null;

		#region Constructors

		public Sprite(XElement node) : this(XMLToParsedPackage(node))
		{
		}

		/// <summary>
		/// Builds a sprite from a parsed package, applying each known key in list order and
		/// ignoring unknown keys; each value must already have the boxed type its cast expects
		/// (float, short, bool or int), or the cast throws.
		/// </summary>
		public Sprite(ParsedPackage package, bool registerUpdatable = false) : base(package, registerUpdatable, true)
		{
			// Colour components default to 1, so a package with no colour keys produces opaque
			// white.
			Vector4 byteColour = Vector4.One;
			foreach (Tuple<string, object> val in package.Values)
			{
				switch (val.Item1)
				{
					case "Width":
						Width = (float) val.Item2;
						break;
					case "Height":
						Height = (float) val.Item2;
						break;
					case "TextureName":
						SetTexture((string) val.Item2);
						break;
					case "ColourR":
						byteColour.X = (float) val.Item2;
						break;
					case "ColourG":
						byteColour.Y = (float) val.Item2;
						break;
					case "ColourB":
						byteColour.Z = (float) val.Item2;
						break;
					case "ColourA":
						byteColour.W = (float) val.Item2;
						break;
					case "ScaleX":
						_Scale.X = (float) val.Item2;
						break;
					case "ScaleY":
						_Scale.Y = (float) val.Item2;
						break;
					case "ScaleOrigX":
						_ScaleOrigin.X = (float) val.Item2;
						break;
					case "ScaleOrigY":
						_ScaleOrigin.Y = (float) val.Item2;
						break;
					case "Rot":
						_Rotation = (float) val.Item2;
						break;
					case "RotOrigX":
						_RotationOrigin.X = (float) val.Item2;
						break;
					case "RotOrigY":
						_RotationOrigin.Y = (float) val.Item2;
						break;
					case "HAlign":
						// Alignments travel through the package as short values and are cast back
						// to the enum here.
						HorizontalAlign = (HorizontalAlignment) (short) (val.Item2);
						break;
					case "VAlign":
						VerticalAlign = (VerticalAlignment) (short) (val.Item2);
						break;
					case "ClipState":
						_ClipRectActive = (bool) val.Item2;
						break;
					case "ClipX":
						_ClipRectX = (int) val.Item2;
						break;
					case "ClipY":
						_ClipRectY = (int) val.Item2;
						break;
					case "ClipWidth":
						_ClipRectWidth = (int) val.Item2;
						break;
					case "ClipHeight":
						_ClipRectHeight = (int) val.Item2;
						break;
				}
			}
			// Pivots are re-applied through the properties only after the loop, so their
			// percentages are computed against the final Width and Height whatever order the keys
			// arrived in; a zero pivot keeps the default zero percentages.
			if (_RotationOrigin.Xy != Vector2.Zero)
			{
				RotationOrigin = _RotationOrigin.Xy;
			}
			if (_ScaleOrigin.Xy != Vector2.Zero)
			{
				ScaleOrigin = _ScaleOrigin.Xy;
			}
			// Colour is assigned through the property so it is clamped to 0..1 and the skip-render
			// flag is refreshed.
			Colour = byteColour;
			GraphicsManager.RegisterSprite(this);
			_RegisteredWithGraphicsManager = true;
		}

		/// <summary>
		/// Reads a sprite's XML children into key/value tuples appended after the base GameObject
		/// values. Element names match without regard to case, numbers parse with the invariant
		/// culture so "1.5" reads the same in every locale, and unknown elements are skipped.
		/// </summary>
		public static ParsedPackage XMLToParsedPackage(XElement node)
		{
			ParsedPackage package = GameObject.XMLToParsedPackage(node);
			List<Tuple<string, object>> values = new List<Tuple<string, object>>();
			foreach (XElement element in node.Elements())
			{
				switch (element.Name.ToString().ToLowerInvariant())
				{
					case "texture":
					case "texturename":
						values.Add(new Tuple<string, object>("TextureName", element.Value));
						break;
					case "colour":
						// A colour element needs R, G, B and A attributes; each is parsed as a
						// float and stored under its own key.
						values.Add(new Tuple<string, object>("ColourR", float.Parse(GetAttribute("R", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						values.Add(new Tuple<string, object>("ColourG", float.Parse(GetAttribute("G", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						values.Add(new Tuple<string, object>("ColourB", float.Parse(GetAttribute("B", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						values.Add(new Tuple<string, object>("ColourA", float.Parse(GetAttribute("A", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						break;
					case "dimensions":
						values.Add(new Tuple<string, object>("Width", float.Parse(GetAttribute("X", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						values.Add(new Tuple<string, object>("Height", float.Parse(GetAttribute("Y", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						break;
					case "scale":
						values.Add(new Tuple<string, object>("ScaleX", float.Parse(GetAttribute("X", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						values.Add(new Tuple<string, object>("ScaleY", float.Parse(GetAttribute("Y", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						break;
					case "scaleorigin":
						values.Add(new Tuple<string, object>("ScaleOrigX", float.Parse(GetAttribute("X", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						values.Add(new Tuple<string, object>("ScaleOrigY", float.Parse(GetAttribute("Y", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						break;
					case "rotation":
						values.Add(new Tuple<string, object>("Rot", float.Parse(element.Value, NumberFormatInfo.InvariantInfo)));
						break;
					case "rotationorigin":
						values.Add(new Tuple<string, object>("RotOrigX", float.Parse(GetAttribute("X", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						values.Add(new Tuple<string, object>("RotOrigY", float.Parse(GetAttribute("Y", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						break;
					case "verticalalignment":
						// Enum.Parse is case-sensitive here, so the element text must match a
						// member name such as CENTER exactly.
						values.Add(new Tuple<string, object>("VAlign", (short) (VerticalAlignment) Enum.Parse(typeof(VerticalAlignment), element.Value)));
						break;
					case "horizontalalignment":
						values.Add(new Tuple<string, object>("HAlign", (short) (HorizontalAlignment) Enum.Parse(typeof(HorizontalAlignment), element.Value)));
						break;
					case "clipperstate":
						values.Add(new Tuple<string, object>("ClipState", bool.Parse(element.Value)));
						break;
					case "clipperbounds":
						// An element with no attributes at all is rejected up front; otherwise
						// each of the four attributes is read through GetAttribute and parsed as
						// an integer.
						if (!element.Attributes().Any())
						{
							throw new BadLayoutXML("ClipperBounds needs an X, Y, Width and Height attributes");
						}
						values.Add(new Tuple<string, object>("ClipX", int.Parse(GetAttribute("X", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						values.Add(new Tuple<string, object>("ClipY", int.Parse(GetAttribute("Y", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						values.Add(new Tuple<string, object>("ClipWidth", int.Parse(GetAttribute("Width", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						values.Add(new Tuple<string, object>("ClipHeight", int.Parse(GetAttribute("Height", element, PARSEDPACKAGENAME), NumberFormatInfo.InvariantInfo)));
						break;
				}
			}
			package.Type = PARSEDPACKAGENAME;
			package.Values.AddRange(values);
			return package;
		}


		/// <summary>
		/// Constructor for UberPipeline
		/// </summary>
		[UsefulThings.Preserve]
		public Sprite() : this(false, null) { }

		/// <summary>
		/// All Sprites must be initialized through a constructor
		/// Before drawing a sprite, the setPosition function must be called.
		/// </summary>
		public Sprite(bool skipRegister = false, String name = null) : base(name, true, true)
		{
			// Creating any sprite before the graphics manager is initialised throws, so
			// construction order matters at startup.
			if (!GraphicsManager.HasInit())
			{
				throw new GraphicsException("Graphics Manager Init has to be called before creating a sprite");
			}
			// Sprites made this way start hidden and, when skipRegister is true, are not
			// registered, so the graphics manager does not know about them.
			Visible = false;
			if (!skipRegister)
			{
				GraphicsManager.RegisterSprite(this);
				_RegisteredWithGraphicsManager = true;
			}
			Colour = Vector4.One;
		}

		/// <summary>
		/// Wrapper constructor
		/// </summary>
		public Sprite(String textureName, float x = 0, float y = 0, bool hidden = true) : this(0, TextureManager.GetTexture(textureName, true), x, y, hidden)
		{
		}

		/// <summary>
		/// Wrapper Constructor
		/// </summary>
		/// <param name="texture">An already loaded texture.</param>
		public Sprite(Texture texture, float x = 0, float y = 0, bool hidden = true) : this(0, texture, x, y, hidden)
		{
		}

		/// <summary>
		/// Wrapper constructor
		/// </summary>
		public Sprite(int z, String textureName, float x = 0, float y = 0, bool hidden = true) : this(z, TextureManager.GetTexture(textureName, true), x, y, hidden)
		{
		}

		/// <summary>
		/// Constructor.
		/// Before drawing a sprite, the setPosition function must be called.
		/// </summary>
		/// <param name="z">The Z-Index of the sprite.</param>
		/// <param name="texture">An already loaded texture.</param>
		/// <param name="x">The x position of the sprite.</param>
		/// <param name="y">The y position of the sprite.</param>
		/// <param name="hidden">Is the sprite hidden when spawned?</param>
		/// <param name="name">The name of the sprite.</param>
		public Sprite(int z, Texture texture, float x = 0, float y = 0, bool hidden = true, String name = null) : base(name, true, true)
		{
			if (!GraphicsManager.HasInit())
			{
				throw new GraphicsException("Graphics Manager Init has to be called before creating a sprite");
			}

			// Assigning the texture also copies its size into Width and Height; the lines that
			// follow set the position, Z, size, white colour and visibility.
			Texture = texture;
			X = x;
			Y = y;
			Z = z;
			Width = BaseQuad.Tex.Width;
			Height = BaseQuad.Tex.Height;
			Colour = Vector4.One;
			Visible = !hidden;

			GraphicsManager.RegisterSprite(this);
			_RegisteredWithGraphicsManager = true;
		}


		#endregion

		#region Misc

		/// <summary>
		/// Make this sprite a copy of another sprite
		/// Copy is as deep as it can be
		/// Any GameObject that has a sprite and is also copyable will call Clone on its sprite
		/// </summary>
		public virtual void Clone(Sprite symbolToCloneFrom)
		{
			// Copies every instance runtime field, then every read/write property
			// except Name, so the name stays this sprite's own.
			foreach (FieldInfo variableInfo in GetType().GetRuntimeFields().ToArray().Where((a) => !a.IsStatic))
			{
				// Every instance field, including private and inherited ones that GetRuntimeFields
				// returns, is copied from the source, so reference fields such as BaseQuad are
				// shared until they are replaced below.
				variableInfo.SetValue(this, variableInfo.GetValue(symbolToCloneFrom));
			}
			foreach (var variableInfo in GetType().GetRuntimeProperties().Where((x) => x.CanRead && x.CanWrite && !x.Name.Equals("Name")).ToArray())
			{
				variableInfo.SetValue(this, variableInfo.GetValue(symbolToCloneFrom));
			}
			// Replaces the shared Poly with its own copy so that later moves or resizes of this
			// sprite do not affect the source.
			BaseQuad = BaseQuad.DeepCopy();
			// Cache Special Variables.
			_BufferedRotationMatrixInvalid = true;
			_BufferedScaleMatrixInvalid = true;
			_BufferedTranslateMatrixInvalid = true;
		}

		/// <summary>
		/// Forces baked positions to recalculate next tick
		/// </summary>
		protected virtual void PostCopyActions()
		{
			// A copy is built by the parameterless constructor, which registers it, and then
			// receives the source's registration flag; unregistering first keeps the manager from
			// holding the sprite twice before it is registered again.
			if (_RegisteredWithGraphicsManager)
			{
				GraphicsManager.UnRegisterSprite(this);
			}
			GraphicsManager.RegisterSprite(this);
			_RegisteredWithGraphicsManager = true;
			_BufferedRotationMatrixInvalid = true;
			_BufferedScaleMatrixInvalid = true;
			_BufferedTranslateMatrixInvalid = true;
		}

		/// <summary>
		/// Sort function for sprites in the GraphicsManager
		/// </summary>
		public int CompareTo(Sprite s)
		{
			// Orders by ascending Z: a sprite at Z 3 compared with one at Z 5 returns -2, so it
			// sorts first.
			return _Z - s.Z;
		}

		/// <summary>
		/// Changes the texture for this sprite, and blocks until the texture is loaded.
		/// </summary>
		public virtual void SetTexture(string texture)
		{
			Texture lT;
			// Uses an already loaded texture when one exists; otherwise loads it and then fetches
			// it, blocking until it is available, before the Texture setter copies its size.
			if (!TextureManager.TryGetTexture(texture, out lT))
			{
				TextureManager.LoadTexture(texture);
				lT = TextureManager.GetTexture(texture, true);
			}
			Texture = lT;
		}

		public virtual void SetCustomShader(Shader customShader)
		{
			_CustomShader = customShader;
		}

		public virtual Shader GetCustomShader()
		{
			return _CustomShader;
		}

		#endregion

		#region Properties

		/// <summary>
		/// This sprite's Quad Colour. 
		/// </summary>
		/// <remarks>This is the single most expensive operation on this class. Do not abuse.</remarks>
		public virtual Colour Colour
		{
			get
			{
				return BaseQuad.Colour;
			}
			set
			{
				// Returns early when nothing changes, which avoids the clamping and the draw
				// check.
				if (BaseQuad.Colour == value)
				{
					return;
				}
				BaseQuad.Colour = value;
				// Clamps each component into 0..1, so (1.5, -0.2, 0.5, 1) becomes (1, 0, 0.5, 1);
				// this keeps the byte conversion in AppendToVBO_C in range.
				BaseQuad.Colour = Vector4.Min(BaseQuad.Colour, Vector4.One);
				BaseQuad.Colour = Vector4.Max(BaseQuad.Colour, Vector4.Zero);
				CheckShouldDraw();
			}
		}

		/// <summary>
		/// The current texture this sprite holds.
		/// </summary>
		public virtual Texture Texture
		{
			get
			{
				return BaseQuad.Tex;
			}
			set
			{
				// Setting a texture on a disposed sprite throws IsDisposedException.
				if (IsDisposed())
					throw new IsDisposedException();
				BaseQuad.Tex = value;
				// A null texture is stored without touching the size or the caches; a real texture
				// resets Width and Height to the texture's size and invalidates every cached
				// matrix.
				if (value == null)
					return; // Have to handle this case due to Initialization and Btn.setFont :( 
				Width = value.Width;
				Height = value.Height;
				_BufferedTranslateMatrixInvalid = true;
				_BufferedRotationMatrixInvalid = true;
				_BufferedScaleMatrixInvalid = true;
			}
		}

		/// <summary>
		/// On/Off for Clipping
		/// </summary>
		public virtual bool ClipperState
		{
			get
			{
				return GetClipperState();
			}
			set
			{
				SetClipperState(value);
			}
		}

		/// <summary>
		/// Get or set the clipping coordinates
		/// </summary>
		public virtual Vector4 ClipperBounds
		{
			get
			{
				return GetClipperBounds();
			}
			set
			{
				SetClipperBounds(value);
			}
		}

		/// <summary>
		/// Checks conditions that should disable drawing
		/// </summary>
		protected virtual void CheckShouldDraw()
		{
			// Rendering is skipped when the sprite is hidden, when its alpha is below 0.01 (so
			// 0.005 counts as invisible), or when the invisible override is set.
			_SkipRender = IsHidden() || (Math.Abs(BaseQuad.Colour.A) < 0.01f) || _InvisibleOverride;
		}

		/// <summary>
		/// Gets or sets the alpha of this sprite.
		/// </summary>
		public virtual float Alpha
		{
			get
			{
				return BaseQuad.Colour.A;
			}
			set
			{
				// Clamps to 0..1 and then rechecks drawing, because an alpha under 0.01 turns
				// rendering off.
				BaseQuad.Colour.A = value.Clamp(0f, 1f);
				CheckShouldDraw();
			}
		}

		/// <summary>
		/// Horizontal alignment, for positions.
		/// </summary>
		public virtual HorizontalAlignment HorizontalAlign
		{
			get
			{
				return _HorizontalAlignment;
			}
			set
			{
				_HorizontalAlignment = value;
			}
		}

		/// <summary>
		/// Vertical alignment, for positions.
		/// </summary>
		public virtual VerticalAlignment VerticalAlign
		{
			get
			{
				return _VerticalAlignment;
			}
			set
			{
				_VerticalAlignment = value;
			}
		}

		#endregion

		#region Virtual Functions

		public override void Dispose()
		{
			try
			{
				// Rendering is turned off first so the sprite is not drawn while it is being torn
				// down.
				_SkipRender = true;
				_CustomShader = null;
				if (_RegisteredWithGraphicsManager)
				{
					GraphicsManager.UnRegisterSprite(this);
				}
				// Input listeners are only ever registered in debug, which InputEnabled already
				// checks, so unregistering uses the same condition.
				if (GameCore.Debug && InputEnabled)
				{
					InputManager.UnRegisterInputListener(this);
				}
				base.Dispose();
			}
			catch (Exception)
			{
				// Any exception during disposal is logged as a warning and swallowed, so Dispose
				// never throws.
				Logger.Log(Logger.LogType.WARNING, "Sprite Dispose Exceptioned");
			}
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}

		/// <summary>
		/// Check if this sprite's quad and texture are in a specific viewport.
		/// </summary>
		/// <param name="x">The left border of the viewport.</param>
		/// <param name="y">The bottom border of the viewport.</param>
		/// <param name="right">The right border of the viewport.</param>
		/// <param name="bottom">The Top border of the viewport.</param>
		/// <returns>True if this sprite, including its rotation and scale, fit into that viewport.</returns>
		public virtual bool VisibleWithinBounds(int x, int y, int right, int bottom)
		{
			if (IsDisposed())
			{
				return false;
			}

			// Uses the corners from the last refresh without recomputing them; when unrotated, Tl
			// is taken as the minimum corner and Br as the maximum.
			Vector2 minPos = _BakedPositionTl.Xy;
			Vector2 maxPos = _BakedPositionBr.Xy;

			// When rotated by more than 0.0001 radians, the quad is replaced by the axis-aligned
			// box that encloses all four corners.
			if (Math.Abs(_Rotation) > 0.0001)
			{
				// Bounding AABB
				float MinX = Math.Min(_BakedPositionTl.X, _BakedPositionBr.X);
				MinX = Math.Min(MinX, _BakedPositionBl.X);
				MinX = Math.Min(MinX, _BakedPositionTr.X);

				float MinY = Math.Min(_BakedPositionTl.Y, _BakedPositionBr.Y);
				MinY = Math.Min(MinY, _BakedPositionBl.Y);
				MinY = Math.Min(MinY, _BakedPositionTr.Y);

				minPos = new Vector2(MinX, MinY);

				float MaxX = Math.Max(_BakedPositionTl.X, _BakedPositionBr.X);
				MaxX = Math.Max(MaxX, _BakedPositionBl.X);
				MaxX = Math.Max(MaxX, _BakedPositionTr.X);

				float MaxY = Math.Max(_BakedPositionTl.Y, _BakedPositionBr.Y);
				MaxY = Math.Max(MaxY, _BakedPositionBl.Y);
				MaxY = Math.Max(MaxY, _BakedPositionTr.Y);

				maxPos = new Vector2(MaxX, MaxY);
			}

			// Rejects only a sprite lying wholly on one side; touching an edge counts as overlap,
			// so a sprite ending exactly at x still returns true.
			if (maxPos.X < x)
			{
				return false; // Too far Left
			}
			if (maxPos.Y < y)
			{
				return false; // Too far Down
			}
			if (minPos.X > right)
			{
				return false; // Too far Right
			}
			if (minPos.Y > bottom)
			{
				return false; // Too far Up
			}
			return true; // There is overlap.
		}


		internal virtual bool InternalShouldDraw(int x, int y, int right, int bottom)
		{
			if (_Disposed)
			{
				return false;
			}
			if (_SkipRender)
			{
				return false;
			}
			// The cheap disposed and skip-render checks run first; the corners are then refreshed
			// here, so the buffer append calls that follow culling see current positions.
			UpdateBakedPosition();

			Vector2 minPos = _BakedPositionTl.Xy;
			Vector2 maxPos = _BakedPositionBr.Xy;
			if (Math.Abs(_Rotation) > 0.0001)
			{
				// Bounding AABB of the rotated quad
				minPos = new Vector2(
					Math.Min(Math.Min(Math.Min(_BakedPositionTl.X, _BakedPositionBr.X), _BakedPositionBl.X), _BakedPositionTr.X),
					Math.Min(Math.Min(Math.Min(_BakedPositionTl.Y, _BakedPositionBr.Y), _BakedPositionBl.Y), _BakedPositionTr.Y));
				maxPos = new Vector2(
					Math.Max(Math.Max(Math.Max(_BakedPositionTl.X, _BakedPositionBr.X), _BakedPositionBl.X), _BakedPositionTr.X),
					Math.Max(Math.Max(Math.Max(_BakedPositionTl.Y, _BakedPositionBr.Y), _BakedPositionBl.Y), _BakedPositionTr.Y));
			}

			// Each test rejects a sprite lying wholly on one side; touching the left or lower edge
			// also culls it, so with x = 0 a sprite spanning -10..0 is not drawn.
			if (minPos.X < x && maxPos.X <= x)
			{
				return false; // Entirely left of the viewport
			}
			if (minPos.Y < y && maxPos.Y <= y)
			{
				return false; // Entirely below the viewport
			}
			if (minPos.X >= right && maxPos.X > right)
			{
				return false; // Entirely right of the viewport
			}
			if (minPos.Y >= bottom && maxPos.Y > bottom)
			{
				return false; // Entirely above the viewport
			}
			// A sprite with no texture, or one whose source ID is -1, is never drawn; the warning
			// is logged only in debug builds.
			if (Texture == null || Texture.SourceTextureID == -1)
			{
				if (GameCore.Debug)
				{
					Logger.Log(Logger.LogType.WARNING, $"Attempted to Draw Textureless Sprite {Name}");
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gets or sets the visibility of this sprite.  Render function will skip this sprite if visible is false.
		/// </summary>
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				// Setting visibility also refreshes the skip-render flag that culling reads.
				base.Visible = value;
				CheckShouldDraw();
			}
		}

		internal override void SetInvisibleOverride(bool invisibleOverride)
		{
			base.SetInvisibleOverride(invisibleOverride);
			CheckShouldDraw();
		}

		#endregion

		#region Clone

		/// <summary>
		/// Clone a sprite by using reflection, deep copy! 
		/// All sprites HAVE to have an empty constructor for this to work.
		/// </summary>
		/// <returns>An exact copy of this sprite.</returns>
		/// <remarks> Text objects will be pointers. </remarks>
		public virtual object Copy()
		{
			// Requires a public parameterless constructor on the runtime type, because the copy is
			// created through Activator.
			object outputSprite = Activator.CreateInstance(GetType());
			//Copy all fields
			//Making sure parents copy first provides a more logical flow.
			foreach (FieldInfo variableInfo in GetType().GetRuntimeFields().ToArray().Where((a) => !a.IsStatic))
			{
				variableInfo.SetValue(outputSprite, variableInfo.GetValue(this));
			}
			// Properties are copied after fields so that setter side effects, such as the Z setter
			// re-registering the sprite, run on the new object; Name is excluded so the copy keeps
			// its own.
			foreach (var property in GetType().GetRuntimeProperties().Where((x) => x.CanRead && x.CanWrite && !x.Name.Equals("Name")).ToArray())
			{
				property.SetValue(outputSprite, property.GetValue(this));
			}
			BaseQuad = BaseQuad.DeepCopy();
			((Sprite) outputSprite).PostCopyActions();
			return outputSprite;
		}

		#endregion

		#region ClipperBounds

		public virtual void SetClipperState(bool newState)
		{
			_ClipRectActive = newState;
		}

		public virtual bool GetClipperState()
		{
			return _ClipRectActive;
		}

		public virtual void SetClipperBounds(int x, int y, int width, int height)
		{
			_ClipRectX = x;
			_ClipRectY = y;
			_ClipRectWidth = width;
			_ClipRectHeight = height;
		}

		public virtual void SetClipperBounds(Vector4 newclipper)
		{
			// X, Y, Z and W map to x, y, width and height, and the int casts drop the fraction
			// toward zero, so 10.7 becomes 10 and -0.5 becomes 0.
			_ClipRectX = (int)newclipper.X;
			_ClipRectY = (int)newclipper.Y;
			_ClipRectWidth = (int)newclipper.Z;
			_ClipRectHeight = (int)newclipper.W;
		}

		public virtual Vector4 GetClipperBounds()
		{
			return new Vector4(_ClipRectX, _ClipRectY, _ClipRectWidth, _ClipRectHeight);
		}

		public virtual void SetClipperBounds(Rect newclipper)
		{
			_ClipRectX = (int) newclipper.X;
			_ClipRectY = (int) newclipper.Y;
			_ClipRectWidth = (int) newclipper.Width;
			_ClipRectHeight = (int) newclipper.Height;
		}

		#endregion

		#region Position/Size

		/// <summary>
		/// Gets the width and height of this sprite.
		/// </summary>
		public virtual Vector2 GetSize(bool scaled = false)
		{
			if (!scaled)
			{
				return new Vector2(Width, Height);
			}
			// The scaled size carries the sign of the scale, so a 100-wide sprite with ScaleX -2
			// reports -200.
			return new Vector2(Width*ScaleX, Height*ScaleY);
		}

		/// <summary>
		/// Gets the position of the center of the sprite.  Takes into account this sprite's alignment settings.
		/// </summary>
		public virtual Vector2 GetCenterPosition()
		{
			// LEFT adds half the width, CENTER adds nothing and RIGHT subtracts half; the same is
			// done for the height below.
			float horizontalOffset = Width/2;
			switch (HorizontalAlign)
			{
				case HorizontalAlignment.LEFT:
					break;
				case HorizontalAlignment.CENTER:
					horizontalOffset = 0;
					break;
				case HorizontalAlignment.RIGHT:
					horizontalOffset = -horizontalOffset;
					break;
			}
			float verticalOffset = Height/2;
			switch (VerticalAlign)
			{
				case VerticalAlignment.TOP:
					break;
				case VerticalAlignment.CENTER:
					verticalOffset = 0;
					break;
				case VerticalAlignment.BOTTOM:
					verticalOffset = -verticalOffset;
					break;
			}
			// Offsets are scaled, so X = 10, Width 100, ScaleX 2 and LEFT alignment give a centre
			// X of 110.
			return new Vector2(X + horizontalOffset*ScaleX, Y + verticalOffset*ScaleY);
		}

		/// <summary>
		/// Sets the position of this sprite. 
		/// </summary>
		/// <param name="x">The x position to set this sprite to.</param>
		/// <param name="y">The y position to set this sprite to.</param>
		/// <remarks>This function is also responsible for triggering a redraw after the position changes.</remarks>
		public override void SetPosition(float x, float y)
		{
			// X and Y are set through their properties, which invalidate the translation cache,
			// before the base change notification runs.
			X = x;
			Y = y;
			//put the triggers for redraw in here.
			PositionHasChanged();
		}

		public virtual void Rotate(float rotation)
		{
			// Adds to the current rotation rather than replacing it.
			Rotation = Rotation + rotation;
		}

		#endregion

		internal virtual bool ShouldSkipRender()
		{
			return _SkipRender;
		}


		private void UpdateBakedPosition()
		{
			// Returns at once when no cache is stale, so repeated calls within a frame cost
			// nothing.
			if (!_BufferedRotationMatrixInvalid && !_BufferedScaleMatrixInvalid && !_BufferedTranslateMatrixInvalid)
				return;
			// Calculate Horizontal alignment's positional shifts.
			Vector3 alignmentPos = new Vector3(0, 0, 0);
			// The alignment shift moves the quad relative to (X, Y) before any matrix applies; for
			// example, CENTER on a 100-wide sprite shifts it by -50.
			switch (HorizontalAlign)
			{
				case HorizontalAlignment.LEFT:
					break;
				case HorizontalAlignment.CENTER:
					alignmentPos.X -= Width/2;
					break;
				case HorizontalAlignment.RIGHT:
					alignmentPos.X -= Width;
					break;
			}
			switch (VerticalAlign)
			{
				case VerticalAlignment.TOP:
					break;
				case VerticalAlignment.CENTER:
					alignmentPos.Y -= Height/2;
					break;
				case VerticalAlignment.BOTTOM:
					alignmentPos.Y -= Height;
					break;
			}

			// Calculate Scale and Rotation Matricies.
			if (_BufferedScaleMatrixInvalid)
			{
				// Scales about a pivot by moving the pivot to the origin, scaling and moving it
				// back: with Width 100, pivot 0.5 and scale 2, x = 0 goes to -50, then -100, then
				// -50, while x = 50 stays put.
				var scaleOrigin = new Vector3(_ScaleOriginXPercent * Width, _ScaleOriginYPercent * Height, 0);
				_BufferedScaleMatrix = (Matrix4.CreateTranslation(-scaleOrigin) * Matrix4.CreateScale(_Scale.X, _Scale.Y, 1) * Matrix4.CreateTranslation(scaleOrigin));
			}
			// The rotation pivot is divided by the scale, so the rotation matrix must also be
			// rebuilt when only the scale changed; for example, pivot 0.5, Width 100 and ScaleX 2
			// give an x offset of 25.
			if (_BufferedRotationMatrixInvalid || _BufferedScaleMatrixInvalid)
			{
				var rotationOffset = new Vector3(_RotationOriginXPercent * ((Width * 1.0f) / _Scale.X), _RotationOriginYPercent * ((Height * 1.0f) / _Scale.Y), 0);
				_BufferedRotationMatrix = (Matrix4.CreateTranslation(-rotationOffset) * Matrix4.CreateRotationZ(_Rotation) * Matrix4.CreateTranslation(rotationOffset));
				_BufferedRotationMatrixInvalid = false;
			}
			// The scale flag is cleared only after the rotation check above, because that check
			// still needs to see it.
			_BufferedScaleMatrixInvalid = false;
			if (_BufferedTranslateMatrixInvalid)
			{
				// Translation moves the aligned, scaled and rotated quad to the world position
				// stored in BaseQuad.Tl.
				_BufferedTranslateMatrix = Matrix4.CreateTranslation(BaseQuad.Tl);	
				_BufferedTranslateMatrixInvalid = false;
			}

			// These are the true no-parent baked matrix
			_BufferedOverallMatrix = Matrix4.Identity;
			// OpenTK multiplies row vectors, so this product applies rotation first, then scale,
			// then translation.
			_BufferedOverallMatrix *= _BufferedRotationMatrix;
			_BufferedOverallMatrix *= _BufferedScaleMatrix;
			_BufferedOverallMatrix *= _BufferedTranslateMatrix;

			// Corners start relative to (X, Y): with Width 100, Height 50 and CENTER/CENTER
			// alignment, Tl is (-50, -25) and Br is (50, 25); at X = 10, Y = 20 with no scale or
			// rotation, they end at (-40, -5) and (60, 45).
			_BakedPositionTl = alignmentPos;
			_BakedPositionBr = BaseQuad.Br  - BaseQuad.Tl + alignmentPos;
			_BakedPositionTr = new Vector3(_BakedPositionBr.X, _BakedPositionTl.Y, 0);
			_BakedPositionBl = new Vector3(_BakedPositionTl.X, _BakedPositionBr.Y, 0);

			_BakedPositionTl = Vector3.TransformPosition(_BakedPositionTl, _BufferedOverallMatrix);
			_BakedPositionTr = Vector3.TransformPosition(_BakedPositionTr, _BufferedOverallMatrix);
			_BakedPositionBl = Vector3.TransformPosition(_BakedPositionBl, _BufferedOverallMatrix);
			_BakedPositionBr = Vector3.TransformPosition(_BakedPositionBr, _BufferedOverallMatrix);
		}




		#region Draw Setup
		public virtual void AppendToVBO_VI(ref float[] vertexArray, ref ushort[] indexList, ref int vertPos, ref int indexPos)
		{
			// vertPos counts floats at two per vertex, so pos / 2 is the index of this quad's
			// first vertex; vertices are written in the order Tl, Bl, Br, Tr, matching the
			// texture-coordinate order.
			var pos = vertPos;
			vertexArray[vertPos++] = _BakedPositionTl.X;
			vertexArray[vertPos++] = _BakedPositionTl.Y;
			vertexArray[vertPos++] = _BakedPositionBl.X;
			vertexArray[vertPos++] = _BakedPositionBl.Y;
			vertexArray[vertPos++] = _BakedPositionBr.X;
			vertexArray[vertPos++] = _BakedPositionBr.Y;
			vertexArray[vertPos++] = _BakedPositionTr.X;
			vertexArray[vertPos++] = _BakedPositionTr.Y;

			// Two triangles, Tl-Bl-Br and Tl-Br-Tr, cover the quad; a quad starting at float 16
			// gets indices 8, 9, 10, 8, 10, 11, and ushort limits the batch to 65536 vertices.
			indexList[indexPos++] =	(ushort)((pos)/2);
			indexList[indexPos++] = (ushort)((pos)/2 + 1);
			indexList[indexPos++] = (ushort)((pos)/2 + 2);
			indexList[indexPos++] = (ushort)((pos)/2);
			indexList[indexPos++] = (ushort)((pos)/2 + 2);
			indexList[indexPos++] = (ushort)((pos)/2 + 3);
		}

		public virtual void AppendToVBO_TC(ref float[] textureCoordinateArray, ref int position)
		{
			if (BaseQuad.Tex == null)
				return;
			// UVs are written in the same Tl, Bl, Br, Tr order as the vertices; with no texture
			// nothing is written and the position does not advance.
			textureCoordinateArray[position++] = BaseQuad.Tex.SourceTlUvX;
			textureCoordinateArray[position++] = BaseQuad.Tex.SourceTlUvY;
			textureCoordinateArray[position++] = BaseQuad.Tex.SourceBlUvX;
			textureCoordinateArray[position++] = BaseQuad.Tex.SourceBlUvY;
			textureCoordinateArray[position++] = BaseQuad.Tex.SourceBrUvX;
			textureCoordinateArray[position++] = BaseQuad.Tex.SourceBrUvY;
			textureCoordinateArray[position++] = BaseQuad.Tex.SourceTrUvX;
			textureCoordinateArray[position++] = BaseQuad.Tex.SourceTrUvY;
		}

		public virtual void AppendToVBO_C(ref byte[] colorArray, ref int position)
		{
			// Every vertex gets the same RGBA bytes; because Colour is kept within 0..1, component
			// 0.5 becomes 127 after truncation.
			for (int v = 0; v < 4; v++)
			{
				colorArray[position++] = (byte) (BaseQuad.Colour.R * 255f);
				colorArray[position++] = (byte) (BaseQuad.Colour.G * 255f);
				colorArray[position++] = (byte) (BaseQuad.Colour.B * 255f);
				colorArray[position++] = (byte) (BaseQuad.Colour.A * 255f);
			}
		}

		public virtual int QuadValue()
		{
			// Refreshes the corners before reporting that this sprite adds one quad to the batch.
			UpdateBakedPosition();
			return 1;
		}

		#endregion

		#region Position Getters/Setters
		/// <summary>
		/// Gets or sets the x position of this sprite.
		/// </summary>
		public override float X
		{
			get
			{
				return BaseQuad.Tl.X;
			}
			set
			{
				// Changes smaller than 0.00001 are ignored, so setting the same X again does not
				// invalidate the translation cache.
				var xDelta = BaseQuad.Tl.X - value;
				if ((xDelta > 0 ? xDelta : -xDelta) > 0.00001)
				{
					BaseQuad.Tl.X = value;
					// The right edge is moved with X so that Br - Tl stays equal to Width.
					BaseQuad.Br.X = BaseQuad.Tl.X + BaseQuad.Width;
					_BufferedTranslateMatrixInvalid = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the y position of this sprite.
		/// </summary>
		public override float Y
		{
			get
			{
				return BaseQuad.Tl.Y;
			}
			set
			{
				var yDelta = BaseQuad.Tl.Y - value;
				if ((yDelta > 0 ? yDelta : -yDelta) > 0.00001)
				{
					BaseQuad.Tl.Y = value;
					BaseQuad.Br.Y = BaseQuad.Tl.Y + BaseQuad.Height;
					_BufferedTranslateMatrixInvalid = true;
				}
			}
		}


		/// <summary>
		/// Gets or sets the z index of this sprite.
		/// </summary>
		/// <remarks>This function is also responsible for triggering a redraw after the z index changes.</remarks>
		public override int Z
		{
			get
			{
				return _Z;
			}
			set
			{
				// Re-registration happens only on a real change and only when the sprite is
				// registered; unregistering and registering again re-inserts it under its new Z.
				if (_Z == value)
				{
					return;
				}
				_Z = value;
				// An unregistered sprite just stores the new Z.
				if (_RegisteredWithGraphicsManager)
				{
					GraphicsManager.UnRegisterSprite(this);
					GraphicsManager.RegisterSprite(this);
				}
			}
		}

		/// <summary>
		/// The width of this sprite on the screen, in pixels.
		/// </summary>
		public virtual float Width
		{
			get
			{
				return BaseQuad.Width;
			}
			set
			{
				// A size change moves the bottom-right corner and invalidates all three matrices,
				// because the pivots and the alignment shift are both derived from Width.
				if (Math.Abs(value - BaseQuad.Width) > 0.00001)
				{
					BaseQuad.Width = value;
					BaseQuad.Br.X = BaseQuad.Tl.X + BaseQuad.Width;
					_BufferedTranslateMatrixInvalid = true;
					_BufferedScaleMatrixInvalid = true;
					_BufferedRotationMatrixInvalid = true;
				}
			}
		}

		/// <summary>
		/// The height of this sprite on the screen, in pixels.
		/// </summary>
		public virtual float Height
		{
			get
			{
				return BaseQuad.Height;
			}
			set
			{
				if (Math.Abs(BaseQuad.Height - value) > 0.00001)
				{
					BaseQuad.Height = value;
					BaseQuad.Br.Y = BaseQuad.Tl.Y + BaseQuad.Height;
					_BufferedTranslateMatrixInvalid = true;
					_BufferedScaleMatrixInvalid = true;
					_BufferedRotationMatrixInvalid = true;
				}
			}
		}

		/// <summary>
		/// Get or set the size of the quad that will be drawn.
		/// </summary>
		public virtual Vector2 Size
		{
			get
			{
				return GetSize();
			}
			set
			{
				// Goes through Width and Height so each axis does its own change check and
				// invalidation.
				Width = value.X;
				Height = value.Y;
			}
		}

		/// <summary>
		/// Get or set the position of the sprite.
		/// </summary>
		public override Vector2 Position
		{
			get
			{
				return new Vector2(X, Y);
			}
			set
			{
				X = value.X;
				Y = value.Y;
			}
		}
		#endregion

		#region Scale Getters/Setters

		/// <summary>
		/// Gets or sets the x scale of this sprite, where 1 is normal scale.
		/// </summary>
		/// <remarks>This function is also responsible for triggering a redraw after the scale changes.</remarks>
		public virtual float ScaleX
		{
			get
			{
				return _Scale.X;
			}
			set
			{
				// Only the scale flag is raised, but UpdateBakedPosition also rebuilds rotation
				// whenever scale is stale.
				_Scale.X = value;
				_BufferedScaleMatrixInvalid = true;
			}
		}

		/// <summary>
		/// Gets or sets the y scale of this sprite, where 1 is normal scale.
		/// </summary>
		/// <remarks>This function is also responsible for triggering a redraw after the scale changes.</remarks>
		public virtual float ScaleY
		{
			get
			{
				return _Scale.Y;
			}
			set
			{
				_Scale.Y = value;
				_BufferedScaleMatrixInvalid = true;
			}
		}

		/// <summary>
		/// Set the scale of this sprite.
		/// </summary>
		/// <remarks>This function is also responsible for triggering a redraw after the scale changes.</remarks>
		public virtual float Scale
		{
			set
			{
				_Scale.X = value;
				_Scale.Y = value;
				_BufferedScaleMatrixInvalid = true;
			}
		}

		/// <summary>
		/// Gets the final, transformed, coordinate at the top left of this sprite.
		/// </summary>
		public virtual Vector2 TopLeft
		{
			get
			{
				// Refreshes the corners only when a cache is stale and then returns the
				// transformed top-left; the other three corner getters work the same way.
				if (_BufferedRotationMatrixInvalid || _BufferedScaleMatrixInvalid || _BufferedTranslateMatrixInvalid)
				{
					UpdateBakedPosition();
				}
				return _BakedPositionTl.Xy;
			}
		}

		/// <summary>
		/// Gets the final, transformed, coordinate at the top right of this sprite
		/// </summary>
		public virtual Vector2 TopRight
		{
			get
			{
				if (_BufferedRotationMatrixInvalid || _BufferedScaleMatrixInvalid || _BufferedTranslateMatrixInvalid)
				{
					UpdateBakedPosition();
				}
				return _BakedPositionTr.Xy;
			}
		}

		/// <summary>
		/// Gets the final, transformed, coordinate at the bottom left of this sprite
		/// </summary>
		public virtual Vector2 BottomLeft
		{
			get
			{
				if (_BufferedRotationMatrixInvalid || _BufferedScaleMatrixInvalid || _BufferedTranslateMatrixInvalid)
				{
					UpdateBakedPosition();
				}
				return _BakedPositionBl.Xy;
			}
		}

		/// <summary>
		/// Gets the final, transformed, coordinate at the bottom right of this sprite
		/// </summary>
		public virtual Vector2 BottomRight
		{
			get
			{
				if (_BufferedRotationMatrixInvalid || _BufferedScaleMatrixInvalid || _BufferedTranslateMatrixInvalid)
				{
					UpdateBakedPosition();
				}
				return _BakedPositionBr.Xy;
			}
		}

		/// <summary>
		/// Gets or sets the scale origin of the sprite.
		/// </summary>
		public virtual float ScaleOriginX
		{
			get
			{
				return _ScaleOrigin.X;
			}
			set
			{
				_ScaleOrigin.X = value;
				// The pixel pivot is always stored, but the fraction that drives the matrix is
				// updated only when the width exceeds 0.001 in size; otherwise the previous
				// fraction stays. For example, 25 on a 100-wide sprite gives 0.25.
				if (Math.Abs(Width) > 0.001f)
				{
					_ScaleOriginXPercent = ScaleOriginX / Width;
				}
				_BufferedScaleMatrixInvalid = true;
			}
		}

		public virtual float ScaleOriginY
		{
			get
			{
				return _ScaleOrigin.Y;
			}
			set
			{
				_ScaleOrigin.Y = value;
				if (Math.Abs(Height) > 0.001f)
				{
					_ScaleOriginYPercent = ScaleOriginY / Height;
				}
				_BufferedScaleMatrixInvalid = true;
			}
		}

		public virtual Vector2 ScaleOrigin
		{
			get
			{
				return _ScaleOrigin.Xy;
			}
			set
			{
				_ScaleOrigin.Xy = value;
				if (Math.Abs(Width) > 0.001f)
				{
					_ScaleOriginXPercent = ScaleOriginX / Width;
				}
				if (Math.Abs(Height) > 0.001f)
				{
					_ScaleOriginYPercent = ScaleOriginY / Height;
				}
				_BufferedScaleMatrixInvalid = true;
			}
		}

		public virtual Vector2 ScaleOriginPercent
		{
			get
			{
				return new Vector2(_ScaleOriginXPercent, _ScaleOriginYPercent);
			}
			set
			{
				// Sets the fractions directly; the pixel value returned by ScaleOrigin is left
				// unchanged.
				_ScaleOriginXPercent = value.X;
				_ScaleOriginYPercent = value.Y;
				_BufferedScaleMatrixInvalid = true;
			}
		}

		#endregion

		#region Rotation Getters/Setters

		/// <summary>
		/// Gets or sets the rotation of this sprite.
		/// </summary>
		/// <remarks>This function is also responsible for triggering a redraw after the rotation changes.</remarks>
		public virtual float Rotation
		{
			get
			{
				return _Rotation;
			}
			set
			{
				// The value goes straight to Matrix4.CreateRotationZ, which takes radians.
				_Rotation = value;
				_BufferedRotationMatrixInvalid = true;
			}
		}

		/// <summary>
		/// Gets or sets the rotation origin of this sprite.
		/// </summary>
		/// <remarks>This function is also responsible for triggering a redraw after the rotation origin changes.</remarks>
		public virtual float RotationOriginX
		{
			get
			{
				return _RotationOrigin.X;
			}
			set
			{
				_RotationOrigin.X = value;
				// As with the scale pivot, the fraction is updated only when Width is not near
				// zero, and only that fraction reaches the rotation matrix.
				if (Math.Abs(Width) > 0.001f)
				{
					_RotationOriginXPercent = RotationOriginX / Width;
				}
				_BufferedRotationMatrixInvalid = true;
			}
		}

		public virtual float RotationOriginY
		{
			get
			{
				return _RotationOrigin.Y;
			}
			set
			{
				_RotationOrigin.Y = value;
				if (Math.Abs(Height) > 0.001f)
				{
					_RotationOriginYPercent = RotationOriginY / Height;
				}
				_BufferedRotationMatrixInvalid = true;
			}
		}

		public virtual Vector2 RotationOrigin
		{
			get
			{
				return _RotationOrigin.Xy;
			}
			set
			{
				_RotationOrigin.Xy = value;
				if (Math.Abs(Width) > 0.001f)
				{
					_RotationOriginXPercent = RotationOriginX / Width;
				}
				if (Math.Abs(Height) > 0.001f)
				{
					_RotationOriginYPercent = RotationOriginY / Height;
				}
				_BufferedRotationMatrixInvalid = true;
			}
		}

		#endregion

		#region Hidden Functions

		#region ClipperBounds

		public int ClipRectX
		{
			get
			{
				return _ClipRectX;
			}
			set
			{
				_ClipRectX = value;
			}
		}

		public int ClipRectY
		{
			get
			{
				return _ClipRectY;
			}
			set
			{
				_ClipRectY = value;
			}
		}

		public int ClipRectWidth
		{
			get
			{
				return _ClipRectWidth;
			}
			set
			{
				_ClipRectWidth = value;
			}
		}

		public int ClipRectHeight
		{
			get
			{
				return _ClipRectHeight;
			}
			set
			{
				_ClipRectHeight = value;
			}
		}

		#endregion

		#endregion

		public virtual bool InputEnabled
		{
			get
			{
				// Reports false outside debug builds even if input was requested, and listener
				// registration below also happens only in debug.
				return _InputEnabled && GameCore.Debug;
			}
			set
			{
				_InputEnabled = value;
				if (value)
				{
					if (GameCore.Debug)
					{
						InputManager.RegisterInputListener(this);
					}
				}
				else
				{
					if (GameCore.Debug)
					{
						InputManager.UnRegisterInputListener(this);
					}
				}
			}
		}

		public virtual int TouchPriority
		{
			get
			{
				// Touch priority follows Z, and assigning it has no effect.
				return Z;
			}
			set
			{
				// do nothing
			}
		}

		public virtual bool OnMousePress(int id, Vector2 position, out bool shouldConsume)
		{
			shouldConsume = false;
			// Ignores a press while one is already active or when left Control is not held.
			if (_IsPressed)
				return false;
			if (!Keyboard.IsKeyDown(Keyboard.Key.CONTROL_LEFT))
				return false;
			// Relies on the adjuster that PerformHitTest created for this press, capturing where
			// the pointer grabbed the sprite.
			_Adjuster.Init(position, Position, ParentAnchor);
			_IsPressed = true;
			// The sprite is marked dirty with the graphics manager once a drag starts.
			GraphicsManager.AddDirtySprite(this);
			shouldConsume = true;
			return true;
		}

		public virtual void CancelPress()
		{
			// Cancelling drops the drag state and adjuster, exactly as a release does.
			_IsPressed = false;
			_Adjuster?.Dispose();
			_Adjuster = null;
		}

		public virtual bool OnMouseMove(int id, Vector2 position)
		{
			// Each move is forwarded to the adjuster, which repositions or rescales the sprite;
			// without an active adjuster nothing happens. The method always returns true.
			_Adjuster?.Update(this, position);
			return true;
		}

		public void OnMouseRelease(int id, Vector2 position)
		{
			// Release ends the drag and discards the adjuster, so the next press needs a new hit
			// test.
			_IsPressed = false;
			_Adjuster?.Dispose();
			_Adjuster = null;
		}

		public bool PerformHitTest(Vector2 position)
		{
			// The hit box is the scaled sprite grown by 20 pixels in total, 10 on each side, so a
			// pointer just outside the sprite can grab an edge to scale it.
			const float borderSize = 20;
			if (!Keyboard.IsKeyDown(Keyboard.Key.CONTROL_LEFT))
				return false;
			if (_IsPressed)
				return false;
			var border = new Vector2(borderSize, borderSize);
			var dimensions = GetSize(true);
			// Absolute values keep the box valid for mirrored sprites with negative scale.
			var absOuterDim = new Vector2(Math.Abs(dimensions.X), Math.Abs(dimensions.Y)) + border;
			var testRect = new Rect(Position - border / 2f, absOuterDim);
			// The box is shifted to match alignment; for LEFT/TOP at Position (100, 100) with size
			// 50x40, it spans 90..160 by 90..150.
			switch (HorizontalAlign)
			{
				case HorizontalAlignment.LEFT:
					break;
				case HorizontalAlignment.CENTER:
					testRect.X -= absOuterDim.X / 2f;
					break;
				case HorizontalAlignment.RIGHT:
					testRect.X -= absOuterDim.X;
					break;
			}
			switch (VerticalAlign)
			{
				case VerticalAlignment.TOP:
					break;
				case VerticalAlignment.CENTER:
					testRect.Y -= absOuterDim.Y / 2f;
					break;
				case VerticalAlignment.BOTTOM:
					testRect.Y -= absOuterDim.Y;
					break;
			}
			// A pointer outside the enlarged box is not a hit and leaves no adjuster.
			if (!testRect.Contains(position))
				return false;
			// Shrinking back by the border gives the sprite's own rectangle, 100..150 by 100..140
			// in the example above.
			testRect.X += border.X / 2f;
			testRect.Y += border.Y / 2f;
			testRect.Width -= border.X;
			testRect.Height -= border.Y;
			var topLeft = testRect.TopLeft();
			var bottomRight = testRect.BottomRight();
			// Inside the inner rectangle means move; in the border, each side the pointer lies
			// beyond picks an edge to scale, so (95, 120) selects the left edge only, and a corner
			// selects one horizontal and one vertical edge.
			var isDirectlyOnSprite = testRect.Contains(position);
			var scaleTop = false;
			var scaleBottom = false;
			var scaleLeft = false;
			var scaleRight = false;
			if (testRect.Contains(position) == false)
			{
				if (position.X > testRect.TopRight().X)
				{
					scaleRight = true;
				}
				else if (position.X < testRect.TopLeft().X)
				{
					scaleLeft = true;
				}
				if (position.Y < testRect.TopLeft().Y)
				{
					scaleTop = true;
				}
				else if (position.Y > testRect.BottomRight().Y)
				{
					scaleBottom = true;
				}
			}
			// The move flag and the scale flags never both end up set, because the scale flags are
			// only set when the pointer is off the sprite.
			_Adjuster = new SpriteAdjuster(isDirectlyOnSprite, scaleTop, scaleBottom, scaleLeft, scaleRight, topLeft, bottomRight);
			return true;
		}


		/// <summary>
		/// Holds one quad's corners, size, colour, texture and half-precision UVs.
		/// </summary>
		internal class Poly
		{
			/// <summary>
			/// Static, so all Poly instances share one matrix; each UpdatePosition call and the
			/// private constructor overwrite it.
			/// </summary>
			private static Matrix4 _Mtx;
			public Vector3 Bl;
			public Vector3 Br;
			public Colour Colour;
			public float Height;
			public Texture Tex;
			public Vector3 Tl;
			public Vector3 Tr;
			/// <summary>
			/// UVs are stored as half-precision pairs and converted to and from Vector2 at the
			/// constructor and in DeepCopy.
			/// </summary>
			public Vector2h UvBl;
			public Vector2h UvBr;
			public Vector2h UvTl;
			public Vector2h UvTr;
			public float Width;

			public Poly()
			{
			}

			/// <summary>
			/// Used only by DeepCopy; it also overwrites the shared static matrix.
			/// </summary>
			private Poly(Matrix4 mat, Colour col, float width, float height, Vector3 bl, Vector3 br, Vector3 tl, Vector3 tr, Texture tex, Vector2 uvBl, Vector2 uvBr, Vector2 uvTl, Vector2 uvTr)
			{
				_Mtx = mat;
				Colour = col;
				Width = width;
				Height = height;
				Bl = bl;
				Br = br;
				Tl = tl;
				Tr = tr;
				Tex = tex;
				UvBl = (Vector2h) uvBl;
				UvBr = (Vector2h) uvBr;
				UvTl = (Vector2h) uvTl;
				UvTr = (Vector2h) uvTr;
			}

			/// <summary>
			/// Builds an axis-aligned quad from its top-left corner: (10, 20) with size 100x50
			/// gives Br (110, 70), Tr (110, 20) and Bl (10, 70).
			/// </summary>
			public static Poly FromSimple(Vector3 topLeft, float width, float height)
			{
				Poly output = new Poly
				{
					Tl = new Vector3(topLeft.X, topLeft.Y, 0),
					Br = new Vector3(topLeft.X + width, topLeft.Y + height, 0)
				};
				output.Tr = new Vector3(output.Br.X, output.Tl.Y, 0);
				output.Bl = new Vector3(output.Tl.X, output.Br.Y, 0);
				output.Width = width;
				output.Height = height;
				return output;
			}

			/// <summary>
			/// Creates a polygon centered at the current location, rather than top left since this creation function would most often be used for text
			/// </summary>
			public static Poly FromComplex(Vector3 center, float width, float height, float rot, Vector3 rotOrigin, Vector2 scale, Vector3 scaleOrigin)
			{
				// Corners are built at the origin and then rotated, scaled and translated, so the
				// Tl corner ends up at the given point when there is no rotation or scale.
				Poly output = new Poly();
				output.Tl = Vector3.Zero;
				output.Br = new Vector3(width, height, 0);
				output.Tr = new Vector3(output.Br.X, output.Tl.Y, 0);
				output.Bl = new Vector3(output.Tl.X, output.Br.Y, 0);
				output.Width = width;
				output.Height = height;
				// Rotation and scale pivots are therefore relative to the quad's own top-left
				// corner.
				output.UpdatePosition(center, rot, rotOrigin, scale.X, scale.Y, scaleOrigin);
				return output;
			}

			public void UpdateSize(float width, float height)
			{
				// Recomputes three corners from Tl; the Width and Height fields are not changed.
				Br = new Vector3(Tl.X + width, Tl.Y + height, 0);
				Tr = new Vector3(Br.X, Tl.Y, 0);
				Bl = new Vector3(Tl.X, Br.Y, 0);
			}

			public void UpdatePosition(Vector3 translation, float rot = 0, Vector3 rotOrigin = new Vector3(), float scaleX = 1, float scaleY = 1, Vector3 scaleOrigin = new Vector3())
			{
				// Transforms the current corners rather than a fresh quad, so calls accumulate;
				// rotation and scale steps are skipped when they are within 0.00001 of identity.
				_Mtx = Matrix4.Identity;
				if (Math.Abs(rot) > 0.00001)
				{
					// Rotation applies first, then scale, then translation, matching the order
					// UpdateBakedPosition uses.
					_Mtx *= Matrix4.CreateTranslation(-rotOrigin)*Matrix4.CreateRotationZ(rot)*Matrix4.CreateTranslation(rotOrigin);
				}
				if (Math.Abs(scaleX - 1) > 0.00001 || Math.Abs(scaleY - 1) > 0.00001)
				{
					_Mtx *= Matrix4.CreateTranslation(-scaleOrigin)*Matrix4.CreateScale(scaleX, scaleY, 1)*Matrix4.CreateTranslation(scaleOrigin);
				}
				_Mtx *= Matrix4.CreateTranslation(translation);
				// All four corners are transformed by the same matrix.
				Tl = Vector3.TransformPosition(Tl, _Mtx);
				Br = Vector3.TransformPosition(Br, _Mtx);
				Tr = Vector3.TransformPosition(Tr, _Mtx);
				Bl = Vector3.TransformPosition(Bl, _Mtx);
			}

			public void UpdatePosition(Vector3 translation, Matrix4 rotationMatrix, Matrix4 scaleMatrix)
			{
				// Same composition as above but with prebuilt rotation and scale matrices, such as
				// the ones a sprite caches.
				_Mtx = Matrix4.Identity;
				_Mtx *= rotationMatrix;
				_Mtx *= scaleMatrix;
				_Mtx *= Matrix4.CreateTranslation(translation);
				Tl = Vector3.TransformPosition(Tl, _Mtx);
				Br = Vector3.TransformPosition(Br, _Mtx);
				Tr = Vector3.TransformPosition(Tr, _Mtx);
				Bl = Vector3.TransformPosition(Bl, _Mtx);
			}

			public void UpdatePosition(Vector3 translation, Matrix4 customIdentityMatrix)
			{
				// Starts from the caller's matrix instead of identity and appends only the
				// translation.
				_Mtx = customIdentityMatrix;
				_Mtx *= Matrix4.CreateTranslation(translation);
				Tl = Vector3.TransformPosition(Tl, _Mtx);
				Br = Vector3.TransformPosition(Br, _Mtx);
				Tr = Vector3.TransformPosition(Tr, _Mtx);
				Bl = Vector3.TransformPosition(Bl, _Mtx);
			}

			public Poly DeepCopy()
			{
				// Corner and colour values are copied into a new Poly; the texture reference is
				// passed on as it is.
				return new Poly(_Mtx,
					Colour,
					Width,
					Height,
					Bl,
					Br,
					Tl,
					Tr,
					Tex,
					(Vector2) UvBl,
					(Vector2) UvBr,
					(Vector2) UvTl,
					(Vector2) UvTr);
			}
		}

		/// <summary>
		/// Turns pointer movement into a new position or scale for one drag: the mode is fixed at
		/// hit-test time, and the pointer's offset from the grabbed point or edge is fixed at press
		/// time.
		/// </summary>
		internal class SpriteAdjuster : Object
		{
			/// <summary>
			/// The move and scale flags never change after construction; only the press offset is
			/// set later, by Init.
			/// </summary>
			private readonly bool _ShouldMove;
			/// <summary>
			/// Distance from the pointer to the grabbed point or edge, kept so the sprite does not
			/// jump when the drag starts.
			/// </summary>
			private Vector2 _PressOffset;
			private readonly bool _ScaleRight;
			private readonly bool _ScaleLeft;
			private readonly bool _ScaleTop;
			private readonly bool _ScaleBottom;

			private Vector2 _TopLeft;
			private Vector2 _BottomRight;

			internal SpriteAdjuster(bool move, bool scaleTop, bool scaleBottom, bool scaleLeft, bool scaleRight, Vector2 topLeft, Vector2 bottomRight)
			{
				_ScaleLeft = scaleLeft;
				_ScaleRight = scaleRight;
				_ScaleTop = scaleTop;
				_ScaleBottom = scaleBottom;
				_ShouldMove = move;
				_TopLeft = topLeft;
				_BottomRight = bottomRight;
			}

			internal void Init(Vector2 mousePosition, Vector2 spritePosition, Anchor parentAnchor = null)
			{
				// For a move, the offset is pointer minus sprite position, plus the parent
				// anchor's absolute position when anchored, so that it matches the parent-relative
				// offset Update later writes.
				if (_ShouldMove)
				{
					_PressOffset = mousePosition - spritePosition;
					if (parentAnchor != null)
					{
						_PressOffset += parentAnchor.GetAbsolutePosition();
					}
				}
				// For a horizontal edge, both components are first taken from that edge's corner.
				if (_ScaleRight)
				{
					_PressOffset = mousePosition - _BottomRight;
				}
				else if (_ScaleLeft)
				{
					_PressOffset = mousePosition - _TopLeft;
				}

				// A vertical edge then replaces only Y, so a corner grab keeps the X offset from
				// the horizontal edge.
				if (_ScaleTop)
				{
					_PressOffset.Y = mousePosition.Y - _TopLeft.Y;
				}
				else if (_ScaleBottom)
				{
					_PressOffset.Y = mousePosition.Y - _BottomRight.Y;
				}
			}

			internal void Update(Sprite sprite, Vector2 position)
			{
				// Moving writes the parent-relative Offset when anchored and the world Position
				// otherwise, then returns without scaling.
				if (_ShouldMove)
				{
					// Anchored sprites are positioned relative to their parent, which the press
					// offset already accounts for.
					if (sprite.ParentAnchor != null)
					{
						sprite.Offset = position - _PressOffset;
					}
					else
					{
						sprite.Position = position - _PressOffset;
					}
					return;
				}
				// The new width is pointer X minus press offset minus the left edge, divided by
				// the unscaled width: left 100, grab offset 5, pointer at 205 and width 50 give
				// ScaleX (205 - 5 - 100) / 50 = 2.
				if (_ScaleRight)
				{
					var deltaX = position.X - _PressOffset.X - _TopLeft.X;
					var oldWidth = sprite.GetSize().X;
					sprite.ScaleX = deltaX/oldWidth;
				}
				else if (_ScaleLeft)
				{
					// Dragging the left edge measures from the right edge instead: right 150,
					// offset -5 and pointer at 45 give deltaX 110, so ScaleX is 2.2 for width 50.
					var deltaX = -(position.X - _BottomRight.X + _PressOffset.X);
					var oldWidth = sprite.GetSize().X;
					sprite.ScaleX = deltaX / oldWidth;
					// A LEFT-aligned sprite's position is its left edge, so X (or XOffset when
					// anchored) is moved along with the scale.
					if (sprite.HorizontalAlign == HorizontalAlignment.LEFT)
					{
						if (sprite.ParentAnchor != null)
						{
							sprite.XOffset = _TopLeft.X + (_BottomRight.X - _TopLeft.X - deltaX) - _PressOffset.X;
						}
						else
						{
							sprite.X = _TopLeft.X + (_BottomRight.X - _TopLeft.X - deltaX) - _PressOffset.X;
						}
					}
				}

				// The top edge mirrors the left-edge case on the Y axis, and Y is moved only for
				// TOP alignment.
				if (_ScaleTop)
				{
					var deltaY = -(position.Y - _BottomRight.Y + _PressOffset.Y);
					var oldHeight = sprite.GetSize().Y;
					sprite.ScaleY = deltaY / oldHeight;
					if (sprite.VerticalAlign == VerticalAlignment.TOP)
					{
						if (sprite.ParentAnchor != null)
						{
							sprite.YOffset = _TopLeft.Y + (_BottomRight.Y - _TopLeft.Y - deltaY) - _PressOffset.Y;
						}
						else
						{
							sprite.Y = _TopLeft.Y + (_BottomRight.Y - _TopLeft.Y - deltaY) - _PressOffset.Y;
						}
					}
				}
				else if (_ScaleBottom)
				{
					// The bottom edge mirrors the right-edge case: the new height, measured from
					// the top, is divided by the unscaled height.
					var deltaY = position.Y - _PressOffset.Y - _TopLeft.Y;
					var oldHeight = sprite.GetSize().Y;
					sprite.ScaleY = deltaY / oldHeight;
				}
			}

			#region Implementation of ObjectBase

			/// <summary>
			/// The adjuster holds no resources, so there is nothing to release.
			/// </summary>
			public override void Dispose()
			{
			}

			#endregion
		}
	}
}
