/*
 * Draws a texture as a three-by-three grid inside a layout container: the corners keep their pixel
 * size and the edge strips and centre stretch to fill the container. The scalable area is first
 * cut into nine UV rectangles in texture space by UpdateOriginalPolys. UpdateSprite then sizes and
 * places those parts inside the container, shrinking the borders when the container is too small,
 * and turns each part into a poly. Setters mostly raise the translate, scale and container-changed
 * flags, and the rebuild waits until UpdateSprite runs, which InternalShouldDraw triggers. The
 * AppendToVBO methods then copy the polys into shared vertex, texture-coordinate, colour and index
 * buffers, all in Tl, Bl, Br, Tr order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;

namespace Kraken.Core.Graphics.Sprites
{
	/// <summary>
	/// Position, size and alignment come from the container; rotation and the sprite's own
	/// alignment throw NotSupportedException.
	/// </summary>
	public class NinePatchSprite : Sprite
	{
		/// <summary>
		/// Hides the base constant; XMLToParsedPackage stamps it as the package type and passes it
		/// to each attribute lookup.
		/// </summary>
		internal new const string PARSEDPACKAGENAME = "NinePatchSprite";

		/// <summary>
		/// Supplies position, size and scale; it is either handed in or created here, and
		/// _ContainerCreated records which.
		/// </summary>
		private readonly Container _SpriteContainer;

		/// <summary>
		/// Output of the last UpdateSprite pass, one poly per part in _Parts order; it is cleared
		/// and refilled on every rebuild.
		/// </summary>
		private readonly List<Poly> _DrawnPolys = new List<Poly>();
		/// <summary>
		/// Row-major grid: 0-2 top row, 3-5 middle, 6-8 bottom, so 0, 2, 6 and 8 are the fixed
		/// corners and 4 stretches both ways.
		/// </summary>
		private readonly NinePatchPart[] _Parts = new NinePatchPart[9];
		/// <summary>
		/// Top-left of poly 0 from the last rebuild, used by the bounds tests and TopLeft.
		/// </summary>
		private Vector2 _DrawnTl;

		private Colour _SpriteColour = Colour.White;

		private Texture _OriginalTexture;
		/// <summary>
		/// Insets in texture pixels: left and top are border widths, while right and bottom are the
		/// far edges of the stretch band, so on a 64-wide texture left 16 and right 48 give
		/// 16-pixel side borders and a 32-pixel middle.
		/// </summary>
		private int _ScalableBottom;
		private int _ScalableLeft;
		private int _ScalableRight;
		private int _ScalableTop;

		/// <summary>
		/// When true, scale goes to the container and parts are drawn at scale one; when false,
		/// each part is scaled by _Scale around ScaleOrigin.
		/// </summary>
		public bool ScaleLocked { get; set; }
		private readonly bool _ContainerCreated;
		/// <summary>
		/// Set when container size, scale or layout changes, so UpdateSprite must recompute part
		/// sizes and offsets rather than only reposition them.
		/// </summary>
		private bool _ContainerChanged;


		/// <summary>
		/// Passing a null container makes the sprite create one at 0,0 sized to the texture.
		/// </summary>
		public NinePatchSprite(int z, Texture texture, Container container, int scalableLeft, int scalableRight, int scalableTop, int scalableBottom) : base(false)
		{
			Z = z;
			ScaleLocked = true;
			_OriginalTexture = texture;

			if(container != null)
			{
				_SpriteContainer = container;
				_ContainerCreated = false;
			}
			else
			{
				_ContainerCreated = true;
				// The GUID keeps each generated container name distinct.
				_SpriteContainer = new Container("Container-" + Guid.NewGuid(), 0, 0, _OriginalTexture.Width, _OriginalTexture.Height);
			}
			// Anchoring to the container's top-left lets layout moves reach this sprite.
			ParentAnchor = _SpriteContainer.TopLeftAnchor;
			
			// SetScalableArea raises the translate flag, and UpdateSprite returns at once unless a
			// flag is set, so this order gives the first build.
			SetScalableArea(scalableLeft, scalableRight, scalableTop, scalableBottom);
			_ContainerChanged = true;
			UpdateSprite();
		}

		/// <summary>
		/// Reads settings from child elements whose names are matched case-insensitively.
		/// </summary>
		public NinePatchSprite(XElement node) : base(node)
		{
			ScaleLocked = true;
			// Descendants walks every nested level, not only direct children, so a matching
			// element anywhere below the node is applied.
			foreach(XElement desc in node.Descendants())
			{
				switch(desc.Name.ToString().ToLowerInvariant())
				{
					case "spritecontainer":
						_SpriteContainer = Container.GetContainerByName(desc.Value);
						if(_SpriteContainer == null)
						{
							throw new BadLayoutXML("SpriteContainer could not be found - is the name incorrect?");
						}
						ParentAnchor = _SpriteContainer.TopLeftAnchor;
						break;
					case "scalablearea":
						// A missing Left, Right, Top or Bottom attribute makes Attribute return
						// null, and reading Value then throws NullReferenceException.
						_ScalableLeft = int.Parse(desc.Attribute("Left").Value);
						_ScalableRight = int.Parse(desc.Attribute("Right").Value);
						_ScalableTop = int.Parse(desc.Attribute("Top").Value);
						_ScalableBottom = int.Parse(desc.Attribute("Bottom").Value);
						break;
					case "scalelocked":
						ScaleLocked = bool.Parse(desc.Value);
						break;
				}
			}
			// Without a named container, one is created sized to the texture, and Dispose will
			// dispose it.
			if(_SpriteContainer == null)
			{
				_SpriteContainer = new Container("Container-" + Guid.NewGuid(), 0, 0, _OriginalTexture.Width,
				                                 _OriginalTexture.Height);
				_ContainerCreated = true;
				ParentAnchor = _SpriteContainer.TopLeftAnchor;
			}
			_ContainerChanged = true;
			// The insets were stored directly rather than through SetScalableArea, so the UV parts
			// are built here before the first rebuild.
			UpdateOriginalPolys();
			UpdateSprite();
		}

		/// <summary>
		/// Consumes the keys that XMLToParsedPackage writes; other keys are ignored here.
		/// </summary>
		public NinePatchSprite(ParsedPackage package) : base(package, false)
		{
			ScaleLocked = true;
			foreach(Tuple<string, object> pair in package.Values)
			{
				switch(pair.Item1)
				{
					case "SContainer":
						// The casts assume the value types XMLToParsedPackage stored: string for
						// the name, int for insets, bool for the lock.
						_SpriteContainer = Container.GetContainerByName((string)pair.Item2);
						if(_SpriteContainer == null)
						{
							throw new BadLayoutXML("SpriteContainer could not be found - is the name incorrect?");
						}
						break;
					case "SALeft":
						_ScalableLeft = (int)pair.Item2;
						break;
					case "SARight":
						_ScalableRight = (int)pair.Item2;
						break;
					case "SATop":
						_ScalableTop = (int)pair.Item2;
						break;
					case "SABottom":
						_ScalableBottom = (int)pair.Item2;
						break;
					case "SLocked":
						ScaleLocked = (bool)pair.Item2;
						break;
				}
			}

			if(_SpriteContainer == null)
			{
				_SpriteContainer = new Container("Container-" + Guid.NewGuid(), 0, 0, _OriginalTexture.Width, _OriginalTexture.Height);
				_ContainerCreated = true;
			}
			ParentAnchor = _SpriteContainer.TopLeftAnchor;
			_ContainerChanged = true;
			UpdateOriginalPolys();
			UpdateSprite();
		}

		/// <summary>
		/// Converts XML into a package of key/value pairs appended after those the base Sprite
		/// parser adds.
		/// </summary>
		public static ParsedPackage XMLToParsedPackage(XElement node)
		{
			ParsedPackage package = Sprite.XMLToParsedPackage(node);
			List<Tuple<string, object>> list = new List<Tuple<string, object>>();
			// Unlike the XElement constructor, only direct children are read here.
			foreach(XElement desc in node.Elements())
			{
				switch(desc.Name.ToString().ToLowerInvariant())
				{
					case "spritecontainer":
						list.Add(new Tuple<string, object>("SContainer", desc.Value));
						break;
					case "scalablearea":
						list.Add(new Tuple<string, object>("SALeft", int.Parse(ParsedObject.GetAttribute("Left", desc, PARSEDPACKAGENAME))));
						list.Add(new Tuple<string, object>("SARight", int.Parse(ParsedObject.GetAttribute("Right", desc, PARSEDPACKAGENAME))));
						list.Add(new Tuple<string, object>("SATop", int.Parse(ParsedObject.GetAttribute("Top", desc, PARSEDPACKAGENAME))));
						list.Add(new Tuple<string, object>("SABottom", int.Parse(ParsedObject.GetAttribute("Bottom", desc, PARSEDPACKAGENAME))));
						break;
					case "scalelocked":
						list.Add(new Tuple<string, object>("SLocked", bool.Parse(desc.Value)));
						break;
				}
			}
			package.Type = PARSEDPACKAGENAME;
			package.Values.AddRange(list);
			return package;
		}

		/// <summary>
		/// A container passed in by the caller is left alone; only a self-created one is disposed.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			if(_ContainerCreated)
			{
				_SpriteContainer.Dispose();
			}
		}
		#region Public Controls

		#region DepreciatedVariables
		public override float X
		{
			get { return _SpriteContainer.X; }
			set
			{
				// Changes within 0.001 are ignored, so small jitter neither moves the container
				// nor forces a rebuild.
				if (Math.Abs(_SpriteContainer.X - value) <= 0.001) { return; }
				_SpriteContainer.X = value;
				// Moving needs only repositioning, so _ContainerChanged stays false and part sizes
				// are kept.
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		public override float Y
		{
			get { return _SpriteContainer.Y; }
			set
			{
				if (Math.Abs(_SpriteContainer.Y - value) <= 0.001) { return; }
				_SpriteContainer.Y = value;
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		public override float Width
		{
			get { return _SpriteContainer.Width; }
			set
			{
				if (Math.Abs(value - _SpriteContainer.Width) <= 0.001) { return; }
				_SpriteContainer.Width = value;
				// Size changes alter how much is left for the stretchable middle, so part sizes
				// must be recomputed.
				_ContainerChanged = true;
				_BufferedTranslateMatrixInvalid = true;
				_BufferedScaleMatrixInvalid = true;
			}
		}

		public override float Height
		{
			get { return _SpriteContainer.Height; }
			set
			{
				if (Math.Abs(_SpriteContainer.Height - value) <= 0.001) { return; }
				_SpriteContainer.Height = value;
				_ContainerChanged = true;
				_BufferedTranslateMatrixInvalid = true;
				_BufferedScaleMatrixInvalid = true;
			}
		}
		#endregion

		public override Colour Colour
		{
			get { return _SpriteColour; }
			set
			{
				if (_SpriteColour == value) { return; }
				_SpriteColour = value;
				// Rechecks visibility so an alpha of zero skips rendering; colour needs no rebuild
				// because AppendToVBO_C reads _SpriteColour directly.
				CheckShouldDraw();
			}
		}

		public override float Alpha
		{
			get { return _SpriteColour.A; }
			set
			{
				// Clamped to 0-1 so the byte conversion in AppendToVBO_C stays in range.
				_SpriteColour.A = value.Clamp(0, 1);
				CheckShouldDraw();
			}
		}

		public override Texture Texture
		{
			get { return _OriginalTexture; }
			set
			{
				_OriginalTexture = value;
				_BufferedTranslateMatrixInvalid = true;
				// UV sizes depend on the texture's size and source UV corners, so the parts are
				// rebuilt with the unchanged insets.
				SetScalableArea(_ScalableLeft, _ScalableRight, _ScalableTop, _ScalableBottom);
			}
		}

		public virtual Vector4 ScalableArea
		{
			// X is left, Y is right, Z is top and W is bottom; the int casts drop any fraction.
			set { SetScalableArea((int)value.X, (int)value.Y, (int)value.Z, (int)value.W); }
		}

		public void SetScalableArea(int left, int right, int top, int bottom)
		{
			_ScalableLeft = left;
			_ScalableRight = right;
			_ScalableTop = top;
			_ScalableBottom = bottom;
			UpdateOriginalPolys();
		}

		/// <summary>
		/// Parts are built in row order because each one takes its UV origin from an earlier part:
		/// along a row from the left neighbour's TrUv, down a column from the part above's BlUv.
		/// The new parts hold texture-pixel sizes and offsets and scale one; they are fitted to the
		/// container only when UpdateSprite runs with _ContainerChanged set.
		/// </summary>
		private void UpdateOriginalPolys()
		{
			float w = _OriginalTexture.Width;
			float h = _OriginalTexture.Height;
			float widthProportion = _ScalableLeft / w;
			float heightProportion = _ScalableTop / h;

			// UV span of the texture's source region, so each part's UV size is its share of the
			// texture's pixels times this span.
			float xdiff = _OriginalTexture.SourceTrUvX - _OriginalTexture.SourceTlUvX;
			float ydiff = _OriginalTexture.SourceBrUvY - _OriginalTexture.SourceTrUvY;

			// Example: 64x64 texture, insets 16/48/16/48, span 0-1: part 0 is 16x16 pixels with a
			// 0.25x0.25 UV rect at the source's top-left.
			_Parts[0] = new NinePatchPart(new Vector2(_ScalableLeft, _ScalableTop),
				new Rect(new Vector2(_OriginalTexture.SourceTlUvX, _OriginalTexture.SourceTlUvY), GetUvSize(widthProportion, xdiff, heightProportion, ydiff)), Vector2.Zero);
			// Part 1's share is 32/64, giving 0.5 of the UV span, starting where part 0's UV rect
			// ends on the right.
			widthProportion = (_ScalableRight - _ScalableLeft) / w;
			_Parts[1] = new NinePatchPart(new Vector2(_ScalableRight - _ScalableLeft, _ScalableTop), 
				new Rect(_Parts[0].TrUv, GetUvSize(widthProportion, xdiff, heightProportion, ydiff)), new Vector2(_ScalableLeft, 0));
			widthProportion = (w - _ScalableRight) / w;
			_Parts[2] = new NinePatchPart(new Vector2(w - _ScalableRight, _ScalableTop), 
				new Rect(_Parts[1].TrUv, GetUvSize(widthProportion, xdiff, heightProportion, ydiff)), new Vector2(_ScalableRight, 0));
			
			widthProportion = _ScalableLeft/w;
			heightProportion = (_ScalableBottom-_ScalableTop)/h;
			_Parts[3] = new NinePatchPart(new Vector2(_ScalableLeft, _ScalableBottom - _ScalableTop),
				new Rect(_Parts[0].BlUv, GetUvSize(widthProportion, xdiff, heightProportion, ydiff)), new Vector2(0, _ScalableTop));
			widthProportion = (_ScalableRight - _ScalableLeft) / w;
			_Parts[4] = new NinePatchPart(new Vector2(_ScalableRight - _ScalableLeft, _ScalableBottom - _ScalableTop),
				new Rect(_Parts[1].BlUv, GetUvSize(widthProportion, xdiff, heightProportion, ydiff)), new Vector2(_ScalableLeft, _ScalableTop));
			widthProportion = (w - _ScalableRight) / w;
			_Parts[5] = new NinePatchPart(new Vector2(w - _ScalableRight, _ScalableBottom - _ScalableTop), 
				new Rect(_Parts[2].BlUv, GetUvSize(widthProportion, xdiff, heightProportion, ydiff)), new Vector2(_ScalableRight, _ScalableTop));

			widthProportion = _ScalableLeft / w;
			heightProportion = (h - _ScalableBottom) / h;
			_Parts[6] = new NinePatchPart(new Vector2(_ScalableLeft, h-_ScalableBottom),
				new Rect(_Parts[3].BlUv, GetUvSize(widthProportion, xdiff, heightProportion, ydiff)), new Vector2(0, _ScalableBottom));
			widthProportion = (_ScalableRight - _ScalableLeft) / w;
			_Parts[7] = new NinePatchPart(new Vector2(_ScalableRight - _ScalableLeft, h-_ScalableBottom),
				new Rect(_Parts[4].BlUv, GetUvSize(widthProportion, xdiff, heightProportion, ydiff)), new Vector2(_ScalableLeft, _ScalableBottom));
			widthProportion = (w - _ScalableRight) / w;
			_Parts[8] = new NinePatchPart(new Vector2(w - _ScalableRight, h-_ScalableBottom),
				new Rect(_Parts[5].BlUv, GetUvSize(widthProportion, xdiff, heightProportion, ydiff)), new Vector2(_ScalableRight, _ScalableBottom));

			// Raising the translate flag makes the next UpdateSprite call rebuild the polys.
			_BufferedTranslateMatrixInvalid = true;
		}

		private Vector2 GetUvSize(float widthProportion, float xDiff, float heightProportion, float yDiff)
		{
			return new Vector2(widthProportion*xDiff, heightProportion*yDiff);
		}
		#endregion

		#region Internal Updaters

		/// <summary>
		/// Rebuilds the nine drawn polys. It goes past the first check when either the translate
		/// or the scale flag is set. Otherwise the polys from the previous build are kept as
		/// they are.
		/// </summary>
		public void UpdateSprite()
		{
			// Without either flag the previous polys are kept unchanged.
			if(!_BufferedTranslateMatrixInvalid && !_BufferedScaleMatrixInvalid) { return; }
			if (_SpriteContainer == null) { return; }
				_DrawnPolys.Clear();
				// Only size, scale or layout changes refit the parts; a plain move skips to
				// repositioning.
				if (_ContainerChanged)
				{
					float left = _ScalableLeft;
					float right = _OriginalTexture.Width - _ScalableRight;
					// The middle gets what remains after both fixed borders, e.g. a 200-wide
					// container at ScaleX 1 with 16-pixel borders leaves 168.
					float width = Math.Abs(_SpriteContainer.Width * _SpriteContainer.ScaleX) - (_OriginalTexture.Width - _ScalableRight) - _ScalableLeft;
					float top = _ScalableTop;
					float bottom = _OriginalTexture.Height - _ScalableBottom;
					float height = Math.Abs(_SpriteContainer.Height * _SpriteContainer.ScaleY) - (_OriginalTexture.Height - _ScalableBottom) - _ScalableTop;
					// A negative middle means the container is smaller than the borders, so the
					// borders shrink in proportion to fit.
					if(width < 0 || height < 0)
					{
						float containerHeight = Math.Abs(_SpriteContainer.Height * _SpriteContainer.ScaleY);
						float bottomCountainerHeightThick = (_OriginalTexture.Height - _ScalableBottom) / _OriginalTexture.Height;

						float containerWidth = Math.Abs(_SpriteContainer.Width * _SpriteContainer.ScaleX);
						float rightContainerWidthThick = (_OriginalTexture.Width - _ScalableRight)/_OriginalTexture.Width;

						float heightFromTopThick = _ScalableTop/_OriginalTexture.Height * containerHeight;
						float heightFromBottomThick = bottomCountainerHeightThick*containerHeight;
						// Each factor compares a border's share of the container with its original
						// pixel size.
						float scaleFactorMatchingHeight = Math.Min(heightFromTopThick/top, heightFromBottomThick/bottom);

						float widthFromLeftThick = _ScalableLeft/_OriginalTexture.Width*containerWidth;
						float widthFromRightThick = rightContainerWidthThick*containerWidth;
						float scaleFactorMatchingWidth = Math.Min(widthFromRightThick/right, widthFromLeftThick/left);

						// If both axes are short, the smaller factor scales all four borders so
						// the corners keep their shape; if only one axis is short, its factor also
						// scales the other axis's borders.
						if(width < 0 && height < 0)
						{
							float scaleFactor = Math.Min(scaleFactorMatchingWidth, scaleFactorMatchingHeight);
							heightFromTopThick = top*scaleFactor;
							heightFromBottomThick = bottom*scaleFactor;
							widthFromLeftThick = left*scaleFactor;
							widthFromRightThick = right*scaleFactor;
						}

						else if(width < 0)
						{
							heightFromTopThick = top*scaleFactorMatchingWidth;
							heightFromBottomThick = bottom*scaleFactorMatchingWidth;
						}
						else
						{
							widthFromLeftThick = left*scaleFactorMatchingHeight;
							widthFromRightThick = right*scaleFactorMatchingHeight;
						}

						// The middle is recomputed from the shrunk borders, e.g. factor 0.5 turns
						// 16-pixel borders into 8 and a 20-wide container leaves 4.
						left = widthFromLeftThick;
						right = widthFromRightThick;
						width = containerWidth - left - right;

						top = heightFromTopThick;
						bottom = heightFromBottomThick;
						height = containerHeight - top - bottom;
					}
					// Each part is placed from a neighbour's right or bottom edge, so parts must
					// be updated in index order; with 16/168/16, part 2 starts at x 184.
					_Parts[0].UpdateSizeAndOffset(Vector2.Zero, left, top);
					_Parts[1].UpdateSizeAndOffset(new Vector2(_Parts[0].Tr.X, 0), width, top);
					_Parts[2].UpdateSizeAndOffset(new Vector2(_Parts[1].Tr.X, 0), right, top);
					_Parts[3].UpdateSizeAndOffset(new Vector2(0, _Parts[0].Bl.Y), left, height);
					_Parts[4].UpdateSizeAndOffset(new Vector2(_Parts[3].Tr.X, _Parts[1].Bl.Y), width, height);
					_Parts[5].UpdateSizeAndOffset(new Vector2(_Parts[4].Tr.X, _Parts[2].Bl.Y), right, height);
					_Parts[6].UpdateSizeAndOffset(new Vector2(0, _Parts[3].Bl.Y), left, bottom);
					_Parts[7].UpdateSizeAndOffset(new Vector2(_Parts[6].Tr.X, _Parts[4].Bl.Y), width, bottom);
					_Parts[8].UpdateSizeAndOffset(new Vector2(_Parts[7].Tr.X, _Parts[5].Bl.Y), right, bottom);
					_ContainerChanged = false;
				}
				if(_BufferedScaleMatrixInvalid)
				{
					foreach (NinePatchPart part in _Parts)
					{
						// A locked scale has already been applied to the container size, so parts
						// get scale one to avoid scaling twice.
						part.UpdateScale(ScaleLocked ? Vector2.One : _Scale);
					}
					_BufferedScaleMatrixInvalid = false;
				}

				// Offsets are relative to the sprite; the container's absolute top-left is then
				// added so each poly lands on screen.
				foreach(Poly p in _Parts.Select(part => part.CreatePoly(_OriginalTexture, Colour, ScaleOrigin)))
				{
					p.UpdatePosition(new Vector3(_SpriteContainer.TopLeftAnchor.GetAbsolutePosition()));
					_DrawnPolys.Add(p);
				}
				// Poly 0 is the top-left corner, and its corner is cached for the bounds tests.
				_DrawnTl = _DrawnPolys[0].Tl.Xy;
				// The scale flag is cleared above only when it was set, and the translate flag is
				// cleared here.
				_BufferedTranslateMatrixInvalid = false;
		}

		public override void SetTexture(string texture)
		{
			_OriginalTexture = TextureManager.GetTexture(texture);
		}

		/// <summary>
		/// Rectangle-overlap test using the cached top-left and the container's unscaled Width and
		/// Height; it is false when the sprite lies fully left, above, right or below.
		/// </summary>
		public override bool VisibleWithinBounds(int x, int y, int right, int bottom)
		{
			if(IsDisposed()) { return false; }
			if (_DrawnTl.X + Width < x) { return false; }
			if (_DrawnTl.Y + Height < y) { return false; }
			if (_DrawnTl.X > right) { return false; }
			if (_DrawnTl.Y > bottom) { return false; }
			return true;
		}

		internal override bool InternalShouldDraw(int x, int y, int right, int bottom)
		{
			if (_Disposed) { return false; }
			if (_SkipRender) { return false; }
			// Rebuilds first so the bounds test uses the current position.
			UpdateSprite();
			// Each test rejects only when both the near and far edges lie past the same side of
			// the region.
			if (_DrawnTl.X < x && _DrawnTl.X + Width < x) { return false; }
			if (_DrawnTl.Y < y && _DrawnTl.Y + Height < y) { return false; }
			if (_DrawnTl.X > right && _DrawnTl.X + Width > right) { return false; }
			if (_DrawnTl.Y > bottom && _DrawnTl.Y + Height > bottom) { return false; }
			return true;
		}

		public override void LayoutPositionUpdate(Anchor anchor)
		{
			base.LayoutPositionUpdate(anchor);
			// A layout move can change the container's size as well as its position, so both a
			// refit and a repositioning are requested.
			_ContainerChanged = true;
			_BufferedTranslateMatrixInvalid = true;
		}

		/// <summary>
		/// Writes four vertices of two floats each per poly, in Tl, Bl, Br, Tr order, and two
		/// triangles per quad.
		/// </summary>
		public override void AppendToVBO_VI(ref float[] vertexArray, ref ushort[] indexList, ref int vertPos, ref int indexPos)
		{
			for(int i = 0; i < _DrawnPolys.Count; i++)
			{
				Poly p = _DrawnPolys[i];
				int oldVertPos = vertPos;
				vertexArray[vertPos++] = p.Tl.X;
				vertexArray[vertPos++] = p.Tl.Y;
				vertexArray[vertPos++] = p.Bl.X;
				vertexArray[vertPos++] = p.Bl.Y;
				vertexArray[vertPos++] = p.Br.X;
				vertexArray[vertPos++] = p.Br.Y;
				vertexArray[vertPos++] = p.Tr.X;
				vertexArray[vertPos++] = p.Tr.Y;
				// vertPos counts floats, so half of it is the first vertex index; starting at 16
				// gives indices 8,9,10 and 8,10,11. Vertex indices must stay below 65536 to fit
				// the ushort cast.
				indexList[indexPos++] = (ushort)(oldVertPos/2);
				indexList[indexPos++] = (ushort)((oldVertPos/2) + 1);
				indexList[indexPos++] = (ushort)((oldVertPos/2) + 2);
				indexList[indexPos++] = (ushort)(oldVertPos/2);
				indexList[indexPos++] = (ushort)((oldVertPos/2) + 2);
				indexList[indexPos++] = (ushort)((oldVertPos/2) + 3);
			}
		}

		public override void AppendToVBO_TC(ref float[] textureCoordinateArray, ref int position)
		{
			// With no texture nothing is written and position does not advance.
			if(Texture == null) { return; }
			for(int i = 0; i < _DrawnPolys.Count; i++)
			{
				Poly p = _DrawnPolys[i];
				// Same corner order as AppendToVBO_VI, so each coordinate pairs with its vertex.
				textureCoordinateArray[position++] = (float)p.UvTl.X;
				textureCoordinateArray[position++] = (float)p.UvTl.Y;
				textureCoordinateArray[position++] = (float)p.UvBl.X;
				textureCoordinateArray[position++] = (float)p.UvBl.Y;
				textureCoordinateArray[position++] = (float)p.UvBr.X;
				textureCoordinateArray[position++] = (float)p.UvBr.Y;
				textureCoordinateArray[position++] = (float)p.UvTr.X;
				textureCoordinateArray[position++] = (float)p.UvTr.Y;
			}
		}

		/// <summary>
		/// Writes RGBA bytes for each of the four vertices of each poly, 16 bytes per poly.
		/// </summary>
		public override void AppendToVBO_C(ref byte[] colorArray, ref int position)
		{
			foreach(Poly p in _DrawnPolys)
			{
				for(int i = 0; i < 4; i++)
				{
					// Channels in 0-1 become 0-255; Convert.ToByte rounds and throws
					// OverflowException outside that range, and only Alpha's setter clamps.
					colorArray[position++] = Convert.ToByte(_SpriteColour.R*255);
					colorArray[position++] = Convert.ToByte(_SpriteColour.G*255);
					colorArray[position++] = Convert.ToByte(_SpriteColour.B*255);
					colorArray[position++] = Convert.ToByte(_SpriteColour.A*255);
				}
			}
		}

		/// <summary>
		/// Each drawn poly is one quad, so this is nine after any rebuild and zero before one.
		/// </summary>
		public override int QuadValue()
		{
			return _DrawnPolys.Count;
		}

		protected override void CheckShouldDraw()
		{
			// Rendering is skipped when the sprite is hidden, nearly transparent or forced
			// invisible.
			_SkipRender = IsHidden() || Math.Abs(_SpriteColour.A) < 0.001f || _InvisibleOverride;
		}

		#endregion

		#region Not Possible

		public override float ScaleX
		{
			get { return _SpriteContainer.ScaleX; }
			set
			{
				_Scale.X = value;
				// When unlocked, only _Scale changes; the getter reads the container, so it keeps
				// returning the container's value.
				if(ScaleLocked) { _SpriteContainer.ScaleX = value; _ContainerChanged = true; }
				_BufferedScaleMatrixInvalid = true;
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		public override float ScaleY
		{
			get { return _SpriteContainer.ScaleY; }
			set
			{
				_Scale.Y = value;
				if(ScaleLocked) { _SpriteContainer.ScaleY = value; _ContainerChanged = true; }
				_BufferedScaleMatrixInvalid = true;
				_BufferedTranslateMatrixInvalid = true;
			}
		}

		public override float Scale
		{
			set
			{
				// Sets both axes at once, with the same locked and unlocked behaviour as ScaleX
				// and ScaleY.
				_Scale = new Vector2(value, value);
				if(ScaleLocked) { _SpriteContainer.Scale = value; _ContainerChanged = true; }
				_BufferedScaleMatrixInvalid = true;
				_BufferedTranslateMatrixInvalid = true;
			}

		}

		public override Vector2 ScaleOrigin
		{
			get { return _ScaleOrigin.Xy; }
			set
			{
				_ScaleOrigin = new Vector3(value);
				// Only the scale flag is raised; the origin is passed to each part when its poly
				// is recreated.
				_BufferedScaleMatrixInvalid = true;
			}
		}

		public override float ScaleOriginX
		{
			get { return _ScaleOrigin.X; }
			set
			{
				_ScaleOrigin.X = value;
				_BufferedScaleMatrixInvalid = true;
				
			}
		}

		public override float ScaleOriginY
		{
			get { return _ScaleOrigin.Y; }
			set
			{
				_ScaleOrigin.Y = value;
				_BufferedScaleMatrixInvalid = true;
				
			}
		}

		/// <summary>
		/// The corner getters read the last rebuild's corner polys 0, 2, 6 and 8; before any
		/// rebuild the list is empty and indexing throws.
		/// </summary>
		public override Vector2 TopLeft
		{
			get { return _DrawnTl; }
		}

		public override Vector2 TopRight
		{
			get { return _DrawnPolys[2].Tr.Xy; }
		}

		public override Vector2 BottomLeft
		{
			get { return _DrawnPolys[6].Bl.Xy; }
		}

		public override Vector2 BottomRight
		{
			get { return _DrawnPolys[8].Br.Xy; }
		}

		public override void Rotate(float rotation)
		{
			throw new NotSupportedException("Rotate isn't supported for a Nine-Patch");
		}

		public override float Rotation
		{
			get { throw new NotSupportedException("Rotation isn't supported for a Nine-Patch"); }
			set { throw new NotSupportedException("Rotation isn't supported for a Nine-Patch"); }
		}


			

		public override float RotationOriginX
		{
			get { throw new NotSupportedException("RotationOriginX isn't supported for a Nine-Patch"); }
			set { throw new NotSupportedException("RotationOriginX isn't supported for a Nine-Patch"); }
		}

		public override float RotationOriginY
		{
			get { throw new NotSupportedException("RotationOriginY isn't supported for a Nine-Patch"); }
			set { throw new NotSupportedException("RotationOriginY isn't supported for a Nine-Patch"); }
		}

		public override Vector2 RotationOrigin
		{
			get { throw new NotSupportedException("RotationOrigin isn't supported for a Nine-Patch"); }
			set { throw new NotSupportedException("RotationOrigin isn't supported for a Nine-Patch"); }
		}

		public override HorizontalAlignment HorizontalAlign
		{
			get { throw new NotSupportedException("HorizontalAlignment isn't supported for a Nine-Patch - use the Container's alignment"); }
			set { throw new NotSupportedException("HorizontalAlignment isn't supported for a Nine-Patch - use the Container's alignment"); }
		}

		public override VerticalAlignment VerticalAlign
		{
			get { throw new NotSupportedException("VerticalAlignment isn't supported for a Nine-Patch - use the Container's alignment"); }
			set { throw new NotSupportedException("VerticalAlignment isn't supported for a Nine-Patch - use the Container's alignment"); }
		}
		#endregion
		#region NinePatchPart Class
		/// <summary>
		/// Holds one cell of the grid: a UV rect fixed at construction plus a layout size, offset
		/// and scale that UpdateSprite refits.
		/// </summary>
		private class NinePatchPart
		{
			private readonly Rect _Uvs;
			private Vector2 _Offset;
			private Vector2 _Size;
			private Vector2 _Scale;

			public Vector2 TrUv { get { return _Uvs.TopRight(); } }
			public Vector2 BlUv { get { return _Uvs.BottomLeft(); } }
			/// <summary>
			/// Tr and Bl give the right and bottom edges that neighbouring cells are placed
			/// against.
			/// </summary>
			public Vector2 Tr { get { return _Offset + new Vector2(_Size.X, 0); } }
			public Vector2 Bl { get { return _Offset + new Vector2(0, _Size.Y); } }

			public NinePatchPart(Vector2 size, Rect uvs, Vector2 offset)
			{
				_Size = size;
				_Offset = offset;
				_Uvs = uvs;
				_Scale = Vector2.One;
			}

			public void UpdateSizeAndOffset(Vector2 offset, float width, float height)
			{
				_Size = new Vector2(width, height);
				_Offset = offset;
			}

			public void UpdateScale(Vector2 scale)
			{
				_Scale = scale;
			}

			public Poly CreatePoly(Texture tex, Colour col, Vector2 scaleOrigin)
			{
				// The scale origin is given relative to this part's own offset, so every part
				// scales around the same sprite-local point; rotation is always zero.
				Poly temp = Poly.FromComplex(new Vector3(_Offset), _Size.X, _Size.Y, 0, Vector3.Zero, _Scale, new Vector3(scaleOrigin - _Offset));
				// UV corners are converted to Vector2h, the type the poly's UV fields use.
				temp.UvTl = new Vector2h(_Uvs.TopLeft().X, _Uvs.TopLeft().Y);
				temp.UvTr = new Vector2h(_Uvs.TopRight().X, _Uvs.TopRight().Y);
				temp.UvBl = new Vector2h(_Uvs.BottomLeft().X, _Uvs.BottomLeft().Y);
				temp.UvBr = new Vector2h(_Uvs.BottomRight().X, _Uvs.BottomRight().Y);
				temp.Tex = tex;
				temp.Colour = col;
				return temp;
			}
		}
		#endregion
	}
}
