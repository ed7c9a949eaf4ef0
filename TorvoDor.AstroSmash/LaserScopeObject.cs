/*
 * Declares a 2D game object type whose only member is a constructor that passes its arguments to
 * the base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
    public class LaserScopeObject : GameObject2D
    {
        public LaserScopeObject(TorvoDorGame game, ScreenCoordinates screenCoordinates) : base(game, screenCoordinates)
        {

        }
    }
}
