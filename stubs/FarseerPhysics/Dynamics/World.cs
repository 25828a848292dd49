// Stand-in for FarseerPhysics.Dynamics.World: steps bodies under gravity and resolves their contacts.
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// Each step moves the bodies by plain Euler integration, then finds the fixtures that overlap
    /// (circle against circle, circle or polygon against a polygon's bounding box), pushes them apart
    /// and applies restitution and friction impulses. OnCollision handlers run when a pair starts
    /// touching, and their answer holds until the pair separates.
    /// </summary>
    public class World
    {
        private readonly List<Body> _Bodies = new List<Body>();
        private Dictionary<(Fixture, Fixture), Contact> _Contacts = new Dictionary<(Fixture, Fixture), Contact>();

        public World(Vector2 gravity)
        {
            Gravity = gravity;
        }

        public Vector2 Gravity { get; set; }

        public List<Body> BodyList
        {
            get { return _Bodies; }
        }

        public void RemoveBody(Body body)
        {
            _Bodies.Remove(body);
            body.World = null;
        }

        /// <summary>
        /// Removes every body.
        /// </summary>
        public void Clear()
        {
            foreach (Body body in _Bodies.ToArray())
            {
                RemoveBody(body);
            }
            _Contacts.Clear();
        }

        /// <summary>
        /// Advances the world by dt seconds in one step.
        /// </summary>
        public void Step(float dt)
        {
            if (dt <= 0) return;
            Body[] bodies = _Bodies.Where(b => b.Enabled).ToArray();

            foreach (Body body in bodies.Where(b => b.BodyType != BodyType.Static))
            {
                if (body.BodyType == BodyType.Dynamic)
                {
                    body.LinearVelocity += Gravity * dt;
                    body.AngularVelocity *= 1 / (1 + dt * body.AngularDamping);
                }
                body.Position += body.LinearVelocity * dt;
                body.Rotation += body.AngularVelocity * dt;
            }

            Fixture[] fixtures = bodies.SelectMany(b => b.FixtureList).ToArray();
            Dictionary<(Fixture, Fixture), Contact> touching = new Dictionary<(Fixture, Fixture), Contact>();
            for (int i = 0; i < fixtures.Length; i++)
            {
                for (int j = i + 1; j < fixtures.Length; j++)
                {
                    Fixture a = fixtures[i];
                    Fixture b = fixtures[j];
                    if (a.Body == null || b.Body == null || a.Body == b.Body || (a.Body.InverseMass == 0 && b.Body.InverseMass == 0) || !a.ShouldCollide(b)) continue;
                    Vector2 normal;
                    float depth;
                    if (!Overlap(a, b, out normal, out depth)) continue;

                    Contact contact;
                    if (!_Contacts.TryGetValue((a, b), out contact))
                    {
                        contact = new Contact(a, b);
                        bool enabledA = a.RaiseCollision(b, contact);
                        bool enabledB = b.RaiseCollision(a, contact);
                        contact.Enabled = enabledA && enabledB;
                    }
                    touching[(a, b)] = contact;
                    // A handler may have removed or disposed either body.
                    if (contact.Enabled && a.Body != null && b.Body != null)
                    {
                        Resolve(a, b, normal, depth);
                    }
                }
            }
            _Contacts = touching;
        }

        internal void AddBody(Body body)
        {
            _Bodies.Add(body);
        }

        /// <summary>
        /// Whether the two shapes overlap; normal points from a to b and depth is how far they
        /// overlap along it.
        /// </summary>
        private static bool Overlap(Fixture a, Fixture b, out Vector2 normal, out float depth)
        {
            if (a.IsCircle && b.IsCircle)
            {
                Vector2 d = b.GetCentre() - a.GetCentre();
                float dist = d.Length();
                normal = dist > 0 ? d / dist : new Vector2(0, 1);
                depth = a.Radius + b.Radius - dist;
                return depth > 0;
            }
            if (a.IsCircle)
            {
                bool hit = CircleBox(a, b, out normal, out depth);
                normal = -normal;
                return hit;
            }
            if (b.IsCircle)
            {
                return CircleBox(b, a, out normal, out depth);
            }

            Vector2 minA, maxA, minB, maxB;
            a.GetBounds(out minA, out maxA);
            b.GetBounds(out minB, out maxB);
            float overlapX = Math.Min(maxA.X, maxB.X) - Math.Max(minA.X, minB.X);
            float overlapY = Math.Min(maxA.Y, maxB.Y) - Math.Max(minA.Y, minB.Y);
            bool bIsRight = minB.X + maxB.X > minA.X + maxA.X;
            bool bIsBelow = minB.Y + maxB.Y > minA.Y + maxA.Y;
            if (overlapX < overlapY)
            {
                normal = new Vector2(bIsRight ? 1 : -1, 0);
                depth = overlapX;
            }
            else
            {
                normal = new Vector2(0, bIsBelow ? 1 : -1);
                depth = overlapY;
            }
            return overlapX > 0 && overlapY > 0;
        }

        /// <summary>
        /// Circle against a polygon's bounding box; normal points from the box to the circle.
        /// </summary>
        private static bool CircleBox(Fixture circle, Fixture box, out Vector2 normal, out float depth)
        {
            Vector2 min, max;
            box.GetBounds(out min, out max);
            Vector2 centre = circle.GetCentre();
            Vector2 closest = new Vector2(Math.Clamp(centre.X, min.X, max.X), Math.Clamp(centre.Y, min.Y, max.Y));
            Vector2 d = centre - closest;
            float dist = d.Length();
            if (dist > 0)
            {
                normal = d / dist;
                depth = circle.Radius - dist;
                return depth > 0;
            }

            // The centre is inside the box: leave by the nearest side.
            float left = centre.X - min.X, right = max.X - centre.X, top = centre.Y - min.Y, bottom = max.Y - centre.Y;
            float nearest = Math.Min(Math.Min(left, right), Math.Min(top, bottom));
            normal = nearest == left ? new Vector2(-1, 0) : nearest == right ? new Vector2(1, 0) : nearest == top ? new Vector2(0, -1) : new Vector2(0, 1);
            depth = nearest + circle.Radius;
            return true;
        }

        /// <summary>
        /// Separates the bodies in proportion to their inverse masses, then applies the bounce and
        /// friction impulses. A circle touching something is given the spin of rolling along it.
        /// </summary>
        private static void Resolve(Fixture a, Fixture b, Vector2 normal, float depth)
        {
            Body bodyA = a.Body;
            Body bodyB = b.Body;
            float invA = bodyA.InverseMass;
            float invB = bodyB.InverseMass;
            float invSum = invA + invB;

            Vector2 correction = normal * (depth / invSum);
            bodyA.Position -= correction * invA;
            bodyB.Position += correction * invB;

            Vector2 relative = bodyB.LinearVelocity - bodyA.LinearVelocity;
            float closing = Vector2.Dot(relative, normal);
            if (closing < 0)
            {
                float restitution = Math.Max(a.Restitution, b.Restitution);
                float j = -(1 + restitution) * closing / invSum;
                bodyA.LinearVelocity -= normal * (j * invA);
                bodyB.LinearVelocity += normal * (j * invB);

                Vector2 tangentVelocity = relative - normal * closing;
                float speed = tangentVelocity.Length();
                if (speed > 0)
                {
                    Vector2 tangent = tangentVelocity / speed;
                    float friction = (float)Math.Sqrt(a.Friction * b.Friction);
                    float jt = Math.Min(speed / invSum, j * friction);
                    bodyA.LinearVelocity += tangent * (jt * invA);
                    bodyB.LinearVelocity -= tangent * (jt * invB);
                }
            }

            // Rolling: the contact point, a radius away along the normal, is at rest.
            Vector2 side = new Vector2(normal.Y, -normal.X);
            if (a.IsCircle && invA > 0) bodyA.AngularVelocity = Vector2.Dot(bodyA.LinearVelocity, side) / a.Radius;
            if (b.IsCircle && invB > 0) bodyB.AngularVelocity = -Vector2.Dot(bodyB.LinearVelocity, side) / b.Radius;
        }
    }
}
