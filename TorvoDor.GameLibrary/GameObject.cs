/*
 * Base game entity that holds its owning game and screen bounds; the manager's Update reads
 * DeleteOnNextUpdate to decide which objects to drop.
 */
using System;
using Microsoft.Xna.Framework;

namespace TorvoDor.GameLibrary
{
    public class GameObject
    {
        public GameObject(TorvoDorGame game, ScreenCoordinates screenCoordinates)
        {
            if (game == null)
            {
                throw (new ArgumentNullException("game"));
            }

            this.Game = game;
            this.ScreenCoordinates = screenCoordinates;
        }

        public TorvoDorGame Game { get; protected set; }

        public ScreenCoordinates ScreenCoordinates { get; protected set; }

        /// <summary>
        /// Setting this only marks the object; it stays in its manager's list until that manager's
        /// next running Update.
        /// </summary>
        public bool DeleteOnNextUpdate { get; set; }

        public bool UseCaching { get; set; }
    }
}
