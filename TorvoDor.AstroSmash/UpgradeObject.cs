/*
 * A 2D game object for an upgrade. Setting Type picks and loads its texture from the game's
 * content, and the constructor loads nothing, so Type has to be assigned before the object has a
 * texture. IsFadeOut, currentFrame and Color are public fields with default values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
    public class UpgradeObject : GameObject2D
    {
        private UpgradeType upgradeType; // backing field for upgradetype


        /// <summary>
        /// UgradeObject constructor
        /// </summary>
        /// <param name="game">reference to the Game object</param>
        /// <param name="screenCoordinates">reference to the screen</param>
        public UpgradeObject(TorvoDorGame game,
            ScreenCoordinates screenCoordinates)
            : base(game, screenCoordinates)
        {
        }

        public bool IsFadeOut = false; 
        public int currentFrame = 1;
        public Color Color = Color.White;

        /// <summary>
        /// Each assignment loads the texture for the new type again. For Missile, Scope, RapidFire
        /// and BulletBurst a matching image is loaded; any other value leaves the current Texture
        /// unchanged.
        /// </summary>
        public UpgradeType Type
        {
            get
            {
                return this.upgradeType;
            }
            set
            {
                this.upgradeType = value;
                if (this.upgradeType == UpgradeType.Missile)
                {
                    this.Texture = this.Game.Content.Load<Texture2D>("Images/MissileUpgrade");
                }
                else if (this.upgradeType == UpgradeType.Scope)
                {
                    this.Texture = this.Game.Content.Load<Texture2D>("Images/LaserScopeUpgrade");
                }
                else if (this.upgradeType == UpgradeType.RapidFire)
                {
                    this.Texture = this.Game.Content.Load<Texture2D>("Images/RapidFireUpgrade");
                }
                else if (this.upgradeType == UpgradeType.BulletBurst)
                {
                    this.Texture = this.Game.Content.Load<Texture2D>("Images/BulletBurstUpgrade");
                }
            }
        }
    } // class
} // namespace
