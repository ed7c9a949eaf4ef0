/*
 * Manages the bullets held in the base manager's object list. FireBullet adds a bullet when the
 * base reports room. Update moves each bullet along its Direction at its vertical Velocity and
 * removes it once it is off screen, and Draw renders all bullets in one sprite batch. ResetState
 * gives a bullet its texture and speed. The two IsCollision overloads test three sample points on
 * each bullet against a 2D object's bounding boxes or a 3D object's transformed bounding spheres,
 * and report the first bullet that hits.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
    /// <summary>
    /// Bullet manager.
    /// </summary>
    public sealed class BulletManager : GameObjectManager2D
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="TorvoDor.AstroSmash.BulletManager"/> class.
        /// </summary>
        /// <param name="game">Game.</param>
        /// <param name="screenCoordinates">Screen coordinates.</param>
        public BulletManager(TorvoDorGame game, ScreenCoordinates screenCoordinates): base(game,screenCoordinates,typeof(BulletObject)) {
            //Reset the amount of bullets on the screen.
            MaxGameObjects =1;
            // Caching is switched on alongside the one-object limit above; ResetState below sets
            // the texture and speed of each bullet object passed to it.
            UseGameObjectCaching=true;
        }
        #endregion

        #region GameObjectManager2D overridden
        /// <summary>
        /// Draw the specified gameTime.
        /// </summary>
        /// <param name="gameTime">Game time.</param>
        public override void Draw(GameTime gameTime) {
            if (status == ManagerStatus.Running) {
                // One Begin/End pair covers every bullet. The origin is Vector2.Zero, so Position
                // is the sprite's top-left corner and Rotation turns the sprite around that
                // corner.
                game.SpriteBatch.Begin ();
                foreach (GameObject2D gameObject in this.gameObjects) {
                    game.SpriteBatch.Draw (gameObject.Texture, gameObject.Position, null, Color.White, gameObject.Rotation, Vector2.Zero, gameObject.ObjectScale, SpriteEffects.None, 1.0f);
                }
                game.SpriteBatch.End ();
            }
        }
        /// <summary>
        /// Update the specified gameTime.
        /// </summary>
        /// <param name="gameTime">Game time.</param>
        public override void Update(GameTime gameTime) {
            // The base update runs before the Running check, so it runs whatever the status is.
            base.Update (gameTime);
            
            if (status == ManagerStatus.Running) {
                // Walks the list backwards so that Remove during the loop cannot shift an
                // unvisited bullet into an index already passed.
                for(int i=gameObjects.Count-1;i>=0;i--) {
                    BulletObject bulletObject = gameObjects[i] as BulletObject;

                    if (bulletObject != null) {
                        // Direction is subtracted and scaled by Velocity.Y alone. With Velocity.Y
                        // 15 and Direction (0,1), a bullet at (200,400) moves to (200,385), up the
                        // screen.
                        bulletObject.Position = new Vector2 (bulletObject.Position.X - bulletObject.Direction.X * bulletObject.Velocity.Y, bulletObject.Position.Y - bulletObject.Direction.Y * bulletObject.Velocity.Y);
                        // The check follows the move, so a bullet is dropped on the first update
                        // that puts it off screen.
                        if (!bulletObject.IsOnScreen)
                            Remove (bulletObject);
                    }
                }
            }
        }
        #endregion
        #region BulletManager Specific S. Methods
        /// <summary>
        /// A null bullet, or a full manager according to CanAddItem, makes the call do nothing, and
        /// the caller gets no sign that the shot was refused.
        /// </summary>
        public void FireBullet(BulletObject bulletObject)
        {
            if (bulletObject != null && CanAddItem)
            {
                Add(bulletObject);
            }
        }
        #endregion
        #region GameObjectManager2D overridden
        /// <summary>
        /// Speed is 15 scaled by the vertical game scale, so scale 1.5 gives Velocity.Y 22.5 per
        /// update. The content manager returns the already loaded texture on repeated loads.
        /// </summary>
        protected override GameObject ResetState(GameObject gameObject)
        {
            BulletObject bulletObject = gameObject as BulletObject;
            bulletObject.Texture = game.Content.Load<Texture2D>("Images/Bullet");
            bulletObject.Velocity.Y=15*game.GameScaleVector2.Y;

            return bulletObject;
        }
        /// <summary>
        /// Samples the top, middle and bottom of each bullet's texture height, rotated by the
        /// bullet's Rotation around its Position, with z 0. It tests these points against every 2D
        /// box of gameObject. The first bullet with a point inside a box is returned; otherwise
        /// gameObject2D stays null.
        /// </summary>
        public override bool IsCollision(GameObject2D gameObject, out GameObject2D gameObject2D)
        {
            if (gameObject == null)
                throw new ArgumentNullException("gameObject");
            Vector3 gamePosition;
            Vector3 gamePosition2;
            Vector3 gamePosition3;
            gameObject2D = null;
            foreach (GameObject2D item in this.gameObjects)
            {
                //Takes the rotated screen coordinates as points on the screen plane.
                gamePosition = new Vector3(Helpers.GetRotatedVector(new Vector2(item.Position.X, item.Position.Y), item.Position, item.Rotation), 0);
                // Texture.Height / 2 is integer division before scaling, so a 15-high texture at
                // vertical scale 2 samples 7 * 2 = 14 units below Position.
                gamePosition2 = new Vector3(Helpers.GetRotatedVector(new Vector2(item.Position.X, item.Position.Y + item.Texture.Height / 2 * game.GameScaleVector2.Y),item.Position,item.Rotation), 0);
                gamePosition3 = new Vector3(Helpers.GetRotatedVector(new Vector2(item.Position.X, item.Position.Y + item.Texture.Height*game.GameScaleVector2.Y), item.Position, item.Rotation), 0);
            
                //Iterates the list of Bounding Boxes.
                for (int i = 0; i<gameObject.BoundingBoxes2D.Length;i++) {
                    BoundingBox box=gameObject.BoundingBoxes2D[i];
                    // Only Contains counts as a hit; a point lying exactly on a box face yields
                    // Intersects and is ignored.
                    if (box.Contains(gamePosition) == ContainmentType.Contains || box.Contains(gamePosition2) == ContainmentType.Contains || box.Contains(gamePosition3) == ContainmentType.Contains) {
                        gameObject2D = item;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Same three-point test for a 3D object, but each sampled screen point is first converted
        /// to world coordinates by the game, so it is compared in the space of the transformed
        /// spheres.
        /// </summary>
        public override bool IsCollision(TorvoDor.GameLibrary.GameObject3D gameObject3D, out GameObject2D gameObject2D)
        {
            if (gameObject3D == null)
                throw new ArgumentNullException("gameObject");

            Vector3 gamePosition;
            Vector3 gamePosition2;
            Vector3 gamePosition3;

            gameObject2D = null;
            foreach (GameObject2D item in this.gameObjects)
            {
                //Gets the current World coordinates from the Screen Coordinates.
                gamePosition = this.game.GetWorldCoordinatesFromScreenCoordinates(Helpers.GetRotatedVector(new Vector2(item.Position.X, item.Position.Y), item.Position, item.Rotation));
                // Bounds.Center.Y is the texture height halved with integer division, the same
                // middle point as in the 2D overload.
                gamePosition2 = this.game.GetWorldCoordinatesFromScreenCoordinates(Helpers.GetRotatedVector(new Vector2(item.Position.X, item.Position.Y + item.Texture.Bounds.Center.Y * game.GameScaleVector2.Y), item.Position, item.Rotation));
                gamePosition3 = this.game.GetWorldCoordinatesFromScreenCoordinates(Helpers.GetRotatedVector(new Vector2(item.Position.X, item.Position.Y + item.Texture.Height * game.GameScaleVector2.Y), item.Position, item.Rotation));

                //Iterates the list of Bounding Spheres.
                for (int i = 0; i < gameObject3D.TransformedBoundingSpheres.Count; i++)
                {
                    BoundingSphere sphere = gameObject3D.TransformedBoundingSpheres[i];
                    if (sphere.Contains(gamePosition) == ContainmentType.Contains || sphere.Contains(gamePosition2) == ContainmentType.Contains || sphere.Contains(gamePosition3) == ContainmentType.Contains )
                    {
                        gameObject2D = item;
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion                
    }
}
