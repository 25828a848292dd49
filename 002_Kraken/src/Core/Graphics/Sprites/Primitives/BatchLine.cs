/*
 * Builds a polyline sprite whose segments are thick quads, all sent to the vertex buffer together
 * with the white-pixel texture and one colour. Points come from a sequence passed to the first
 * constructor, or from a layout XML element that XMLToParsedPackage turns into the parsed package
 * read by the second constructor. The transform setters store their values and set
 * _BufferedTranslateMatrixInvalid. UpdatePositions rebuilds the LinePart list when Width, Height
 * or QuadValue is read: it lays out each segment relative to the first point, mitres neighbouring
 * quads with GetIntersectionPoint, then applies scale, rotation and X/Y. The AppendToVBO methods
 * write four vertices per LinePart, and CalculateBounds' box drives culling.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement.Exceptions;
using OpenTK;

namespace Kraken.Core.Graphics.Sprites.Primitives
{
    /// <summary>
    /// Holds one segment: the two source points it joins and the four corners of its quad. LinePart
    /// is a class, so the joint code can edit a part already stored in the list through a local
    /// variable, and the edit shows up in _DrawnPositions.
    /// </summary>
    public class LinePart
    {
        /// <summary>
        /// Raw points from the point list, before any transform; they are used only to work out
        /// joint angles and are never drawn.
        /// </summary>
        public Vector2 StartPosition;
        public Vector2 EndPosition;

        /// <summary>
        /// Corners start as a rotated rectangle, are then moved to mitre intersections, and are
        /// finally put through scale, rotation and translation. Only X and Y reach the vertex
        /// buffer.
        /// </summary>
        public Vector3 TopLeft;
        public Vector3 TopRight;
        public Vector3 BottomLeft;
        public Vector3 BottomRight;
    }

    /// <summary>
    /// A line that is rendered in one draw call as opposed to a Line which does a draw call for each part.
    /// This line also supports sprite parameters such as rotation and scaling which normal lines don't.
    /// The only caveat to this line is that colour rendering is not supported, thus it's always the given colour.
    /// </summary>
    public class BatchLine : Sprite
    {
        /// <summary>
        /// Type tag that XMLToParsedPackage writes into the parsed package.
        /// </summary>
        internal const string PARSEDPACKAGENAME = "BatchLine";
        /// <summary>
        /// The thickness of the line
        /// </summary>
        private float _LineThickness = 10;

        /// <summary>
        /// Half of the thickness of the line
        /// </summary>
        private float _HalfLineThickness = 5;

        /// <summary>
        /// The width of the line's bounds
        /// </summary>
        private float _LineWidth;

        /// <summary>
        /// The height of the line's bounds
        /// </summary>
        private float _LineHeight;

        /// <summary>
        /// The top left corner of the line's bounds
        /// </summary>
        private Vector2 _TopLeft;

        /// <summary>
        /// The bottom right corner of the line's bounds
        /// </summary>
        private Vector2 _BottomRight;

        /// <summary>
        /// The original positions of the vectors when the line was created
        /// By having a copy of the original positions we can transform the line from these points
        /// </summary>
        protected List<Vector2> _OriginalPositions;

        /// <summary>
        /// The positions of all the transformed lines
        /// </summary>
        protected List<LinePart> _DrawnPositions;

        /// <summary>
        /// Constructor for the BatchLine
        /// </summary>
        /// <param name="z">The z value to be rendered</param>
        /// <param name="lines">The sequence of points that the line will connect</param>
        /// <param name="colour">The colour of the transparency</param>
        /// <param name="lineThickness">The thickness of the line</param>
        public BatchLine(int z, IEnumerable<Vector2> lines, Colour colour, float lineThickness = 10)
        {
            Z = z;

            // Goes through the property so the cached half thickness is set together with the
            // thickness.
            LineThickness = lineThickness;

            //Set the default bounds
            Colour = colour;
            // First() throws on an empty sequence. X and Y start at the first point because
            // UpdatePositions builds geometry relative to that point and adds X and Y last, so the
            // line appears at the points it was given.
            Position = lines.First();

            //Use the whitepixel texture to render the line
            BaseQuad.Tex = TextureManager.GetTexture("System/WhitePixel", true);

            // ToList makes a separate list, so later changes to the caller's sequence do not move
            // the line.
            _OriginalPositions = lines.ToList();
            _DrawnPositions = new List<LinePart>();

            _BufferedTranslateMatrixInvalid = true;
            // Builds the geometry now, so the bounds and the part count are valid before the first
            // draw or cull.
            UpdatePositions();

            UpdatePause();
        }

        /// <summary>
        /// Constructor for the BatchLine from parsed xml
        /// </summary>
        /// <param name="package">The package</param>
        public BatchLine(ParsedPackage package) : base(package, false)
        {
            //Use the whitepixel texture to render the line
            BaseQuad.Tex = TextureManager.GetWhitePixel();
            // Each stays null if the package lacks its key, which the check below turns into a
            // layout error.
            List<float> xParts = null, yParts = null;

            // Keys are the ones XMLToParsedPackage writes and other keys are ignored. The casts
            // rely on the value types it stores: a float for the thickness and List<float> for the
            // coordinates.
            foreach (Tuple<string, object> t in package.Values)
            {
                switch (t.Item1)
                {
                    case "LThickness":
                        LineThickness = (float) t.Item2;
                        break;
                    case "xParts":
                        xParts = (List<float>) t.Item2;
                        break;
                    case "yParts":
                        yParts = (List<float>) t.Item2;
                        break;
                }
            }

            if (xParts == null || yParts == null)
            {
                // Raised before any geometry is built, so no half-constructed parts exist.
                throw new BadLayoutXML("LinePoints need to be defined for the BatchLine");
            }

            // Pairs the coordinates into points. After that, a Position of exactly (0,0) left by
            // the base constructor counts as unset and is replaced by the first point, as in the
            // other constructor.
            var vecs = new List<Vector2>();
            // Uses xParts' count to index yParts; XMLToParsedPackage fills both lists point by
            // point, so their lengths match.
            for (int i = 0; i < xParts.Count; i++)
            {
                vecs.Add(new Vector2(xParts[i], yParts[i]));
            }

            //Set the default bounds
            if (Position == Vector2.Zero)
                Position = vecs.First();

            _OriginalPositions = vecs;
            _DrawnPositions = new List<LinePart>();

            _BufferedTranslateMatrixInvalid = true;
            // Same initial rebuild as the other constructor, so bounds exist before culling.
            UpdatePositions();

            UpdatePause();
        }

        /// <summary>
        /// Converts the node into a parsed package
        /// <para>WARNING: This is meant for internal use, and thus may throw exceptions that aren't Kraken exceptions</para>
        /// </summary>
        /// <param name="node">The node to convert</param>
        /// <returns>A ParsedPackage containing the required values</returns>
        public static ParsedPackage XMLToParsedPackage(XElement node)
        {
            // Starts from the base sprite's parsed values and appends the line values under the
            // keys the second constructor reads.
            var package = Sprite.XMLToParsedPackage(node);
            var values = new List<Tuple<string, object>>();
            var xTrans = new List<float>();
            var yTrans = new List<float>();

            foreach (XElement innerNode in node.Elements())
            {
                // Lowercased, so LinePoints and LineThickness match in any letter case. The X and
                // Y attribute names below are looked up exactly as written.
                string name = innerNode.Name.ToString().ToLowerInvariant();

                switch (name)
                {
                    case "linepoints":
                        if (!innerNode.Elements().Any())
                        {
                            throw new BadLayoutXML("LinePoints needs to have points defined as child elements!");
                        }

                        // Two points are the minimum because each quad joins two neighbouring
                        // points; n points give n − 1 parts.
                        if (innerNode.Elements().Count() < 2)
                        {
                            throw new BadLayoutXML("There needs to be at least 2 points defined!");
                        }

                        foreach (XElement point in innerNode.Elements())
                        {
                            // Only the number of attributes is checked. If two attributes are
                            // present but not named X and Y, Attribute returns null and reading
                            // Value throws one of the non-Kraken exceptions the summary warns
                            // about.
                            if (point.Attributes().Count() != 2)
                            {
                                throw new BadLayoutXML("Each point should have an X and Y attribute");
                            }

                            // Invariant culture, so "1.5" parses the same under any machine
                            // locale; malformed text throws FormatException.
                            xTrans.Add(
                                float.Parse(
                                    point.Attribute("X")
                                    .Value,
                                    NumberFormatInfo.InvariantInfo));
                            yTrans.Add(
                                float.Parse(
                                    point.Attribute("Y")
                                    .Value,
                                    NumberFormatInfo.InvariantInfo));
                        }

                        break;
                    case "linethickness":
                        // Stored as a boxed float so the constructor's (float) cast unboxes it.
                        values.Add(new Tuple<string, object>("LThickness", float.Parse(innerNode.Value, NumberFormatInfo.InvariantInfo)));
                        break;
                }
            }

            // Both lists are always added. Without a LinePoints element they are empty rather than
            // null, and the constructor then receives no points.
            values.Add(new Tuple<string, object>("xParts", xTrans));
            values.Add(new Tuple<string, object>("yParts", yTrans));

            package.Type = PARSEDPACKAGENAME;
            package.Values.AddRange(values);

            return package;
        }

        #region Get/Set

        /// <summary>
        /// The thickness of the line
        /// </summary>
        public float LineThickness
        {
            get => _LineThickness;
            set
            {
                _LineThickness = value;
                // The half thickness is cached because every segment uses it as its rotation
                // pivot. The geometry is marked invalid so the next read rebuilds it.
                _HalfLineThickness = value * 0.5f;
                _BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, and does not call UpdatePositions. It holds the
        /// geometry of the last rebuild, and ConnectLine edits parts through it.
        /// </summary>
        public List<LinePart> DrawnPositions
        { get { return _DrawnPositions; } }

        /// <summary>
        /// Only swaps the texture on the shared quad. Geometry does not depend on the texture, so
        /// no rebuild is flagged.
        /// </summary>
        public override Texture Texture
        {
            get => base.Texture;
            set
            {
                if (IsDisposed())
                    throw new IsDisposedException();
                BaseQuad.Tex = value;
            }
        }

        /// <summary>
        /// The angle goes to Matrix4.CreateRotationZ and so is in radians. It is applied about
        /// RotationOrigin after scaling and before the X/Y translation.
        /// </summary>
        public override float Rotation
        {
            get => _Rotation;
            set
            {
                _Rotation = value;
                _BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        /// Stores the pivot in pixels and also as a fraction of the untransformed size;
        /// UpdatePositions uses the fractions, so the pivot follows size changes. For example,
        /// origin (50, 10) on a 200 by 20 line gives 0.25 and 0.5. Reading Width and Height here
        /// can run UpdatePositions. A zero size skips the division and keeps the previous fraction.
        /// </summary>
        public override Vector2 RotationOrigin
        {
            get => _RotationOrigin.Xy;
            set
            {
                _RotationOrigin.Xy = value;

                if (Width != 0)
                {
                    _RotationOriginXPercent = _RotationOrigin.X / Width;
                }

                if (Height != 0)
                {
                    _RotationOriginYPercent = _RotationOrigin.Y / Height;
                }

                _BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        /// Same as RotationOrigin, for the X axis only.
        /// </summary>
        public override float RotationOriginX
        {
            get => _RotationOrigin.X;
            set
            {
                _RotationOrigin.X = value;

                if (Width != 0)
                {
                    _RotationOriginXPercent = _RotationOrigin.X / Width;
                }

                _BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        /// Same as RotationOrigin, for the Y axis only.
        /// </summary>
        public override float RotationOriginY
        {
            get => _RotationOrigin.Y;
            set
            {
                _RotationOrigin.Y = value;

                if (Height != 0)
                {
                    _RotationOriginYPercent = _RotationOrigin.Y / Height;
                }

                _BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        /// Sets both axes to one factor; only the setter is overridden here.
        /// </summary>
        public override float Scale
        {
            set
            {
                _Scale.X = value;
                _Scale.Y = value;
                _BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        /// Stored like RotationOrigin: in pixels, plus fractions of the untransformed width and
        /// height that UpdatePositions turns back into a pivot.
        /// </summary>
        public override Vector2 ScaleOrigin
        {
            get => _ScaleOrigin.Xy;
            set
            {
                _ScaleOrigin.Xy = value;

                if (Width != 0)
                {
                    _ScaleOriginXPercent = _ScaleOrigin.X / Width;
                }

                if (Height != 0)
                {
                    _ScaleOriginYPercent = _ScaleOrigin.Y / Height;
                }

                _BufferedTranslateMatrixInvalid = true;
            }
        }

        public override float ScaleOriginY
        {
            get => _ScaleOrigin.Y;
            set
            {
                _ScaleOrigin.Y = value;

                if (Height != 0)
                {
                    _ScaleOriginYPercent = value / Height;
                }

                _BufferedTranslateMatrixInvalid = true;
            }
        }

        public override float ScaleOriginX
        {
            get => _ScaleOrigin.X;
            set
            {
                _ScaleOrigin.X = value;

                if (Width != 0)
                {
                    _ScaleOriginXPercent = value / Width;
                }

                _BufferedTranslateMatrixInvalid = true;
            }
        }

        public override float ScaleX
        {
            get => _Scale.X;
            set
            {
                _Scale.X = value;
                _BufferedTranslateMatrixInvalid = true;
            }
        }

        public override float ScaleY
        {
            get => _Scale.Y;
            set
            {
                _Scale.Y = value;
                _BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        /// Reading rebuilds flagged geometry first and returns the untransformed width, before
        /// scale and rotation. It cannot be set because it follows from the points and the
        /// thickness.
        /// </summary>
        public override float Width
        {
            get
            {
                UpdatePositions();
                return _LineWidth;
            }
            set => throw new NotSupportedException();
        }

        /// <summary>
        /// Same as Width, for the vertical extent.
        /// </summary>
        public override float Height
        {
            get
            {
                UpdatePositions();
                return _LineHeight;
            }
            set => throw new NotSupportedException();
        }

        /// <summary>
        /// The geometry is built relative to the first point and shifted by X and Y as the last
        /// step of UpdatePositions.
        /// </summary>
        public override float X
        {
            get => _X;
            set
            {
                _X = value;
                _BufferedTranslateMatrixInvalid = true;
            }
        }

        public override float Y
        {
            get => _Y;
            set
            {
                _Y = value;
                _BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        /// Offsets are not part of this sprite's transform, so both accessors throw.
        /// </summary>
        public override float XOffset
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override float YOffset
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        /// <summary>
        /// Each LinePart is one quad, so n points report n − 1. The rebuild runs first so the count
        /// matches what the AppendToVBO methods will write.
        /// </summary>
        public override int QuadValue()
        {
            UpdatePositions();

            return _DrawnPositions.Count;
        }

        /// <summary>
        /// Does nothing unless the invalid flag is set. It then rebuilds every part from the raw
        /// points: one rectangle per segment, each joint mitred with the previous part, the
        /// untransformed bounds recorded, and scale, rotation and X/Y applied to every corner. The
        /// null check lets the method return if it is reached before a constructor has created the
        /// list.
        /// </summary>
        public void UpdatePositions()
        {
            if (!_BufferedTranslateMatrixInvalid || _DrawnPositions == null)
                return;

            // Parts are recreated from scratch, so corner edits made by ConnectLine do not survive
            // a rebuild.
            _DrawnPositions.Clear();

            // Runs Count − 1 times, so fewer than two points produce no parts.
            for (int i = 0; i < _OriginalPositions.Count - 1; i++)
            {
                // dir spans this segment; distance is the segment start relative to the first
                // point, which serves as the local origin.
                var dir = _OriginalPositions[i + 1] - _OriginalPositions[i];
                var distance = _OriginalPositions[i] - _OriginalPositions.First();
                var length = dir.Length;

                #region Calculating the quad points of the line
                //The idea behind drawing the line is to treat it as a long square
                //We will translate the square and rotate it around the first point
                //By doing this we will create the correct angle from line-to-line
                //After that just connect the quads and we are done with a nice looking sprite

                //AC________B
                //  |  o  |
                //  ---------
                //D

                Vector3 A = Vector3.Zero;
                // The segment is first laid flat along +X, with its top edge on the X axis and its
                // thickness extending in +Y. For length 10 and thickness 2 this gives A(0,0),
                // B(10,0), C(10,2), D(0,2), which become TopLeft, TopRight, BottomRight and
                // BottomLeft.
                Vector3 B = new Vector3(length, 0, 0);
                Vector3 C = new Vector3(length, _LineThickness, 0);
                Vector3 D = new Vector3(0, _LineThickness, 0);

                //Normalize our direction
                dir.Normalize();

                //Determine the rotation angle needed
                var dotprod = dir.X;
                // With dir normalised, atan2(y, x) is the segment's angle from +X; for example dir
                // (0,1) gives π/2.
                var detprod = dir.Y;
                var rotation = (float) Math.Atan2(detprod, dotprod);

                //The vertical translation required to be able to rotate cleanly
                var orig = new Vector3(0, _HalfLineThickness, 0);

                //Calculating our overall translation matrix
                Matrix4 translation = Matrix4.Identity;

                //Only rotate if the angle has a tiny bit of meaningful value
                if (Math.Abs(rotation) > 0.00001)
                {
                    // Rotates about (0, half thickness), the midpoint of the start edge, so each
                    // segment's centreline runs through its points shifted by half the thickness
                    // in Y. For points (0,0),(10,0),(10,10) with thickness 2, the second segment
                    // turns by π/2 and, after the shift by (10,0), spans x 9 to 11 and y 1 to 11.
                    // It is centred on x = 10, just as the first is centred on y = 1.
                    translation *= Matrix4.CreateTranslation(-orig)
                                   * Matrix4.CreateRotationZ(rotation)
                                   * Matrix4.CreateTranslation(orig);
                }

                //Translate to the global position
                translation *= Matrix4.CreateTranslation(new Vector3(distance));

                // The raw points are kept so the joint step and ConnectLine can compute angles
                // without undoing the transforms.
                LinePart linePart = new LinePart();
                linePart.StartPosition = _OriginalPositions[i];
                linePart.EndPosition = _OriginalPositions[i + 1];

                linePart.TopLeft = Vector3.TransformPosition(A, translation);
                linePart.TopRight = Vector3.TransformPosition(B, translation);
                linePart.BottomRight = Vector3.TransformPosition(C, translation);
                linePart.BottomLeft = Vector3.TransformPosition(D, translation);

                // Added before the joint step; because LinePart is a class, the corner edits below
                // still reach this stored entry.
                _DrawnPositions.Add(linePart);
                #endregion

                #region Connecting the lines
                // From the second part on, the corners this quad shares with the previous one are
                // moved to where their edges cross. Both quads then meet at one mitred joint
                // instead of overlapping or leaving a wedge-shaped gap.
                if (i - 1 >= 0)
                {
                    LinePart prevLinePart = _DrawnPositions[i - 1];

                    //Calculate the angle between the 2 lines
                    var prevDir = prevLinePart.StartPosition - prevLinePart.EndPosition;
                    // prevDir points back along the previous segment and currentDir forward along
                    // this one. A straight continuation therefore gives an angle of ±π, and a
                    // segment folding back on itself gives about 0.
                    var currentDir = linePart.EndPosition - linePart.StartPosition;

                    //Normalize the directions
                    prevDir.Normalize();
                    currentDir.Normalize();

                    //Determine the angle
                    dotprod = prevDir.X * currentDir.X + prevDir.Y * currentDir.Y;
                    detprod = prevDir.X * currentDir.Y - prevDir.Y * currentDir.X;
                    // Signed angle from prevDir to currentDir, computed as atan2(cross, dot), in
                    // (−π, π]. The sign, and whether the magnitude is below π/2, pick which pairs
                    // of edges are intersected in the four branches.
                    rotation = (float) Math.Atan2(detprod, dotprod);

                    //Find our intersection points

                    if (rotation < 0)
                    {
                        //In this case the line angled towards to the down because there is negative rotation

                        if (rotation > (-(Math.PI * 0.5)))
                        {
                            //In this case the angle is larger than 90 degrees, and smaller than 180 degrees
                            Vector2 point =
                                GetIntersectionPoint(prevLinePart.TopLeft,
                                    prevLinePart.TopRight,
                                    linePart.BottomRight,
                                    linePart.BottomLeft);
                            // Both quads receive the same point, so they share this corner exactly
                            // and leave no seam.
                            linePart.BottomLeft = new Vector3(point);
                            prevLinePart.TopRight = new Vector3(point);

                            point =
                                GetIntersectionPoint(prevLinePart.BottomLeft,
                                    prevLinePart.BottomRight,
                                    linePart.TopRight,
                                    linePart.TopLeft);

                            linePart.TopLeft = new Vector3(point);
                            prevLinePart.BottomRight = new Vector3(point);
                        }
                        else
                        {
                            //In this case the angle is smaller than 90 degrees, this setup is required in order to return a correct outcome
                            Vector2 point =
                                GetIntersectionPoint(prevLinePart.TopLeft,
                                    prevLinePart.TopRight,
                                    linePart.TopRight,
                                    linePart.TopLeft);

                            linePart.TopLeft = new Vector3(point);
                            prevLinePart.TopRight = new Vector3(point);

                            point =
                                GetIntersectionPoint(prevLinePart.BottomLeft,
                                    prevLinePart.BottomRight,
                                    linePart.BottomRight,
                                    linePart.BottomLeft);

                            linePart.BottomLeft = new Vector3(point);
                            prevLinePart.BottomRight = new Vector3(point);
                        }
                    }
                    else
                    {
                        //Here we know that the angle is positive, which means that the line turned right
                        if (rotation < (Math.PI * 0.5))
                        {
                            // Positive turn below π/2: the same two crossings as the first
                            // negative case, with the edge pairs taken in the other order.
                            Vector2 point =
                                GetIntersectionPoint(prevLinePart.BottomLeft,
                                    prevLinePart.BottomRight,
                                    linePart.TopRight,
                                    linePart.TopLeft);

                            linePart.TopLeft = new Vector3(point);
                            prevLinePart.BottomRight = new Vector3(point);

                            point =
                                GetIntersectionPoint(prevLinePart.TopLeft,
                                    prevLinePart.TopRight,
                                    linePart.BottomRight,
                                    linePart.BottomLeft);

                            linePart.BottomLeft = new Vector3(point);
                            prevLinePart.TopRight = new Vector3(point);
                        }
                        else
                        {
                            // Positive turn of π/2 or more, which includes straight joints near π.
                            // Bottom edges are crossed with bottom edges and top with top;
                            // parallel edges fall back to the end of the first edge in
                            // GetIntersectionPoint.
                            Vector2 point =
                                GetIntersectionPoint(prevLinePart.BottomLeft,
                                    prevLinePart.BottomRight,
                                    linePart.BottomRight,
                                    linePart.BottomLeft);

                            linePart.BottomLeft = new Vector3(point);
                            prevLinePart.BottomRight = new Vector3(point);

                            point =
                                GetIntersectionPoint(prevLinePart.TopLeft,
                                    prevLinePart.TopRight,
                                    linePart.TopRight,
                                    linePart.TopLeft);

                            linePart.TopLeft = new Vector3(point);
                            prevLinePart.TopRight = new Vector3(point);

                        }
                    }

                }

                #endregion

            }

            // Bounds of the untransformed geometry. Their width and height are what the origin
            // fractions are measured against and what Width and Height report.
            CalculateBounds();
            float untransformedWidth = _LineWidth;
            float untransformedHeight = _LineHeight;

            #region Translate the points

            // _LineWidth and _LineHeight hold the untransformed size here, so the same pixel
            // pivots are used for every part.
            foreach (LinePart linePart in _DrawnPositions)
            {
                Matrix4 translation = Matrix4.Identity;

                //Scaling
                bool scaleCheck = Math.Abs(_Scale.X - 1) > 0.00001 ||
                                  Math.Abs(_Scale.Y - 1) > 0.00001;

                if (scaleCheck)
                {
                    // The pivot is the fraction times the untransformed size, measured from the
                    // local origin at the first point, not from the box's left edge. For example,
                    // a fraction of 0.5 on a 200-wide line scales about local x = 100.
                    Vector3 scaleVec = new Vector3(_ScaleOriginXPercent * _LineWidth,
                        _ScaleOriginYPercent * _LineHeight,
                        0);

                    // OpenTK applies these left to right: move the pivot to the origin, scale,
                    // then move back. Scale comes before rotation, and rotation before the X/Y
                    // translation.
                    translation *= Matrix4.CreateTranslation(-scaleVec) *
                                   Matrix4.CreateScale(_Scale.X, _Scale.Y, 1) * //not rounding on purpose!
                                   Matrix4.CreateTranslation(scaleVec);
                }

                //Rotation
                if (Math.Abs(_Rotation) > 0.00001)
                {
                    // Rotation pivot, derived from RotationOrigin fractions and the untransformed
                    // size in the same way as the scale pivot.
                    Vector3 rotationVector = new Vector3(_RotationOriginXPercent * _LineWidth,
                        _RotationOriginYPercent * _LineHeight,
                        0);

                    Vector3 orig = rotationVector;

                    translation *= Matrix4.CreateTranslation(-orig)
                                   * Matrix4.CreateRotationZ(_Rotation)
                                   * Matrix4.CreateTranslation(orig);
                }

                //Apply drawing translation
                translation *= Matrix4.CreateTranslation(new Vector3(X, Y, 0));

                // Corners are transformed in place, which is only correct because every part was
                // rebuilt from the raw points earlier in this call.
                linePart.TopLeft = Vector3.TransformPosition(linePart.TopLeft, translation);
                linePart.TopRight = Vector3.TransformPosition(linePart.TopRight, translation);
                linePart.BottomRight = Vector3.TransformPosition(linePart.BottomRight, translation);
                linePart.BottomLeft = Vector3.TransformPosition(linePart.BottomLeft, translation);
            }
            #endregion

            // Recomputed so that culling and bounds checks use the final on-screen extent; the
            // width and height keep the untransformed size.
            CalculateBounds();
            _LineWidth = untransformedWidth;
            _LineHeight = untransformedHeight;

            // Later reads skip the rebuild until a setter or UpdateLines sets the flag again.
            _BufferedTranslateMatrixInvalid = false;
        }

        /// <summary>
        /// Returns the point where the infinite lines through the two edges cross, using only X and
        /// Y. Horizontal and vertical edges (within 0.001) get their own branches so no slope is
        /// formed from a near-zero run. The general case solves s1·x + r1 = s2·x + r2; for example,
        /// (0,0)-(2,2) and (0,4)-(4,0) give s1 = 1, r1 = 0 and s2 = −1, so X = (4 − 0)/2 = 2 and Y
        /// = 2.
        /// </summary>
        private Vector2 GetIntersectionPoint(Vector3 line1Start, Vector3 line1End, Vector3 line2Start, Vector3 line2End)
        {
            float X = 0;
            float Y = 0;

            //One line is horizontal
            if (Math.Abs(line1End.Y - line1Start.Y) <= 0.001f)
            {
                // A horizontal line1 fixes Y, and the sub-cases find X. If line1 is also vertical
                // it is effectively a point, and its X is used.
                Y = line1Start.Y;

                if (Math.Abs(line1End.X - line1Start.X) <= 0.001f)
                {
                    X = line1Start.X;
                }
                else if (Math.Abs(line2End.X - line2Start.X) <= 0.001f)
                {
                    X = line2Start.X;
                }
                else if (Math.Abs(line2End.Y - line2Start.Y) <= 0.001f)
                {
                    // Two horizontal lines: differing heights throw, and the same height yields
                    // line1End as the crossing.
                    if (Math.Abs(line2End.Y - line1End.Y) > 0.001f)
                    {
                        throw new ArgumentException("The given lines are parallel!");
                    }

                    X = line1End.X;
                }
                else
                {
                    // line2's slope and intercept, solved for the X where it reaches line1's
                    // height. For example, line1 at y = 2 and line2 through (0,0) and (4,4) give
                    // s2 = 1, r2 = 0 and X = 2.
                    float s2 = (line2End.Y - line2Start.Y) / (line2End.X - line2Start.X);
                    float r2 = line2Start.Y - s2 * line2Start.X;

                    X = (Y - r2) / s2;
                }
            }

            //Other line is horizontal
            else if (Math.Abs(line2End.Y - line2Start.Y) <= 0.001f)
            {
                // line1 is not horizontal here, so only line2 fixes Y.
                Y = line2Start.Y;

                if (Math.Abs(line1End.X - line1Start.X) <= 0.001f)
                {
                    X = line1Start.X;
                }
                else if (Math.Abs(line2End.X - line2Start.X) <= 0.001f)
                {
                    X = line2Start.X;
                }
                else
                {
                    float s1 = (line1End.Y - line1Start.Y) / (line1End.X - line1Start.X);
                    float r1 = line1Start.Y - s1 * line1Start.X;

                    X = (Y - r1) / s1;
                }
            }

            //One line is vertical
            else if (Math.Abs(line1End.X - line1Start.X) <= 0.001f)
            {
                // Neither line is horizontal from here on, so a vertical line1 fixes X.
                X = line1Start.X;

                if (Math.Abs(line2End.X - line2Start.X) <= 0.001f)
                {
                    // Two vertical lines: throws unless they share X, in which case line1End's Y
                    // is used.
                    if (Math.Abs(line2End.X - line1End.X) > 0.001f)
                    {
                        throw new ArgumentException("The given lines are parallel!");
                    }
                    Y = line1End.Y;
                }
                else
                {
                    float s2 = (line2End.Y - line2Start.Y) / (line2End.X - line2Start.X);
                    float r2 = line2Start.Y - s2 * line2Start.X;

                    Y = s2 * X + r2;
                }
            }

            //Other line is vertical
            else if (Math.Abs(line2End.X - line2Start.X) <= 0.001f)
            {
                // line1 is neither horizontal nor vertical here, so its slope is finite.
                X = line2Start.X;

                float s1 = (line1End.Y - line1Start.Y) / (line1End.X - line1Start.X);
                float r1 = line1Start.Y - s1 * line1Start.X;

                Y = s1 * X + r1;
            }
            else
            {
                // The cross product of unit directions is the sine of the angle between them; a
                // value of 0.001 or less counts as parallel.
                Vector2 d1 = (line1End - line1Start).Xy.Normalized();
                Vector2 d2 = (line2End - line2Start).Xy.Normalized();
                if (Math.Abs(d1.X * d2.Y - d1.Y * d2.X) <= 0.001f)
                {
                    // Parallel edges, as at a straight joint; the end of the first edge is used.
                    return line1End.Xy;
                }

                float s1 = (line1End.Y - line1Start.Y) / (line1End.X - line1Start.X);
                float s2 = (line2End.Y - line2Start.Y) / (line2End.X - line2Start.X);

                float r1 = line1Start.Y - s1 * line1Start.X;

                // Equates the two lines: s1·X + r1 = s2·X + (line2Start.Y − s2·line2Start.X), then
                // solves for X. Y is read back from line1.
                X = (line2Start.Y - s2 * line2Start.X - r1) / (s1 - s2);
                Y = s1 * X + r1;
            }

            return new Vector2(X, Y);
        }

        /// <summary>
        /// Axis-aligned box over every corner of every part. With no parts, the corners stay at the
        /// float extremes and the width and height overflow to negative infinity.
        /// </summary>
        private void CalculateBounds()
        {
            _TopLeft = new Vector2(float.MaxValue, float.MaxValue);
            _BottomRight = new Vector2(float.MinValue, float.MinValue);

            foreach (LinePart lp in _DrawnPositions)
            {
                #region X Fields
                if (lp.TopLeft.X < _TopLeft.X)
                {
                    _TopLeft.X = lp.TopLeft.X;
                }

                if (lp.TopRight.X < _TopLeft.X)
                {
                    _TopLeft.X = lp.TopRight.X;
                }

                if (lp.BottomLeft.X < _TopLeft.X)
                {
                    _TopLeft.X = lp.BottomLeft.X;
                }

                if (lp.BottomRight.X < _TopLeft.X)
                {
                    _TopLeft.X = lp.BottomRight.X;
                }



                if (lp.TopLeft.X > _BottomRight.X)
                {
                    _BottomRight.X = lp.TopLeft.X;
                }

                if (lp.TopRight.X > _BottomRight.X)
                {
                    _BottomRight.X = lp.TopRight.X;
                }

                if (lp.BottomLeft.X > _BottomRight.X)
                {
                    _BottomRight.X = lp.BottomLeft.X;
                }

                if (lp.BottomRight.X > _BottomRight.X)
                {
                    _BottomRight.X = lp.BottomRight.X;
                }
                #endregion

                #region Y Fields
                if (lp.TopLeft.Y < _TopLeft.Y)
                {
                    _TopLeft.Y = lp.TopLeft.Y;
                }

                if (lp.TopRight.Y < _TopLeft.Y)
                {
                    _TopLeft.Y = lp.TopRight.Y;
                }

                if (lp.BottomLeft.Y < _TopLeft.Y)
                {
                    _TopLeft.Y = lp.BottomLeft.Y;
                }

                if (lp.BottomRight.Y < _TopLeft.Y)
                {
                    _TopLeft.Y = lp.BottomRight.Y;
                }



                if (lp.TopLeft.Y > _BottomRight.Y)
                {
                    _BottomRight.Y = lp.TopLeft.Y;
                }

                if (lp.TopRight.Y > _BottomRight.Y)
                {
                    _BottomRight.Y = lp.TopRight.Y;
                }

                if (lp.BottomLeft.Y > _BottomRight.Y)
                {
                    _BottomRight.Y = lp.BottomLeft.Y;
                }

                if (lp.BottomRight.Y > _BottomRight.Y)
                {
                    _BottomRight.Y = lp.BottomRight.Y;
                }
                #endregion
            }

            // Sets the size fields; UpdatePositions saves and restores them around its second
            // call.
            _LineWidth = _BottomRight.X - _TopLeft.X;
            _LineHeight = _BottomRight.Y - _TopLeft.Y;
        }

        /// <summary>
        /// Keeps the given list object rather than a copy and only flags a rebuild; the next Width,
        /// Height or QuadValue read lays out the new points. X and Y are not moved to the new first
        /// point.
        /// </summary>
        internal void UpdateLines(List<Vector2> lines)
        {
            _OriginalPositions = lines;
            _BufferedTranslateMatrixInvalid = true;
        }

        #endregion

        /// <summary>
        /// Connects the given lines together
        /// </summary>
        /// <param name="line">A line that needs to be connected to the current line</param>
        public void ConnectLine(BatchLine line)
        {
            // Nothing to join if the other line has no parts. This line needs at least one part,
            // because First() below throws on an empty list.
            if (line.DrawnPositions.Count == 0)
                return;

            // Treats the other line as coming just before this one and mitres its last part into
            // this line's first. Both lines' parts are edited in place, in their transformed
            // coordinates, and neither line is rebuilt first.
            LinePart lastLinePart = line.DrawnPositions.Last();
            LinePart firstLinePart = _DrawnPositions.First();

            //Current line data
            var prevDir = lastLinePart.StartPosition - lastLinePart.EndPosition;
            var currentDir = firstLinePart.EndPosition - firstLinePart.StartPosition;

            prevDir.Normalize();
            currentDir.Normalize();

            var dotprod = prevDir.X * currentDir.X + prevDir.Y * currentDir.Y;
            var detprod = prevDir.X * currentDir.Y - prevDir.Y * currentDir.X;
            var rotation = (float)Math.Atan2(detprod, dotprod);

            if (rotation < 0)
            {
                //In this case the line angled towards to the down because there is negative rotation

                if (rotation > (-(Math.PI * 0.5)))
                {
                    //In this case the angle is larger than 90 degrees, and smaller than 180 degrees
                    var point =
                        GetIntersectionPoint(lastLinePart.TopLeft,
                            lastLinePart.TopRight,
                            firstLinePart.BottomRight,
                            firstLinePart.BottomLeft);
                    firstLinePart.BottomLeft = new Vector3(point);
                    lastLinePart.TopRight = new Vector3(point);

                    point =
                        GetIntersectionPoint(lastLinePart.BottomLeft,
                            lastLinePart.BottomRight,
                            firstLinePart.TopRight,
                            firstLinePart.TopLeft);

                    firstLinePart.TopLeft = new Vector3(point);
                    lastLinePart.BottomRight = new Vector3(point);
                    // Each branch returns after its two crossings. The edits last until either
                    // line rebuilds, which recreates its parts.
                    return;
                }
                else
                {
                    //In this case the angle is smaller than 90 degrees, this setup is required in order to return a correct outcome
                    Vector2 point =
                        GetIntersectionPoint(lastLinePart.TopLeft,
                            lastLinePart.TopRight,
                            firstLinePart.TopRight,
                            firstLinePart.TopLeft);

                    firstLinePart.TopLeft = new Vector3(point);
                    lastLinePart.TopRight = new Vector3(point);

                    point =
                        GetIntersectionPoint(lastLinePart.BottomLeft,
                            lastLinePart.BottomRight,
                            firstLinePart.BottomRight,
                            firstLinePart.BottomLeft);

                    firstLinePart.BottomLeft = new Vector3(point);
                    lastLinePart.BottomRight = new Vector3(point);
                    return;
                }

            }
            else
            {
                //Here we know that the angle is positive, which means that the line turned right
                if (rotation < (Math.PI * 0.5))
                {
                    var point =
                        GetIntersectionPoint(lastLinePart.BottomLeft,
                            lastLinePart.BottomRight,
                            firstLinePart.TopRight,
                            firstLinePart.TopLeft);

                    firstLinePart.TopLeft = new Vector3(point);
                    lastLinePart.BottomRight = new Vector3(point);

                    point =
                        GetIntersectionPoint(lastLinePart.TopLeft,
                            lastLinePart.TopRight,
                            firstLinePart.BottomRight,
                            firstLinePart.BottomLeft);

                    firstLinePart.BottomLeft = new Vector3(point);
                    lastLinePart.TopRight = new Vector3(point);
                    return;
                }
                else
                {
                    var point =
                        GetIntersectionPoint(lastLinePart.BottomLeft,
                            lastLinePart.BottomRight,
                            firstLinePart.BottomRight,
                            firstLinePart.BottomLeft);

                    firstLinePart.BottomLeft = new Vector3(point);
                    lastLinePart.BottomRight = new Vector3(point);

                    point =
                        GetIntersectionPoint(lastLinePart.TopLeft,
                            lastLinePart.TopRight,
                            firstLinePart.TopRight,
                            firstLinePart.TopLeft);

                    firstLinePart.TopLeft = new Vector3(point);
                    lastLinePart.TopRight = new Vector3(point);
                    return;
                }
            }
        }

        #region VBO Methods
        /// <summary>
        /// Writes four RGBA bytes for each of the four vertices of every part, so the caller must
        /// leave 16 bytes per part from position. Components are multiplied by 255 and truncated,
        /// so they are expected in 0 to 1; 0.5 gives 127.
        /// </summary>
        public override void AppendToVBO_C(ref byte[] colorArray, ref int position)
        {
            for (int i = 0; i < _DrawnPositions.Count; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    colorArray[position++] = (byte)(Colour.R * 255);
                    colorArray[position++] = (byte)(Colour.G * 255);
                    colorArray[position++] = (byte)(Colour.B * 255);
                    colorArray[position++] = (byte)(Colour.A * 255);
                }
            }
        }

        /// <summary>
        /// Eight floats per part: the texture's corner UVs in the order top-left, bottom-left,
        /// top-right, bottom-right. This matches the vertex order in AppendToVBO_VI, and every part
        /// uses the whole texture region.
        /// </summary>
        public override void AppendToVBO_TC(ref float[] textureCoordinateArray, ref int position)
        {
            for (int i = 0; i < _DrawnPositions.Count; i++)
            {
                textureCoordinateArray[position++] = BaseQuad.Tex.SourceTlUvX;
                textureCoordinateArray[position++] = BaseQuad.Tex.SourceTlUvY;
                textureCoordinateArray[position++] = BaseQuad.Tex.SourceBlUvX;
                textureCoordinateArray[position++] = BaseQuad.Tex.SourceBlUvY;
                textureCoordinateArray[position++] = BaseQuad.Tex.SourceTrUvX;
                textureCoordinateArray[position++] = BaseQuad.Tex.SourceTrUvY;
                textureCoordinateArray[position++] = BaseQuad.Tex.SourceBrUvX;
                textureCoordinateArray[position++] = BaseQuad.Tex.SourceBrUvY;
            }
        }

        /// <summary>
        /// Writes two floats per vertex, dropping Z, and six indices per part. The vertex number is
        /// the float position halved, so the buffer must hold only two-float vertices; vertPos 16
        /// gives vertex 8 and indices 8, 9, 10 and 9, 11, 10.
        /// </summary>
        public override void AppendToVBO_VI(
            ref float[] vertexArray,
            ref ushort[] indexList,
            ref int vertPos,
            ref int indexPos)
        {
            for (int i = 0; i < _DrawnPositions.Count; i++)
            {
                int indexStart = vertPos;

                //A point
                vertexArray[vertPos++] = _DrawnPositions[i].TopLeft.X;
                vertexArray[vertPos++] = _DrawnPositions[i].TopLeft.Y;

                //B point
                vertexArray[vertPos++] = _DrawnPositions[i].BottomLeft.X;
                vertexArray[vertPos++] = _DrawnPositions[i].BottomLeft.Y;

                //C point
                vertexArray[vertPos++] = _DrawnPositions[i].TopRight.X;
                vertexArray[vertPos++] = _DrawnPositions[i].TopRight.Y;

                //D point
                vertexArray[vertPos++] = _DrawnPositions[i].BottomRight.X;
                vertexArray[vertPos++] = _DrawnPositions[i].BottomRight.Y;

                // Indices are ushort, so vertex numbers above 65535 wrap. The two triangles are
                // top-left, bottom-left, top-right and bottom-left, bottom-right, top-right.
                indexList[indexPos++] = (ushort)((indexStart) / 2);
                indexList[indexPos++] = (ushort)((indexStart) / 2 + 1);
                indexList[indexPos++] = (ushort)((indexStart) / 2 + 2);

                indexList[indexPos++] = (ushort)((indexStart) / 2 + 1);
                indexList[indexPos++] = (ushort)((indexStart) / 2 + 3);
                indexList[indexPos++] = (ushort)((indexStart) / 2 + 2);
            }
        }

        /// <summary>
        /// True only when the transformed box lies strictly inside the rectangle, reading right and
        /// bottom as sizes added to x and y. Uses the bounds from the last rebuild without
        /// triggering one.
        /// </summary>
        public override bool VisibleWithinBounds(int x, int y, int right, int bottom)
        {
            //Pretty simple split in 2D in if statements
            return _TopLeft.X > x
                   && _TopLeft.Y > y
                   && _BottomRight.X < x + right
                   && _BottomRight.Y < y + bottom;
        }

        /// <summary>
        /// Treats right and bottom directly as edges and returns false only when the whole box lies
        /// beyond one side, so partly visible lines are drawn. With x = 0, a box spanning −20 to −5
        /// in X is skipped, while one spanning −20 to 5 is drawn.
        /// </summary>
        internal override bool InternalShouldDraw(int x, int y, int right, int bottom)
        {
            if (!Visible)
            {
                return false;
            }

            if (_SkipRender)
            {
                return false;
            }

            if (_TopLeft.X < x && _BottomRight.X < x)
            {
                return false;
            }

            if (_TopLeft.Y < y && _BottomRight.Y < y)
            {
                return false;
            }

            if (_TopLeft.X > right && _BottomRight.X > right)
            {
                return false;
            }

            if (_TopLeft.Y > bottom && _BottomRight.Y > bottom)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region External Methods
        /// <summary>
        /// Reads X and Y directly. Writing goes through the base and flags a rebuild because the
        /// last step of UpdatePositions uses X and Y.
        /// </summary>
        public override Vector2 Position
        {
            get => new Vector2(X, Y);
            set
            {
                base.Position = value;
                _BufferedTranslateMatrixInvalid = true;
            }
        }

        /// <summary>
        /// Reports the untransformed size, multiplied by the scale factors when scaled is true. It
        /// does not call UpdatePositions, so it returns the size from the last rebuild.
        /// </summary>
        public override Vector2 GetSize(bool scaled = false)
        {
            return !scaled ? new Vector2(_LineWidth, _LineHeight) : new Vector2(_LineWidth * _Scale.X, _LineHeight * _Scale.Y);
        }
        #endregion
    }
}
