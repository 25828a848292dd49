// Stand-in for FarseerPhysics.Dynamics.Contacts.Contact: a touch between two fixtures found by World.Step.
using FarseerPhysics.Dynamics;

namespace FarseerPhysics.Dynamics.Contacts
{
    public class Contact
    {
        internal Contact(Fixture fixtureA, Fixture fixtureB)
        {
            FixtureA = fixtureA;
            FixtureB = fixtureB;
            Enabled = true;
        }

        public Fixture FixtureA { get; }

        public Fixture FixtureB { get; }

        /// <summary>
        /// False when a collision handler cancelled the contact; the two fixtures then pass through
        /// each other until they separate.
        /// </summary>
        public bool Enabled { get; set; }
    }
}
