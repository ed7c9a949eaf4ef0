using System;

namespace TorvoDor.GameLibrary
{
    public abstract class GameObject3DManager : GameObjectManager
    {
        protected GameObject3DManager(TorvoDorGame game, ScreenCoordinates screenCoordinates, Type gameObjectType)
            : base(game, screenCoordinates, gameObjectType)
        {

        }

        /// <summary>
        /// Narrows Add to 3D objects. The base still ignores null and respects MaxGameObjects.
        /// </summary>
        protected virtual void Add(GameObject3D gameObject)
        {
            //pass the call to the super class. Just masking the objec type parameter
            base.Add(gameObject);
        }

        public virtual bool IsCollision(GameObject2D gameObject)
        {
            //call the overloaded method
            GameObject3D collideWithGameObject;
            return IsCollision(gameObject, out collideWithGameObject);
        }

        /// <summary>
        /// Returns the first managed object, in list order, that collides with the 2D object.
        /// collideWithGameObject is null when none does, and a null argument throws.
        /// </summary>
        public virtual bool IsCollision(GameObject2D gameObject, out GameObject3D collideWithGameObject)
        {
            if (gameObject == null)
            {
                throw (new ArgumentNullException("gameObject"));
            }

            //initialize out parameter
            collideWithGameObject = null;

            // The foreach casts every managed object to GameObject3D, so any other type in the
            // list throws InvalidCastException here.
            foreach (GameObject3D gameObject3D in gameObjects)
            {
                if (Helpers.AreObjectsCollided(gameObject, gameObject3D))
                {
                    //assign out parameter
                    collideWithGameObject = gameObject3D;

                    //we have encountered collision. Let the caller know by return true
                    return true; //we got collision
                }
            }

            //we will only reach here if we do not see any collision above. Return false
            return false; //no collision
        }

        public virtual bool IsCollision(GameObject3D gameObject)
        {
            //call the overloaded method
            GameObject3D collideWithGameObject;
            return IsCollision(gameObject, out collideWithGameObject);
        }

        /// <summary>
        /// Same as the 2D overload, except that the object itself is skipped by reference. An
        /// object already in the list therefore never reports a collision with itself.
        /// </summary>
        public virtual bool IsCollision(GameObject3D gameObject, out GameObject3D collideWithGameObject)
        {
            if (gameObject == null)
            {
                throw (new ArgumentNullException("gameObject"));
            }

            //initialize out parameter so that even if our default is null in case no collision is found
            //we have cover for that
            collideWithGameObject = null;

            foreach (GameObject3D gameObject3D in gameObjects)
            {
                if (gameObject3D != gameObject &&
                   Helpers.AreObjectsCollided(gameObject3D, gameObject))
                {
                    //assign out parameter
                    collideWithGameObject = gameObject3D;

                    //we have encountered collision, so we can return
                    return true; //we got collision
                }
            }

            //we will only reach here if we do not see any collision above, so return false
            return false; //no collision
        }
    }
}
