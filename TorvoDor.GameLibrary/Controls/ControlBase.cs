/*
 * Abstract base for per-frame controls that keeps the required game instance for subclasses, each
 * of which supplies its own Update and Draw.
 */
using System;
using Microsoft.Xna.Framework;

namespace TorvoDor.GameLibrary.Controls
{
    public abstract class ControlBase
    {
        protected TorvoDorGame game;

        public ControlBase(TorvoDorGame game)
        {
            if (game == null)
            {
                throw (new ArgumentNullException("game"));
            }

            this.game = game;
        }

        public abstract void Update(GameTime gameTime);
        public abstract void Draw(GameTime gameTime);
    }
}
