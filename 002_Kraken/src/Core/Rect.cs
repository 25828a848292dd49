/*
 * A mutable axis-aligned rectangle stored as an origin plus a size, built from floats or OpenTK
 * vectors, with corner, centre, size and point-containment queries.
 */
using OpenTK;

namespace Kraken.Core
{
    /// <summary>
    /// An Abstraction of a Rectangle, to be used with OpengGL.
    /// </summary>
    public class Rect
    {
        public float Height;
        public float Width;
        public float X;
        public float Y;

        public Rect(float x, float y, float w, float h)
        {
            X = x;
            Y = y;
            Width = w;
            Height = h;
        }

        /// <summary>
        /// The Vector4 packs the rectangle as (X, Y, Width, Height) in its X, Y, Z and W
        /// components.
        /// </summary>
        public Rect(Vector4 vec)
        {
            X = vec.X;
            Y = vec.Y;
            Width = vec.Z;
            Height = vec.W;
        }

        public Rect(Vector2 pos, Vector2 size)
        {
            X = pos.X;
            Y = pos.Y;
            Width = size.X;
            Height = size.Y;
        }

        public Vector2 TopLeft()
        {
            return new Vector2(X, Y);
        }
        public Vector2 TopRight()
        {
            return new Vector2(X + Width, Y);
        }
        /// <summary>
        /// The bottom corners add Height to Y, so Y is taken to grow downward from the top edge.
        /// </summary>
        public Vector2 BottomLeft()
        {
            return new Vector2(X, Y + Height);
        }
        public Vector2 BottomRight()
        {
            return new Vector2(X + Width, Y + Height);
        }
        public Vector2 Center()
        {
            return new Vector2(X + Width / 2f, Y + Height / 2f);
        }

        public Vector2 Size()
        {
            return new Vector2(Width, Height);
        }

        /// <summary>
        /// This is a half-open test: the left and top edges count as inside, but the right and
        /// bottom edges do not, so for (0,0,10,10) the point (10,5) is outside.
        /// </summary>
        public bool Contains(Vector2 pt)
        {
            return pt.X >= X && pt.X < X + Width && pt.Y >= Y && pt.Y < Y + Height;
        }
    }
}
