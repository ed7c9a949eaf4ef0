/*
 * Emits smoke particles for a followed object. Initialize sets random ranges and sizes the
 * particle list from how far the object moves per frame. AddParticles then places that many
 * particles along a short line from the emission point, rotated with the object, and reuses
 * inactive particles before appending new ones. The first constructor emits from the object's own
 * position; the others use a separate Position that AddParticles advances by the object's motion.
 */
using System.Collections.Generic;
using TorvoDor.GameLibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TorvoDor.AstroSmash {
    public class SmokeTrailParticleEngine: ParticleEngine {
        internal GameObject2D FollowObject;
        /// <summary>
        /// True only for the first constructor. It selects the object's position plus a texture
        /// offset instead of the separate Position.
        /// </summary>
        internal bool useFollowObjectPosition;
        public bool DeleteOnNextUpdate;
        /// <summary>
        /// gapFill is the spacing budget taken from the object's speed. gapFillCount is the running
        /// offset: it drops by gapFillReduceBy per particle and persists between calls.
        /// </summary>
        private float gapFill;
        private float gapFillCount;
        private float gapFillReduceBy;
        private float particleSpread;
        public SmokeTrailParticleEngine(TorvoDorGame game, GameObject2D followObject, string textureName)
            : base(game, 0, textureName) {
            FollowObject = followObject;
            useFollowObjectPosition = true;
            Initialize();
        }

        public SmokeTrailParticleEngine(TorvoDorGame game, GameObject2D followObject, string textureName, Vector2 followPosition)
            : base(game, 0, textureName) {
            FollowObject = followObject;
            Position = followPosition;
            useFollowObjectPosition = false;
            Initialize();
        }

        public SmokeTrailParticleEngine(TorvoDorGame game, GameObject2D followObject, string textureName, Vector2 followPosition,
            BlendState blendState, float minScale, float maxScale, float minLifetime, float maxLifetime)
            : base(game, 0, textureName) {
            FollowObject = followObject;
            Position = followPosition;
            useFollowObjectPosition = false;
            // Initialize runs first, so the arguments set after it override its defaults.
            Initialize();
            this.blendState = blendState;
            this.minScale = minScale;
            this.maxScale = maxScale;
            this.minLifetime = minLifetime;
            this.maxLifetime = maxLifetime;
        }

        public SmokeTrailParticleEngine(TorvoDorGame game, GameObject2D followObject, string textureName, Vector2 followPosition,
            BlendState blendState, float minScale, float maxScale, float minLifetime, float maxLifetime,
            float minInitialSpeedX, float maxInitialSpeedX, float minInitialSpeedY, float maxInitialSpeedY)
            : base(game, 0, textureName) {
            FollowObject = followObject;
            Position = followPosition;
            useFollowObjectPosition = false;
            Initialize();
            this.blendState = blendState;
            this.minScale = minScale;
            this.maxScale = maxScale;
            this.minLifetime = minLifetime;
            this.maxLifetime = maxLifetime;
            this.minInitialSpeedX = minInitialSpeedX;
            this.maxInitialSpeedX = maxInitialSpeedX;
            this.minInitialSpeedY = minInitialSpeedY;
            this.maxInitialSpeedY = maxInitialSpeedY;
            this.setRandomDirection = false;
        }

        public override void Initialize() {
            minInitialSpeedX = 00f;
            maxInitialSpeedX = 10f;

            minInitialSpeedY = 00f;
            maxInitialSpeedY = 10f;

            minAcceleration = 00f;
            maxAcceleration = 00f;

            minLifetime = 0.5f;
            maxLifetime = 1.0f;

            minScale = 0.08f;
            maxScale = 0.15f;
            particleSpread = 3;

            if (FollowObject != null) {
                // This reduces to the length of Velocity divided by particleSpread, so speed 9
                // gives gapFill 3 and 3 particles per call. With no follow object, gapFill keeps
                // its prior value, 0 on a new engine.
                gapFill = ((FollowObject.Position - (FollowObject.Position + FollowObject.Velocity)).Length()) / particleSpread;
            }
            gapFillCount = gapFill;
            gapFillReduceBy = 1f;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            // At least one particle is emitted per call, even when the object is still.
            this.numParticles = (int)gapFillCount < 1 ? 1 : (int)gapFillCount;
            this.particles = new List<Particle>();
            for (int i = 0; i < numParticles; i++) {
                particles.Add(new Particle());
            }
        }

        public void AddParticles() {
            if (FollowObject == null) {
                return;
            }
            // update position
            Position += FollowObject.Velocity * FollowObject.Direction;

            int particlesAdded = 0;
            Vector2 rotatedPosition = Vector2.Zero;
            Vector2 pos = useFollowObjectPosition ? FollowObject.Position : Position;
            float rotation;
            float posX;
            float posY;
            if (useFollowObjectPosition) {
                // Emission starts at the scaled right edge and vertical middle of the object's
                // texture, before rotation.
                posX = pos.X + (FollowObject.Texture.Width * game.GameScaleVector3.X);
                posY = pos.Y + (FollowObject.Texture.Height * game.GameScaleVector3.Y / 2);
            }
            else {
                posX = pos.X;
                posY = pos.Y;
            }
            rotation = FollowObject.Rotation;

            for (int i = 0; i < numParticles; i++) {
                // Offsets step down along X and are then rotated about the object's position. With
                // gapFill 3 the offsets are 6, 5 and 4; gapFillCount then reaches 0 and resets to
                // 3.
                float x = posX + gapFillCount + particleSpread;
                Vector2 p = new Vector2(x, posY);
                rotatedPosition = Helpers.GetRotatedVector(p, FollowObject.Position, rotation);
                gapFillCount -= gapFillReduceBy;
                if (gapFillCount <= 0) {
                    gapFillCount = gapFill;
                }
                
                // A slot is reused only if it exists and is inactive; otherwise a new particle is
                // appended, so the list grows while earlier particles are still alive.
                if (i < particles.Count && !particles[i].IsActive) {
                    // particle is available to be reused
                    InitializeParticle(particles[i], rotatedPosition);
                    particlesAdded++;
                }
                else {
                    // particle is not available to be reused, so create a new one
                    Particle particle = new Particle();
                    particles.Add(particle);
                    InitializeParticle(particle, rotatedPosition);
                }
            }
        }
    }
}
