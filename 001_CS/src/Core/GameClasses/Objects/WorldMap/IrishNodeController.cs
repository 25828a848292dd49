/*
 * Spawns Clover objects in waves. Each SpawnClover call adds clovers within the given bounds, then
 * schedules itself again through a TimedCallback after 3000 to 4999 ms. Spawning therefore repeats
 * from construction until Dispose cancels the pending callback, and Update drops clovers that have
 * disposed themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CS.Core.GameClasses.Objects.Areas;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.Layout;

namespace CS.Core.GameClasses.Objects.WorldMap
{
    internal class IrishNodeController : AmbientController
    {
        private static readonly Random _Rng = new Random ();

        private TimedCallback _CloverSpawn;

        private readonly List<Clover> _Clovers = new List<Clover> ();

        private readonly Anchor _SignAnchor;
        private readonly Rect _Bounds;

        public IrishNodeController(Rect bounds, Anchor parentAnchor)
        {
            _SignAnchor = parentAnchor;
            _Bounds = bounds;
            SpawnClover ();
        }

        private void SpawnClover()
        {
            for (var i = 0; i < _Rng.Next (1, 4); i++) //spawn 1,2 or 3 clovers at a time
                _Clovers.Add (new Clover (_SignAnchor, _Bounds));

            // Each call replaces _CloverSpawn with the newest callback, so Dispose only has to
            // cancel that one.
            _CloverSpawn = new TimedCallback (TimeSpan.FromMilliseconds (_Rng.Next (3000, 5000)), SpawnClover);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // ToList takes a copy, so removing from _Clovers does not alter the sequence being
            // enumerated.
            foreach (var clover in _Clovers.Where (s => s.IsDisposed ()).ToList ())
            {
                _Clovers.Remove (clover);
            }
        }

        public override void Init()
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            // Cancelling the pending callback ends the self-rescheduling chain started in the
            // constructor.
            _CloverSpawn?.CancelTimer ();
            _CloverSpawn = null;
            foreach (var clover in _Clovers)
                clover.Dispose();
            _Clovers.Clear();
        }
    }
}
