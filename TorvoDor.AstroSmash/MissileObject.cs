/*
 * Holds a missile's blast sphere, its sound instance and two particle trails. The constructor
 * sizes the sphere, and RefreshState keeps the sphere centred on the missile.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
    /// <summary>
    /// Missile object.
    /// </summary>
    public class MissileObject : GameObject2D
    {
        #region Declarations
        public BoundingSphere BlastSphere;

        public SoundEffectInstance MissileSoundEffectInstance
        {
            get;
            set;
        }

        #region Trails
        public SmokeTrailParticleEngine SmokeTrail
        {
            get;
            set;
        }

        public SmokeTrailParticleEngine FireTrail
        {
            get;
            set;
        }
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="TorvoDor.AstroSmash.MissileObject"/> class.
        /// </summary>
        /// <param name="game">Game.</param>
        /// <param name="screenCoordinates">Screen coordinates.</param>
        public MissileObject(TorvoDorGame game, ScreenCoordinates screenCoordinates)
            : base(game,screenCoordinates)
        {
            // The radius is 150 times the average of the two game scale factors; scales 1.0 and
            // 0.5 give 150 * 0.75 = 112.5.
            BlastSphere = new BoundingSphere(base.Position3D, 150 * ((base.Game.GameScaleVector2.X + base.Game.GameScaleVector2.Y) / 2));
        }
        #endregion

        #region GameObject2D overridden functions
        protected override void RefreshState()
        {
            base.RefreshState();
            // BlastSphere is a struct in a field, so setting Center updates the stored sphere in
            // place, after the base refresh has run.
            BlastSphere.Center = Position3D;
        }
        #endregion
    }
}
