/*
 * A 2D game object that carries a SafeAreaObjectType, integer scaled width and height fields, and
 * text together with the font to render it; Font and Text simply read and write private fields
 * without checks.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
   public class SafeAreaObject : GameObject2D
   {
      #region Constructors (1) 

      public SafeAreaObject(TorvoDorGame game, ScreenCoordinates screenCoordinates) : base(game, screenCoordinates)
      {
      }

      #endregion Constructors 

      #region Properties (2) 

      public SpriteFont Font
      {
         get { return font; }
         set { font = value; }
      }

      public string Text
      {
         get { return text; }
         set { text = value; }
      }

      #endregion Properties

      #region Fields (5) 

      public SafeAreaObjectType Type;
      public int ScaledHeight;
      public int ScaledWidth;
      private SpriteFont font;
      private string text;

      #endregion Fields
   }
}
