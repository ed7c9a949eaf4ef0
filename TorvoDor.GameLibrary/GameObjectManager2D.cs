using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TorvoDor.GameLibrary
{
    /// <summary>
    /// Provides a only a class that responses for game object management
    /// and does not provide detection and elimination mechanism.
    /// </summary>
    public abstract class GameObjectManager2D : GameObjectManager
    {
        #region Constructors

        /// <summary>
        /// Constructs a new instance of GameObjectManager2D class.
        /// </summary>
        /// <param name="game">Instance of TorvoDorGame class.</param>
        /// <param name="screenCoordinates">Represents the screen coordinates in the game implementation.</param>
        /// <param name="gameObjectType">Type of game object manage by this class.</param>
        protected GameObjectManager2D(TorvoDorGame game, ScreenCoordinates screenCoordinates, Type gameObjectType)
            : base(game, screenCoordinates, gameObjectType)
        {
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Adds a single game object to the managed game object collection 
        /// from the end of the collection if the game object collection does not 
        /// contains input game object.
        /// </summary>
        /// <param name="gameObject">Represents a game object to be added the collection.</param>
        protected virtual void Add(GameObject2D gameObject)
        {
            // The typed overload means only GameObject2D instances enter through this path; the
            // base does the adding.
            base.Add(gameObject);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tests if the managed game object collection is collided with input game object.
        /// </summary>
        /// <param name="gameObject">
        /// Represents a game object whose position Vector3 is tested whether is inside 
        /// any managed game object.
        /// </param>
        /// <returns>
        /// Returns true, if the managed game object collection is collided 
        /// with the input game object.
        /// </returns>
        public virtual Boolean IsCollision(GameObject2D gameObject)
        {
            // Forwards to the out overload and discards the matched object.
            GameObject2D twoDGameObject;
            return this.IsCollision(gameObject, out twoDGameObject);
        }

        /// <summary>
        /// Tests if the managed game object collection is collided with input game object.
        /// </summary>
        /// <param name="gameObject">
        /// Represents a game object whose position Vector3 is tested whether is inside 
        /// any managed game object.
        /// </param>
        /// <param name="gameObject2D">
        /// Represents the game object that is collided to the input game object.
        /// </param>
        /// <returns>
        /// Returns true, if the managed game object collection is collided 
        /// with the input game object.
        /// </returns>
        public virtual Boolean IsCollision(GameObject2D gameObject, out GameObject2D gameObject2D)
        {
            if (gameObject == null)
            {
                throw new ArgumentNullException("gameObject");
            }

            // Reset first so the out value is null whenever false is returned, including for an
            // empty collection.
            gameObject2D = null;
            // foreach casts each element to GameObject2D, so an element of another type throws
            // InvalidCastException. The first colliding object in collection order wins, and the
            // scan stops there.
            foreach (GameObject2D currentGameObject in this.gameObjects)
            {
                if (Helpers.AreObjectsCollided(currentGameObject, gameObject))
                {
                    gameObject2D = currentGameObject;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tests if the managed game object collection is collided with input game object.
        /// </summary>
        /// <param name="gameObject">
        /// Represents a game object whose position Vector3 is tested whether is inside 
        /// any managed game object.
        /// </param>
        /// <returns>
        /// Returns true, if the managed game object collection is collided 
        /// with the input game object.
        /// </returns>
        public virtual Boolean IsCollision(GameObject3D gameObject)
        {
            GameObject2D twoDGameObject;
            return this.IsCollision(gameObject, out twoDGameObject);
        }

        /// <summary>
        /// Tests if the managed game object collection is collided with input game object.
        /// </summary>
        /// <param name="gameObject3D">
        /// Represents a game object whose position Vector3 is tested whether is inside 
        /// any managed game object.
        /// </param>
        /// <param name="gameObject2D">
        /// Represents the game object that is collided to the input game object.
        /// </param>
        /// <returns>
        /// Returns true, if the managed game object collection is collided 
        /// with the input game object.
        /// </returns>
        public virtual Boolean IsCollision(GameObject3D gameObject3D, out GameObject2D gameObject2D)
        {
            if (gameObject3D == null)
            {
                throw new ArgumentNullException("gameObject");
            }

            gameObject2D = null;
            // The cast and first-match rule are the same as in the 2D overload; only the collision
            // helper overload differs.
            foreach (GameObject2D currentGameObject in this.gameObjects)
            {
                if (Helpers.AreObjectsCollided(currentGameObject, gameObject3D))
                {
                    gameObject2D = currentGameObject;
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
