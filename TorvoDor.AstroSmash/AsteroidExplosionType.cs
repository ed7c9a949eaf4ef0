/*
 * Enumerates four asteroid explosion kinds: tank, missile, ground and bullet.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TorvoDor.GameLibrary;

namespace TorvoDor.AstroSmash
{
  public enum AsteroidExplosionType
  {
    Tank,
    Missile,
    Ground,
    Bullet,
  }
}
