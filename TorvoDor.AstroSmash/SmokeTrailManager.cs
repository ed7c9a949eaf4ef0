/*
 * Drives smoke trails: each frame, every engine emits particles and updates until its follow
 * object or the engine itself is marked for deletion.
 */
using TorvoDor.GameLibrary;
using TorvoDor.GameLibrary.Controls;
using Microsoft.Xna.Framework;

namespace TorvoDor.AstroSmash {
    public class SmokeTrailManager: ParticleEngineManager {
        public SmokeTrailManager(TorvoDorGame game)
            : base(game) {
        }

        public override void Update(GameTime gameTime) {
            for (int i = this.particleEngines.Count - 1; i >= 0; i--) {
                SmokeTrailParticleEngine particleEngine = this.particleEngines[i] as SmokeTrailParticleEngine;
                // A marked engine stops emitting and is dropped once its particles run out, but it
                // still gets this frame's Update.
                if (particleEngine.FollowObject.DeleteOnNextUpdate || particleEngine.DeleteOnNextUpdate) {
                    if (particleEngine.ParticleCount <= 0) {
                        this.particleEngines.Remove(particleEngine);
                    }
                }
                else {
                    particleEngine.AddParticles();
                }
                particleEngine.Update(gameTime);
            }
        }
    }
}
