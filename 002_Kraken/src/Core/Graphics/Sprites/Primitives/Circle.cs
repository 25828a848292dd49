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
    ///   A circle that can be drawn. Inherits from Sprite.
    /// </summary>
    public class Circle : Sprite
    {
        internal const string PARSEDPACKAGENAME = "Circle";
        private const int DEFAULT_SEGMENTS = 16;

        /// <summary>
        ///   The radius of the circle.
        /// </summary>
        /// <remarks>
        ///   The radius of the circle is how far from the center that the circle extends.
        /// </remarks>
        private readonly float _Radius;

        /// <summary>
        ///   The points of the circle, based on how many segments it has.
        /// </summary>
        /// <remarks>
        ///   The points are based off of how many segments the circle has and equally distributed everywhere based off the radius and origin position.
        ///   If no segments are set, then the default is 16.
        /// </remarks>
        protected Vector2[] _Points;

        /// <summary>
        ///   The number of segments that this circle has.
        /// </summary>
        /// <remarks>
        ///   The more segments it has the more polygons we need to draw it. This has the potential to realize quite a bit of lag,
        ///   so please only use a high number of segments only when you need to. 16 is a good number for circles that need to look decent in most cases.
        /// </remarks>
        private readonly int _SegmentCount = DEFAULT_SEGMENTS;

        /// <summary>
        ///   Creates a new circle.
        /// </summary>
        /// <param name="z"> The Z of the circle </param>
        /// <param name="center"> The center of the circle </param>
        /// <param name="radius"> The radius of the circle </param>
        /// <param name="col"> The color of the circle </param>
        /// <param name="segments"> The number of segments the circle should have </param>
        public Circle(int z, Vector2 center, float radius, Colour col, int segments = DEFAULT_SEGMENTS)
            : base(z, "System/WhitePixel", 0, 0, true)
        {
            _SegmentCount = segments;
            _Radius = radius;
            Position = center;

            // Each point is one rim vertex of a fan around the centre; a segment count of zero
            // leaves the circle with no triangles.
            _Points = new Vector2[_SegmentCount   ];

            for (int i = 0; i < _SegmentCount; i++)
            {
                // Angle 0 gives (0, -radius), so the rim starts straight up from the centre in
                // screen space and runs clockwise. With 16 segments each step is 22.5 degrees.
                _Points[i] = new Vector2((float)Math.Sin(((float)i / _SegmentCount) * (Math.PI * 2)) * radius, -(float)Math.Cos(((float)i / _SegmentCount) * (Math.PI * 2)) * radius);
            }
            Colour = col;

            Visible = true;
        }

        /// <summary>
        ///   Creates a new circle using a parsed package.
        /// </summary>
        /// <param name="package"> The package that will be used to create the circle. </param>
        public Circle(ParsedPackage package) : base(package, false)
        {
            SetTexture("System/WhitePixel");
            foreach (var values in package.Values)
            {
                switch (values.Item1)
                {
                    case "Radius":
                        _Radius = (float)values.Item2;
                        break;
                    case "NumSegs":
                        _SegmentCount = (int)values.Item2;
                        break;
                }
            }
            // The point array is built only after every package value has been read, because the
            // segment count may come after the radius. If no "NumSegs" is given, the default of 16
            // is kept.
            _Points = new Vector2[_SegmentCount];

            for (int i = 0; i < _SegmentCount; i++)
            {
                // This is the same layout as in the code constructor, but it uses _Radius. A
                // package without "Radius" leaves it at zero, and every rim point then sits on the
                // centre.
                _Points[i] = new Vector2((float) Math.Sin((float) i/_SegmentCount*(Math.PI * 2))*_Radius,
                    -(float) Math.Cos((float) i/_SegmentCount*(Math.PI * 2))*_Radius);
            }
        }

        /// <summary>
        ///   Converts an XML node into a parsed package.
        /// </summary>
        /// <param name="node"> The node that will be processed. </param>
        /// <returns> The parsed package representation of the XML. </returns>
        public static ParsedPackage XMLToParsedPackage(XMLHandle node)
        {
            ParsedPackage basePackage = Sprite.XMLToParsedPackage(node);
            var package = new List<Tuple<string, object>>();

            foreach (var subNode in node.Elements())
            {
                switch (subNode.Name.ToString().ToLowerInvariant())
                {
                    case "numbersegments":
                        package.Add(new Tuple<string, object>("NumSegs", Int32.Parse(subNode.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                    case "radius":
                        package.Add(new Tuple<string, object>("Radius", Single.Parse(subNode.Value, CultureInfo.InvariantCulture.NumberFormat)));
                        break;
                }
            }
            basePackage.Type = PARSEDPACKAGENAME;
            basePackage.Values.AddRange(package);
            return basePackage;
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
            // Every segment takes four RGBA colours, 16 bytes, to match the four vertices it
            // writes in AppendToVBO_VI. For example, 16 segments advance the position by 256
            // bytes.
            for (int j = 0; j < _SegmentCount; j++)
            {
                int n = 0;
                for (int i = 0; i < 4; i++)
                {
                    // The colour channels are floats that are expected to lie in 0..1, and they
                    // are scaled to bytes here. A value above 1 does not clamp when cast.
                    colorArray[position + n++] = (byte)(Colour.R*255);
                    colorArray[position + n++] = (byte)(Colour.G*255);
                    colorArray[position + n++] = (byte)(Colour.B*255);
                    colorArray[position + n++] = (byte)(Colour.A*255);
                }
                position += n;
            }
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
            // These are four zeroed UV pairs per segment, kept in step with the vertex and colour
            // counts. A white pixel gives the same colour at any coordinate.
            for (int i = 0; i < _SegmentCount; i++)
            {
                textureCoordinateArray[position++] = 0.0f;
                textureCoordinateArray[position++] = 0.0f;
                textureCoordinateArray[position++] = 0.0f;
                textureCoordinateArray[position++] = 0.0f;
                textureCoordinateArray[position++] = 0.0f;
                textureCoordinateArray[position++] = 0.0f;
                textureCoordinateArray[position++] = 0.0f;
                textureCoordinateArray[position++] = 0.0f;
            }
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
            for (int i = 0; i < _SegmentCount; i++)
            {
                // The vertex array holds two floats per vertex, so halving the float offset gives
                // the index of this segment's first vertex.
                int initialValue = vertPos;
                int n = 0;

                Vector2 currentPos = _Points[i];
                // The last segment wraps back to the first point, which closes the fan.
                Vector2 nextPos = (i == _SegmentCount - 1 ? _Points[0] : _Points[i + 1]);

                vertexArray[vertPos + n++] = X;
                vertexArray[vertPos + n++] = Y;
                vertexArray[vertPos + n++] = X + currentPos.X;
                vertexArray[vertPos + n++] = Y + currentPos.Y;
                vertexArray[vertPos + n++] = X + nextPos.X;
                vertexArray[vertPos + n++] = Y + nextPos.Y;
                // This fourth vertex is padding that makes each segment fill a full quad slot.
                // None of the indices below refer to it.
                vertexArray[vertPos + n++] = 0;
                vertexArray[vertPos + n++] = 0;

                vertPos += n;
                n = 0;

                // Two triangles are written over the same three vertices in opposite winding
                // orders, so the wedge shows whether or not back faces are culled.
                indexList[indexPos + n++] = (ushort)(initialValue / 2);
                indexList[indexPos + n++] = (ushort)(initialValue / 2 + 1);
                indexList[indexPos + n++] = (ushort)(initialValue / 2 + 2);
                indexList[indexPos + n++] = (ushort)(initialValue / 2);
                indexList[indexPos + n++] = (ushort)(initialValue / 2 + 2);
                indexList[indexPos + n++] = (ushort)(initialValue / 2 + 1);

                indexPos += n;
            }
        }

        /// <summary>
        ///   How many verticies we will be drawing
        /// </summary>
        /// <returns> The number of verticies. </returns>
        public override int QuadValue()
        {
            // The shared buffers are sized from this count, at one quad slot (four vertices and
            // six indices) per segment.
            return _SegmentCount;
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
            // This is true only when the whole circle lies strictly inside the box. In this test,
            // right and bottom are treated as a width and height measured from x and y.
            return GetCenterPosition().X - _Radius > x &&
                   GetCenterPosition().Y - _Radius > y &&
                   GetCenterPosition().X + _Radius < x + right &&
                   GetCenterPosition().Y + _Radius < y + bottom;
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
            if (!Visible)
                return false;

            if (_SkipRender)
                return false;

            // A circle is rejected only when both of its edges fall past the same side, so one
            // that only partly overlaps still draws. Here right and bottom are compared as
            // absolute coordinates, unlike in VisibleWithinBounds.
            if (((GetCenterPosition().X - _Radius) < x && (GetCenterPosition().X + _Radius) < x))
                return false;

            if (((GetCenterPosition().Y - _Radius) < y && (GetCenterPosition().Y + _Radius) < y))
                return false;

            if (((GetCenterPosition().X - _Radius) > right && (GetCenterPosition().X + _Radius) > right))
                return false;

            if (((GetCenterPosition().Y - _Radius) > bottom && (GetCenterPosition().Y + _Radius) > bottom))
                return false;

            return true;
        }
    }
}
