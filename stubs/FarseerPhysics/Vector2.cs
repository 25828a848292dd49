// Stand-in for the Microsoft.Xna.Framework.Vector2 that FarseerPhysics works in, convertible to and from OpenTK's Vector2.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// A value type of two floats whose operators return a new vector built component by component;
    /// Length is the square root of X*X + Y*Y.
    /// </summary>
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero
        {
            get { return new Vector2(0, 0); }
        }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y);
        }

        public static float Dot(Vector2 a, Vector2 b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator *(float s, Vector2 a) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }

        public static implicit operator Vector2(OpenTK.Vector2 v) { return new Vector2(v.X, v.Y); }
        public static implicit operator OpenTK.Vector2(Vector2 v) { return new OpenTK.Vector2(v.X, v.Y); }

        public override string ToString()
        {
            return "{X:" + X + " Y:" + Y + "}";
        }
    }
}
