/*
 * Spawns a pterodactyl on a random side once more than five seconds have accrued, then every ten
 * seconds after that, and prunes any that have disposed themselves. While turbo is on or the
 * controller is disabled, no time accrues and nothing spawns, but pruning continues. Dispose
 * disposes every tracked pterodactyl and empties the list.
 */
#region

using System;
using System.Collections.Generic;
using Kraken.Core;
using Object = Kraken.Core.Object;
using Random = System.Random;

#endregion

namespace CS.Core.GameClasses.Objects.Areas
{
    internal class CavemanController : AmbientController
    {
        private static readonly Random _Rng = new Random();
        private readonly List<Pterodactyl> _Pterodactyls = new List<Pterodactyl>();
        private TimeSpan _PterodactylInterval = TimeSpan.FromSeconds(5);
        private TimeSpan _LastPtero = TimeSpan.Zero;

        public override void Init()
        {
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (Game.TurboActive || !Enabled)
            {
                _Pterodactyls.RemoveAll(p => p.IsDisposed());
                return;
            }

            _LastPtero += timeSinceLastUpdate;
            if (_LastPtero > _PterodactylInterval)
            {
                // Subtracting rather than zeroing keeps the overshoot: at 5.02 s elapsed, 0.02 s
                // carries into the next 10 s wait.
                _LastPtero -= _PterodactylInterval;
                _PterodactylInterval = TimeSpan.FromSeconds(10);
                var left = _Rng.NextDouble() >= 0.5;
                _Pterodactyls.Add(new Pterodactyl(left));
            }

            _Pterodactyls.RemoveAll(p => p.IsDisposed());
        }

        public override void Dispose()
        {
            base.Dispose();
            foreach (var pterodactyl in _Pterodactyls)
                pterodactyl.Dispose();

            _Pterodactyls.Clear();
        }
    }
}
