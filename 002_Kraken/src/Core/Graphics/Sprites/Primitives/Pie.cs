/*
 * Draws a textured disc that can be partly filled, as a fan of 32 wedges around the sprite
 * position. Both constructors build 33 rim points, map them into the texture's source rectangle
 * with CalculateUvs, then let UpdateSegments trim the rim to the current fill. SetFillPercentage
 * only stores a target, and Update eases the active fill toward it, rebuilding the points each
 * step until they match. QuadValue reports the wedge count, and the three AppendToVBO methods
 * write colours, texture coordinates and vertices for those wedges in one shared order. Point
 * rebuilds and vertex writing lock the point list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement.Exceptions;
using OpenTK;
using XMLHandle = System.Xml.Linq.XElement;

namespace Kraken.Core.Graphics.Sprites.Primitives
{

    public class Pie : Sprite
    {

        internal const string PARSEDPACKAGENAME = "Pie";
        /// <summary>
        /// Wedges around the full circle; the point lists hold one more entry because the last
        /// point, at angle 2π, repeats the first to close the fan.
        /// </summary>
        protected const int NUM_POINTS = 32;
        internal readonly float Radius;
        /// <summary>
        /// UV at the centre of the texture region, used for every wedge's middle vertex.
        /// </summary>
        protected Vector2 _MidUv;
        /// <summary>
        /// Set by SetFillPercentage and the constructors; Update does nothing while it is false and
        /// clears it once the active fill reaches the target.
        /// </summary>
        protected bool _FillChanged;

        public override Texture Texture
        {
            get => base.Texture;
            set
            {
                base.Texture = value;
                // The Count guard skips this while the point list is still empty, since
                // CalculateUvs indexes all 33 points.
                if(_CirclePoints.Count > 0)
                    CalculateUvs();
            }
        }


        /// <summary>
        /// Active is the animated value and target the requested one; both hold the swept fraction,
        /// which is one minus the requested fill.
        /// </summary>
        protected float _ActiveFillAmount = 0.5f;
        protected List<Vector2> _CirclePoints = new List<Vector2>();
        protected List<Vector2> _CircleUvs = new List<Vector2>();

        protected float _TargetFillAmount = 0.5f;
        /// <summary>
        /// Fraction of the remaining gap that Update closes per second.
        /// </summary>
        public float InterpolationSpeed = 6.25f;

        public Pie(string referenceName, float radius, Texture texture = null) : base(false, referenceName)
        {
            Radius = radius;

            BaseQuad.Tex = texture ?? TextureManager.GetTexture("System/WhitePixel", true);

            // Points start at (0,-R) and move toward positive x; with R = 10, i = 8 gives angle
            // π/2 and the point (10, 0).
            for (int i = 0; i <= NUM_POINTS; i++)
            {
                float angle = (float) i / NUM_POINTS * MathHelper.TwoPi;
                float x = (float)(Math.Sin(angle) * Radius);
                float y = (float)-(Math.Cos(angle) * Radius);

                _CirclePoints.Add(new Vector2(x, y));
            }

            _FillChanged = true;
            CalculateUvs();
            UpdateSegments();
            UpdateResume();
        }
        public Pie(ParsedPackage package) : base(package, true)
        {
            if(BaseQuad.Tex == null)
                BaseQuad.Tex = TextureManager.GetWhitePixel();

            foreach (var values in package.Values)
            {
                switch (values.Item1)
                {
            // FPercent may arrive before Radius, because SetFillPercentage only stores the target
            // and builds no points.
            case "FPercent":
            {
                SetFillPercentage((float)values.Item2);
            }
            break;
        case "Radius":
            Radius = (float)values.Item2;
            break;
    }
}

// Radius stays zero unless the package supplied one; a zero radius would make CalculateUvs divide
// by a zero diameter.
if (Math.Abs(Radius) < 0.001f)
{
    throw new BadLayoutXML("Radius needs to be set");
}

for (int i = 0; i <= NUM_POINTS; i++)
{
    float angle = (float)i / NUM_POINTS * MathHelper.TwoPi;
    float x = (float)(Math.Sin(angle) * Radius);
    float y = (float)-(Math.Cos(angle) * Radius);

    _CirclePoints.Add(new Vector2(x, y));
}

_FillChanged = true;
CalculateUvs();
UpdateSegments();

}

/// <summary>
/// Maps each point from [-R, R] to [0, 1] and then into the source rectangle; the top point (0,-R)
/// gets u = 0.5, v = 0, and points collapsed to (0,0) get the middle UV.
/// </summary>
protected virtual void CalculateUvs()
{
lock (_CirclePoints)
{
_CircleUvs.Clear();
var uvSizes = new Vector2(BaseQuad.Tex.SourceTrUvX - BaseQuad.Tex.SourceTlUvX,
    BaseQuad.Tex.SourceBlUvY - BaseQuad.Tex.SourceTlUvY);
_MidUv = new Vector2(BaseQuad.Tex.SourceTlUvX + uvSizes.X / 2,
    BaseQuad.Tex.SourceTlUvY + uvSizes.Y / 2);
var diameter = 2 * Radius;

for (int i = 0; i <= NUM_POINTS; i++)
{
    float u = (Radius + _CirclePoints[i].X) / diameter;
    float v = (Radius + _CirclePoints[i].Y) / diameter;

    var newUv = new Vector2(BaseQuad.Tex.SourceTlUvX + uvSizes.X * u,
        BaseQuad.Tex.SourceTlUvY + uvSizes.Y * v);
    _CircleUvs.Add(newUv);
}
}
}

        /// <summary>
        /// Element names are compared case-insensitively and numbers parsed with the invariant
        /// culture, so a dot is always the decimal mark; Single.Parse throws on non-numeric text,
        /// and other child elements are ignored here.
        /// </summary>
        public static ParsedPackage XMLToParsedPackage(XMLHandle node)
        {
            ParsedPackage basePackage = Sprite.XMLToParsedPackage(node);
            var package = new List<Tuple<string, object>>();

            foreach (var subNode in node.Elements())
            {
                switch (subNode.Name.ToString().ToLowerInvariant())
                {
                    case "fillpercentage":
                        package.Add(new Tuple<string, object>("FPercent", Single.Parse(subNode.Value, CultureInfo.InvariantCulture.NumberFormat)));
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
        /// Reports the requested fill from the target, not the animated value currently drawn.
        /// </summary>
        public float FillPercentage => 1 - _TargetFillAmount;

        public override void Update(TimeSpan timeSinceUpdate)
        {
            if (!_FillChanged)
                return;

            var diff = _TargetFillAmount - _ActiveFillAmount;

            if (Math.Abs(diff) > 0.001)
            {
                // Moves by a share of the remaining difference: target 0.75, active 0.5, speed
                // 6.25 and a 0.016 s frame give a step of 0.025, so active becomes 0.525.
                _ActiveFillAmount += diff * InterpolationSpeed * (float)timeSinceUpdate.TotalSeconds;
                UpdateSegments();
            }
            else
            {
                // Within 0.001 it snaps to the target, rebuilds once more and stops until the fill
                // changes again.
                _ActiveFillAmount = _TargetFillAmount;

                UpdateSegments();
                _FillChanged = false;
            }
        }

        public void SetFillPercentage(float fill)
        {
            fill = fill.Clamp(0, 1);

            // The stored target is the inverse of the requested fill, so 0.25 filled sweeps 75% of
            // the circle. FillPercentage inverts it back to the requested fill.
            _TargetFillAmount = 1 - fill;

            _FillChanged = true;
        }

        /// <summary>
        /// One slot per wedge: 33 points give 32.
        /// </summary>
        public override int QuadValue()
        {
            return _CirclePoints.Count-1;
        }

        /// <summary>
        /// Each wedge takes four vertices of four bytes, 512 bytes for 32 wedges; the sprite colour
        /// is multiplied by the base quad's colour before scaling to bytes.
        /// </summary>
        public override void AppendToVBO_C(ref byte[] colorArray, ref int position)
        {
            for (int j = 0; j < _CirclePoints.Count-1; j++)
            {
                for (int i = 0; i < 4; i++)
                {
                    colorArray[position++] = (byte) (Colour.R * BaseQuad.Colour.R * 255);
                    colorArray[position++] = (byte) (Colour.G * BaseQuad.Colour.G * 255);
                    colorArray[position++] = (byte) (Colour.B * BaseQuad.Colour.B * 255);
                    colorArray[position++] = (byte) (Colour.A * BaseQuad.Colour.A * 255);
                }
            }
        }

        /// <summary>
        /// Eight floats per wedge in the vertex order of AppendToVBO_VI: rim point i, rim point
        /// i+1, centre, then a zero fourth vertex.
        /// </summary>
        public override void AppendToVBO_TC(ref float[] textureCoordinateArray, ref int position)
        {
            for (int i = 0; i < _CirclePoints.Count - 1; i++)
            {
                textureCoordinateArray[position++] = _CircleUvs[i].X;
                textureCoordinateArray[position++] = _CircleUvs[i].Y;
                textureCoordinateArray[position++] = _CircleUvs[i+1].X;
                textureCoordinateArray[position++] = _CircleUvs[i+1].Y;
                textureCoordinateArray[position++] = _MidUv.X;
                textureCoordinateArray[position++] = _MidUv.Y;
                textureCoordinateArray[position++] = 0;
                textureCoordinateArray[position++] = 0;
            }
        }

        public override void AppendToVBO_VI(ref float[] vertexArray, ref ushort[] indexList, ref int vertPos, ref int indexPos)
        {
            lock (_CirclePoints)
            {
                for (int i = 0; i < _CirclePoints.Count - 1; i++)
                    {
                        // Positions count floats, so halving gives the vertex number, as each
                        // vertex holds x and y.
                        int initialValue = vertPos;

                        vertexArray[vertPos++] = (X + _CirclePoints[i].X);
                        vertexArray[vertPos++] = (Y + _CirclePoints[i].Y);
                        vertexArray[vertPos ++] = (X + _CirclePoints[i + 1].X);
                        vertexArray[vertPos++] = (Y + _CirclePoints[i + 1].Y);
                        // The centre vertex is the sprite position, since the points are offsets
                        // from it.
                        vertexArray[vertPos ++] = X;
                        vertexArray[vertPos++] = Y;
                        vertexArray[vertPos++] = 0;
                        vertexArray[vertPos++] = 0;

                        // The indices list the same three vertices twice; the fourth vertex is
                        // never referenced.
                        indexList[indexPos++] = (ushort) (initialValue/2);
                        indexList[indexPos++] = (ushort) (initialValue/2 + 1);
                        indexList[indexPos++] = (ushort) (initialValue/2 + 2);
                        indexList[indexPos++] = (ushort) (initialValue/2);
                        indexList[indexPos++] = (ushort) (initialValue/2 + 1);
                        indexList[indexPos++] = (ushort) (initialValue/2 + 2);
                    }
                }
            }
            /// <summary>
            /// True only when the circle's bounding square lies strictly inside the box, with right
            /// and bottom added to x and y as extents.
            /// </summary>
            public override bool VisibleWithinBounds(int x, int y, int right, int bottom)
            {
                return GetCenterPosition().X - Radius > x &&
                       GetCenterPosition().Y - Radius > y &&
                       GetCenterPosition().X + Radius < x + right &&
                       GetCenterPosition().Y + Radius < y + bottom;
            }

            /// <summary>
            /// Culls only when both extremes of the bounding square lie past the same edge, with
            /// right and bottom used as coordinates; any overlap keeps it drawn.
            /// </summary>
            internal override bool InternalShouldDraw(int x, int y, int right, int bottom)
            {
                if (!Visible)
                    return false;

                if (_SkipRender)
                    return false;

                if (GetCenterPosition().X - Radius < x && GetCenterPosition().X + Radius < x)
                    return false;

                if (GetCenterPosition().Y - Radius < y && GetCenterPosition().Y + Radius < y)
                    return false;

                if (GetCenterPosition().X - Radius > right && GetCenterPosition().X + Radius > right)
                    return false;

                if (GetCenterPosition().Y - Radius > bottom && GetCenterPosition().Y + Radius > bottom)
                    return false;

                return true;
            }

            /// <summary>
            /// Active fill 0.3 gives fillValue 9.6 and ceiling 10: points 1 to 9 sit on the rim at
            /// whole steps, point 10 at angle 9.6/32 of a turn, and points 11 to 32 collapse;
            /// active 0 collapses every point after the first.
            /// </summary>
            private void UpdateSegments()
            {
                lock (_CirclePoints)
                {
                    float fillValue = _ActiveFillAmount*NUM_POINTS;

                    // Point 0 is always the top rim point (0,-R), where the sweep begins.
                    Vector2 newCenter = new Vector2((float) (0 + Math.Sin(0)*Radius),
                        (float) (0 - Math.Cos(0)*Radius));
                    _CirclePoints[0] = newCenter;
                    int ceiling = (int) Math.Ceiling(fillValue);
                    for (int i = 1; i < _CirclePoints.Count; i++)
                    {
                        Vector2 newPosition = _CirclePoints[i];
                        // Points past the ceiling move to the centre, giving zero-area wedges so
                        // only the filled arc shows.
                        if (i > ceiling)
                        {
                            newPosition.X = 0;
                            newPosition.Y = 0;
                        }
                        else
                        {
                            float angle = ((float) i/NUM_POINTS*MathHelper.TwoPi);
                            // The last live point takes the exact fractional angle, so the arc
                            // ends between rim steps instead of jumping by whole wedges.
                            if (i == ceiling)
                                angle = (fillValue/NUM_POINTS*MathHelper.TwoPi);


                            newPosition.X = (float) (0 + Math.Sin(angle)*Radius);
                            newPosition.Y = (float) (0 - Math.Cos(angle)*Radius);
                        }

                        _CirclePoints[i] = newPosition;
                    }
                    // UVs follow the moved points; the nested lock is allowed because a C# lock
                    // can be re-entered by the thread that holds it.
                    CalculateUvs();
                }
            }
        }
    }
