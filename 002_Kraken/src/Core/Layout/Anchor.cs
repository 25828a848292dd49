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
    /// Defines an anchor that can be used as a point of reference or to handle the layout of you screen.
    /// </summary>
    public sealed class Anchor : GameObject, IAlphable, IColourable, IRotatable, IScalable
    {
        /// <summary>
        /// Defines the various settings an anchor point can use to layout an object.
        /// </summary>
        public enum AnchorType
        {
            /// <summary>
            /// The anchor is relative to it's parent anchor point.
            /// </summary>
            RELATIVE,
            /// <summary>
            /// The anchor uses absolute pixel values from the upper left corner of the window.
            /// </summary>
            ABSOLUTE
        }

        #region Constructors

        /// <summary>
        /// Empty constructor - handles creating a GameObject with no Layout.
        /// </summary>
        public Anchor() : base(true, true)
        {
        }

        /// <summary>
        /// Internal constructor used to create the main anchor.
        /// </summary>
        /// <param name="uniqueName"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        internal Anchor(string uniqueName, float x, float y, bool isSlave) : base(uniqueName, true, true)
        {
            //Setup the anchor properties up first...
            _AnchorType = AnchorType.ABSOLUTE;
            //...coz they are used here...
            _X = x;
            _Y = y;
            _IsSlave = isSlave;
            // Slave anchors are the corner and centre anchors a container owns. They stay off the
            // root anchor's dependent list so that only the container repositions them.
            if (!_IsSlave)
            {
                LayoutIo.RootAnchor.AddDependent(this);
                _RootAnchorDependent = true;
            }
            else
            {
                _RootAnchorDependent = false;                
            }

             // The anchor is registered by name, so a duplicate name makes Dictionary.Add throw
             // before the object is usable. A non-slave anchor has already been added to the root
             // anchor at that point.
             lock (KnownAnchorList)
                KnownAnchorList.Add(Name, this);
        }

        /// <summary>
        /// Standard constructor - creates an absolutely positioned anchor in the scene.
        /// </summary>
        /// <param name="uniqueName"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public Anchor(string uniqueName, float x, float y) : base(uniqueName, true, true)
        {
            //Setup the anchor properties up first...
            _AnchorType = AnchorType.ABSOLUTE;
            //...coz they are used here...
            _X = x;
            _Y = y;
            //Now run the init.
            Init();
        }

        /// <summary>
        /// Standard constructor - creates a relatively positioned anchor in the scene.
        /// </summary>
        /// <param name="uniqueName"></param>
        /// <param name="parentAnchor"></param>
        /// <param name="xOffset"></param>
        /// <param name="yOffset"></param>
        public Anchor(string uniqueName, Anchor parentAnchor, float xOffset, float yOffset) : base(uniqueName, true, true)
        {
            //Setup the anchor properties up first...
            _AnchorType = AnchorType.RELATIVE;
            _RootAnchorDependent = false;
            // This goes through the ParentAnchor override. _RootAnchorDependent is cleared just
            // above, so the override has no root registration to undo.
            ParentAnchor = parentAnchor;
            //...coz they are used here...
            _XOffset = xOffset;
            _YOffset = yOffset;
            //Now run the init.
            Init();
        }

        /// <summary>
        /// XML based xxconstructor - creates an anchor based on the values in the XML node.
        /// </summary>
        /// <param name="node"></param>
        public Anchor(XElement node) : base(node, true, true)
        {
            // The elements can come in any order. A later "position" or "offset" element
            // overwrites an earlier one. Unknown element names are ignored.
            foreach (var xElement in node.Elements())
            {
                string currentElement = xElement.Name.ToString().ToLowerInvariant();

                switch (currentElement)
                {
                    case "position":
                        // InvariantCulture makes "1.5" parse the same on devices whose locale uses
                        // a comma as the decimal separator.
                        _X = float.Parse(GetAttribute("X", xElement, PARSEDPACKAGENAME),CultureInfo.InvariantCulture.NumberFormat);
                        _Y = float.Parse(GetAttribute("Y", xElement, PARSEDPACKAGENAME), CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "offset":
                        _XOffset = float.Parse(GetAttribute("X", xElement, PARSEDPACKAGENAME), CultureInfo.InvariantCulture.NumberFormat);
                        _YOffset = float.Parse(GetAttribute("Y", xElement, PARSEDPACKAGENAME), CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "parentanchor":
                        _RootAnchorDependent = false;
                        // The parent has to be registered already, so a parent anchor must come
                        // before its children in the layout. The indexer throws
                        // KeyNotFoundException for an unknown name.
                        lock (KnownAnchorList)
                            ParentAnchor = KnownAnchorList[xElement.Value];
                        break;
                }
            }
            // The type depends only on whether a parent anchor element was present. "position"
            // values read alongside a parent are replaced by the parent position plus the offset
            // in TriggeredUpdate.
            _AnchorType = ParentAnchor != null ? AnchorType.RELATIVE : AnchorType.ABSOLUTE;
            //Now run the init.
            Init();
        }

        /// <summary>
        /// Standard XML Constructor
        /// </summary>
        /// <param name="package"></param>
        public Anchor(ParsedPackage package) : base(package, true, true)
        {
            //Set the Anchor type ready to initialize, since this is based on the presence of a parent anchor, we can be 
            //sure we have all the parent data already.
            _AnchorType = ParentAnchor != null ? AnchorType.RELATIVE : AnchorType.ABSOLUTE;
            //Now finalize construction.
            Init();
        }

        #endregion

        #region XML importer

        /// <summary>
        /// This is the package type tag that marks a parsed node as an anchor. It is also passed to
        /// GetAttribute when reading child elements.
        /// </summary>
        internal const string PARSEDPACKAGENAME = "Anchor";

        /// <summary>
        /// Converts an XML node into a string dictionary that represents it.  This can be used in reverse or more likely
        /// sent to a construtor which takes a dictionary.
        /// </summary>
        /// <param name="node">The XML node to convert.</param>
        /// <returns></returns>
        public static ParsedPackage XMLToParsedPackage(XElement node)
        {
            ParsedPackage package = GameObject.XMLToParsedPackage(node);
            package.Type = PARSEDPACKAGENAME;
            return package;
        }
        #endregion

        /// <summary>
        /// This is a registry of every live anchor, keyed by unique name. Every access here takes a
        /// lock on it. Entries are removed only in Dispose.
        /// </summary>
        internal static Dictionary<string,Anchor> KnownAnchorList = new Dictionary<string, Anchor>();
        private readonly AnchorType _AnchorType;
        private readonly List<ILayoutUpdateable> _Dependents = new List<ILayoutUpdateable>();
        internal bool _IsSlave;
        private bool _RootAnchorDependent;

        /// <summary>
        /// This runs after the position fields and anchor type are set, because TriggeredUpdate
        /// reads them. Name registration comes first, so a duplicate name throws before any
        /// dependent link is made.
        /// </summary>
        internal void Init()
        {
            //Now add this anchor to the known list of anchors.
            lock(KnownAnchorList)   
                KnownAnchorList.Add(Name, this);

            //Add this new anchor to the root anchor dependency list, since we need to know when it's dest moves.
            if (ParentAnchor == null && LayoutIo.RootAnchor != null)
            {
                // Parentless anchors listen to the root anchor so they are told when it moves. If
                // no root anchor exists yet, the anchor is left unregistered.
                LayoutIo.RootAnchor.AddDependent(this);
                _RootAnchorDependent = true;
            }
            //Trigger the update here, because we can't guarantee that anyone else will when this anchor is created.
            TriggeredUpdate();
        }

        /// <summary>
        /// The anchors X position in real pixels on the screen.  
        /// Setting this value is only possible on ABSOLUTE anchors. Anchors of this type have a Type of ABSOLUTE.
        /// </summary>
        public override float X
        {
            get
            {
                return _X;
            }
            set
            {
                // Setting X on a relative anchor is silently ignored, because X is derived from
                // the parent plus XOffset.
                if (_AnchorType != AnchorType.ABSOLUTE) return;
                _X = value;
                UpdateDependents();
            }
        }

        /// <summary>
        /// The anchors Y position in real pixels on the screen.
        /// Setting this value is only possible on ABSOLUTE anchors. Anchors of this type have a Type of ABSOLUTE.
        /// </summary>
        public override float Y
        {
            get
            {
                return _Y;
            }
            set
            {
                if (_AnchorType != AnchorType.ABSOLUTE) return;
                _Y = value;
                UpdateDependents();
            }
        }

        /// <summary>
        ///  The X offset from the parent anchor.
        /// </summary>
        public override float XOffset
        {
            get { return _XOffset; }
            set
            {
                _XOffset = value;
                // On a relative anchor this recomputes X from the parent. On an absolute anchor, X
                // and Y are unchanged and only the dependents are refreshed.
                TriggeredUpdate();
            }
        }

        /// <summary>
        /// The Y offset from the parent anchor.
        /// </summary>
        public override float YOffset
        {
            get { return _YOffset; }
            set
            {
                _YOffset = value;
                TriggeredUpdate();
            }
        }


        /// <summary>
        /// Dispose the anchor, this should be called to ensure it is safely removed and any pointer to it, allowing the GC to clear up.
        /// Note, disposing of the anchor may cascade into other objects in the anchors dependents that have setup this anchor as a 
        /// parent anchor.  You have been warned!
        /// </summary>
        public override void Dispose()
        {
            if (_RootAnchorDependent)
            {
                LayoutIo.RootAnchor.RemoveDependent(this);
                _RootAnchorDependent = false;
            }

            // The dependents are copied first, because clearing a dependent's ParentAnchor can
            // call back RemoveDependent on this anchor and change the list mid-loop.
            foreach (var dependent in _Dependents.ToList())
                dependent.ParentAnchor = null;
            _Dependents.Clear();

            base.ParentAnchor = null;
            lock(KnownAnchorList) 
                KnownAnchorList.Remove(Name);
            base.Dispose();
        }

        public float Alpha
        {
            // Alpha, colour, rotation and scale are only pushed down to dependents. An anchor
            // stores none of them, so reading them throws.
            get { throw new NotSupportedException("Can't get alpha from an anchor!"); }
            set
            {
                //We need to fire off to all the items and use the "Alpha" property of them instead.
                foreach (var item in _Dependents.OfType<IAlphable>())
                {
                    item.Alpha = value;
                }
            }
        }
        public Colour Colour
        {
            get { throw new NotSupportedException("GetColour not supported on an anchor!"); }
            set
            {
                //We need to fire off to all the items and use the "Colour" property of them instead.
                foreach (var item in _Dependents.OfType<IColourable>())
                {
                    item.Colour = value;
                }
            }
        }

        public float Rotation
        {
            get { throw new NotSupportedException(); }
            set
            {
                // Rotation is not cached here. A dependent added later keeps its own rotation.
                foreach (IRotatable item in _Dependents.Where(t => t is IRotatable).Cast<IRotatable>())
                {
                    item.Rotation = value;
                }
            }
        }


        /// <summary>
        /// This is a relative rotation that each rotatable dependent applies to itself. It differs
        /// from the Rotation setter, which sets an absolute value.
        /// </summary>
        public void Rotate(float rotation)
        {
            foreach (var item in _Dependents.Where(t => t is IRotatable).Cast<IRotatable>())
            {
                item.Rotate(rotation);
            }
        }
        public float Scale
        {
            set
            {
                foreach (var item in _Dependents.OfType<IScalable>())
                    item.Scale = value;
            }
        }

        public float ScaleX
        {
            get { throw new NotSupportedException("Getting the scaleX not supported for an anchor"); }
            set
            {
                //We need to fire off to all the items and use the "ScaleX" property of them instead.
                foreach (var item in _Dependents.OfType<IScalable>())
                {
                    item.ScaleX = value;
                }
            }
        }

        public float ScaleY
        {
            get { throw new NotSupportedException("Getting the ScaleY not supported for an anchor"); }
            set
            {
                //We need to fire off to all the items and use the "ScaleY" property of them instead.
                foreach (var item in _Dependents.OfType<IScalable>())
                {
                    item.ScaleY = value;
                }
            }
        }

        public override Anchor ParentAnchor
        {
            get { return base.ParentAnchor; }
            set
            {
                // Reassigning the same parent returns early, so the root registration is never
                // added twice.
                if (ParentAnchor == value) return;
                if (value == null)
                {
                    // A detached anchor rejoins the root anchor's dependents so it still gets root
                    // updates. The flag stops a second registration.
                    if (LayoutIo.RootAnchor != null && !_RootAnchorDependent)
                    {
                        LayoutIo.RootAnchor.AddDependent(this);
                        _RootAnchorDependent = true;
                    }
                }
                else
                {
                    // Gaining a parent removes the root link, so the anchor is updated by one
                    // source only.
                    if (_RootAnchorDependent)
                    {
                        LayoutIo.RootAnchor.RemoveDependent(this);
                        _RootAnchorDependent = false;
                    }
                }
                base.ParentAnchor = value;
            }
        }

        public override void SetPosition(float x, float y)
        {
            switch (_AnchorType)
            {
                // A relative anchor treats the coordinates as offsets from its parent. For
                // example, with the parent at (100,50), SetPosition(10,5) puts this anchor at
                // (110,55).
                case AnchorType.RELATIVE:
                    //We need to set the offset values.
                    _XOffset = x;
                    _YOffset = y;
                    TriggeredUpdate();
                    break;
                case AnchorType.ABSOLUTE:
                    //Set the normal values.
                    _X = x;
                    _Y = y;
                    UpdateDependents();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// This is called when the parent moves. Reapplying the current offsets recomputes the
        /// absolute position from the parent's new coordinates.
        /// </summary>
        public override void LayoutPositionUpdate(Anchor anchor)
        {
            if (anchor == null) return;
            TriggeredUpdate();
        }

        public override Vector2 Position
        {
            get
            {
                switch (_AnchorType)
                {
                    case AnchorType.RELATIVE:
                        // A relative anchor reports its offset rather than its screen position.
                        // GetAbsolutePosition returns the screen position.
                        return new Vector2(XOffset, _YOffset);
                    case AnchorType.ABSOLUTE:
                        return new Vector2(X, Y);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            set { base.Position = value; }
        }

        /// <summary>
        /// Gets the absolute position of the anchor point.  Anchor points that are not absolute will result
        /// in a translation of their position at the time the property is get.
        /// </summary>
        /// <returns></returns>
        public Vector2 GetAbsolutePosition()
        {
            return new Vector2(X,Y);
        }

        /// <summary>
        /// This method is here for hard links to parents in cases when this event doesn't actually fire.
        /// </summary>
        public void TriggeredUpdate()
        {
            if (ParentAnchor != null)
            {
                // This reads the parent's cached fields directly. The parent must already have
                // been updated, which holds because each parent notifies its dependents after
                // recomputing itself.
                _X = ParentAnchor._X + _XOffset;
                _Y = ParentAnchor._Y + _YOffset;
            }
            // The update cascades depth-first through the anchor tree. Every dependent is
            // repositioned in the same call.
            UpdateDependents();
        }

        private void UpdateDependents()
        {
            foreach (ILayoutUpdateable item in _Dependents)
            {
                item.LayoutPositionUpdate(this);
            }
        }

        public void AddDependent(ILayoutUpdateable a)
        {
            _Dependents.Add(a);
        }

        public void RemoveDependent(ILayoutUpdateable a)
        {
            _Dependents.Remove(a);
        }

        public List<ILayoutUpdateable> GetDependents()
        {
            // This returns a copy, so callers can iterate it while dependents are added or
            // removed.
            return _Dependents.ToList();
        }


        public override void AddSprite(Sprite s)
        {
            throw new NotSupportedException("AddSprite is not supported for an anchor - if you want to make this anchor the parent of the sprite use the ParentAnchor property of the Sprite");
        }

        /// <summary>
        /// This collects matches recursively through nested anchors and containers. An item
        /// reachable by two paths appears once for each path.
        /// </summary>
        public List<T> GetAllDependents<T>()
        {
            List<ILayoutUpdateable> children = GetDependents();
            List<T> c = children.OfType<T>().ToList();
            // A container's dependents live on its own corner and centre anchors, so the recursion
            // passes through the container into them.
            foreach (Container container in children.OfType<Container>().ToList())
            {
                c.AddRange(container.GetAllDependents<T>());
            }
            foreach (Anchor anchor in children.OfType<Anchor>().ToList())
            {
                c.AddRange(anchor.GetAllDependents<T>());
            }
            return c;
        }

        /// <summary>
        ///  Must be done here, bizzarely the compiler will complain if we iterate through a collection during
        ///  a return value while another thread is manipulating the collection, even if the operator is on the
        ///  same thread!
        /// </summary>
        /// <param name="name"></param>
        /// <param name="exceptionIfNotFound"></param>
        /// <returns></returns>
        public static Anchor GetAnchorByName(string name, bool exceptionIfNotFound = true)
        {
            Anchor anchor = null;
            lock (KnownAnchorList)
            {
                if (KnownAnchorList.ContainsKey(name))
                    anchor = KnownAnchorList[name];
            }
            // A missing name returns null only when exceptionIfNotFound is false. Otherwise it
            // throws.
            if (anchor == null & exceptionIfNotFound)
                throw new ArgumentOutOfRangeException("name", "The specified anchor cannot be found, call to GetAnchorByName failed");
            return anchor;
        }

        public static Anchor[] GetAllKnownAnchors()
        {
            lock (KnownAnchorList)
                return KnownAnchorList.Values.ToArray();
        }

        public static string[] GetAllKnownAnchorNames()
        {
            lock (KnownAnchorList)
                return KnownAnchorList.Keys.ToArray();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
