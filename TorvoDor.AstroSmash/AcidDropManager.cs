using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
    /// <summary>
    /// This manager class is responsible for managing acid drop objects
    /// on the screen.
    /// </summary>
    public sealed class AcidDropManager : GameObjectManager2D
    {
        /// <summary>
        /// This constructor intializes this manager.
        /// </summary>
        /// <param name="game"></param>
        /// <param name="screenCoordinates"></param>
        public AcidDropManager(TorvoDorGame game, ScreenCoordinates screenCoordinates)
            : base(game, screenCoordinates, typeof(AcidDropObject))
        {
            // With caching on, instances may be reused, so ResetState below must restore every
            // field a fresh drop depends on.
            UseGameObjectCaching = true;
        }

        /// <summary>
        /// This method will draw all the game objects in this manager.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void  Draw(GameTime gameTime)
        {
            if (status == ManagerStatus.Running)
            {
                game.SpriteBatch.Begin();

                foreach (AcidDropObject acidDropObject in gameObjects)
                {
                    // Origin Vector2.Zero makes the rotation pivot on the texture's top-left
                    // corner, not its centre.
                    game.SpriteBatch.Draw(acidDropObject.Texture, acidDropObject.Position, null, acidDropObject.Color,
                        acidDropObject.Rotation, Vector2.Zero, acidDropObject.ObjectScale, SpriteEffects.None, 1);
                }

                game.SpriteBatch.End();
            }
        }

        /// <summary>
        /// This method is responsible for incrementing the position of the acid drop
        /// objects
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (status == ManagerStatus.Running)
            {
                AcidDropObject acidDropObject;

                // Walks the list from the end because Remove can run inside the loop. Removing
                // index i never shifts the indices still to be visited.
                for (int i = (gameObjects.Count - 1); i >= 0; i--)
                {
                    acidDropObject = gameObjects[i] as AcidDropObject;

                    if (acidDropObject != null)
                    {
                        // Movement is per Update call, not per elapsed time. A Velocity of (0, 3)
                        // moves the drop 3 units every frame whatever the frame rate.
                        acidDropObject.Position = new Vector2(((acidDropObject.Position.X) + (acidDropObject.Velocity.X)),
                            acidDropObject.Position.Y + (acidDropObject.Velocity.Y));

                        // remove object from instanced management
                        if (acidDropObject.IsOnScreen == false)
                        {
                            Remove(acidDropObject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method drops an added acid drop object onto the screen
        /// </summary>
        /// <param name="acidDropObject"></param>
        public void DropAcidDrop(AcidDropObject acidDropObject)
        {
            // A null drop, or one offered while CanAddItem is false, is silently dropped.
            if ((acidDropObject != null) && (CanAddItem == true))
            {
                Add(acidDropObject);
            }
        }

        /// <summary>
        /// This method restores the AcidDropObjects new object state.
        /// </summary>
        /// <param name="gameObject"></param>
        /// <returns></returns>
        protected override GameObject ResetState(GameObject gameObject)
        {
            // The base is constructed with typeof(AcidDropObject), so gameObject is expected to be
            // an AcidDropObject here. Any other type makes the cast null and the next line throws.
            AcidDropObject acidDropObject = gameObject as AcidDropObject;

            acidDropObject.currentFrame = 1;
            acidDropObject.Color = Color.White;
            // ContentManager returns its stored texture for a name it has already loaded, so this
            // is a lookup rather than a disk read on every reset.
            acidDropObject.Texture = game.Content.Load<Texture2D>("Images/AcidDrop");

            return gameObject;
        }
    }
}
