/*
 * Runs an ambient bee animation for a world-map area. Eight node positions become a one-way graph,
 * with edges set by hand in the constructor, and one bee is placed on each of the first seven
 * nodes. Each bee flies toward a neighbour of its current node, chosen at random when it arrives.
 * It accelerates toward that target with damping and snaps onto it once close. Two sprites per bee
 * are toggled to make a two-frame wing animation. The controller only builds and disposes the
 * bees: its own Update is empty, so bee movement depends on each Bee's Update being run.
 */
using System.Collections.Generic;
using System.Linq;
using CS.Core.GameClasses.Objects.Areas;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using Math = System.Math;

namespace CS.Core.GameClasses.Objects.WorldMap
{
    class ForestNodeController : AmbientController
    {
        /// <summary>
        /// One generator is shared by all bees, so their target choices come from a single random
        /// sequence.
        /// </summary>
        private static readonly System.Random _RNG = new System.Random ();

        /// <summary>
        /// _CurrentNode is the node the bee is heading to, or the node it sits on once
        /// _CurrentPosition equals that node's position.
        /// </summary>
        internal sealed class Bee : GameObject
        {
            private readonly Sprite _Sprite1;
            private readonly Sprite _Sprite2;

            private Node _CurrentNode;
            private Vector2 _CurrentPosition;
            private readonly System.TimeSpan _FrameChangeInterval = System.TimeSpan.FromMilliseconds (60);
            private bool _ShowingFrameOne = true;
            private System.TimeSpan _TimeSinceLastFrameChange = System.TimeSpan.Zero;
            private Vector2 _Velocity = Vector2.Zero;

            public Bee(Anchor parentAnchor, Node node) : base (true)
            {
                _CurrentNode = node;

                this.ParentAnchor = parentAnchor;
                // Both sprites start visible at the starting node. The first frame swap in Update
                // hides one of them.
                _Sprite1 = new Sprite (LayoutOrders.GetZValue ("WorldMapAmbient"), "Graphics/GameWide/AmbientEffects/BG_Bee_1.png") { ParentAnchor = parentAnchor, Visible = true, Offset = _CurrentNode.Position };
                _Sprite2 = new Sprite (LayoutOrders.GetZValue ("WorldMapAmbient"), "Graphics/GameWide/AmbientEffects/BG_Bee_2.png") { ParentAnchor = parentAnchor, Visible = true, Offset = _CurrentNode.Position };

                _CurrentPosition = _CurrentNode.Position;
            }

            public override void Dispose()
            {
                _Sprite1?.Dispose();
                _Sprite2?.Dispose();
                base.Dispose();
            }

            public override void Update(System.TimeSpan timeSinceLastUpdate)
            {
                // Exact equality holds right after construction and after the snap below. So the
                // first Update always picks a target, and the sprites do not move in that update.
                if (_CurrentPosition == _CurrentNode.Position)
                {
                    //Select new target
                    var i = _RNG.Next (_CurrentNode.Neighbours.Count);
                    // Random.Next(count) returns 0 to count-1, and every node built here has at
                    // least two neighbours, so the index is valid. Edges are one-way, so a bee can
                    // only head back along an edge listed on its new node.
                    _CurrentNode = _CurrentNode.Neighbours[i];
                }
                else
                {
                    //Move to that new target
                    var dir = _CurrentNode.Position - _CurrentPosition;
                    dir.Normalize ();
                    // Acceleration is 350 units/s² along the unit direction. At 60 updates per
                    // second (dt about 0.0167), velocity gains about 5.8 per update, so the bee
                    // can overshoot and curve back toward the target.
                    _Velocity += dir * (float)timeSinceLastUpdate.TotalSeconds * 350f;
                    _CurrentPosition += _Velocity * (float)timeSinceLastUpdate.TotalSeconds;
                    // Damping is applied per update, not per second. A higher update rate
                    // therefore takes off more speed each second.
                    _Velocity *= .98f;
                    float xDist = _CurrentNode.Position.X - _CurrentPosition.X;
                    float yDist = _CurrentNode.Position.Y - _CurrentPosition.Y;
                    //If we're sufficiently close, "snap" to the target.
                    if (Math.Abs (xDist) < 5 && Math.Abs (yDist) < 5)
                        _CurrentPosition = _CurrentNode.Position;

                    _Sprite1.SetOffset (_CurrentPosition);
                    _Sprite2.SetOffset (_CurrentPosition);
                }

                //Handle sprite swapping
                _TimeSinceLastFrameChange += timeSinceLastUpdate;
                // The accumulator keeps the remainder: with 70 ms accumulated the frame swaps and
                // 10 ms carries over. At most one swap happens per update, even if several
                // intervals have passed.
                if (_TimeSinceLastFrameChange > _FrameChangeInterval)
                {
                    _TimeSinceLastFrameChange -= _FrameChangeInterval;

                    _ShowingFrameOne = !_ShowingFrameOne;
                    _Sprite1.Visible = _ShowingFrameOne;
                    _Sprite2.Visible = !_ShowingFrameOne;
                }
            }
        }

        /// <summary>
        /// Graph vertex. Neighbours holds outgoing edges only, and the controller constructor fills
        /// them.
        /// </summary>
        internal class Node
        {
            public readonly List<Node> Neighbours;

            public Vector2 Position;

            public Node(Vector2 pos)
            {
                this.Position = pos;
                Neighbours = new List<Node> ();
            }
        }

        private readonly List<Bee> _ActiveBees = new List<Bee> ();
        private readonly List<Vector2> _NodePositions = new List<Vector2> { new Vector2 (-211, -649), new Vector2 (0, -694), new Vector2 (200, -625), new Vector2 (236, -417), new Vector2 (97, -213), new Vector2 (-196, -264), new Vector2 (-270, -456), new Vector2 (-74, 224) };

        public ForestNodeController(Anchor parentAnchor)
        {
            // Nodes keep the order of _NodePositions, which the index-based edge list below
            // depends on.
            var nodes = _NodePositions.Select(t => new Node(t)).ToList();

            nodes[0].Neighbours.Add (nodes[2]);
            nodes[0].Neighbours.Add (nodes[5]);

            nodes[1].Neighbours.Add (nodes[3]);
            nodes[1].Neighbours.Add (nodes[6]);
            nodes[1].Neighbours.Add (nodes[2]);

            nodes[2].Neighbours.Add (nodes[0]);
            nodes[2].Neighbours.Add (nodes[4]);

            nodes[3].Neighbours.Add (nodes[1]);
            nodes[3].Neighbours.Add (nodes[5]);
            nodes[3].Neighbours.Add (nodes[4]);

            nodes[4].Neighbours.Add (nodes[2]);
            nodes[4].Neighbours.Add (nodes[6]);
            nodes[4].Neighbours.Add (nodes[3]);

            nodes[5].Neighbours.Add (nodes[3]);
            nodes[5].Neighbours.Add (nodes[0]);

            nodes[6].Neighbours.Add (nodes[4]);
            nodes[6].Neighbours.Add (nodes[1]);
            nodes[6].Neighbours.Add (nodes[0]);

            nodes[7].Neighbours.Add (nodes[6]);
            nodes[7].Neighbours.Add (nodes[3]);

            // Bees start one each on nodes 0 to 6. Nothing keeps them apart afterwards, so several
            // bees can share a node.
            for (var i = 0; i < 7; i++)
                _ActiveBees.Add (new Bee (parentAnchor, nodes[i]));
        }

        public override void Dispose()
        {
            // Disposing each bee releases both of its sprites before the list is emptied.
            foreach (var bee in _ActiveBees)
                bee.Dispose();
            _ActiveBees.Clear();
            base.Dispose();
        }

        public override void Init()
        {
        }

        public override void Update(System.TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
