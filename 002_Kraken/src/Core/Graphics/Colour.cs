/*
 * Holds an RGBA colour as four floats and converts it to and from OpenTK's Vector4 part for part.
 * It also offers scaling, adding and exact comparison, and nothing clamps the parts to the range 0
 * to 1.
 */
using OpenTK;

namespace Kraken.Core.Graphics
{
    /// <summary>
    /// A colour with red, green, blue and alpha parts from 0 to 1.
    /// </summary>
    public struct Colour
    {
        public float R;
        public float G;
        public float B;
        public float A;

        public Colour(float r, float g, float b, float a = 1f)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public static Colour White => new Colour(1f, 1f, 1f);
        public static Colour Black => new Colour(0f, 0f, 0f);
        public static Colour Red => new Colour(1f, 0f, 0f);
        public static Colour Green => new Colour(0f, 1f, 0f);
        public static Colour Yellow => new Colour(1f, 1f, 0f);

        /// <summary>
        /// Makes a colour from a packed 0xRRGGBBAA value.
        /// </summary>
        public static Colour FromRgba(uint rgba)
        {
            // Each byte is shifted down and divided by 255, e.g. 0xFF000080 gives R 1, G 0, B 0
            // and A 128/255, about 0.502.
            return new Colour(((rgba >> 24) & 0xFF) / 255f, ((rgba >> 16) & 0xFF) / 255f, ((rgba >> 8) & 0xFF) / 255f, (rgba & 0xFF) / 255f);
        }

        public static implicit operator Vector4(Colour colour)
        {
            return new Vector4(colour.R, colour.G, colour.B, colour.A);
        }

        public static implicit operator Colour(Vector4 vector)
        {
            return new Colour(vector.X, vector.Y, vector.Z, vector.W);
        }

        /// <summary>
        /// Alpha is scaled too, so White * 0.5f is (0.5, 0.5, 0.5, 0.5).
        /// </summary>
        public static Colour operator *(Colour colour, float scale)
        {
            return new Colour(colour.R * scale, colour.G * scale, colour.B * scale, colour.A * scale);
        }

        /// <summary>
        /// Sums can go past 1, e.g. Red + Yellow has R = 2 and A = 2.
        /// </summary>
        public static Colour operator +(Colour a, Colour b)
        {
            return new Colour(a.R + b.R, a.G + b.G, a.B + b.B, a.A + b.A);
        }

        public static bool operator ==(Colour a, Colour b)
        {
            // Exact float comparison, so colours that differ only by rounding are unequal.
            return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
        }

        public static bool operator !=(Colour a, Colour b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Colour colour && colour == this;
        }

        public override int GetHashCode()
        {
            // Hashes the same four parts that == compares, through Vector4.
            return ((Vector4)this).GetHashCode();
        }
    }
}
