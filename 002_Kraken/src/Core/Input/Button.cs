/*
 * A clickable on-screen button that owns up to seven sprites, one per visual state, and shows at
 * most one of them at a time. It is built either from a layout package, which XMLToParsedPackage
 * fills with short key/value tuples that the package constructor reads back, or directly from
 * sprites; both constructors register it with InputManager. Press, move, release and hover
 * callbacks update the _Pressed and Hovered flags and then call UpdateSprites. UpdateSprites picks
 * the current sprite from the state, the lit flag, the pressed flag and the hovered flag, then
 * recomputes the hitbox from that sprite. Update drives flashing by toggling _Lit once per
 * FlashInterval, and Dispose unregisters the button and disposes its sprites.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace Kraken.Core.Input
{
    /// <summary>
    /// Every sprite-changing member runs under lock(this), so layout, input and Update calls from
    /// different threads do not interleave while the sprite slots are swapped.
    /// </summary>
    public class Button : GameObject, IHoverInputListener, IAlphable, IColourable
    {
        /// <summary>
        /// Signature for OnPress and OnRelease; the handler receives the button that raised the
        /// event.
        /// </summary>
        public delegate void ButtonEvent(Button button);

        /// <summary>
        /// ON and INACTIVE force the lit flag on, OFF forces it off, and FLASHING starts lit and
        /// lets Update toggle it; INACTIVE also makes UpdateSprites ignore press and hover.
        /// </summary>
        public enum ButtonState
        {
            ON,
            FLASHING,
            OFF,
            INACTIVE
        }

        /// <summary>
        /// Each value is an index into _Sprites, and the package constructor matches tuple keys
        /// against these exact names, so a layout Type attribute must spell one of them exactly.
        /// </summary>
        public enum ButtonSprites
        {
            LIT,
            LIT_OVER,
            LIT_PRESSED,
            OFF,
            OFF_OVER,
            OFF_PRESSED,
            INACTIVE,
        }

        /// <summary>
        /// Written into the parsed package's Type so the package is recognised as a button package.
        /// </summary>
        internal const string PARSEDPACKAGENAME = "Button";
        /// <summary>
        /// One slot per ButtonSprites value; null slots are simply skipped, but slot 0 (LIT) is
        /// required by CheckSpriteValid.
        /// </summary>
        private readonly Sprite[] _Sprites = new Sprite[7];
        protected bool _Enabled = true;
        /// <summary>
        /// When set, every sprite is anchored to the container's top-left and stretched to its
        /// width and height.
        /// </summary>
        protected Container _Container = null;
        protected ButtonState _CurrentButtonState;
        protected bool _Pressed;
        protected bool _Released;
        /// <summary>
        /// Countdown to the next flash toggle; it is reset to _FlashInterval whenever the state or
        /// light is changed.
        /// </summary>
        protected TimeSpan _TimeBeforeUpdate;
        protected TimeSpan _FlashInterval = TimeSpan.FromSeconds(0.5);
        protected Sprite _CurrentSprite;
        /// <summary>
        /// World position of the hitbox's top-left corner, already shifted by the left and top
        /// margins.
        /// </summary>
        protected Vector2 _HitboxPosition = Vector2.Zero;
        /// <summary>
        /// X is the left margin, Y the top, Z the right and W the bottom, all subtracted from the
        /// scaled sprite size.
        /// </summary>
        protected Vector4 _HitboxMargin;
        protected float _ScaleX = 1.0f;
        protected float _ScaleY = 1.0f;
        /// <summary>
        /// Holds the pointer id that owns the current press, or -1 when no press is in progress.
        /// </summary>
        protected int _PressId = -1;
        /// <summary>
        /// Starts at zero in both constructors, so presses are refused for the first
        /// RELEASE_COOLDOWN seconds after creation as well as after each release.
        /// </summary>
        protected TimeSpan _TimeSinceRelease;
        protected bool _Lit;
        /// <summary>
        /// Cooldown in seconds, compared against _TimeSinceRelease.TotalSeconds.
        /// </summary>
        private const float RELEASE_COOLDOWN = 0.1f;

        /// <summary>
        /// Turning input off also clears the pressed and released flags, so a press in progress
        /// cannot complete into an OnRelease later.
        /// </summary>
        public virtual bool InputEnabled
        {
            get { return _Enabled; }
            set
            {
                _Enabled = value;
                if (!value)
                {
                    _Pressed = false;
                    _Released = false;
                }
            }
        }

        /// <summary>
        /// Sets the margin of the hitbox for the button
        /// </summary>
        public Vector4 HitboxMargin
        {
            get { return _HitboxMargin; }
            set
            {
                _HitboxMargin = value;
                if (_CurrentSprite != null)
                {
                    // The scaled width must be at least left plus right margin, and the height at
                    // least top plus bottom. For example, width 100 at ScaleX 1 with left 30 and
                    // right 80 gives 100 - 110 < 0, which throws. Margins set before any sprite
                    // exists are not checked here.
                    if(Math.Abs(_CurrentSprite.Width*_CurrentSprite.ScaleX) - (value.X+value.Z) < 0 || Math.Abs(_CurrentSprite.Height * _CurrentSprite.ScaleY) - (value.Y + value.W) < 0)
                        throw new ArgumentOutOfRangeException("value", string.Format("The given HitBoxMargin for button {0} has a margin greater than the size of the button", Name));
                    // The hitbox origin includes the left and top margins, so it must be
                    // recomputed whenever they change.
                    SetHitboxPosition(_CurrentSprite);
                }
            }
        }

        public event ButtonEvent OnPress;
        public event ButtonEvent OnRelease;

        /// <summary>
        /// Depth is pushed to every sprite; TouchPriority reads and writes this same value, so
        /// changing draw depth also changes input priority.
        /// </summary>
        public override int Z
        {
            get { return base.Z; }
            set
            {
                base.Z = value;
                foreach (var sprite in _Sprites.Where(t => t != null))
                    sprite.Z = value;
            }
        }

        /// <summary>
        /// Write-only; the clipping flag is forwarded to every sprite that exists at the time of
        /// the call.
        /// </summary>
        public virtual bool ClipperState
        {
            set { foreach (var sprite in _Sprites.Where(s => s != null)) sprite.SetClipperState(value); }
        }

        public virtual Vector4 ClipperBounds
        {
            set { foreach (var sprite in _Sprites.Where(s=>s != null)) sprite.SetClipperBounds(value); }
        }


        /// <summary>
        /// Reads from the sprite currently shown but writes to all of them, so switching states
        /// keeps the same transparency.
        /// </summary>
        public virtual float Alpha
        {
            get { return CurrentSprite.Alpha; }
            set
            {
                foreach (var sprite in _Sprites.Where(t => t != null))
                    sprite.Alpha = value;
            }
        }

        public virtual Rect HitBox
        {
            // A rectangle built from the margin-adjusted origin and size of the sprite currently
            // shown.
            get { return new Rect(_HitboxPosition.X, _HitboxPosition.Y, HitBoxWidth, HitBoxHeight); }
        }

        /// <summary>
        /// Assigning a container anchors the button and resizes every existing sprite; the value
        /// must not be null, since its anchor and size are read at once.
        /// </summary>
        public virtual Container ButtonContainer
        {
            get { return _Container; }
            set
            {
                _Container = value;
                ParentAnchor = _Container.TopLeftAnchor;
                foreach (var sprite in _Sprites.Where(t => t != null))
                    sprite.Height = _Container.Height;
                foreach (var sprite in _Sprites.Where(t => t != null))
                    sprite.Width = _Container.Width;
            }
        }

        /// <summary>
        /// Gets the height of the button
        /// </summary>
        public virtual float HitBoxHeight
        {
            // Scaled height minus top and bottom margins; Abs keeps a mirrored sprite's size
            // positive. For example, height 40 at ScaleY -2 with margins 5 and 5 gives 80 - 10 =
            // 70.
            get { return _CurrentSprite.Height*Math.Abs(_CurrentSprite.ScaleY) - (_HitboxMargin.Y + _HitboxMargin.W); }
        }


        /// <summary>
        /// Gets the width of the button
        /// </summary>
        public virtual float HitBoxWidth
        {
            // Same as the height, across the X axis, with left and right margins taken away.
            get { return _CurrentSprite.Width*Math.Abs(_CurrentSprite.ScaleX) - (_HitboxMargin.X + _HitboxMargin.Z); }
        }

        public virtual float HitBoxX
        {
            get
            {
                return _HitboxPosition.X;
            }
        }

        public virtual float HitBoxY
        {
            get
            {
                return _HitboxPosition.Y;
            }
        }

        /// <summary>
        /// Throws once disposed; otherwise it reads the shown sprite's colour, or white when none
        /// is shown, and a set tints every sprite.
        /// </summary>
        public virtual Colour Colour
        {
            get
            {
                if (_Disposed) throw new IsDisposedException();
                return _CurrentSprite?.Colour ?? Colour.White;
            }
            set
            {
                foreach (var s in _Sprites.Where(t => t != null))
                    s.Colour = value;
            }
        }

        /// <summary>
        /// Write-only; sets both axis scales on every sprite and on the stored fields, then moves
        /// the hitbox if a sprite is shown.
        /// </summary>
        public virtual float Scale
        {
            set
            {
                foreach (var sprite in _Sprites.Where(sp=>sp != null))
                    sprite.Scale = value;

                _ScaleX = value;
                _ScaleY = value;

                if (_CurrentSprite == null)
                    return;

                SetHitboxPosition(_CurrentSprite);
            }
        }

        /// <summary>
        /// Takes the smallest X and Y over the four corners of _CurrentSprite, which gives the
        /// axis-aligned top-left even when a negative scale flips the sprite, then adds the left
        /// and top margins. For example, corner minima (10, 20) with margins (5, 3) give (15, 23).
        /// </summary>
        protected virtual void SetHitboxPosition(Sprite sprite)
        {
            var f = Math.Min(_CurrentSprite.TopLeft.X, _CurrentSprite.TopRight.X);
            f = Math.Min(f, _CurrentSprite.BottomLeft.X);
            f = Math.Min(f, _CurrentSprite.BottomRight.X);

            var g = Math.Min(_CurrentSprite.TopLeft.Y, _CurrentSprite.TopRight.Y);
            g = Math.Min(_CurrentSprite.BottomLeft.Y, g);
            g = Math.Min(_CurrentSprite.BottomRight.Y, g);

            _HitboxPosition = new Vector2(f,g) + _HitboxMargin.Xy;
        }

        /// <summary>
        /// Unlike Scale, this changes only the horizontal scale and keeps _ScaleY.
        /// </summary>
        public virtual float ScaleX
        {
            get { return _ScaleX; }
            set
            {
                foreach (var sprite in _Sprites.Where(sp=>sp != null))
                    sprite.ScaleX = value;

                _ScaleX = value;

                if (_CurrentSprite == null)
                    return;

                SetHitboxPosition(_CurrentSprite);
            }
        }

        /// <summary>
        /// Vertical counterpart of ScaleX.
        /// </summary>
        public virtual float ScaleY
        {
            get { return _ScaleY; }
            set
            {
                foreach (var sprite in _Sprites.Where(sp=>sp != null))
                    sprite.ScaleY = value;

                _ScaleY = value;

                if (_CurrentSprite == null)
                    return;

                SetHitboxPosition(_CurrentSprite);
            }
        }

        /// <summary>
        /// Inherited from inputListener
        /// </summary>
        public virtual int TouchPriority
        {
            // Higher depth means higher input priority, because this reads and writes Z directly.
            get { return Z;}
            set { Z = value; }
        }

        public bool HoverEnabled { get; set; }

        /// <summary>
        /// Set by the hover callbacks below and read by UpdateSprites to choose the OVER sprites.
        /// </summary>
        public bool Hovered
        {
            get;
            protected set;
        }

        /// <summary>
        /// The pointer id that owns the current press, or -1 when none.
        /// </summary>
        public virtual int PressId
        {
            get { return _PressId; }
        }

        public virtual ButtonState State
        {
            get { return _CurrentButtonState; }
            set
            {
                // Setting the same state returns early, so it neither resets the flash phase nor
                // refreshes the sprites.
                if (value == _CurrentButtonState) return;
                _CurrentButtonState = value;
                switch (_CurrentButtonState)
                {
                    case ButtonState.ON:
                    case ButtonState.FLASHING:
                    case ButtonState.INACTIVE:
                        OverrideLightState(true);
                        break;
                    case ButtonState.OFF:
                        OverrideLightState(false);
                        break;
                }
                // Restarts the flash countdown so a new FLASHING state waits a full interval
                // before its first toggle.
                _TimeBeforeUpdate = _FlashInterval;
            }
        }

        /// <summary>
        /// Read by Update on each toggle; a change takes effect from the next toggle onward.
        /// </summary>
        public virtual TimeSpan FlashInterval
        {
            get { return _FlashInterval; }
            set { _FlashInterval = value; }
        }

        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
                // The chosen sprite takes its visibility from the base flag, so the sprites must
                // be re-evaluated after every change.
                UpdateSprites();
            }
        }

        /// <summary>
        /// Is the button currently 'lit' or 'off'
        /// </summary>
        public virtual bool Lit
        {
            // Toggled by Update while flashing and forced by OverrideLightState otherwise.
            get { return _Lit; }
        }

        public virtual bool Pressed
        {
            get { return _Pressed; }
        }

        public List<Sprite> AllButtonSprites
        {
            get
            {
                // A new list built from the array, in ButtonSprites order and including null
                // slots; changing the list does not change the button.
                return new List<Sprite>(_Sprites);
            }
        }

        /// <summary>
        /// Create button from an XmlElement
        /// </summary>
        /// <param name="node">Element to parse</param>
        /// <returns>ParsedPackage</returns>
        public static new ParsedPackage XMLToParsedPackage(XElement node)
        {
            // Starts from the GameObject parse and appends button tuples under short keys that the
            // package constructor reads back. Element names are matched case-insensitively, and
            // elements with no case here are skipped silently.
            var baseElement = GameObject.XMLToParsedPackage(node);
            var shortenValues = new List<Tuple<string, object>>();

            var keys = node.Elements();
            foreach (var element in keys)
            {
                var clampedName = element.Name.ToString().ToLowerInvariant();
                switch (clampedName)
                {
                    // The Type attribute value becomes the key and must match a ButtonSprites name
                    // exactly. A Sprite child becomes a serialized packet and a SpriteName child
                    // becomes a string, and the constructor tells them apart by type. Several
                    // children add several tuples, and the last one applied wins.
                    case "buttonsprite":
                        {
                            if (!element.Attributes().Any())
                                throw new BadLayoutXML("ButtonSprite needs a Type attribute");

                            if (!element.Elements().Any())
                                throw new BadLayoutXML("ButtonSprite needs a Sprite or a SpriteName node as an element");
                            var type = element.Attribute("Type").Value;
                            foreach (var buttonSpriteElement in element.Elements())
                            {
                                clampedName = buttonSpriteElement.Name.ToString().ToLowerInvariant();
                                switch (clampedName)
                                {
                                    case "sprite":
                                        shortenValues.Add(new Tuple<string, object>(type, Sprite.XMLToParsedPackage(buttonSpriteElement).ToPacket()));
                                        break;
                                    case "spritename":
                                        shortenValues.Add(new Tuple<string, object>(type, buttonSpriteElement.Value));
                                        break;
                                    default:
                                        throw new BadLayoutXML("Unknown tag found for ButtonSprite - " + buttonSpriteElement.Name);
                                }
                            }
                        }
                        break;
                    case "container":
                        // Stores the container's name; the constructor looks it up by name.
                        shortenValues.Add(new Tuple<string, object>("Container", element.Value));
                        break;
                    case "state":
                        // The state is parsed by name with Enum.Parse, which is case-sensitive
                        // here, and stored as a short that the constructor casts back.
                        shortenValues.Add(new Tuple<string, object>("S", (short)(ButtonState)Enum.Parse(typeof(ButtonState), element.Value)));
                        break;
                    case "flashinterval":
                        // Seconds, parsed with invariant culture so that "0.25" reads the same on
                        // every locale.
                        shortenValues.Add(new Tuple<string, object>("FInterval", double.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "enabled":
                        shortenValues.Add(new Tuple<string, object>("Enabled", bool.Parse(element.Value)));
                        break;
                    case "clipperstate":
                        shortenValues.Add(new Tuple<string, object>("ClipState", bool.Parse(element.Value)));
                        break;
                    case "clipperbounds":
                        {
                            if (!element.Attributes().Any())
                                throw new BadLayoutXML("ClipperBounds needs an X, Y, Width and Height attributes");
                            // X and Y map to the bounds' X and Y, and Width and Height to its Z
                            // and W, in the constructor.
                            shortenValues.Add(new Tuple<string, object>("ClipX", int.Parse(element.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat)));
                            shortenValues.Add(new Tuple<string, object>("ClipY", int.Parse(element.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat)));
                            shortenValues.Add(new Tuple<string, object>("ClipWidth", int.Parse(element.Attribute("Width").Value, CultureInfo.InvariantCulture.NumberFormat)));
                            shortenValues.Add(new Tuple<string, object>("ClipHeight", int.Parse(element.Attribute("Height").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        }
                        break;
                    case "hitboxmargin":
                        {
                            if (!element.Attributes().Any())
                                throw new BadLayoutXML("HitboxMargin needs a Left, Right, Top and Bottom attributes");
                            // Stored as ints, and the constructor converts them to floats with
                            // Convert.ToSingle.
                            shortenValues.Add(new Tuple<string, object>("MarginL", int.Parse(element.Attribute("Left").Value, CultureInfo.InvariantCulture.NumberFormat)));
                            shortenValues.Add(new Tuple<string, object>("MarginR", int.Parse(element.Attribute("Right").Value, CultureInfo.InvariantCulture.NumberFormat)));
                            shortenValues.Add(new Tuple<string, object>("MarginT", int.Parse(element.Attribute("Top").Value, CultureInfo.InvariantCulture.NumberFormat)));
                            shortenValues.Add(new Tuple<string, object>("MarginB", int.Parse(element.Attribute("Bottom").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        }
                        break;
                    
                }
            }

            // The Type is set last, after the base parse has filled in its own values.
            baseElement.Type = PARSEDPACKAGENAME;
            baseElement.Values.AddRange(shortenValues);
            return baseElement;
        }

        /// <summary>
        /// Create a button from this ParsedPackage
        /// </summary>
        /// <param name="package"></param>
        public Button(ParsedPackage package)
            : base(package, true, false)
        {
            // Tuples are applied in list order. Setting State here may run before any sprite
            // exists, which UpdateSprites tolerates because it only shows a non-null sprite.
            _Lit = true;
            bool clip = false;
            // With no ClipperBounds element the bounds stay (1,1,1,1), and clipping stays off
            // unless ClipState is given.
            Vector4 bounds = Vector4.One;
            Vector4 hitboxmargin = Vector4.Zero;

            foreach (var value in package.Values)
            {
                switch (value.Item1)
                {
                    case "LIT":
                    case "LIT_OVER":
                    case "LIT_PRESSED":
                    case "OFF":
                    case "OFF_OVER":
                    case "OFF_PRESSED":
                    case "INACTIVE":
                        // Converts the key name to its slot index, so "LIT_OVER" becomes slot 1.
                        var id = (int)Enum.Parse(typeof(ButtonSprites), value.Item1);
                        // A string is an asset name, loaded as a sprite at (0,0); anything else is
                        // treated as a serialized packet.
                        if (value.Item2 is string)
                            SetSprite((ButtonSprites)id, new Sprite((string)value.Item2, 0f, 0f, true));
                        else
                            SetSprite((ButtonSprites)id, new Sprite(new ParsedPackage((Sbatman.Serialize.Packet)value.Item2), false));
                        break;
                    case "Container":
                        // The named container must already exist, because its anchor is read
                        // immediately.
                        _Container = Container.GetContainerByName((string)value.Item2);
                        ParentAnchor = _Container.TopLeftAnchor;
                        break;
                    case "S":
                        State = (ButtonState)(short)value.Item2;
                        break;
                    case "FInterval":
                        FlashInterval = TimeSpan.FromSeconds((double)value.Item2);
                        break;
                    case "Enabled":
                        InputEnabled = (bool)value.Item2;
                        break;
                    case "ClipState":
                        clip = (bool)value.Item2;
                        break;
                    case "ClipX":
                        bounds.X = (int)value.Item2;
                        break;
                    case "ClipY":
                        bounds.Y = (int)value.Item2;
                        break;
                    case "ClipWidth":
                        bounds.Z = (int)value.Item2;
                        break;
                    case "ClipHeight":
                        bounds.W = (int)value.Item2;
                        break;
                    case "MarginL":
                        hitboxmargin.X = Convert.ToSingle(value.Item2, CultureInfo.InvariantCulture);
                        break;
                    case "MarginT":
                        hitboxmargin.Y = Convert.ToSingle(value.Item2, CultureInfo.InvariantCulture);
                        break;
                    case "MarginR":
                        hitboxmargin.Z = Convert.ToSingle(value.Item2, CultureInfo.InvariantCulture);
                        break;
                    case "MarginB":
                        hitboxmargin.W = Convert.ToSingle(value.Item2, CultureInfo.InvariantCulture);
                        break;
                }

            }
            // Applied after the loop so that every sprite loaded from the package receives the
            // bounds and the flag.
            ClipperBounds = bounds;
            ClipperState = clip;

            // Fails construction when the package gave no LIT sprite.
            CheckSpriteValid();
            Logger.LogDebug("Button Created using Parsed Package");
            _TimeBeforeUpdate = _FlashInterval;
            _Pressed = false;
            _TimeSinceRelease = TimeSpan.Zero;
            // Set only after the sprites are loaded, so the margin is checked against the size of
            // the sprite now shown.
            HitboxMargin = hitboxmargin;
            // Places the button and sizes its sprites to the container when it has an anchor.
            if (ParentAnchor != null)
                LayoutPositionUpdate(ParentAnchor);
            // From here the button receives input callbacks until Dispose unregisters it.
            InputManager.RegisterInputListener(this);
        }

        /// <summary>
        /// Set up all the media/other elements needed for this object
        /// </summary>
        /// <param name="z">The depth of the object</param>
        /// <param name="spriteLit">Button lit sprite</param>
        /// <param name="spriteLitPressed">Button lit pressed sprite</param>
        /// <param name="spriteOff">Button off sprite</param>
        /// <param name="spriteOffPressed">Button off pressed sprite</param>
        /// <param name="spriteInactive">Button inactive sprite</param>
        /// <param name="container"></param>
        /// <param name="uniqueName"></param>
        public Button(int z, Sprite spriteLit, Sprite spriteLitPressed = null, Sprite spriteOff = null, Sprite spriteOffPressed = null, Sprite spriteInactive = null, Container container = null, string uniqueName = null) :
            base(uniqueName, true, false)
        {
            // Only the lit sprite is required. The OVER sprites cannot be passed to this
            // constructor and must be added with SetSprite.
            if (spriteLit == null)
                throw new ArgumentNullException("spriteLit", "Button should be given a lit sprite!");

            // Z and the container are set before the sprites, because SetSprite copies Z and
            // anchors each sprite to the container at assignment time.
            Z = z;
            if (container != null)
            {
                _Container = container;
                ParentAnchor = container.TopLeftAnchor;
            }

            _Lit = true;
            // Normalise the buttons
            SetSprite(ButtonSprites.LIT, spriteLit);
            SetSprite(ButtonSprites.OFF, spriteOff);
            SetSprite(ButtonSprites.LIT_PRESSED, spriteLitPressed);
            SetSprite(ButtonSprites.OFF_PRESSED, spriteOffPressed);
            SetSprite(ButtonSprites.INACTIVE, spriteInactive);

            _TimeBeforeUpdate = _FlashInterval;
            _Pressed = false;
            _TimeSinceRelease = TimeSpan.Zero;
            InputManager.RegisterInputListener(this);
        }

        /// <summary>
        /// The while loop catches up when a frame is longer than the interval. For example, with
        /// interval 0.5 and 0.1 left, a 1.2 s frame gives -1.1, then -0.6, -0.1 and 0.4, which is
        /// three toggles. FlashInterval must be positive while FLASHING, or the countdown never
        /// returns to zero or above.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            lock (this)
            {
                _TimeBeforeUpdate -= timeSinceLastUpdate;
                // The release cooldown clock advances in every state, not only while flashing.
                _TimeSinceRelease += timeSinceLastUpdate;
                if (_CurrentButtonState == ButtonState.FLASHING)
                    while (_TimeBeforeUpdate.Ticks < 0)
                    {
                        _TimeBeforeUpdate += _FlashInterval;
                        _Lit = !_Lit;
                        UpdateSprites();
                    }
            }
        }

        public virtual void CheckSpriteValid()
        {
            // Slot 0 is ButtonSprites.LIT.
            if(_Sprites[0] == null)
                throw new BadLayoutXML("Lit sprite is null - this must be specified!");
        }

        public override void LayoutPositionUpdate(Anchor anchor)
        {
            // A null anchor is ignored. Otherwise the position is the anchor plus the object's
            // offsets, and the sprites are resized only when a container is set.
            if (anchor == null) return;
            lock (this)
            {
                SetPosition(anchor.X + XOffset, anchor.Y + YOffset);
                if (_Container == null) return;
                foreach (var sprite in _Sprites.Where(t => t != null))
                    sprite.Height = _Container.Height;
                foreach (var sprite in _Sprites.Where(t => t != null))
                    sprite.Width = _Container.Width;
            }
        }

        public override void SetPosition(float newX, float newY)
        {
            lock (this)
            {
                // Moves smaller than 0.001 on both axes are ignored, which skips moving the
                // sprites and the hitbox.
                if (Math.Abs(newX - _X) < 0.001f && Math.Abs(newY - _Y) < 0.001f) return;
                foreach (var sprite in _Sprites.Where(t => t != null))
                    sprite.SetPosition(newX, newY);
                // All sprites share the button's position; only the one shown is visible.
                base.SetPosition(newX, newY);

                if (_CurrentSprite == null)
                    return;

                // The hitbox can only be placed from a sprite that is shown.
                SetHitboxPosition(_CurrentSprite);
            }
        }

        /// <summary>
        /// Replacing a slot keeps the old sprite's alpha, removes it from the object and disposes
        /// it, so callers must not reuse a sprite they have replaced. An empty slot gives the new
        /// sprite an alpha of 1, and passing null clears the slot and re-picks the shown sprite.
        /// </summary>
        public virtual void SetSprite(ButtonSprites spriteToChange, Sprite sprite)
        {
            lock (this)
            {
                float alpha = 1.0f;
                if (_Sprites[(int) spriteToChange] != null)
                {
                    alpha = _Sprites[(int)spriteToChange].Alpha;
                    RemoveSprite(_Sprites[(int) spriteToChange]);
                    _Sprites[(int) spriteToChange].Dispose();
                }
                _Sprites[(int) spriteToChange] = sprite;
                if (sprite == null)
                {
                    UpdateSprites();
                    return;
                }
                sprite.Z = Z;
                AddSprite(sprite);
                if (_Container != null)
                {
                    // Inside a container the sprite sits at the container's top-left with zero
                    // offset and takes the container's size; otherwise it is placed at the
                    // button's current position.
                    sprite.ParentAnchor = _Container.TopLeftAnchor;

                    sprite.XOffset = 0;
                    sprite.YOffset = 0;
                    sprite.Width = _Container.Width;
                    sprite.Height = _Container.Height;
                }
                else
                {
                    sprite.X = X;
                    sprite.Y = Y;
                }
                sprite.Alpha = alpha;

                UpdateSprites();
                // Also realigns the hitbox when the lit sprite, the base fallback, changes.
                if(spriteToChange == ButtonSprites.LIT)
                    SetHitboxPosition(sprite);
            }
        }

        public virtual Sprite GetSprite(ButtonSprites spriteToChange)
        {
            // May return null for a slot that was never set.
            lock (this)
                return _Sprites[(int) spriteToChange];
        }

        /// <summary>
        /// Forces the lit flag without changing State and restarts the flash countdown, so a
        /// FLASHING button keeps toggling from this phase.
        /// </summary>
        public virtual void OverrideLightState(bool lightLit)
        {
            lock (this)
            {
                _TimeBeforeUpdate = _FlashInterval;
                _Lit = lightLit;
                UpdateSprites();
            }
        }

        /// <summary>
        /// Passes the override to every sprite, then re-picks the shown sprite so that it takes the
        /// combined visibility.
        /// </summary>
        internal override void SetInvisibleOverride(bool invisibleOverride)
        {
            base.SetInvisibleOverride(invisibleOverride);
            foreach (var sprite in _Sprites.Where(t => t != null))
                sprite.SetInvisibleOverride(invisibleOverride);

            UpdateSprites();
        }

        /// <summary>
        /// Hides every sprite, then chooses one. INACTIVE uses its own sprite or falls back to LIT
        /// with a warning. Otherwise exactly one of the four pressed/lit blocks runs, and any
        /// missing variant falls back to LIT. For example, pressed and lit with no LIT_PRESSED
        /// sprite shows LIT. When neither the variant nor LIT exists, the previous _CurrentSprite
        /// is kept.
        /// </summary>
        protected virtual void UpdateSprites()
        {
            lock (this)
            {
                if (IsDisposed()) return;
                var resetState = false;
                // A sprite is shown only when the object is neither drawn hidden nor under the
                // invisible override.
                var visibility = !_DrawHidden && !_InvisibleOverride;
                foreach (var sp in _Sprites.Where(t => t != null))
                    sp.Visible = false; // Otherwise when flashing all sprites share the same space and their transparency stacks up
                if (_CurrentButtonState == ButtonState.INACTIVE)
                {
                    if (_Sprites[(int) ButtonSprites.INACTIVE] != null) _CurrentSprite = _Sprites[(int)ButtonSprites.INACTIVE];
                    else
                    {
                        Logger.Log(Logger.LogType.WARNING, string.Format("The button {0} does not have an inactive state defined when trying to use the state", Name));
                        _CurrentSprite = _Sprites[(int) ButtonSprites.LIT];
                    }
                }
                else
                {
                    // Do Lit Pressed
                    if (_Pressed && _Lit)
                    {
                        if (_Sprites[(int)ButtonSprites.LIT_PRESSED] != null) _CurrentSprite = _Sprites[(int)ButtonSprites.LIT_PRESSED];
                        else resetState = true;
                    }

                    // Do off not pressed
                    if (!_Pressed && !_Lit)
                    {
                        // Hover only changes the look of a button that is not pressed; when off,
                        // OFF_OVER falls back to OFF and then to LIT.
                        if (Hovered)
                        {
                            if (_Sprites[(int) ButtonSprites.OFF_OVER] != null) _CurrentSprite = _Sprites[(int)ButtonSprites.OFF_OVER];
                            else if (_Sprites[(int) ButtonSprites.OFF] != null) _CurrentSprite = _Sprites[(int)ButtonSprites.OFF];
                            else resetState = true;
                        }
                        else
                        {
                            if (_Sprites[(int)ButtonSprites.OFF] != null) _CurrentSprite = _Sprites[(int)ButtonSprites.OFF];
                            else resetState = true;
                        }
                    }

                    if (_Pressed && !_Lit)
                    {
                        if (_Sprites[(int)ButtonSprites.OFF_PRESSED] != null) _CurrentSprite = _Sprites[(int)ButtonSprites.OFF_PRESSED];
                        else resetState = true;
                    }

                    if (!_Pressed && _Lit)
                    {
                        // Not hovered and lit always uses the LIT slot directly.
                        if (!Hovered)
                            _CurrentSprite = _Sprites[(int)ButtonSprites.LIT];
                        else if (_Sprites[(int) ButtonSprites.LIT_OVER] != null) _CurrentSprite = _Sprites[(int)ButtonSprites.LIT_OVER];
                        else resetState = true;
                    }

                    if (resetState && _Sprites[(int)ButtonSprites.LIT] != null) _CurrentSprite = _Sprites[(int)ButtonSprites.LIT];
                }
                // The hitbox follows the sprite shown, so pressed or hovered sprites of a
                // different size change the hit area.
                if (_CurrentSprite != null)
                {
                    _CurrentSprite.Visible = visibility;
                    SetHitboxPosition(_CurrentSprite);
                }
            }
        }

        public Sprite CurrentSprite
        {
            get { return _CurrentSprite; }
        }

        /// <summary>
        /// Moves every sprite to the button's X and Y, then realigns the hitbox from the shown
        /// sprite.
        /// </summary>
        protected override void PositionHasChanged()
        {
            foreach(var sprite in _Sprites.Where(t => t != null))
                sprite.SetPosition(X, Y);
            base.PositionHasChanged();
            if (_CurrentSprite == null)
                return;

            SetHitboxPosition(_CurrentSprite);
        }

        #region InputHandling
        /// <summary>
        /// shouldConsume is true on every path, including rejected presses. A press is refused
        /// while one is already held, during the release cooldown, while another pointer id owns
        /// it, or while input is disabled. OnPress fires before the sprite update, with Pressed
        /// already true.
        /// </summary>
        public virtual bool OnMousePress(int id, Vector2 position, out bool shouldConsume)
        {
            shouldConsume = true;
            if (_Pressed || _TimeSinceRelease.TotalSeconds < RELEASE_COOLDOWN || _PressId != -1 || !InputEnabled) return false;
            _Pressed = true;
            _PressId = id;
            OnPress?.Invoke(this);
            UpdateSprites();
            return true;
        }

        /// <summary>
        /// _Pressed follows whether the pointer is inside the hitbox, so dragging off shows the
        /// unpressed sprite and cancels OnRelease, and dragging back in restores it. The sprites
        /// refresh only when the flag flips.
        /// </summary>
        public virtual bool OnMouseMove(int id, Vector2 position)
        {
            var oldPressed = _Pressed;
            _Pressed = PerformHitTest(position);
            if(oldPressed != _Pressed) 
                UpdateSprites();
            return true;
        }

        public virtual void StartHover(Vector2 position)
        {
            Hovered = true;
            UpdateSprites();
        }

        /// <summary>
        /// Keeps the flag set without refreshing the sprites; StartHover and StopHover do the
        /// refresh.
        /// </summary>
        public virtual void OnHover(Vector2 position)
        {
            Hovered = true;
        }

        public virtual void StopHover()
        {
            Hovered = false;
            UpdateSprites();
        }

        /// <summary>
        /// OnRelease fires only when the cooldown has passed, input is enabled and the pointer is
        /// still pressed inside the hitbox. Any release that passes the cooldown and enabled check
        /// restarts the cooldown, and the press is always cleared whatever the id.
        /// </summary>
        public virtual void OnMouseRelease(int id, Vector2 position)
        {
            if (_TimeSinceRelease.TotalSeconds >= RELEASE_COOLDOWN && InputEnabled)
            {
                if (_Pressed)
                    OnRelease?.Invoke(this);
                _TimeSinceRelease = TimeSpan.Zero;
            }
            _PressId = -1;
            _Pressed = false;
            UpdateSprites();
        }

        /// <summary>
        /// Ends the press without firing OnRelease and without restarting the release cooldown.
        /// </summary>
        public virtual void CancelPress()
        {
            _Pressed = false;
            _PressId = -1;
            UpdateSprites();
        }

        /// <summary>
        /// Performs the standard button hit test (InBounds).
        /// As this may need to be overriden for user friendlyness this is a virtual method
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public virtual bool PerformHitTest(Vector2 position)
        {
            // Edges are inclusive. For example, a hitbox at (10,20) of size 100x40 accepts x from
            // 10 to 110 and y from 20 to 60, so (110,60) hits. A disabled button never hits.
            return _Enabled && position.X >= HitBoxX && position.Y >= HitBoxY && position.X <= HitBoxX + HitBoxWidth && position.Y <= HitBoxY + HitBoxHeight;

        }
        #endregion

        public override void Dispose()
        {
            lock (this)
            {
                // Unregistering first stops input callbacks during teardown; the sprite disposal
                // runs only on the first call.
                if (!IsDisposed())
                {
                    InputManager.UnRegisterInputListener(this);
                    foreach (var sprite in _Sprites.Where(s => s != null))
                    {
                        sprite.Dispose();
                    }
                    for (var i = 0; i < _Sprites.Length; i++)
                        _Sprites[i] = null;
                }
                // The anchor and container are cleared on every call, before the base disposal.
                ParentAnchor = null;
                _Container = null;
                base.Dispose();
            }
        }
    }
}
