/*
 * Keeps a list of game objects that a subclass fills and draws, with deferred removal and optional
 * reuse of removed objects. Remove and RemoveAll only flag objects, and flagged objects leave the
 * list in Update, and only while the status is Running. With caching on, they move to a cache that
 * CreateGameObject drains before it builds new instances by reflection. Subclasses supply Draw and
 * ResetState, and every created object passes through ResetState. Start and Stop both empty the
 * live list but leave the cache untouched.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace TorvoDor.GameLibrary
{
    public abstract class GameObjectManager
    {
        protected Type gameObjectType;
        protected ManagerStatus status;
        protected TorvoDorGame game;
        protected ScreenCoordinates screenCoordinates;

        protected List<GameObject> gameObjects = new List<GameObject>();
        protected List<GameObject> gameObjectCache = new List<GameObject>();

        public bool UseGameObjectCaching;

        /// <summary>
        /// Cap on the live list that CanAddItem checks; -1 means no limit.
        /// </summary>
        public int MaxGameObjects = -1;

        protected GameObjectManager(TorvoDorGame game, ScreenCoordinates screenCoordinates, Type gameObjectType)
        {
            if (game == null)
            {
                throw (new ArgumentNullException("game"));
            }

            if (gameObjectType == null)
            {
                throw (new ArgumentNullException("gameObjectType"));
            }

            this.game = game;
            this.screenCoordinates = screenCoordinates;
            this.gameObjectType = gameObjectType;
        }

        /// <summary>
        /// Null objects are ignored, and so is any object beyond MaxGameObjects, and the caller
        /// gets no sign that the add was dropped.
        /// </summary>
        protected void Add(GameObject gameObject)
        {
            if (gameObject != null && CanAddItem)
            {
                gameObjects.Add(gameObject);
            }
        }

        public virtual void Start()
        {
            gameObjects.Clear();
            status = ManagerStatus.Running;
        }

        public virtual void Stop()
        {
            gameObjects.Clear();
            status = ManagerStatus.Stopped;
        }

        public virtual void Pause()
        {
            status = ManagerStatus.Paused;
        }

        public virtual void Resume()
        {
            status = ManagerStatus.Running;
        }

        public ManagerStatus Status
        {
            get { return status; }
        }

        public virtual void Remove(GameObject gameObject)
        {
            gameObject.DeleteOnNextUpdate = true;
        }

        public virtual void RemoveAll()
        {
            foreach (GameObject gameObject in GameObjects)
            {
                gameObject.DeleteOnNextUpdate = true;
            }
        }

        public virtual void Update(GameTime gameTime)
        {
            if (status == ManagerStatus.Running)
            {
                // Walks backwards so that removing index i does not shift the items still to be
                // visited.
                for (int i = gameObjects.Count - 1; i >= 0; i--)
                {
                    if (gameObjects[i].DeleteOnNextUpdate)
                    {
                        if (UseGameObjectCaching)
                        {
                            gameObjectCache.Add(gameObjects[i]);
                        }

                        gameObjects.Remove(gameObjects[i]);
                    }
                }
            }
        }

        public abstract void Draw(GameTime gameTime);
        
        public virtual List<GameObject> GameObjects
        {
            get
            {
                return gameObjects;
            }
        }

        public ScreenCoordinates ScreenCoordinates
        {
            get
            {
                return screenCoordinates;
            }
        }

        /// <summary>
        /// A cached object has DeleteOnNextUpdate cleared so the next Update does not remove it
        /// again. A new object needs gameObjectType to have a public constructor taking
        /// (TorvoDorGame, ScreenCoordinates), and the as cast yields null if the created type is
        /// not a GameObject.
        /// </summary>
        public virtual GameObject CreateGameObject()
        {
            GameObject gameObject = null;

            //reuse object if possible
            if (UseGameObjectCaching && gameObjectCache.Count > 0)
            {
                gameObject = gameObjectCache[0];
                gameObject.DeleteOnNextUpdate = false;
                gameObjectCache.RemoveAt(0);
            }
            else
            {
                if (gameObjectType != null)
                {
                    gameObject = Activator.CreateInstance(gameObjectType, game, ScreenCoordinates) as GameObject;
                }
            }

            return ResetState(gameObject);
        }

        protected abstract GameObject ResetState(GameObject gameObject);

        public bool CanAddItem
        {
            get
            {
                // Example: with MaxGameObjects 3, counts 0 to 2 allow an add and a count of 3 does
                // not; at -1 any count passes.
                return gameObjects.Count < MaxGameObjects || MaxGameObjects == -1;
            }
        }
    }        
}
