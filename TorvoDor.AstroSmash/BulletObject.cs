using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
  /// <summary>
  /// This is a game component that implements IUpdateable.
  /// </summary>
  public class BulletObject: GameObject2D
  {
    /// <summary>
    /// Passes game and screen coordinates straight to GameObject2D and adds no state of its own.
    /// </summary>
    public BulletObject(TorvoDorGame game, ScreenCoordinates screenCoordinates)
      : base(game, screenCoordinates)
    {

    }
  }
}
