/*
 * Spawns Irish-area clovers in timed batches and tracks them until they are disposed. Disposed
 * clovers are removed at the start of every Update, including when turbo is on or the controller
 * is disabled, and only then is spawning skipped. Init sets the first gap to 10–19 seconds. Later
 * gaps are 7–14 seconds.
 */
using System;
using System.Collections.Generic;
using Kraken;
using Kraken.Core;

namespace CS.Core.GameClasses.Objects.Areas
{
    internal class IrishController : AmbientController
    {
        private static readonly Random _Rng = new Random();
        private readonly List<Clover> _ActiveClovers = new List<Clover>();
        private TimeSpan _CloverInterval = TimeSpan.FromSeconds(5);
        private TimeSpan _TimeSinceSpawn;

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            _ActiveClovers.RemoveAll(c => c.IsDisposed());

            // This check comes after the purge, so finished clovers leave the list even while
            // spawning is paused.
            if (Game.TurboActive || !Enabled)
            {
                return;
            }

            _TimeSinceSpawn += timeSinceLastUpdate;
            if (_TimeSinceSpawn > _CloverInterval)
            {
                _TimeSinceSpawn -= _CloverInterval;

                _CloverInterval = TimeSpan.FromSeconds(_Rng.Next(7, 15));

                bool lockBelow = _Rng.NextDouble() >= 0.5f;

                // The bound is drawn again on each check. Below-reel batches draw from 3–5 and
                // mixed batches from 4–7.
                for (int i = 0; i < (lockBelow ? _Rng.Next(3, 6) : _Rng.Next(4, 8)); i++)
                {
                    _ActiveClovers.Add(new Clover(lockBelow));
                }
            }
        }

        public override void Init()
        {
            _CloverInterval = TimeSpan.FromSeconds(_Rng.Next(10, 20));
        }

        public override void Dispose()
        {
            // The base disposal runs before the clovers are disposed and the list is cleared.
            base.Dispose();
            foreach (Clover c in _ActiveClovers)
            {
                c.Dispose();
            }
            _ActiveClovers.Clear();
        }
    }
}
