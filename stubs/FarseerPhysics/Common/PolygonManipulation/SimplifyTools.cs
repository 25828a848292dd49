// Stand-in for FarseerPhysics.Common.PolygonManipulation, which PhysicsSystem imports but calls nothing from.
namespace FarseerPhysics.Common.PolygonManipulation
{
    internal static class SimplifyTools
    {
    }
}
