using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Kraken.Core.Layout
{
    /// <summary>
    /// Containers are a slightly more complex layout construct than an anchor.
    /// They are rectangular in nature, and are defined by 4 anchor points, one on each corner
    /// of a rectangle.  The anchors are set out in Top Left, Top Right, Bottom Left and Bottom Right.
    /// This object doesn't carry an image currently, but can do in the future should a need become apparent.
    /// </summary>
    public sealed class Container : GameObject, IAlphable, IColourable, IScalable
    {
        #region Constructors

        /// <summary>
        /// Empty constructor - handles creating a GameObject with no Layout.
        /// </summary>
        public Container() : base(true, true)
        {
        }

        /// <summary>
        /// Creates a container at the specified X,Y position which has a width and height in pixel values.
        /// </summary>
        /// <param name="uniqueName"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public Container(string uniqueName, float x, float y, float width, float height)
            : base(uniqueName, true, true)
        {
            // Each setter calls HandlePositionChange before the anchors exist, so it relies on the
            // null-conditional calls there. The real placement happens in Init.
            X = x;
            Y = y;
            Width = width;
            Height = height;


            // The anchors must exist before Init, because Init positions them through
            // HandlePositionChange.
            CreateAnchors();
            Init();
        }

        /// <summary>
        /// Creates a container that is relative to the specified parent anchore, and which has the specified width and height 
        /// in pixel coordinates.  An additional option pair of parameters can be used to alter how the corner anchor is 
        /// aligned relative to it's parent.
        /// </summary>
        /// <param name="uniqueName"></param>
        /// <param name="parentAnchor"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="xOffset"></param>
        /// <param name="yOffset"></param>
        /// <param name="parentAnchorHAlignment"></param>
        /// <param name="parentAnchorVAlignment"></param>
        public Container(string uniqueName, Anchor parentAnchor, float width, float height, float xOffset = 0, float yOffset = 0, HAlignment parentAnchorHAlignment = HAlignment.LEFT, VAlignment parentAnchorVAlignment = VAlignment.TOP)
            : base(uniqueName, true, true)
        {
            //init first
            _XOffset = xOffset;
            _YOffset = yOffset;
            _ParentAnchorHAlignment = parentAnchorHAlignment;
            _ParentAnchorVAlignment = parentAnchorVAlignment;
            // The offsets and alignment are assigned before the parent, so the first position
            // computation already uses them.
            ParentAnchor = parentAnchor;
            //and then we can continue
            CreateAnchors();
            Init();
            //Specify the width and height
            Width = width;
            Height = height;
            HandlePositionChange();
        }

        /// <summary>
        /// Creates a container from an anchor reference 
        /// </summary>
        /// <param name="xmlReferenceName"></param>
        internal Container(string xmlReferenceName) : this(LayoutIo.GetLoadedNode(xmlReferenceName))
        {
        }

        /// <summary>
        /// Uses the specified XML node to construct the container using the XML attributes provided.
        /// </summary>
        /// <param name="node"></param>
        public Container(XElement node)
            : base(node, false, true)
        {
            // This reads the raw fields directly, so no position update runs until Init. Elements
            // can come in any order.
            foreach (XElement xElement in node.Elements())
            {
                string currentElement = xElement.Name.ToString().ToLowerInvariant();

                switch (currentElement)
                {
                    case "position":
                        _X = float.Parse(GetAttribute("X", xElement, PARSEDPACKAGENAME), CultureInfo.InvariantCulture.NumberFormat);
                        _Y = float.Parse(GetAttribute("Y", xElement, PARSEDPACKAGENAME), CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "offset":
                        _XOffset = float.Parse(GetAttribute("X", xElement, PARSEDPACKAGENAME), CultureInfo.InvariantCulture.NumberFormat);
                        _YOffset = float.Parse(GetAttribute("Y", xElement, PARSEDPACKAGENAME), CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "dimensions":
                        _Width = float.Parse(GetAttribute("X", xElement, PARSEDPACKAGENAME), CultureInfo.InvariantCulture.NumberFormat);
                        _Height = float.Parse(GetAttribute("Y", xElement, PARSEDPACKAGENAME), CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "parentanchor":
                        // An unknown parent name becomes a BadLayoutXML error naming the anchor,
                        // rather than a bare KeyNotFoundException.
                        try
                        {
                            lock (Anchor.KnownAnchorList)
                                ParentAnchor = Anchor.KnownAnchorList[xElement.Value];
                        }
                        catch
                        {
                            throw new BadLayoutXML(string.Format("The specified Anchor \"{0}\" does not exist", xElement.Value));
                        }
                        break;
                    case "verticalalignment":
                        // Enum.Parse is case-sensitive here, so the XML value must match "LEFT",
                        // "CENTER" and so on exactly.
                        VerticalAlignment = (VAlignment)Enum.Parse(typeof(VAlignment), xElement.Value);
                        break;

                    case "horizontalalignment":
                        HorizontalAlignment = (HAlignment)Enum.Parse(typeof(HAlignment), xElement.Value);
                        break;
                }
            }

            CreateAnchors();
            Init();
        }

        /// <summary>
        /// Construct a new container from the specified ParsedPackage.
        /// </summary>
        /// <param name="package"></param>
        public Container(ParsedPackage package)
            : base(package, false, true)
        {
            // The values are boxed objects. Width and Height must be boxed floats and the
            // alignments boxed ints, or the casts throw InvalidCastException.
            foreach (var item in package.Values)
            {
                switch (item.Item1)
                {
                    case ("Width"):
                        _Width = (float)item.Item2;
                        break;
                    case ("Height"):
                        _Height = (float)item.Item2;
                        break;
                    case ("VAlign"):
                        // Alignment is stored as an int in the package, which XMLToParsedPackage
                        // below produces. Its setter fires an update while the anchors are still
                        // null, which is why HandlePositionChange uses ?. calls.
                        VerticalAlignment = (VAlignment)((int)item.Item2);
                        break;
                        case ("HAlign"):
                        HorizontalAlignment = (HAlignment)((int)item.Item2);
                        break;
                }
            }

            CreateAnchors();
            Init();
        }

        #endregion

        #region XML Importer

        internal const string PARSEDPACKAGENAME = "Container";

        /// <summary>
        /// Converts an XML node into a string dictionary that represents it.  This can be used in reverse or more likely
        /// sent to a construtor which takes a dictionary.
        /// </summary>
        /// <param name="node">The XML node to convert.</param>
        /// <returns></returns>
        public static ParsedPackage XMLToParsedPackage(XElement node)
        {
            ParsedPackage package = GameObject.XMLToParsedPackage(node);

            //now convert the extra nodes we need
            List<Tuple<string,object>> additionalNodes = new List<Tuple<string, object>>();
            foreach (var xElement in node.Elements())
            {
                string currentElement = xElement.Name.ToString().ToLowerInvariant();
                switch (currentElement)
                {
                    case "dimensions":
                        // Attribute("X") returns null for a missing attribute, so .Value throws a
                        // NullReferenceException rather than a layout error.
                        additionalNodes.Add(new Tuple<string, object>("Width", float.Parse(xElement.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        additionalNodes.Add(new Tuple<string, object>("Height", float.Parse(xElement.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "verticalalignment":
                        // The enum is converted to an int here so it matches the (int) cast in the
                        // ParsedPackage constructor.
                        additionalNodes.Add(new Tuple<string, object>("VAlign",(int)(VAlignment)Enum.Parse(typeof(VAlignment),xElement.Value)));
                        break;

                    case "horizontalalignment":
                        additionalNodes.Add(new Tuple<string, object>("HAlign", (int)(HAlignment)Enum.Parse(typeof(HAlignment), xElement.Value)));
                        break;
                }
            }
            package.Type = PARSEDPACKAGENAME;
            package.Values.AddRange(additionalNodes);
            return package;
        }
        #endregion


        /// <summary>
        /// This is a registry of live containers by name. It is locked on add and lookup only. The
        /// GetAll methods and the removal in Dispose read it without the lock.
        /// </summary>
        internal static Dictionary<string, Container> KnownContainerList = new Dictionary<string, Container>();
        private const int CONTAINER_GHOST_Z_OFFSET = 10000;
        private static readonly Random _InternalRandom = new Random();
        private Anchor _BottomLeftAnchor;
        private Anchor _BottomRightAnchor;
        private Anchor _CenterAnchor;
        private float _Bottom;
        private float _Height;
        private HAlignment _ParentAnchorHAlignment = HAlignment.LEFT;
        private VAlignment _ParentAnchorVAlignment = VAlignment.TOP;
        private float _Right;
        private Vector2 _Scale = Vector2.One;
        private Anchor _TopLeftAnchor;
        private Anchor _TopRightAnchor;
        private float _Width;

        public override int Z
        {
            get { return _Z; }
            set
            {
                _Z = value;
            }
        }

        public override float X
        {
            get { return _X; }
            set
            {
                _X = value;
                // Right and Bottom are the unscaled edges. The scaled and aligned edges exist only
                // on the corner anchors.
                _Right = _X + _Width;
                HandlePositionChange();
            }
        }

        public override float Y
        {
            get { return _Y; }
            set
            {
                _Y = value;
                _Bottom = _Y + _Height;
                HandlePositionChange();
            }
        }

        public float Width
        {
            get { return _Width; }
            set
            {
                _Width = value;
                _Right = _X + _Width;
                HandlePositionChange();
            }
        }

        public float Height
        {
            get { return _Height; }
            set
            {
                _Height = value;
                _Bottom = _Y + _Height;
                HandlePositionChange();
            }
        }

        public float Bottom
        {
            get { return _Bottom; }
        }

        public float Right
        {
            get { return _Right; }
        }

        public override float XOffset
        {
            get { return _XOffset; }
            set
            {
                _XOffset = value;
                if (ParentAnchor != null)
                {
                    // This uses the parent's X property. For a relative parent anchor, X is its
                    // computed screen position.
                    _X = ParentAnchor.X + _XOffset;
                    _Y = ParentAnchor.Y + _YOffset;
                }
                HandlePositionChange();
            }
        }

        public override float YOffset
        {
            get { return _YOffset; }
            set
            {
                _YOffset = value;
                if (ParentAnchor != null)
                {
                    _X = ParentAnchor.X + _XOffset;
                    _Y = ParentAnchor.Y + _YOffset;
                }
                // This goes through TriggerPositionUpdate, which wraps the same
                // HandlePositionChange that the XOffset setter calls directly.
                TriggerPositionUpdate();
            }
        }

        public float Scale
        {
            set
            {
                _Scale.X = value;
                _Scale.Y = value;
                // Scaling grows the container right and down from its top-left corner. For
                // example, width 100 at ScaleX 1.5 moves the right corner from X+100 to X+150.
                // Alignment can then shift it.
                HandlePositionChange();
            }
        }

        public float ScaleX
        {
            get { return _Scale.X; }
            set
            {
                _Scale.X = value;
                HandlePositionChange();
            }
        }

        public float ScaleY
        {
            get { return _Scale.Y; }
            set
            {
                _Scale.Y = value;
                HandlePositionChange();
            }
        }

        /// <summary>
        /// Gets or sets the value used to position the bottom left anchor point.
        /// </summary>
        public Anchor BottomLeftAnchor
        {
            get { return _BottomLeftAnchor; }
            set { _BottomLeftAnchor = value; }
        }

        /// <summary>
        /// Gets or sets the value used to position the bottom right anchor point.
        /// </summary>
        public Anchor BottomRightAnchor
        {
            get { return _BottomRightAnchor; }
            set { _BottomRightAnchor = value; }
        }

        /// <summary>
        /// Gets or sets the value used to position the center anchor point.
        /// </summary>
        public Anchor CenterAnchor
        {
            get { return _CenterAnchor; }
            set { _CenterAnchor = value; }
        }

        /// <summary>
        /// Gets or sets the value used to position the top left anchor point.
        /// </summary>
        public Anchor TopLeftAnchor
        {
            get { return _TopLeftAnchor; }
            set { _TopLeftAnchor = value; }
        }

        /// <summary>
        /// Gets or sets the value used to position the top right anchor point.
        /// </summary>
        public Anchor TopRightAnchor
        {
            get { return _TopRightAnchor; }
            set { _TopRightAnchor = value; }
        }


        /// <summary>
        /// Disposes of the container and it's associated points.  
        /// Should be called before setting the container value to null, to ensure it is safely removed from all of the lists.
        /// </summary>
        public override void Dispose()
        {
            //Break the parent anchor link
            ParentAnchor = null;
            //remove it from the container list.
            KnownContainerList.Remove(Name);
            //and clear up the associated anchors.
            _TopLeftAnchor.Dispose();
            _TopRightAnchor.Dispose();
            _CenterAnchor.Dispose();
            _BottomLeftAnchor.Dispose();
            _BottomRightAnchor.Dispose();
            base.Dispose();
        }

        public float Alpha
        {
            get { throw new NotSupportedException("Getting the alpha not supported on a container"); }
            set
            {
                //we need to access the edges and set the alpha of them all.
                _TopLeftAnchor.Alpha = value;
                _TopRightAnchor.Alpha = value;
                _BottomLeftAnchor.Alpha = value;
                _BottomRightAnchor.Alpha = value;
                _CenterAnchor.Alpha = value;
            }
        }


        public Colour Colour
        {
            get { throw new NotSupportedException("Getting colour not supported on a container!"); }
            set
            {
                //we need to access the edges and set the Colour of them all.
                _TopLeftAnchor.Colour = value;
                _TopRightAnchor.Colour = value;
                _BottomLeftAnchor.Colour = value;
                _BottomRightAnchor.Colour = value;
                _CenterAnchor.Colour = value;
            }
        }

        public override void LayoutPositionUpdate(Anchor anchor)
        {
            TriggerPositionUpdate();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override bool IsUpdatePaused()
        {
            return false;
        }

        private void CreateAnchors()
        {
            // The names are the container name plus a suffix, so they share the anchor registry. A
            // container named "A" with suffix "TL" would clash with an anchor named "ATL" and
            // throw.
            _TopLeftAnchor = new Anchor(Name + "TL", 0, 0, true);
            _TopRightAnchor = new Anchor(Name + "TR", 0, 0, true);
            _BottomRightAnchor = new Anchor(Name + "BR", 0, 0, true);
            _BottomLeftAnchor = new Anchor(Name + "BL", 0, 0, true);
            // These are slave anchors, so they are not root dependents and move only when this
            // container repositions them.
            _CenterAnchor = new Anchor(Name + "C", 0, 0, true);

        }

        internal void Init()
        {
            //Update the edges of the container - we can assume that the x , width is set.
            _Right = X + Width;
            _Bottom = Y + Height;

            // A container with a parent is updated through that parent. It does not become a root
            // dependent here, because nothing adds it to the parent's dependents in this file.
            if (ParentAnchor != null)
            {
                HandlePositionChange();
            }
            else
            {
                //If there is no parent anchor, add to layoutIO to get the root update event.
                //Now add this new container to the layout IO dependency
                LayoutIo.RootAnchor.AddDependent(this);
            }
            //We always want to fire the position update to order all the anchors - so this method is split from the no anchor
            //part of the above function.
            HandlePositionChange();

            //Now add this container to the known list of containers.
            lock(KnownContainerList)
                KnownContainerList.Add(Name, this);
        }

        private void HandlePositionChange()
        {
            // Without a parent the null-conditional yields null, so the stored position is kept.
            _X = ParentAnchor?.X + _XOffset ?? _X;            
            _Y = ParentAnchor?.Y + _YOffset ?? Y;    

            //Update the right & bottom as well in case it's needed.
            float right = _X + _Width;
            float bottom = _Y + _Height;

            // The scaled size is used for alignment and corner placement. _Width and _Height stay
            // unscaled.
            float width = _Width * ScaleX;
            float height = _Height * ScaleY;
            //The additional width and height
            float dx = width - _Width;
            float dy = height - _Height;

            //Update right and bottom
            right += dx;
            bottom += dy;

            if (ParentAnchor != null)
            {
                //Apply any alignment defines to the position we have now created - we only need to do this if we have a parent anchor.  If
                // we have an absolute parent anchor (i.e. one drawn directly to the screen without any reference to a parent, then
                // we can only set the top left corner and assume defaults for all the anchors based on the container's width and height).
                //use the offset from the final width myHeight, the update the x,y
                switch (_ParentAnchorHAlignment)
                {
                    // Alignment says which point of the container sits on the parent position. For
                    // example, with CENTER and a scaled width of 100, the container's left edge
                    // moves 50 to the left of the parent position.
                    case HAlignment.CENTER:
                        _X -= width / 2;
                        right -= width / 2;
                        break;
                    case HAlignment.RIGHT:
                        _X -= width;
                        right -= width;
                        break;
                    case HAlignment.LEFT:
                        break;
                }
                switch (_ParentAnchorVAlignment)
                {
                    case VAlignment.TOP:
                        break;
                    case VAlignment.CENTER:
                        _Y -= height / 2;
                        bottom -= height / 2;
                        break;
                    case VAlignment.BOTTOM:
                        _Y -= height;
                        bottom -= height;
                        break;
                }
            }

            //Set the positions of the anchors.
            _TopLeftAnchor?.SetPosition(_X, _Y);
            _TopRightAnchor?.SetPosition(right, _Y);
            _BottomRightAnchor?.SetPosition(right, bottom);
            _BottomLeftAnchor?.SetPosition(_X, bottom);
            // The centre uses the scaled size, so it stays in the middle of the scaled rectangle.
            _CenterAnchor?.SetPosition(_X + width * 0.5f, _Y + height * 0.5f);
        }

        public override void AddSprite(Sprite s)
        {
            throw new NotSupportedException("AddSprite is not supported for a container - if you want to make this container the parent of the sprite use the ParentAnchor property of the Sprite");
        }

        public List<T> GetAllDependents<T>()
        {
            List<T> c = _TopLeftAnchor.GetAllDependents<T>();
            c.AddRange(_TopRightAnchor.GetAllDependents<T>());
            c.AddRange(_BottomLeftAnchor.GetAllDependents<T>());
            c.AddRange(_BottomRightAnchor.GetAllDependents<T>());
            c.AddRange(_CenterAnchor.GetAllDependents<T>());
            return c;
        }

        public void TriggerPositionUpdate()
        {
            HandlePositionChange();
        }


        #region Enumerated Types

        public enum HAlignment
        {
            LEFT,
            CENTER,
            RIGHT
        }

        public enum VAlignment
        {
            TOP,
            CENTER,
            BOTTOM
        }

        #endregion

        #region Known Object List

        public VAlignment VerticalAlignment
        {
            get { return _ParentAnchorVAlignment; }
            set
            {
                _ParentAnchorVAlignment = value;
                TriggerPositionUpdate();
            }
        }

        public HAlignment HorizontalAlignment
        {
            get { return _ParentAnchorHAlignment; }
            set
            {
                _ParentAnchorHAlignment = value;
                TriggerPositionUpdate();
            }
        }


        public static Container GetContainerByName(string name)
        {
           lock(KnownContainerList)
            return KnownContainerList.ContainsKey(name) ? KnownContainerList[name] : null;
        }

        public static Container[] GetAllKnownContainers()
        {
            return KnownContainerList.Values.ToArray();
        }

        public static string[] GetAllKnownContainerNames()
        {
            return KnownContainerList.Keys.ToArray();
        }

        #endregion

        #region position 

        /// <summary>
        /// Set the position using the default coordinate space.  In the case of an offset container, this is the offset position.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public override void SetPosition(float x, float y)
        {
            // With a parent, the coordinates are offsets from the parent anchor. Without one, they
            // are screen pixels.
            if (ParentAnchor != null)
            {
                _XOffset = x;
                _YOffset = y;
            }
            else
            {
                _X = x;
                _Y = y;
            }
            HandlePositionChange();
        }

        public override Vector2 Position
        {
            get { return GetPosition(); }
            set { base.Position = value; }
        }

        /// <summary>
        /// Gets the current position, allows you to get the absolute position too.
        /// </summary>
        /// <param name="getRelative">If set to true, this will get the offset position based on the parent anchor</param>
        /// <returns></returns>
        public Vector2 GetPosition(bool getRelative = false)
        {
            // The relative form is returned only when there is a parent and it is asked for.
            // Otherwise the screen position is returned.
            return (ParentAnchor != null && getRelative) ? new Vector2(XOffset, _YOffset) : new Vector2(X, Y);
        }

        /// <summary>
        /// Determines whether or not the specified point is inside the container
        /// </summary>
        /// <param name="pt">Screen coordinate</param>
        /// <returns></returns>
        public bool Intersect(Vector2 pt)
        {
            // The right and bottom edges are excluded, so adjacent containers don't both claim a
            // border pixel. This test uses the unscaled size, so it ignores ScaleX, ScaleY and
            // alignment.
            return (pt.X >= X && pt.X < X + Width && pt.Y >= Y && pt.Y < Y + Height);
        }

        /// <summary>
        /// Gets the bounds of the container as the x,y,width and height in a vector4
        /// </summary>
        public Vector4 Bounds {get { return new Vector4(X,Y,Width,Height); }}

        #endregion
    }
}
