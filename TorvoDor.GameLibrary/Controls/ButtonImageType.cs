/*
 * Content paths for controller button images, each joining a shared folder prefix with an asset
 * name during static initialization; the instance constructor does nothing.
 */
using System.Linq;

namespace TorvoDor.GameLibrary.Controls
{
   public class ButtonImageType
   {
      #region Constructors (1) 

      public ButtonImageType()
      {
      }

      #endregion Constructors 

      #region Fields (9) 

      /// <summary>
      /// Must stay above the path fields: static initializers run in textual order, so each Concat
      /// sees this prefix already set.
      /// </summary>
      private static string location = "Images/ButtonImages/";
      public static string A = string.Concat(location, "xboxControllerButtonA");
      public static string B = string.Concat(location, "xboxControllerButtonB");
      public static string X = string.Concat(location, "xboxControllerButtonX");
      public static string Y = string.Concat(location, "xboxControllerButtonY");
      public static string Start = string.Concat(location, "xboxControllerButtonStart");
      public static string Back = string.Concat(location, "xboxControllerButtonBack");
      public static string DPad = string.Concat(location, "xboxControllerDPad");
      public static string DPadLeftRight = string.Concat(location, "xboxControllerDPadLeftRight");

      #endregion Fields 
   }
}
