/*
 * Gives a textured 2D object a screen position and scale, and keeps in step with them a diagonal
 * diameter, a screen-space box, a world-space box and a widened screen rectangle for on-screen
 * tests. The Position, Texture and ObjectScale setters drive this, running the refresh methods
 * only when the value actually changes. Position refreshes Position3D before the boxes because the
 * world-space box is built from it. Until a texture is assigned, this code leaves the diameter at
 * zero and the box arrays null.
 */
namespace TorvoDor.GameLibrary
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public abstract class GameObject2D : GameObject
    {
        #region Delegates
        #endregion

        #region Events
        #endregion

        #region Constants
        #endregion

        #region Enums
        #endregion

        #region Constructors
        public GameObject2D(TorvoDorGame game, ScreenCoordinates screenCoordinates)
            : base(game, screenCoordinates)
        {
            // The texture is still null here, so these refreshes build no boxes; they take effect
            // once Texture is assigned.
            this.ObjectScale = this.Game.GameScaleVector2;
        }
        #endregion

        #region Methods
        protected virtual void RefreshState()
        {
            if (!EnableRefreshState)
            {
                return;
            }

            this.Position3D = this.Game.GetWorldCoordinatesFromScreenCoordinates(this.Position);
        }

        /// <summary>
        /// The diagonal is the widest extent any rotation can give: a 30x40 texture at scale (1,1)
        /// gives sqrt(900 + 1600) = 50.
        /// </summary>
        public void RefreshDiameter()
        {
            if (!EnableRefreshDiameter)
            {
                return;
            }

            if (this.texture != null)
            {
                this.Diameter = (float)Math.Sqrt(Math.Pow(this.Texture.Width * this.ObjectScale.X, 2) + Math.Pow(this.Texture.Height * this.ObjectScale.Y, 2));
            }
            else
            {
                this.Diameter = 0;
            }
        }

        /// <summary>
        /// Z spans -1 to 1 so each box has depth. In world space the texture extends to lower Y
        /// from Position3D, and in screen space to higher Y. A 10x20 texture at scale (2,2) and
        /// Position (5,5) gives a 2D box from (5,5,-1) to (25,45,1).
        /// </summary>
        protected virtual void RefreshBoundingBoxes()
        {
            if (!EnableRefreshBoundingBoxes)
            {
                return;
            }

            if (this.Texture != null)
            {
                Vector3[] vectors = new Vector3[4];
                BoundingBox[] boundingBoxes = new BoundingBox[1];

                vectors[0] = new Vector3(this.Position3D.X, this.Position3D.Y, 1);
                vectors[1] = new Vector3(this.Position3D.X + this.Texture.Width * this.ObjectScale.X, this.Position3D.Y - this.Texture.Height * this.ObjectScale.Y, 1);
                vectors[2] = new Vector3(this.Position3D.X + this.Texture.Width * this.ObjectScale.X, this.Position3D.Y, -1);
                vectors[3] = new Vector3(this.Position3D.X, this.Position3D.Y - this.Texture.Height * this.ObjectScale.Y, -1);

                boundingBoxes[0] = BoundingBox.CreateFromPoints(vectors);

                this.BoundingBoxes3D = boundingBoxes;


                // A fresh array keeps the box just stored in BoundingBoxes3D from being
                // overwritten.
                boundingBoxes = new BoundingBox[1];

                vectors[0] = new Vector3(this.Position.X, this.Position.Y, 1);
                vectors[1] = new Vector3(this.Position.X + this.Texture.Width * this.ObjectScale.X, this.Position.Y + this.Texture.Height * this.ObjectScale.Y, 1);
                vectors[2] = new Vector3(this.Position.X + this.Texture.Width * this.ObjectScale.X, this.Position.Y, -1);
                vectors[3] = new Vector3(this.Position.X, this.Position.Y + this.Texture.Height * this.ObjectScale.Y, -1);

                boundingBoxes[0] = BoundingBox.CreateFromPoints(vectors);

                this.BoundingBoxes2D = boundingBoxes;
            }
        }

        /// <summary>
        /// This has no Enable flag. The larger side is chosen on unscaled sizes and then scaled by
        /// the game scale, not by ObjectScale. A 64x32 texture at game scale (1.5,1.5) gives 96, so
        /// Top and Left shrink by 96 and Bottom and Right grow by 96.
        /// </summary>
        public void RefreshOffScreenBorders()
        {
            if (this.Texture == null)
            {
                return;
            }

            int allowedDistance;

            if (this.Texture.Height > this.Texture.Width)
            {
                allowedDistance = (int)(this.Texture.Height * Game.GameScaleVector2.Y);
            }
            else
            {
                allowedDistance = (int)(this.Texture.Width * Game.GameScaleVector2.X);
            }

            this.topOffScreenBorder = this.ScreenCoordinates.Top - allowedDistance;
            this.bottomOffScreenBorder = this.ScreenCoordinates.Bottom + allowedDistance;
            this.rightSideOffScreenBorder = this.ScreenCoordinates.Right + allowedDistance;
            this.leftSideOffScreenBorder = this.ScreenCoordinates.Left - allowedDistance;
        }
        #endregion

        #region Properties
        public float Rotation { get; set; }

        public Vector2 Position
        {
            get
            {
                return this.position;
            }

            set
            {
                if (this.position != value)
                {
                    this.position = value;
                    this.RefreshState();
                    this.RefreshBoundingBoxes();
                }
            }
        }

        public Texture2D Texture
        {
            get
            {
                return this.texture;
            }

            // If null is assigned, the old boxes and borders stay as they were.
            set
            {
                if (this.texture != value)
                {
                    this.texture = value;
                    this.RefreshDiameter();
                    this.RefreshBoundingBoxes();
                    this.RefreshOffScreenBorders();
                }
            }
        }

        public Vector2 ObjectScale
        {
            get
            {
                return this.objectScale;
            }

            set
            {
                if (this.objectScale != value)
                {
                    this.objectScale = value;
                    this.RefreshDiameter();
                    this.RefreshBoundingBoxes();
                }
            }
        }

        public BoundingBox[] BoundingBoxes2D
        {
            get
            {
                return this.boundingBoxes2D;
            }

            protected set
            {
                this.boundingBoxes2D = value;
            }
        }

        public BoundingBox[] BoundingBoxes3D
        {
            get
            {
                return this.boundingBoxes3D;
            }

            protected set
            {
                this.boundingBoxes3D = value;
            }
        }

        /// <summary>
        /// While all four borders are still zero, no Y can be both above 0 and below 0, so this
        /// returns false.
        /// </summary>
        public bool IsOnScreen
        {
            get
            {
                return this.Position.Y > this.topOffScreenBorder && this.Position.Y < this.bottomOffScreenBorder && this.Position.X > this.leftSideOffScreenBorder && this.Position.X < this.rightSideOffScreenBorder;
            }
        }
        #endregion

        #region Fields
        protected Texture2D texture;

        /// <summary>
        /// The size of the biggest possible 2D image from this object
        /// </summary>
        public float Diameter;

        /// <summary>
        /// When one of these is false, the matching refresh returns at once and its derived value
        /// stays as it was.
        /// </summary>
        public bool EnableRefreshState = true;
        public bool EnableRefreshDiameter = true;
        public bool EnableRefreshBoundingBoxes = true;

        public Vector2 Direction;
        public Vector2 Velocity;
        public Vector2 RotationVelocity;
        public Vector2 Acceleration;

        /// <summary>
        /// Writing this field directly bypasses the setter, so the diameter and boxes are not
        /// refreshed.
        /// </summary>
        public Vector2 objectScale;
        public Vector3 Position3D;

        protected int topOffScreenBorder;
        protected int bottomOffScreenBorder;
        protected int rightSideOffScreenBorder;
        protected int leftSideOffScreenBorder;

        private Vector2 position;

        private BoundingBox[] boundingBoxes2D;
        private BoundingBox[] boundingBoxes3D;
        #endregion
    }
}
