// Stand-in for FarseerPhysics.Dynamics.Fixture: a circle or polygon shape attached to a body.
using System;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// Called when two fixtures start touching, with the fixture that holds the handler first.
    /// Returning false cancels the contact.
    /// </summary>
    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    public class Fixture : IDisposable
    {
        internal readonly float Radius;
        internal readonly Vertices Vertices;

        internal Fixture(Body body, float radius, Vertices vertices, float density, object userData)
        {
            Body = body;
            Radius = radius;
            Vertices = vertices;
            Density = density;
            UserData = userData;
            Friction = 0.2f;
            CollisionCategories = Category.Cat1;
            CollidesWith = Category.All;
            body.AddFixture(this);
        }

        public event OnCollisionEventHandler OnCollision;

        public Body Body { get; private set; }

        public object UserData { get; set; }

        public float Density { get; }

        public float Friction { get; set; }

        public float Restitution { get; set; }

        public Category CollisionCategories { get; set; }

        public Category CollidesWith { get; set; }

        internal bool IsCircle
        {
            get { return Vertices == null; }
        }

        internal float Area
        {
            get { return IsCircle ? (float)Math.PI * Radius * Radius : Vertices.GetArea(); }
        }

        /// <summary>
        /// Detaches the fixture from its body and drops its handlers.
        /// </summary>
        public void Dispose()
        {
            if (Body != null)
            {
                Body.RemoveFixture(this);
                Body = null;
            }
            OnCollision = null;
        }

        internal bool ShouldCollide(Fixture other)
        {
            return (CollidesWith & other.CollisionCategories) != 0 && (CollisionCategories & other.CollidesWith) != 0;
        }

        /// <summary>
        /// Runs every handler; the contact stays enabled only if all of them return true.
        /// </summary>
        internal bool RaiseCollision(Fixture other, Contact contact)
        {
            bool enabled = true;
            if (OnCollision != null)
            {
                foreach (OnCollisionEventHandler handler in OnCollision.GetInvocationList())
                {
                    enabled = handler(this, other, contact) && enabled;
                }
            }
            return enabled;
        }

        /// <summary>
        /// The world-space centre of a circle.
        /// </summary>
        internal Vector2 GetCentre()
        {
            return Body.Position;
        }

        /// <summary>
        /// The world-space bounding box of a polygon, after the body's rotation.
        /// </summary>
        internal void GetBounds(out Vector2 min, out Vector2 max)
        {
            float cos = (float)Math.Cos(Body.Rotation);
            float sin = (float)Math.Sin(Body.Rotation);
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 v in Vertices)
            {
                Vector2 p = Body.Position + new Vector2(v.X * cos - v.Y * sin, v.X * sin + v.Y * cos);
                min = new Vector2(Math.Min(min.X, p.X), Math.Min(min.Y, p.Y));
                max = new Vector2(Math.Max(max.X, p.X), Math.Max(max.Y, p.Y));
            }
        }
    }
}
