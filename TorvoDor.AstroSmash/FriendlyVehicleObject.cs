/*
 * A 2D game object that carries a tint color, white by default, and an integer ColorIncrease step
 * starting at -51; the base class provides everything else.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
   public class FriendlyVehicleObject : GameObject2D
   {
      #region Constructors (1) 

      public FriendlyVehicleObject(TorvoDorGame game, ScreenCoordinates screenCoordinates) : base(game, screenCoordinates)
      {
      }

      #endregion Constructors 

      #region Fields (2) 

      public Color Color = Color.White;
      public int ColorIncrease = -51;
      #endregion Fields 
   }
}
