/*
 * Emits CPU-simulated particles from random points on a set of line segments, choosing segments in
 * proportion to their length. SetSpawnLines measures each segment and stores it with its share of
 * the total length. CalculateSpawnPosition, an override of the base system's hook, uses those
 * shares to pick a segment and then a point along it. The emitter starts invisible and not
 * emitting, and spawning needs at least one line, so lines should be set before emission is turned
 * on.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.Assets;

namespace Kraken.Core.Graphics.Sprites.Effects
{
    /// <summary>
    ///     A Cpu based particle emitter class
    /// </summary>
    public class VectorParticleEmitter : CpuParticleSystem
    {
        /// <summary>
        /// Each entry holds a start point, an end point and the segment's length as a fraction of
        /// the total. After SetSpawnLines the fractions sum to 1.
        /// </summary>
        protected readonly List<Tuple<OpenTK.Vector2, OpenTK.Vector2, double>> _SpawnLines = new List<Tuple<OpenTK.Vector2, OpenTK.Vector2, double>>();

        public VectorParticleEmitter(int particles = 1000)
            : base(particles, 10, 65535)
        {
            ColourMode = ColourChangeMode.LERP;

            ParticleAge = 0.1f;
            SpawnRate = 0.005f;
            Texture = TextureManager.GetTexture("Graphics\\Effects\\Particle.png", true);
            Z = 99;
            Visible = false;

            SetEmitting(false);
        }

        /// <summary>
        /// Needs at least one spawn line; with none, the index falls to -1 and reading the list
        /// throws. Example with weights 0.75 and 0.25: a draw of 0.5 leaves -0.25 after the first
        /// weight and picks segment 0. A draw of 0.8 leaves 0.05, then -0.2, and picks segment 1.
        /// </summary>
        protected override OpenTK.Vector2 CalculateSpawnPosition()
        {
            double randomNumber = _Random.NextDouble();
            var chosenIndex = _SpawnLines.Count;
            for (var tupleIdx = 0; tupleIdx < _SpawnLines.Count; tupleIdx++)
            {
                randomNumber -= _SpawnLines[tupleIdx].Item3;
                if (randomNumber > 0)
                {
                    continue;
                }

                chosenIndex = tupleIdx;
                break;
            }

            // Rounding can leave the remainder slightly positive after the last weight; in that
            // case the last segment is taken.
            if (chosenIndex >= _SpawnLines.Count)
            {
                chosenIndex = _SpawnLines.Count - 1;
            }

            // A percentage of 0 gives the end point Item2, and values near 1 approach the start
            // point Item1.
            var randomPercentage = (float)_Random.NextDouble();
            return _SpawnLines[chosenIndex].Item1 * randomPercentage + _SpawnLines[chosenIndex].Item2 * (1f - randomPercentage);
        }

        public virtual void SetSpawnLines(IEnumerable<Tuple<OpenTK.Vector2, OpenTK.Vector2>> newSpawnLines)
        {
            // The old lines are dropped before the new sequence is read, so an exception while
            // enumerating it leaves the emitter with no spawn lines.
            if (_SpawnLines.Count > 0)
            {
                _SpawnLines.Clear();
            }

            // Lengths are collected first because each weight needs the total. If every segment
            // has zero length, each weight is 0/0, which is NaN. Comparisons with NaN are false,
            // so CalculateSpawnPosition then always picks the first segment.
            var totalLength = 0.0;
            var tempSpawnLines = new List<Tuple<OpenTK.Vector2, OpenTK.Vector2, double>>();
            foreach (var spawnLine in newSpawnLines)
            {
                var lineLength = Math.Sqrt(Math.Pow(spawnLine.Item1.X - spawnLine.Item2.X, 2) + Math.Pow(spawnLine.Item1.Y - spawnLine.Item2.Y, 2));
                tempSpawnLines.Add(new Tuple<OpenTK.Vector2, OpenTK.Vector2, double>(spawnLine.Item1, spawnLine.Item2, lineLength));
                totalLength += lineLength;
            }

            foreach (var t in tempSpawnLines)
            {
                _SpawnLines.Add(new Tuple<OpenTK.Vector2, OpenTK.Vector2, double>(t.Item1, t.Item2, t.Item3 / totalLength));
            }

        }
    }
}
