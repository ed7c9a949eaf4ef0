/*
 * Sets up a ParticleEngine for explosions. The particles fly out at 40–250 on each axis, spin up
 * to a quarter turn either way, and slow down steadily to a stop at the end of their life.
 * Initialize runs from the constructor, so these ranges are set as soon as the object is built.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
    /// <summary>
    /// Engine for explosion particles
    /// </summary>
    public class ExplosionParticleEngine : ParticleEngine
    {
        public ExplosionParticleEngine(
            TorvoDorGame game, int howManyEffects, string textureName,
            int minParticles, int maxParticles, float minTimeToLive,
            float maxTimeToLive, float minScale, float maxScale, float gravityFactor)
            : base(game, howManyEffects, textureName, minParticles, maxParticles,
            minTimeToLive, maxTimeToLive, minScale, maxScale, gravityFactor)
        {
            // Runs after the base constructor has finished, so the speed and rotation ranges below
            // are set before any effect is used.
            Initialize();
        }

        public override void Initialize()
        {
            this.minInitialSpeedX = 40;
            this.maxInitialSpeedX = 250;
            this.minInitialSpeedY = 40;
            this.maxInitialSpeedY = 250;
            // A zero acceleration range here has no effect, because InitializeParticle replaces
            // each particle's acceleration.
            this.minAcceleration = 0;
            this.maxAcceleration = 0;
            this.minRotationSpeed = -MathHelper.PiOver4;
            this.maxRotationSpeed = MathHelper.PiOver4;
            base.Initialize();
        }

        protected override void InitializeParticle(Particle p, Vector2 where)
        {
            base.InitializeParticle(p, where);
            // Deceleration that brings the speed to zero exactly at the end of life. For example,
            // a velocity of 200 with TimeToLive 2 gives an acceleration of -100, so the velocity
            // reaches 0 after 2 time units.
            p.Acceleration = -p.Velocity / p.TimeToLive;
        }
    }
}
