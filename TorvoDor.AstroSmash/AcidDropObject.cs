/*
 * A 2D game object that adds only a frame counter starting at 1 and a tint color defaulting to
 * white to what GameObject2D provides.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
   public class AcidDropObject : GameObject2D
   {
      #region Constructors (1) 

      public AcidDropObject(TorvoDorGame game, ScreenCoordinates screenCoordinates) : base(game, screenCoordinates)
      {
      }

      #endregion Constructors 

      #region Fields (2) 

      public int currentFrame = 1;
      public Color Color = Color.White;
      #endregion Fields 
   }
}
