/*
 * Keeps at most one dragon flying at a time. A random 3–6 second timer spawns a Dragon. Update
 * notices when that dragon has disposed itself and arms a new timer. Dispose cancels any pending
 * timer and tears down the live dragon.
 */
#region

using System;
using Kraken.Core;
using Kraken.Core.Events;
using Random = System.Random;

#endregion

namespace CS.Core.GameClasses.Objects.Areas
{
    internal class AsianController : AmbientController
    {
        private static readonly Random _Rng = new Random();
        private Dragon _ActiveDragon;
        private TimedCallback _DragonSpawn;

        internal AsianController()
        {
            _DragonSpawn = new TimedCallback(TimeSpan.FromMilliseconds(_Rng.Next(3000, 6000)), SpawnDragon);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (_ActiveDragon != null && _ActiveDragon.IsDisposed())
            {
                _ActiveDragon = null;
                // Uses the same 3000–5999 ms range as the constructor, since Random.Next excludes
                // its upper bound.
                _DragonSpawn = new TimedCallback(TimeSpan.FromMilliseconds(_Rng.Next(3000, 6000)), SpawnDragon);
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            _DragonSpawn?.CancelTimer();

            _DragonSpawn = null;
            _ActiveDragon?.Dispose();
            _ActiveDragon = null;
        }

        public override void Init()
        {
        }

        private void SpawnDragon()
        {
            // A coin flip picks above-reel or below-reel placement; the timer reference is dropped
            // because it has already fired.
            _ActiveDragon = new Dragon(_Rng.NextDouble() > .5);
            _DragonSpawn = null;
        }
    }
}
