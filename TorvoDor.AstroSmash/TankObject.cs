/*
 * Holds a tank's drawing and movement state and its six particle trails, and builds its collision
 * boxes. RemoveTrails marks each attached trail for deletion and drops the reference.
 * RefreshBoundingBoxes builds a narrow column over the full texture height and a full-width block
 * for the lower part. It builds them once with Y falling from Position3D and once with Y rising
 * from the screen Position, and the screen set is what bullet collision tests use.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
    /// <summary>
    /// Tank object.
    /// </summary>
    public class TankObject : GameObject2D
    {
        #region Declarations
        public TankDirectionType DirectionType=TankDirectionType.Stationary;
        public bool UpdateColorRequired;
        public bool IsInBlastZone;
        public Color Color=Color.White;//Base Color
        public int ColorIncrease=-51; //ChangeColor Amounts

        /// <summary>
        /// Three pairs of smoke and fire engines, all released together by RemoveTrails.
        /// </summary>
        public SmokeTrailParticleEngine SmokeTrailMainEngine;
        public SmokeTrailParticleEngine FireTrailMainEngine;

        public SmokeTrailParticleEngine SmokeTrailThruster;
        public SmokeTrailParticleEngine FireTrailThruster;

        public SmokeTrailParticleEngine SmokeTrailThruster2;
        public SmokeTrailParticleEngine FireTrailThruster2;

        public bool IsAnimationMode;
        public int currentFrame=1;
        public Texture2D ReverseThrustersTexture;
        public Texture2D RegularTexture;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="TorvoDor.AstroSmash.TankObject"/> class.
        /// </summary>
        /// <param name="game">Game.</param>
        /// <param name="screenCoordinates">Screen coordinates.</param>
        public TankObject(TorvoDorGame game,ScreenCoordinates screenCoordinates)
            : base(game,screenCoordinates)
        { }
        #endregion

        #region GameObject2D overridden functions
        /// <summary>
        /// Sets DeleteOnNextUpdate on each trail before clearing its field, so the tank stops
        /// referencing the engine at once. A second call does nothing because every field is then
        /// null.
        /// </summary>
        public void RemoveTrails()
        {
            if (SmokeTrailThruster != null)
            {
                SmokeTrailThruster.DeleteOnNextUpdate = true;
                SmokeTrailThruster = null;
            }

            if (FireTrailThruster != null)
            {
                FireTrailThruster.DeleteOnNextUpdate = true;
                FireTrailThruster = null;
            }

            if (SmokeTrailThruster2 != null)
            {
                SmokeTrailThruster2.DeleteOnNextUpdate = true;
                SmokeTrailThruster2 = null;
            }

            if (FireTrailThruster2 != null)
            {
                FireTrailThruster2.DeleteOnNextUpdate = true;
                FireTrailThruster2 = null;
            }

            if (SmokeTrailMainEngine != null)
            {
                SmokeTrailMainEngine.DeleteOnNextUpdate = true;
                SmokeTrailMainEngine = null;
            }

            if (FireTrailMainEngine != null)
            {
                FireTrailMainEngine.DeleteOnNextUpdate = true;
                FireTrailMainEngine = null;
            }
        }
        protected override void RefreshBoundingBoxes()
        {
            // Without a texture, the boxes from the previous refresh stay as they were.
            if (Texture != null)
            {
                // One point array is reused, because CreateFromPoints reads it immediately, so
                // overwriting it does not change a box already built.
                Vector3[] points = new Vector3[4];
                BoundingBox[] boundingBoxes3D = new BoundingBox[2];
                // Narrow box from 40 to 64 scaled units across, full texture height, z from -1 to
                // 1. With ObjectScale 1, a 50-high texture and Position3D (100,200), it spans x
                // 140..164 and y 150..200.
                points[0] = new Vector3(Position3D.X + (40 * ObjectScale.X), Position3D.Y, 1);
                points[1] = new Vector3(Position3D.X + (64 * ObjectScale.X), Position3D.Y - (Texture.Height * ObjectScale.Y), 1);
                points[2] = new Vector3(Position3D.X + (64 * ObjectScale.X), Position3D.Y, -1);
                points[3] = new Vector3(Position3D.X + (40 * ObjectScale.X), Position3D.Y - (Texture.Height * ObjectScale.Y), -1);
                boundingBoxes3D[0] = BoundingBox.CreateFromPoints(points);
                // Wide box covering the full texture width, from 35 scaled units below the top
                // down to the full texture height.
                points[0] = new Vector3(Position3D.X, Position3D.Y - (35 * ObjectScale.Y), 1);
                points[1] = new Vector3(Position3D.X + (Texture.Width * ObjectScale.X), Position3D.Y - (Texture.Height * ObjectScale.Y), 1);
                points[2] = new Vector3(Position3D.X + (Texture.Width * ObjectScale.X), Position3D.Y - (35 * ObjectScale.Y), -1);
                points[3] = new Vector3(Position3D.X, Position3D.Y - (Texture.Height * ObjectScale.Y), -1);
                boundingBoxes3D[1] = BoundingBox.CreateFromPoints(points);

                BoundingBoxes3D = boundingBoxes3D;

                BoundingBox[] boundingBoxes2D = new BoundingBox[2];
                // Screen version with Y added: at Position (100,200) the narrow box spans y
                // 200..250 and the wide box y 235..250. Its z range of -1..1 holds the z 0 points
                // that bullets test.
                points[0] = new Vector3(Position.X + (40 * ObjectScale.X), Position.Y, 1);
                points[1] = new Vector3(Position.X + (64 * ObjectScale.X), Position.Y + (Texture.Height * ObjectScale.Y), 1);
                points[2] = new Vector3(Position.X + (64 * ObjectScale.X), Position.Y, -1);
                points[3] = new Vector3(Position.X + (40 * ObjectScale.X), Position.Y + (Texture.Height * ObjectScale.Y), -1);
                boundingBoxes2D[0] = BoundingBox.CreateFromPoints(points);
                points[0] = new Vector3(Position.X, Position.Y + (35 * ObjectScale.Y), 1);
                points[1] = new Vector3(Position.X + (Texture.Width * ObjectScale.X), Position.Y + (Texture.Height * ObjectScale.Y), 1);
                points[2] = new Vector3(Position.X + (Texture.Width * ObjectScale.X), Position.Y + (35 * ObjectScale.Y), -1);
                points[3] = new Vector3(Position.X, Position.Y + (Texture.Height * ObjectScale.Y), -1);
                boundingBoxes2D[1] = BoundingBox.CreateFromPoints(points);

                BoundingBoxes2D = boundingBoxes2D;

                //2D Bounding Boxes, similar to 3D, however inverted Y axis. 
             }
        }
        #endregion}
    }
}
