// Stand-in for FarseerPhysics' collision categories and body types.
using System;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// Collision filter bits: two fixtures meet when each one's CollidesWith holds a bit of the
    /// other's CollisionCategories.
    /// </summary>
    [Flags]
    public enum Category
    {
        None = 0,
        All = int.MaxValue,
        Cat1 = 1,
        Cat2 = 2,
        Cat3 = 4,
        Cat4 = 8,
        Cat5 = 16,
        Cat6 = 32,
        Cat7 = 64,
        Cat8 = 128
    }

    /// <summary>
    /// Static bodies never move; kinematic bodies move by their velocity only; dynamic bodies also
    /// feel gravity, impulses and collisions.
    /// </summary>
    public enum BodyType
    {
        Static,
        Kinematic,
        Dynamic
    }
}
