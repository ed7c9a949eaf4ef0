/*
 * Keeps a model's world matrix, bounding spheres and screen position in step with its position,
 * rotation and scale. Setting Model, Position, Rotation or ObjectScale calls RefreshState even
 * when the value is unchanged. RefreshState rebuilds World, transforms each mesh's sphere, merges
 * the raw spheres to get Radius and Diameter, and then projects the merged centre to Position2D.
 * With no model, only World and Position2D are refreshed.
 */
namespace TorvoDor.GameLibrary
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public abstract class GameObject3D : GameObject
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
        public GameObject3D(TorvoDorGame game, ScreenCoordinates screenCoordinates)
            : base(game, screenCoordinates)
        {
            // No model exists yet, so this builds World and projects the default merged sphere's
            // centre.
            this.ObjectScale = this.Game.GameScaleMatrix;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Projects the untransformed centre through World, the camera view and the projection onto
        /// the viewport, then drops the depth. RefreshState updates the merged sphere before
        /// calling this.
        /// </summary>
        private Vector2 Get2DPosition()
        {
            Vector2 result = Vector2.Zero;

            Vector3 projectedPosition = this.Game.GraphicsDevice.Viewport.Project(this.UntransformedMergedBoundingSphere.Center, this.Game.CameraProjection, this.Game.CameraView, this.World);

            result.X = projectedPosition.X;
            result.Y = projectedPosition.Y;

            return result;
        }

        /// <summary>
        /// This needs at least one mesh, because Meshes[0] seeds the merge. The loop merges that
        /// first sphere with itself again, which does not change it.
        /// </summary>
        protected BoundingSphere GetMergedBoundingSphere()
        {
            BoundingSphere mergedBoundingSphere = this.Model.Meshes[0].BoundingSphere;
            foreach (ModelMesh mesh in this.Model.Meshes)
            {
                mergedBoundingSphere = BoundingSphere.CreateMerged(mergedBoundingSphere, mesh.BoundingSphere);
            }
            return mergedBoundingSphere;
        }

        protected virtual void RefreshState()
        {
            this.World = Helpers.GetWorldMatrixFromGameObject(this);

            if (this.model != null)
            {
                // Cleared and refilled in mesh order, so entry i belongs to Meshes[i].
                this.TransformedBoundingSpheres.Clear();
                for (int i = 0; i < this.Model.Meshes.Count; i++)
                {
                    BoundingSphere transformedBoundingSphere = this.Model.Meshes[i].BoundingSphere;
                    transformedBoundingSphere = transformedBoundingSphere.Transform(World);
                    this.TransformedBoundingSpheres.Add(transformedBoundingSphere);
                }

                this.untransformedMergedBoundingSphere = this.GetMergedBoundingSphere();

                // Transform scales the radius by World's largest axis scale and ignores
                // translation. A merged radius of 2 under a uniform scale of 3 gives Radius 6 and
                // Diameter 12.
                this.Radius = this.UntransformedMergedBoundingSphere.Transform(World).Radius;
                this.Diameter = this.Radius * 2;
            }

            this.Position2D = this.Get2DPosition();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Needs the circle of Radius around Position to overlap the screen rectangle on both axes,
        /// with Top holding the larger Y. For Top 10, Bottom -10, Y 12 and Radius 3, the Y test
        /// passes because 9 &lt; 10 and 15 &gt; -10.
        /// </summary>
        public bool IsOnScreen
        {
            get
            {
                if (this.Position.Y - Radius < this.ScreenCoordinates.Top)
                {
                    if (this.Position.Y + Radius > this.ScreenCoordinates.Bottom)
                    {
                        if (this.Position.X + Radius > this.ScreenCoordinates.Left)
                        {
                            if (this.Position.X - Radius < this.ScreenCoordinates.Right)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        public List<BoundingSphere> TransformedBoundingSpheres
        {
            get
            {
                return this.transformedBoundingSpheres;
            }
        }

        public Model Model
        {
            get
            {
                return this.model;
            }

            set
            {
                this.model = value;
                this.RefreshState();
            }
        }

        public float Radius { get; protected set; }
        public float Diameter { get; protected set; }

        public BoundingSphere UntransformedMergedBoundingSphere
        {
            get
            {
                return this.untransformedMergedBoundingSphere;
            }

            protected set
            {
                this.untransformedMergedBoundingSphere = value;
            }
        }

        public Vector3 Position
        {
            get
            {
                return this.position;
            }

            set
            {
                this.position = value;
                this.RefreshState();
            }
        }

        public Vector3 Rotation
        {
            get
            {
                return this.rotation;
            }

            set
            {
                this.rotation = value;
                this.RefreshState();
            }
        }

        public Matrix ObjectScale
        {
            get
            {
                return this.objectScale;
            }

            set
            {
                this.objectScale = value;
                this.RefreshState();
            }
        }
        #endregion

        #region Fields
        private List<BoundingSphere> transformedBoundingSpheres = new List<BoundingSphere>();

        private Model model;

        public Vector3 Direction;
        public Vector3 Velocity;
        public Vector3 RotationVelocity;
        public Vector2 Acceleration;

        public Matrix World;
        public Vector2 Position2D;

        protected BoundingSphere untransformedMergedBoundingSphere;

        protected Vector3 position;
        private Vector3 rotation;

        private Matrix objectScale;
        #endregion
    }
}
