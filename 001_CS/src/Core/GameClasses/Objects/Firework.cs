/*
 * Launches a firework. A rocket sprite is moved from the spawn point to a random point above it,
 * and a one-shot particle system on the same z layer is set up with a random light colour that
 * fades to transparent. The rocket's translate action is given OnExplode as its completion
 * callback, so the burst is tied to the end of the 0.8 second flight. Both the rocket and the
 * particle system are registered with AddSprite. Update does nothing, so all motion comes from the
 * animation controller and the particle system.
 */
using System;

using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Effects;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;

using OpenTK;

namespace CS.Core.GameClasses.Objects
{
    public partial class Firework : GameObject
    {
        #region Consts
        /// <summary>
        /// A rocket sprite that rises to a random point and then bursts into one shot of particles
        /// in a random light colour.
        /// </summary>
        private const int EMIT_RATE = 7000;

        private const float GRAVITY = 500f;
        private const int MAX_PARTICLES = 80;
        /// <summary>
        /// These ranges feed Random.Next, whose upper bound is excluded, so the rise is 500 to 899
        /// units and the sideways shift is -600 to 599. For example, draws of 300 and 700 send a
        /// rocket spawned at (0, 0) to (300, -700). The height is negated so the rocket moves up.
        /// </summary>
        private const int MAX_ROCKET_HEIGHT = 900;
        private const int MAX_ROCKET_X = 600;

        private const int MIN_ROCKET_HEIGHT = 500;
        private const int MIN_ROCKET_X = -600;

        private const float PARTICLE_X_VELOCITY = 275f;

        private const float PARTICLE_Y_VELOCITY = 500f;

        private const float PARTICLE_AGE = 1.25f;
        private const int PARTICLES_TO_ADD = 70;
        private const float ROCKET_TRAVEL_TIME = 0.8f;

        #endregion

        #region Variables

        Sprite _RocketSprite;
        CpuParticleSystem _Explosion;
        static readonly Random _Rng = new Random();

        #endregion

        #region Constructors

        public Firework(int z, Vector2 spawnPosition)
            : base(true, false)
        {
            _RocketSprite = new Sprite(z, TextureManager.GetTexture("Graphics/GameWide/Effects/STAR_PARTICLE_SINGLE.png", true))
            {
                Position = spawnPosition,
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER
            };
            _RocketSprite.Visible = true;

            AddSprite(_RocketSprite);

            // Emitting starts off, so no particles appear while the rocket is still travelling.
            _Explosion = new CpuParticleSystem(MAX_PARTICLES, EMIT_RATE, z)
            {
                ParticleAge = PARTICLE_AGE,
                VelocityRange = new Vector4(-PARTICLE_X_VELOCITY, -PARTICLE_Y_VELOCITY, PARTICLE_X_VELOCITY, 0),
                LinearDrag = new Vector2(0, GRAVITY),
                NumberOfParticleToAdd = PARTICLES_TO_ADD,
                AnimMode = CpuParticleSystem.AnimationMode.DISTRIBUTION,
                Emitting = false
            };

            _Explosion.Visible = true;
            _Explosion.ColourMode = CpuParticleSystem.ColourChangeMode.RANDOM;
            _Explosion.OneShot = true;
            _Explosion.SetTexturePage(TextureManager.GetTexture("Graphics/GameWide/Effects/STAR_PARTICLE.png", true), 50, 50, 1, 2, 2);

            // Each channel falls in 0.4 to 1.0, so the colour is never dark.
            Colour colourA = new Colour((float)_Rng.NextDouble() * 0.6f + 0.4f, (float)_Rng.NextDouble() * 0.6f + 0.4f, (float)_Rng.NextDouble() * 0.6f + 0.4f, 1);
            Colour colourB = colourA;
            // The second colour is the same hue but fully transparent.
            colourB.A = 0;

            _Explosion.SetColour(colourA, colourB);

            AddSprite(_Explosion);

            // animate the rocket moving up
            AnimationController.AddTranslatableAction(_RocketSprite, spawnPosition, spawnPosition + new Vector2(_Rng.Next(MIN_ROCKET_X, MAX_ROCKET_X), -_Rng.Next(MIN_ROCKET_HEIGHT, MAX_ROCKET_HEIGHT)),
                ROCKET_TRAVEL_TIME, TAction.AnimType.SINUSOIDAL, TAction.AnimType.LINEAR, OnExplode);


            Visible = true;
        }

        public override void Dispose()
        {
            // Base disposal runs first, while the fields still refer to the sprites that were
            // registered through AddSprite.
            base.Dispose();

            _RocketSprite = null;
            _Explosion = null;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Left empty, because the rocket moves only through its animation action.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            
        }

        #endregion
    }
}
