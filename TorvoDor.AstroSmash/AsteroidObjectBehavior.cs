/*
 * Holds plain asteroid behavior settings: an integer damage count plus two velocity ranges, one
 * for running play and one for the end of a level, all zero by default.
 */
using Microsoft.Xna.Framework;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
   public class AsteroidObjectBehavior : GameObjectBehavior
   {
      #region Fields (5) 

      public int DamageRequiredToDestroy;
      public Vector3 MaxRunVelocity = Vector3.Zero;
      public Vector3 MinRunVelocity = Vector3.Zero;
      public Vector3 MaxEndLevelVelocity = Vector3.Zero;
      public Vector3 MinEndLevelVelocity = Vector3.Zero;
      #endregion Fields 
   }
}
