/*
 * Shows a block of text that scrolls vertically inside a fixed rectangle. The text is clipped to
 * that rectangle and dragged with the mouse. The text is anchored to a private copy of a layout
 * container. Mouse press, move and release handlers set a target Y. Each Update eases the copy
 * toward that target, and once the button is up it either glides on or snaps back when the text is
 * pulled past an edge. GenerateQuads wraps the string to the rectangle's width, builds one row of
 * glyph quads per line, and positions them. Construction hooks three input events, and Dispose
 * unhooks them and disposes the moving container.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using OpenTK;
using TimeSpan = System.TimeSpan;

namespace Kraken.Core.Graphics.Sprites
{
    /// <summary>
    /// A text printer whose anchor moves with a scrolling container, while clipping, hit testing
    /// and wrap width stay on the original container's rectangle.
    /// </summary>
    public class TextArea : TextPrinter
    {
        /// <summary>
        /// Type tag that XMLToParsedPackage writes into the package.
        /// </summary>
        internal const string PARSEDPACKAGENAME = "TextArea";
        /// <summary>
        /// How far the pointer must move vertically from its press point before the press counts as
        /// a drag; smaller moves leave _MouseMoved false.
        /// </summary>
        private const float MOUSE_MOVE_MARGIN = 10.0f;
        /// <summary>
        /// After release, this fraction of each frame's scroll step is added to the target, so the
        /// motion decays; a step of 4 adds 3.
        /// </summary>
        private const float GLIDE_SPEED = 0.75f;

        private readonly float _BottomPadding;
        /// <summary>
        /// The fixed viewport rectangle, which is never moved; the press test, the clipper,
        /// wrapping and both bounce limits read it.
        /// </summary>
        private readonly Layout.Container _OriginalContainer;
        /// <summary>
        /// True while the target has been snapped to an edge, which suppresses the glide.
        /// </summary>
        private bool _IsBouncing;
        private bool _MouseIsDown;
        private bool _MouseMoved;

        /// <summary>
        /// Not the raw previous pointer: after a press this is the Y that Update has eased toward
        /// the target, so the target minus this value is the scroll still to do.
        /// </summary>
        private Vector2 _PreviousMousePosition;

        private Vector2 _TargetMousePosition;

        /// <summary>
        /// Copy of the viewport whose top-left anchor is this printer's ParentAnchor; Update shifts
        /// its Y to scroll the text.
        /// </summary>
        private Layout.Container _TextContainer;

        /// <summary>
        /// Fraction of the remaining distance covered per Update; 0.1 with 50 remaining moves 5.
        /// </summary>
        private readonly float _ListMovementSpeed = 0.1f;

        public TextArea(int zValue, Layout.Container textContainer, string fontPackageName, string anchorPrefix, float movementSpeed = 0.1f, float bottomPadding = 0.0f) : base(zValue, fontPackageName)
        {
            _OriginalContainer = textContainer;
            // The moving container starts exactly on the viewport, and its name is built from the
            // prefix.
            _TextContainer = new Layout.Container(anchorPrefix + "MovingContainer", textContainer.X, textContainer.Y,
                textContainer.Width, textContainer.Height);
            ParentAnchor = _TextContainer.TopLeftAnchor;

            _ListMovementSpeed = movementSpeed;

            // Float bounds are truncated to int for the clipper.
            SetClipperBounds((int) textContainer.X, (int) textContainer.Y, (int) textContainer.Width, (int) textContainer.Height);
            SetClipperState(true);

            _MouseIsDown = false;

            _BottomPadding = bottomPadding;

            // Dispose unhooks these same three handlers.
            EventsService.HookEvent(Events.Defined.Input.MousePressed, OnMousePressed);
            EventsService.HookEvent(Events.Defined.Input.MouseMoved, OnMouseMoved);
            EventsService.HookEvent(Events.Defined.Input.MouseReleased, OnMouseReleased);

            UpdateResume();
        }

        /// <summary>
        /// Builds the area from a package made by XMLToParsedPackage. Without MSpeed the field
        /// initializer's 0.1 is kept; without BPadding the padding is 0.
        /// </summary>
        public TextArea(ParsedPackage package) : base(package, true)
        {
            string anchorPrefix = string.Empty;
            // Keys not listed are ignored, and a repeated key overwrites the earlier value.
            foreach (Tuple<string, object> value in package.Values)
            {
                switch (value.Item1)
                {
                    case "Container":
                        _OriginalContainer = Layout.Container.GetContainerByName((string) value.Item2);
                        break;
                    case "MSpeed":
                        // The unboxing cast needs a boxed float, which is what XMLToParsedPackage
                        // stores.
                        _ListMovementSpeed = (float) value.Item2;
                        break;
                    case "BPadding":
                        _BottomPadding = (float) value.Item2;
                        break;
                    case "APrefix":
                        anchorPrefix = (string) value.Item2;
                        break;
                }
            }

            // A missing or unresolved container name ends construction here.
            if (_OriginalContainer == null)
            {
                throw new InvalidOperationException("A TextContainer must be specified!");
            }

            if (anchorPrefix == string.Empty)
            {
                throw new InvalidOperationException("A unique AnchorPrefix must be specified!");
            }

            _TextContainer = new Layout.Container(anchorPrefix + "MovingContainer", _OriginalContainer.X, _OriginalContainer.Y,
                _OriginalContainer.Width, _OriginalContainer.Height);
            ParentAnchor = _TextContainer.TopLeftAnchor;

            SetClipperBounds((int) _OriginalContainer.X, (int) _OriginalContainer.Y, (int) _OriginalContainer.Width, (int) _OriginalContainer.Height);
            SetClipperState(true);

            _MouseIsDown = false;

            EventsService.HookEvent(Events.Defined.Input.MousePressed, OnMousePressed);
            EventsService.HookEvent(Events.Defined.Input.MouseMoved, OnMouseMoved);
            EventsService.HookEvent(Events.Defined.Input.MouseReleased, OnMouseReleased);

            UpdateResume();
        }

        /// <summary>
        /// Extends the base printer's package with the area's own settings. Element names are
        /// matched case-insensitively. Numbers are parsed with the invariant culture, so "0.5"
        /// reads the same in any locale, and malformed text throws from float.Parse.
        /// </summary>
        public static ParsedPackage XMLToParsedPackage(XElement node)
        {
            ParsedPackage package = TextPrinter.XMLToParsedPackage(node);
            List<Tuple<string, object>> valuesMixin = new List<Tuple<string, object>>();

            foreach (XElement element in node.Elements())
            {
                switch (element.Name.ToString().ToLowerInvariant())
                {
                    case "textcontainer":
                        valuesMixin.Add(new Tuple<string, object>("Container",
                            element.Value));
                        break;
                    case "movementspeed":
                        valuesMixin.Add(new Tuple<string, object>("MSpeed",
                            float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "bottompadding":
                        valuesMixin.Add(new Tuple<string, object>("BPadding",
                            float.Parse(element.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "anchorprefix":
                        valuesMixin.Add(new Tuple<string, object>("APrefix",
                            element.Value));
                        break;
                }
            }

            package.Type = PARSEDPACKAGENAME;
            package.Values.AddRange(valuesMixin);
            return package;
        }

        /// <summary>
        /// The event data is an object array holding boxed floats X then Y. The drag flag is reset
        /// on every press, even one outside the area.
        /// </summary>
        public void OnMousePressed(object data)
        {
            float posX = (float) ((object[]) data)[0];
            float posY = (float) ((object[]) data)[1];
            _MouseMoved = false;
            
            
            // Check if touch is inside textarea.
            if (posX > _OriginalContainer.X
                && posX < _OriginalContainer.X + _OriginalContainer.Width
                && posY > _OriginalContainer.Y
                && posY < _OriginalContainer.Y + _OriginalContainer.Height)
            {

                // The comparisons are strict, so a press exactly on an edge does not start a drag.
                _MouseIsDown = true;
                _IsBouncing = false;
                // Making both points equal zeroes the remaining distance, which stops any glide or
                // bounce at once.
                _PreviousMousePosition = _TargetMousePosition = new Vector2(posX, posY);
                
            }
        }

        /// <summary>
        /// Until the drag threshold is crossed the target equals the press point, so Update moves
        /// nothing and yMoved is measured from the press Y. With a press at 100, a move to 108 is
        /// ignored and a move to 112 starts the drag.
        /// </summary>
        public void OnMouseMoved(object data)
        {
            if (_MouseIsDown)
            {
                float posX = (float) ((object[]) data)[0];
                float posY = (float) ((object[]) data)[1];

                float yMoved = posY - _PreviousMousePosition.Y;
                if (!_MouseMoved)
                {
                    if (yMoved > MOUSE_MOVE_MARGIN ||
                        yMoved < -MOUSE_MOVE_MARGIN)
                    {
                        _MouseMoved = true;
                    }
                }

                // Once dragging, every move retargets. Only Y is used by Update.
                if (_MouseMoved)
                {
                    _TargetMousePosition = new Vector2(posX, posY);
                }
            }
        }

        /// <summary>
        /// Reports whether the last press became a drag; it stays true after release until the next
        /// press.
        /// </summary>
        public bool IsMoving()
        {
            return _MouseMoved;
        }

        /// <summary>
        /// Only the button state is cleared; the target is left as is, so Update keeps easing
        /// toward it.
        /// </summary>
        public void OnMouseReleased(object data)
        {
            _MouseIsDown = false;
        }

        /// <summary>
        /// Each call moves the container by the same step as the eased Y. With target 200, eased
        /// 100 and speed 0.1, the step is 10: eased becomes 110 and the container moves down 10.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // == UPDATE POSITION ==
            float distanceToTarget = _TargetMousePosition.Y - _PreviousMousePosition.Y;
            distanceToTarget *= _ListMovementSpeed;
            _PreviousMousePosition.Y += distanceToTarget;
            float targetYPos = _TextContainer.Y + distanceToTarget;
            _TextContainer.SetPosition(_TextContainer.X, targetYPos);

            //Bounce back
            if (!_MouseIsDown)
            {
                //Top of textArea below view
                float direction = _TargetMousePosition.Y - _PreviousMousePosition.Y;
                // The top was pulled below the viewport and is still heading down. Rebasing the
                // eased Y onto the container's Y makes the remaining distance equal to original Y
                // minus container Y. With a container at 130 and an original at 100, the distance
                // is -30, and it is eased back up.
                if (_TextContainer.Y > _OriginalContainer.Y && direction > 0)
                {
                    _PreviousMousePosition.Y = _TextContainer.Y;
                    _TargetMousePosition.Y = _OriginalContainer.Y;
                    _IsBouncing = true;

                    //Bottom of textArea above view
                }
                else if (_TextContainer.Y + _PrinterHeight <
                         _OriginalContainer.Y + _OriginalContainer.Height && direction < 0)
                {
                    _PreviousMousePosition.Y = _TextContainer.Y;
                    // Text plus padding at least as tall as the viewport is pinned so that its
                    // bottom plus padding meets the viewport bottom. For viewport Y 0, height 300,
                    // text 500 and padding 20, the target is -220. Shorter text targets the top
                    // instead, and the glide below is not suppressed.
                    if (_PrinterHeight + _BottomPadding >= _OriginalContainer.Height)
                    {
                        _TargetMousePosition.Y = _OriginalContainer.Y - ((_PrinterHeight + _BottomPadding) - _OriginalContainer.Height);
                        _IsBouncing = true;
                    }
                    else
                    {
                        _TargetMousePosition.Y = _OriginalContainer.Y;
                        _IsBouncing = false;
                    }
                }

                //Glide
                if (!_IsBouncing)
                {
                    _TargetMousePosition.Y += distanceToTarget * GLIDE_SPEED;
                }
            }
        }

        /// <summary>
        /// Runs only while the buffered matrix is flagged invalid, and clears the flag at the end.
        /// </summary>
        protected override void GenerateQuads()
        {
            if (!_BufferedTranslateMatrixInvalid)
            {
                return;
            }

            // If string is empty, dont generate any polys.
            if (_InternalString.Length == 0)
            {
                OriginalPolyStore = null;
                DrawnPolyStore = null;
                return;
            }

            // Layout is rebuilt only when the string changed; otherwise the stored rows are just
            // repositioned.
            if (_StringChanged)
            {
                _PrinterWidth = 0;
                _PrinterHeight = 0;

                float largestCharInCurrentRow = 0;
                float width = 0;
                float height = 0;
                Vector2 scaleVar = _Scale;

                // Explicit newlines split the text first; WrapText is then given the list and the
                // viewport width before the loop reads it.
                List<string> stringList = _InternalString.Split('\n').ToList();
                WrapText(stringList, _OriginalContainer.Width);
                OriginalPolyStore = new List<TextLine>();
                foreach (string str in stringList)
                {
                    TextLine line = new TextLine();
                    List<Poly> polyStoreLine = new List<Poly>();
                    // width is the pen's x within the row; height is the top of the row, summed
                    // over all rows.
                    for (int i = 0; i != str.Length; i++)
                    {
                        Texture tex;
                        // The map is indexed by char code, so anything above 255 is drawn as '?'.
                        char ch = str[i] > 255 ? '?' : str[i];
                        // With no texture for a capital, the slot 32 higher is used, so 'A' (65)
                        // becomes 'a' (97). With a null map the texture is null and the character
                        // is skipped.
                        if (_CharacterTextureMap?[ch] == null && (ch >= 'A' && ch <= 'Z'))
                        {
                            // lowercase for capitals
                            tex = _CharacterTextureMap?[ch + 32];
                        }
                        else
                        {
                            tex = _CharacterTextureMap?[ch];
                        }

                        if (tex != null)
                        {
                            // A character without a texture adds neither a quad nor any width.
                            Poly p = Poly.FromSimple(new Vector3(width, height, 1), tex.Width, tex.Height);
                            p.UvTl = new Vector2h(tex.SourceTlUvX, tex.SourceTlUvY);
                            p.UvTr = new Vector2h(tex.SourceTrUvX, tex.SourceTrUvY);
                            p.UvBl = new Vector2h(tex.SourceBlUvX, tex.SourceBlUvY);
                            p.UvBr = new Vector2h(tex.SourceBrUvX, tex.SourceBrUvY);
                            p.Tex = tex;
                            polyStoreLine.Add(p);

                            if (tex.Height > largestCharInCurrentRow)
                            {
                                largestCharInCurrentRow = tex.Height;
                            }

                            width += tex.Width;
                            // Scaled spacing goes between characters but not after the last.
                            if (i < str.Length - 1)
                            {
                                width += _HorizontalSpacing * scaleVar.X;
                            }
                        }
                    }
                    line.PolyStore = polyStoreLine;
                    line.LineWidth = width;
                    // An empty row advances by the height of the first texture in the map. A
                    // non-empty row with no drawable characters adds nothing.
                    if (str.Length > 0)
                    {
                        height += largestCharInCurrentRow;
                    }
                    else if (_CharacterTextureMap != null)
                    {
                        if (_CharacterTextureMap.Any(t => t != null))
                        {
                            height += _CharacterTextureMap.First(t => t != null).Height;
                        }
                    }

                    // The printer width is the widest row. The height is the running total scaled
                    // by Y, and since the total only grows it ends as the last row's total.
                    if (_PrinterWidth < width)
                    {
                        _PrinterWidth = width;
                    }
                    if (_PrinterHeight < height * scaleVar.Y)
                    {
                        _PrinterHeight = height * scaleVar.Y;
                    }
                    width = 0;
                    largestCharInCurrentRow = 0;

                    OriginalPolyStore.Add(line);

                }
                _StringChanged = false;
            }
            // Positioning works on deep copies, so the laid-out rows stay unchanged and can be
            // reused when only the position changes.
            DrawnPolyStore = OriginalPolyStore.Select(a => a.DeepCopy()).ToList();

            // Create origin vectors
            Vector2 scaleOrigin = new Vector2(_PrinterWidth * _ScaleOriginXPercent, _PrinterHeight * _ScaleOriginYPercent);
            Vector2 rotationOrigin = new Vector2(_PrinterWidth * _RotationOriginXPercent, _PrinterHeight * RotationOriginY);

            // Generate matrix
            Matrix4 translateMatrix = Matrix4.Identity;
            // The rotation and scale steps are added only when they differ from identity, each
            // pivoting about its origin.
            if (Math.Abs(Rotation) > 0.00001f)
            {
                translateMatrix = translateMatrix * Matrix4.CreateTranslation(-new Vector3(rotationOrigin)) * Matrix4.CreateRotationZ(Rotation) * Matrix4.CreateTranslation(new Vector3(rotationOrigin));
            }
            if (Math.Abs(ScaleX - 1) > 0.00001f || Math.Abs(ScaleY - 1) > 0.00001f)
            {
                translateMatrix = translateMatrix * Matrix4.CreateTranslation(-new Vector3(scaleOrigin)) * Matrix4.CreateScale(ScaleX, ScaleY, 1.0f) * Matrix4.CreateTranslation(new Vector3(scaleOrigin));
            }

            // For rect
            float leftBound = float.MaxValue;
            float topBound = float.MaxValue;
            float rightBound = float.MinValue;
            float botBound = float.MinValue;
            foreach (TextLine textLine in DrawnPolyStore)
            {
                // Horizontal and vertical alignment place the whole block around X and Y.
                // TextAlign then shifts each row within the block width: a 200-wide block with a
                // 120-wide row moves CENTER by 40 and RIGHT by 80.
                var finalPosX = X;
                var finalPosY = Y;
                var finalWidth = textLine.LineWidth;
                switch (HorizontalAlign)
                {
                    case HorizontalAlignment.LEFT:
                        break;
                    case HorizontalAlignment.CENTER:
                        finalPosX -= _PrinterWidth/2;
                        break;
                    case HorizontalAlignment.RIGHT:
                        finalPosX -= _PrinterWidth;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                switch (VerticalAlign)
                {
                    case VerticalAlignment.TOP:
                        break;
                    case VerticalAlignment.CENTER:
                        finalPosY -= _PrinterHeight/2;
                        break;
                    case VerticalAlignment.BOTTOM:
                        finalPosY -= _PrinterHeight;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                switch (TextAlign)
                {
                    case TextAlignment.LEFT:
                        break;
                    case TextAlignment.CENTER:
                        finalPosX += (_PrinterWidth - finalWidth)/2;
                        break;
                    case TextAlignment.RIGHT:
                        finalPosX += _PrinterWidth - finalWidth;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                for (int i = 0; i < textLine.PolyStore.Count; i++)
                {
                    Poly p = textLine.PolyStore[i];
                    // The moved quad is stored back, so the list holds it even if Poly is a value
                    // type.
                    p.UpdatePosition(new Vector3(finalPosX, finalPosY, 1), translateMatrix);
                    textLine.PolyStore[i] = p;
 
                    // For rect
                    leftBound = Math.Min(leftBound, p.Tl.X);
                    leftBound = Math.Min(leftBound, p.Br.X);
                    topBound = Math.Min(topBound, p.Tl.Y);
                    topBound = Math.Min(topBound, p.Br.Y);
                    rightBound = Math.Max(rightBound, p.Tr.X);
                    rightBound = Math.Max(rightBound, p.Bl.X);
                    botBound = Math.Max(botBound, p.Tr.Y);
                    botBound = Math.Max(botBound, p.Bl.Y);
                }
            }

            // Screen-space bounds of every drawn quad.
            _DrawnBounds = new Rect(leftBound, topBound, rightBound - leftBound, botBound - topBound);

            _BufferedTranslateMatrixInvalid = false;
        }

        /// <summary>
        /// The base is released first, then the moving container, then the three input handlers.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            _TextContainer.Dispose();
            _TextContainer = null;
            EventsService.UnHookEvent(Events.Defined.Input.MousePressed, OnMousePressed);
            EventsService.UnHookEvent(Events.Defined.Input.MouseMoved, OnMouseMoved);
            EventsService.UnHookEvent(Events.Defined.Input.MouseReleased, OnMouseReleased);
        }
    }

    /// <summary>
    /// One laid-out row: its width before alignment and its glyph quads.
    /// </summary>
    public class TextLine
    {
        public float LineWidth;
        internal List<Sprite.Poly> PolyStore;

        /// <summary>
        /// Copies each quad through its own DeepCopy, so a copy can be repositioned without
        /// touching the source row.
        /// </summary>
        public TextLine DeepCopy()
        {
            return new TextLine()
            {
                LineWidth = LineWidth,
                PolyStore = PolyStore.Select(s => s.DeepCopy()).ToList()
            };
        }
    }
}
