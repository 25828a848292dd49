using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement.Exceptions;
using OpenTK;
using XMLHandle = System.Xml.Linq.XElement;

namespace Kraken.Core.Graphics.Sprites.Primitives
{
    /// <summary>
    ///   Line Sprite.
    /// </summary>
    public class Line : Sprite
    {
        internal const string PARSEDPACKAGENAME = "Line";
        public const float DEFAULT_LINE_THICKNESS = 1;

        /// <summary>
        ///   The end position of the line.
        /// </summary>
        private readonly Vector2 _EndPosition;

        /// <summary>
        ///   The start position of the line.
        /// </summary>
        private readonly Vector2 _StartPosition;

        /// <summary>
        ///   The line that will be drawn.
        /// </summary>
        protected LinePart _DrawnLine;

        /// <summary>
        ///   The line thickness of the line.
        /// </summary>
        private readonly float _LineThickness = DEFAULT_LINE_THICKNESS;

        /// <summary>
        ///   Creates a new line..
        /// </summary>
        /// <param name="z"> The Z layer we want the line to appear on. </param>
        /// <param name="lineStart"> The start position we want that line to go through. </param>
        /// <param name="lineEnd"> The end position we want the line ot go through. </param>
        /// <param name="col"> The color of the line. </param>
        /// <param name="lineThickness"> How thick to draw the line. </param>
        public Line(int z, Vector2 lineStart, Vector2 lineEnd, Colour col, float lineThickness = 1)
            : base(z, "System/WhitePixel", 0, 0, true)
        {
            _LineThickness = lineThickness;

            _StartPosition = lineStart;
            _EndPosition = lineEnd;

            // The line's local geometry starts at its own origin, and UpdateLine shifts it by X
            // and Y. So Position must be the start point before UpdateLine runs.
            Position = _StartPosition;

            Colour = col;

            // The flag is raised so that UpdateLine does not return early on its first call.
            _BufferedTranslateMatrixInvalid = true;
            UpdateLine();

            Visible = true;
        }

        /// <summary>
        ///   Creates a line from the parsed package.
        /// </summary>
        /// <param name="package"> The package that will be used to create the line. </param>
        public Line(ParsedPackage package) : base(package, false)
        {
            // The texture is set directly on the base quad, not through SetTexture.
            BaseQuad.Tex = TextureManager.GetWhitePixel();
            foreach (var values in package.Values)
            {
                switch (values.Item1)
                {
                    case "StartX":
                        // These fields are readonly, but a constructor may still set members of a
                        // struct field, so the package can fill in X and Y one at a time.
                        _StartPosition.X = (float)values.Item2;
                        break;
                    case "StartY":
                        _StartPosition.Y = (float)values.Item2;
                        break;

                    case "EndX":
                        _EndPosition.X = (float)values.Item2;
                        break;
                    case "EndY":
                        _EndPosition.Y = (float)values.Item2;
                        break;

                    case "LThickness":
                        _LineThickness = (float)values.Item2;
                        break;
                }
            }

            Position = _StartPosition;

            // When the start and end are equal the direction has zero length, and normalizing it
            // in UpdateLine would produce NaN coordinates.
            if (_StartPosition == _EndPosition)
            {
                throw new BadLayoutXML("Start and End position cannot be the same");
            }

            _BufferedTranslateMatrixInvalid = true;
            UpdateLine();
        }

        /// <summary>
        ///   Converts an XML node into a parsed package.
        /// </summary>
        /// <param name="node"> The XML node. </param>
        /// <returns> The node turned into a parsed package. </returns>
        public static ParsedPackage XMLToParsedPackage(XMLHandle node)
        {
            ParsedPackage basePackage = Sprite.XMLToParsedPackage(node);
            var package = new List<Tuple<string, object>>();

            foreach (var subNode in node.Elements())
            {
                switch (subNode.Name.ToString().ToLowerInvariant())
                {
                    case "startposition":
                    {
                        // This only checks that some attribute exists. If X or Y is missing, the
                        // code below fails on a null Attribute.
                        if (!subNode.Attributes().Any())
                        {
                            throw new BadLayoutXML("StartPosition needs an X and Y attribute");
                        }
                        package.Add(new Tuple<string, object>("StartX", Single.Parse(subNode.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        package.Add(new Tuple<string, object>("StartY", Single.Parse(subNode.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    }
                    case "endposition":
                    {
                        if (!subNode.Attributes().Any())
                        {
                            throw new BadLayoutXML("EndPosition needs an X and Y attribute");
                        }
                        package.Add(new Tuple<string, object>("EndX", Single.Parse(subNode.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        package.Add(new Tuple<string, object>("EndY", Single.Parse(subNode.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    }
                    case "linethickness":
                        package.Add(new Tuple<string, object>("LThickness", Single.Parse(subNode.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                }
            }
            basePackage.Type = PARSEDPACKAGENAME;
            basePackage.Values.AddRange(package);
            return basePackage;
        }

        /// <summary>
        ///   Updates the lines rectangle.
        /// </summary>
        public void UpdateLine()
        {
            // The rectangle is rebuilt only while the flag is set. Anything that changes position,
            // scale or rotation needs to raise the flag, or the drawn line keeps its old corners.
            if (!_BufferedTranslateMatrixInvalid)
                return;

            var direction = _EndPosition - _StartPosition;
            var length = direction.Length;

            // The line is built as an axis-aligned rectangle that is length wide and thickness
            // tall, starting at the origin. For example, from (0,0) to (3,4) gives a rectangle 5
            // wide.
            var topLeft = Vector3.Zero;
            var topRight = new Vector3(length, 0f, 0f);
            var bottomRight = new Vector3(length, _LineThickness, 0f);
            var bottomLeft = new Vector3(0, _LineThickness, 0f);

            direction.Normalize();
            var angel = new Vector2(1f, 0f);
            float cos = (angel.X * direction.X + angel.Y * direction.Y);
            // This is atan2 of the cross and dot products with the +X axis, which gives the signed
            // angle of the direction. For example, (0.6, 0.8) gives about 0.927 radians.
            float angle = (float)Math.Atan2(angel.X * direction.Y - angel.Y * direction.X, cos);

            // The rotation pivots on the middle of the left edge, so the thickness stays centred
            // on the start point and does not hang off one side.
            Vector3 translationOrigin = new Vector3(0, _LineThickness / 2f, 0);

            Matrix4 transformMatrix = Matrix4.Identity;
            // A horizontal line skips the rotation, and its corners stay exactly as they were
            // built.
            if (Math.Abs(angle) > 0.00001)
            {
                transformMatrix *= Matrix4.CreateTranslation(-translationOrigin) *
                                      Matrix4.CreateRotationZ(angle) *
                                      Matrix4.CreateTranslation(translationOrigin);
            }

            _DrawnLine = new LinePart
            {
                TopLeft = Vector3.TransformPosition(topLeft, transformMatrix),
                TopRight = Vector3.TransformPosition(topRight, transformMatrix),
                BottomRight = Vector3.TransformPosition(bottomRight, transformMatrix),
                BottomLeft = Vector3.TransformPosition(bottomLeft, transformMatrix)
            };

            // These span from the rotated TopLeft to BottomRight and can be negative. The scale
            // and rotation origins below are percentages of this span.
            var combinedWidth = _DrawnLine.BottomRight.X - _DrawnLine.TopLeft.X;
            var combinedHeight = _DrawnLine.BottomRight.Y - _DrawnLine.TopLeft.Y;

            transformMatrix = Matrix4.Identity;
            // Scale is applied before the sprite's own rotation, and the final translation comes
            // last, so both act on the line's local geometry.
            if ((Math.Abs(_Scale.X - 1) > 0.00001 || (Math.Abs(_Scale.Y - 1) > 0.00001 )))
            {
                var scaleOrigin = new Vector3(_ScaleOriginXPercent * combinedWidth, _ScaleOriginYPercent * combinedHeight, 0);
                transformMatrix *= Matrix4.CreateTranslation(-scaleOrigin) *
                                      Matrix4.CreateScale(_Scale.X, _Scale.Y, 1) *
                                      Matrix4.CreateTranslation(scaleOrigin);
            }
            if (Math.Abs(_Rotation) > 0.00001)
            {
                translationOrigin = new Vector3(_RotationOriginXPercent * combinedWidth, _RotationOriginYPercent * combinedHeight, 0);

                transformMatrix *= Matrix4.CreateTranslation(-translationOrigin) *
                                      Matrix4.CreateRotationZ(_Rotation) *
                                      Matrix4.CreateTranslation(translationOrigin);
            }

            // The world position is applied last, so scale and rotation pivot in local space and
            // not around the screen origin.
            transformMatrix *= Matrix4.CreateTranslation(new Vector3(X, Y, 0));

            _DrawnLine.TopLeft = Vector3.TransformPosition(_DrawnLine.TopLeft, transformMatrix);
            _DrawnLine.TopRight = Vector3.TransformPosition(_DrawnLine.TopRight, transformMatrix);
            _DrawnLine.BottomRight = Vector3.TransformPosition(_DrawnLine.BottomRight, transformMatrix);
            _DrawnLine.BottomLeft = Vector3.TransformPosition(_DrawnLine.BottomLeft, transformMatrix);

            _BufferedTranslateMatrixInvalid = false;
        }

        /// <summary>
        ///   Does the actual draw call.
        /// </summary>
        /// <remarks>
        ///   Unlike sprites that draw self, this will just be added to the Spritebatch draw call.
        /// </remarks>
        /// <param name="colorArray"> The color array that we store all our colors in. </param>
        /// <param name="position"> The position in the color array that we are currently at. </param>
        public override void AppendToVBO_C(ref byte[] colorArray, ref int position)
        {
            int n = 0;
            for (int j = 0; j < 4; j++)
            {
                colorArray[position + n++] = (byte)(Colour.R * 255);
                colorArray[position + n++] = (byte)(Colour.G * 255);
                colorArray[position + n++] = (byte)(Colour.B * 255);
                colorArray[position + n++] = (byte)(Colour.A * 255);
            }
            position += n;
        }
        /// <summary>
        ///   Does the actual draw call.
        /// </summary>
        /// <remarks>
        ///   Unlike sprites that draw self, this will just be added to the Spritebatch draw call.
        /// </remarks>
        /// <param name="textureCoordinateArray"> The texture coordinate array. </param>
        /// <param name="position"> The position in the texture coordinate array. </param>
        public override void AppendToVBO_TC(ref float[] textureCoordinateArray, ref int position)
        {
            textureCoordinateArray[position++] = 0;
            textureCoordinateArray[position++] = 0;
            textureCoordinateArray[position++] = 0;
            textureCoordinateArray[position++] = 0;
            textureCoordinateArray[position++] = 0;
            textureCoordinateArray[position++] = 0;
            textureCoordinateArray[position++] = 0;
            textureCoordinateArray[position++] = 0;
        }
        /// <summary>
        ///   Does the actual draw call.
        /// </summary>
        /// <remarks>
        ///   Unlike sprites that draw self, this will just be added to the Spritebatch draw call.
        /// </remarks>
        /// <param name="vertexArray"> The Vertex array, we'll append to it. </param>
        /// <param name="indexList"> The index array, we'll append to it. </param>
        /// <param name="vertPos"> The current position in the vertex array we are at. </param>
        /// <param name="indexPos"> The current position in the index array we are at. </param>
        public override void AppendToVBO_VI(ref float[] vertexArray, ref ushort[] indexList, ref int vertPos, ref int indexPos)
        {
            int initialValue = vertPos;
            int n = 0;

            // The vertex order is TL, BL, TR, BR. That makes indices 0,1,2 and 1,3,2 two triangles
            // that share the BL–TR diagonal.
            vertexArray[vertPos + n++] = _DrawnLine.TopLeft.X;
            vertexArray[vertPos + n++] = _DrawnLine.TopLeft.Y;
            vertexArray[vertPos + n++] = _DrawnLine.BottomLeft.X;
            vertexArray[vertPos + n++] = _DrawnLine.BottomLeft.Y;
            vertexArray[vertPos + n++] = _DrawnLine.TopRight.X;
            vertexArray[vertPos + n++] = _DrawnLine.TopRight.Y;
            vertexArray[vertPos + n++] = _DrawnLine.BottomRight.X;
            vertexArray[vertPos + n++] = _DrawnLine.BottomRight.Y;

            vertPos += n;
            n = 0;

            indexList[indexPos + n++] = (ushort)(initialValue / 2);
            indexList[indexPos + n++] = (ushort)(initialValue / 2 + 1);
            indexList[indexPos + n++] = (ushort)(initialValue / 2 + 2);
            indexList[indexPos + n++] = (ushort)(initialValue / 2 + 1);
            indexList[indexPos + n++] = (ushort)(initialValue / 2 + 3);
            indexList[indexPos + n++] = (ushort)(initialValue / 2 + 2);

            indexPos += n;
        }

        /// <summary>
        ///   How many verticies we will be drawing
        /// </summary>
        /// <returns> The number of verticies. </returns>
        public override int QuadValue()
        {
            // This rebuilds the corners whenever the batch counts quads, so the vertex data
            // written afterwards reflects the current transform.
            UpdateLine();
            return 1;
        }

        /// <summary>
        ///   Checks to see if the sprite can show up within the x, y, right, and bottom bounding box.
        /// </summary>
        /// <param name="x"> X value of the bounding box. </param>
        /// <param name="y"> Y value of the bounding box. </param>
        /// <param name="right"> The right edge of the bounding box. </param>
        /// <param name="bottom"> The bottom edge of the bounding box. </param>
        /// <returns> True if the sprite can be drawn, false otherwise. </returns>
        public override bool VisibleWithinBounds(int x, int y, int right, int bottom)
        {
            // The line always reports itself as fully inside, so it is never treated as clipped.
            return true;
        }

        /// <summary>
        ///   Overridden method that checks to see if the sprite should be drawn, should not be accessed outside the framework.
        /// </summary>
        /// <param name="x"> X value of the bounding box. </param>
        /// <param name="y"> Y value of the bounding box. </param>
        /// <param name="right"> The right edge of the bounding box. </param>
        /// <param name="bottom"> The bottom edge of the bounding box. </param>
        /// <returns> True if the sprite should be drawn, false otherwise. </returns>
        internal override bool InternalShouldDraw(int x, int y, int right, int bottom)
        {
            if (_Disposed)
                return false;

            if (_SkipRender)
                return false;

            UpdateLine();
            // Once the sprite itself is rotated, TopLeft and BottomRight no longer bound the line,
            // so the culling below is skipped and the line is always drawn.
            if (Math.Abs(_Rotation) > 0.00001)
                return true;

            // Only two opposite corners are tested. The line is rejected only when both of them
            // lie past the same edge.
            if (_DrawnLine.TopLeft.X < x && _DrawnLine.BottomRight.X < x)
                return false;

            if (_DrawnLine.TopLeft.Y < y && _DrawnLine.BottomRight.Y < y)
                return false;

            if (_DrawnLine.TopLeft.X > right && _DrawnLine.BottomRight.X > right)
                return false;

            if (_DrawnLine.TopLeft.Y > bottom && _DrawnLine.BottomRight.Y > bottom)
                return false;

            return true;
        }
    }
}
