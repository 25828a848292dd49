// Stand-in for FarseerPhysics.Dynamics.Body: a rigid body with a position, a rotation, velocities and its fixtures.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public class Body
    {
        private float _Mass = 1;

        internal Body(World world, object userData)
        {
            World = world;
            UserData = userData;
            BodyType = BodyType.Static;
            Enabled = true;
            FixtureList = new List<Fixture>();
            world.AddBody(this);
        }

        public World World { get; internal set; }

        public object UserData { get; set; }

        public BodyType BodyType { get; set; }

        public List<Fixture> FixtureList { get; }

        /// <summary>
        /// A disabled body neither moves nor collides.
        /// </summary>
        public bool Enabled { get; set; }

        public Vector2 Position { get; set; }

        /// <summary>
        /// Rotation in radians.
        /// </summary>
        public float Rotation { get; set; }

        public Vector2 LinearVelocity { get; set; }

        /// <summary>
        /// Radians per second.
        /// </summary>
        public float AngularVelocity { get; set; }

        public float AngularDamping { get; set; }

        /// <summary>
        /// Density times area over all fixtures; 1 when that is zero.
        /// </summary>
        public float Mass
        {
            get { return _Mass; }
        }

        /// <summary>
        /// Reads the first fixture's friction; setting applies to every fixture.
        /// </summary>
        public float Friction
        {
            get { return FixtureList.Count > 0 ? FixtureList[0].Friction : 0; }
            set { FixtureList.ForEach(f => f.Friction = value); }
        }

        /// <summary>
        /// Reads the first fixture's restitution; setting applies to every fixture.
        /// </summary>
        public float Restitution
        {
            get { return FixtureList.Count > 0 ? FixtureList[0].Restitution : 0; }
            set { FixtureList.ForEach(f => f.Restitution = value); }
        }

        /// <summary>
        /// Reads the first fixture's categories; setting applies to every fixture.
        /// </summary>
        public Category CollisionCategories
        {
            get { return FixtureList.Count > 0 ? FixtureList[0].CollisionCategories : Category.Cat1; }
            set { FixtureList.ForEach(f => f.CollisionCategories = value); }
        }

        internal float InverseMass
        {
            get { return BodyType == BodyType.Dynamic ? 1 / _Mass : 0; }
        }

        public void SetTransform(Vector2 position, float rotation)
        {
            Position = position;
            Rotation = rotation;
        }

        /// <summary>
        /// Changes the velocity of a dynamic body by impulse / mass.
        /// </summary>
        public void ApplyLinearImpulse(Vector2 impulse)
        {
            if (BodyType != BodyType.Dynamic) return;
            LinearVelocity += impulse * InverseMass;
        }

        internal void AddFixture(Fixture fixture)
        {
            FixtureList.Add(fixture);
            UpdateMass();
        }

        internal void RemoveFixture(Fixture fixture)
        {
            FixtureList.Remove(fixture);
            UpdateMass();
        }

        private void UpdateMass()
        {
            float mass = 0;
            foreach (Fixture f in FixtureList)
            {
                mass += f.Density * f.Area;
            }
            _Mass = mass > 0 ? mass : 1;
        }
    }
}
