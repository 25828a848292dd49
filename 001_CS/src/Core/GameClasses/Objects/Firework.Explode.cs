using System;
using Kraken.Core.Audio;
using Kraken.Core.Events;

namespace CS.Core.GameClasses.Objects
{
    public partial class Firework
    {
        /// <summary>
        /// Called when the rocket reaches the top of its flight: the rocket hides, the explosion
        /// bursts once where it stopped, and the firework removes itself when the particles have
        /// lived out their age.
        /// </summary>
        private void OnExplode()
        {
            if (IsDisposed()) return;
            _RocketSprite.Visible = false;
            _Explosion.Position = _RocketSprite.Position;
            _Explosion.Emitting = true;
            AudioManager.PlayAudio(_Rng.Next(2) == 0 ? "Firework" : "Firework1");
            new TimedCallback(TimeSpan.FromSeconds(PARTICLE_AGE), Dispose);
        }
    }
}
