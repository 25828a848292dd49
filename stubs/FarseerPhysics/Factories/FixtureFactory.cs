// Stand-in for FarseerPhysics.Factories.FixtureFactory: attaches shapes to a body.
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Factories
{
    public static class FixtureFactory
    {
        /// <summary>
        /// Attaches a polygon whose vertices are relative to the body's position.
        /// </summary>
        public static Fixture AttachPolygon(Vertices vertices, float density, Body body, object userData = null)
        {
            return new Fixture(body, 0, new Vertices(vertices), density, userData);
        }

        /// <summary>
        /// Attaches a width by height box centred on the body's position.
        /// </summary>
        public static Fixture AttachRectangle(float width, float height, float density, Body body, object userData = null)
        {
            Vertices box = new Vertices(4)
            {
                new Vector2(-width / 2, -height / 2),
                new Vector2(width / 2, -height / 2),
                new Vector2(width / 2, height / 2),
                new Vector2(-width / 2, height / 2)
            };
            return AttachPolygon(box, density, body, userData);
        }

        /// <summary>
        /// Attaches a circle centred on the body's position.
        /// </summary>
        public static Fixture AttachCircle(float radius, float density, Body body, object userData = null)
        {
            return new Fixture(body, radius, null, density, userData);
        }
    }
}
