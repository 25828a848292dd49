// Stand-in for FarseerPhysics.Common.Vertices: the point list of a polygon, in body-local simulation units.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    public class Vertices : List<Vector2>
    {
        public Vertices()
        {
        }

        public Vertices(int capacity) : base(capacity)
        {
        }

        public Vertices(IEnumerable<Vector2> vertices) : base(vertices)
        {
        }

        /// <summary>
        /// Shoelace area, positive whichever way the points wind.
        /// </summary>
        public float GetArea()
        {
            float area = 0;
            for (int i = 0; i < Count; i++)
            {
                Vector2 a = this[i];
                Vector2 b = this[(i + 1) % Count];
                area += a.X * b.Y - b.X * a.Y;
            }
            return System.Math.Abs(area) / 2;
        }
    }
}
