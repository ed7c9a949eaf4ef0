/*
 * Per-label state for ScoreManager: text, font and color, per-frame fade steps for each channel,
 * and the frame counts that time growth and fading.
 */
using TorvoDor.GameLibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TorvoDor.AstroSmash {
    public class ScoreObject : GameObject2D {
        public string Score;
        /// <summary>
        /// Starts at 1, the same value ResetState restores.
        /// </summary>
        public int CurrentFrame = 1;
        public SpriteFont Font;
        public Color FontColor = new Color(0, 0, 255, 255); // string color blue with 100% opacity
        public Vector2 ScaleIncrease;
        public byte VelocityA;
        public byte VelocityR;
        public byte VelocityG;
        public byte VelocityB;
        public Vector2 Size;
        public Vector2 OriginalPosition;
        public int WaitToFadeFrameCount;
        public int IncreaseScaleStopPointFrameCount;

        public ScoreObject(TorvoDorGame game, ScreenCoordinates screenCoordinates)
            : base(game, screenCoordinates) {
        }
    }
}
