using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
  /// <summary>
  /// This denotes the side used with the side collision detection...
  /// </summary>
  public enum ObjectSide
  {
    /// <summary>
    /// Bottom is value 0, so an unset ObjectSide reads as Bottom.
    /// </summary>
    Bottom,
    Left,
    Right,
    Top
  }
}
