// Stand-in for FarseerPhysics.Factories.BodyFactory: creates a static body at the origin holding one shape.
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Factories
{
    /// <summary>
    /// Makes a body, attaches one shape of the given density to it, and returns the body.
    /// </summary>
    public static class BodyFactory
    {
        public static Body CreateRectangle(World world, float width, float height, float density, object userData = null)
        {
            Body body = new Body(world, userData);
            FixtureFactory.AttachRectangle(width, height, density, body);
            return body;
        }

        public static Body CreateCircle(World world, float radius, float density, object userData = null)
        {
            Body body = new Body(world, userData);
            FixtureFactory.AttachCircle(radius, density, body);
            return body;
        }

        public static Body CreatePolygon(World world, Vertices vertices, float density, object userData = null)
        {
            Body body = new Body(world, userData);
            FixtureFactory.AttachPolygon(vertices, density, body);
            return body;
        }
    }
}
