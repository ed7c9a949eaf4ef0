/*
 * Lists the six phases a game can be in, from City to GameOver.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TorvoDor.AstroSmash
{
  public enum GamePhase
  {
    City,
    ShowMessage,
    Space,
    WaveBegin,
    WaveEnd,
    GameOver
  }
}
