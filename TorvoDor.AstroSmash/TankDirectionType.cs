/*
 * Tank movement direction: left, right, or stationary.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
  public enum TankDirectionType
  {
    Left,
    Right,
    Stationary
  }
}
