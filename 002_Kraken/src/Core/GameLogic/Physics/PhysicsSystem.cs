using System;
using System.Linq;
using FarseerPhysics.Common;
using FarseerPhysics.Common.PolygonManipulation;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Kraken.Core.GameLogic.Physics
{
    /// <summary>
    /// Wrapper for Farseer Physics.
    /// <para> In order to manage box2D world updates within the normal update cycle for Kraken, this object
    /// </para>
    /// and method should also be called within the same update thread, which binds it to the UpdatesServvice engine.
    /// </summary>
    public class PhysicsSystem : Object, IUpdateable
    {
        /// <summary>
        /// Farseer controlled physics world reference.
        /// </summary>
        private readonly World _World;

       

        protected bool _Paused;

        /// <summary>
        /// Standard initialisation. Sets up the world with a downward gravity of 0.4
        /// and registers the object to be called within the standard UpdateService system.
        /// </summary>
        public PhysicsSystem() : base()
        {
            // Gravity is 0.4 on +Y. Farseer has no notion of screen "down", so the direction
            // follows whatever Y axis the caller's coordinates use.
            _World = new World(new Vector2(0, 0.4f));
            UpdateService.RegisterUpdateableObject(this);
        }

      

        /// <summary>
        /// Update call as per farseer
        /// Updates the world state, in line with the elapsed time in seconds.
        /// </summary>
        /// <param name="timeSinceUpdate">TimeSpan describing the difference from
        ///the previous world state.</param>
        public virtual void Update(TimeSpan timeSinceUpdate)
        {
            // The step uses the real elapsed time, so a long frame makes one large, less stable
            // step. For example, 0.5 s advances the simulation half a second in one go.
            _World.Step((float)timeSinceUpdate.TotalSeconds);
        }

        public virtual bool CanUpdate()
        {
            return !_Paused;
        }

        /// <summary>
        /// Cleanup function.
        /// </summary>
        public override void Dispose()
        {
            // We must de-reference this, otherwise the garbage collector
            // cannot clean us up, and we'll parse empty objects.
            UpdateService.UnRegisterUpdateableObject(this);
            // Unregistering comes first, so no update can step a world that is being cleared.
            _World.Clear();
        }

        /// <summary>
        /// Check is the physics engine is paused.
        /// </summary>
        /// <returns><c>True</c>, if paused, <c>false</c> otherwise.</returns>
        public virtual bool IsPaused()
        {
            return _Paused;
        }

        /// <summary>
        /// Sets the paused flag for the update call.
        /// </summary>
        /// <param name="paused">New value for the paused flag.</param>
        public virtual void SetPaused(bool paused)
        {
            _Paused = paused;
        }

        /// <summary>
        /// Returns a reference to the physics world.
        /// </summary>
        /// <returns>The world instance object.</returns>
        public virtual World GetWorld()
        {
            return _World;
        }

        /// <summary>
        /// Helper method for simple farseer rectangle. Density is statically set at 10.
        /// </summary>
        /// <param name="size">Rect object defining the size/position of the fixture.</param>
        /// <returns>A fixture object from Farseer for more specialised tweaking.</returns>
        public Fixture CreateRectangle(Rect size)
        {
            // Farseer creates the rectangle centred on the body origin, so the body is placed
            // at the centre of the rect.
            var body = BodyFactory.CreateRectangle(_World, size.Width, size.Height, 10, null);
            body.Position = size.Center();
            // Each factory body carries a single fixture, so index 0 is the shape just created.
            return (body.FixtureList[0]);
        }

        /// <summary>
        /// Helper method for simple farseer rectangle. Density is statically set at 10.
        /// Directly uses position and size from Farseer.
        /// </summary>
        /// <param name="size">Vector2 defining the size of the fixture.</param>
        /// <param name="position">Vector2 defining the position of the fixture.</param>
        /// <returns>A fixture object from Farseer for more specialised tweaking.</returns>
        public Fixture CreateRectangle(Vector2  size, Vector2 position)
        {
            var body = BodyFactory.CreateRectangle(_World, (size.X), (size.Y), 10, null);
            body.Position = position;
            return (body.FixtureList[0]);
        }

        /// <summary>
        /// Removes body from physics system.
        /// </summary>
        /// <param name="f">Farseer Fixture object.</param>
        public void RemoveFixture(Fixture f)
        {
            if (f!=null)
            {
                // Removing the body also drops its fixtures from the world; the fixture is then
                // disposed separately.
                _World.RemoveBody(f.Body);
            }
            if (f!=null)
            {
                 f.Dispose();
            }
        }
        /// <summary>
        /// Helper method for simple farseer Circle. Density is statically set at 1.
        /// </summary>
        /// <param name="radius">Radius of the circle as a float value.</param>
        /// <param name="position">Position for centre of the circle in X,Y float coords.</param>
        /// <returns>A fixture object from Farseer for more specialised tweaking.</returns>
        public Fixture CreateCircle(float radius, Vector2 position)
        {
            var body = BodyFactory.CreateCircle(_World, radius, 1, null);
            // SetTransform places the centre and resets the rotation to 0.
            body.SetTransform(position, 0);
            return (body.FixtureList[0]);
        }

        /// <summary>
        /// Helper method for simple farseer triangle. Density is statically set at 1.
        /// </summary>
        /// <param name="size">Vector2 defining scale of the triangle.</param>
        /// <param name="position">Vector2 defining position of the triangle.</param>
        /// <returns>A fixture object from Farseer for more specialised tweaking.</returns>
        public Fixture CreateTriangle(Vector2 size, Vector2 position)
        {
            Vector2 halfSize = size * 0.5f;

            Vertices verts = new Vertices(3);
            // A right triangle with its right angle at (-x,+y). For size (4,2) the vertices are
            // (-2,-1), (2,1) and (-2,1), listed clockwise in y-up terms.
            verts.Add(new Vector2(-1 * halfSize.X, -1 * halfSize.Y));
            verts.Add(new Vector2(1 * halfSize.X, 1 * halfSize.Y));
            verts.Add(new Vector2(-1 * halfSize.X, 1 * halfSize.Y));
            // CreatePolygon attaches one fixture from verts, and that fixture is returned.
            var body = BodyFactory.CreatePolygon(_World, verts, 1);
            var f = body.FixtureList[0];
            body.Position = position;
            return f;
        }

        /// <summary>
        /// Creates a polygonal fixture in the physics world from a sequential array of Vector2 points.
        /// Density is statically set at 10.
        /// </summary>
        /// <param name="position">Unused.</param>
        /// <param name="positionArray">Sequential list of 2d points defining the polygon shapre.</param>
        /// <param name="uniqueid">A unique string. Unused.</param>
        /// <returns>A fixture object from Farseer for more specialised tweaking.</returns>
        public Fixture CreatePolygon(Vector2 position, Vector2[] positionArray, string uniqueid)
        {
            Vertices ver = new Vertices(positionArray.Length);
            // Each OpenTK vector is cast to the XNA Vector2 type Farseer expects. Position and
            // uniqueid are never read, so the body sits at the origin.
            ver.AddRange(positionArray.Select(v => (Microsoft.Xna.Framework.Vector2)v).ToArray());
              var body = BodyFactory.CreatePolygon(_World, ver, 10);

            return body.FixtureList[0];
        }
    }
}
